/*
 * Hosts an HTML editor in an Outlook mail form region, where the user moves the mail's HTML body
 * into the editor and back, inserts question elements, checks them, and forwards and imports the
 * mail. The region is created by the nested factory and built in InitializeComponent. The
 * FormRegionShowing handler stores the starting body in firstHtmlBody. The editor's
 * DocumentCompleted handler then uses that body and Globals.ThisAddIn.auditType to pick the first
 * edit mode, with firstTime limiting this to the first load. The button handlers read and change
 * the same editor and mail item, and closing the region sets auditType back to Normal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using TorroTix.Properties;
using DataManager;
using AuditCore;


namespace TorroTix
{
    /// <summary>
    /// An adjoining form region control that is hidden from the designer toolbox. Its factory gives
    /// it to Outlook, and the editor plus the question and update controls are laid out in
    /// InitializeComponent.
    /// </summary>
    [System.ComponentModel.ToolboxItemAttribute(false)]
    internal class HtmlMessageRegion : Microsoft.Office.Tools.Outlook.FormRegionControl
    {
        // Microsoft Office requires this constructor for the form region to work properly.
        public HtmlMessageRegion(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            : base(formRegion)
        {
            // Creates the child controls and connects every event handler, including the
            // FormRegionShowing and FormRegionClosed handlers that the rest of the class depends
            // on.
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container only on an explicit Dispose call, not during
        /// finalization, and then lets the base class release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, position and size of each control come from the resource file through
        /// ApplyResources. The entries in both combo boxes are resource strings too, so the
        /// question-type texts matched in buttonInsertQuestion_Click must match those resources.
        /// Design mode starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlMessageRegion));
            this.buttonUpdateToEditor = new System.Windows.Forms.Button();
            this.buttonUpdateToMessage = new System.Windows.Forms.Button();
            this.buttonSendHtmlMail = new System.Windows.Forms.Button();
            this.comboBoxAnswerAnswerOptionCount = new System.Windows.Forms.ComboBox();
            this.comboBoxQuestionType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonInsertQuestion = new System.Windows.Forms.Button();
            this.textBoxQuestion = new System.Windows.Forms.TextBox();
            this.labelQuestion = new System.Windows.Forms.Label();
            this.checkBoxDesignMode = new System.Windows.Forms.CheckBox();
            this.buttonValidateQuestion = new System.Windows.Forms.Button();
            this.editorHtmlMessage = new AuditEditor();
            this.SuspendLayout();
            // 
            // buttonUpdateToEditor
            // 
            resources.ApplyResources(this.buttonUpdateToEditor, "buttonUpdateToEditor");
            this.buttonUpdateToEditor.Image = Resources.ToEditor;
            this.buttonUpdateToEditor.Name = "buttonUpdateToEditor";
            this.buttonUpdateToEditor.UseVisualStyleBackColor = true;
            this.buttonUpdateToEditor.Click += new System.EventHandler(this.buttonUpdateToEditor_Click);
            // 
            // buttonUpdateToMessage
            // 
            resources.ApplyResources(this.buttonUpdateToMessage, "buttonUpdateToMessage");
            this.buttonUpdateToMessage.Image = Resources.ToMessagebox;
            this.buttonUpdateToMessage.Name = "buttonUpdateToMessage";
            this.buttonUpdateToMessage.UseVisualStyleBackColor = true;
            this.buttonUpdateToMessage.Click += new System.EventHandler(this.buttonUpdateToMessage_Click);
            // 
            // buttonSendHtmlMail
            // 
            resources.ApplyResources(this.buttonSendHtmlMail, "buttonSendHtmlMail");
            this.buttonSendHtmlMail.Name = "buttonSendHtmlMail";
            this.buttonSendHtmlMail.UseVisualStyleBackColor = true;
            this.buttonSendHtmlMail.Click += new System.EventHandler(this.buttonSendHtmlMail_Click);
            // 
            // comboBoxAnswerAnswerOptionCount
            // 
            this.comboBoxAnswerAnswerOptionCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAnswerAnswerOptionCount.FormattingEnabled = true;
            this.comboBoxAnswerAnswerOptionCount.Items.AddRange(new object[] {
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items1"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items2"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items3"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items4"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items5"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items6"),
                resources.GetString("comboBoxAnswerAnswerOptionCount.Items7")});
            resources.ApplyResources(this.comboBoxAnswerAnswerOptionCount, "comboBoxAnswerAnswerOptionCount");
            this.comboBoxAnswerAnswerOptionCount.Name = "comboBoxAnswerAnswerOptionCount";
            // 
            // comboBoxQuestionType
            // 
            this.comboBoxQuestionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxQuestionType.FormattingEnabled = true;
            this.comboBoxQuestionType.Items.AddRange(new object[] {
                resources.GetString("comboBoxQuestionType.Items"),
                resources.GetString("comboBoxQuestionType.Items1"),
                resources.GetString("comboBoxQuestionType.Items2")});
            resources.ApplyResources(this.comboBoxQuestionType, "comboBoxQuestionType");
            this.comboBoxQuestionType.Name = "comboBoxQuestionType";
            this.comboBoxQuestionType.SelectedIndexChanged += new System.EventHandler(this.comboBoxQuestionType_SelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // buttonInsertQuestion
            // 
            resources.ApplyResources(this.buttonInsertQuestion, "buttonInsertQuestion");
            this.buttonInsertQuestion.Name = "buttonInsertQuestion";
            this.buttonInsertQuestion.UseVisualStyleBackColor = true;
            this.buttonInsertQuestion.Click += new System.EventHandler(this.buttonInsertQuestion_Click);
            // 
            // textBoxQuestion
            // 
            resources.ApplyResources(this.textBoxQuestion, "textBoxQuestion");
            this.textBoxQuestion.Name = "textBoxQuestion";
            // 
            // labelQuestion
            // 
            resources.ApplyResources(this.labelQuestion, "labelQuestion");
            this.labelQuestion.Name = "labelQuestion";
            // 
            // checkBoxDesignMode
            // 
            resources.ApplyResources(this.checkBoxDesignMode, "checkBoxDesignMode");
            this.checkBoxDesignMode.Checked = true;
            this.checkBoxDesignMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDesignMode.Name = "checkBoxDesignMode";
            this.checkBoxDesignMode.UseVisualStyleBackColor = true;
            this.checkBoxDesignMode.CheckedChanged += new System.EventHandler(this.checkboxDesignMode_CheckedChanged);
            // 
            // buttonValidateQuestion
            // 
            resources.ApplyResources(this.buttonValidateQuestion, "buttonValidateQuestion");
            this.buttonValidateQuestion.Name = "buttonValidateQuestion";
            this.buttonValidateQuestion.UseVisualStyleBackColor = true;
            this.buttonValidateQuestion.Click += new System.EventHandler(this.buttonValidateQuestion_Click);
            // 
            // editorHtmlMessage
            // 
            resources.ApplyResources(this.editorHtmlMessage, "editorHtmlMessage");
            this.editorHtmlMessage.DocumentText = "<HTML><body></body></HTML>\0";
            this.editorHtmlMessage.myBodyString = "<body>Test</body>";
            this.editorHtmlMessage.EditorForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.editorHtmlMessage.EditorBackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.editorHtmlMessage.FontName = null;
            this.editorHtmlMessage.FontSize = FontSize.NA;
            this.editorHtmlMessage.Name = "editorHtmlMessage";
            this.editorHtmlMessage.ReadyState = ReadyState.Complete;
            // 
            // HtmlMessageRegion
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxDesignMode);
            this.Controls.Add(this.labelQuestion);
            this.Controls.Add(this.textBoxQuestion);
            this.Controls.Add(this.comboBoxAnswerAnswerOptionCount);
            this.Controls.Add(this.comboBoxQuestionType);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonSendHtmlMail);
            this.Controls.Add(this.buttonInsertQuestion);
            this.Controls.Add(this.buttonValidateQuestion);
            this.Controls.Add(this.buttonUpdateToMessage);
            this.Controls.Add(this.buttonUpdateToEditor);
            this.Controls.Add(this.editorHtmlMessage);
            this.Name = "FormRegionHtmlMessage";
            this.FormRegionShowing += new System.EventHandler(this.FormRegionHtmlMessage_FormRegionShowing);
            this.FormRegionClosed += new System.EventHandler(this.FormRegionHtmlMessage_FormRegionClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Code de compatibilité avec l'Assistant Formulaire Région

        // Manifest methods.
        private static void InitializeManifest(Microsoft.Office.Tools.Outlook.FormRegionManifest manifest)
        {
            // Specify form region type.
            manifest.FormRegionType = Microsoft.Office.Tools.Outlook.FormRegionType.Adjoining;

            // Specify form region name.
            manifest.FormRegionName = Resources.FormRegionHtmlMessageTitle;
        }

        /// <summary>
        /// Outlook shows this region for the standard Note message class and for the custom class
        /// "IPM.Note.HtmlMessage". The region name here identifies the region to Outlook.
        /// </summary>
        [Microsoft.Office.Tools.Outlook.FormRegionMessageClass(Microsoft.Office.Tools.Outlook.FormRegionMessageClassAttribute.Note)]
        [Microsoft.Office.Tools.Outlook.FormRegionMessageClass("IPM.Note.HtmlMessage")]
        [Microsoft.Office.Tools.Outlook.FormRegionName("TorroTix.FormRegionHtmlMessage")]
        public class FormRegionHtmlMessageFactory : Microsoft.Office.Tools.Outlook.IFormRegionFactory
        {
            /// <summary>
            /// Backing delegate for the FormRegionInitializing event. IsDisplayedForItem invokes it
            /// directly.
            /// </summary>
            private System.EventHandler<Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs> initializingHandler;
            /// <summary>
            /// Built once in the constructor and returned unchanged by Manifest.
            /// </summary>
            private Microsoft.Office.Tools.Outlook.FormRegionManifest _Manifest;

            // Occurs before the form region is initialized.
            // To prevent the form region from appearing, set e.Cancel to true.
            // Use e.OutlookItem to get a reference to the current Outlook item.
            private void FormRegionHtmlMessageFactory_FormRegionInitializing(object sender, Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs e)
            {
            }

            /// <summary>
            /// Custom accessors that store subscribers in initializingHandler so IsDisplayedForItem
            /// can raise the event itself.
            /// </summary>
            public event System.EventHandler<Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs> FormRegionInitializing
            {
                add { this.initializingHandler += value; }
                remove { this.initializingHandler -= value; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public FormRegionHtmlMessageFactory()
            {
                // InitializeManifest makes the region Adjoining and gives it its title from
                // resources before any region is created.
                this._Manifest = new Microsoft.Office.Tools.Outlook.FormRegionManifest();
                HtmlMessageRegion.InitializeManifest(this._Manifest);
                // Subscribing the empty handler makes initializingHandler non-null, so
                // IsDisplayedForItem takes the cancel-args path.
                this.FormRegionInitializing += new System.EventHandler<Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs>(this.FormRegionHtmlMessageFactory_FormRegionInitializing);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public Microsoft.Office.Tools.Outlook.FormRegionManifest Manifest
            {
                get { return this._Manifest; }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            Microsoft.Office.Tools.Outlook.IFormRegion Microsoft.Office.Tools.Outlook.IFormRegionFactory.CreateFormRegion(Microsoft.Office.Interop.Outlook.FormRegion formRegion)
            {
                HtmlMessageRegion form = new HtmlMessageRegion(formRegion);
                // Linking the new region back to this factory lets it reach the shared manifest.
                form.Factory = this;
                return form;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            byte[] Microsoft.Office.Tools.Outlook.IFormRegionFactory.GetFormRegionStorage(object outlookItem, Microsoft.Office.Interop.Outlook.OlFormRegionMode formRegionMode, Microsoft.Office.Interop.Outlook.OlFormRegionSize formRegionSize)
            {
                // A request for stored form-region layout always fails with NotSupportedException.
                throw new System.NotSupportedException();
            }

            [System.Diagnostics.DebuggerNonUserCode]
            bool Microsoft.Office.Tools.Outlook.IFormRegionFactory.IsDisplayedForItem(object outlookItem, Microsoft.Office.Interop.Outlook.OlFormRegionMode formRegionMode, Microsoft.Office.Interop.Outlook.OlFormRegionSize formRegionSize)
            {
                // Raises the initializing event with Cancel set to false and shows the region
                // unless a subscriber set Cancel. With only the empty handler subscribed, the
                // result is true.
                if (this.initializingHandler != null)
                {
                    Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs cancelArgs = new Microsoft.Office.Tools.Outlook.FormRegionInitializingEventArgs(outlookItem, formRegionMode, formRegionSize, false);
                    this.initializingHandler(this, cancelArgs);
                    return !cancelArgs.Cancel;
                }
                return true;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            string Microsoft.Office.Tools.Outlook.IFormRegionFactory.Kind
            {
                // Tells Outlook that the region is built from Windows Forms controls.
                get { return "FormRegion.WindowsForms"; }
            }
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private AuditEditor editorHtmlMessage;
        private System.Windows.Forms.Button buttonUpdateToEditor;
        private System.Windows.Forms.Button buttonUpdateToMessage;
        private System.Windows.Forms.Button buttonSendHtmlMail;
        private System.Windows.Forms.ComboBox comboBoxAnswerAnswerOptionCount;
        private System.Windows.Forms.ComboBox comboBoxQuestionType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonInsertQuestion;
        private System.Windows.Forms.TextBox textBoxQuestion;
        private System.Windows.Forms.Label labelQuestion;
        private System.Windows.Forms.CheckBox checkBoxDesignMode;
        private System.Windows.Forms.Button buttonValidateQuestion;
        /// <summary>
        /// HTML body stored when the region is shown. In reply audits, DocumentCompleted and
        /// buttonUpdateToEditor_Click load it into the editor. It is overwritten when the editor is
        /// pushed back to the message.
        /// </summary>
        private string firstHtmlBody;
        /// <summary>
        /// Ensures DocumentCompleted applies the audit-type setup only on the first load of the
        /// editor.
        /// </summary>
        private bool firstTime = true;

        private void FormRegionHtmlMessage_FormRegionShowing(object sender, System.EventArgs e)
        {
            // Subscribed here rather than in InitializeComponent, so the first-load setup runs
            // only after the region is about to show.
            this.editorHtmlMessage.DocumentCompleted +=
                new System.EventHandler(this.editorHtmlMessage_DocumentCompleted);
            System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();
            toolTip.SetToolTip(this.buttonUpdateToEditor, Resources.ButtonUpdateToEditor);
            toolTip.SetToolTip(this.buttonUpdateToMessage, Resources.ButtonUpdateToMessage);
            toolTip.SetToolTip(this.buttonValidateQuestion, Resources.ButtonValidateQuestion);
            toolTip.SetToolTip(this.textBoxQuestion, Resources.TextboxQuestion);
            toolTip.SetToolTip(this.checkBoxDesignMode, Resources.CheckboxDesignModel);
            toolTip.SetToolTip(this.comboBoxQuestionType, Resources.RadioboxQuestionType);
            toolTip.SetToolTip(this.comboBoxAnswerAnswerOptionCount, Resources.RadioboxAnswerOptionCount);
            toolTip.SetToolTip(this.buttonSendHtmlMail, Resources.ButtonSendHtmlEmail);
            toolTip.SetToolTip(this.buttonInsertQuestion, Resources.ButtonInsertQuestion);
            // Index 0 does not trigger the index-2 rule in
            // comboBoxQuestionType_SelectedIndexChanged, so the option count is left at its first
            // entry.
            comboBoxQuestionType.SelectedIndex = 0;
            comboBoxAnswerAnswerOptionCount.SelectedIndex = 0;
            // If the item is not a MailItem, firstHtmlBody stays null.
            var mailItem = this.OutlookItem as MailItem;
            if (mailItem != null)
            {
                // A reply audit with a stored reply message uses that message as the starting
                // body. Otherwise the mail's own HTML body is used.
                if (Globals.ThisAddIn.myReplyMessage != null && Globals.ThisAddIn.auditType == AuditType.ReplyAudit)
                {
                    firstHtmlBody = Globals.ThisAddIn.myReplyMessage;
                }
                else
                {
                    firstHtmlBody = mailItem.HTMLBody;
                }
            }
        }

        /// <summary>
        /// On the first load, RequestAudit keeps design mode on. ReplyAudit loads firstHtmlBody
        /// wrapped in body tags and turns design mode off, as do all other audit types. Setting
        /// Checked can also fire checkboxDesignMode_CheckedChanged. The final ChangeEditMode call
        /// runs on every document load, so each reload keeps the checkbox's mode.
        /// </summary>
        private void editorHtmlMessage_DocumentCompleted(object sender, System.EventArgs e)
        {
            if (firstTime)
            {
                switch (Globals.ThisAddIn.auditType)
                {
                    case AuditType.RequestAudit:
                        this.checkBoxDesignMode.Checked = true;
                        break;
                    case AuditType.ReplyAudit:
                        this.editorHtmlMessage.myBodyString = "<body>" + firstHtmlBody + "</body>";
                        this.checkBoxDesignMode.Checked = false;
                        break;
                    case AuditType.AnalyzeAudit:
                        this.checkBoxDesignMode.Checked = false;
                        break;
                    default:
                        this.checkBoxDesignMode.Checked = false;
                        break;
                }
                firstTime = false;
            }
            this.editorHtmlMessage.ChangeEditMode(this.checkBoxDesignMode.Checked);
        }

        /// <summary>
        /// Replaces the editor content: with the stored body in a reply audit, otherwise with the
        /// current HTML body of the mail item. In both cases the body is wrapped in body tags.
        /// </summary>
        private void buttonUpdateToEditor_Click(object sender, System.EventArgs e)
        {
            var auditType = Globals.ThisAddIn.auditType;
            if (auditType == AuditType.ReplyAudit)
            {
                this.editorHtmlMessage.myBodyString = "<body>" + firstHtmlBody + "</body>";
            }
            else
            {
                var mailItem = this.OutlookItem as MailItem;
                this.editorHtmlMessage.myBodyString = "<body>" + mailItem.HTMLBody + "</body>";
            }
        }

        /// <summary>
        /// Only after the user answers Yes, writes the editor content into the mail's HTMLBody. It
        /// also copies it to firstHtmlBody, so a later update-to-editor in a reply audit reloads
        /// what was pushed.
        /// </summary>
        private void buttonUpdateToMessage_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("Update?", "UpdateWarning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                ==
                DialogResult.Yes)
            {
                var mailItem = this.OutlookItem as MailItem;
                if (mailItem != null)
                {
                    mailItem.HTMLBody = this.editorHtmlMessage.myBodyString;
                    firstHtmlBody = this.editorHtmlMessage.myBodyString;
                }
            }
        }

        /// <summary>
        /// Requires a valid license key for the add-in's stored SQL credentials and otherwise opens
        /// the logon window and stops. On success it saves the mail, forwards it with the editor
        /// body, records it according to the audit type, and closes the inspector.
        /// </summary>
        private void buttonSendHtmlMail_Click(object sender, System.EventArgs e)
        {
            if (!LicenseKeyHelper.IsValidKey(Globals.ThisAddIn.sql_username, Globals.ThisAddIn.sql_password))
            {
                Globals.ThisAddIn.PopupLogonWindow();
                return;
            }

            var currentMail = (this.OutlookItem as MailItem);
            currentMail.Save();
            if (currentMail != null)
            {
                MailHelper.ForwardMail(currentMail, editorHtmlMessage.myBodyString);
            }
            var currentUsername = Globals.ThisAddIn.Application.Session.CurrentUser.Name;
            var currentTime = DateTime.Now;
            MailImporter importer = new MailImporter(Globals.ThisAddIn.dataAccess);
            switch (Globals.ThisAddIn.auditType)
            {
                case AuditType.RequestAudit:
                    // A request audit imports the current mail together with the editor body, the
                    // Outlook user's display name and the local send time.
                    importer.ImportMail(Globals.ThisAddIn.auditDataSet, currentMail, editorHtmlMessage.myBodyString, currentUsername,
                        currentTime);
                    break;
                case AuditType.AnalyzeAudit:
                    // An analyze audit imports from the add-in's myCurrentItem instead of from
                    // this region's mail.
                    importer.ImportFromMailItem(Globals.ThisAddIn.dataAccess, Globals.ThisAddIn.auditDataSet,
                                            (MailItem)Globals.ThisAddIn.myCurrentItem);
                    break;
                // A reply audit imports nothing here.
                case AuditType.ReplyAudit:
                    break;
            }
            // Closes without saving, which leaves the item in the state written by the earlier
            // Save call.
            currentMail.Close(OlInspectorClose.olDiscard);
        }

        /// <summary>
        /// Builds one question element in the editor's document and pastes its outer HTML followed
        /// by a line break. The type is matched by the displayed combo text in Chinese or English.
        /// For example, "CheckBox" with count "4" creates a checkbox question with 4 options.
        /// </summary>
        private void buttonInsertQuestion_Click(object sender, EventArgs e)
        {
            int AnswerOptionCount = 1;
            // If the text does not parse, TryParse sets the count to 0, replacing the initial 1.
            int.TryParse(comboBoxAnswerAnswerOptionCount.Text, out AnswerOptionCount);

            var myQuestion = textBoxQuestion.Text;
            HtmlElement insertQuestion = null;
            switch (comboBoxQuestionType.Text)
            {
                case "单选":
                case "RadioBox":
                    insertQuestion = QuestionHtml.CreateQuestionPair(myQuestion, QuestionType.Radiobox,
                                                                          AnswerOptionCount, editorHtmlMessage.myHtmlDocument);
                    break;
                case "多选":
                case "CheckBox":
                    insertQuestion = QuestionHtml.CreateQuestionPair(myQuestion, QuestionType.Checkbox,
                                                                          AnswerOptionCount, editorHtmlMessage.myHtmlDocument);
                    break;
                case "文本框":
                case "TextBox":
                    insertQuestion = QuestionHtml.CreateQuestionPair(myQuestion, QuestionType.Textbox,
                                                                          AnswerOptionCount, editorHtmlMessage.myHtmlDocument);
                    break;
            }
            QuestionHtml.PasteHtml(editorHtmlMessage.myHtmlDocument, insertQuestion.OuterHtml + "<br />");
        }

        /// <summary>
        /// Passes the checkbox state to the editor: checked turns editing on and unchecked turns it
        /// off.
        /// </summary>
        private void checkboxDesignMode_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxDesignMode.Checked)
            {
                this.editorHtmlMessage.ChangeEditMode(true);
            }
            else
            {
                this.editorHtmlMessage.ChangeEditMode(false);
            }
        }

        /// <summary>
        /// Selecting the third question type sets the option count to its fourth entry. Other
        /// selections leave the count unchanged.
        /// </summary>
        private void comboBoxQuestionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var type = this.comboBoxQuestionType.SelectedIndex;
            if (type == 2)
            {
                this.comboBoxAnswerAnswerOptionCount.SelectedIndex = 3;
            }
        }

        /// <summary>
        /// Uses the same license gate as sending. It then opens a QuestionTreeForm listing the
        /// questions found in the editor's current document.
        /// </summary>
        private void buttonValidateQuestion_Click(object sender, EventArgs e)
        {
            if (!LicenseKeyHelper.IsValidKey(Globals.ThisAddIn.sql_username, Globals.ThisAddIn.sql_password))
            {
                Globals.ThisAddIn.PopupLogonWindow();
                return;
            }
            QuestionTreeForm questionTree = new QuestionTreeForm();
            questionTree.ShowQuestions(editorHtmlMessage.myHtmlDocument);
        }

        /// <summary>
        /// Sets the audit type back to Normal so the next region that opens does not inherit this
        /// region's audit mode.
        /// </summary>
        private void FormRegionHtmlMessage_FormRegionClosed(object sender, EventArgs e)
        {
            Globals.ThisAddIn.auditType = AuditType.Normal;
        }

    }
}
