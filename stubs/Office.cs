// Stand-in for Office's command bars (Microsoft.Office.Core): an add-in adds a toolbar of buttons,
// and the stand-in Outlook's explorer window shows each command bar as a tool strip.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1, msoBarRight = 2, msoBarBottom = 3 }

    public enum MsoControlType { msoControlButton = 1 }

    public enum MsoButtonStyle { msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : List<CommandBar>
    {
        internal ToolStripPanel Panel = new ToolStripPanel { Dock = DockStyle.Top };

        /// <summary>
        /// Position, MenuBar and Temporary are ignored in this stub: every bar joins the one top
        /// panel.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar { Name = (string)Name };
            Panel.Join(bar.Strip);
            base.Add(bar);
            return bar;
        }
    }

    public class CommandBar
    {
        internal ToolStrip Strip = new ToolStrip { Visible = false };
        public string Name { get; set; }
        public CommandBarControls Controls { get; private set; }

        public CommandBar()
        {
            Controls = new CommandBarControls(Strip);
        }

        public bool Visible
        {
            get { return Strip.Visible; }
            set { Strip.Visible = value; }
        }
    }

    public class CommandBarControls : List<CommandBarControl>
    {
        private ToolStrip strip;

        internal CommandBarControls(ToolStrip strip)
        {
            this.strip = strip;
        }

        /// <summary>
        /// Type and Before are ignored here, so the new control is always a button put at the end,
        /// unlike Office, which inserts before the given position.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarButton button = new CommandBarButton();
            strip.Items.Add(button.Item);
            base.Add(button);
            return button;
        }
    }

    public class CommandBarControl
    {
        internal ToolStripButton Item = new ToolStripButton();

        public string Caption
        {
            get { return Item.Text; }
            set { Item.Text = value; }
        }

        public bool Visible
        {
            get { return Item.Visible; }
            set { Item.Visible = value; }
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public MsoButtonStyle Style { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        internal CommandBarButton()
        {
            Item.Click += (sender, e) =>
            {
                bool cancel = false;
                Click?.Invoke(this, ref cancel);
            };
        }
    }
}
