using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using AuditCore;

namespace DataManager {
    public class QuestionHtml {

        #region Base Encoder/Decoder functions

        /// <summary>
        /// Encodes < and > tags in string with escape strings
        /// Applies what's in the inverse to UnescapeHtml.
        /// 
        /// Needed to preserve tags in XML
        /// </summary>
        /// <param name="encodeString">
        /// A String of HTML text
        /// </param>
        /// <returns>
        /// Encoded String of any < and > tags
        /// </returns>
        public static string EscapeHtml(string encodeString) {
            if (String.IsNullOrEmpty(encodeString)) return encodeString;

            encodeString = Regex.Replace(encodeString, "<", "&lt;", RegexOptions.IgnoreCase);
            encodeString = Regex.Replace(encodeString, ">", "&gt;", RegexOptions.IgnoreCase);
            return encodeString;
        }

        /// <summary>
        /// Decodes the common escaped characters in string
        /// 
        /// Used for XML text to get < and > tags back
        /// </summary>
        /// <param name="decodeString">
        /// " The String to be Decoded "
        /// </param>
        /// <returns>
        /// " <The String to be Decoded> "
        /// </returns>
        public static string UnescapeHtml(string decodeString) {
            if (String.IsNullOrEmpty(decodeString)) return decodeString;

            decodeString = Regex.Replace(decodeString, "&lt;", "<", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&gt;", ">", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&quot;", "\"", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&nbsp;", " ", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&reg;", "®", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&copy;", "©", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&trade;", "™", RegexOptions.IgnoreCase);
            decodeString = Regex.Replace(decodeString, "&amp;", "&", RegexOptions.IgnoreCase);
            return decodeString;
        }

        #endregion

        #region Utility Static Functions

        /// <summary>
        /// uses a mshtml.IHTMLTxtRange to get IHTMLselection.pasteHTML()
        /// used to insert a String of HTML into a body of an HTML
        /// document.
        /// </summary>
        /// <param name="doc">
        /// The HTMLDocument in which the HTML will be inserted.
        /// </param>
        /// <param name="html">
        /// The HTML code to be inserted into the HTMLDocument.
        /// </param>
        public static void PasteHtml(HtmlDocument doc, string html) {
            mshtml.IHTMLDocument2 htmlDocument = (mshtml.IHTMLDocument2)doc.DomDocument;
            mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)htmlDocument.selection.createRange();
            range.pasteHTML(html);
        }

        /// <summary>
        /// Creates an option uder a question based on a specific QuestionType.
        /// </summary>
        /// <param name="type">
        /// Needed to properlly assign the correct Option input tag. 
        /// </param>
        /// <param name="text">
        /// The text associated with the question. 
        /// </param>
        /// <param name="groupName">
        /// Group Tag to group all answer option under one questionId
        /// </param>
        /// <returns>
        /// returns a string representation of the Option as an Input tag.
        /// </returns>
        private static string createOptionInputByTypeAndText(QuestionType type, string text, string groupName) {
            switch(type) {
                case QuestionType.Checkbox:
                    // Each option gets a fresh Guid id, so its Code differs every time the block
                    // is built. The text sits between the open and close input tags, which is
                    // where ParseAnswer later reads it back from.
                    return "<input qoa='QOA_AnswerOption' type='checkbox' title='Option Checkbox' id='" + Guid.NewGuid().ToString()  + "'>" + text + "<br /></input>"; 
                case QuestionType.Radiobox:
                    // Every radio in the block shares the same groupName. This keeps them in one
                    // group, so the browser allows only a single checked option per question.
                    return "<input qoa='QOA_AnswerOption' type='radio' title='Option Radiobox' name='" + groupName + "'  id='" + Guid.NewGuid().ToString() + "'>" + text + "<br /></input>"; 
                case QuestionType.Textbox:
                    // Here the text is the initial content of the textarea. ParseQuestion later
                    // reads that content back as the answer, not just as the option label.
                    return "<textarea qoa='QOA_AnswerOption' type='text' title='Option text' id='" + Guid.NewGuid().ToString() + "'>" + text + "</textarea><br />"; 
                default:
                    // An unrecognised type contributes no option markup, so the question is left
                    // with a label only.
                    return "";
            }
        }

