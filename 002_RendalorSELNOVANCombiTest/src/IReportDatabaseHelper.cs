/*
 * Common contract for report database operations: progress text, a finished event, the reports
 * operated on, and cancellation.
 */
using System;
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.TestPlan;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IReportDatabaseHelper : IInfoTextUpdate
    {
        event EventHandler OperationFinished;

        Collection<ReportProperties> OperatedReports { get; }

        void CancelOperation();
    }
}
