/*
 * Shows the boolean header options of a ReportExportPropertiesConfiguration as a check-box list
 * and writes the user's ticks back into it. Reflection picks each public bool property marked with
 * ReportExportPropertiesAttribute. PopulateTreeViewControl turns these properties into nodes
 * ordered by PropertyOrder, labelled by DisplayName and tagged with the attribute.
 * ReadTreeViewControl later matches the nodes back to the properties by DisplayName. Supplying a
 * configuration through the constructor or the Settings setter rebuilds the list, and the
 * configured flag records whether any node was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;
using Rendalor.SELNOVAN.CombiTest.ReportExport;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    public class ReportExportSettings : UserControl, IExportSettings
    {
        /// <summary>
        /// True only when the last rebuild produced at least one node; the UserControl property
        /// returns null otherwise.
        /// </summary>
        private bool configured;
        private ReportExportPropertiesConfiguration reportExportPropertiesConfiguration;
        private System.ComponentModel.IContainer components;
        private TreeView treeViewReportProperties;
        private Panel ReportExportSettingsPanel;

        public ReportExportSettings(ReportExportPropertiesConfiguration reportExportPropertiesConfiguration)
        {
            this.InitializeComponent();

            // A null argument is replaced by a new default configuration, so the list starts from
            // that object's default values.
            if (reportExportPropertiesConfiguration == null)
            {
                this.reportExportPropertiesConfiguration = new ReportExportPropertiesConfiguration();
            }
            else
            {
                this.reportExportPropertiesConfiguration = reportExportPropertiesConfiguration;
            }

            this.PopulateTreeViewControl();
        }

        public string Title
        {
            get
            {
                return "Header";
            }
        }

        public UserControl UserControl
        {
            get
            {
                return this.configured ? this : null;
            }
        }

        /// <summary>
        /// UserData is not used: the getter returns null and assigned values are dropped.
        /// </summary>
        public object UserData
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public object Settings
        {
            get
            {
                // Reading Settings first copies the checkbox states into the configuration, so the
                // returned object always matches what the user sees; with no configuration it is
                // null.
                if (this.reportExportPropertiesConfiguration != null)
                {
                    this.ReadTreeViewControl();
                }
                return this.reportExportPropertiesConfiguration;
            }

            set
            {
                // A value of any other type becomes null, which empties the list and clears
                // configured.
                this.reportExportPropertiesConfiguration = value as ReportExportPropertiesConfiguration;
                this.PopulateTreeViewControl();
            }
        }

        private void PopulateTreeViewControl()
        {
            // The list is rebuilt from scratch and configured is reset, so a configuration with no
            // marked bool properties leaves the page empty and unconfigured.
            this.treeViewReportProperties.Nodes.Clear();
            this.configured = false;

            if (this.reportExportPropertiesConfiguration != null)
            {
                // Each node's Checked state comes from the property's current value, so a property
                // that is true in the configuration starts ticked. Nodes with equal PropertyOrder
                // have no defined relative order beyond the sort.
                IEnumerable<TreeNode> treeNodes = from propertyInfo in this.reportExportPropertiesConfiguration.GetType().GetProperties()
                                                  where (propertyInfo.PropertyType == typeof(bool)) && (from x in Attribute.GetCustomAttributes(propertyInfo) where x is ReportExportPropertiesAttribute select x).Any()
                                                  let Attribute = (from x in Attribute.GetCustomAttributes(propertyInfo) where x is ReportExportPropertiesAttribute select x).SingleOrDefault() as ReportExportPropertiesAttribute
                                                  let IsChecked = (bool)propertyInfo.GetValue(this.reportExportPropertiesConfiguration, null)
                                                  orderby Attribute.PropertyOrder
                                                  select new TreeNode(Attribute.DisplayName)
                                                  {
                                                      Checked = IsChecked,
                                                      Tag = Attribute
                                                  };

                foreach (TreeNode treeNode in treeNodes)
                {
                    this.treeViewReportProperties.Nodes.Add(treeNode);
                }

                if ((this.treeViewReportProperties.Nodes != null) && (this.treeViewReportProperties.Nodes.Count > 0))
                {
                    this.treeViewReportProperties.ExpandAll();
                    this.configured = true;
                }
            }
        }

        /// <summary>
        /// Copies each node's Checked state into the property whose attribute has the same
        /// DisplayName. Properties without a matching node keep their value, and two properties
        /// that share a display name are both written from every node with that name.
        /// </summary>
        private void ReadTreeViewControl()
        {
            //Get all property info maching the ReportExportPropertiesAttribute
            var propertyInfoResults = from propertyInfo in this.reportExportPropertiesConfiguration.GetType().GetProperties()
                                      where (propertyInfo.PropertyType == typeof(bool)) && (from x in Attribute.GetCustomAttributes(propertyInfo) where x is ReportExportPropertiesAttribute select x).Any()
                                      let Attribute = (from x in Attribute.GetCustomAttributes(propertyInfo) where x is ReportExportPropertiesAttribute select x).SingleOrDefault() as ReportExportPropertiesAttribute
                                      select new { Attribute, PropertyInfo = propertyInfo };

            //Get TreeView nodes that have ReportExportPropertiesAttribute
            var treeViewNodeResults = from TreeNode treeNode in this.treeViewReportProperties.Nodes
                                      where treeNode.Tag is ReportExportPropertiesAttribute
                                      select new { Attribute = treeNode.Tag as ReportExportPropertiesAttribute, Checked = treeNode.Checked };

            var finalResults = from propertyResult in propertyInfoResults
                               join nodeResult in treeViewNodeResults
                               on propertyResult.Attribute.DisplayName
                               equals nodeResult.Attribute.DisplayName
                               select new { propertyResult.PropertyInfo, Checked = nodeResult.Checked };

            foreach (var result in finalResults)
            {
                result.PropertyInfo.SetValue(this.reportExportPropertiesConfiguration, result.Checked, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the tree view, with check boxes and without lines or plus/minus signs, inside a
        /// panel that fills the control. The tree view is anchored on all four sides, so it resizes
        /// with the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewReportProperties = new System.Windows.Forms.TreeView();
            this.ReportExportSettingsPanel = new System.Windows.Forms.Panel();
            this.ReportExportSettingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewReportProperties
            // 
            this.treeViewReportProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewReportProperties.CheckBoxes = true;
            this.treeViewReportProperties.Location = new System.Drawing.Point(25, 23);
            this.treeViewReportProperties.Name = "treeViewReportProperties";
            this.treeViewReportProperties.ShowLines = false;
            this.treeViewReportProperties.ShowNodeToolTips = true;
            this.treeViewReportProperties.ShowPlusMinus = false;
            this.treeViewReportProperties.ShowRootLines = false;
            this.treeViewReportProperties.Size = new System.Drawing.Size(375, 155);
            this.treeViewReportProperties.TabIndex = 1;
            // 
            // ReportExportSettingsPanel
            // 
            this.ReportExportSettingsPanel.Controls.Add(this.treeViewReportProperties);
            this.ReportExportSettingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReportExportSettingsPanel.Location = new System.Drawing.Point(0, 0);
            this.ReportExportSettingsPanel.Name = "ReportExportSettingsPanel";
            this.ReportExportSettingsPanel.Size = new System.Drawing.Size(425, 200);
            this.ReportExportSettingsPanel.TabIndex = 2;
            // 
            // ReportExportSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ReportExportSettingsPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ReportExportSettings";
            this.Size = new System.Drawing.Size(425, 200);
            this.ReportExportSettingsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