        /// <summary>
        /// Creates an HTML element that represents a question and associated answer option.
        /// </summary>
        /// <param name="doc">
        /// The HTMLDocument in which the HTML will be inserted to. 
        /// </param>
        /// <param name="type">
        /// Used to determined how the answer options that of the question will be represented as in html. 
        /// </param>
        /// <param name="questionText">
        /// The text string value associated with that question that will be displayed. 
        /// </param>
        ///  <param name="options">
        /// The text string values for all the answer options associated with the question. 
        /// </param>
        /// <returns>
        /// Returns an Html Element that represents that question and associated answer options. (QOA) 
        /// </returns>
        private static HtmlElement createQuestionOptionPairByTypeAndText(HtmlDocument doc, QuestionType type, string questionText, List<string> options) {
            HtmlElement el = doc.CreateElement("QuestionPair");
            el.SetAttribute("title", "Question Pair");
            el.SetAttribute("id", Guid.NewGuid().ToString());
            // questionText is escaped here again. CreateQuestionPairFromNode has already escaped
            // it once, so for that path a "<" in the text ends up double-escaped as "&amp;lt;".
            string html = "<label qoa='QOA_Question' title='Question' id='" + Guid.NewGuid().ToString() + "' >" + EscapeHtml(questionText) + "<br /></label>";
            // There is one group name per question block, shared by all its options.
            string groupName = Guid.NewGuid().ToString();
            for (int i = 0; i < options.Count; i++) {
                html += createOptionInputByTypeAndText(type, options[i], groupName);
            }
            //removes <br /> tag entered on the last option
            Regex regex = new Regex("<br />", RegexOptions.RightToLeft | RegexOptions.IgnoreCase);
            // The right-to-left replace with count 1 removes only the final "<br />". With no
            // options that is the one inside the label, so the label closes without a break.
            html = regex.Replace(html, "", 1);
            
            el.InnerHtml = html;

            return el;
        }

        /// <summary>
        /// Takes the prerequisite details of one question and its associated answer options to create an HTML element which represents it.
        /// </summary>
        /// <param name="text">
        /// The text for the question. (Question) 
        /// </param>
        /// <param name="type">
        ///This defines how the question and its answer options will be represented. 
        /// </param>
        /// <param name="optionCount">
        /// The number of answer options associate with the question. (TreeNodeChildren) 
        /// </param>
        /// <param name="doc">
        /// The variable containing the HTML representstion of the question and its associated answer options will get injected into. 
        /// </param>
        /// <returns>
        /// Returns an HTML element created based off the parameters which represents a question to its associated answer options. 
        /// </returns>
        public static HtmlElement CreateQuestionPair(String text, QuestionType type, int optionCount, HtmlDocument doc) {
            List<string> options = new List<string>();
            for (int i = 0; i < optionCount; i++) {
                // The options are empty strings, so the block shows one blank input per option,
                // ready to be filled in later.
                options.Add("");
            }
            return createQuestionOptionPairByTypeAndText( doc, type, text, options ); 
        }

        /// <summary>
        /// Creates an HTML element that represents a question and associated answer option.
        /// </summary>
        /// <param name="doc">
        /// The HTMLDocument in which the HTML will be inserted to. 
        /// </param>
        /// <param name="treeNode">
        /// Parameter containing the string representation of the question and its associated answer options.
        /// </param>
        /// <returns>
        /// Returns an Html Element that represents that question and associated answer options. (QOA) 
        /// </returns>
        public static HtmlElement CreateQuestionPairFromNode(HtmlDocument doc, TreeNode treeNode) {
            string questionText = EscapeHtml(treeNode.Text);
            // Tag must hold the exact name of a QuestionType member. Otherwise Enum.Parse throws,
            // and a null Tag throws before that.
            QuestionType type = (QuestionType)Enum.Parse(typeof(QuestionType), treeNode.Tag.ToString());
            List<String> options = new List<String>();
            for (int i = 0; i < treeNode.Nodes.Count; i++ ) {
                options.Add(EscapeHtml(treeNode.Nodes[i].Text));
            }
            return createQuestionOptionPairByTypeAndText(doc, type, questionText, options);
        }

        /// <summary>
        /// Parses every question pair found in an HTML string.
        /// </summary>
        /// <param name="questionString">
        /// Contains HTML representation of all the prototypical association definitions. (PAT, PAL, QOA) 
        /// </param>
        /// <returns>
        /// One question bundle for each question pair in the questionString parameter. 
        /// </returns>
        public static List<QuestionBundle> ParseQuestions(String questionString) {
            List<QuestionBundle> questions = new List<QuestionBundle>();
            if (!string.IsNullOrEmpty(questionString)) {
                // The lazy match pairs each opening tag with the nearest following close tag. A
                // QuestionPair nested inside another is therefore cut short at the inner close.
                MatchCollection matches = Regex.Matches(questionString, @"<QuestionPair.*?>(\s|\S)*?</QuestionPair>", RegexOptions.IgnoreCase);
                foreach (Match match in matches) {
                    QuestionBundle question = ParseQuestion(match.ToString());
                    questions.Add(question);
                }

            }
            return questions;
        }

