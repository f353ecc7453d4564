/*
 * Defines the typed DataSet behind the audit report's designer binding, which holds one six-column
 * table, and an adapter that fills it. Fill clears the table when ClearBeforeFill is set. It then
 * opens an OLE DB connection from the add-in's connection string and loads every row of the
 * QueryQuestionOptionAnswer view. The connection is closed even if loading throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;

namespace TorroTix
{
    /// <summary>
    /// The report's typed data set: the rows of the database's QueryQuestionOptionAnswer view.
    /// </summary>
    public class DataSetDesign : DataSet
    {
        public DataSetDesign()
        {
            this.DataSetName = "DataSetDesign";
            this.QueryQuestionOptionAnswer = new QueryQuestionOptionAnswerDataTable();
            // Adding the table lets a BindingSource find it by the name QueryQuestionOptionAnswer
            // as its DataMember.
            this.Tables.Add(this.QueryQuestionOptionAnswer);
        }

        public QueryQuestionOptionAnswerDataTable QueryQuestionOptionAnswer { get; private set; }

        public class QueryQuestionOptionAnswerDataTable : DataTable
        {
            public QueryQuestionOptionAnswerDataTable()
                : base("QueryQuestionOptionAnswer")
            {
                this.Columns.Add("QuestionContent", typeof(string));
                this.Columns.Add("OptionContent", typeof(string));
                this.Columns.Add("AnswerContent", typeof(string));
                this.Columns.Add("AnsweredBy", typeof(string));
                // This column is typed DateTime, unlike the in-memory rows AuditReportForm builds,
                // where it is month/day text.
                this.Columns.Add("AnsweredDateTime", typeof(DateTime));
                this.Columns.Add("Comment", typeof(string));
            }
        }
    }
}

namespace TorroTix.DataSetDesignTableAdapters
{
    /// <summary>
    /// Fills DataSetDesign's table from the view, in the add-in's database.
    /// </summary>
    public class QueryQuestionOptionAnswerTableAdapter : Component
    {
        public bool ClearBeforeFill { get; set; }

        public int Fill(DataSetDesign.QueryQuestionOptionAnswerDataTable dataTable)
        {
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            OleDbConnection connection = new OleDbConnection(Globals.ThisAddIn.dataAccess.ConnectionString);
            connection.Open();
            try
            {
                // Returns the number of rows added or refreshed in dataTable, which is also Fill's
                // result.
                return new OleDbDataAdapter("Select * From [QueryQuestionOptionAnswer]", connection).Fill(dataTable);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
