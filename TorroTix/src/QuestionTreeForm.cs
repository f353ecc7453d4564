/*
 * Lets the user edit an HTML document's questions as a tree and write them back. ShowQuestions
 * keeps the document in SourceDocument, parses its body into one root node per question with one
 * child per answer option, and opens the form modally. A right-click menu adds option or question
 * nodes next to the selected node or deletes it. Its last item rebuilds HTML from every root node
 * and either replaces the document's existing question block or pastes the HTML in. A question
 * node's Tag holds its type name, and its image marks the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataManager;
using AuditCore;

namespace TorroTix
{
    public class QuestionTreeForm : Form
    {
        private IContainer components;
        private TreeView treeViewQuestion;
        private ContextMenuStrip contextMenuStripQuestion;
        private ToolStripMenuItem menuitemAddOption;
        private ToolStripMenuItem menuitemAddRadioQuestion;
        private ToolStripMenuItem menuitemAddCheckQuestion;
        private ToolStripMenuItem menuitemAddTextQuestion;
        private ToolStripMenuItem menuitemDeleteNode;
        private ImageList imageListQuestion;
        private ToolStripMenuItem menuitemUpdateToEditor;
        /// <summary>
        /// Set by ShowQuestions before anything reads it; LoadQuestion and the write-back menu item
        /// both take the body HTML from here.
        /// </summary>
        public HtmlDocument SourceDocument;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The image list pairs each question type's normal image with its selected image at the
        /// next index (1 and 2 radio, 3 and 4 check, 5 and 6 text). The four-argument AddNode
        /// relies on this when it sets SelectedImageIndex to imageIndex + 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QuestionTreeForm));
            this.treeViewQuestion = new TreeView();
            this.imageListQuestion = new ImageList(this.components);
            this.contextMenuStripQuestion = new ContextMenuStrip(this.components);
            this.menuitemAddOption = new ToolStripMenuItem();
            this.menuitemAddRadioQuestion = new ToolStripMenuItem();
            this.menuitemAddCheckQuestion = new ToolStripMenuItem();
            this.menuitemAddTextQuestion = new ToolStripMenuItem();
            this.menuitemDeleteNode = new ToolStripMenuItem();
            this.menuitemUpdateToEditor = new ToolStripMenuItem();
            this.contextMenuStripQuestion.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewQuestion
            // 
            resources.ApplyResources(this.treeViewQuestion, "treeViewQuestion");
            this.treeViewQuestion.ImageList = this.imageListQuestion;
            this.treeViewQuestion.LabelEdit = true;
            this.treeViewQuestion.Name = "treeViewQuestion";
            this.treeViewQuestion.MouseUp += new MouseEventHandler(this.treeViewQuestion_MouseUp);
            // 
            // imageListQuestion
            // 
            this.imageListQuestion.ImageStream = (ImageListStreamer)resources.GetObject("imageListQuestion.ImageStream");
            this.imageListQuestion.TransparentColor = Color.Transparent;
            this.imageListQuestion.Images.SetKeyName(0, "option1.jpg");
            this.imageListQuestion.Images.SetKeyName(1, "radio3.jpg");
            this.imageListQuestion.Images.SetKeyName(2, "radio2.jpg");
            this.imageListQuestion.Images.SetKeyName(3, "checked5.jpg");
            this.imageListQuestion.Images.SetKeyName(4, "checked6.jpg");
            this.imageListQuestion.Images.SetKeyName(5, "text.jpg");
            this.imageListQuestion.Images.SetKeyName(6, "textbox.jpg");
            // 
            // contextMenuStripQuestion
            // 
            resources.ApplyResources(this.contextMenuStripQuestion, "contextMenuStripQuestion");
            this.contextMenuStripQuestion.Items.AddRange(new ToolStripItem[] {
                this.menuitemAddOption,
                this.menuitemAddRadioQuestion,
                this.menuitemAddCheckQuestion,
                this.menuitemAddTextQuestion,
                this.menuitemDeleteNode,
                this.menuitemUpdateToEditor});
            this.contextMenuStripQuestion.Name = "contextMenuStripQuestion";
            // 
            // menuitemAddOption
            // 
            resources.ApplyResources(this.menuitemAddOption, "menuitemAddOption");
            this.menuitemAddOption.Name = "menuitemAddOption";
            this.menuitemAddOption.Click += new EventHandler(this.menuitemAddOption_Click);
            // 
            // menuitemAddRadioQuestion
            // 
            resources.ApplyResources(this.menuitemAddRadioQuestion, "menuitemAddRadioQuestion");
            this.menuitemAddRadioQuestion.Name = "menuitemAddRadioQuestion";
            this.menuitemAddRadioQuestion.Click += new EventHandler(this.menuitemAddRadioQuestion_Click);
            // 
            // menuitemAddCheckQuestion
            // 
            resources.ApplyResources(this.menuitemAddCheckQuestion, "menuitemAddCheckQuestion");
            this.menuitemAddCheckQuestion.Image = TorroTix.Properties.Resources.check_box;
            this.menuitemAddCheckQuestion.Name = "menuitemAddCheckQuestion";
            this.menuitemAddCheckQuestion.Click += new EventHandler(this.menuitemAddCheckQuestion_Click);
            // 
            // menuitemAddTextQuestion
            // 
            resources.ApplyResources(this.menuitemAddTextQuestion, "menuitemAddTextQuestion");
            this.menuitemAddTextQuestion.Image = TorroTix.Properties.Resources.text_box;
            this.menuitemAddTextQuestion.Name = "menuitemAddTextQuestion";
            this.menuitemAddTextQuestion.Click += new EventHandler(this.menuitemAddTextQuestion_Click);
            // 
            // menuitemDeleteNode
            // 
            resources.ApplyResources(this.menuitemDeleteNode, "menuitemDeleteNode");
            this.menuitemDeleteNode.Image = TorroTix.Properties.Resources.delete;
            this.menuitemDeleteNode.Name = "menuitemDeleteNode";
            this.menuitemDeleteNode.Click += new EventHandler(this.menuitemDeleteNode_Click);
            // 
            // menuitemUpdateToEditor
            // 
            resources.ApplyResources(this.menuitemUpdateToEditor, "menuitemUpdateToEditor");
            this.menuitemUpdateToEditor.Name = "menuitemUpdateToEditor";
            this.menuitemUpdateToEditor.Click += new EventHandler(this.menuitemInsertIntoEditor_Click);
            // 
            // QuestionTreeForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.treeViewQuestion);
            this.Name = "FormQuestionTree";
            this.contextMenuStripQuestion.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public QuestionTreeForm()
        {
            InitializeComponent();
        }

        public void ShowQuestions(HtmlDocument document)
        {
            // Must be set first because LoadQuestion parses SourceDocument's body. The tree is not
            // cleared, so a second call on the same form appends the questions again.
            SourceDocument = document;
            this.LoadQuestion(document.Body.InnerHtml);
            this.ShowDialog();
        }

        private void LoadQuestion(string content)
        {
            //1. Load question.
            List<QuestionBundle> questions = QuestionHtml.ParseQuestions(SourceDocument.Body.InnerHtml);
            //2. Add to question tree.
            TreeNode nodeCurrent = null;
            string strName = null;
            int imageIndex = 0;
            foreach (QuestionBundle q in questions)
            {
                QuestionType qt = q.Question.QuestionType;
                // A type outside these three keeps the previous question's name and image, or null
                // and 0 before the first match.
                switch (qt)
                {
                    case QuestionType.Radiobox:
                        strName = "Radiobox";
                        imageIndex = 1;
                        break;
                    case QuestionType.Checkbox:
                        strName = "Checkbox";
                        imageIndex = 3;
                        break;
                    case QuestionType.Textbox:
                        strName = "Textbox";
                        imageIndex = 5;
                        break;
                }
                // A null original node always appends, so roots keep the parsed order and each
                // question's options become its children.
                nodeCurrent = AddNode(null, strName, QuestionHtml.UnescapeHtml(q.Question.Content), imageIndex);
                foreach (AnswerOption option in q.AnswerOptions)
                {
                    this.AddNode(nodeCurrent, QuestionHtml.UnescapeHtml(option.Content));
                }
            }
        }

        /// <summary>
        /// Adds an option. With a question selected, the option becomes its last child; with an
        /// option selected, it goes right after it, so A, B with A selected become A, new, B. With
        /// nothing selected nothing is added and null is returned, so options never sit deeper than
        /// one level.
        /// </summary>
        private TreeNode AddNode(TreeNode originalNode, string strNodeName)
        {
            TreeNode newNode = null;
            //If exists at least one node.
            if (this.treeViewQuestion.Nodes.Count > 0 && originalNode != null)
            {
                if (originalNode.Parent == null)
                {
                    newNode = originalNode.Nodes.Add(strNodeName);
                }
                else
                {
                    //Find current node index in node list.
                    int index = originalNode.Parent.Nodes.IndexOf(originalNode);
                    //Insert child node to list.
                    newNode = originalNode.Parent.Nodes.Insert(index + 1, strNodeName);
                }
            }
            return newNode;
        }

        /// <summary>
        /// Inserts a question as a root right after the selected question, or after the parent of a
        /// selected option. With roots Q0 and Q1 and an option of Q0 selected, index is 0 and the
        /// new node goes in at 1, before Q1. With nothing selected it is appended.
        /// </summary>
        private TreeNode AddNode(TreeNode originalNode, string strNodeName, string strNodeValue, int imageIndex)
        {
            //If not exist node,then add directly.
            TreeNode newNode = null;
            //Whether select node.
            if (originalNode == null)
            {
                newNode = this.treeViewQuestion.Nodes.Add(strNodeValue);
            }
            else
            {
                int index;
                if (originalNode.Parent == null)
                {
                    index = this.treeViewQuestion.Nodes.IndexOf(originalNode);
                }
                else
                {
                    index = this.treeViewQuestion.Nodes.IndexOf(originalNode.Parent);
                }

                newNode = this.treeViewQuestion.Nodes.Insert(index + 1, strNodeValue);
            }
            //Assign image index.
            newNode.ImageIndex = imageIndex;
            //Assign selected image index.
            newNode.SelectedImageIndex = imageIndex + 1;
            //Assign name.
            newNode.Tag = strNodeName;
            return newNode;
        }

        private void menuitemAddOption_Click(object sender, EventArgs e)
        {
            this.AddNode(this.treeViewQuestion.SelectedNode, "option");
        }

        private void menuitemAddRadioQuestion_Click(object sender, EventArgs e)
        {
            this.AddNode(this.treeViewQuestion.SelectedNode, "Radiobox", "question", 1);
        }

        private void menuitemAddCheckQuestion_Click(object sender, EventArgs e)
        {
            this.AddNode(this.treeViewQuestion.SelectedNode, "Checkbox", "question", 3);
        }

        private void menuitemAddTextQuestion_Click(object sender, EventArgs e)
        {
            this.AddNode(this.treeViewQuestion.SelectedNode, "Textbox", "question", 5);
        }

        private void menuitemDeleteNode_Click(object sender, EventArgs e)
        {
            if (this.treeViewQuestion.SelectedNode == null)
            {
                return;
            }
            if (DialogResult.Yes == MessageBox.Show("Do you want to delete node of " + this.treeViewQuestion.SelectedNode.Text + "?", "System Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Remove takes the node's children with it, so deleting a question drops its
                // options too.
                this.treeViewQuestion.SelectedNode.Remove();
            }
        }

        private void treeViewQuestion_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu items act on SelectedNode, which this handler leaves unchanged; the
                // offset turns the tree-relative mouse position into a screen point.
                Rectangle bounds = treeViewQuestion.RectangleToScreen(treeViewQuestion.ClientRectangle);
                this.contextMenuStripQuestion.Show(bounds.X + e.X, bounds.Y + e.Y);
            }
        }

        private void menuitemInsertIntoEditor_Click(object sender, EventArgs e)
        {
            string strContent = this.SourceDocument.Body.InnerHtml;
            string strReplaceQuestion = null;
            //Combine modified strings into HTML as replaced.
            HtmlElement element;
            // Only root nodes are read; each gives one element followed by a line break, and with
            // no nodes the string stays null.
            foreach (TreeNode node in this.treeViewQuestion.Nodes)
            {
                element = QuestionHtml.CreateQuestionPairFromNode(SourceDocument, node);
                strReplaceQuestion += element.OuterHtml;
                strReplaceQuestion += "<br/>";
            }
            //Judge whether the HTML contains the insert form mark in the form.
            if (QuestionHtml.ContainsQuestionPair(strContent))
            {
                //The replaced question.
                strContent = QuestionHtml.ReplaceQuestionPair(strContent, strReplaceQuestion);
                SourceDocument.Body.InnerHtml = strContent;
            }
            else
            {
                QuestionHtml.PasteHtml(SourceDocument, strReplaceQuestion);
            }
        }
    }
}
