/*
 * Exception for a run refused because a parent node is disabled; the constructor taking two nodes
 * builds the user message with the invariant culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

using Rendalor.SELNOVAN.CombiTest.TestNode;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    [Serializable]
    public class ParentNodeDisabledException : RunBaseException
    {
        public ParentNodeDisabledException ()
        {
        }

        /// <summary>
        /// A node with at least one child is called a "group", otherwise a "node". For example, a
        /// childless "Ping" under a "Setup" with two children gives "Cannot run the 'Ping' node as
        /// the parent 'Setup' group is disabled.", then a blank line, then "Please enable the
        /// 'Setup' group." Both nodes are dereferenced while building the message, so passing null
        /// throws NullReferenceException.
        /// </summary>
        public ParentNodeDisabledException (Node selectedNode, Node parentNode) :
            base(string.Format(CultureInfo.InvariantCulture, 
                "Cannot run the '{0}' {1} as the parent '{2}' {3} is disabled." + 
                    Environment.NewLine + Environment.NewLine +
                    "Please enable the '{2}' {3}.",
                selectedNode.Name, selectedNode.TestNodes.Count > 0 ? "group" : "node", parentNode.Name, parentNode.TestNodes.Count > 0? "group" : "node")) { }

        public ParentNodeDisabledException (string message) :
            base(message)
        {
        }
        
        public ParentNodeDisabledException (string message, Exception innerException) :
            base(message, innerException)
        {
        }

        protected ParentNodeDisabledException (SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
