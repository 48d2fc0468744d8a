/*
 * Exception that Retrier.Run throws once its attempts are used up, with the last failure as the
 * inner exception; the protected constructor lets it be rebuilt during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ElveDex.Common
{
    [Serializable]
    public class RetriesExceededException : Exception
    {
        public RetriesExceededException()
        {
        }

        public RetriesExceededException(string message)
            : base(message)
        {
        }

        public RetriesExceededException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RetriesExceededException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
