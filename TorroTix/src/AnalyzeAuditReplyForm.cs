/*
 * Lets the user pick one request from an audit DataSet, filtered by a range of creation dates,
 * view its HTML content in an AuditEditor and open a report of its answers. LoadData stores the
 * DataSet and moves the From picker, and LoadRequests then fills the combo box. Changing either
 * picker reloads the list, and a selection change shows the chosen request. The editor's first
 * DocumentCompleted also shows the selection, once. The report button hands the selected request's
 * subject and code to AuditReportForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataManager;

namespace TorroTix
{
    public class AnalyzeAuditReplyForm : Form
    {
        /// <summary>
        /// Given to LoadData. LoadRequests reads its Request table, so it stays null until LoadData
        /// runs.
        /// </summary>
        private DataSet dataAudit;
        private IContainer components;
        private AuditEditor editorAuditResult;
        private Panel panel1;
        private Button buttonReport;
        private Label labelTo;
        private Label labelFrom;
        private DateTimePicker dateTimePickerTo;
        private DateTimePicker dateTimePickerFrom;
        private ComboBox comboBoxRequest;
        private Label labelRequest;
        /// <summary>
        /// True until the editor's first DocumentCompleted has been handled.
        /// </summary>
        private bool first = true;
        /// <summary>
        /// Ctor.
        /// </summary>
        public AnalyzeAuditReplyForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ctor with parameter.
        /// </summary>
        /// <param name="dataSet"></param>
        public AnalyzeAuditReplyForm(DataSet dataSet)
            : this()
        {
            this.LoadData(dataSet);
        }

        /// <summary>
        /// Initialize the data of audit dataset.
        /// </summary>
        /// <param name="dataSet"></param>
        public void LoadData(DataSet dataSet)
        {
            // Assigned before the picker changes below, because setting the picker's Value can
            // raise ValueChanged, whose handler calls LoadRequests and reads dataAudit.
            this.dataAudit = dataSet;
            this.dateTimePickerFrom.Value = DateTime.Now.AddMonths(-2);
            this.LoadRequests(this.dateTimePickerFrom.Value, this.dateTimePickerTo.Value);
        }

        /// <summary>
        /// Initialize the combobox request list.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="stopDate"></param>
        public void LoadRequests(DateTime startDate, DateTime stopDate)
        {
            // Selects rows from midnight of the From day up to midnight after the To day, so the
            // whole To day counts whatever times are picked. For example, From at noon on day D
            // and To at 09:00 on day E select every row from D 00:00 through the end of E.
            // Invariant-culture text inside #...# keeps the date literal independent of the user's
            // locale.
            DataRow[] rows = this.dataAudit.Tables["Request"].Select("CreatedDateTime>=#" + startDate.Date.ToString(System.Globalization.CultureInfo.InvariantCulture) + "# And CreatedDateTime<#" + stopDate.AddDays(1).Date.ToString(System.Globalization.CultureInfo.InvariantCulture) + "#");
            List<Request> requests = new List<Request>();
            foreach (DataRow row in rows)
            {
                // Id must hold an int. The text columns go through ToString, so a DBNull becomes
                // an empty string.
                Request item = new Request()
                {
                    Id = (int)row["Id"],
                    Code = row["Code"].ToString(),
                    Subject = row["Subject"].ToString(),
                    Content = row["Content"].ToString(),
                    SendTo = row["SendTo"].ToString(),
                    CC = row["CC"].ToString(),
                    BCC = row["BCC"].ToString(),
                };
                requests.Add(item);
            }

            // Subject is shown and Code serves as the value.
            this.comboBoxRequest.DataSource = requests;
            this.comboBoxRequest.DisplayMember = "Subject";
            this.comboBoxRequest.ValueMember = "Code";
        }

        /// <summary>
        /// Initialize the review document view.
        /// </summary>
        public void ShowSelectedRequest()
        {
            Request request = this.comboBoxRequest.SelectedItem as Request;
            if (request == null)
            {
                return;
            }
            this.editorAuditResult.DocumentContent = "<html><body>" + request.Content + "</body></html>";
        }

        private void comboBoxRequest_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, for example after a date range with no
            // requests empties the list.
            if (this.comboBoxRequest.SelectedIndex >= 0)
            {
                this.ShowSelectedRequest();
            }
        }

        private void dateTimePickerFrom_ValueChanged(object sender, EventArgs e)
        {
            // Both pickers reload with both current values, so a From day after the To day leaves
            // the list empty.
            this.LoadRequests(this.dateTimePickerFrom.Value, this.dateTimePickerTo.Value);
        }

        private void dateTimePickerTo_ValueChanged(object sender, EventArgs e)
        {
            this.LoadRequests(this.dateTimePickerFrom.Value, this.dateTimePickerTo.Value);
        }

        private void buttonReport_Click(object sender, EventArgs e)
        {
            Request request = this.comboBoxRequest.SelectedItem as Request;
            if (request == null)
            {
                return;
            }
            // Subject becomes the report title and Code picks its questions. The form is modal and
            // is disposed as soon as it closes.
            AuditReportForm reportForm = new AuditReportForm();
            reportForm.BuildAuditReport(request.Subject , request.Code);
            reportForm.ShowDialog();
            reportForm.Dispose();
        }

        private void FormAnalyzeAuditReply_Load(object sender, EventArgs e)
        {
            //Add event.
            editorAuditResult.DocumentCompleted += editorAuditResult_DocumentCompleted;
            //Add tool tips.
            ToolTip tool = new ToolTip();
            tool.SetToolTip(this.labelRequest, TorroTix.Properties.Resources.Request);
            tool.SetToolTip(this.comboBoxRequest, TorroTix.Properties.Resources.Request);
            tool.SetToolTip(this.labelFrom, TorroTix.Properties.Resources.From);
            tool.SetToolTip(this.dateTimePickerFrom, TorroTix.Properties.Resources.From);
            tool.SetToolTip(this.labelTo, TorroTix.Properties.Resources.To);
            tool.SetToolTip(this.buttonReport, TorroTix.Properties.Resources.Report);
        }

        private void editorAuditResult_DocumentCompleted(object sender, EventArgs e)
        {
            // Only the first completion shows the current selection and calls EditMode(true).
            // Clearing the flag makes later completions do nothing here.
            if (first)
            {
                this.ShowSelectedRequest();
                this.editorAuditResult.EditMode(true);
                first = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnalyzeAuditReplyForm));
            this.panel1 = new Panel();
            this.buttonReport = new Button();
            this.labelTo = new Label();
            this.labelRequest = new Label();
            this.labelFrom = new Label();
            this.dateTimePickerTo = new DateTimePicker();
            this.dateTimePickerFrom = new DateTimePicker();
            this.comboBoxRequest = new ComboBox();
            this.editorAuditResult = new AuditEditor();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.buttonReport);
            this.panel1.Controls.Add(this.labelTo);
            this.panel1.Controls.Add(this.labelRequest);
            this.panel1.Controls.Add(this.labelFrom);
            this.panel1.Controls.Add(this.dateTimePickerTo);
            this.panel1.Controls.Add(this.dateTimePickerFrom);
            this.panel1.Controls.Add(this.comboBoxRequest);
            this.panel1.Name = "panel1";
            // 
            // buttonReport
            // 
            resources.ApplyResources(this.buttonReport, "buttonReport");
            this.buttonReport.Name = "buttonReport";
            this.buttonReport.UseVisualStyleBackColor = true;
            this.buttonReport.Click += new EventHandler(this.buttonReport_Click);
            // 
            // labelTo
            // 
            resources.ApplyResources(this.labelTo, "labelTo");
            this.labelTo.Name = "labelTo";
            // 
            // labelRequest
            // 
            resources.ApplyResources(this.labelRequest, "labelRequest");
            this.labelRequest.Name = "labelRequest";
            // 
            // labelFrom
            // 
            resources.ApplyResources(this.labelFrom, "labelFrom");
            this.labelFrom.Name = "labelFrom";
            // 
            // dateTimePickerTo
            // 
            resources.ApplyResources(this.dateTimePickerTo, "dateTimePickerTo");
            this.dateTimePickerTo.Name = "dateTimePickerTo";
            this.dateTimePickerTo.ValueChanged += new EventHandler(this.dateTimePickerTo_ValueChanged);
            // 
            // dateTimePickerFrom
            // 
            resources.ApplyResources(this.dateTimePickerFrom, "dateTimePickerFrom");
            this.dateTimePickerFrom.Name = "dateTimePickerFrom";
            this.dateTimePickerFrom.ValueChanged += new EventHandler(this.dateTimePickerFrom_ValueChanged);
            // 
            // comboBoxRequest
            // 
            resources.ApplyResources(this.comboBoxRequest, "comboBoxRequest");
            this.comboBoxRequest.FormattingEnabled = true;
            this.comboBoxRequest.Name = "comboBoxRequest";
            this.comboBoxRequest.SelectedIndexChanged += new EventHandler(this.comboBoxRequest_SelectedIndexChanged);
            // 
            // editorAuditResult
            // 
            resources.ApplyResources(this.editorAuditResult, "editorAuditResult");
            this.editorAuditResult.InnerText = null;
            this.editorAuditResult.InnerHtml = null;
            this.editorAuditResult.DocumentContent = "<HTML><body></body></HTML>\0";
            this.editorAuditResult.BodyBackColor = Color.FromArgb(0, 0, 0);
            this.editorAuditResult.BodyForeColor = Color.FromArgb(0, 0, 0);
            this.editorAuditResult.BodyFont = null;
            this.editorAuditResult.FontSize = FontSize.NA;
            this.editorAuditResult.Name = "editorAuditResult";
            this.editorAuditResult.ReadyState = ReadyState.Complete;
            // 
            // AnalyzeAuditReplyForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.editorAuditResult);
            this.Controls.Add(this.panel1);
            this.Name = "FormAnalyzeAuditReply";
            this.Load += new EventHandler(this.FormAnalyzeAuditReply_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
