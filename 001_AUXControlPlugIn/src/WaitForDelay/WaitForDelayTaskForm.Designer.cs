namespace AUXControlPlugIn.WaitForDelay
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class WaitForDelayTaskForm
    {
        private IContainer components;
        private GroupBox delayGroupBox;
        private NumericUpDown hoursUpDown;
        private NumericUpDown minutesUpDown;
        private NumericUpDown secondsUpDown;
        private NumericUpDown millisecondsUpDown;
        private Label hoursLabel;
        private Label minutesLabel;
        private Label secondsLabel;
        private Label millisecondsLabel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.delayGroupBox = new GroupBox();
            this.hoursUpDown = new NumericUpDown();
            this.minutesUpDown = new NumericUpDown();
            this.secondsUpDown = new NumericUpDown();
            this.millisecondsUpDown = new NumericUpDown();
            this.hoursLabel = new Label();
            this.minutesLabel = new Label();
            this.secondsLabel = new Label();
            this.millisecondsLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.delayGroupBox.SuspendLayout();
            ((ISupportInitialize)this.hoursUpDown).BeginInit();
            ((ISupportInitialize)this.minutesUpDown).BeginInit();
            ((ISupportInitialize)this.secondsUpDown).BeginInit();
            ((ISupportInitialize)this.millisecondsUpDown).BeginInit();
            this.SuspendLayout();

            // delayGroupBox
            this.delayGroupBox.Controls.Add(this.hoursUpDown);
            this.delayGroupBox.Controls.Add(this.hoursLabel);
            this.delayGroupBox.Controls.Add(this.minutesUpDown);
            this.delayGroupBox.Controls.Add(this.minutesLabel);
            this.delayGroupBox.Controls.Add(this.secondsUpDown);
            this.delayGroupBox.Controls.Add(this.secondsLabel);
            this.delayGroupBox.Controls.Add(this.millisecondsUpDown);
            this.delayGroupBox.Controls.Add(this.millisecondsLabel);
            this.delayGroupBox.Location = new Point(12, 12);
            this.delayGroupBox.Name = "delayGroupBox";
            this.delayGroupBox.Size = new Size(285, 52);
            this.delayGroupBox.TabIndex = 0;
            this.delayGroupBox.TabStop = false;
            this.delayGroupBox.Text = "Delay";

            // hoursUpDown, hoursLabel
            this.hoursUpDown.Location = new Point(6, 20);
            this.hoursUpDown.Maximum = new decimal(9999);
            this.hoursUpDown.Name = "hoursUpDown";
            this.hoursUpDown.Size = new Size(45, 21);
            this.hoursUpDown.TabIndex = 0;
            this.hoursLabel.AutoSize = true;
            this.hoursLabel.Location = new Point(53, 22);
            this.hoursLabel.Name = "hoursLabel";
            this.hoursLabel.Text = "h";

            // minutesUpDown, minutesLabel
            this.minutesUpDown.Location = new Point(70, 20);
            this.minutesUpDown.Maximum = new decimal(59);
            this.minutesUpDown.Name = "minutesUpDown";
            this.minutesUpDown.Size = new Size(40, 21);
            this.minutesUpDown.TabIndex = 1;
            this.minutesLabel.AutoSize = true;
            this.minutesLabel.Location = new Point(112, 22);
            this.minutesLabel.Name = "minutesLabel";
            this.minutesLabel.Text = "m";

            // secondsUpDown, secondsLabel
            this.secondsUpDown.Location = new Point(132, 20);
            this.secondsUpDown.Maximum = new decimal(59);
            this.secondsUpDown.Name = "secondsUpDown";
            this.secondsUpDown.Size = new Size(40, 21);
            this.secondsUpDown.TabIndex = 2;
            this.secondsLabel.AutoSize = true;
            this.secondsLabel.Location = new Point(174, 22);
            this.secondsLabel.Name = "secondsLabel";
            this.secondsLabel.Text = "s";

            // millisecondsUpDown, millisecondsLabel
            this.millisecondsUpDown.Location = new Point(192, 20);
            this.millisecondsUpDown.Maximum = new decimal(999);
            this.millisecondsUpDown.Name = "millisecondsUpDown";
            this.millisecondsUpDown.Size = new Size(50, 21);
            this.millisecondsUpDown.TabIndex = 3;
            this.millisecondsLabel.AutoSize = true;
            this.millisecondsLabel.Location = new Point(244, 22);
            this.millisecondsLabel.Name = "millisecondsLabel";
            this.millisecondsLabel.Text = "ms";

            // okButton
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(141, 76);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;

            // cancelButton
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(222, 76);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;

            // WaitForDelayTaskForm
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(309, 111);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.delayGroupBox);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitForDelayTaskForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Wait for Time Delay";
            ((ISupportInitialize)this.hoursUpDown).EndInit();
            ((ISupportInitialize)this.minutesUpDown).EndInit();
            ((ISupportInitialize)this.secondsUpDown).EndInit();
            ((ISupportInitialize)this.millisecondsUpDown).EndInit();
            this.delayGroupBox.ResumeLayout(false);
            this.delayGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
