/*
 * Exception for a run refused because of invalid nodes; the constructor taking two nodes names the
 * parent and quotes its validation text.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    [Serializable]
    public class ValidationFailedException : RunBaseException
    {
        public ValidationFailedException ()
        {
        }

        /// <summary>
        /// The parent's ValidationMessage goes in verbatim as {4}, and each node is called "group"
        /// if it has children, otherwise "node". MultiRunController uses only the string
        /// constructor, passing its own text about invalid nodes.
        /// </summary>
        public ValidationFailedException(Node selectedNode, Node parentNode) :
            base(string.Format(CultureInfo.InvariantCulture, 
                "Cannot run the '{0}' {1} as the parent '{2}' {3} is in an invalid state." + 
                    Environment.NewLine + Environment.NewLine +
                    "Validation Message: {4}",
                selectedNode.Name, 
                selectedNode.TestNodes.Count > 0 ? "group" : "node", 
                parentNode.Name, 
                parentNode.TestNodes.Count > 0 ? "group" : "node",
                parentNode.ValidationMessage) )
        {
        }
        
        public ValidationFailedException (string message) :
            base(message)
        {
        }
        
        public ValidationFailedException (string message, Exception innerException) :
            base(message, innerException)
        {
        }

        protected ValidationFailedException (SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
