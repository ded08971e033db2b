namespace Rendalor.SELNOVAN.CombiTest.PlugIn.Common
{
    /// <summary>
    /// An item that can be placed in the test plan tree: a capability or a test node.
    /// </summary>
    public interface ITreeItem
    {
        string Name { get; }
    }
}
