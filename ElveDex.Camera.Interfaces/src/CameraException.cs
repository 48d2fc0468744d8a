/*
 * Defines the exception type for camera failures, with the usual constructors plus a serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ElveDex.Camera.Interfaces
{
    [Serializable]
    public class CameraException : Exception
    {
        public CameraException() { }
        
        public CameraException(string message) : base(message) { }
        
        public CameraException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Rebuilds an instance from serialized data by passing it to the base Exception.
        /// </summary>
        protected CameraException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }

}
