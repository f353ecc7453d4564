// Replacement for System.Data.OleDb, which Mono doesn't implement: compiled into DataManager off
// Windows, with only the members that the project calls. The work goes to Mono.Data.Sqlite, with
// the connection string's Data Source as the database file; a new file gets the schema Audit.sql
// that is copied beside the application.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection Connection;
        private string fileName;

        public OleDbConnection(string connectionString)
        {
            // The path is read as Windows reads it: backslashes separate folders.
            fileName = Regex.Match(connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Replace('\\', '/');
            Connection = new SqliteConnection("Data Source=" + fileName);
        }

        public void Open()
        {
            bool isNew = !File.Exists(fileName);
            Connection.Open();
            if (isNew)
            {
                string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Audit.sql");
                using (SqliteCommand command = new SqliteCommand(File.ReadAllText(schema), Connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Close()
        {
            Connection.Close();
        }
    }

    public class OleDbDataAdapter
    {
        internal SqliteDataAdapter Adapter;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            Adapter = new SqliteDataAdapter(selectCommandText, selectConnection.Connection);
            Adapter.RowUpdated += ReadBackKey;
        }

        // An inserted row takes the Id that the database gave it, as Access's AutoNumber does.
        private void ReadBackKey(object sender, RowUpdatedEventArgs e)
        {
            DataColumn[] key = e.Row.Table.PrimaryKey;
            if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue && key.Length == 1 && key[0].AutoIncrement)
            {
                using (SqliteCommand command = new SqliteCommand("SELECT last_insert_rowid()", Adapter.SelectCommand.Connection))
                {
                    bool readOnly = key[0].ReadOnly;
                    key[0].ReadOnly = false;
                    e.Row[key[0]] = Convert.ToInt32(command.ExecuteScalar());
                    key[0].ReadOnly = readOnly;
                }
            }
        }

        public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType, string srcTable)
        {
            DataTable[] tables = Adapter.FillSchema(dataSet, schemaType, srcTable);
            // Access's AutoNumber and Long columns hold 32 bits; SQLite's INTEGER reads as 64.
            foreach (DataTable table in tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.DataType == typeof(long) && table.Rows.Count == 0)
                    {
                        column.DataType = typeof(int);
                    }
                }
            }
            return tables;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Adapter.Fill(dataSet, srcTable);
        }

        public int Fill(DataTable dataTable)
        {
            return Adapter.Fill(dataTable);
        }

        public int Update(DataTable dataTable)
        {
            return Adapter.Update(dataTable);
        }

        public int Update(DataRow[] dataRows)
        {
            return Adapter.Update(dataRows);
        }
    }

    public class OleDbCommandBuilder
    {
        private SqliteCommandBuilder builder;

        public OleDbCommandBuilder(OleDbDataAdapter adapter)
        {
            builder = new SqliteCommandBuilder(adapter.Adapter);
        }

        public DbCommand GetInsertCommand()
        {
            return builder.GetInsertCommand();
        }

        public DbCommand GetUpdateCommand()
        {
            return builder.GetUpdateCommand();
        }

        public DbCommand GetDeleteCommand()
        {
            return builder.GetDeleteCommand();
        }
    }
}
