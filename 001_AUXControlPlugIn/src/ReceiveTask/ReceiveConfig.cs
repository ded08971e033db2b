/*
 * Serializable settings for one receive step: its name, whether data is shown or reported,
 * formatting and verification through named providers, and whether data is read as a byte array
 * with a buffer size. The string properties start as empty strings, which GetHashCode and ToString
 * rely on.
 */
namespace AUXControlPlugIn.ReceiveTask
{
    using System;

    [Serializable]
    public class ReceiveConfig
    {
        public ReceiveConfig()
        {
            // GetHashCode calls GetHashCode on every string property, so each must stay non-null;
            // these defaults keep a new instance in that state.
            this.Name = string.Empty;
            this.FormatProvider = string.Empty;
            this.Format = string.Empty;
            this.VerifyProvider = string.Empty;
            this.VerifyExpression = string.Empty;
        }

        public string Name { get; set; }

        public bool DisplayInProgressWindow { get; set; }

        public bool SaveToReport { get; set; }

        public bool FormatDataToReport { get; set; }

        public string FormatProvider { get; set; }

        public string Format { get; set; }

        public bool VerifyReceivedData { get; set; }

        public string VerifyProvider { get; set; }

        public string VerifyExpression { get; set; }

        public bool AbortTestPlanVerifyFails { get; set; }

        public bool ByteArray { get; set; }

        public int BufferSize { get; set; }

        public override int GetHashCode()
        {
            // Plain XOR of twelve hashes, so equal terms cancel: bool.GetHashCode gives 1 for
            // true, and DisplayInProgressWindow and SaveToReport both true contribute 1 ^ 1 = 0,
            // the same as both false.
            return this.Name.GetHashCode()
                   ^ this.DisplayInProgressWindow.GetHashCode()
                   ^ this.SaveToReport.GetHashCode()
                   ^ this.FormatDataToReport.GetHashCode()
                   ^ this.FormatProvider.GetHashCode()
                   ^ this.Format.GetHashCode()
                   ^ this.VerifyReceivedData.GetHashCode()
                   ^ this.VerifyProvider.GetHashCode()
                   ^ this.VerifyExpression.GetHashCode()
                   ^ this.AbortTestPlanVerifyFails.GetHashCode()
                   ^ this.ByteArray.GetHashCode()
                   ^ this.BufferSize.GetHashCode();
        }

        public override string ToString()
        {
            // Example: Name "Temp", FormatProvider "Hex" and an empty VerifyProvider give "Temp
            // Format (Hex)"; an empty provider adds nothing.
            string str = this.Name;

            if (!string.IsNullOrEmpty(this.FormatProvider))
            {
                str += " Format (" + this.FormatProvider + ")";
            }

            if (!string.IsNullOrEmpty(this.VerifyProvider))
            {
                str += " Verify (" + this.VerifyProvider + ")";
            }

            return str;
        }
    }
}
