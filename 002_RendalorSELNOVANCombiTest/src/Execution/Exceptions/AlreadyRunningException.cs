/*
 * Exception in the RunBaseException family with the usual four constructors, one of them the
 * protected constructor that rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    [Serializable]
    public class AlreadyRunningException : RunBaseException
    {
        public AlreadyRunningException()
        {
        }
        
        public AlreadyRunningException (string message) :
            base (message)
        {
        }
        
        public AlreadyRunningException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <summary>
        /// It declares no fields of its own, so deserializing only restores what the base class
        /// stores.
        /// </summary>
        protected AlreadyRunningException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
