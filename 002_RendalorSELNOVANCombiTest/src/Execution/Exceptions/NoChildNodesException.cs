using System;
using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    /// <summary>
    /// Exception to be thrown when a group node is to 
    /// be executed but it has no enabled child nodes.
    /// </summary>
    [SerializableAttribute]
    public class NoChildNodesException : RunBaseException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public NoChildNodesException()
        {
        }

        /// <summary>
        /// Constructor with the empty selected group node
        /// </summary>
        /// <param name="selectedNode"></param>
        public NoChildNodesException(Node selectedNode)
            : base(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Cannot run the '{0}' group as there are no enabled child nodes." +
                                 Environment.NewLine + Environment.NewLine +
                                 "Please enable at least one of the child nodes.", selectedNode.Name))
        {
        }

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="message"></param>
        public NoChildNodesException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public NoChildNodesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor with serializationinfo
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NoChildNodesException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
