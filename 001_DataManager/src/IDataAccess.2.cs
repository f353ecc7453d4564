using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using AuditCore;

namespace DataManager
{
	public interface IDataAccess
	{
        /// <summary>
        /// These are the adapters keyed by name, presumably by table name, that the load and update
        /// methods below use.
        /// </summary>
        Dictionary<string, OleDbDataAdapter> Adapters
        {
            get;
            set;
        }
		void OpenConnection() ;
		DataSet FillDataSet(DataSet dataset,string tablename);
        /// <summary>
        /// This updates only the rows where keyname equals keyvalue in the named table.
        /// </summary>
        void UpdateByKey(DataSet dataset, string tablename, string keyname, string keyvalue);
		void CloseConnection();
		void UpdateDataSet(DataSet dataset);
		void UpdateDataTable(DataTable datatable);
	}
}
