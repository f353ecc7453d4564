/*
 * Runs the add-in inside AddInFixture, a disposable host that each test builds afresh. The tests
 * check startup, licence keys, the analyze window's date filter, the audit report and the layout
 * of every window. Private form fields are reached by name through Field, so renaming one breaks
 * these tests only at run time.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataManager;
using TorroTix;
using Xunit;

namespace Tests
{
    public class AddInTests
    {
        /// <summary>
        /// GetField returns null for a missing name, which makes this throw NullReferenceException;
        /// a field of another type throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void StartOpensANewDatabaseLoadsItsTablesAndReadsTheUserId()
        {
            using (var outlook = new AddInFixture())
            {
                Assert.True(System.IO.File.Exists(outlook.FileName));
                // Table names are compared in order, so the order in which the tables load is
                // checked too.
                Assert.Equal(new[] { "Request", "Question", "AnswerOption", "Answer" }, outlook.AddIn.auditDataSet.Tables.Cast<System.Data.DataTable>().Select(t => t.TableName));
                Assert.False(string.IsNullOrEmpty(outlook.AddIn.sql_username));
                // Single needs exactly one command bar, and its five buttons must come in this
                // order.
                Assert.Equal(new[] { "Request", "Reply", "Collect", "Analyze", "Setting" }, outlook.Outlook.ActiveExplorer().CommandBars.Single().Controls.Select(c => c.Caption));
            }
        }

        [Fact]
        public void LicenceKeysAreRefusedWhenEmptyOrWrong()
        {
            Assert.False(LicenseKeyHelper.IsValidKey("user", null));
            Assert.False(LicenseKeyHelper.IsValidKey("user", ""));
            // A 64-character key that does not match the user is refused just like a null or empty
            // one.
            Assert.False(LicenseKeyHelper.IsValidKey("user", new string('x', 64)));
        }

        [Fact]
        public void AnalyzeListsTheRequestsCreatedWithinItsDateRange()
        {
            using (var outlook = new AddInFixture())
            {
                var requests = new RequestRepository(outlook.AddIn.dataAccess);
                requests.SaveRequest(outlook.AddIn.auditDataSet, new Request { Subject = "Today", CreatedDateTime = DateTime.Now });
                requests.SaveRequest(outlook.AddIn.auditDataSet, new Request { Subject = "Last month", CreatedDateTime = DateTime.Now.AddMonths(-1) });
                requests.SaveRequest(outlook.AddIn.auditDataSet, new Request { Subject = "Last year", CreatedDateTime = DateTime.Now.AddYears(-1) });

                using (var form = new AnalyzeAuditReplyForm(outlook.AddIn.auditDataSet))
                {
                    var combo = Field<ComboBox>(form, "comboBoxRequest");
                    // The constructor already fills the combo box: the two recent requests appear
                    // and the year-old one does not, and OrderBy makes the check ignore their
                    // order.
                    Assert.Equal(new[] { "Last month", "Today" }, combo.Items.Cast<Request>().Select(r => r.Subject).OrderBy(s => s));
                    // The end is a year back from a moment after the request was saved, and the
                    // start is a day before that, so only the year-old request falls inside the
                    // range.
                    form.LoadRequests(DateTime.Now.AddYears(-1).AddDays(-1), DateTime.Now.AddYears(-1));
                    Assert.Equal(new[] { "Last year" }, combo.Items.Cast<Request>().Select(r => r.Subject));

                    // The range holds under a culture that writes the day before the month.
                    var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    try
                    {
                        form.LoadRequests(DateTime.Now.AddMonths(-1).AddDays(-1), DateTime.Now);
                        Assert.Equal(new[] { "Last month", "Today" }, combo.Items.Cast<Request>().Select(r => r.Subject).OrderBy(s => s));
                    }
                    finally
                    {
                        // Put back in finally so a failed assertion cannot leave later tests on
                        // this thread under the German culture.
                        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    }
                }
            }
        }

        [Fact]
        public void ReportHasARowPerOptionWithItsActiveAnswers()
        {
            using (var outlook = new AddInFixture())
            {
                var data = outlook.AddIn.auditDataSet;
                var importer = new MailImporter(outlook.AddIn.dataAccess);
                importer.ImportMail(data, new Microsoft.Office.Interop.Outlook.MailItem { Subject = "Lunch" }, Forms.Request(true, false, ""), "Ann", DateTime.Now);
                importer.ImportFromMailItem(outlook.AddIn.dataAccess, data, new Microsoft.Office.Interop.Outlook.MailItem { SenderName = "Bob", ReceivedTime = DateTime.Now, HTMLBody = Forms.Request(true, false, "hi") });
                importer.ImportFromMailItem(outlook.AddIn.dataAccess, data, new Microsoft.Office.Interop.Outlook.MailItem { SenderName = "Eve", ReceivedTime = DateTime.Now, HTMLBody = Forms.Request(false, false, "ho") });
                // Take(1) passes only the colour question, so only the second reply's Blue answer
                // goes; its Pear and text answers stay.
                importer.ClearAnswers(outlook.AddIn.dataAccess, data, QuestionHtml.ParseQuestions(Forms.Request(false, false, "")).Take(1).ToList(), "Eve");
                // A second request with its own option must not show up in the first request's
                // report.
                importer.ImportMail(data, new Microsoft.Office.Interop.Outlook.MailItem { Subject = "Other" }, Forms.Pair("other", "Other?", Forms.Option("radio", "o", "O", false)), "Ann", DateTime.Now);
                string code = new RequestRepository(outlook.AddIn.dataAccess).FindRequests(data, "Subject", "Lunch").Single().Code;

                using (var form = new AuditReportForm())
                {
                    form.BuildAuditReport("Lunch", code);
                    var viewer = Field<Microsoft.Reporting.WinForms.ReportViewer>(form, "reportViewerAudit");
                    var rows = ((IEnumerable)viewer.LocalReport.DataSources.Single().Value).Cast<object>()
                        .Select(r => string.Join("|", new[] { "OptionContent", "AnsweredBy", "AnswerContent" }.Select(p => r.GetType().GetProperty(p).GetValue(r)))).ToList();
                    // There is one row per active answer of each option, in option order, and an
                    // empty row for an option with none. Red and Pear come from the first reply,
                    // Blue lost its only answer, Apple was never checked, Pear also has the second
                    // reply, and the text option carries each reply's comment. string.Join writes
                    // null properties as empty text.
                    Assert.Equal(new[] { "Red|Bob|", "Blue||", "Apple||", "Pear|Bob|", "Pear|Eve|", "|Bob|hi", "|Eve|ho" }, rows);
                }
            }
        }

        [Fact]
        public void EachWindowOpensWithItsControlsPlacedAndLabelled()
        {
            using (var outlook = new AddInFixture())
            {
                var windows = new Form[] { new AuditSettingForm(), new BuyForm(), new AnalyzeAuditReplyForm(outlook.AddIn.auditDataSet), new QuestionTreeForm(), new AuditReportForm() };
                var expected = new[] { "Browse...", "OK", "Report", null, null };
                for (int i = 0; i < windows.Length; i++)
                {
                    windows[i].Show();
                    Assert.False(string.IsNullOrEmpty(windows[i].Text));
                    // Gathers the window's direct controls and their direct children only, so
                    // deeper controls escape the size check.
                    var all = windows[i].Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Concat(new[] { c })).ToList();
                    Assert.True(all.All(c => c.Width > 0 && c.Height > 0));
                    // The last two windows have no caption to look for and get only the title and
                    // size checks.
                    if (expected[i] != null)
                    {
                        Assert.Contains(all, c => c.Text == expected[i] && c.Left > 0);
                    }
                    windows[i].Close();
                }
            }
        }
    }
}
