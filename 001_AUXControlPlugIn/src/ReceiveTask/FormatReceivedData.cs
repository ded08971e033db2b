/*
 * Turns a stored ReceivedDataResult into report text, choosing a formatter extension by the
 * result's FormatProvider name. The formatter set is taken from
 * ExtensionDiscovery<IReceivedDataFormatter>.GetInstance() when each instance is built, so
 * discovery for that type must be initialized first or construction throws
 * InvalidOperationException. Only GenerateReport, DeviceIds and ReportFormat return values;
 * DisplayResult, Result, Status and Title throw NotSupportedException.
 */
namespace AUXControlPlugIn.ReceiveTask
{
    using System;
    using System.Collections.ObjectModel;
    using System.Text;
    using Rendalor.SELNOVAN.CombiTest;
    using Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces;

    public class FormatReceivedData : IResult, IResultData
    {
        private ReceivedDataResult result;
        [NonSerialized]
        private ExtensionDiscovery<IReceivedDataFormatter> formatters = ExtensionDiscovery<IReceivedDataFormatter>.GetInstance();

        public FormatReceivedData(object value)
        {
            // Anything other than a ReceivedDataResult, null included since `as` then yields null,
            // throws ArgumentException here, so GenerateReport can use result without further
            // checks.
            this.result = CheckResultObject(value);
        }

        private ReceivedDataResult CheckResultObject(object value)
        {
            var rdResult = value as ReceivedDataResult;

            if (rdResult == null)
            {
                throw new ArgumentException("Result object is not of the correct Type.");
            }

            return rdResult;
        }

        public void DisplayResult()
        {
            throw new NotSupportedException();
        }

        public string GenerateReport(string reportFolderPath, bool failuresOnly)
        {
            // With no provider named, the raw bytes are decoded as ASCII; reportFolderPath and
            // failuresOnly are not used on any path.
            if (string.IsNullOrEmpty(result.FormatProvider))
            {
                return Encoding.ASCII.GetString(result.ReceivedData);
            }
            
            // Two separate errors: one when no formatters were found at all, another when
            // formatters exist but none is keyed by this name, the key being each formatter's
            // ToString().
            if (this.formatters.Extensions.Count > 0)
            {
                if (!this.formatters.Extensions.ContainsKey(this.result.FormatProvider))
                {
                    throw new InvalidOperationException(string.Format("Unknown formatter {0} used in result. Please check the formatters folder for this formatter", this.result.FormatProvider));
                }
            }
            else
            {
                throw new InvalidOperationException(string.Format("Formatter {0} is used in result, but no formatters are found in the formatters folder.", result.FormatProvider));
            }

            // The name is non-empty and known to be present here, so the indexer returns the
            // formatter instead of default or throwing.
            var formatter = this.formatters[this.result.FormatProvider];

            return formatter.Format(this.result);
        }

        public Collection<string> DeviceIds
        {
            get
            {
                return new Collection<string>();
            }
        }

        public ReportFormat ReportFormat
        {
            get
            {
                return ReportFormat.None;
            }
        }

        public object Result
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public ResultType Status
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public string Title
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
