/*
 * Tool-strip progress bar that receives task progress and applies it on the thread whose
 * SynchronizationContext was current when the bar was constructed. Setting Progress stores the
 * value and pushes it to the bar through that context. Reading Progress returns the bar's
 * displayed Value.
 */
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Task=Rendalor.SELNOVAN.CombiTest.Task.Task;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public class ToolStripTaskProgressBar : ToolStripProgressBar, Rendalor.SELNOVAN.CombiTest.Task.ITaskProgress
    {
        private int progress;
        /// <summary>
        /// Captured in the constructor, so the bar has to be created on the UI thread for updates
        /// to reach that thread.
        /// </summary>
        private SynchronizationContext userInterfaceContext;

        public ToolStripTaskProgressBar()
        {
            this.userInterfaceContext = SynchronizationContext.Current;
        }

        //Interface
        public int Progress
        {
            get { return this.Value; }
            set 
            { 
                this.progress = value;
                SetProgress();
            }
        }

        private void SetProgress()
        {
            //execute the progress bar property change on the UI thread

            this.userInterfaceContext.Send((state) =>
            {
                // When the target equals Maximum, the bar is widened by one so Value can step past
                // the target and back down. For example, with Maximum 100 and progress 100,
                // Maximum becomes 101, Value goes to 101 and then 100, and Maximum returns to 100.
                if (this.Maximum == this.progress)
                {
                    this.Maximum = this.Maximum + 1;
                    this.Value = this.progress + 1;
                    this.Value = this.progress;
                    this.Maximum = this.Maximum - 1;
                }
                else
                {
                    this.Value = this.progress;
                }
            }, null);
        }
    }
}
