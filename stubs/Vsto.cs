// Stand-in for VSTO's Outlook form-region runtime (Microsoft.Office.Tools.Outlook): the types that
// a form region and its factory use. The stand-in Outlook's inspector window creates the regions.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Tools.Outlook
{
    public enum FormRegionType { Separate, Adjoining, Replacement, ReplaceAll }

    public class FormRegionManifest
    {
        public FormRegionType FormRegionType { get; set; }
        public string FormRegionName { get; set; }
    }

    public interface IFormRegion
    {
    }

    public interface IFormRegionFactory
    {
        event EventHandler<FormRegionInitializingEventArgs> FormRegionInitializing;
        FormRegionManifest Manifest { get; }
        IFormRegion CreateFormRegion(FormRegion formRegion);
        byte[] GetFormRegionStorage(object outlookItem, OlFormRegionMode formRegionMode, OlFormRegionSize formRegionSize);
        bool IsDisplayedForItem(object outlookItem, OlFormRegionMode formRegionMode, OlFormRegionSize formRegionSize);
        string Kind { get; }
    }

    public class FormRegionInitializingEventArgs : CancelEventArgs
    {
        public object OutlookItem { get; private set; }

        /// <summary>
        /// Mode and size are dropped in this stub, so the arguments have no FormRegionMode or
        /// FormRegionSize property, unlike VSTO's FormRegionInitializingEventArgs, which exposes
        /// both.
        /// </summary>
        public FormRegionInitializingEventArgs(object outlookItem, OlFormRegionMode formRegionMode, OlFormRegionSize formRegionSize, bool cancel)
            : base(cancel)
        {
            OutlookItem = outlookItem;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FormRegionMessageClassAttribute : Attribute
    {
        public const string Note = "IPM.Note";
        public string MessageClass { get; private set; }

        public FormRegionMessageClassAttribute(string messageClass)
        {
            MessageClass = messageClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FormRegionNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public FormRegionNameAttribute(string name)
        {
            Name = name;
        }
    }

    public class FormRegionControl : UserControl, IFormRegion
    {
        public FormRegionControl()
        {
        }

        public FormRegionControl(FormRegion formRegion)
        {
            OutlookItem = formRegion.Item;
        }

        public object OutlookItem { get; set; }
        public IFormRegionFactory Factory { get; set; }
        public event EventHandler FormRegionShowing;
        public event EventHandler FormRegionClosed;

        internal void OnFormRegionShowing()
        {
            FormRegionShowing?.Invoke(this, EventArgs.Empty);
        }

        internal void OnFormRegionClosed()
        {
            FormRegionClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
