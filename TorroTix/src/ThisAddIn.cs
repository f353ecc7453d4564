/*
 * Starts the add-in and keeps the state its toolbar buttons share. The host builds ThisAddIn,
 * which registers itself in Globals, then calls ThisAddIn_Startup. Startup reads the database path
 * and licence key from the user's registry, opens the database, fills the DataSet and adds a
 * toolbar to the active explorer. Each button sets auditType; Reply and Collect first also keep
 * the selected mail's HTML body or the mail itself, then open a mail window.
 */
using System;
using System.Data;
using DataManager;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace TorroTix
{
    /// <summary>
    /// The add-in's start, as VSTO add-ins have it: the host hands it the Outlook Application and
    /// runs ThisAddIn_Startup. It holds the database, the DataSet that the forms read, the licence
    /// user id and key, and what the form region reads of the current audit.
    /// </summary>
    public partial class ThisAddIn
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;
        internal OleDbDataAccess dataAccess;
        internal DataSet auditDataSet = new DataSet();
        internal string sql_username;
        internal string sql_password;
        internal AuditType auditType = AuditType.Normal;
        internal string myReplyMessage;
        internal object myCurrentItem;

        /// <summary>
        /// From here Globals.ThisAddIn points at this instance, so it must be built before other
        /// code reaches for Globals.
        /// </summary>
        public ThisAddIn(Microsoft.Office.Interop.Outlook.Application application)
        {
            this.Application = application;
            Globals.ThisAddIn = this;
        }

        public void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // CreateSubKey opens the key under HKEY_CURRENT_USER or creates it when missing, so
            // root is not null when it succeeds.
            RegistryKey root = Registry.CurrentUser.CreateSubKey("TorroTix");
            this.dataAccess = new OleDbDataAccess();
            object fileName = root.GetValue("DataBaseFileName");
            // Without a DataBaseFileName value the connection string stays as OleDbDataAccess
            // already has it.
            if (fileName != null)
            {
                this.dataAccess.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + fileName + ";Persist Security Info=False;";
            }
            // Opened before ReloadData, which fills the tables through this connection.
            this.dataAccess.OpenConnection();
            this.ReloadData();
            this.sql_username = LicenseKeyHelper.ScrambleToBase64(MachineFingerprint.ComputeFingerprint());
            // The as cast gives null when the value is missing or is not a string.
            this.sql_password = root.GetValue("LicenseKey") as string;
            this.AddToolbar();
        }

        /// <summary>
        /// Reloads the four tables from the database.
        /// </summary>
        internal void ReloadData()
        {
            // Clear removes every row but keeps the tables, so the fills below do not stack on
            // rows from an earlier load.
            this.auditDataSet.Clear();
            foreach (string table in new[] { "Request", "Question", "AnswerOption", "Answer" })
            {
                this.dataAccess.FillDataSet(this.auditDataSet, table);
            }
        }

        internal void PopupLogonWindow()
        {
            new BuyForm().ShowDialog();
        }

        private void AddToolbar()
        {
            // The last argument makes the bar temporary, so Office drops it when the host closes
            // and it is added again at each start.
            CommandBar toolbar = this.Application.ActiveExplorer().CommandBars.Add("TorroTix", MsoBarPosition.msoBarTop, false, true);
            this.AddButton(toolbar, "Request", this.buttonRequest_Click);
            this.AddButton(toolbar, "Reply", this.buttonReply_Click);
            this.AddButton(toolbar, "Collect", this.buttonCollect_Click);
            this.AddButton(toolbar, "Analyze", this.buttonAnalyze_Click);
            this.AddButton(toolbar, "Setting", this.buttonSetting_Click);
            toolbar.Visible = true;
        }

        private void AddButton(CommandBar toolbar, string caption, _CommandBarButtonEvents_ClickEventHandler click)
        {
            CommandBarButton button = (CommandBarButton)toolbar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            button.Style = MsoButtonStyle.msoButtonCaption;
            button.Click += click;
        }

        private MailItem SelectedMail()
        {
            Selection selection = this.Application.ActiveExplorer().Selection;
            // Outlook's Selection counts from 1, so this is the first selected item; an empty
            // selection or an item that is not a MailItem gives null.
            return selection.Count > 0 ? selection[1] as MailItem : null;
        }

        private void buttonRequest_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            // Set before the new mail opens, so the type is already in place when its window
            // appears.
            this.auditType = AuditType.RequestAudit;
            MailHelper.ShowNewMail();
        }

        private void buttonReply_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            MailItem mail = this.SelectedMail();
            if (mail == null)
            {
                return;
            }
            this.auditType = AuditType.ReplyAudit;
            this.myReplyMessage = mail.HTMLBody;
            MailHelper.OpenReplyAll(mail);
        }

        private void buttonCollect_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            MailItem mail = this.SelectedMail();
            if (mail == null)
            {
                return;
            }
            // Collect keeps the mail object itself rather than its body, and Display(false) shows
            // it without blocking.
            this.auditType = AuditType.AnalyzeAudit;
            this.myCurrentItem = mail;
            mail.Display(false);
        }

        private void buttonAnalyze_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            new AnalyzeAuditReplyForm(this.auditDataSet).Show();
        }

        private void buttonSetting_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            new AuditSettingForm().ShowDialog();
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
