/*
 * Extension contract that renders a ReceivedDataResult as report text.
 */
namespace AUXControlPlugIn.ReceiveTask
{
    public interface IReceivedDataFormatter
    {
        string Comment { get; }

        string Format(ReceivedDataResult value);
    }
}
