using System;
using System.Runtime.Serialization;

namespace Basler.Pylon.Controls.Common.Exceptions
{
    /// <summary>
    /// The exception that is thrown if a error in the Pylon API occurs which is related to a wrong node type.
    /// </summary>
    [Serializable]
    public sealed class ParameterTypeException : PylonException
    {
        /// <summary>
        /// No inner exception is passed here, so InnerException stays null.
        /// </summary>
        public ParameterTypeException(string errorMessage, string errorDetails) :
            base(errorMessage, errorDetails, null)
        {
        }

        public ParameterTypeException(string errorMessage, string errorDetails, Exception innerEx) :
            base(errorMessage, errorDetails, innerEx)
        {
        }

        /// <summary>
        /// Private because the class is sealed; the serializer still finds this constructor through
        /// reflection.
        /// </summary>
        private ParameterTypeException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
}
