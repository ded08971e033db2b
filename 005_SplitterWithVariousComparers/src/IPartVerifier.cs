/*
 * Contract for every comparer: true when the text satisfies the comparer-specific expression.
 */
namespace SplitterWithVariousComparers
{
    interface IPartVerifier
    {
        bool Verify(string inputText, string compareExpression);
    }
}
