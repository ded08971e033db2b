using System.ComponentModel;
using System.Windows.Forms;

using Rendalor.SELNOVAN.CombiTest.Task;
using Rendalor.SELNOVAN.CombiTest.TestNode;
using Rendalor.SELNOVAN.CombiTest.TestPlan;
using Rendalor.SELNOVAN.CombiTest.UI.Properties;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest.UI
{
    public partial class TestPlanSingleViewer : UserControl, ITestPlanViewer
    {
        public const string TestPlanTitle = "Test Plan";


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressStatusStrip = new System.Windows.Forms.StatusStrip();
            this.testPlanGroupBox = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // progressStatusStrip
            // 
            this.progressStatusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.progressStatusStrip.Location = new System.Drawing.Point(3, 296);
            this.progressStatusStrip.Name = "progressStatusStrip";
            this.progressStatusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.progressStatusStrip.Size = new System.Drawing.Size(257, 22);
            this.progressStatusStrip.SizingGrip = false;
            this.progressStatusStrip.TabIndex = 1;
            this.progressStatusStrip.Text = "statusStrip1";
            // 
            // testPlanGroupBox
            // 
            this.testPlanGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.testPlanGroupBox.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.testPlanGroupBox.ForeColor = System.Drawing.Color.Blue;
            this.testPlanGroupBox.Location = new System.Drawing.Point(3, 0);
            this.testPlanGroupBox.Name = "testPlanGroupBox";
            this.testPlanGroupBox.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.testPlanGroupBox.Size = new System.Drawing.Size(257, 293);
            this.testPlanGroupBox.TabIndex = 0;
            this.testPlanGroupBox.TabStop = false;
            this.testPlanGroupBox.Text = TestPlanTitle;
            // 
            // TestPlanSingleViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressStatusStrip);
            this.Controls.Add(this.testPlanGroupBox);
            this.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TestPlanSingleViewer";
            this.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.Size = new System.Drawing.Size(263, 321);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private StatusStrip progressStatusStrip;
        private TestPlanTree testPlanTree;
        private ToolStripTaskStatus toolStripTaskStatus;
        private ToolStripTaskProgressBar toolStripTaskProgressBar;
        private ToolStripTaskMessageDisplay toolStripTaskMessageDisplay;
        private GroupBox testPlanGroupBox;
    }
}
