/*
 * Event argument types the execution runner raises: one carries the exception that ended a task's
 * run, the other a status block with progress and message for the node.
 */
using System;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.Execution
{
    public class ErrorEventArgs : EventArgs
    {
        private readonly Exception exception;

        public ErrorEventArgs(Exception exception)
        {
            this.exception = exception;
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }

    public class InfoEventArgs : EventArgs
    {
        /// <summary>
        /// Built by the runner from the task's progress object, or as a Failed or Error block.
        /// </summary>
        private readonly InfoBlock taskInfoBlock;

        public InfoEventArgs(InfoBlock taskInfoBlock)
        {
            this.taskInfoBlock = taskInfoBlock;
        }

        public InfoBlock TaskInfoBlock
        {
            get { return taskInfoBlock; }
        }
    }
}
