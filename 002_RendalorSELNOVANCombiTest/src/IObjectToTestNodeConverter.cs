using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest
{
    public interface IObjectToTestNodeConverter
    {
        // Interface Name can be used to do "filtering" of the converters
        // by creating IMyObjectToTestNodeConverter : IObjectToTestNodeConverter
        // and dynamically finding them based on this interface.
        string TypeName { get; }
        /// <summary>
        /// Builds a node from the item relative to the selected node; ConvertFull is the variant
        /// for the whole item.
        /// </summary>
        Node Convert(object item, Node selectedTestNode);
        Node ConvertFull(object item, Node selectedTestNode);
    }
}
