using System;
using System.Collections.Generic;
using System.ComponentModel;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

namespace Rendalor.SELNOVAN.CombiTest.ReportExport
{
    public enum ExportMethod
    {
        [Description("Save all reports in one file")]
        SaveAsHeader,
        [Description("Save each report in a separate file")]
        SeparateFiles
    }

    public enum ReportExportStatus
    {
        Complete,
        Cancelled,
        Failed
    }

    /// <summary>
    /// One format reports can be exported in.
    /// </summary>
    public abstract class ReportExporter
    {
        public abstract string FormatName { get; }

        public abstract string FormatDescription { get; }

        public abstract string DefaultFileExtension { get; }

        /// <summary>
        /// Type names with their extensions (with the leading dot).
        /// </summary>
        public abstract IEnumerable<KeyValuePair<string, string>> FileTypes { get; }

        public virtual bool CanConfigure
        {
            get { return false; }
        }

        public virtual object Configuration
        {
            get { return null; }
        }

        public virtual bool DefaultDisplayExportedReport
        {
            get { return false; }
        }

        public virtual bool CanDisplayExportedReport
        {
            get { return false; }
        }

        public virtual object ShowConfiguration(object configuration)
        {
            return configuration;
        }

        public virtual bool IsExportMethodSupported(ExportMethod method)
        {
            return true;
        }
    }

    /// <summary>
    /// What the export wizard collects: the exporters to choose from, the chosen one, where and
    /// how to write, and the export settings pages.
    /// </summary>
    public class ReportExportConfiguration
    {
        private readonly Dictionary<string, ReportExporter> exportTypes = new Dictionary<string, ReportExporter>();
        private readonly Dictionary<string, IExportSettings> exportSettings = new Dictionary<string, IExportSettings>();

        public Dictionary<string, ReportExporter> ExportTypes
        {
            get { return exportTypes; }
        }

        public Type ExportType { get; set; }

        public string ExportPath { get; set; }

        public ExportMethod ExportMethod { get; set; }

        public bool ExportShowReport { get; set; }

        public Dictionary<string, IExportSettings> ExportSettings
        {
            get { return exportSettings; }
        }

        /// <summary>
        /// Adds a settings page, or removes them all when given null.
        /// </summary>
        public void SetExportSettings(IExportSettings settings)
        {
            if (settings == null)
            {
                exportSettings.Clear();
            }
            else
            {
                exportSettings[settings.Title] = settings;
            }
        }
    }

    /// <summary>
    /// The parts of a report that an export includes; each property marked with
    /// ReportExportPropertiesAttribute is one check box of the export wizard.
    /// </summary>
    [Serializable]
    public class ReportExportPropertiesConfiguration
    {
        public ReportExportPropertiesConfiguration()
        {
            this.IncludeHeader = true;
            this.IncludeDeviceIds = true;
            this.IncludeResults = true;
        }

        [ReportExportProperties("Header (plan, date, result)", 1)]
        public bool IncludeHeader { get; set; }

        [ReportExportProperties("Device identities", 2)]
        public bool IncludeDeviceIds { get; set; }

        [ReportExportProperties("Results", 3)]
        public bool IncludeResults { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ReportExportPropertiesAttribute : Attribute
    {
        public ReportExportPropertiesAttribute(string displayName, int propertyOrder)
        {
            this.DisplayName = displayName;
            this.PropertyOrder = propertyOrder;
        }

        public string DisplayName { get; private set; }

        public int PropertyOrder { get; private set; }
    }
}
