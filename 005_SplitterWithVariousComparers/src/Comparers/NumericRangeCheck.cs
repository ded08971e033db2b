/*
 * Exported part verifier that parses the text as a number and passes when it lies within a minimum
 * and maximum given as a comma-separated pair.
 */
using System;
using System.ComponentModel.Composition;

namespace SplitterWithVariousComparers.Comparers
{
    [Export(typeof(IPartVerifier))]
    public class NumericRangeCheck: IPartVerifier
    {
        public bool Verify(string inputText, string compareExpression)
        {
            // compareExpression: "minVlaue, maxValue"
            string[] expressions = compareExpression.Split(new char[] { ',' });
            // double.Parse uses the current culture and throws on non-numeric text instead of
            // returning false.
            double convertedInputValue = double.Parse(inputText);
            double minValue = double.Parse(expressions[0]);
            double maxValue = double.Parse(expressions[1]);
            // Both bounds are inclusive: with "0,100", the inputs 0 and 100 pass and 100.5 fails.
            return convertedInputValue >= minValue &&
                   convertedInputValue <= maxValue;
        }
    }
}
