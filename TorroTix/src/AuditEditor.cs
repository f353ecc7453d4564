using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorroTix
{
    /// <summary>
    /// The HTML editor of the form region and of the analysis form: a WebBrowser whose document is
    /// switched between design mode, where it is edited, and browse mode.
    /// </summary>
    public class AuditEditor : UserControl
    {
        private WebBrowser webBrowser;
        private string bodyString;

        /// <summary>
        /// Raised when the browser has completed a document.
        /// </summary>
        public event EventHandler DocumentCompleted;

        public AuditEditor()
        {
            this.webBrowser = new WebBrowser();
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.DocumentCompleted += (sender, e) => this.DocumentCompleted?.Invoke(this, EventArgs.Empty);
            this.Controls.Add(this.webBrowser);
        }

        public HtmlDocument myHtmlDocument
        {
            get { return this.webBrowser.Document; }
        }

        /// <summary>
        /// The document's body, or null while the browser has no document.
        /// </summary>
        private HtmlElement Body
        {
            get { return this.myHtmlDocument != null ? this.myHtmlDocument.Body : null; }
        }

        public string DocumentContent
        {
            get { return this.webBrowser.DocumentText; }
            set { this.webBrowser.DocumentText = value; }
        }

        public string DocumentText
        {
            get { return this.DocumentContent; }
            set { this.DocumentContent = value; }
        }

        /// <summary>
        /// The body's HTML. Setting it loads a new document; until the browser has one, reading it
        /// gives the body that was set last.
        /// </summary>
        public string myBodyString
        {
            get { return this.Body != null ? this.Body.OuterHtml : this.bodyString; }
            set
            {
                this.bodyString = value;
                this.DocumentContent = "<html>" + value + "</html>";
            }
        }

        public string InnerText
        {
            get { return this.Body != null ? this.Body.InnerText : null; }
            set
            {
                if (this.Body != null) this.Body.InnerText = value;
            }
        }

        public string InnerHtml
        {
            get { return this.Body != null ? this.Body.InnerHtml : null; }
            set
            {
                if (this.Body != null) this.Body.InnerHtml = value;
            }
        }

        public Color BodyBackColor { get; set; }
        public Color BodyForeColor { get; set; }
        public Font BodyFont { get; set; }
        public string FontName { get; set; }
        public FontSize FontSize { get; set; }
        public ReadyState ReadyState { get; set; }

        public Color EditorBackColor
        {
            get { return this.BodyBackColor; }
            set { this.BodyBackColor = value; }
        }

        public Color EditorForeColor
        {
            get { return this.BodyForeColor; }
            set { this.BodyForeColor = value; }
        }

        /// <summary>
        /// Turns the document's design mode on or off. Without a document there is nothing to switch.
        /// </summary>
        public void EditMode(bool edit)
        {
            if (this.myHtmlDocument != null)
            {
                mshtml.IHTMLDocument2 document = (mshtml.IHTMLDocument2)this.myHtmlDocument.DomDocument;
                string mode = edit ? "On" : "Off";
                if (document.designMode != mode)
                {
                    document.designMode = mode;
                }
            }
        }

        public void ChangeEditMode(bool edit)
        {
            this.EditMode(edit);
        }
    }
}
