/*
 * Drives the add-in through the explorer's toolbar and checks what each command opens, that
 * validating and sending need a licence, and how ForwardMail rewrites recipients and images. Click
 * finds a toolbar button by caption and clicks it, and Received builds an incoming mail that the
 * first test hands to AddInFixture.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using TorroTix;
using Xunit;

namespace Tests
{
    public class OutlookTests
    {
        /// <summary>
        /// Single throws unless there is one ToolStripPanel and exactly one item across its strips
        /// carries the caption.
        /// </summary>
        private static void Click(Explorer explorer, string caption)
        {
            explorer.Show();
            explorer.Controls.OfType<ToolStripPanel>().Single().Controls.OfType<ToolStrip>()
                .SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text == caption).PerformClick();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static MailItem Received(Microsoft.Office.Interop.Outlook.Application outlook, string sender, string html)
        {
            MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
            mail.SenderName = sender;
            mail.To = "me@x";
            mail.CC = "eve@x";
            mail.Subject = "Lunch";
            mail.HTMLBody = html;
            return mail;
        }

        [Fact]
        public void ToolbarCommandsOpenTheirMailsWithTheRegionInTheirAuditType()
        {
            string html = Forms.Request(false, false, "");
            using (var outlook = new AddInFixture(app => Received(app, "Ann", html)))
            {
                var explorer = outlook.Outlook.ActiveExplorer();
                Click(explorer, "Reply");
                // With no mail selected, Reply opens nothing.
                Assert.Empty(outlook.Outlook.Inspectors);

                Click(explorer, "Request");
                Inspector request = outlook.Outlook.Inspectors.Single();
                Assert.Null(request.CurrentItem.Subject);
                Assert.IsType(typeof(ThisAddIn).Assembly.GetType("TorroTix.HtmlMessageRegion"), request.FormRegions.Single());
                Assert.Equal(AuditType.RequestAudit, outlook.AddIn.auditType);
                request.Close();
                Assert.Equal(AuditType.Normal, outlook.AddIn.auditType);

                // Selecting the first item, the mail from Received, gives Reply and Collect
                // something to act on.
                explorer.Select(0);
                Click(explorer, "Reply");
                Inspector reply = outlook.Outlook.Inspectors.Single();
                Assert.Equal("RE: Lunch", reply.CurrentItem.Subject);
                // The reply goes to the sender and then to the original To entries, joined by a
                // semicolon without a space; CC is copied unchanged.
                Assert.Equal("Ann;me@x", reply.CurrentItem.To);
                Assert.Equal("eve@x", reply.CurrentItem.CC);
                // The reply's region keeps the original HTML body in its private firstHtmlBody
                // field.
                Assert.Equal(html, Field<string>(reply.FormRegions.Single(), "firstHtmlBody"));
                Assert.Equal(AuditType.ReplyAudit, outlook.AddIn.auditType);
                reply.Close();

                Click(explorer, "Collect");
                Inspector collect = outlook.Outlook.Inspectors.Single();
                // Collect opens the very item the add-in holds as its current item, not a copy.
                Assert.Same(outlook.AddIn.myCurrentItem, collect.CurrentItem);
                Assert.Equal("Ann", collect.CurrentItem.SenderName);
                Assert.Equal(AuditType.AnalyzeAudit, outlook.AddIn.auditType);
            }
        }

        [Fact]
        public void WithoutALicenceKeyValidateAndSendShowTheLicenceWindow()
        {
            using (var outlook = new AddInFixture())
            {
                Click(outlook.Outlook.ActiveExplorer(), "Request");
                Inspector inspector = outlook.Outlook.Inspectors.Single();
                foreach (string button in new[] { "buttonValidateQuestion", "buttonSendHtmlMail" })
                {
                    BuyForm shown = null;
                    // PerformClick does not return while the licence window is open modally. This
                    // Windows Forms timer ticks on the same thread inside that modal loop, finds
                    // the window and closes it, which lets the click return. If no window opens,
                    // shown stays null and the assertion fails.
                    var timer = new Timer { Interval = 50 };
                    timer.Tick += (sender, e) =>
                    {
                        shown = System.Windows.Forms.Application.OpenForms.OfType<BuyForm>().FirstOrDefault();
                        shown?.Close();
                    };
                    timer.Start();
                    Field<Button>(inspector.FormRegions.Single(), button).PerformClick();
                    timer.Stop();
                    Assert.NotNull(shown);
                }
                // Neither button got past the licence check: the item is left unsaved and nothing
                // reaches Sent Mail.
                Assert.False(inspector.CurrentItem.Saved);
                Assert.Empty(outlook.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items);
            }
        }

        [Fact]
        public void ForwardMailResolvesContactsEmbedsLocalImagesAndSends()
        {
            string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            using (var outlook = new AddInFixture())
            {
                // The contact's display name holds an apostrophe, so the name lookup is exercised
                // with a quote in it.
                outlook.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Items.Add(new ContactItem { Email1DisplayName = "O'Brien", Email1Address = "ob@x" });
                var source = new MailItem { To = "O'Brien;carol@x", CC = "Dan", Subject = "Lunch", ReadReceiptRequested = true };
                string windowsPath = image.Replace('/', '\\');

                // The image is open in another program, which lets others read it.
                using (new FileStream(image, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    MailHelper.ForwardMail(source, "<p>Hi</p><img src='" + windowsPath + "'>");
                }

                MailItem sent = (MailItem)outlook.Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items.Single();
                // Each recipient is followed by a semicolon; a name found in the contacts becomes
                // name<address>, and an entry not found stays as written.
                Assert.Equal("O'Brien<ob@x>;carol@x;", sent.To);
                Assert.Equal("Dan;", sent.CC);
                Assert.Null(sent.BCC);
                Assert.Equal("Lunch", sent.Subject);
                Assert.True(sent.ReadReceiptRequested);
                // The three bytes 1, 2, 3 encode in Base64 as AQID, and the data URI carries
                // image/png for the .png file.
                Assert.Equal("<p>Hi</p><img src='data:image/png;base64,AQID'>", sent.HTMLBody);
            }
            File.Delete(image);
        }
    }
}
