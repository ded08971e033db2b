/*
 * Exported part verifier that passes when the text equals the expression under a culture-sensitive
 * comparison, not ordinal equality.
 */
using System;
using System.ComponentModel.Composition;

namespace SplitterWithVariousComparers.Comparers
{
    [Export(typeof(IPartVerifier))]
    public class StraightTextCompare: IPartVerifier
    {
        public bool Verify(string inputText, string compareExpression)
        {
            return inputText.CompareTo(compareExpression) == 0;
        }
    }
}
