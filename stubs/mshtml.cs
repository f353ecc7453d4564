// Stand-in for the mshtml interop assembly: only the members that QuestionHtml.PasteHtml and the
// add-in's editor call.
// Nothing implements them here: Mono's WebBrowser has no engine and hands out no DOM document.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLSelectionObject selection { get; }
        string designMode { get; set; }
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
    }

    public interface IHTMLTxtRange
    {
        void pasteHTML(string html);
    }
}
