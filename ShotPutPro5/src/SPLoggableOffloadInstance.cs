/*
 * Mutable record for one offload run in a log: its dates, notes, status, byte counts, copy options
 * and verification algorithm, plus its sources, destination paths and saved log paths. The
 * constructor creates all three collections, and their properties have getters only, so callers
 * fill them in place rather than replacing them. SourceForID, ActiveSources and ActiveDestinations
 * read these collections on demand and keep no cached counts, so they reflect edits made at any
 * time.
 */
using System;
using System.Collections.Generic;
using GalveVio;

namespace ShotPut_Pro_5
{
    public class SPLoggableOffloadInstance
    {
        // Life
        public SPLoggableOffloadInstance()
        {
            // Notes begins as an empty string rather than null, while the two dates keep
            // DateTime's default until assigned.
            notes = "";
            sources = new List<SPLoggableOffloadSource>();
            destinations = new Dictionary<string, Boolean>();
            // SavedLogs returns this same list, so adding to SavedLogs adds here.
            successfulLogPaths = new List<String>();
            dbPrimaryKey = 0;
        }

        // Data
        protected DateTime startDate;
        public DateTime StartDate
        {
            get
            {
                return startDate;
            }

            set
            {
                startDate = value;
            }
        }

        protected DateTime finishDate;
        public DateTime FinishDate
        {
            get
            {
                return finishDate;
            }

            set
            {
                finishDate = value;
            }
        }

        protected String notes;
        public String Notes
        {
            get
            {
                return notes;
            }

            set
            {
                notes = value;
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
        /// No relation between OffloadSize and BytesCopied is enforced here; each is set
        /// independently.
        /// </summary>
        protected ulong offloadSize;
        public ulong OffloadSize
        {
            get
            {
                return offloadSize;
            }

            set
            {
                offloadSize = value;
            }
        }

        protected ulong bytesCopied;
        public ulong BytesCopied
        {
            get
            {
                return bytesCopied;
            }

            set
            {
                bytesCopied = value;
            }
        }

        protected ulong bufferSize;
        public ulong BufferSize
        {
            get
            {
                return bufferSize;
            }

            set
            {
                bufferSize = value;
            }
        }

        protected VerificationType algorithm;
        public VerificationType Algorithm
        {
            get
            {
                return algorithm;
            }

            set
            {
                algorithm = value;
            }
        }

        protected Boolean copyHidden;
        public Boolean CopyHidden
        {
            get
            {
                return copyHidden;
            }

            set
            {
                copyHidden = value;
            }
        }

        protected Boolean retainDates;
        public Boolean RetainDates
        {
            get
            {
                return retainDates;
            }

            set
            {
                retainDates = value;
            }
        }

        protected Boolean removeReadOnly;
        public Boolean RemoveReadOnly
        {
            get
            {
                return removeReadOnly;
            }

            set
            {
                removeReadOnly = value;
            }
        }

        protected List<SPLoggableOffloadSource> sources;
        public List<SPLoggableOffloadSource> Sources
        {
            get
            {
                return sources;
            }
        }

        // Path:bool state
        protected Dictionary<String, Boolean> destinations;
        /// <summary>
        /// Each key is a destination path and its value says whether that destination is active;
        /// ActiveDestinations counts the true values.
        /// </summary>
        public Dictionary<String, Boolean> Destinations
        {
            get
            {
                return destinations;
            }
        }
        
        // A log that this offload knows to have been successfully written somewhere at
        // some point.
        protected List<String> successfulLogPaths;
        public List<String> SavedLogs
        {
            get
            {
                return successfulLogPaths;
            }
        }

        /// <summary>
        /// Linear scan over the top-level sources only, so children are never searched; it returns
        /// the first match, or null when none has that ID. Since new sources start with ID 0,
        /// SourceForID(0) returns the first top-level source whose ID was never set.
        /// </summary>
        public SPLoggableOffloadSource SourceForID(int sourceID)
        {
            foreach (SPLoggableOffloadSource s in sources)
            {
                if (s.ID == sourceID)
                {
                    return s;
                }
            }

            return null;
        }

		// Counts only the sources that should actually be logged
		public int ActiveSources
		{
			get
			{
				// Example: three top-level sources with ShouldLog true, false, true give 2;
				// children are not counted.
				int result = 0;
				foreach (SPLoggableOffloadSource s in sources)
				{
					if (s.ShouldLog)
					{
						result++;
					}
				}
				return result;
			}
		}
		/// <summary>
		/// Counts destination entries whose value is true, e.g. {"A": true, "B": false} gives 1; an
		/// empty dictionary gives 0.
		/// </summary>
		public int ActiveDestinations
		{
			get
			{
				int result = 0;
				foreach (KeyValuePair<String, Boolean> kvp in destinations)
				{
					if (kvp.Value)
					{
						result++;
					}
				}
				return result;
			}
		}
    }
}
