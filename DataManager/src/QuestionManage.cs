/*
 * Maps rows of the DataSet's "Question" table to Question objects and saves them. Questions are
 * found by id, by Code or by any column and value. SaveQuestion upserts by Code through the
 * ChangeDetector helpers and only touches the database when the data access has adapters, that is
 * after OpenConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AuditCore;

namespace DataManager
{
    [Serializable]
    public class Question
    {
        public int Id { get; set; }
        public string RequestCode { get; set; }
        public string Code { get; set; }
        public QuestionType QuestionType { get; set; }
        public string Content { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Comment { get; set; }
    }

    public class QuestionRepository
    {
        public IDataAccess DataAccess;

        public QuestionRepository( IDataAccess dataAccess )
        {
            DataAccess = dataAccess;
        }

        /// <summary>
        /// QuestionType is parsed by enum name. A stored value that is not a QuestionType name
        /// throws.
        /// </summary>
        private Question GetModelFromDataRow( DataRow row )
        {
            if ( row == null ) return null;
            return new Question()
            {
                Id = (int) row["Id"],
                RequestCode = row["RequestCode"].ToString(),
                Code = row["Code"].ToString(),
                QuestionType = (QuestionType) Enum.Parse( typeof ( QuestionType ), row["QuestionType"].ToString() ),
                Content = row["Content"].ToString(),
                CreatedBy = row["CreatedBy"].ToString(),
                CreatedDateTime = Convert.ToDateTime( row["CreatedDateTime"] ),
                Comment = row["Comment"].ToString()
            };
        }

        public Question GetQuestion( DataSet dataset, int id )
        {
            // Needs the primary key from FillSchema. A missing id gives null.
            DataRow result = dataset.Tables["Question"].Rows.Find( id );
            return GetModelFromDataRow( result );
        }

        public Question FindQuestionByCode( DataSet dataset, string code )
        {
            // First() throws when no question has this Code.
            DataRow result = dataset.Tables["Question"].Select( "Code='" + SqlQuoting.EscapeSqlText( code ) + "'" ).First();
            return GetModelFromDataRow( result );
        }

        public List<Question> FindQuestions( DataSet dataset, string column, string value )
        {
            // Only value is quote-escaped. column goes into the filter as given, so it must be a
            // column name of the Question table.
            DataRow[] collection = dataset.Tables["Question"].Select( column + "='" + SqlQuoting.EscapeSqlText( value ) + "'" );
            List<Question> result = new List<Question>();
            foreach ( DataRow row in collection )
            {
                Question model = GetModelFromDataRow( row );
                result.Add( model );
            }
            return result;
        }

        /// <summary>
        /// Upserts keyed on Code. isUpdateRequest starts true for a new row. For an existing row
        /// the ChangeDetector helpers set it when a value differs, so the database write is skipped
        /// when nothing changed.
        /// </summary>
        public void SaveQuestion( DataSet dataset, Question model )
        {
            var isUpdateRequest = false;
            var isNewRow = false;
            var result = dataset.Tables["Question"].Select( "Code='" + SqlQuoting.EscapeSqlText( model.Code ) + "'" );
            DataRow row = null;
            if ( result.Length > 0 )
            {
                row = result[ 0 ];
            }
            else
            {
                row = dataset.Tables["Question"].NewRow();
                isUpdateRequest = isNewRow = true;
            }
            // RequestCode is assigned directly, not through ChangeDetector, so a change to it
            // alone leaves isUpdateRequest as it was.
            row["RequestCode"] = model.RequestCode;
            row["Code"] = ChangeDetector.SetStringIfChanged( row["Code"].ToString(), model.Code, ref isUpdateRequest );
            row["QuestionType"] = ChangeDetector.SetQuestionTypeIfChanged( row["QuestionType"], model.QuestionType, ref isUpdateRequest );
            row["Content"] = ChangeDetector.SetStringIfChanged( row["Content"].ToString(), model.Content, ref isUpdateRequest );
            row["CreatedBy"] = ChangeDetector.SetStringIfChanged( row["CreatedBy"].ToString(), model.CreatedBy, ref isUpdateRequest );
            // For a new row the column holds DBNull, and `as DateTime?` turns that into null.
            row["CreatedDateTime"] = ChangeDetector.SetDateTimeIfChanged( row["CreatedDateTime"] as DateTime?, model.CreatedDateTime, ref isUpdateRequest );
            row["Comment"] = ChangeDetector.SetStringIfChanged( row["Comment"].ToString(), model.Comment, ref isUpdateRequest );
            if ( isNewRow )
            {
                dataset.Tables["Question"].Rows.Add( row );
            }
            // Without adapters, the row stays only in the DataSet and model.Id is left unchanged.
            if ( DataAccess.Adapters != null )
            {
                if ( isUpdateRequest )
                {
                    DataAccess.Adapters[ "Question" ].Update( dataset.Tables["Question"] );
                }
                // The Id is copied back even when the write was skipped.
                model.Id = (int)row["Id"];
            }
        }
    }
}
