// Stand-in for the MySQLDriverCS client library, which is not served here. It keeps the members
// that PriteNor's DemoDatabaseInterface calls and hands each of them on to the MySqlConnector
// package, which does the real work.
using System.Data;
using MySqlConnector;

namespace MySQLDriverCS
{
    public class MySQLConnectionString
    {
        readonly string connectionString;

        public MySQLConnectionString(string host, string database, string login, string password)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = host;
            builder.Database = database;
            builder.UserID = login;
            builder.Password = password;
            connectionString = builder.ConnectionString;
        }

        public string AsString
        {
            get { return connectionString; }
        }
    }

    public class MySQLConnection
    {
        internal readonly MySqlConnection connection;

        public MySQLConnection(string connectionString)
        {
            connection = new MySqlConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return connection.State; }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }
    }

    public class MySQLCommand
    {
        readonly MySqlCommand command;

        public MySQLCommand(string sql, MySQLConnection connection)
        {
            command = new MySqlCommand(sql, connection.connection);
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public MySQLDataReader ExecuteReaderEx()
        {
            return new MySQLDataReader(command.ExecuteReader());
        }
    }

    public class MySQLDataReader
    {
        readonly MySqlDataReader reader;

        internal MySQLDataReader(MySqlDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object GetValue(int index)
        {
            return reader.GetValue(index);
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
