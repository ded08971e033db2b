using System;
using System.Runtime.Serialization;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    /// <summary>
    /// Final exception base class for run of testsequence
    /// </summary>
    [Serializable]
    public class RunBaseException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public RunBaseException()
        {
        }

        /// <summary>
        /// constructor with message
        /// </summary>
        /// <param name="message"></param>
        public RunBaseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// constructor with message and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public RunBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// constructor with serializationinfo
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RunBaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
