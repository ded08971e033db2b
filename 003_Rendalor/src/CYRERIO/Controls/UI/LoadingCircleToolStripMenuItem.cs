#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;

#endregion

namespace CYRERIO.Controls.UI
{
    /// <summary>
    /// Represents a hostable Windows <see cref="ToolStripMenuItem"/> control.
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public class LoadingCircleToolStripMenuItem : ToolStripControlHost
    {
        /// <summary>
        /// The <see cref="LoadingCircle"/> that is hosted in the <see cref="LoadingCircleToolStripMenuItem"/>
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LoadingCircle LoadingCircleControl
        {
            get
            {
                // Returns null if the hosted control is ever replaced by something that is not a
                // LoadingCircle, so callers that dereference it assume the control set in the
                // constructor.
                return Control as LoadingCircle;
            }
        }

        /// <summary>
        /// Create a new instance of the <see cref="LoadingCircleToolStripMenuItem"/> class.
        /// </summary>
        public LoadingCircleToolStripMenuItem()
            : base(new LoadingCircle())
        {
        }


        /// <summary>
        /// Sizes the item from the hosted LoadingCircle so the tool strip lays it out at the
        /// circle's own preferred size.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return LoadingCircleControl.GetPreferredSize(constrainingSize);
        }

        /// <summary>
        /// Adds no handlers of its own; kept as the place to wire LoadingCircle events to the item.
        /// </summary>
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
        }
    }
}
