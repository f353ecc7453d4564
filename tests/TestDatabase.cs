using System;
using System.Data;
using System.IO;
using DataManager;

namespace Tests
{
    /// <summary>
    /// A new database file in the temporary folder, opened through OleDbDataAccess, with the four
    /// tables loaded as the add-in loads them.
    /// </summary>
    public class TestDatabase : IDisposable
    {
        public string FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".accdb");
        public OleDbDataAccess Access;
        public DataSet DataSet;

        public TestDatabase(string fileName = null)
        {
            FileName = fileName ?? FileName;
            Reload();
        }

        public void Reload()
        {
            Access?.CloseConnection();
            Access = new OleDbDataAccess { ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + FileName + ";Persist Security Info=False;" };
            Access.OpenConnection();
            DataSet = new DataSet();
            foreach (string table in new[] { "Request", "Question", "AnswerOption", "Answer" })
            {
                Access.FillDataSet(DataSet, table);
            }
        }

        public void Dispose()
        {
            Access.CloseConnection();
            File.Delete(FileName);
        }
    }
}
