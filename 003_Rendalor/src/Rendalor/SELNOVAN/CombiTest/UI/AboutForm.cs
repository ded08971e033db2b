using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    /// <summary>
    /// About box: the program's version and one row per loaded plug-in.
    /// </summary>
    public class AboutForm : Form, IAboutPlugInsList
    {
        private readonly ListView plugInsListView;

        public AboutForm()
        {
            Font = new Font("Tahoma", 8F);
            Text = "About CombiTest";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(584, 262);

            Label programLabel = new Label
            {
                Text = "CombiTest " + Assembly.GetExecutingAssembly().GetName().Version,
                Location = new Point(12, 12),
                AutoSize = true
            };
            plugInsListView = new ListView
            {
                Location = new Point(12, 36),
                Size = new Size(560, 184),
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            plugInsListView.Columns.Add("Plug-in", 130);
            plugInsListView.Columns.Add("Part Number", 90);
            plugInsListView.Columns.Add("Version", 60);
            plugInsListView.Columns.Add("Information", 276);
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(497, 229), Size = new Size(75, 23) };

            Controls.AddRange(new Control[] { programLabel, plugInsListView, okButton });
            AcceptButton = okButton;
            CancelButton = okButton;
        }

        public void ShowAboutDialog(ReadOnlyCollection<PlugInInfo> plugInInfoList)
        {
            plugInsListView.Items.Clear();
            foreach (PlugInInfo plugInInfo in plugInInfoList)
            {
                ListViewItem item = new ListViewItem(plugInInfo.Name);
                item.SubItems.Add(plugInInfo.PartNumber);
                item.SubItems.Add(plugInInfo.Version == null ? string.Empty : plugInInfo.Version.ToString());
                item.SubItems.Add(plugInInfo.Information);
                plugInsListView.Items.Add(item);
            }

            // The information is often longer than the dialog is wide; the list scrolls to it.
            plugInsListView.AutoResizeColumn(3, ColumnHeaderAutoResizeStyle.ColumnContent);

            ShowDialog();
        }
    }
}
