/*
 * Keeps a SQLite log of file offloads: one OffloadInstance row per offload, OffloadSource rows
 * forming a tree through ParentID, OffloadDestination rows tied to a source by SourceMatchID, and
 * RawXmlLocation rows naming an XML file for raw sources. The constructor checks or builds the
 * database file, and SharedInstance hands out one lazily created object. Each public method takes
 * the per-object lock and opens its own short-lived connection. Saving writes the instance, then
 * recursively each source with its children and destinations inside one transaction, and may prune
 * the oldest logs. Loading reads flat rows back and rebuilds the source tree in memory; enums are
 * stored as their position in Enum.GetValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using GalveVio;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// The constructor is protected, so objects are made through InitializeDatabase, and callers
    /// normally reach the shared one through SharedInstance.
    /// </summary>
    class SPOffloadDatabase
    {
        // MARK: Database SQL
        public const String DATABASE_NAME = "ShotPut Logs.sqlite";
        /// <summary>
        /// Table names used by PurgeAllLogs; they must match the names inside the CREATE TABLE
        /// strings below.
        /// </summary>
        public const String OFFLOAD_INSTANCE_TABLE = "OffloadInstance";
        public const String OFFLOAD_SOURCE_TABLE = "OffloadSource";
        public const String OFFLOAD_DESTINATION_TABLE = "OffloadDestination";
        public const String OFFLOAD_RAW_XML_TABLE = "RawXmlLocation";

        /// <summary>
        /// Column order here fixes the ordinals LoadInstance reads with SELECT *: OffloadID 0,
        /// DateFinished 1, DateStarted 2, Notes 3, and so on up to BufferSize 11. Dates are stored
        /// as text in the pattern set in SQLforInstance.
        /// </summary>
        public const String OFFLOAD_INSTANCE_SQL =
            "CREATE TABLE OffloadInstance (" +
                "OffloadID INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL  UNIQUE , " +
                "DateFinished DATETIME NOT NULL , " +
                "DateStarted DATETIME NOT NULL , " +
                "Notes VARCHAR NOT NULL , " +
                "OffloadStatus INTEGER NOT NULL , " +
                "OffloadSize INTEGER NOT NULL , " +
                "BytesCopied INTEGER NOT NULL , " +
                "VerificationAlgorithm INTEGER NOT NULL , " +
                "CopyHidden BOOL NOT NULL , " +
                "RetainDates BOOL NOT NULL , " +
                "RemoveReadOnly BOOL NOT NULL , " +
                "BufferSize INT NOT NULL )";

        /// <summary>
        /// ParentID is the SourceID of the enclosing source, with 0 marking a top-level source;
        /// AUTOINCREMENT starts at 1, so no real row has ID 0. Ordinals 0 to 7 are read in this
        /// order by LoadInstance.
        /// </summary>
        public const String OFFLOAD_SOURCE_SQL =
            "CREATE TABLE OffloadSource (" +
                "SourceID INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL  UNIQUE , " +
                "OffloadID INTEGER NOT NULL , " +
                "Path VARCHAR NOT NULL , " +
                "Size INTEGER NOT NULL , " +
                "IsFolder BOOL NOT NULL , " +
                "Status INTEGER NOT NULL , " +
                "ParentID INTEGER , " +
                "Checksum VARCHAR NOT NULL )";

        /// <summary>
        /// SourceMatchID holds the SourceID of the source this destination belongs to; OffloadID
        /// repeats the instance link so a whole offload can be read or deleted with one query.
        /// </summary>
        public const String OFFLOAD_DESTINATION_SQL =
            "CREATE TABLE OffloadDestination (" +
                "DestID INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL  UNIQUE , " + 
                "OffloadID INTEGER NOT NULL , " +
                "SourceMatchID INTEGER NOT NULL , " +
                "Path VARCHAR NOT NULL , " +
                "Size INTEGER NOT NULL , " +
                "IsFolder BOOL NOT NULL , " +
                "Status INTEGER NOT NULL , " +
                "Checksum VARCHAR NOT NULL )";

        /// <summary>
        /// At most one row per source, keyed by SourceID; on load, the presence of a row is what
        /// marks a source as raw.
        /// </summary>
        public const String OFFLOAD_RAW_XML_SQL =
            "CREATE TABLE RawXmlLocation(" +
                "SourceID INTEGER  NOT NULL  UNIQUE , " +
                "XmlPath VARCHAR NOT NULL )";

        // MARK: Fields

        public static String defaultLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
        /// <summary>
        /// Per-object lock; it serializes the public methods of this object, not access from other
        /// objects or processes opening the same file.
        /// </summary>
        protected readonly Object dbLock = new Object();
        protected String databaseLocation; //Full path + filename. ie C:\User\<username>\Local\ShotPut\ShotPut Logs.sqlite
        /// <summary>
        /// Object returned by SharedInstance; replaced each time InitializeDatabase runs.
        /// </summary>
        protected static SPOffloadDatabase database = null;

        /// <summary>
        /// Ensures a usable database exists under the given folder. A missing or empty file is
        /// built from scratch, a file failing quick_check is deleted and rebuilt, and a file that
        /// passes is left as it is.
        /// </summary>
        protected SPOffloadDatabase(String pathToDatabase)
        {
            lock (this.dbLock)
            {
                // Example: a folder of C:\Data becomes C:\Data\ShotPut Logs.sqlite, which is the
                // path every later connection string uses.
                pathToDatabase += "\\" + DATABASE_NAME;
                this.databaseLocation = pathToDatabase;

                Boolean creatingNewFile = false;

                //Determine if we need to create the database file.
                if (File.Exists(pathToDatabase))
                {
                    FileInfo info = new FileInfo(pathToDatabase);
                    // A zero-byte file has no SQLite header or tables, so it is treated like a
                    // missing file and built again.
                    if (info.Length == 0)
                    {
                        Console.WriteLine("Database Error - Zero-length file. Recreating Offload Log Database.");
                        creatingNewFile = true;
                    }
                    else
                    {
                        using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + pathToDatabase + ";Version=3;"))
                        {
                            dbConn.Open();
                            
                            //Check to see if file is corrupted, attempt to recreate if so.
                            String sql = "PRAGMA quick_check";
                            using (SQLiteCommand createCommand = new SQLiteCommand(sql, dbConn)) {
                                try {
                                    // A check that throws or reports anything but "ok" leads to
                                    // the file being deleted and rebuilt.
                                    if (!"ok".Equals(createCommand.ExecuteScalar()))
                                        throw new SQLiteException(SQLiteErrorCode.Corrupt, sql);
                                } catch {
                                    // Any failure ends here, whether the check threw or returned
                                    // something other than ok.
                                    Console.WriteLine("Database Error - Corrupt File. Recreating Offload Log Database.");

                                    //Close current connection and warn user
                                    dbConn.Close();
                                    // The connection is closed before File.Delete so it no longer
                                    // holds the file open.
                                    dbConn.Dispose();

                                    // Blocks until the user dismisses it, so constructing the
                                    // database can wait on the UI.
                                    MessageBox.Show("The offload history database has become corrupt. " +
                                        "It will be automatically purged now.",
                                        "Database Error");

                                    // All earlier logs are lost here; the XML files named in
                                    // RawXmlLocation are not removed.
                                    File.Delete(pathToDatabase);
                                    creatingNewFile = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No file yet, so it and its tables are created below.
                    creatingNewFile = true;
                }

                //Create the file and tables if necessary
                if (creatingNewFile)
                {
                    // Creates the empty file at the path before the tables are added to it.
                    SQLiteConnection.CreateFile(pathToDatabase);
                    using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + pathToDatabase + ";Version=3;"))
                    {
                        dbConn.Open();
                        // No foreign keys are declared, so the four tables can be created in any
                        // order.
                        String sql = SPOffloadDatabase.OFFLOAD_DESTINATION_SQL;
                        using (SQLiteCommand createCommand = new SQLiteCommand(sql, dbConn)) {
                            createCommand.ExecuteNonQuery();
                        }

                        sql = SPOffloadDatabase.OFFLOAD_SOURCE_SQL;
                        using (SQLiteCommand createCommand = new SQLiteCommand(sql, dbConn)) {
                            createCommand.ExecuteNonQuery();
                        }

                        sql = SPOffloadDatabase.OFFLOAD_INSTANCE_SQL;
                        using (SQLiteCommand createCommand = new SQLiteCommand(sql, dbConn)) {
                            createCommand.ExecuteNonQuery();
                        }

                        sql = SPOffloadDatabase.OFFLOAD_RAW_XML_SQL;
                        using (SQLiteCommand createCommand = new SQLiteCommand(sql, dbConn)) {
                            createCommand.ExecuteNonQuery();
                        }

                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
        }

        //MARK: Singleton Instance Methods

        public static SPOffloadDatabase SharedInstance()
        {
            // Creates the shared object with the default folder on first call; later calls return
            // that same object until InitializeDatabase replaces it.
            if (SPOffloadDatabase.database == null)
            {
                SPOffloadDatabase.InitializeDatabase();
            }
            return SPOffloadDatabase.database;
        }

        public static void InitializeDatabase()
        {
            // With the default location the file sits directly in the ApplicationData folder.
            SPOffloadDatabase.database = new SPOffloadDatabase(defaultLocation);
        }

        public static void InitializeDatabase(String pathToDatabase)
        {
            // Replaces any existing shared object, so later SharedInstance calls use the new path;
            // objects already handed out keep their own path and lock.
            SPOffloadDatabase.database = new SPOffloadDatabase(pathToDatabase);
        }

        /** Writes instance information to the database. This includes child sources and their respective destinations.*/
        public void SaveOffloadInstance(SPLoggableOffloadInstance instance)
        {
            // One save runs entirely under the lock and on one connection, which the private
            // helpers receive as an argument.
            lock (this.dbLock)
            {
                // If any step throws before Commit, disposing the uncommitted transaction rolls
                // back the whole save, including the instance row.
                using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + this.databaseLocation + ";Version=3;")) {
                    dbConn.Open();

                    //-- Setup fast transaction commands, increases performance dramatically. --
                    String speedCommand = "PRAGMA synchronous = OFF";
                    // synchronous = OFF lets SQLite skip waiting for data to reach disk; it
                    // applies only to this connection.
                    using (SQLiteCommand speedyCommand = new SQLiteCommand(speedCommand, dbConn)) {
                        speedyCommand.ExecuteNonQuery(); }

                    //-- Save the instance first --
                    using (SQLiteTransaction saveData = dbConn.BeginTransaction())
                    {
                        // SQLforInstance returns an INSERT when instance.ID is 0 and an UPDATE of
                        // Notes otherwise, so the branch below runs only for a new instance.
                        String sql = this.SQLforInstance(instance);
                        using (SQLiteCommand cmd = new SQLiteCommand(sql, dbConn)) {
                            cmd.ExecuteNonQuery(); }

                        //Get instance row ID and update it if newly inserted.
                        if (sql.StartsWith("INSERT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // AUTOINCREMENT ids only grow, so inside this locked transaction the
                            // largest OffloadID is the row just inserted; it is written back onto
                            // the instance so a later save becomes a note update.
                            sql = "SELECT max(OffloadID) FROM OffloadInstance";
                            using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                                using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                    if (result.Read()) {
                                        instance.ID = result.GetInt32(0);
                                    }
                                }
                            }

                            //Save sources
                            foreach (SPLoggableOffloadSource source in instance.Sources) {
                                // Top-level sources get parent ID 0, the value LoadInstance uses
                                // to find tree roots.
                                this.SaveSourceWithIDs(source, 0, instance.ID, dbConn);
                            }

                            ///Prune old logs
                            if (ShotPut_Pro_5.Properties.Settings.Default.AutoDeleteOldestLogs)
                            {
                                // Ascending ids run from oldest to newest, so the front of this
                                // list holds the logs to discard.
                                List<int> offloadIDs = new List<int>();
                                sql = "SELECT OffloadID FROM OffloadInstance ORDER BY OffloadID ASC";
                                using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                                    using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                        while (result.Read()) {
                                            offloadIDs.Add(result.GetInt32(0)); }
                                    }
                                }

                                if (offloadIDs.Count > ShotPut_Pro_5.Properties.Settings.Default.LogRetentionLimit)
                                {
                                    //Delete first x number of these log ids
                                    int number = offloadIDs.Count - (int)ShotPut_Pro_5.Properties.Settings.Default.LogRetentionLimit;
                                    for (int i = 0; i < number; i++)
                                    {
                                        // Walks the oldest ids first, since the list is ascending.
                                        int logID = offloadIDs[i];

                                        //Get sources for OffloadID
                                        List<int> sourceIDsForThisInstance = new List<int>();
                                        // Source ids must be read before the OffloadSource rows
                                        // are deleted, because they are the only link to the
                                        // RawXmlLocation rows.
                                        sql = "SELECT SourceID FROM OffloadSource WHERE OffloadID = " + logID;
                                        using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                                            using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                                while (result.Read()) {
                                                    sourceIDsForThisInstance.Add(result.GetInt32(0)); }
                                            }
                                        }

                                        //Delete each raw XML for each SourceID
                                        foreach (int sourceID in sourceIDsForThisInstance) 
                                        {
                                            // Stays empty when the source has no RawXmlLocation
                                            // row, which skips the file delete.
                                            String xmlLocation = "";
                                            sql = "SELECT XmlPath FROM RawXmlLocation WHERE SourceID = " + sourceID;
                                            using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) 
                                            {
                                                using (SQLiteDataReader result = selectCommand.ExecuteReader()) 
                                                {
                                                    if (result.Read()) {
                                                        xmlLocation = result.GetString(0);
                                                    }
                                                }
                                            }

                                            // A failed file delete is ignored, and finally still
                                            // removes the row, so the log is pruned even if the
                                            // XML file remains on disk.
                                            try 
                                            {
                                                //Delete raw XML
                                                if (!xmlLocation.Equals("")) {
                                                    File.Delete(xmlLocation); }
                                            } 
                                            catch
                                            {
                                            }
                                            finally 
                                            {
                                                //Delete RawXmlLocation
                                                sql = "DELETE FROM RawXmlLocation WHERE SourceID = " + sourceID;
                                                using (SQLiteCommand deleteCommand = new SQLiteCommand(sql, dbConn)) {
                                                    deleteCommand.ExecuteNonQuery(); }
                                            }
                                        }

                                        //Delete Destinations
                                        sql = "DELETE FROM OffloadDestination WHERE OffloadID = " + logID;
                                        // Child rows go first: raw XML links and destinations,
                                        // then sources, then the instance row itself.
                                        using (SQLiteCommand deleteCommand = new SQLiteCommand(sql, dbConn)) {
                                            deleteCommand.ExecuteNonQuery(); }

                                        //Delete sources
                                        sql = "DELETE FROM OffloadSource WHERE OffloadID = " + logID;
                                        using (SQLiteCommand deleteCommand = new SQLiteCommand(sql, dbConn)) {
                                            deleteCommand.ExecuteNonQuery(); }

                                        //Delete Log
                                        sql = "DELETE FROM OffloadInstance WHERE OffloadID = " + logID;
                                        using (SQLiteCommand deleteCommand = new SQLiteCommand(sql, dbConn)) {
                                            deleteCommand.ExecuteNonQuery(); }
                                    }
                                }
                            }
                        }

                        //Finish up with the current transaction
                        saveData.Commit();
                    }
                    dbConn.Close();
                    dbConn.Dispose();
                }
            }
        }

        /** Recursively saves sources. */
        private void SaveSourceWithIDs(SPLoggableOffloadSource source, int parentID, int offloadID, SQLiteConnection dbConn)
        {           
            //Insert source row
            source.ParentID = parentID;
            // Parent and offload IDs are set on the object before SQLforSource reads them into the
            // INSERT.
            source.OffloadID = offloadID;
            String sql = this.SQLforSource(source);
            using (SQLiteCommand insertSourceCommand = new SQLiteCommand(sql, dbConn)) {
                insertSourceCommand.ExecuteNonQuery(); }

            //Get source row ID
            sql = "SELECT max(SourceID) FROM OffloadSource";
            // Runs on the caller's connection inside its transaction and lock, so the largest
            // SourceID is the row just inserted.
            using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                    if (result.Read())
                    {
                        // The ID must be known before the XML row, the children and the
                        // destinations are written, since each of them stores it.
                        source.ID = result.GetInt32(0);

                        //Write raw XML Location
                        if (source.IsRaw)
                        {
                            sql = this.SQLforXML(source); //Create SQL after writing source.ID
                            using (SQLiteCommand rawXmlInsertCommand = new SQLiteCommand(sql, dbConn)) {
                                rawXmlInsertCommand.ExecuteNonQuery(); }
                        }

                        //Recursively write children sources
                        foreach (SPLoggableOffloadSource childSource in source.Children) {
                            // Depth first: each child's whole subtree is written before this
                            // source's destinations, and every child gets a higher SourceID than
                            // its parent.
                            SaveSourceWithIDs(childSource, source.ID, source.OffloadID, dbConn); }

                        //Save destinations
                        foreach (SPLoggableOffloadDestination dest in source.Destinations)
                        {
                            // Links the destination to this source and offload before its INSERT
                            // is built.
                            dest.SourceMatchID = source.ID;
                            dest.OffloadID = source.OffloadID;
                            sql = this.SQLforDestination(dest);
                            using (SQLiteCommand insertDestinationsCommand = new SQLiteCommand(sql, dbConn)) {
                                insertDestinationsCommand.ExecuteNonQuery(); }
                        }
                    }
                }
            }
        }

        /** Preloads ids, dates only for optimized listing. This is sorted from newest to oldest. */
        public List<KeyValuePair<int, DateTime>> LoadAllInstanceIdentifiers()
        {
            // Reads only id and finish date, so a list can be shown without loading sources and
            // destinations.
            lock (this.dbLock)
            {
                Dictionary<int, DateTime> results = new Dictionary<int, DateTime>();
                using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + this.databaseLocation + ";Version=3;"))
                {
                    dbConn.Open();
                    String sql = "SELECT OffloadID, DateFinished FROM OffloadInstance";
                    using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                        using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                            while (result.Read()) {
                                int offloadID = result.GetInt32(0);
                                // DateFinished is stored as text, and Convert.ToDateTime parses it
                                // with the current culture.
                                DateTime finishDate = Convert.ToDateTime(result.GetString(1));
                                // OffloadID is unique, so Add never meets a duplicate key.
                                results.Add(offloadID, finishDate);
                            }
                        }
                    }
                    dbConn.Close();
                    dbConn.Dispose();
                }

                //Convert to list and sort
                List<KeyValuePair<int, DateTime>> sortedList = results.ToList();
                sortedList.Sort(delegate(KeyValuePair<int, DateTime> firstPair, KeyValuePair<int, DateTime> nextPair)
                    {
                        // Arguments are reversed to sort newest first; List.Sort is unstable, so
                        // logs with equal finish dates may come back in any order. An empty table
                        // gives an empty list.
                        return nextPair.Value.CompareTo(firstPair.Value);
                    }
                );
                return sortedList;
            }
        }

        /** Loads and returns an offload instance for a given id. All associated sources, destinations are loaded recursively.
         *   Full load will return null if anything goes wrong, without current sources/destinations. */
        public SPLoggableOffloadInstance LoadInstance(int offloadID)
        {
            // Reads the instance row, its sources with any raw XML path, and its destinations,
            // then links them in memory after the connection has closed.
            lock (this.dbLock)
            {
                SPLoggableOffloadInstance instance = new SPLoggableOffloadInstance();
                // Sources are gathered flat by ID and only turned into a tree after all rows are
                // read, since the query sets no row order and a child can arrive before its
                // parent.
                Dictionary<int, SPLoggableOffloadSource> sources = new Dictionary<int,SPLoggableOffloadSource>();
                List<SPLoggableOffloadDestination> destinations = new List<SPLoggableOffloadDestination>();

                // Any exception during the reads discards everything read so far and returns null.
                try
                {
                    using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + this.databaseLocation + ";Version=3;"))
                    {
                        String sql;
                        dbConn.Open();

                        //Get instance data
                        sql = "SELECT * FROM OffloadInstance WHERE OffloadID = " + offloadID;
                        using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                            using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                if (result.Read()) {
                                    // Ordinals follow the column order of OFFLOAD_INSTANCE_SQL.
                                    instance.ID = result.GetInt32(0);
                                    instance.FinishDate = Convert.ToDateTime(result.GetString(1));
                                    instance.StartDate = Convert.ToDateTime(result.GetString(2));
                                    instance.Notes = result.GetString(3);
                                    // Status and algorithm are stored as enum positions; a
                                    // position past the last member throws, which the catch turns
                                    // into null.
                                    instance.Status = this.RepStatusForInt(result.GetInt32(4));
                                    instance.OffloadSize  = (ulong) result.GetInt64(5);
                                    instance.BytesCopied = (ulong)result.GetInt64(6);
                                    instance.Algorithm = this.AlgorithmForInt(result.GetInt32(7));
                                    instance.CopyHidden = result.GetBoolean(8);
                                    instance.RetainDates = result.GetBoolean(9);
                                    instance.RemoveReadOnly = result.GetBoolean(10);
                                    instance.BufferSize = (ulong)result.GetInt64(11);
                                }
                                else 
                                {
                                    // An unknown offloadID returns null; the return leaves the
                                    // using blocks and releases the lock.
                                    return null;
                                }
                            }
                        }

                        //Get sources
                        sql = "SELECT * FROM OffloadSource WHERE OffloadID = " + instance.ID;
                        using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                            using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                while (result.Read()) {
                                    SPLoggableOffloadSource source = new SPLoggableOffloadSource();
                                    source.ID = result.GetInt32(0);
                                    source.OffloadID = result.GetInt32(1);
                                    source.Path = result.GetString(2);
                                    source.Size = (ulong)result.GetInt64(3);
                                    source.IsFolder = result.GetBoolean(4);
                                    source.Status = this.RepStatusForInt(result.GetInt32(5));
                                    // ParentID 0 marks a top-level source, as written by
                                    // SaveSourceWithIDs.
                                    source.ParentID = result.GetInt32(6);
                                    source.Checksum = result.GetString(7);

                                    //Check for raw source
                                    sql = "SELECT XmlPath FROM RawXmlLocation WHERE SourceID = " + source.ID;
                                    // A second command runs while the source reader is still open;
                                    // a matching row is what sets IsRaw and the XML path.
                                    using (SQLiteCommand xmlPathSelectCommand = new SQLiteCommand(sql, dbConn)) {
                                        using (SQLiteDataReader xmlPath = xmlPathSelectCommand.ExecuteReader()) {
                                            if (xmlPath.Read())
                                            {
                                                source.IsRaw = true;
                                                source.RawXmlLocation = xmlPath.GetString(0);
                                            }
                                        }
                                    }

                                    // Keyed by SourceID so destinations and children can find
                                    // their source below.
                                    sources.Add(source.ID, source);
                                }
                            }
                        }

                        //Get destinations
                        sql = "SELECT * FROM OffloadDestination WHERE OffloadID = " + instance.ID;
                        using (SQLiteCommand selectCommand = new SQLiteCommand(sql, dbConn)) {
                            using (SQLiteDataReader result = selectCommand.ExecuteReader()) {
                                while (result.Read()) {
                                    SPLoggableOffloadDestination dest = new SPLoggableOffloadDestination();
                                    dest.ID = result.GetInt32(0);
                                    dest.OffloadID = result.GetInt32(1);
                                    dest.SourceMatchID = result.GetInt32(2);
                                    dest.Path = result.GetString(3);
                                    dest.Size = (ulong)result.GetInt64(4);
                                    dest.IsFolder = result.GetBoolean(5);
                                    dest.Status = this.RepStatusForInt(result.GetInt32(6));
                                    dest.Checksum = result.GetString(7);
                                    destinations.Add(dest);
                                }
                            }
                        }                            
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
                catch
                {
                    return null; //Prevents partial loads with inaccurate information. (eg. files deleted from the log database)
                }

                //Link destinations to their sources
                foreach (SPLoggableOffloadDestination dest in destinations)
                {
                    SPLoggableOffloadSource source = null;
                    // A destination whose SourceMatchID is not among this offload's sources is
                    // dropped.
                    sources.TryGetValue(dest.SourceMatchID, out source);
                    if (source != null) {
                        source.Destinations.Add(dest); }
                }

                //Pair sources into parent trees recursively.
                List<SPLoggableOffloadSource> topLevelSources = new List<SPLoggableOffloadSource>();
                // Roots and each parent's Children list are filled in the dictionary's enumeration
                // order.
                foreach (SPLoggableOffloadSource childSource in sources.Values)
                {
                    if (childSource.ParentID == 0) { //Root sources have parent id 0.
                        topLevelSources.Add(childSource);
                    }
                    else {
                        SPLoggableOffloadSource parentSource = null;
                        // A child whose parent row is missing is left out of the tree entirely.
                        sources.TryGetValue(childSource.ParentID, out parentSource);
                        if (parentSource != null) {
                            parentSource.Children.Add(childSource);
                        }
                    }
                }

                foreach (SPLoggableOffloadSource topLevelSource in topLevelSources) {
                    instance.Sources.Add(topLevelSource); }

                //Retrieve destinations from root source, the list which doesn't get exposed to upper levels.
                if (instance.Sources.Count > 0)
                {
                    // Only the first top-level source's destinations are used to fill
                    // instance.Destinations.
                    SPLoggableOffloadSource rootSource = instance.Sources[0];
                    foreach (SPLoggableOffloadDestination dest in rootSource.Destinations)
                    {
                        // Example: a destination path E:\Backup\Card01 yields the key E:\Backup;
                        // assigning through the indexer makes duplicate folders collapse into one
                        // entry.
                        String offloadDir = System.IO.Directory.GetParent(dest.Path).FullName; //Root destinations have their volume removed
                        instance.Destinations[offloadDir] = true;
                    }
                }

                // The returned instance holds the rebuilt tree; sources or destinations without a
                // match were left out.
                return instance;
            }
        }

        /** Deletes all logs withOUT warning. */
        public void PurgeAllLogs()
        {
            // Empties the log by dropping and recreating the four tables, with no transaction
            // around the steps; unlike pruning, the raw XML files on disk are left in place.
            lock (this.dbLock)
            {
                // IF EXISTS below lets a purge go on even when a table is already gone.
                String[] removeTables = { SPOffloadDatabase.OFFLOAD_RAW_XML_TABLE,
                                          SPOffloadDatabase.OFFLOAD_DESTINATION_TABLE, 
                                          SPOffloadDatabase.OFFLOAD_SOURCE_TABLE, 
                                          SPOffloadDatabase.OFFLOAD_INSTANCE_TABLE };

                String[] setupTables = { SPOffloadDatabase.OFFLOAD_INSTANCE_SQL,
                                         SPOffloadDatabase.OFFLOAD_SOURCE_SQL,
                                         SPOffloadDatabase.OFFLOAD_DESTINATION_SQL,
                                         SPOffloadDatabase.OFFLOAD_RAW_XML_SQL };

                using (SQLiteConnection dbConn = new SQLiteConnection("Data Source=" + this.databaseLocation + ";Version=3;"))
                {
                    dbConn.Open();

                    foreach (String tableName in removeTables)
                    {
                        //Drop all tables
                        String sql = "DROP TABLE IF EXISTS " + tableName;
                        using (SQLiteCommand delete = new SQLiteCommand(sql, dbConn)) {
                            delete.ExecuteNonQuery(); }
                    }

                    foreach (String newTableSQL in setupTables)
                    {
                        //Recreate all tables
                        using (SQLiteCommand setup = new SQLiteCommand(newTableSQL, dbConn)) {
                            setup.ExecuteNonQuery(); }
                    }
                    dbConn.Close();
                }
            }
        }

        // MARK: Internal
        /** Creates SQL for saving an instance row */
        private String SQLforInstance(SPLoggableOffloadInstance instance)
        {
            // Doubling single quotes keeps the text inside one SQL literal; Notes must not be null
            // here, since Replace is called on it directly rather than through SafeString.
            String safeNotes = instance.Notes.Replace("'", "''");
            // Dates are written as text in this pattern: four-digit year, two-digit month and day,
            // hour without a leading zero and five fraction digits; both load methods parse it
            // back with Convert.ToDateTime.
            String dateFormat = "yyyy-MM-dd H:mm:ss.fffff";
            // ID 0 means the instance has never been saved; NULL for OffloadID lets AUTOINCREMENT
            // assign the key.
            if (instance.ID == 0) //Create fresh
            {
                return "INSERT INTO OffloadInstance (OffloadID, DateFinished, DateStarted, Notes, OffloadStatus, OffloadSize, BytesCopied, VerificationAlgorithm, CopyHidden, RetainDates, RemoveReadOnly, BufferSize) " +
                        "VALUES(NULL," +
                        "'" + instance.FinishDate.ToString(dateFormat) + "'," +
                        "'" + instance.StartDate.ToString(dateFormat) + "'," +
                        "'" + safeNotes + "'," +
                        this.IntForRepStatus(instance.Status) + "," +
                        instance.OffloadSize + "," +
                        instance.BytesCopied + "," +
                        this.IntForAlgorithm(instance.Algorithm) + "," +
                        this.BoolString(instance.CopyHidden) + "," +
                        this.BoolString(instance.RetainDates) + "," +
                        this.BoolString(instance.RemoveReadOnly) + "," +
                        instance.BufferSize + ") ";
            }
            else //Update note
            {
                // For a saved instance only Notes changes; every other column keeps its first
                // written value.
                return "UPDATE OffloadInstance SET Notes = '" + safeNotes + "' WHERE OffloadID = " + instance.ID.ToString();
            }
        }

        private String SQLforSource(SPLoggableOffloadSource source)
        {
            // Path and Checksum go through SafeString, so null becomes an empty string and
            // satisfies NOT NULL; numbers are joined in as their ToString text.
            return "INSERT INTO OffloadSource(SourceID, OffloadID, Path, Size, IsFolder, Status, ParentID, Checksum) " +
                "VALUES(NULL," +
                source.OffloadID + "," +
                "'" + this.SafeString(source.Path) + "'," +
                source.Size + "," +
                this.BoolString(source.IsFolder) + "," +
                this.IntForRepStatus(source.Status) + "," +
                source.ParentID + "," +
                "'" + this.SafeString(source.Checksum) + "' ) ";
        }

        private String SQLforDestination(SPLoggableOffloadDestination dest)
        {
            // SourceMatchID and OffloadID must already have been set by SaveSourceWithIDs.
            return "INSERT INTO OffloadDestination(DestID, OffloadID, SourceMatchID, Path, Size, IsFolder, Status, Checksum)" +
                "VALUES(NULL," +
                dest.OffloadID + "," +
                dest.SourceMatchID + "," +
                "'" + this.SafeString(dest.Path) + "'," +
                dest.Size + "," +
                this.BoolString(dest.IsFolder) + "," +
                this.IntForRepStatus(dest.Status) + "," +
                "'" + this.SafeString(dest.Checksum) + "' ) ";
        }

        private String SQLforXML(SPLoggableOffloadSource source)
        {
            // Needs source.ID to be the saved SourceID; the UNIQUE SourceID column rejects a
            // second row for the same source.
            return "INSERT INTO RawXmlLocation(SourceID, XmlPath) " +
                "VALUES(" +
                source.ID + "," +
                "'" + this.SafeString(source.RawXmlLocation) + "')";
        }

        /** Escapes single quotes for use inside a SQL string literal. */
        private String SafeString(String value)
        {
            // Example: it's becomes it''s, which SQLite reads back as it's inside quotes.
            return (value == null) ? "" : value.Replace("'", "''");
        }

        // MARK: Conversion
        private String BoolString(bool toConvert)
        {
            // SQLite has no separate boolean type; 1 and 0 are read back with GetBoolean.
            return (toConvert == true) ? "1" : "0";
        }

        private int IntForRepStatus(ReplicationStatus status)
        {
            // Stores the value's position in Enum.GetValues order, not its underlying number.
            // Example: if the status is the third member returned, 2 is stored. A value that
            // matches no member yields the member count.
            int i = 0;
            foreach (ReplicationStatus rep in Enum.GetValues(typeof(ReplicationStatus)))
            {
                if (rep.Equals(status)) { break; } else { i++; }
            }
            return i;
        }

        private ReplicationStatus RepStatusForInt(int i)
        {
            // Reverses IntForRepStatus; adding, removing or reordering enum members shifts which
            // value a stored number maps to, and a number past the last member throws.
            return (ReplicationStatus) Enum.GetValues(typeof(ReplicationStatus)).GetValue(i);
        }

        private int IntForAlgorithm(VerificationType type)
        {
            // Same positional encoding as IntForRepStatus, applied to VerificationType.
            int i = 0;
            foreach (VerificationType algo in Enum.GetValues(typeof(VerificationType)))
            {
                if (algo.Equals(type)) { break; } else { i++; }
            }
            return i;
        }

        private VerificationType AlgorithmForInt(int i)
        {
            // Reverses IntForAlgorithm, with the same dependence on member order.
            return (VerificationType)Enum.GetValues(typeof(VerificationType)).GetValue(i);
        }
    }
}
