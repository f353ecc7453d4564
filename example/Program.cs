using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using TorroTix;

namespace Example
{
    /// <summary>
    /// Outlook's part: the stand-in Outlook with an inbox read from the mail files given on the
    /// command line, the add-in created and started as VSTO does it, and the explorer window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application outlook = new Application();
            outlook.AddIns.Add(typeof(ThisAddIn).Assembly);
            foreach (string file in args)
            {
                outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items.Add(ReadMail(outlook, file));
            }
            ThisAddIn addIn = new ThisAddIn(outlook);
            addIn.ThisAddIn_Startup(addIn, EventArgs.Empty);
            System.Windows.Forms.Application.Run(outlook.ActiveExplorer());
        }

        /// <summary>
        /// Header lines From, To, Cc, Subject and Date, a blank line, then the HTML body.
        /// </summary>
        private static MailItem ReadMail(Application outlook, string file)
        {
            MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            string[] lines = File.ReadAllLines(file);
            int blank = Array.IndexOf(lines, "");
            foreach (string line in lines.Take(blank))
            {
                string name = line.Substring(0, line.IndexOf(':'));
                string value = line.Substring(name.Length + 1).Trim();
                switch (name)
                {
                    case "From": mail.SenderName = value; break;
                    case "To": mail.To = value; break;
                    case "Cc": mail.CC = value; break;
                    case "Subject": mail.Subject = value; break;
                    case "Date": mail.ReceivedTime = DateTime.Parse(value); break;
                }
            }
            mail.HTMLBody = string.Join("\n", lines.Skip(blank + 1));
            return mail;
        }
    }
}
