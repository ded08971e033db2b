/*
 * Receives diagnostics messages one at a time and can clear the text it shows.
 */
using Rendalor.SELNOVAN.CombiTest.Diagnostics;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IDiagnosticsOutputProvider
    {
        void ClearText();
        void NewMessage(DiagnosticsMessage message);
    }
}
