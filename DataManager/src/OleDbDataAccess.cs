/*
 * Implements IDataAccess over OLE DB against the Audit.accdb file in the application's base
 * directory. OpenConnection must run first: it opens the connection and creates the adapter
 * dictionary. FillDataSet creates one adapter per table on that table's first load, with insert,
 * update and delete commands from a command builder. The update methods look that adapter up by
 * table name, so a table must be filled before it can be written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace DataManager
{
    public class OleDbDataAccess : IDataAccess
    {
        public string ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + @"\Audit.accdb;Persist Security Info=False;";
        private OleDbConnection conn;
        public Dictionary<string, OleDbDataAdapter> Adapters { get; set; }
        private OleDbCommandBuilder cb;

        public virtual void OpenConnection()
        {
            conn = new OleDbConnection( ConnectionString );
            conn.Open();
            Adapters = new Dictionary<string, OleDbDataAdapter>();
        }

        public virtual DataSet FillDataSet( DataSet dataset, string tablename )
        {
            // The adapter is created once per table name. Later fills of the same table reuse it.
            if ( !Adapters.Keys.Contains( tablename ) )
            {
                Adapters.Add( tablename, new OleDbDataAdapter( "Select * From [" + tablename + "]", conn ) );
                cb = new OleDbCommandBuilder( Adapters[ tablename ] );
                // Generating the three commands here builds them from the table's schema at load
                // time rather than at the first update.
                cb.GetInsertCommand();
                cb.GetUpdateCommand();
                cb.GetDeleteCommand();
            }
            // SchemaType.Source copies the table's primary key into the DataSet, which the
            // repositories' Rows.Find calls depend on.
            Adapters[ tablename ].FillSchema( dataset, SchemaType.Source, tablename );
            Adapters[ tablename ].Fill( dataset, tablename );
            return dataset;
        }

        public virtual void UpdateByKey( DataSet dataset, string tablename, string keyname, string keyvalue )
        {
            // Deleted rows keep only their Original version, and reading Current on them throws,
            // so the version is picked per row. Keys are compared as text: keyvalue "7" matches an
            // Id of 7.
            DataRow[] rows = dataset.Tables[ tablename ].Rows.Cast<DataRow>()
                .Where( r => r[ keyname, r.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current ].ToString() == keyvalue )
                .ToArray();
            Adapters[ tablename ].Update( rows );
        }

        public virtual void CloseConnection()
        {
            conn.Close();
        }

        public virtual void UpdateDataSet( DataSet dataset )
        {
            DataSet changes = dataset.GetChanges();
            if ( changes != null )
            {
                // Each changed table is written through its own adapter.
                foreach ( DataTable table in changes.Tables )
                {
                    // Only tables with changed rows are written. The update uses the DataSet's own
                    // table rather than the GetChanges copy, so the real rows' states are updated.
                    if ( table.Rows.Count > 0 )
                    {
                        Adapters[ table.TableName ].Update( dataset.Tables[ table.TableName ] );
                    }
                }
                dataset.AcceptChanges();
            }
        }

        public virtual void UpdateDataTable( DataTable datatable )
        {
            Adapters[ datatable.TableName ].Update( datatable );
        }
    }
}
