/*
 * Mutable node in a tree of offload sources, where folders hold child nodes and each node keeps
 * its own list of destination entries. Properties wrap protected fields, and Children and
 * Destinations have getters only so the lists are filled in place. AllFileNodesForNode walks this
 * tree to flatten it into the file-level nodes, expanding raw nodes from their XML through
 * external calls.
 */
using System;
using System.Collections.Generic;
using GalveVio;

namespace ShotPut_Pro_5
{
    public class SPLoggableOffloadSource
    {
        // Life
        public SPLoggableOffloadSource()
        {
            children = new List<SPLoggableOffloadSource>();
            destinations = new List<SPLoggableOffloadDestination>();
            dbPrimaryKey = 0;
            // ShouldLog defaults to true so a new source counts in
            // SPLoggableOffloadInstance.ActiveSources until it is switched off.
            shouldLog = true;
            isRaw = false;
            // Set through the property, so the raw XML location starts as an empty string rather
            // than null.
            RawXmlLocation = "";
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

        /// <summary>
        /// ParentID is a plain integer with no link to the Children lists; nothing here keeps the
        /// two in step.
        /// </summary>
        protected int parentID = 0;
        public int ParentID
        {
            get
            {
                return parentID;
            }

            set
            {
                parentID = value;
            }
        }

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

        protected Boolean shouldLog;
        public Boolean ShouldLog
        {
            get
            {
                return shouldLog;
            }

            set
            {
                shouldLog = value;
            }
        }

        protected List<SPLoggableOffloadSource> children;
        public List<SPLoggableOffloadSource> Children
        {
            get
            {
                return children;
            }
        }

        protected List<SPLoggableOffloadDestination> destinations;
        public List<SPLoggableOffloadDestination> Destinations
        {
            get
            {
                return destinations;
            }
        }

        protected Boolean isRaw;
        public Boolean IsRaw
        {
            get
            {
                return isRaw;
            }

            set
            {
                isRaw = value;
            }
        }

        // Only relevant for those with IsRaw.
        protected String rawXmlLocation;
        public String RawXmlLocation
        {
            get
            {
                return rawXmlLocation;
            }

            set
            {
                rawXmlLocation = value;
            }
        }

        /// <summary>
        /// Depth-first flattening: a folder adds nothing itself and contributes the files found
        /// under its children in list order, a raw file is replaced by the nodes built from its
        /// XML, and any other file returns itself. Example: folder A holding file b and folder C
        /// with file d yields [b, d]; an empty folder yields an empty list.
        /// </summary>
        public static List<SPLoggableOffloadSource> AllFileNodesForNode(SPLoggableOffloadSource node)
        {
            List<SPLoggableOffloadSource> result = new List<SPLoggableOffloadSource>();
            // Reading node.isFolder on a null node throws NullReferenceException, and a null child
            // fails the same way one level down.
            if (node.isFolder)
            {
                foreach (SPLoggableOffloadSource s in node.children)
                {
                    result.AddRange(AllFileNodesForNode(s));
                }
            }
            else
            {
                // IsRaw is checked only for non-folders, so a folder marked raw is still walked
                // through its children.
                if (node.IsRaw)
                {
                    // RAW nodes are expanded to generate their children.
                    foreach (GalveVioNode n in ELBERORawVolumeNode.ActualRawNodesFromXML(node.RawXmlLocation))
                    {
                        // Each generated node is added as returned, without recursing into it, and
                        // the raw node itself is not added.
                        result.Add(SPOffloadLogGenerator.LoggableSource(n));
                    }
                }
                else
                {
                    result.Add(node);
                }
            }
            return result;
        }
    }
}
