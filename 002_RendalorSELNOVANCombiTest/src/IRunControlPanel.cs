/*
 * Run control panel that raises play, pause, stop, abort and loop-configuration events. The caller
 * can set each button's enabled state separately or set the whole panel's state at once. The loop
 * counter button is refreshed from the loop settings.
 */
using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IRunControlPanel
    {
        event EventHandler PlayButtonPressed;
        event EventHandler PauseButtonPressed;
        event EventHandler StopButtonPressed;
        event EventHandler AbortButtonPressed;
        event EventHandler ViewLoopConfiguration;

        void RunButtonState(bool state);
        void PauseButtonState(bool state);
        void StopButtonState(bool state);
        void AbortButtonState(bool state);
        void LoopConfigureButtonState(bool state);

        void SetEnabledStatus(bool state);

        void UpdateLoopCounterButton(Rendalor.SELNOVAN.CombiTest.TestPlan.LoopSettings settings);
    }
}
