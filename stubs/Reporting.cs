// Stand-in for the report renderer (Microsoft.Reporting.WinForms): the ReportViewer control reads
// the embedded report's declared parameters and shows the title and the rows of its data source in
// a plain grid instead of rendering the report's layout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public class ReportParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public class ReportDataSource
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class LocalReport
    {
        private string resource;
        private Assembly assembly;
        private XDocument definition;
        internal Dictionary<string, string> Parameters = new Dictionary<string, string>();

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        /// <summary>
        /// The report's name among the resources of the assembly that sets it.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get { return resource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resource = value;
                assembly = Assembly.GetCallingAssembly();
                definition = null;
            }
        }

        internal XDocument Definition
        {
            get { return definition ?? (definition = XDocument.Load(assembly.GetManifestResourceStream(resource))); }
        }

        public void SetParameters(ReportParameter parameter)
        {
            if (!Definition.Descendants().Any(e => e.Name.LocalName == "ReportParameter" && (string)e.Attribute("Name") == parameter.Name))
            {
                throw new ArgumentException("An attempt was made to set a report parameter '" + parameter.Name + "' that is not defined in this report.");
            }
            Parameters[parameter.Name] = parameter.Value;
        }
    }

    public class ReportViewer : UserControl
    {
        private Label title = new Label { Dock = DockStyle.Top, Height = 30 };
        private DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public LocalReport LocalReport { get; } = new LocalReport();

        public ReportViewer()
        {
            Controls.Add(grid);
            Controls.Add(title);
        }

        /// <summary>
        /// The title is the parameter that the report's first parameter text box shows.
        /// </summary>
        public void RefreshReport()
        {
            Match first = Regex.Match(LocalReport.Definition.ToString(), @"=Parameters!(\w+)\.Value");
            string text;
            // Unlike the real viewer, which lays out every text box, this shows one label: the
            // first "=Parameters!Name.Value" in the definition picks its parameter, so with Title
            // set to "Q3" it reads Q3, and an unset parameter leaves it empty.
            title.Text = first.Success && LocalReport.Parameters.TryGetValue(first.Groups[1].Value, out text) ? text : "";
            // Only the first data source is shown, whatever its name; the real viewer binds each
            // data source to the report's datasets by name.
            grid.DataSource = LocalReport.DataSources.Count > 0 ? LocalReport.DataSources[0].Value : null;
        }
    }
}
