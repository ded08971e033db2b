namespace AUXControlPlugIn.SendTask
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class SendTaskForm
    {
        private IContainer components;
        private ListBox cmdListBox;
        private Button addButton;
        private Button removeButton;
        private Button moveUpButton;
        private Button moveDownButton;
        private Button okButton;

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SendTaskForm));
            this.cmdListBox = new ListBox();
            this.addButton = new Button();
            this.removeButton = new Button();
            this.moveUpButton = new Button();
            this.moveDownButton = new Button();
            this.okButton = new Button();
            this.SuspendLayout();

            // cmdListBox
            this.cmdListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cmdListBox.FormattingEnabled = true;
            this.cmdListBox.Location = new Point(12, 12);
            this.cmdListBox.Name = "cmdListBox";
            this.cmdListBox.Size = new Size(285, 199);
            this.cmdListBox.TabIndex = 0;
            this.cmdListBox.DoubleClick += new EventHandler(this.cmdListBox_DoubleClick);

            // addButton
            this.addButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.addButton.Location = new Point(303, 12);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);

            // removeButton
            this.removeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.removeButton.Location = new Point(303, 41);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new Size(75, 23);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new EventHandler(this.removeButton_Click);

            // moveUpButton
            this.moveUpButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.moveUpButton.Location = new Point(303, 70);
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new Size(75, 23);
            this.moveUpButton.TabIndex = 3;
            this.moveUpButton.Text = "Move up";
            this.moveUpButton.UseVisualStyleBackColor = true;
            this.moveUpButton.Click += new EventHandler(this.moveUpButton_Click);

            // moveDownButton
            this.moveDownButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.moveDownButton.Location = new Point(303, 99);
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new Size(75, 23);
            this.moveDownButton.TabIndex = 4;
            this.moveDownButton.Text = "Move down";
            this.moveDownButton.UseVisualStyleBackColor = true;
            this.moveDownButton.Click += new EventHandler(this.moveDownButton_Click);

            // okButton
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(303, 188);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);

            // SendTaskForm
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(391, 228);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.moveDownButton);
            this.Controls.Add(this.moveUpButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.cmdListBox);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendTaskForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Send";
            this.ResumeLayout(false);
        }
    }
}
