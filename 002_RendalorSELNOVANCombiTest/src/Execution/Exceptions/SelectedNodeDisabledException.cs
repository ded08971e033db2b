/*
 * Exception for a run refused because the selected node itself is disabled; one constructor builds
 * its user message from that node.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    [Serializable]
    public class SelectedNodeDisabledException : RunBaseException
    {
        public SelectedNodeDisabledException ()
        {
        }

        /// <summary>
        /// Placeholder {1} appears twice, so the same word is used in both sentences: "group" when
        /// the node has any children, otherwise "node". For example, "Ping" with no children gives
        /// "Cannot run the 'Ping' node as it is disabled." and "Please enable this node." A null
        /// node throws NullReferenceException.
        /// </summary>
        public SelectedNodeDisabledException(Node selectedNode) :
            base(string.Format(CultureInfo.InvariantCulture, 
                "Cannot run the '{0}' {1} as it is disabled." +
                Environment.NewLine + Environment.NewLine +
                "Please enable this {1}.",
                selectedNode.Name, 
                selectedNode.TestNodes.Count > 0 ? "group" : "node"))
        {
        } 

        public SelectedNodeDisabledException (string message) :
            base(message)
        {
        }
        
        public SelectedNodeDisabledException (string message, Exception innerException) :
            base(message, innerException)
        {
        }

        protected SelectedNodeDisabledException (SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
