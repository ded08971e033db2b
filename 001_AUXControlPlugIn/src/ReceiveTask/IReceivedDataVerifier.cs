/*
 * Extension contract that checks received bytes against a text expression.
 */
namespace AUXControlPlugIn.ReceiveTask
{
    public interface IReceivedDataVerifier
    {
        string Comment { get; }

        bool Verify(byte[] value, string expression);
    }
}
