/*
 * Defines an exception type for the report export wizard; its four constructors pass their
 * arguments straight to System.Exception, and together with [Serializable] the protected
 * constructor lets instances be serialized like the base exception.
 */
using System;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.UI.UserMsgs;

namespace Rendalor.SELNOVAN.CombiTest
{
    [Serializable]
    public class ReportExportWizardException : System.Exception
    {
        public ReportExportWizardException() : base() { }
        public ReportExportWizardException(string message, System.Exception innerException) : base(message, innerException) { }
        public ReportExportWizardException(string message) : base(message) { }
        protected ReportExportWizardException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
