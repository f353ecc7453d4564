/*
 * Shows and sets the database file path stored as DataBaseFileName under the current user's
 * TorroTix registry key. The constructor reads the stored path into the text box. Browse saves a
 * picked file's path to the registry at once, then shows it. The form also exposes imageListAudit,
 * five keyed images.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TorroTix
{
    public class AuditSettingForm : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox textBoxDataBaseFileName;
        private Button buttonBrowse;
        public ImageList imageListAudit;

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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AuditSettingForm));
            this.label1 = new Label();
            this.textBoxDataBaseFileName = new TextBox();
            this.buttonBrowse = new Button();
            this.imageListAudit = new ImageList(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxDataBaseFileName
            // 
            resources.ApplyResources(this.textBoxDataBaseFileName, "textBoxDataBaseFileName");
            this.textBoxDataBaseFileName.Name = "textBoxDataBaseFileName";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            // 
            // imageListAudit
            // 
            this.imageListAudit.ImageStream = (ImageListStreamer)resources.GetObject("imageListAudit.ImageStream");
            this.imageListAudit.TransparentColor = Color.Transparent;
            this.imageListAudit.Images.SetKeyName(0, "Request.jpg");
            this.imageListAudit.Images.SetKeyName(1, "Reply.jpg");
            this.imageListAudit.Images.SetKeyName(2, "Collect.jpg");
            this.imageListAudit.Images.SetKeyName(3, "Analyze.jpg");
            this.imageListAudit.Images.SetKeyName(4, "Setting.jpg");
            // 
            // AuditSettingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBoxDataBaseFileName);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAuditSetting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public AuditSettingForm()
        {
            InitializeComponent();
            //Initialize text.
            RegistryKey root = Registry.CurrentUser.CreateSubKey("TorroTix");
            // CreateSubKey opens the key, creating it if it is absent, so the value is simply
            // missing on first use.
            if (root != null)
            {
                object obj = root.GetValue("DataBaseFileName");
                if (obj != null)
                {
                    this.textBoxDataBaseFileName.Text = obj.ToString();
                }
                root.Close();
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            FileDialog file = new OpenFileDialog();
            file.Filter = "All files (*.*)|*.*";
            // The path is stored only when the dialog returns OK, so cancelling changes nothing.
            if (DialogResult.OK == file.ShowDialog())
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey("TorroTix");
                key.SetValue("DataBaseFileName", file.FileName);
                key.Close();
                this.textBoxDataBaseFileName.Text = file.FileName;
            }
        }
    }
}
