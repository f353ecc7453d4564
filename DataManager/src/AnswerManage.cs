/*
 * Maps rows of the DataSet's "Answer" table to Answer objects and writes answer changes back to
 * the database. Every read goes through GetModelFromDataRow. A question filter joins the
 * "AnswerOption" table on option Code = AnswerOptionCode, so that table must be loaded into the
 * same DataSet. SaveAnswer upserts one answer and pushes the whole Answer table through its
 * adapter. DeleteAnswers marks a question's answers by one person as deleted and writes them
 * through the data access it is given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AuditCore;

namespace DataManager
{
    [Serializable]
    public class Answer
    {
        public int Id { get; set; }
        public string AnswerOptionCode { get; set; }
        public string Content { get; set; }
        public string AnsweredBy { get; set; }
        public DateTime AnsweredDateTime { get; set; }
        public string Comment { get; set; }
    }

    public class AnswerRepository
    {
        public IDataAccess DataAccess;

        public AnswerRepository( IDataAccess dataAccess )
        {
            DataAccess = dataAccess;
        }

        /// <summary>
        /// A null row gives null, which lets the callers pass a failed Rows.Find result straight
        /// through. The (int) cast on Id throws if the column holds DBNull.
        /// </summary>
        private Answer GetModelFromDataRow( DataRow row )
        {
            if ( row == null ) return null;
            return new Answer()
            {
                Id = (int) row["Id"],
                AnswerOptionCode = row["AnswerOptionCode"].ToString(),
                Content = row["Content"].ToString(),
                AnsweredBy = row["AnsweredBy"].ToString(),
                AnsweredDateTime = Convert.ToDateTime( row["AnsweredDateTime"] ),
                Comment = row["Comment"].ToString()
            };
        }

        public Answer GetAnswer( DataSet dataset, int id )
        {
            // Rows.Find needs a primary key on the table, which FillSchema in OleDbDataAccess
            // adds. An id that is not there gives a null row, and so a null Answer.
            DataRow result = dataset.Tables["Answer"].Rows.Find( id );
            return GetModelFromDataRow( result );
        }

        /// <summary>
        /// Each null argument turns its filter off. The question filter keeps the answers under the
        /// question's options.
        /// </summary>
        public List<Answer> FindAnswers( DataSet dataset, string questionCode, string answerOptionCode )
        {
            IEnumerable<DataRow> collection = dataset.Tables["Answer"].Select();
            if ( questionCode != null )
            {
                // The inner join lists an answer once for each matching option row. If two options
                // of the question share a Code, the same answer comes back twice.
                collection = from o in dataset.Tables["AnswerOption"].AsEnumerable().Where( o => o["QuestionCode"].ToString() == questionCode )
                             join l in collection on o["Code"].ToString() equals l["AnswerOptionCode"].ToString()
                             select l;
            }
            if ( answerOptionCode != null )
            {
                // This runs after the question join, so giving both arguments keeps only the rows
                // that pass both filters.
                collection = collection.Where( r => r[ "AnswerOptionCode" ].ToString() == answerOptionCode );
            }
            List<Answer> result = new List<Answer>();
            foreach ( DataRow row in collection )
            {
                Answer model = GetModelFromDataRow( row );
                if ( model != null )
                {
                    result.Add( model );
                }
            }
            return result;
        }

        public void SaveAnswer( DataSet dataset, QuestionType questionType, string questionCode, Answer model )
        {
            var isNewRow = false;
            // The match is limited to answers under this question's options, then to the same
            // option code and answerer. An AnswerOptionCode that belongs to no option of the
            // question never matches, so it always adds a new row.
            var result = from o in dataset.Tables["AnswerOption"].AsEnumerable().Where( o => o["QuestionCode"].ToString() == questionCode )
                         join l in dataset.Tables["Answer"].AsEnumerable() on o["Code"].ToString() equals l["AnswerOptionCode"].ToString()
                         where l["AnswerOptionCode"].ToString() == model.AnswerOptionCode && l["AnsweredBy"].ToString() == model.AnsweredBy
                         select l;
            DataRow row = null;
            if ( result.Count() > 0 )
            {
                // Only the first match is updated. Any further duplicates stay as they are.
                row = result.ToArray()[ 0 ];
            }
            else
            {
                row = dataset.Tables["Answer"].NewRow();
                isNewRow = true;
            }
            row["AnswerOptionCode"] = model.AnswerOptionCode;
            row["Content"] = model.Content;
            row["AnsweredBy"] = model.AnsweredBy;
            row["AnsweredDateTime"] = model.AnsweredDateTime;
            row["Comment"] = model.Comment;
            if ( isNewRow )
            {
                dataset.Tables["Answer"].Rows.Add( row );
            }
            // Update writes every pending change in the Answer table, not just this row, so
            // earlier unsaved edits are sent here too.
            DataAccess.Adapters[ "Answer" ].Update( dataset.Tables["Answer"] );
            // The Id is copied back from the row after the write, so callers can read model.Id
            // once the method returns.
            model.Id = (int) row["Id"];
        }

        /// <summary>
        /// The deletion is written through the dataAccess argument rather than the DataAccess
        /// field.
        /// </summary>
        public void DeleteAnswers( IDataAccess dataAccess, DataSet dataSet, string questionCode, string answeredBy )
        {
            var result = from o in dataSet.Tables["AnswerOption"].AsEnumerable().Where( o => o["QuestionCode"].ToString() == questionCode )
                         join l in dataSet.Tables["Answer"].AsEnumerable() on o["Code"].ToString() equals l["AnswerOptionCode"].ToString()
                         where l["AnsweredBy"].ToString() == answeredBy
                         select l;
            // The query is copied into a list before any row is deleted. Enumerating the lazy join
            // over rows already marked deleted would read their values, and reading a deleted row
            // throws.
            IList<DataRow> remainRows = result.ToList();
            foreach ( DataRow row in remainRows )
            {
                row.Delete();
            }
            // When nothing matched, no database call is made.
            if ( remainRows.Count > 0 )
            {
                dataAccess.UpdateDataTable( dataSet.Tables["Answer"] );
            }
        }
    }
}
