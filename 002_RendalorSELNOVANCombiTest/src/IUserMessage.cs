/*
 * A message for the user, made of a title and body text.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IUserMessage
    {
        string Title { get; }
        string Message { get; }
    }
}
