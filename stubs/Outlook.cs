// Stand-in for Microsoft.Office.Interop.Outlook: a plain Outlook with only the members that the
// project calls. Items live in memory; nothing is sent over a network.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public class _MailItem
    {
        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string HTMLBody { get; set; }
        public string SenderName { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    public class MailItem : _MailItem
    {
    }
}
