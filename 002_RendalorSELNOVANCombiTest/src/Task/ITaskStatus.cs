/*
 * Gives a task a status that can be read and set.
 */
namespace Rendalor.SELNOVAN.CombiTest.Task
{
    public interface ITaskStatus
    {
        StatusType Status { get; set; }
    }
}
