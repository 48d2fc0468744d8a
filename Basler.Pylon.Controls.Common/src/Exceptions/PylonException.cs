using System;
using System.Runtime.Serialization;

namespace Basler.Pylon.Controls.Common.Exceptions
{
    /// <summary>
    /// The exception that is thrown if an error in the Pylon API occurs.
    /// </summary>
    [Serializable]
    public class PylonException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PylonException"/> class.
        /// </summary>
        /// <param name="errorMessage">An error message</param>
        /// <param name="errorDetails">The Pylon details of the error</param>
        /// <param name="innerEx">The wrapped inner exception.</param>
        public PylonException(string errorMessage, string errorDetails, Exception innerEx) :
            base(errorMessage, innerEx)
        {
            // ErrorDetails keeps the API's detail text apart from the message, so callers can show
            // both separately.
            this.ErrorDetails = errorDetails;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PylonException"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected PylonException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // This key must match the one written in GetObjectData, or deserialization throws when
            // the entry is missing.
            this.ErrorDetails = info.GetString("ErrorDetails");
        }

        /// <summary>
        /// Gets the Pylon details of the error.
        /// </summary>
        public string ErrorDetails { get; private set; }

        /// <summary>
        /// Gets the object data to be serialized.
        /// </summary>
        /// <param name="info">The object to populate with serialization data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // ErrorDetails is written before the base data; a null value is stored as a null
            // entry.
            info.AddValue("ErrorDetails", this.ErrorDetails);

            base.GetObjectData(info, context);
        }
    }
}
