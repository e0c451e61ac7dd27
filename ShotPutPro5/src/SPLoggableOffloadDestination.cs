/*
 * Plain mutable record for one destination entry of an offload log, holding its path, size, folder
 * flag, replication status, checksum and three integer IDs. Each property reads and writes its
 * protected field directly with no checks, so subclasses can reach the fields too.
 * SPLoggableOffloadSource keeps a list of these in its Destinations.
 */
using System;
using GalveVio;

namespace ShotPut_Pro_5
{
    public class SPLoggableOffloadDestination
    {
        // Life
        public SPLoggableOffloadDestination()
        {
            // The key starts at 0, as do OffloadID and SourceMatchID through their field
            // initializers, so an object that was never assigned IDs reports 0 for all three.
            dbPrimaryKey = 0;
        }

        // Data
        protected String path = null;
        public String Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        protected int dbPrimaryKey;
        public int ID
        {
            get
            {
                return dbPrimaryKey;
            }

            set
            {
                dbPrimaryKey = value;
            }
        }

        protected int offloadID = 0;
        public int OffloadID
        {
            get
            {
                return offloadID;
            }

            set
            {
                offloadID = value;
            }
        }

        protected ulong size;
        public ulong Size
        {
            get
            {
                return size;
            }

            set
            {
                size = value;
            }
        }

        protected Boolean isFolder;
        public Boolean IsFolder
        {
            get
            {
                return isFolder;
            }

            set
            {
                isFolder = value;
            }
        }

        protected ReplicationStatus status;
        public ReplicationStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        protected int sourceMatchID = 0;
        public int SourceMatchID
        {
            get
            {
                return sourceMatchID;
            }

            set
            {
                sourceMatchID = value;
            }
        }

        /// <summary>
        /// Left null until set; Path and Checksum are the only properties here that can be null.
        /// </summary>
        protected String checksum;
        public String Checksum
        {
            get
            {
                return checksum;
            }

            set
            {
                checksum = value;
            }
        }
    }
}
