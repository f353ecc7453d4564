using System.Drawing;
using System.Resources;

namespace TorroTix.Properties
{
    /// <summary>
    /// Reads the strings and images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("TorroTix.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static string ButtonInsertQuestion { get { return ResourceManager.GetString("ButtonInsertQuestion"); } }
        internal static string ButtonSendHtmlEmail { get { return ResourceManager.GetString("ButtonSendHtmlEmail"); } }
        internal static string ButtonUpdateToEditor { get { return ResourceManager.GetString("ButtonUpdateToEditor"); } }
        internal static string ButtonUpdateToMessage { get { return ResourceManager.GetString("ButtonUpdateToMessage"); } }
        internal static string ButtonValidateQuestion { get { return ResourceManager.GetString("ButtonValidateQuestion"); } }
        internal static string CheckboxDesignModel { get { return ResourceManager.GetString("CheckboxDesignModel"); } }
        internal static string FormRegionHtmlMessageTitle { get { return ResourceManager.GetString("FormRegionHtmlMessageTitle"); } }
        internal static string From { get { return ResourceManager.GetString("From"); } }
        internal static string RadioboxAnswerOptionCount { get { return ResourceManager.GetString("RadioboxAnswerOptionCount"); } }
        internal static string RadioboxQuestionType { get { return ResourceManager.GetString("RadioboxQuestionType"); } }
        internal static string Report { get { return ResourceManager.GetString("Report"); } }
        internal static string ReportAuditAnswer { get { return ResourceManager.GetString("ReportAuditAnswer"); } }
        internal static string ReportAuditAnsweredBy { get { return ResourceManager.GetString("ReportAuditAnsweredBy"); } }
        internal static string ReportAuditAnsweredDateTime { get { return ResourceManager.GetString("ReportAuditAnsweredDateTime"); } }
        internal static string ReportAuditOption { get { return ResourceManager.GetString("ReportAuditOption"); } }
        internal static string ReportAuditQuestion { get { return ResourceManager.GetString("ReportAuditQuestion"); } }
        internal static string Request { get { return ResourceManager.GetString("Request"); } }
        internal static string TextboxQuestion { get { return ResourceManager.GetString("TextboxQuestion"); } }
        internal static string To { get { return ResourceManager.GetString("To"); } }

        internal static Bitmap check_box { get { return (Bitmap)ResourceManager.GetObject("check_box"); } }
        internal static Bitmap delete { get { return (Bitmap)ResourceManager.GetObject("delete"); } }
        internal static Bitmap PayPal1 { get { return (Bitmap)ResourceManager.GetObject("PayPal1"); } }
        internal static Bitmap PayPal2 { get { return (Bitmap)ResourceManager.GetObject("PayPal2"); } }
        internal static Bitmap text_box { get { return (Bitmap)ResourceManager.GetObject("text_box"); } }
        internal static Bitmap ToEditor { get { return (Bitmap)ResourceManager.GetObject("ToEditor"); } }
        internal static Bitmap ToMessagebox { get { return (Bitmap)ResourceManager.GetObject("ToMessagebox"); } }
    }
}
