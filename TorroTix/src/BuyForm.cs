/*
 * Shows a purchase dialog: the link label opens a payment page in the default browser, and
 * clicking either of two instruction labels swaps the picture between two resource images.
 * InitializeComponent takes texts, sizes and positions from the form's resource file, and the
 * picture's Resize handler then fits the form around the picture and pins the OK button to its
 * bottom edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TorroTix
{
    public class BuyForm : Form
    {
        private IContainer components;
        private PictureBox picturePayPal;
        private LinkLabel linkLabelPaypal;
        private Label label1;
        private Label labelPayMoney;
        private Label labelInputUserId;
        private Label labelInputLicense;
        private Button buttonOK;
        private Label labelRestartOutlook;

        public BuyForm()
        {
            InitializeComponent();
        }

        private void linkLabelPaypal_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.paypal.com/c2");
        }

        private void labelPayMoney_Click(object sender, EventArgs e)
        {
            this.picturePayPal.Image = TorroTix.Properties.Resources.PayPal1;
        }

        private void labelInputUserId_Click(object sender, EventArgs e)
        {
            this.picturePayPal.Image = TorroTix.Properties.Resources.PayPal2;
        }

        private void picturePayPal_Resize(object sender, EventArgs e)
        {
            // The form gets margins of 30 pixels to the right of the picture and 50 below it; e.g.
            // a picture at Left 12 with Width 400 makes the form 442 wide.
            this.Width = this.picturePayPal.Left + this.picturePayPal.Width + 30;
            this.Height = this.picturePayPal.Top + this.picturePayPal.Height + 50;
            this.buttonOK.Top = this.picturePayPal.Top + this.picturePayPal.Height - this.buttonOK.Height;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BuyForm));
            this.picturePayPal = new PictureBox();
            this.linkLabelPaypal = new LinkLabel();
            this.label1 = new Label();
            this.labelPayMoney = new Label();
            this.labelInputUserId = new Label();
            this.labelInputLicense = new Label();
            this.buttonOK = new Button();
            this.labelRestartOutlook = new Label();
            ((ISupportInitialize)this.picturePayPal).BeginInit();
            this.SuspendLayout();
            // 
            // picturePayPal
            // 
            this.picturePayPal.Image = TorroTix.Properties.Resources.PayPal1;
            resources.ApplyResources(this.picturePayPal, "picturePayPal");
            this.picturePayPal.Name = "picturePayPal";
            this.picturePayPal.TabStop = false;
            this.picturePayPal.Resize += new EventHandler(this.picturePayPal_Resize);
            // 
            // linkLabelPaypal
            // 
            resources.ApplyResources(this.linkLabelPaypal, "linkLabelPaypal");
            this.linkLabelPaypal.Name = "linkLabelPaypal";
            this.linkLabelPaypal.TabStop = true;
            this.linkLabelPaypal.Click += new EventHandler(this.linkLabelPaypal_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelPayMoney
            // 
            resources.ApplyResources(this.labelPayMoney, "labelPayMoney");
            this.labelPayMoney.Name = "labelPayMoney";
            this.labelPayMoney.Click += new EventHandler(this.labelPayMoney_Click);
            // 
            // labelInputUserId
            // 
            resources.ApplyResources(this.labelInputUserId, "labelInputUserId");
            this.labelInputUserId.Name = "labelInputUserId";
            this.labelInputUserId.Click += new EventHandler(this.labelInputUserId_Click);
            // 
            // labelInputLicense
            // 
            resources.ApplyResources(this.labelInputLicense, "labelInputLicense");
            this.labelInputLicense.Name = "labelInputLicense";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // labelRestartOutlook
            // 
            resources.ApplyResources(this.labelRestartOutlook, "labelRestartOutlook");
            this.labelRestartOutlook.Name = "labelRestartOutlook";
            // 
            // BuyForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelRestartOutlook);
            this.Controls.Add(this.labelInputLicense);
            this.Controls.Add(this.labelInputUserId);
            this.Controls.Add(this.labelPayMoney);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.linkLabelPaypal);
            this.Controls.Add(this.picturePayPal);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBuy";
            ((ISupportInitialize)this.picturePayPal).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
