/*
 * Gives a task a message text that can be read and set.
 */
namespace Rendalor.SELNOVAN.CombiTest.Task
{
    public interface ITaskMessage
    {
        string Message { get; set; }
    }
}
