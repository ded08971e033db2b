namespace Rendalor.SELNOVAN.CombiTest.Task
{
    public interface ITaskProgress
    {
        /// <summary>
        /// Task percentage progress, range is 0-100
        /// </summary>
        int Progress { get; set; }
    }
}
