/*
 * Shows an about dialog for a read-only list of plug-in descriptions passed in by the caller.
 */
using System.Collections.ObjectModel;
using Rendalor.SELNOVAN.CombiTest.PlugIn.Common;
using Rendalor.SELNOVAN.CombiTest.PlugInSys;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IAboutPlugInsList
    {
        void ShowAboutDialog(ReadOnlyCollection<PlugInInfo> plugInInfoList);
    }
}
