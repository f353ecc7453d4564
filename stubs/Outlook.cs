// Stand-in for Microsoft.Office.Interop.Outlook: a plain Outlook with only the members that the
// project calls. Folders and items live in memory; sending puts a mail in Sent Items and nothing
// goes over a network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderSentMail = 5, olFolderInbox = 6, olFolderContacts = 10 }

    public enum OlItemType { olMailItem = 0, olContactItem = 2 }

    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }

    public enum OlFormRegionMode { olFormRegionRead = 0, olFormRegionCompose = 1, olFormRegionPreview = 2 }

    public enum OlFormRegionSize { olFormRegionTypeSeparate = 0, olFormRegionTypeAdjoining = 1 }

    public partial class Application
    {
        private NameSpace session = new NameSpace();

        public NameSpace Session
        {
            get { return session; }
        }

        public NameSpace GetNamespace(string type)
        {
            return session;
        }

        public object CreateItem(OlItemType itemType)
        {
            if (itemType == OlItemType.olContactItem)
            {
                return new ContactItem();
            }
            return new MailItem { Application = this, MessageClass = "IPM.Note" };
        }
    }

    public class Recipient
    {
        public string Name { get; set; }
    }

    public class NameSpace
    {
        public Recipient CurrentUser { get; set; } = new Recipient { Name = Environment.UserName };
        internal Dictionary<OlDefaultFolders, MAPIFolder> Folders = new Dictionary<OlDefaultFolders, MAPIFolder>
        {
            { OlDefaultFolders.olFolderInbox, new MAPIFolder() },
            { OlDefaultFolders.olFolderSentMail, new MAPIFolder() },
            { OlDefaultFolders.olFolderContacts, new MAPIFolder() },
        };

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            return Folders[folderType];
        }
    }

    public class MAPIFolder
    {
        public Items Items { get; } = new Items();
    }

    public class Items : List<object>
    {
        /// <summary>
        /// Answers filters of the form [Property]='value', with '' for a quote in the value.
        /// </summary>
        public object Find(string filter)
        {
            Match match = Regex.Match(filter, @"^\[(\w+)\]='(.*)'$");
            string value = match.Groups[2].Value.Replace("''", "'");
            return this.FirstOrDefault(item => Equals(item.GetType().GetProperty(match.Groups[1].Value)?.GetValue(item), value));
        }
    }

    public class ContactItem
    {
        public string Email1DisplayName { get; set; }
        public string Email1Address { get; set; }
    }

    public class _MailItem
    {
        internal Application Application;
        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string HTMLBody { get; set; }
        public string SenderName { get; set; }
        public string MessageClass { get; set; }
        public DateTime ReceivedTime { get; set; }
        public bool ReadReceiptRequested { get; set; }
        public bool Saved { get; private set; }

        /// <summary>
        /// Sending puts the mail in the sender's Sent Items.
        /// </summary>
        public void Send()
        {
            Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Add(this);
        }

        public void Save()
        {
            Saved = true;
        }

        /// <summary>
        /// A new mail to the sender and the other recipients, with "RE: " before the subject.
        /// </summary>
        public MailItem ReplyAll()
        {
            return new MailItem
            {
                Application = Application,
                MessageClass = MessageClass,
                To = string.Join(";", new[] { SenderName, To }.Where(r => !string.IsNullOrEmpty(r))),
                CC = CC,
                Subject = "RE: " + Subject,
            };
        }

        public void Display(object modal)
        {
            Application.Display((MailItem)this);
        }

        public void Close(OlInspectorClose saveMode)
        {
            Application.Close((MailItem)this);
        }
    }

    public class MailItem : _MailItem
    {
    }

    /// <summary>
    /// The region of an inspector window that a form region is shown in.
    /// </summary>
    public class FormRegion
    {
        public object Item { get; internal set; }
    }
}
