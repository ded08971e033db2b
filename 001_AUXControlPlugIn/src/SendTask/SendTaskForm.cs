/*
 * Dialog for editing the ordered command list of a send task. The constructor copies
 * config.Commands into the list box, which then serves as the working copy while the user adds,
 * edits by double-click, removes and reorders entries, each add or edit going through a
 * CommandForm dialog. Reading Configuration writes the list box contents back into the same
 * CommandList object passed in, replacing its commands, and returns it.
 */
namespace AUXControlPlugIn.SendTask
{
    using System;
    using System.Windows.Forms;

    public partial class SendTaskForm : Form
    {
        private readonly CommandList config;

        public SendTaskForm(CommandList config)
        {
            this.config = config;
            this.InitializeComponent();
            // Must follow InitializeComponent, since cmdListBox exists only after it.
            this.DisplayConfiguration();
        }

        public CommandList Configuration
        {
            get
            {
                // Each read rebuilds config.Commands from the list box, changing the object given
                // to the constructor.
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

        private void DisplayConfiguration()
        {
            this.cmdListBox.Items.Clear();
            foreach (Command command in this.config.Commands)
            {
                this.cmdListBox.Items.Add(command);
            }
        }

        private CommandList ReadConfiguration()
        {
            this.config.Commands.Clear();

            foreach (Command cmd in this.cmdListBox.Items)
            {
                this.config.Commands.Add(cmd);
            }

            return this.config;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            this.Add(null);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            var index = this.cmdListBox.SelectedIndex;

            if (index == -1)
            {
                return;
            }

            this.cmdListBox.Items.RemoveAt(index);
            // Keeps the same position selected, now the next item; removing the last item selects
            // the new last one, e.g. 3 items, remove index 2, select 1, and an emptied list gets
            // Count - 1 = -1, clearing the selection.
            if (index < this.cmdListBox.Items.Count)
            {
                this.cmdListBox.SelectedIndex = index;
            }
            else
            {
                this.cmdListBox.SelectedIndex = this.cmdListBox.Items.Count - 1;
            }
        }

        private void moveUpButton_Click(object sender, EventArgs e)
        {
            // Stops both when nothing is selected (-1) and when the top item (0) is selected.
            if (this.cmdListBox.SelectedIndex <= 0)
            {
                return;
            }

            var index = this.cmdListBox.SelectedIndex;
            var item = (Command)this.cmdListBox.Items[index];
            this.cmdListBox.Items.Remove(item);
            this.cmdListBox.Items.Insert(index - 1, item);
            this.cmdListBox.SelectedIndex = index - 1;
        }

        private void moveDownButton_Click(object sender, EventArgs e)
        {
            // Nothing selected, or the last item selected, leaves nothing to move down.
            if (this.cmdListBox.SelectedIndex == -1
                || this.cmdListBox.SelectedIndex >= this.cmdListBox.Items.Count - 1)
            {
                return;
            }

            var index = this.cmdListBox.SelectedIndex;
            var item = (Command)this.cmdListBox.Items[index];
            this.cmdListBox.Items.Remove(item);
            this.cmdListBox.Items.Insert(index + 1, item);
            this.cmdListBox.SelectedIndex = index + 1;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void cmdListBox_DoubleClick(object sender, EventArgs e)
        {
            var index = this.cmdListBox.SelectedIndex;

            if (index != -1)
            {
                this.Add((Command)this.cmdListBox.Items[index]);
            }
        }

        private void Add(Command cmd)
        {
            using var form = new CommandForm(cmd);
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Removal happens only after OK, so cancelling an edit leaves the list unchanged.
            var indexToInsertCommand = this.RemoveOldCommand(cmd);
            var command = form.Configuration;

            // Traces: editing the item at 2 gets 1 back and inserts at 2, its old spot; a new
            // command with index 0 selected inserts at 1; a new command with nothing selected gets
            // -1 and is appended.
            if ((indexToInsertCommand != -1) || (cmd != null))
            {
                this.cmdListBox.Items.Insert(indexToInsertCommand + 1, command);
            }
            else
            {
                this.cmdListBox.Items.Add(command);
            }
        }

        private int RemoveOldCommand(Command cmd)
        {
            int indexToInsertCommand;
            if (cmd != null)
            {
                // User clicked twice to edit command in the same spot
                // we need to find the position of the old command and
                // remove the old command.
                indexToInsertCommand = this.cmdListBox.Items.IndexOf(cmd) - 1;
                this.cmdListBox.Items.Remove(cmd);
            }
            else
            {
                // Otherwise, this command is new and we need to add it right after the selected index
                indexToInsertCommand = this.cmdListBox.SelectedIndex;
            }

            return indexToInsertCommand;
        }
    }
}
