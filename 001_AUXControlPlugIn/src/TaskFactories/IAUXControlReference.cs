/*
 * Lets a holder expose the AUXControl it works with.
 */
namespace AUXControlPlugIn.TaskFactories
{
    internal interface IAUXControlReference
    {
        AUXControlPlugIn.AUXControl.AUXControl AUXController { get; }
    }
}