        /// <summary>
        /// The parameter QuestionString is a string of XHTML represented as the tags and values which make up a question with its answer options.
        /// It is used to get the prototypical association that resides in the QuestionString by its attributes. 
        /// It specifically  searches for Question Label and then Question Options. (QOA)  
        /// Question labels are XHTML element types expressed as an Label tag with the attribute qoa=QOA_Question assigned to it.
        /// </summary>
        /// <param name="questionString">
        /// The XHTML string which contains the PA defintions for a question.
        /// </param>
        /// <returns>
        /// Returns a bundle containing the question, its answer options and the given answers.     
        /// </returns>
        public static QuestionBundle ParseQuestion(String questionString) {
            QuestionBundle question = new QuestionBundle();
            

            //FIND THE QUESTION TEXT
            Match match = Regex.Match(questionString, @"<Label.*?qoa=[\s\S]*?QOA_Question[\s\S]*?>[\s\S]*?</Label>", RegexOptions.IgnoreCase);
            string questionText = null;
            if (match.Success) {
                questionText = UnescapeHtml(removeHTMLTag(match.ToString()));
            } else {
                // If there is no label, this fallback takes everything from the QuestionPair start
                // tag up to the first answer option tag. Both the question text and the Code are
                // then read from that span, so Code comes from the first id found in it.
                match = Regex.Match(questionString, @"<QuestionPair[\s\S]*?>[\s\S]*?<(Input|textarea)[\s\S]*?qoa=[\s\S]*?QOA_AnswerOption[\s\S]*?>", RegexOptions.IgnoreCase);
                if (match.Success) {
                    questionText = UnescapeHtml(removeHTMLTag(match.ToString()));
                } else {
                    // Without a question or any option, the bundle is returned with Question,
                    // AnswerOptions and Answers all left null.
                    return question;
                }
            }

            question.Question = new Question();
            question.Question.Content = questionText;
            question.Question.Code = findTagInHTML(match.ToString(), "id");

            // FIND THE questionType -> input type = "radio" or "checkbox"...
            MatchCollection inputs = Regex.Matches(questionString, @"<(input|textarea)[\s\S]*?qoa=[\s\S]*?QOA_AnswerOption[\s\S]*?>", RegexOptions.IgnoreCase);
            question.AnswerOptions = new List<AnswerOption>();
            if (inputs.Count > 0) {
                // Only the first option decides the type for the whole question. When there are no
                // options the type stays at the default value of QuestionType.
                switch (findTagInHTML(inputs[0].ToString(), "type").Trim().ToLower()) { 
                    case "radio":
                        question.Question.QuestionType = QuestionType.Radiobox;
                        break;
                    case "checkbox":
                        question.Question.QuestionType = QuestionType.Checkbox;
                        break;
                    default:
                        question.Question.QuestionType = QuestionType.Textbox;
                        break;
                }
            }


            // FIND THE OPTION ANSWERS FOR THE QUESTION...
            List<Answer> answers = new List<Answer>();
            Answer answer = null;
            for ( int i = 0; i < inputs.Count; i++ ) {
                // Each option's span runs from its own tag to the start of the next option tag, or
                // to the end of the string. This is so the text between the tags belongs to that
                // option.
                string subString = getOptionSubString(questionString, inputs, i);
                AnswerOption option = ParseAnswer(subString);
                option.QuestionCode = question.Question.Code;

                switch (question.Question.QuestionType) {
                    case QuestionType.Checkbox:
                    case QuestionType.Radiobox:
                        // IF INPUT TYPE = RADIO or CHECKBOX SCAN ITS TAG FOR "CHECKED" ATTRIBUTE
                        Match m = Regex.Match(inputs[i].ToString(), "CHECKED", RegexOptions.IgnoreCase);
                        if (m.Success) {
                            answer = new Answer();
                            answer.AnswerOptionCode = option.Code;
                            answers.Add(answer);
                        }
                        break;
                    default:
                        answer = new Answer();
                        answer.AnswerOptionCode = option.Code;
                        // For text questions, every option produces an Answer, even when it is
                        // empty.
                        answer.Content = UnescapeHtml(removeHTMLTag(subString));
                        // IF INPUT TYPE IS A TEXTFIELD THEN ADD THE TEXT inside the input TAG as an option response.
                        answers.Add(answer);
                        break;
                }

                question.AnswerOptions.Add(option);
            }
            question.Answers = answers;

            return question;
        }

