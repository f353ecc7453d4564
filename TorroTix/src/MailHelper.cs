using System;
using Microsoft.Office.Interop.Outlook;

namespace TorroTix
{
    public class MailHelper
    {
        private static string ResolveRecipients(string recipients)
        {
            if (string.IsNullOrEmpty(recipients))
                return (string) null;
            string result = (string) null;
            Application application = Globals.ThisAddIn.Application;
            MAPIFolder contactsFolder = ((_NameSpace) ((_Application) application).GetNamespace("mapi")).GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            string[] names = recipients.Split(new char[1]
            {
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                ContactItem contact = (ContactItem) ((_Items) contactsFolder.Items).Find("[Email1DisplayName]='" + name.Replace("'", "''") + "'");
                if (contact == null)
                {
                    result = result + name + ";";
                }
                else
                {
                    string previous = result;
                    result = previous + ((_ContactItem) contact).Email1DisplayName + "<" + ((_ContactItem) contact).Email1Address + ">;";
                }
            }
            return result;
        }

        internal static void ForwardMail(MailItem source, string htmlBody)
        {
            MailItem mail = (MailItem) ((_Application) Globals.ThisAddIn.Application).CreateItem(OlItemType.olMailItem);
            ((_MailItem) mail).To = ResolveRecipients(((_MailItem) source).To);
            ((_MailItem) mail).CC = ResolveRecipients(((_MailItem) source).CC);
            ((_MailItem) mail).BCC = ResolveRecipients(((_MailItem) source).BCC);
            ((_MailItem) mail).Subject = ((_MailItem) source).Subject;
            ((_MailItem) mail).ReadReceiptRequested = ((_MailItem) source).ReadReceiptRequested;
            ((_MailItem) mail).HTMLBody = EmbedImages(htmlBody);
            ((_MailItem) mail).Send();
        }

        private static string GetImageType(string path)
        {
            string input = "x-icon";
            System.Text.RegularExpressions.Match extensionMatch = System.Text.RegularExpressions.Regex.Match(path, "\\..*?", System.Text.RegularExpressions.RegexOptions.RightToLeft);
            if (extensionMatch.Success)
            {
                input = extensionMatch.ToString().Replace(".", "");
                string index = input.ToLower();
                if (index != null)
                {
                    switch (index)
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
                }
                return "x-icon";
            }
            return input;
        }

        private static string EmbedImages(string html)
        {
            string pattern1 = "<img[\\s\\S]*?src=[\"\']([a-zA-Z]:|\\\\)(.+?)[\"\'][\\s\\S]*?>";
            System.Text.RegularExpressions.MatchCollection imageMatches = System.Text.RegularExpressions.Regex.Matches(html, pattern1, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (System.Text.RegularExpressions.Match imageMatch in imageMatches)
            {
                pattern1 = "src=[\"\']([a-zA-Z]:|\\\\)(.+?)[\"\']";
                string input1 = System.Text.RegularExpressions.Regex.Match(imageMatch.Value, pattern1, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
                string input2_1 = System.Text.RegularExpressions.Regex.Replace(input1, "^src=[\"\']", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string input2_2 = System.Text.RegularExpressions.Regex.Replace(input2_1, "[\"\']$", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string imageType = GetImageType(input2_2);
                System.IO.FileStream stream = System.IO.File.Open(input2_2, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.BinaryReader reader = new System.IO.BinaryReader((System.IO.Stream) stream);
                try
                {
                    long length = reader.BaseStream.Length;
                    byte[] bytes = reader.ReadBytes((int) length);
                    string base64String = System.Convert.ToBase64String(bytes);
                    html = html.Replace(input2_2, "data:image/" + imageType + ";base64," + base64String);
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
            MailItem mail = (MailItem) ((_Application) Globals.ThisAddIn.Application).CreateItem(OlItemType.olMailItem);
            if (mail == null)
                return;
            ((_MailItem) mail).Display((object) false);
        }

        internal static void OpenReplyAll(MailItem source)
        {
            MailItem reply = (MailItem) ((_Application) Globals.ThisAddIn.Application).CreateItem(OlItemType.olMailItem);
            if (reply == null)
                return;
            reply = ((_MailItem) source).ReplyAll();
            ((_MailItem) reply).HTMLBody = ((_MailItem) source).HTMLBody;
            ((_MailItem) reply).Display((object) false);
        }
    }
}
