namespace AUXControlPlugIn.ReceiveTask
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ReceiveTaskForm
    {
        private IContainer components;
        private Label nameLabel;
        private TextBox nameTextBox;
        private CheckBox displayCheckBox;
        private CheckBox byteArrayCheckBox;
        private Label bufferSizeLabel;
        private NumericUpDown bufferSizeUpDown;
        private GroupBox reportGroupBox;
        private CheckBox saveToReportCheckBox;
        private CheckBox formatCheckBox;
        private Label formatProviderLabel;
        private ComboBox formatProviderComboBox;
        private TextBox formatCommentTextBox;
        private Label formatLabel;
        private TextBox formatTextBox;
        private Label exampleLabel;
        private TextBox exampleTextBox;
        private Button previewButton;
        private GroupBox verifyGroupBox;
        private CheckBox verifyCheckBox;
        private CheckBox abortCheckBox;
        private Label verifyProviderLabel;
        private ComboBox verifyProviderComboBox;
        private TextBox verifyCommentTextBox;
        private Label verifyExpressionLabel;
        private TextBox verifyExpressionTextBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.displayCheckBox = new CheckBox();
            this.byteArrayCheckBox = new CheckBox();
            this.bufferSizeLabel = new Label();
            this.bufferSizeUpDown = new NumericUpDown();
            this.reportGroupBox = new GroupBox();
            this.saveToReportCheckBox = new CheckBox();
            this.formatCheckBox = new CheckBox();
            this.formatProviderLabel = new Label();
            this.formatProviderComboBox = new ComboBox();
            this.formatCommentTextBox = new TextBox();
            this.formatLabel = new Label();
            this.formatTextBox = new TextBox();
            this.exampleLabel = new Label();
            this.exampleTextBox = new TextBox();
            this.previewButton = new Button();
            this.verifyGroupBox = new GroupBox();
            this.verifyCheckBox = new CheckBox();
            this.abortCheckBox = new CheckBox();
            this.verifyProviderLabel = new Label();
            this.verifyProviderComboBox = new ComboBox();
            this.verifyCommentTextBox = new TextBox();
            this.verifyExpressionLabel = new Label();
            this.verifyExpressionTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((ISupportInitialize)this.bufferSizeUpDown).BeginInit();
            this.reportGroupBox.SuspendLayout();
            this.verifyGroupBox.SuspendLayout();
            this.SuspendLayout();

            // nameLabel, nameTextBox
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "Name:";
            this.nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.nameTextBox.Location = new Point(110, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new Size(358, 21);
            this.nameTextBox.TabIndex = 0;

            // displayCheckBox
            this.displayCheckBox.AutoSize = true;
            this.displayCheckBox.Location = new Point(110, 39);
            this.displayCheckBox.Name = "displayCheckBox";
            this.displayCheckBox.TabIndex = 1;
            this.displayCheckBox.Text = "Display in progress window";
            this.displayCheckBox.UseVisualStyleBackColor = true;

            // byteArrayCheckBox, bufferSizeLabel, bufferSizeUpDown
            this.byteArrayCheckBox.AutoSize = true;
            this.byteArrayCheckBox.Location = new Point(110, 63);
            this.byteArrayCheckBox.Name = "byteArrayCheckBox";
            this.byteArrayCheckBox.TabIndex = 2;
            this.byteArrayCheckBox.Text = "Read as byte array";
            this.byteArrayCheckBox.UseVisualStyleBackColor = true;
            this.byteArrayCheckBox.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
            this.bufferSizeLabel.AutoSize = true;
            this.bufferSizeLabel.Location = new Point(260, 64);
            this.bufferSizeLabel.Name = "bufferSizeLabel";
            this.bufferSizeLabel.Text = "Buffer size (bytes):";
            this.bufferSizeUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bufferSizeUpDown.Location = new Point(368, 62);
            this.bufferSizeUpDown.Maximum = new decimal(int.MaxValue);
            this.bufferSizeUpDown.Minimum = new decimal(1);
            this.bufferSizeUpDown.Name = "bufferSizeUpDown";
            this.bufferSizeUpDown.Size = new Size(100, 21);
            this.bufferSizeUpDown.TabIndex = 3;

            // reportGroupBox
            this.reportGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.reportGroupBox.Controls.Add(this.saveToReportCheckBox);
            this.reportGroupBox.Controls.Add(this.formatCheckBox);
            this.reportGroupBox.Controls.Add(this.formatProviderLabel);
            this.reportGroupBox.Controls.Add(this.formatProviderComboBox);
            this.reportGroupBox.Controls.Add(this.formatCommentTextBox);
            this.reportGroupBox.Controls.Add(this.formatLabel);
            this.reportGroupBox.Controls.Add(this.formatTextBox);
            this.reportGroupBox.Controls.Add(this.exampleLabel);
            this.reportGroupBox.Controls.Add(this.exampleTextBox);
            this.reportGroupBox.Controls.Add(this.previewButton);
            this.reportGroupBox.Location = new Point(12, 90);
            this.reportGroupBox.Name = "reportGroupBox";
            this.reportGroupBox.Size = new Size(456, 232);
            this.reportGroupBox.TabIndex = 4;
            this.reportGroupBox.TabStop = false;
            this.reportGroupBox.Text = "Report";

            // saveToReportCheckBox, formatCheckBox
            this.saveToReportCheckBox.AutoSize = true;
            this.saveToReportCheckBox.Location = new Point(98, 20);
            this.saveToReportCheckBox.Name = "saveToReportCheckBox";
            this.saveToReportCheckBox.TabIndex = 0;
            this.saveToReportCheckBox.Text = "Save to report";
            this.saveToReportCheckBox.UseVisualStyleBackColor = true;
            this.saveToReportCheckBox.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
            this.formatCheckBox.AutoSize = true;
            this.formatCheckBox.Location = new Point(220, 20);
            this.formatCheckBox.Name = "formatCheckBox";
            this.formatCheckBox.TabIndex = 1;
            this.formatCheckBox.Text = "Format data in report";
            this.formatCheckBox.UseVisualStyleBackColor = true;
            this.formatCheckBox.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);

            // formatProviderLabel, formatProviderComboBox, formatCommentTextBox
            this.formatProviderLabel.AutoSize = true;
            this.formatProviderLabel.Location = new Point(6, 47);
            this.formatProviderLabel.Name = "formatProviderLabel";
            this.formatProviderLabel.Text = "Formatter:";
            this.formatProviderComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.formatProviderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.formatProviderComboBox.FormattingEnabled = true;
            this.formatProviderComboBox.Location = new Point(98, 44);
            this.formatProviderComboBox.Name = "formatProviderComboBox";
            this.formatProviderComboBox.Size = new Size(352, 21);
            this.formatProviderComboBox.TabIndex = 2;
            this.formatProviderComboBox.SelectedIndexChanged += new EventHandler(this.formatProviderComboBox_SelectedIndexChanged);
            this.formatCommentTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.formatCommentTextBox.Location = new Point(98, 71);
            this.formatCommentTextBox.Multiline = true;
            this.formatCommentTextBox.Name = "formatCommentTextBox";
            this.formatCommentTextBox.ReadOnly = true;
            this.formatCommentTextBox.ScrollBars = ScrollBars.Vertical;
            this.formatCommentTextBox.Size = new Size(352, 60);
            this.formatCommentTextBox.TabIndex = 3;
            this.formatCommentTextBox.TabStop = false;

            // formatLabel, formatTextBox
            this.formatLabel.AutoSize = true;
            this.formatLabel.Location = new Point(6, 140);
            this.formatLabel.Name = "formatLabel";
            this.formatLabel.Text = "Format:";
            this.formatTextBox.AcceptsReturn = true;
            this.formatTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.formatTextBox.Location = new Point(98, 137);
            this.formatTextBox.Multiline = true;
            this.formatTextBox.Name = "formatTextBox";
            this.formatTextBox.ScrollBars = ScrollBars.Both;
            this.formatTextBox.Size = new Size(352, 60);
            this.formatTextBox.TabIndex = 4;
            this.formatTextBox.WordWrap = false;

            // exampleLabel, exampleTextBox, previewButton
            this.exampleLabel.AutoSize = true;
            this.exampleLabel.Location = new Point(6, 206);
            this.exampleLabel.Name = "exampleLabel";
            this.exampleLabel.Text = "Example data:";
            this.exampleTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.exampleTextBox.Location = new Point(98, 203);
            this.exampleTextBox.Name = "exampleTextBox";
            this.exampleTextBox.Size = new Size(271, 21);
            this.exampleTextBox.TabIndex = 5;
            this.previewButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.previewButton.Location = new Point(375, 202);
            this.previewButton.Name = "previewButton";
            this.previewButton.Size = new Size(75, 23);
            this.previewButton.TabIndex = 6;
            this.previewButton.Text = "Preview...";
            this.previewButton.UseVisualStyleBackColor = true;
            this.previewButton.Click += new EventHandler(this.previewButton_Click);

            // verifyGroupBox
            this.verifyGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.verifyGroupBox.Controls.Add(this.verifyCheckBox);
            this.verifyGroupBox.Controls.Add(this.abortCheckBox);
            this.verifyGroupBox.Controls.Add(this.verifyProviderLabel);
            this.verifyGroupBox.Controls.Add(this.verifyProviderComboBox);
            this.verifyGroupBox.Controls.Add(this.verifyCommentTextBox);
            this.verifyGroupBox.Controls.Add(this.verifyExpressionLabel);
            this.verifyGroupBox.Controls.Add(this.verifyExpressionTextBox);
            this.verifyGroupBox.Location = new Point(12, 328);
            this.verifyGroupBox.Name = "verifyGroupBox";
            this.verifyGroupBox.Size = new Size(456, 203);
            this.verifyGroupBox.TabIndex = 5;
            this.verifyGroupBox.TabStop = false;
            this.verifyGroupBox.Text = "Verification";

            // verifyCheckBox, abortCheckBox
            this.verifyCheckBox.AutoSize = true;
            this.verifyCheckBox.Location = new Point(98, 20);
            this.verifyCheckBox.Name = "verifyCheckBox";
            this.verifyCheckBox.TabIndex = 0;
            this.verifyCheckBox.Text = "Verify received data";
            this.verifyCheckBox.UseVisualStyleBackColor = true;
            this.verifyCheckBox.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
            this.abortCheckBox.AutoSize = true;
            this.abortCheckBox.Location = new Point(240, 20);
            this.abortCheckBox.Name = "abortCheckBox";
            this.abortCheckBox.TabIndex = 1;
            this.abortCheckBox.Text = "Abort test plan if verification fails";
            this.abortCheckBox.UseVisualStyleBackColor = true;

            // verifyProviderLabel, verifyProviderComboBox, verifyCommentTextBox
            this.verifyProviderLabel.AutoSize = true;
            this.verifyProviderLabel.Location = new Point(6, 47);
            this.verifyProviderLabel.Name = "verifyProviderLabel";
            this.verifyProviderLabel.Text = "Verifier:";
            this.verifyProviderComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.verifyProviderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.verifyProviderComboBox.FormattingEnabled = true;
            this.verifyProviderComboBox.Location = new Point(98, 44);
            this.verifyProviderComboBox.Name = "verifyProviderComboBox";
            this.verifyProviderComboBox.Size = new Size(352, 21);
            this.verifyProviderComboBox.TabIndex = 2;
            this.verifyProviderComboBox.SelectedIndexChanged += new EventHandler(this.verifyProviderComboBox_SelectedIndexChanged);
            this.verifyCommentTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.verifyCommentTextBox.Location = new Point(98, 71);
            this.verifyCommentTextBox.Multiline = true;
            this.verifyCommentTextBox.Name = "verifyCommentTextBox";
            this.verifyCommentTextBox.ReadOnly = true;
            this.verifyCommentTextBox.ScrollBars = ScrollBars.Vertical;
            this.verifyCommentTextBox.Size = new Size(352, 60);
            this.verifyCommentTextBox.TabIndex = 3;
            this.verifyCommentTextBox.TabStop = false;

            // verifyExpressionLabel, verifyExpressionTextBox
            this.verifyExpressionLabel.AutoSize = true;
            this.verifyExpressionLabel.Location = new Point(6, 140);
            this.verifyExpressionLabel.Name = "verifyExpressionLabel";
            this.verifyExpressionLabel.Text = "Expression:";
            this.verifyExpressionTextBox.AcceptsReturn = true;
            this.verifyExpressionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.verifyExpressionTextBox.Location = new Point(98, 137);
            this.verifyExpressionTextBox.Multiline = true;
            this.verifyExpressionTextBox.Name = "verifyExpressionTextBox";
            this.verifyExpressionTextBox.ScrollBars = ScrollBars.Both;
            this.verifyExpressionTextBox.Size = new Size(352, 60);
            this.verifyExpressionTextBox.TabIndex = 4;
            this.verifyExpressionTextBox.WordWrap = false;

            // okButton
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(312, 541);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);

            // cancelButton
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(393, 541);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            // ReceiveTaskForm
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 576);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.verifyGroupBox);
            this.Controls.Add(this.reportGroupBox);
            this.Controls.Add(this.bufferSizeUpDown);
            this.Controls.Add(this.bufferSizeLabel);
            this.Controls.Add(this.byteArrayCheckBox);
            this.Controls.Add(this.displayCheckBox);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.nameLabel);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(496, 614);
            this.Name = "ReceiveTaskForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Receive";
            ((ISupportInitialize)this.bufferSizeUpDown).EndInit();
            this.reportGroupBox.ResumeLayout(false);
            this.reportGroupBox.PerformLayout();
            this.verifyGroupBox.ResumeLayout(false);
            this.verifyGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
