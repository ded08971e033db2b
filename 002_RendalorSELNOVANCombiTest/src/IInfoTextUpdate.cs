using System;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Design to enable use of a event to display info text to users.
    /// </summary>
    public interface IInfoTextUpdate
    {
        /// <summary>
        /// Raised when InfoText holds new text.
        /// </summary>
        event EventHandler InfoTextUpdated;
        string InfoText { get; }
    }
}
