/*
 * Raises an event to launch a manual and exposes which manual was selected.
 */
using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IHelpMenuLaunchManual
    {
        event EventHandler LaunchManual;
        string ManualSelected { get; }
    }
}
