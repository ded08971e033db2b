using System;

namespace Rendalor.SELNOVAN.CombiTest.Diagnostics
{
    /// <summary>
    /// Ordered from the most to the least detailed, so that a filter level lets through every
    /// message at or above it; the default filter (the first value) lets every message through.
    /// </summary>
    public enum Severity
    {
        Verbose,
        Debug,
        All_Sequences,
        Standard,
        StandardInBold,
        Information,
        Informational = Information,
        Warning
    }

    [Serializable]
    public class DiagnosticsMessage
    {
        private readonly Severity severity;
        private readonly string message;

        public DiagnosticsMessage(Severity severity, string message)
        {
            this.severity = severity;
            this.message = message;
        }

        public string Message
        {
            get { return message; }
        }

        public Severity SeverityLevel
        {
            get { return severity; }
        }
    }

    public class DiagnosticsEventArgs : EventArgs
    {
        private readonly DiagnosticsMessage diagnosticsMessage;

        public DiagnosticsEventArgs(DiagnosticsMessage diagnosticsMessage)
        {
            this.diagnosticsMessage = diagnosticsMessage;
        }

        public DiagnosticsMessage DiagnosticsMessage
        {
            get { return diagnosticsMessage; }
        }
    }
}
