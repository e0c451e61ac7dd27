/*
 * Stores naming presets and their destination folders in a SQLite file, with one shared instance
 * used across the program. The constructor finds the file under a folder, checks it and rebuilds
 * the two tables when the file is missing, empty or fails a quick integrity check. SavePreset,
 * LoadPresets and DeletePreset each open a short-lived connection under the instance's lock and
 * run SQL text built by PresetSaveSQL, DestinationInsertSQLs and inline strings. A preset row and
 * its destination rows are linked only by PresetID, so saving and deleting update both tables
 * themselves, and a new preset gets its key back from the table after its insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace ShotPut_Pro_5
{
    public class SPPresetDatabase
    {
        /// <summary>
        /// The default location of user presets
        /// </summary>
        ///
        public static string defaultLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public const string PRESET_TABLE = "Preset";
        public const string DESTINATION_TABLE = "Destination";
        /// <summary>
        /// File name appended to the chosen folder in the constructor, so every database lives at
        /// folder plus this name.
        /// </summary>
        public const string DATABASE_NAME = "ShotPut Presets.sqlite";

        /// <summary>
        /// Each BaseX/PrefixX/SuffixX column group holds one name part of a preset; the conventions
        /// are stored as integers through SPPreset.IntForConvention and read back through
        /// SPPreset.ConventionForInt.
        /// </summary>
        public const string PRESET_TABLE_SQL = "CREATE  TABLE Preset " +
            "(PresetID INTEGER PRIMARY KEY  AUTOINCREMENT  NOT NULL  UNIQUE , " +
            "PresetName VARCHAR NOT NULL , " +
            "BaseText VARCHAR NOT NULL , " +
            "PrefixText VARCHAR NOT NULL , " +
            "SuffixText VARCHAR NOT NULL , " +
            "AddPrefix BOOL NOT NULL , " +
            "AddSuffix BOOL NOT NULL , " +
            "BaseConvention INTEGER NOT NULL , " +
            "PrefixConvention INTEGER NOT NULL , " +
            "SuffixConvention INTEGER NOT NULL , " +
            "BaseConsecutiveStart INTEGER NOT NULL , " +
            "PrefixConsecutiveStart INTEGER NOT NULL , " +
            "SuffixConsecutiveStart INTEGER NOT NULL , " +
            "Active BOOL NOT NULL )";


        /// <summary>
        /// One row per destination root of a preset. The table declares no foreign key, so
        /// SavePreset and DeletePreset remove a preset's rows here themselves.
        /// </summary>
        public const string DESTINATION_TABLE_SQL = "CREATE  TABLE Destination " +
            "(PresetID INTEGER NOT NULL , " +
            "DestinationPath VARCHAR NOT NULL , " +
            "Active BOOL NOT NULL )";

        /// <summary>
        /// Set by either InitializeDatabase overload or on first read of SharedInstance; each call
        /// to InitializeDatabase replaces it with a new instance.
        /// </summary>
        protected static SPPresetDatabase database = null;
        /// <summary>
        /// The shared instance
        /// </summary>
        public static SPPresetDatabase SharedInstance
        {
            get
            {
                // Only built here when no InitializeDatabase overload has run yet, and then it
                // always uses defaultLocation.
                if (database == null)
                {
                    database = new SPPresetDatabase(defaultLocation);
                }
                return database;
            }
        }

        /// <summary>
        /// Full file path, folder plus DATABASE_NAME, set once in the constructor and used in every
        /// connection string.
        /// </summary>
        protected string databaseLocation = "";
        // mutex for database access
        protected readonly object dbLock = new Object();

        /// <summary>
        /// Initializes the database.
        /// </summary>
        public static void InitializeDatabase()
        {
            database = new SPPresetDatabase(defaultLocation);
        }


        /// <summary>
        /// Initializes the database.
        /// </summary>
        /// <param name="pathToDatabase">The path to database.</param>
        public static void InitializeDatabase(string pathToDatabase)
        {
            // pathToDatabase is a folder, not a file; the constructor adds the file name.
            database = new SPPresetDatabase(pathToDatabase);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SPPresetDatabase"/> class.
        /// </summary>
        /// <param name="pathToDatabase">The path to database.</param>
        protected SPPresetDatabase(string pathToDatabase)
        {
            lock (dbLock)
            {

                // Example: a folder of C:\Data becomes C:\Data\ShotPut Presets.sqlite.
                pathToDatabase += "\\" + DATABASE_NAME;
                this.databaseLocation = pathToDatabase;

                bool createDB = false;

                // An existing file is kept only if it is non-empty and its quick check runs
                // and answers "ok"; otherwise the tables are built again from scratch.
                if (File.Exists(pathToDatabase))
                {
                    FileInfo f = new FileInfo(pathToDatabase);
                    // An empty file holds no tables, so it is treated like a missing one and
                    // recreated below.
                    if (f.Length == 0)
                    {
                        Console.WriteLine("Database Error - Zero-length file. Recreating Preset Database.");
                        createDB = true;
                    }
                    else
                    {
                        using (SQLiteConnection dbconnection = new SQLiteConnection("Data Source=" + pathToDatabase +
                            ";Version=3;"))
                        {
                            dbconnection.Open();
                            // This is a super-fast "quick" integrity check for the database.  If it comes back bad, just erase and recreate it from scratch
                            var quickCheckSQL = "PRAGMA quick_check";
                            using (SQLiteCommand cmd = new SQLiteCommand(quickCheckSQL, dbconnection))
                            {
                                // A check that throws or reports anything but "ok" is taken as
                                // a damaged file. The connection is closed before the delete so
                                // the file is no longer held open by this connection.
                                try
                                {
                                    // ExecuteScalar returns an object; comparing it with the
                                    // string "ok" is false for any other message and for null, and
                                    // the throw sends those cases to the catch below.
                                    if (!"ok".Equals(cmd.ExecuteScalar()))
                                        throw new SQLiteException(SQLiteErrorCode.Corrupt, quickCheckSQL);
                                }
                                catch
                                {
                                    Console.WriteLine("Database Error - Corrupt File. Recreating Preset Database.");
                                    dbconnection.Close();
                                    dbconnection.Dispose();
                                    File.Delete(pathToDatabase);
                                    createDB = true;
                                }
                            }
                            // A connection that the catch has disposed is not closed again.
                            if (!createDB)
                            {
                                dbconnection.Close();
                                dbconnection.Dispose();
                            }
                        }
                    }

                }
                else
                {
                    // No file at all means the tables have never been created.
                    createDB = true;
                }

                if (createDB)
                {
                    // CreateFile writes a new empty file, replacing the zero-length one when that
                    // was the reason for rebuilding.
                    SQLiteConnection.CreateFile(pathToDatabase);
                    using (SQLiteConnection dbconnection = new SQLiteConnection("Data Source=" + pathToDatabase +
                        ";Version=3;"))
                    {
                        dbconnection.Open();

                        // The two tables are independent in this schema, so the order of the two
                        // CREATE statements does not matter.
                        String sql = DESTINATION_TABLE_SQL;
                        using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                        {
                            command.ExecuteNonQuery();
                        }

                        sql = PRESET_TABLE_SQL;
                        using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                        {
                            command.ExecuteNonQuery();
                        }
                        dbconnection.Close();
                        dbconnection.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Saves the preset.
        /// </summary>
        /// <param name="preset">The preset.</param>
        public void SavePreset(SPPreset preset)
        {
            // Writes the preset row, gives a new preset its key, then replaces all its destination
            // rows; the key step has to come before the destination step because the destination
            // SQL embeds the key.
            lock (dbLock)
            {
                using (SQLiteConnection dbconnection = new SQLiteConnection("Data Source=" + databaseLocation +
                ";Version=3;"))
                {
                    dbconnection.Open();

                    String sql = PresetSaveSQL(preset);
                    using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    // A key of 0 marks a preset not yet stored. With AUTOINCREMENT the row just
                    // inserted has the largest PresetID, so with rows 1 to 4 present the new row
                    // is 5 and DBPrimaryKey becomes 5.
                    if (preset.DBPrimaryKey == 0)
                    {
                        sql = "SELECT max(PresetID) FROM Preset";
                        using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                        {
                            using (SQLiteDataReader rdr = command.ExecuteReader())
                            {
                                if (rdr.Read())
                                {
                                    preset.DBPrimaryKey = rdr.GetInt32(0);
                                }
                            }
                        }
                    }
                    // Deleting and reinserting makes the stored destinations match
                    // preset.DestinationRoots exactly, including removals; an empty list leaves no
                    // destination rows.
                    sql = "DELETE FROM Destination WHERE PresetID = " + preset.DBPrimaryKey;
                    using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    foreach (String s in DestinationInsertSQLs(preset))
                    {
                        using (SQLiteCommand command = new SQLiteCommand(s, dbconnection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    dbconnection.Close();
                    dbconnection.Dispose();
                }
            }
        }
        /// <summary>
        /// Loads the presets.
        /// </summary>
        /// <returns></returns>
        public List<SPPreset> LoadPresets()
        {
            // Reads every preset row and, for each, runs a second query on the same connection
            // while the outer reader is still open.
            List<SPPreset> foundPresets = new List<SPPreset>();
            lock (dbLock)
            {
                using (SQLiteConnection dbconnection = new SQLiteConnection("Data Source=" + databaseLocation +
                ";Version=3;"))
                {
                    dbconnection.Open();

                    String sql = "SELECT * FROM Preset";
                    using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                    {
                        using (SQLiteDataReader rdr = command.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                SPPreset p = new SPPreset();

                                // Columns are looked up by name, so the column order returned by
                                // SELECT * does not matter.
                                p.PresetName = rdr.GetString(rdr.GetOrdinal("PresetName"));
                                p.DBPrimaryKey = rdr.GetInt32(rdr.GetOrdinal("PresetID"));
                                p.IsActive = rdr.GetBoolean(rdr.GetOrdinal("Active"));

                                p.OriginalName.CustomText = rdr.GetString(rdr.GetOrdinal("BaseText"));
                                // ConventionForInt undoes the IntForConvention mapping used when
                                // the preset was saved.
                                p.OriginalName.Convention = SPPreset.ConventionForInt(rdr.GetInt32(rdr.GetOrdinal("BaseConvention")));
                                p.OriginalName.ConsecutiveNumberingStart = rdr.GetInt32(rdr.GetOrdinal("BaseConsecutiveStart"));

                                p.PrefixName.CustomText = rdr.GetString(rdr.GetOrdinal("PrefixText"));
                                p.PrefixName.Convention = SPPreset.ConventionForInt(rdr.GetInt32(rdr.GetOrdinal("PrefixConvention")));
                                p.PrefixName.ConsecutiveNumberingStart = rdr.GetInt32(rdr.GetOrdinal("PrefixConsecutiveStart"));
                                // The AddPrefix and AddSuffix columns become the IsActive flags of
                                // the prefix and suffix parts.
                                p.PrefixName.IsActive = rdr.GetBoolean(rdr.GetOrdinal("AddPrefix"));

                                p.SuffixName.CustomText = rdr.GetString(rdr.GetOrdinal("SuffixText"));
                                p.SuffixName.Convention = SPPreset.ConventionForInt(rdr.GetInt32(rdr.GetOrdinal("SuffixConvention")));
                                p.SuffixName.ConsecutiveNumberingStart = rdr.GetInt32(rdr.GetOrdinal("SuffixConsecutiveStart"));
                                p.SuffixName.IsActive = rdr.GetBoolean(rdr.GetOrdinal("AddSuffix"));

                                // Cleared so the list holds only the rows stored for this preset,
                                // whatever a new SPPreset starts with.
                                p.DestinationRoots.Clear();

                                sql = "SELECT DestinationPath, Active FROM Destination WHERE PresetID = " + rdr.GetInt32(rdr.GetOrdinal("PresetID"));
                                using (SQLiteCommand destCommand = new SQLiteCommand(sql, dbconnection))
                                {
                                    using (SQLiteDataReader destRdr = destCommand.ExecuteReader())
                                    {
                                        while (destRdr.Read())
                                        {
                                            // Column 0 is DestinationPath and column 1 is Active,
                                            // matching the order in the SELECT above.
                                            p.AddDestination(new SPPresetDestination(destRdr.GetString(0), destRdr.GetBoolean(1)));
                                        }
                                    }
                                }
                                foundPresets.Add(p);
                            }
                        }
                    }
                    dbconnection.Close();
                    dbconnection.Dispose();
                }
            }
            // An empty table gives an empty list.
            return foundPresets;

        }
        /// <summary>
        /// Deletes the preset.
        /// </summary>
        /// <param name="preset">The preset.</param>
        public void DeletePreset(SPPreset preset)
        {
            // Removes the preset's destination rows and then its own row; the preset object keeps
            // its DBPrimaryKey after deletion.
            lock (dbLock)
            {

                using (SQLiteConnection dbconnection = new SQLiteConnection("Data Source=" + databaseLocation +
                ";Version=3;"))
                {
                    dbconnection.Open();
                    string sql = "DELETE FROM Destination WHERE PresetID = " + preset.DBPrimaryKey.ToString();
                    using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                    {
                        command.ExecuteNonQuery();
                    }
                    sql = "DELETE FROM Preset WHERE PresetID = " + preset.DBPrimaryKey.ToString();
                    using (SQLiteCommand command = new SQLiteCommand(sql, dbconnection))
                    {
                        command.ExecuteNonQuery();
                    }

                    dbconnection.Close();
                    dbconnection.Dispose();
                }
            }
        }
        /// <summary>
        /// Returns the SQL string to save the specified *preset* in the Presets table.
        /// </summary>
        /// <param name="preset">The preset.</param>
        /// <returns></returns>
        public string PresetSaveSQL(SPPreset preset)
        {
            // A key of 0 gives an INSERT with NULL for PresetID so SQLite assigns the next id; any
            // other key gives an UPDATE of that row only.
            if (preset.DBPrimaryKey == 0)
            {
                // Text values go through SqlText inside single quotes, booleans through BoolString
                // and conventions through IntForConvention; for example a name of Day's Shoot is
                // written as 'Day''s Shoot'.
                return "INSERT INTO Preset " +
            "(PresetID, " +
            "PresetName, " +
            "BaseText, " +
            "PrefixText, " +
            "SuffixText, " +
            "AddPrefix, " +
            "AddSuffix, " +
            "BaseConvention, " +
            "PrefixConvention, " +
            "SuffixConvention, " +
            "BaseConsecutiveStart, " +
            "PrefixConsecutiveStart, " +
            "SuffixConsecutiveStart, " +
            "Active) " +
            "VALUES(" +
            "NULL" + "," +
            "'" + SqlText(preset.PresetName) + "'" + "," +
            "'" + SqlText(preset.OriginalName.CustomText) + "'" + "," +
            "'" + SqlText(preset.PrefixName.CustomText) + "'" + "," +
            "'" + SqlText(preset.SuffixName.CustomText) + "'" + "," +
            BoolString(preset.PrefixName.IsActive) + "," +
            BoolString(preset.SuffixName.IsActive) + "," +
            SPPreset.IntForConvention(preset.OriginalName.Convention) + "," +
            SPPreset.IntForConvention(preset.PrefixName.Convention) + "," +
            SPPreset.IntForConvention(preset.SuffixName.Convention) + "," +
            preset.OriginalName.ConsecutiveNumberingStart + "," +
            preset.PrefixName.ConsecutiveNumberingStart + "," +
            preset.SuffixName.ConsecutiveNumberingStart + "," +
            BoolString(preset.IsActive) +
            ") ";
            }
            else
            {
                // PresetID is not in the SET list, so updating never changes a preset's key.
                return "UPDATE Preset SET " +
            "PresetName = " + "'" + SqlText(preset.PresetName) + "'" + "," +
            "BaseText = " + "'" + SqlText(preset.OriginalName.CustomText) + "'" + "," +
            "PrefixText = " + "'" + SqlText(preset.PrefixName.CustomText) + "'" + "," +
            "SuffixText = " + "'" + SqlText(preset.SuffixName.CustomText) + "'" + "," +
            "AddPrefix = " + BoolString(preset.PrefixName.IsActive) + "," +
            "AddSuffix = " + BoolString(preset.SuffixName.IsActive) + "," +
            "BaseConvention = " + SPPreset.IntForConvention(preset.OriginalName.Convention) + "," +
            "PrefixConvention = " + SPPreset.IntForConvention(preset.PrefixName.Convention) + "," +
            "SuffixConvention = " + SPPreset.IntForConvention(preset.SuffixName.Convention) + "," +
            "BaseConsecutiveStart = " + preset.OriginalName.ConsecutiveNumberingStart + "," +
            "PrefixConsecutiveStart = " + preset.PrefixName.ConsecutiveNumberingStart + "," +
            "SuffixConsecutiveStart = " + preset.SuffixName.ConsecutiveNumberingStart + "," +
            "Active = " + BoolString(preset.IsActive) +
            " WHERE PresetID = " + preset.DBPrimaryKey.ToString();
            }

        }
        /// <summary>
        /// Returns an array of SQLs that should be executed to save the *preset* into the destinations table
        /// </summary>
        /// <param name="preset">The preset.</param>
        /// <returns></returns>
        public List<String> DestinationInsertSQLs(SPPreset preset)
        {
            // Builds one INSERT per destination, in list order, using the preset's current
            // DBPrimaryKey, so it has to be called after a new preset has its key; SavePreset
            // calls it only then. An empty destination list gives an empty result.
            List<String> sqls = new List<String>();

            foreach (SPPresetDestination destination in preset.DestinationRoots)
            {
                String s = "INSERT INTO Destination " +
                    "(PresetID, " +
                    "DestinationPath, " +
                    "Active) " +
                    "VALUES(" +
                    preset.DBPrimaryKey.ToString() + "," +
                    "'" + SqlText(destination.Path) + "'" + "," +
                    BoolString(destination.IsActive) +
                    ") ";

                sqls.Add(s);
            }

            return sqls;
        }
        /// <summary>
        /// Returns "1" or "0" for *bool*
        /// </summary>
        /// <param name="toConvert">To convert.</param>
        /// <returns></returns>
        private String BoolString(Boolean toConvert)
        {
            // The BOOL columns hold 1 or 0, which LoadPresets reads back with GetBoolean.
            return (toConvert) ? "1" : "0";
        }
        /// <summary>
        /// Escapes single quotes so *value* can be placed inside an SQL string literal
        /// </summary>
        /// <param name="value">The text to escape.</param>
        /// <returns></returns>
        private static String SqlText(String value)
        {
            // Each single quote is doubled so it stays inside the quoted literal: it's becomes
            // it''s. A null value is returned as null.
            return (value == null) ? null : value.Replace("'", "''");
        }
    }
}
