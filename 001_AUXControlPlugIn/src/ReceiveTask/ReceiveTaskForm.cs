namespace AUXControlPlugIn.ReceiveTask
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    public partial class ReceiveTaskForm : Form
    {
        /// <summary>
        /// Text of the first combo entry, which stands for an empty provider name.
        /// </summary>
        private const string NoProvider = "(None)";

        private readonly Dictionary<string, IReceivedDataFormatter> formatters = Discovered<IReceivedDataFormatter>();

        private readonly Dictionary<string, IReceivedDataVerifier> verifiers = Discovered<IReceivedDataVerifier>();

        /// <summary>
        /// config must be non-null; it is only read, so a cancel leaves it unchanged.
        /// </summary>
        public ReceiveTaskForm(ReceiveConfig config)
        {
            this.InitializeComponent();
            this.DisplayConfiguration(config);
        }

        /// <summary>
        /// Each read returns a new ReceiveConfig built from the controls; its strings are never
        /// null.
        /// </summary>
        public ReceiveConfig Configuration
        {
            get
            {
                return this.ReadConfiguration();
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
        /// The extensions PlugInEntry found, keyed by their ToString(); none when it has not
        /// searched the extension folders yet.
        /// </summary>
        private static Dictionary<string, TExtension> Discovered<TExtension>()
        {
            try
            {
                return ExtensionDiscovery<TExtension>.GetInstance().Extensions;
            }
            catch (InvalidOperationException)
            {
                return new Dictionary<string, TExtension>();
            }
        }

        /// <summary>
        /// Lists "(None)" and then the names in order. A selected name that is no longer
        /// discovered is listed as well, so opening and closing the form does not lose it.
        /// </summary>
        private static void LoadProviders(ComboBox comboBox, IEnumerable<string> names, string selected)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(NoProvider);
            foreach (string name in names.OrderBy(n => n, StringComparer.CurrentCulture))
            {
                comboBox.Items.Add(name);
            }

            if (string.IsNullOrEmpty(selected))
            {
                comboBox.SelectedIndex = 0;
            }
            else
            {
                if (!comboBox.Items.Contains(selected))
                {
                    comboBox.Items.Add(selected);
                }

                comboBox.SelectedItem = selected;
            }
        }

        private static string ReadProvider(ComboBox comboBox)
        {
            return comboBox.SelectedIndex <= 0 ? string.Empty : (string)comboBox.SelectedItem;
        }

        private static string ProviderComment(string provider, string comment, string folder)
        {
            if (string.IsNullOrEmpty(provider))
            {
                return string.Empty;
            }

            return comment ?? string.Format("'{0}' was not found in the {1} folder.", provider, folder);
        }

        private void DisplayConfiguration(ReceiveConfig config)
        {
            this.nameTextBox.Text = config.Name;
            this.displayCheckBox.Checked = config.DisplayInProgressWindow;
            this.byteArrayCheckBox.Checked = config.ByteArray;
            // The buffer size is only used when reading bytes; an unset size is shown as 256.
            this.bufferSizeUpDown.Value = config.BufferSize > 0 ? config.BufferSize : 256;

            this.saveToReportCheckBox.Checked = config.SaveToReport;
            this.formatCheckBox.Checked = config.FormatDataToReport;
            LoadProviders(this.formatProviderComboBox, this.formatters.Keys, config.FormatProvider);
            this.formatTextBox.Text = config.Format;

            this.verifyCheckBox.Checked = config.VerifyReceivedData;
            this.abortCheckBox.Checked = config.AbortTestPlanVerifyFails;
            LoadProviders(this.verifyProviderComboBox, this.verifiers.Keys, config.VerifyProvider);
            this.verifyExpressionTextBox.Text = config.VerifyExpression;

            this.UpdateEnabledControls();
        }

        private ReceiveConfig ReadConfiguration()
        {
            ReceiveConfig config = new ReceiveConfig();

            config.Name = this.nameTextBox.Text;
            config.DisplayInProgressWindow = this.displayCheckBox.Checked;
            config.ByteArray = this.byteArrayCheckBox.Checked;
            config.BufferSize = (int)this.bufferSizeUpDown.Value;

            config.SaveToReport = this.saveToReportCheckBox.Checked;
            config.FormatDataToReport = this.formatCheckBox.Checked;
            // The receive step passes FormatProvider on to the report without looking at
            // FormatDataToReport, so an unformatted report is stored as an empty provider.
            config.FormatProvider = config.FormatDataToReport ? ReadProvider(this.formatProviderComboBox) : string.Empty;
            config.Format = this.formatTextBox.Text;

            config.VerifyReceivedData = this.verifyCheckBox.Checked;
            config.AbortTestPlanVerifyFails = this.abortCheckBox.Checked;
            config.VerifyProvider = ReadProvider(this.verifyProviderComboBox);
            config.VerifyExpression = this.verifyExpressionTextBox.Text;

            return config;
        }

        private void UpdateEnabledControls()
        {
            this.bufferSizeUpDown.Enabled = this.byteArrayCheckBox.Checked;

            this.formatCheckBox.Enabled = this.saveToReportCheckBox.Checked;
            bool format = this.saveToReportCheckBox.Checked && this.formatCheckBox.Checked;
            this.formatProviderComboBox.Enabled = format;
            this.formatTextBox.Enabled = format;
            this.exampleTextBox.Enabled = format;
            this.previewButton.Enabled = format;

            bool verify = this.verifyCheckBox.Checked;
            this.abortCheckBox.Enabled = verify;
            this.verifyProviderComboBox.Enabled = verify;
            this.verifyExpressionTextBox.Enabled = verify;
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateEnabledControls();
        }

        private void formatProviderComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string provider = ReadProvider(this.formatProviderComboBox);
            IReceivedDataFormatter formatter;
            this.formatters.TryGetValue(provider, out formatter);
            this.formatCommentTextBox.Text = ProviderComment(provider, formatter == null ? null : formatter.Comment, "formatters");
        }

        private void verifyProviderComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string provider = ReadProvider(this.verifyProviderComboBox);
            IReceivedDataVerifier verifier;
            this.verifiers.TryGetValue(provider, out verifier);
            this.verifyCommentTextBox.Text = ProviderComment(provider, verifier == null ? null : verifier.Comment, "verifiers");
        }

        /// <summary>
        /// Formats the example data as the report would and shows the result; a formatter error
        /// is shown instead.
        /// </summary>
        private void previewButton_Click(object sender, EventArgs e)
        {
            IReceivedDataFormatter formatter;
            if (!this.formatters.TryGetValue(ReadProvider(this.formatProviderComboBox), out formatter))
            {
                MessageBox.Show("Please select a formatter from the list.", "Preview", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string html;
            try
            {
                var result = new ReceivedDataResult(
                    this.nameTextBox.Text,
                    Encoding.ASCII.GetBytes(this.exampleTextBox.Text),
                    ReadProvider(this.formatProviderComboBox),
                    this.formatTextBox.Text);
                html = formatter.Format(result);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Preview", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (var viewer = new HTMLViewer(html))
            {
                viewer.ShowDialog(this);
            }
        }

        /// <summary>
        /// Keeps the form open while formatting or verifying is on without a discovered provider,
        /// because the step would fail at run time.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (this.saveToReportCheckBox.Checked && this.formatCheckBox.Checked
                && !this.formatters.ContainsKey(ReadProvider(this.formatProviderComboBox)))
            {
                MessageBox.Show("Please select a formatter from the list.", "Receive Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (this.verifyCheckBox.Checked
                && !this.verifiers.ContainsKey(ReadProvider(this.verifyProviderComboBox)))
            {
                MessageBox.Show("Please select a verifier from the list.", "Receive Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }
    }
}
