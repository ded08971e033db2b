namespace AUXControlPlugIn.SendTask
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class CommandForm
    {
        private IContainer components;
        private Label commandLabel;
        private TextBox commandTextBox;
        private CheckBox terminatorCheckBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.commandLabel = new Label();
            this.commandTextBox = new TextBox();
            this.terminatorCheckBox = new CheckBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            // commandLabel
            this.commandLabel.AutoSize = true;
            this.commandLabel.Location = new Point(12, 15);
            this.commandLabel.Name = "commandLabel";
            this.commandLabel.TabIndex = 0;
            this.commandLabel.Text = "Command:";

            // commandTextBox
            this.commandTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.commandTextBox.Location = new Point(80, 12);
            this.commandTextBox.Name = "commandTextBox";
            this.commandTextBox.Size = new Size(217, 21);
            this.commandTextBox.TabIndex = 1;

            // terminatorCheckBox
            this.terminatorCheckBox.AutoSize = true;
            this.terminatorCheckBox.Location = new Point(80, 39);
            this.terminatorCheckBox.Name = "terminatorCheckBox";
            this.terminatorCheckBox.TabIndex = 2;
            this.terminatorCheckBox.Text = "Append terminator (\\n)";
            this.terminatorCheckBox.UseVisualStyleBackColor = true;

            // okButton
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(141, 70);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);

            // cancelButton
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(222, 70);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            // CommandForm
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(309, 105);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.terminatorCheckBox);
            this.Controls.Add(this.commandTextBox);
            this.Controls.Add(this.commandLabel);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommandForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Command";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
