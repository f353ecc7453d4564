/*
 * Shows an RDLC report of one request's questions, answer options and answers in a ReportViewer.
 * InitializeComponent binds the embedded report to a data source over DataSetDesign, and the Load
 * handler fills that data set from the database view. BuildAuditReport is called before the form
 * is shown. It reloads the add-in's audit data and sets the title and column headers as report
 * parameters. It then replaces the data source with rows joined in memory from the audit DataSet
 * for the given request code.
 */
namespace TorroTix
{
  using Microsoft.Reporting.WinForms;
  using System.Data;
  using System.Linq;
  using System.Windows.Forms;
  using System;
  using System.ComponentModel;

  public class AuditReportForm : System.Windows.Forms.Form
  {
    public AuditReportForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Fills the table bound in InitializeComponent from the database view. ClearBeforeFill is set,
    /// so any earlier rows are removed first.
    /// </summary>
    private void FormReport_Load(object sender, EventArgs e)
    {
      QueryQuestionOptionAnswerTableAdapter.Fill(this.DataSetDesign.QueryQuestionOptionAnswer);
    }

    /// <summary>
    /// reportName becomes the title, and requestCode selects the questions whose RequestCode equals
    /// it.
    /// </summary>
    public void BuildAuditReport(string reportName, string requestCode)
    {
      // Runs before the query, so the join reads auditDataSet as ReloadData leaves it.
      Globals.ThisAddIn.ReloadData();

      // Removes the designer-added source of the same name, so only the rows built below feed the
      // report.
      reportViewerAudit.LocalReport.DataSources.Clear();

      // The column headers come from the resource strings, while the title is the caller's
      // reportName.
      var titleParameter            = new Microsoft.Reporting.WinForms.ReportParameter("ReportTitle", reportName);
      var questionTitleParameter  = new Microsoft.Reporting.WinForms.ReportParameter("ReportColumnQuestionTitle", Properties.Resources.ReportAuditQuestion);
      var optionTitleParameter = new Microsoft.Reporting.WinForms.ReportParameter("ReportColumnAnswerOptionTitle", Properties.Resources.ReportAuditOption);
      var answerTitleParameter    = new Microsoft.Reporting.WinForms.ReportParameter("ReportColumnAnswerTitle", Properties.Resources.ReportAuditAnswer);
      var answeredByTitleParameter  = new Microsoft.Reporting.WinForms.ReportParameter("ReportColumnAnsweredByTitle", Properties.Resources.ReportAuditAnsweredBy);
      var answeredDateTimeTitleParameter = new Microsoft.Reporting.WinForms.ReportParameter("ReportColumnAnsweredDateTimeTitle", Properties.Resources.ReportAuditAnsweredDateTime);

      // Names must match parameters declared in the embedded report.
      this.reportViewerAudit.LocalReport.SetParameters(titleParameter);
      this.reportViewerAudit.LocalReport.SetParameters(questionTitleParameter);
      this.reportViewerAudit.LocalReport.SetParameters(optionTitleParameter);
      this.reportViewerAudit.LocalReport.SetParameters(answerTitleParameter);
      this.reportViewerAudit.LocalReport.SetParameters(answeredByTitleParameter);
      this.reportViewerAudit.LocalReport.SetParameters(answeredDateTimeTitleParameter);

      // Deleted rows are dropped first, because reading fields of a deleted DataRow throws.
      var activeAnswers = Globals.ThisAddIn.auditDataSet.Tables["Answer"].AsEnumerable().Where(a => a.RowState != DataRowState.Deleted);

      // Left outer join on answers, so an option with no active answer still gets a row with null
      // answer fields. A question with no options yields no rows. An option with two active
      // answers yields two rows. Rows are sorted by question Id, then option Id.
      var reportRows = from q in Globals.ThisAddIn.auditDataSet.Tables["Question"].AsEnumerable().Where(q => q["RequestCode"].ToString() == requestCode)
                 join ao in Globals.ThisAddIn.auditDataSet.Tables["AnswerOption"].AsEnumerable() on q["Code"] equals ao["QuestionCode"]
                 join answer in activeAnswers on ao["Code"] equals answer["AnswerOptionCode"] into optionAnswers
                 from a in optionAnswers.DefaultIfEmpty()
                 orderby q["Id"], ao["Id"]
                 select new
                 {
                   // Values stay as raw DataRow fields. Only AnsweredDateTime is converted, to
                   // month/day text: month 3, day 5 becomes "03/05", with the slash taken from the
                   // current culture's date separator.
                   QuestionContent = q["Content"],
                   OptionContent = ao["Content"],
                   AnswerContent = a == null ? null : a["Content"],
                   AnsweredBy = a == null ? null : a["AnsweredBy"],
                   AnsweredDateTime  = a == null ? null : System.Convert.ToDateTime(a["AnsweredDateTime"]).ToString("MM/dd"),
                   Comment   = a == null ? null : a["Comment"]
                 };

      // ToList runs the query once, here. The name must match the dataset the embedded report
      // expects.
      var reportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource("DataSetDesign", reportRows.ToList());

      // Because DataSources was cleared above, this is the report's only source. RefreshReport
      // then renders it with the parameters set earlier.
      this.reportViewerAudit.LocalReport.DataSources.Add(reportDataSource);
      this.reportViewerAudit.RefreshReport();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    
    #region Windows Form Designer generated code

    
    /// <summary>
    /// The report is bound to DataSetDesign's QueryQuestionOptionAnswer table through a
    /// BindingSource under the data-set name "DataSetDesign". The embedded report is named by its
    /// resource path.
    /// </summary>
    private void InitializeComponent()
    {
      components                        = new System.ComponentModel.Container();
      var resources              = new System.ComponentModel.ComponentResourceManager(typeof(AuditReportForm));
      var reportDataSource        = new Microsoft.Reporting.WinForms.ReportDataSource();

      this.QueryQuestionOptionAnswerBindingSource  = new System.Windows.Forms.BindingSource(components);
      this.DataSetDesign                           = new TorroTix.DataSetDesign();
      this.reportViewerAudit                       = new Microsoft.Reporting.WinForms.ReportViewer();
      this.AnswerOptionBindingSource               = new System.Windows.Forms.BindingSource(components);
      this.QueryQuestionOptionAnswerTableAdapter   = new TorroTix.DataSetDesignTableAdapters.QueryQuestionOptionAnswerTableAdapter();

      ((System.ComponentModel.ISupportInitialize)(this.QueryQuestionOptionAnswerBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.DataSetDesign)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.AnswerOptionBindingSource)).BeginInit();

      this.SuspendLayout();
      
      this.QueryQuestionOptionAnswerBindingSource.DataMember       = "QueryQuestionOptionAnswer";
      this.QueryQuestionOptionAnswerBindingSource.DataSource       = this.DataSetDesign;
      this.DataSetDesign.DataSetName                               = "DataSetDesign";
      this.DataSetDesign.SchemaSerializationMode                   = System.Data.SchemaSerializationMode.IncludeSchema;
            
      resources.ApplyResources(this.reportViewerAudit, "reportViewerAudit");

      reportDataSource.Name    = "DataSetDesign";
      reportDataSource.Value   = QueryQuestionOptionAnswerBindingSource;

      this.reportViewerAudit.LocalReport.DataSources.Add(reportDataSource);
      this.reportViewerAudit.LocalReport.ReportEmbeddedResource = "TorroTix.Reports.QuestionOptionAnswerReport.rdlc";
      this.reportViewerAudit.Name = "reportViewerAudit";
      this.AnswerOptionBindingSource.DataMember                 = "AnswerOption";
      this.QueryQuestionOptionAnswerTableAdapter.ClearBeforeFill = true;

      resources.ApplyResources(this, "$this");

      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(reportViewerAudit);
      this.Name = "FormReport";
      this.Load += new System.EventHandler(FormReport_Load);

      ((System.ComponentModel.ISupportInitialize)(this.QueryQuestionOptionAnswerBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.DataSetDesign)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.AnswerOptionBindingSource)).EndInit();

      this.ResumeLayout(false);
    }

    #endregion

    private System.ComponentModel.IContainer                      components;  
    private Microsoft.Reporting.WinForms.ReportViewer             reportViewerAudit;
    private System.Windows.Forms.BindingSource                    AnswerOptionBindingSource;
    private System.Windows.Forms.BindingSource                    QueryQuestionOptionAnswerBindingSource;
    private DataSetDesign                                         DataSetDesign;
    private DataSetDesignTableAdapters.QueryQuestionOptionAnswerTableAdapter          QueryQuestionOptionAnswerTableAdapter;    
  }
}
