/*
 * MultiRunController throws this when the multi plan has no plans or one of its plans has no test
 * nodes; it adds nothing to RunBaseException.
 */
using System;
using System.Runtime.Serialization;

namespace Rendalor.SELNOVAN.CombiTest.Execution.Exceptions
{
    [Serializable]
    public class EmptyTestPlanException : RunBaseException
    {
        public EmptyTestPlanException ()
        {
        }

        public EmptyTestPlanException (string message) :
            base (message)
        {
        }

        public EmptyTestPlanException (string message, Exception innerException) :
            base (message,innerException)
        {
        }

        protected EmptyTestPlanException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
