/*
 * Declares shared enums for audit kinds, font sizes, document load states and selection kinds,
 * plus an interface for searching text in a browser.
 */
namespace TorroTix
{
    public enum AuditType
    {
        Normal,
        ReplyAudit,
        RequestAudit,
        AnalyzeAudit,
        SaveReply,
        DeleteReply,
    }

    public enum FontSize
    {
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        /// <summary>
        /// NA follows Seven, so its underlying value is 7, one past Seven's 6.
        /// </summary>
        NA,
    }

    public enum ReadyState
    {
        // Navigate() has not been called yet.
        Uninitialized,

        // Still loading.
        Loading,

        // Navigate() has been called, but the document has not yet completed loading.
        Loaded,

        // Not all elements are loaded yet.
        Interactive,

        // The document has been completely loaded.
        Complete,
    }

    public interface SearchableBrowser
    {
        /// <summary>
        /// Each implementer decides what the returned bool signals.
        /// </summary>
        bool FindText(string text, bool forward, bool matchWholeWord, bool matchCase);
    }

    public enum SelectionType
    {
        Text,
        Control,
        None,
    }
}
