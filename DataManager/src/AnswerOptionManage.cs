/*
 * Maps rows of the DataSet's "AnswerOption" table to AnswerOption objects. Options are looked up
 * by id, by Code or by question, and saved with an upsert that pushes the table through its
 * adapter. Filter strings for DataTable.Select pass values through SqlQuoting.EscapeSqlText, so
 * quotes inside codes or content do not break the expression.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AuditCore;

namespace DataManager
{
    [Serializable]
    public class AnswerOption
    {
        public int Id { get; set; }
        public string QuestionCode { get; set; }
        public string Code { get; set; }
        public string Content { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Comment { get; set; }
    }

    public class AnswerOptionRepository
    {
        public IDataAccess DataAccess;

        public AnswerOptionRepository( IDataAccess dataAccess ) {
            DataAccess = dataAccess;
        }

        /// <summary>
        /// A null row yields null. DBNull text columns become empty strings through ToString.
        /// </summary>
        private AnswerOption GetModelFromDataRow( DataRow row )
        {
            if ( row == null ) return null;
            return new AnswerOption()
            {
                Id = (int) row["Id"],
                QuestionCode = row["QuestionCode"].ToString(),
                Code = row["Code"].ToString(),
                Content = row["Content"].ToString(),
                CreatedBy = row["CreatedBy"].ToString(),
                CreatedDateTime = Convert.ToDateTime( row["CreatedDateTime"] ),
                Comment = row["Comment"].ToString()
            };
        }

        public AnswerOption GetAnswerOption( DataSet dataset, int id )
        {
            // Needs the primary key set by FillSchema. If the id is missing, the result is null.
            DataRow result = dataset.Tables["AnswerOption"].Rows.Find( id );
            return GetModelFromDataRow( result );
        }

        public AnswerOption FindAnswerOptionByCode( DataSet dataset, string value )
        {
            // First() throws InvalidOperationException when no option has this Code, so a missing
            // code never reaches the null check in GetModelFromDataRow.
            DataRow result = dataset.Tables["AnswerOption"].Select( "Code='" + SqlQuoting.EscapeSqlText( value ) + "'" ).First();
            return GetModelFromDataRow( result );
        }

        public List<AnswerOption> FindAnswerOptions( DataSet dataset, string questionCode )
        {
            IEnumerable<DataRow> collection = dataset.Tables["AnswerOption"].Select();
            // A null questionCode returns every option in the table.
            if ( questionCode != null )
            {
                collection = collection.Where( r => r[ "QuestionCode" ].ToString() == questionCode );
            }
            List<AnswerOption> result = new List<AnswerOption>();
            foreach ( DataRow row in collection )
            {
                AnswerOption model = GetModelFromDataRow( row );
                if ( model != null ) {
                    result.Add( model );
                }
            }
            return result;
        }

        public void SaveAnswerOption( DataSet dataset, AnswerOption model )
        {
            var isNewRow = false;
            // The match key is QuestionCode plus Content, not Code. Saving an option with the same
            // text under the same question overwrites that row's Code, creator and date instead of
            // adding a second row.
            var result = dataset.Tables["AnswerOption"].Select( "QuestionCode='" + SqlQuoting.EscapeSqlText( model.QuestionCode ) + "' And Content='" + SqlQuoting.EscapeSqlText( model.Content ) + "'" ); //Find By QuestionCode & Content
            DataRow row = null;
            if ( result.Length > 0 )
            {
                row = result[ 0 ];
            }
            else
            {
                row = dataset.Tables["AnswerOption"].NewRow();
                isNewRow = true;
            }
            row["QuestionCode"] = model.QuestionCode;
            row["Code"] = model.Code;
            row["Content"] = model.Content;
            row["CreatedBy"] = model.CreatedBy;
            row["CreatedDateTime"] = model.CreatedDateTime;
            row["Comment"] = model.Comment;
            if ( isNewRow )
            {
                dataset.Tables["AnswerOption"].Rows.Add( row );
            }
            // Adapters is dereferenced with no null check, so OpenConnection and FillDataSet for
            // "AnswerOption" must have run first. The whole table's pending changes are written.
            DataAccess.Adapters[ "AnswerOption" ].Update( dataset.Tables["AnswerOption"] );
            // The row's Id is copied back into the model after the write.
            model.Id = (int) row["Id"];
        }
    }
}
