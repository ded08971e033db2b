namespace AUXControlPlugIn.WaitForSRQTask
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class WaitForSRQTaskForm
    {
        private IContainer components;
        private Label timeOutLabel;
        private NumericUpDown timeOutUpDown;
        private Label noTimeOutLabel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.timeOutLabel = new Label();
            this.timeOutUpDown = new NumericUpDown();
            this.noTimeOutLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            ((ISupportInitialize)this.timeOutUpDown).BeginInit();
            this.SuspendLayout();

            // timeOutLabel
            this.timeOutLabel.AutoSize = true;
            this.timeOutLabel.Location = new Point(12, 15);
            this.timeOutLabel.Name = "timeOutLabel";
            this.timeOutLabel.TabIndex = 0;
            this.timeOutLabel.Text = "Timeout (ms):";

            // timeOutUpDown
            this.timeOutUpDown.Increment = new decimal(100);
            this.timeOutUpDown.Location = new Point(95, 12);
            this.timeOutUpDown.Maximum = new decimal(int.MaxValue);
            this.timeOutUpDown.Name = "timeOutUpDown";
            this.timeOutUpDown.Size = new Size(100, 21);
            this.timeOutUpDown.TabIndex = 1;
            this.timeOutUpDown.ThousandsSeparator = true;

            // noTimeOutLabel
            this.noTimeOutLabel.AutoSize = true;
            this.noTimeOutLabel.Location = new Point(201, 15);
            this.noTimeOutLabel.Name = "noTimeOutLabel";
            this.noTimeOutLabel.TabIndex = 2;
            this.noTimeOutLabel.Text = "(0 = no timeout)";

            // okButton
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(141, 48);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;

            // cancelButton
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(222, 48);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            // WaitForSRQTaskForm
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(309, 83);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.noTimeOutLabel);
            this.Controls.Add(this.timeOutUpDown);
            this.Controls.Add(this.timeOutLabel);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitForSRQTaskForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Wait for Service Request";
            ((ISupportInitialize)this.timeOutUpDown).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
