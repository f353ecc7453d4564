// Stand-in for Outlook's windows: the explorer lists the inbox and shows the command bars that
// add-ins add; an inspector shows one mail with its To, CC, BCC and Subject editable and the
// add-ins' form regions below, created from their IFormRegionFactory types as VSTO creates them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;

namespace Microsoft.Office.Interop.Outlook
{
    public partial class Application
    {
        private Explorer explorer;

        /// <summary>
        /// The add-in assemblies whose form-region factories the inspectors use.
        /// </summary>
        public List<Assembly> AddIns { get; } = new List<Assembly>();
        public List<Inspector> Inspectors { get; } = new List<Inspector>();

        public Explorer ActiveExplorer()
        {
            // With no explorer yet, this stub makes one over the inbox and does not show it, where
            // Outlook returns null.
            return explorer ?? (explorer = new Explorer(Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox)));
        }

        internal void Display(MailItem item)
        {
            Inspector inspector = new Inspector(item, AddIns);
            Inspectors.Add(inspector);
            inspector.FormClosed += (sender, e) => Inspectors.Remove(inspector);
            inspector.Show();
        }

        internal void Close(MailItem item)
        {
            foreach (Inspector inspector in Inspectors.Where(i => i.CurrentItem == item).ToList())
            {
                inspector.Close();
            }
        }
    }

    public class Selection : List<object>
    {
        // Outlook's collections count from 1.
        public object this[object index]
        {
            get { return base[(int)index - 1]; }
        }
    }

    public class Explorer : Form
    {
        private ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        public CommandBars CommandBars { get; } = new CommandBars();

        internal Explorer(MAPIFolder folder)
        {
            Text = "Inbox";
            Width = 800;
            list.Columns.Add("From", 180);
            list.Columns.Add("Subject", 400);
            list.Columns.Add("Received", 160);
            foreach (MailItem mail in folder.Items.OfType<MailItem>())
            {
                list.Items.Add(new ListViewItem(new[] { mail.SenderName, mail.Subject, mail.ReceivedTime.ToString("g") }) { Tag = mail });
            }
            list.DoubleClick += (sender, e) => { foreach (MailItem mail in Selection) mail.Display(false); };
            Controls.Add(list);
            Controls.Add(CommandBars.Panel);
        }

        public Selection Selection
        {
            get
            {
                Selection selection = new Selection();
                selection.AddRange(list.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag));
                return selection;
            }
        }

        /// <summary>
        /// Selects the mail at the given row of the list, as a click on it does.
        /// </summary>
        public void Select(int index)
        {
            list.Items[index].Selected = true;
        }
    }

    public class Inspector : Form
    {
        public MailItem CurrentItem { get; private set; }
        public List<FormRegionControl> FormRegions { get; } = new List<FormRegionControl>();

        internal Inspector(MailItem item, IEnumerable<Assembly> addIns)
        {
            CurrentItem = item;
            Text = string.IsNullOrEmpty(item.Subject) ? "Untitled - Message" : item.Subject;
            Width = 900;
            Height = 700;
            TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            AddField(fields, "To", () => item.To, v => item.To = v);
            AddField(fields, "Cc", () => item.CC, v => item.CC = v);
            AddField(fields, "Bcc", () => item.BCC, v => item.BCC = v);
            AddField(fields, "Subject", () => item.Subject, v => item.Subject = v);
            var factories = addIns.SelectMany(a => a.GetTypes())
                .Where(t => typeof(IFormRegionFactory).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetCustomAttributes<FormRegionMessageClassAttribute>().Any(c => c.MessageClass == item.MessageClass))
                .Select(t => (IFormRegionFactory)Activator.CreateInstance(t, true));
            foreach (IFormRegionFactory factory in factories)
            {
                // Factories are always asked in compose mode, even for received mail that Outlook
                // would open in read mode.
                if (factory.IsDisplayedForItem(item, OlFormRegionMode.olFormRegionCompose, OlFormRegionSize.olFormRegionTypeAdjoining))
                {
                    FormRegionControl region = (FormRegionControl)factory.CreateFormRegion(new FormRegion { Item = item });
                    region.OutlookItem = item;
                    region.Dock = DockStyle.Fill;
                    FormRegions.Add(region);
                    Controls.Add(region);
                    region.OnFormRegionShowing();
                }
            }
            Controls.Add(fields);
            FormClosed += (sender, e) => FormRegions.ForEach(r => r.OnFormRegionClosed());
        }

        private static void AddField(TableLayoutPanel fields, string label, Func<string> get, Action<string> set)
        {
            TextBox box = new TextBox { Text = get(), Width = 700 };
            box.TextChanged += (sender, e) => set(box.Text);
            fields.Controls.Add(new Label { Text = label, AutoSize = true });
            fields.Controls.Add(box);
        }
    }
}
