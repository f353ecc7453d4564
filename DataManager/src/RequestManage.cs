/*
 * Maps rows of the DataSet's "Request" table to Request objects and saves them. Requests are found
 * by id or by any column and value. SaveRequest upserts keyed on Subject and gives a new row a
 * GUID Code. It writes to the database, and copies Id and Code back to the model, only when the
 * data access has adapters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AuditCore;

namespace DataManager
{
    public class Request
    {
        public int Id { get; set; }
        public string RequestType { get; set; }
        public string Code { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public string SendTo { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Comment { get; set; }
    }

    public class RequestRepository
    {
        public IDataAccess DataAccess;

        public RequestRepository( IDataAccess dataAccess )
        {
            DataAccess = dataAccess;
        }

        /// <summary>
        /// Maps a Request row to a model and returns null for a null row.
        /// </summary>
        private Request GetModelFromDataRow( DataRow row )
        {
            if ( row == null ) return null;
            return new Request()
            {
                Id = (int) row["Id"],
                RequestType = row["RequestType"].ToString(),
                Code = row["Code"].ToString(),
                SendTo = row["SendTo"].ToString(),
                CC = row["CC"].ToString(),
                BCC = row["BCC"].ToString(),
                Subject = row["Subject"].ToString(),
                Content = row["Content"].ToString(),
                CreatedBy = row["CreatedBy"].ToString(),
                CreatedDateTime = Convert.ToDateTime( row["CreatedDateTime"] ),
                Comment = row["Comment"].ToString()
            };
        }

        public Request GetRequest( DataSet dataset, int id )
        {
            // Needs the primary key from FillSchema. A missing id gives null.
            DataRow result = dataset.Tables["Request"].Rows.Find( id );
            return GetModelFromDataRow( result );
        }

        public List<Request> FindRequests( DataSet dataset, string column, string value )
        {
            // Only value is escaped. For example, column "Code" with value a'b gives the filter
            // Code='a''b', while column is inserted as given.
            DataRow[] collection = dataset.Tables["Request"].Select( string.Format( "{0}='{1}'", column, SqlQuoting.EscapeSqlText( value ) ) );
            List<Request> result = new List<Request>();
            foreach ( DataRow row in collection )
            {
                Request model = GetModelFromDataRow( row );
                result.Add( model );
            }
            return result;
        }

        public void SaveRequest( DataSet dataset, Request model )
        {
            var isNewRow = false;
            // The match is by Subject alone. A second mail with the same subject updates the first
            // request's row, keeping its Code and overwriting every other field.
            var result = dataset.Tables["Request"].Select( string.Format( "Subject='{0}'", SqlQuoting.EscapeSqlText( model.Subject ) ) );
            DataRow row;
            if ( result.Length > 0 )
            {
                row = result[ 0 ];
            }
            else
            {
                row = dataset.Tables["Request"].NewRow();
                // The Code is set only when the row is created. The assignments below never touch
                // it, so an existing request keeps its Code.
                row["Code"] = Guid.NewGuid().ToString();
                isNewRow = true;
            }
            row["RequestType"] = model.RequestType;
            row["SendTo"] = model.SendTo;
            row["CC"] = model.CC;
            row["BCC"] = model.BCC;
            row["Subject"] = model.Subject;
            row["Content"] = model.Content;
            row["CreatedBy"] = model.CreatedBy;
            row["CreatedDateTime"] = model.CreatedDateTime;
            row["Comment"] = model.Comment;
            if ( isNewRow )
            {
                dataset.Tables["Request"].Rows.Add( row );
            }
            // Without adapters, the row stays only in the DataSet and model.Id and model.Code keep
            // their incoming values. MailImporter then passes that Code on to its questions.
            if ( DataAccess.Adapters != null )
            {
                DataAccess.Adapters[ "Request" ].Update( dataset.Tables["Request"] );
                model.Id = (int)row["Id"];
                model.Code = row["Code"].ToString();
            }
        }
    }
}
