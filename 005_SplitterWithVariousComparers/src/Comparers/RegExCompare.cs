/*
 * Exported part verifier that passes when the regular expression given as the expression matches
 * the text.
 */
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;

namespace SplitterWithVariousComparers.Comparers
{
    [Export(typeof(IPartVerifier))]
    class RegExCompare: IPartVerifier
    {
        public bool Verify(string inputText, string compareExpression)
        {
            Regex regex = new Regex(compareExpression);
            // IsMatch succeeds on any substring match; only anchors in the pattern force a
            // whole-part match.
            return regex.IsMatch(inputText);
        }
    }
}
