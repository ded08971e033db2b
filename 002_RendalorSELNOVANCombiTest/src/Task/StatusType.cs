namespace Rendalor.SELNOVAN.CombiTest.Task
{
    public enum StatusType
    {
        Undefined,
        Unknown = Undefined,
        NotSupported = Undefined,
        NotStarted,
        NotYetRun = NotStarted,
        NotRunning = NotStarted,
        Started,
        Running,
        Playing = Running,
        Paused,
        Stopped,
        Complete,
        Completed = Complete,
        Aborted,
        Error,
        Failed,
        Advanced,
        Breakpoint,
        Warning
    }

    /// <summary>
    /// A struct which contains progress%, status and the task message.
    /// </summary>
    public struct InfoBlock
    {
        private readonly StatusType status;
        private readonly int progress;
        private readonly string message;

        public InfoBlock(StatusType status, int progress, string message)
        {
            this.status = status;
            this.progress = progress;
            this.message = message;
        }

        public StatusType Status
        {
            get { return status; }
        }

        public int Progress
        {
            get { return progress; }
        }

        public string Message
        {
            get { return message; }
        }
    }

    /// <summary>
    /// A task of the plan, as named by the progress bar's alias.
    /// </summary>
    public class Task
    {
    }
}