        private static string getOptionSubString(string questionString, MatchCollection inputs, int index ) {
            if ( (index + 1) < inputs.Count )
                return questionString.Substring(inputs[index].Index, inputs[index + 1].Index - inputs[index].Index);
            else {
                return questionString.Substring(inputs[index].Index);
            }
        }

        /// <summary>
        /// The parameter OptionString is a string of XHTML represented as an Input tag. 
        /// The Input tag is an element type that defines an answer option.
        /// The Option Input tag has the attribute qoa=QOA_AnswerOption.
        /// </summary>
        /// <param name="optionString">
        /// The XHTML string that represents an answer option.  
        /// </param>
        /// <returns>
        /// Returns an AnswerOption object.
        /// </returns>
        public static AnswerOption ParseAnswer(String optionString) {
            return new AnswerOption() { Code = findTagInHTML(optionString, "id"), Content = UnescapeHtml(removeHTMLTag(optionString))    };
        }

        /// <summary>
        /// Removes the Start Tag and End Tag and returns the contents within.
        /// </summary>
        /// <param name="htmlInputString">
        /// Contains the String of XHTML with the start and end tags. 
        /// </param>
        /// <returns>
        /// The contents within the tags. 
        /// </returns>
        private static string removeHTMLTag(string htmlInputString) {
            // This strips every tag and keeps only the text between them. Nested markup is
            // flattened.
            return Regex.Replace(htmlInputString, "<.*?>", "");
        }

        /// <summary>
        /// Searches the htmlInputString for an Element Key Value pair and returns the associated value.
        /// </summary>
        /// <param name="htmlInputString">
        /// Element to be searched for the Key Value pair that is passed.
        /// </param>
        /// <param name="tag">
        /// The Key value pair associated with the Html Element.
        /// </param>
        /// <returns>
        /// Returns the value of the key value pair. 
        /// </returns>
        private static string findTagInHTML(String htmlInputString, string tag) {
            // The value runs up to the first whitespace or ">", so quoted values that contain
            // spaces are cut short. The first attribute whose name ends with the tag wins, so
            // searching "id" can also hit names such as "aid".
            Match m = Regex.Match(htmlInputString, tag + @"=(\s)*.*?(\s|>)");
            if (m.Success) {
                // Quotes and the closing ">" are stripped from the match. For example, "id='abc' "
                // gives abc.
                return Regex.Replace(m.ToString(), "(" + tag + @"=|""|'|>)", "").Trim();
            }
            // A missing attribute yields an empty string, never null.
            return "";
        }

        public static bool ContainsQuestionPair(string htmlString) {
            if (string.IsNullOrEmpty(htmlString))
                return false;

            Match m = Regex.Match(htmlString, @"<QuestionPair[\s\S]*?>", RegexOptions.IgnoreCase);
            return m.Success;
        }


        public static string ReplaceQuestionPair(string orgHtmlString, string newHtmlSnippet) { 
            string pattern = @"<QuestionPair[\s\S]*?>[\s\S]*?</QuestionPair>";

            MatchCollection matches = Regex.Matches(orgHtmlString, pattern, RegexOptions.IgnoreCase);
            // "$" is doubled so the snippet is inserted as written.
            string replacement = newHtmlSnippet.Replace("$", "$$");

            // With exactly one pair, that pair is replaced in place.
            if (matches.Count == 1) {
                orgHtmlString = Regex.Replace(orgHtmlString, pattern, replacement, RegexOptions.IgnoreCase);
            }
            else {
                Regex regex = new Regex(pattern, RegexOptions.RightToLeft | RegexOptions.IgnoreCase);
                int count = matches.Count;
                // Scanning from the right, this removes every pair except the first one. The
                // replace below then swaps that first pair for the new snippet. With no pairs the
                // string is returned unchanged.
                orgHtmlString = regex.Replace(orgHtmlString, "", (count - 1));
                orgHtmlString = Regex.Replace(orgHtmlString, pattern, replacement, RegexOptions.IgnoreCase);
            }
            return orgHtmlString;
        }

        #endregion

    }
}
