using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using TorroTix;
using Xunit;

// The add-in is one per process (Globals.ThisAddIn) and its settings live in the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the add-in as the host does, on a new database file named in its registry setting.
    /// </summary>
    public class AddInFixture : IDisposable
    {
        public string FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".accdb");
        public Application Outlook = new Application();
        public ThisAddIn AddIn;

        public AddInFixture(params Func<Application, MailItem>[] inbox)
        {
            Outlook.AddIns.Add(typeof(ThisAddIn).Assembly);
            Outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items.AddRange(inbox.Select(mail => mail(Outlook)));
            Registry.CurrentUser.CreateSubKey("TorroTix").SetValue("DataBaseFileName", FileName);
            AddIn = new ThisAddIn(Outlook);
            AddIn.ThisAddIn_Startup(AddIn, EventArgs.Empty);
        }

        public void Dispose()
        {
            foreach (var window in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                window.Close();
            }
            Registry.CurrentUser.CreateSubKey("TorroTix").DeleteValue("DataBaseFileName", false);
            AddIn.dataAccess.CloseConnection();
            File.Delete(FileName);
        }
    }
}
