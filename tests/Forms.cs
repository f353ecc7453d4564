/*
 * Builds the HTML question pairs that the parser and importer tests feed in, one string per pair
 * or option.
 */
namespace Tests
{
    /// <summary>
    /// Question pairs as QuestionHtml builds them: a radio, a checkbox and a text question.
    /// </summary>
    public static class Forms
    {
        public static string Pair(string id, string question, string options)
        {
            // The label's id is the pair id plus q, which is the question code the tests expect,
            // such as colorq.
            return "<QuestionPair title='Question Pair' id='" + id + "'><label qoa='QOA_Question' title='Question' id='" + id + "q' >" + question + "<br /></label>" + options + "</QuestionPair>";
        }

        public static string Option(string type, string id, string text, bool isChecked)
        {
            return "<input qoa='QOA_AnswerOption' type='" + type + "' title='Option' name='g' id='" + id + "'" + (isChecked ? " CHECKED" : "") + ">" + text + "<br /></input>";
        }

        public static string Request(bool redChecked, bool tasteChecked, string comment)
        {
            // Blue is checked whenever Red is not, so the radio question always has exactly one
            // answer, and Pear is always checked.
            return "<p>Please answer</p>"
                + Pair("color", "Color?", Option("radio", "red", "Red", redChecked) + Option("radio", "blue", "Blue", !redChecked))
                + Pair("fruit", "Fruit?", Option("checkbox", "apple", "Apple", tasteChecked) + Option("checkbox", "pear", "Pear", true))
                + Pair("note", "Note?", "<textarea qoa='QOA_AnswerOption' type='text' title='Option text' id='text'>" + comment + "</textarea>");
        }
    }
}
