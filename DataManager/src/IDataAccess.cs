using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace DataManager
{
    /// <summary>
    /// Data access over named tables, with one adapter per table name kept in Adapters.
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>
        /// The adapters keyed by table name, which the load and update methods below use. Stays
        /// null until OpenConnection runs. The repositories check for null to decide whether to
        /// write.
        /// </summary>
        Dictionary<string, OleDbDataAdapter> Adapters { get; set; }

        void OpenConnection();
        DataSet FillDataSet( DataSet dataset, string tablename );
        /// <summary>
        /// This updates only the rows where keyname equals keyvalue in the named table.
        /// </summary>
        void UpdateByKey( DataSet dataset, string tablename, string keyname, string keyvalue );
        void CloseConnection();
        void UpdateDataSet( DataSet dataset );
        void UpdateDataTable( DataTable datatable );
    }
}
