/*
 * Event data holding one object to add to a test plan, with the Cancel flag inherited from
 * CancelEventArgs.
 */
using System.ComponentModel;

namespace Rendalor.SELNOVAN.CombiTest
{
    public class AddObjectToTestPlanEventArgs : CancelEventArgs
    {
        private object item;

        public AddObjectToTestPlanEventArgs(object item)
        {
            this.item = item;
        }

        public object Item { get { return this.item; } }
    }
}
