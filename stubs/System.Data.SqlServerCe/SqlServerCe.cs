// Platzhalter (stub) fuer System.Data.SqlServerCe: SQL Server Compact gibt es nur unter Windows und
// kein Paketserver bietet es an. Nur die Mitglieder, die SqlCeDatabaseStore und die Tests aufrufen;
// die Arbeit macht SQLite ueber Mono.Data.Sqlite. Eine .fsdb-Datei ist hier eine SQLite-Datei.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly string DataSource;
        internal readonly SqliteConnection Inner;

        /// <summary>
        /// Versteht "Data Source=..." und "Mode=Read Only"; andere Angaben (Temp Path, ...) braucht SQLite nicht.
        /// </summary>
        public SqlCeConnection(string connectionString)
        {
            bool readOnly = false;
            foreach (string part in connectionString.Split(';'))
            {
                int pos = part.IndexOf('=');
                if (pos < 0)
                    continue;
                string key = part.Substring(0, pos).Trim();
                string value = part.Substring(pos + 1).Trim();
                // Any Mode other than "Read Only" opens the file read-write here, while SQL Server
                // Compact also knows the Exclusive and Shared Read modes.
                if (string.Equals(key, "Data Source", StringComparison.OrdinalIgnoreCase))
                    DataSource = value;
                else if (string.Equals(key, "Mode", StringComparison.OrdinalIgnoreCase))
                    readOnly = string.Equals(value, "Read Only", StringComparison.OrdinalIgnoreCase);
            }
            Inner = new SqliteConnection("Data Source=" + DataSource + (readOnly ? ";Read Only=True" : ""));
        }

        public ConnectionState State => Inner.State;

        public void Open()
        {
            if (!File.Exists(DataSource))
                throw new SqlCeException("Die Datenbankdatei wurde nicht gefunden: " + DataSource, null);
            try
            {
                Inner.Open();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Close() => Inner.Close();

        public void Dispose() => Inner.Dispose();
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand inner;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            inner = new SqliteCommand(commandText, connection.Inner);
        }

        internal SqliteCommand Inner => inner;

        public object ExecuteScalar() => Run(inner.ExecuteScalar);

        public int ExecuteNonQuery() => Run(inner.ExecuteNonQuery);

        /// <summary>
        /// This gives an IDataReader, while SQL Server Compact's ExecuteReader gives a
        /// SqlCeDataReader.
        /// </summary>
        public IDataReader ExecuteReader() => Run<IDataReader>(inner.ExecuteReader);

        private static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose() => inner.Dispose();
    }

    public sealed class SqlCeDataAdapter : IDisposable
    {
        private readonly SqlCeCommand command;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection)
        {
            command = new SqlCeCommand(selectCommandText, connection);
        }

        /// <summary>
        /// Unlike a SqlCeDataAdapter, which opens a closed connection for the fill and closes it
        /// again, this stub reads through the command as it is, so the connection must already be
        /// open.
        /// </summary>
        public int Fill(DataTable table)
        {
            using (IDataReader reader = command.ExecuteReader())
            {
                int before = table.Rows.Count;
                table.Load(reader);
                return table.Rows.Count - before;
            }
        }

        public void Dispose() => command.Dispose();
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly SqlCeConnection connection;

        public SqlCeEngine(string connectionString)
        {
            connection = new SqlCeConnection(connectionString);
        }

        /// <summary>
        /// Legt die leere Datenbankdatei an; wie bei SQL Server Compact darf sie noch nicht bestehen.
        /// </summary>
        public void CreateDatabase()
        {
            if (File.Exists(connection.DataSource))
                throw new SqlCeException("Die Datenbankdatei besteht bereits: " + connection.DataSource, null);
            SqliteConnection.CreateFile(connection.DataSource);
        }

        public void Dispose() => connection.Dispose();
    }
}
