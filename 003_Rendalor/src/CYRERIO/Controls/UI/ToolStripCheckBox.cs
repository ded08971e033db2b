#region Using Directives

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

#endregion

namespace CYRERIO.Controls.UI
{
    /// <summary>
    /// Represents a hostable Windows <see cref="CheckBox"/> control.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public class ToolStripCheckBox : ToolStripControlHost
    {
        private CheckBox checkBox;

        #region Constructor
        /// <summary>
        /// Create a new instance of the <see cref="ToolStripCheckBox"/> class.
        /// </summary>
        public ToolStripCheckBox()
            :base(CreateControlInstance())
		{

            // Transparent background lets the hosting tool strip show through behind the check
            // box.
            this.BackColor = System.Drawing.Color.Transparent;
            // Cached so the properties below avoid repeating the cast; it is null if the hosted
            // control is not a CheckBox.
            checkBox = this.Control as CheckBox;
		}

        #endregion

        #region Properties
        /// <summary>
        /// Determines whether the <see cref="CheckBox"/> is checked.
        /// </summary>
        public bool Checked
        {
            // Forwards to the hosted check box, so setting it raises the check box's own change
            // events.
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="CheckBox"/> is checked. 
        /// <see cref="CheckState"/> is one of the <see cref="CheckState"/> values.
        /// </summary>
        public CheckState CheckState
        {
            // CheckState allows the indeterminate value that Checked cannot express.
            get { return checkBox.CheckState; }
            set { checkBox.CheckState = value; }
        }

        /// <summary>
        /// Gets or sets the text of the control with the default value of empty string ("").
        /// </summary>
        public override string Text
        {
            // Overridden without changing behaviour; the host passes Text through to the check
            // box.
            get { return base.Text; }
            set { base.Text = value; }
        }
        #endregion

        /// <summary>
        /// Subscribe to control events.
        /// </summary>
        /// <param name="control">The owner of the events.</param>
        protected override void OnSubscribeControlEvents(Control control)
        {
            // No check box events are forwarded as item events; only the base subscriptions apply.
            base.OnSubscribeControlEvents(control);
        }

        /// <summary>
        /// Mirrors OnSubscribeControlEvents and must stay paired with it if handlers are added.
        /// </summary>
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
        }

        #region Helper methods
        /// <summary>
        /// Create a new instances of the underlying control (i.e., a new <see cref="CheckBox"/>).
        /// </summary>
        /// <returns>New instances of <see cref="CheckBox"/></returns>
        private static Control CreateControlInstance()
        {
            // Static because it runs inside the base constructor call, before this instance
            // exists; the text is aligned left of centre next to the box.
            return (new CheckBox
            {
                TextAlign = ContentAlignment.MiddleLeft
            });
        }
        #endregion
    }
}
