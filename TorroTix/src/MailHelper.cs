/*
 * Outlook helpers that send and open mail through the add-in's Application. ForwardMail builds a
 * new message from a source item. Each recipient list goes through ResolveRecipients, which
 * replaces names found in the default Contacts folder with name-and-address entries. The HTML body
 * goes through EmbedImages, which inlines local image files as base64 data URIs typed by
 * GetImageType, and then the message is sent. ShowNewMail and OpenReplyAll only open items for the
 * user.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace TorroTix
{
    public class MailHelper
    {
        private static string ResolveRecipients(string recipients)
        {
            // Null or empty input gives null.
            if (string.IsNullOrEmpty(recipients))
                return null;
            string result = null;
            Application application = Globals.ThisAddIn.Application;
            MAPIFolder contactsFolder = application.GetNamespace("mapi").GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            string[] names = recipients.Split(new char[1]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                // Looks each entry up by exact Email1DisplayName. Single quotes are doubled so a
                // name containing one stays inside the quoted filter. Entries are not trimmed, so
                // spaces next to a ';' become part of the name.
                ContactItem contact = (ContactItem) contactsFolder.Items.Find("[Email1DisplayName]='" + name.Replace("'", "''") + "'");
                if (contact == null)
                {
                    // For example, "A;B" where only A is a contact gives "A<address of A>;B;".
                    // Unmatched names pass through unchanged, and every entry ends with ';'.
                    result = result + name + ";";
                }
                else
                {
                    result = result + contact.Email1DisplayName + "<" + contact.Email1Address + ">;";
                }
            }
            return result;
        }

        internal static void ForwardMail(MailItem source, string htmlBody)
        {
            MailItem mail = (MailItem) Globals.ThisAddIn.Application.CreateItem(OlItemType.olMailItem);
            mail.To = ResolveRecipients(source.To);
            mail.CC = ResolveRecipients(source.CC);
            mail.BCC = ResolveRecipients(source.BCC);
            mail.Subject = source.Subject;
            mail.ReadReceiptRequested = source.ReadReceiptRequested;
            // Images are embedded before sending, so a missing or unreadable image file throws
            // here and no mail is sent. The _MailItem cast that follows selects the Send method
            // over the Send event of the same name.
            mail.HTMLBody = EmbedImages(htmlBody);
            ((_MailItem) mail).Send();
        }

        private static string GetImageType(string path)
        {
            string input = "x-icon";
            // Matching right to left with a lazy tail stops at the last dot, so the match runs
            // from it to the end. For example, C:\pics\logo.PNG gives ".PNG", then "png". A path
            // with no dot, or an extension not listed, gives "x-icon".
            System.Text.RegularExpressions.Match extensionMatch = System.Text.RegularExpressions.Regex.Match(path, "\\..*?", System.Text.RegularExpressions.RegexOptions.RightToLeft);
            if (extensionMatch.Success)
            {
                input = extensionMatch.ToString().Replace(".", "");
                switch (input.ToLower())
                {
                    case "gif":
                        return "gif";
                    case "png":
                        return "png";
                    case "jpg":
                        return "jpeg";
                    case "jpeg":
                        return "jpeg";
                }
                return "x-icon";
            }
            return input;
        }

        private static string EmbedImages(string html)
        {
            // Matches only img tags whose src starts with a drive letter and colon or with a
            // backslash, as a UNC path does. Relative, http and data sources are left alone.
            string pattern = "<img[\\s\\S]*?src=[\"\']([a-zA-Z]:|\\\\)(.+?)[\"\'][\\s\\S]*?>";
            System.Text.RegularExpressions.MatchCollection imageMatches = System.Text.RegularExpressions.Regex.Matches(html, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (System.Text.RegularExpressions.Match imageMatch in imageMatches)
            {
                pattern = "src=[\"\']([a-zA-Z]:|\\\\)(.+?)[\"\']";
                string srcAttribute = System.Text.RegularExpressions.Regex.Match(imageMatch.Value, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
                string quotedPath = System.Text.RegularExpressions.Regex.Replace(srcAttribute, "^src=[\"\']", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // After the src= prefix and both quotes are stripped, only the bare path remains.
                string imagePath = System.Text.RegularExpressions.Regex.Replace(quotedPath, "[\"\']$", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string imageType = GetImageType(imagePath);
                System.IO.FileStream stream = System.IO.File.Open(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                try
                {
                    long length = reader.BaseStream.Length;
                    byte[] bytes = reader.ReadBytes((int) length);
                    string base64String = System.Convert.ToBase64String(bytes);
                    // Replaces every occurrence of the path text anywhere in the HTML with the
                    // data URI. Matches were taken from the original HTML, so a path that appears
                    // twice is read again, and its second Replace finds nothing.
                    html = html.Replace(imagePath, "data:image/" + imageType + ";base64," + base64String);
                }
                finally
                {
                    reader.Close();
                    stream.Close();
                }
            }
            return html;
        }

        internal static void ShowNewMail()
        {
            MailItem mail = (MailItem) Globals.ThisAddIn.Application.CreateItem(OlItemType.olMailItem);
            if (mail == null)
                return;
            // Display(false) opens the window without blocking the caller.
            mail.Display(false);
        }

        internal static void OpenReplyAll(MailItem source)
        {
            MailItem reply = (MailItem) Globals.ThisAddIn.Application.CreateItem(OlItemType.olMailItem);
            if (reply == null)
                return;
            // The reply-all takes its recipients and subject from source, and its body is then set
            // to the source's full HTML body.
            reply = ((_MailItem) source).ReplyAll();
            reply.HTMLBody = source.HTMLBody;
            reply.Display(false);
        }
    }
}
