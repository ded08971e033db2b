using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Rendalor.SELNOVAN.CombiTest.Diagnostics;
using Rendalor.SELNOVAN.CombiTest.Task;

namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Interfaces
{
    /// <summary>
    /// Opens what a task needs before the plan runs, and closes it when the plan is finalized.
    /// </summary>
    public interface IInitialize
    {
        bool AlwaysInitialize { get; }
        bool Finalize();
        bool Initialize(RunSettings settings);
    }

    /// <summary>
    /// A task's configuration: the default for a new node, the dialog that edits it, and the one
    /// stored in the node that is handed back before a run.
    /// </summary>
    public interface IConfigure
    {
        bool Enable { get; set; }
        bool SetConfig(object value);
        object SetConfigRef(object value, int configRef);
        object SetDefault();
        object ShowConfig(object value);
    }

    /// <summary>
    /// Runs one step of a task.
    /// </summary>
    public interface IExecute
    {
        void Abort();
        void CleanUp();
        bool Execute(int referenceId);
        bool Pause();
        bool Resume();
        void StopRequest();
    }

    public interface IDiagnostics
    {
        DiagnosticsMessage LastLogMessage { get; }
        DiagnosticsMessage LastMessage { get; }
        event EventHandler LogMessageUpdated;
        event EventHandler MessageUpdated;
    }

    public interface IStatus
    {
        event EventHandler ExecutionStatusUpdated;
        StatusType Status { get; }
    }

    public interface IProgress : IStatus
    {
        int Progress { get; }
        string ProgressMessage { get; }
        event EventHandler ProgressMessageUpdated;
        event EventHandler ProgressUpdated;
    }

    public interface IValidate
    {
        bool Validate();
        string ValidationMessage { get; }
    }

    /// <summary>
    /// Turns a task's result into report text.
    /// </summary>
    public interface IResult
    {
        void DisplayResult();
        string GenerateReport(string reportFolderPath, bool failuresOnly);
        Collection<string> DeviceIds { get; }
        ReportFormat ReportFormat { get; }
    }

    /// <summary>
    /// The result a task hands to the report after it ran.
    /// </summary>
    public interface IResultData : IResult
    {
        object Result { get; }
        ResultType Status { get; }
        string Title { get; }
    }

    public interface ISortable
    {
        Dictionary<string, IComparer> SortTypes { get; }
    }

    /// <summary>
    /// A page of export settings shown by the report export wizard.
    /// </summary>
    public interface IExportSettings
    {
        string Title { get; }
        UserControl UserControl { get; }
        object UserData { get; set; }
        object Settings { get; set; }
    }

    public enum ReportFormat
    {
        None,
        NoReport,
        Text,
        Html
    }

    /// <summary>
    /// The plan's settings that tasks see when they initialize.
    /// </summary>
    [Serializable]
    public class RunSettings
    {
        public bool AbortOnFailure { get; set; }
    }
}
