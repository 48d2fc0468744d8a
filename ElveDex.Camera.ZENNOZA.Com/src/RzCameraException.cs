/*
 * Defines the exception raised for failing ZENNOZA native status codes. The constructor stores the
 * RzCameraError and builds the message from it through a switch. The serialization constructor and
 * GetObjectData carry the code across serialization as an integer under a fixed key.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [Serializable]
    [ComVisible(true)]
    [Guid("EE9E8685-7F2C-47B8-B5E5-FA5B0B60D714")]
    public class RzCameraException : CameraException
    {
        /// <summary>
        /// Key under which the error code is written and read, so both serialization paths must use
        /// this same name.
        /// </summary>
        private const string ErrorCodeField = "RzErrorCode";

        private readonly RzCameraError errorCode;

        /// <summary>
        /// The message is derived from the code, so callers supply only the code.
        /// </summary>
        public RzCameraException(RzCameraError errorCode)
            : base(ErrorCodeToString(errorCode))
        {
            this.errorCode = errorCode;
        }

        protected RzCameraException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads back the integer written by GetObjectData and casts it to the enum. A number
            // with no named member still round-trips unchanged.
            errorCode = (RzCameraError)info.GetInt32(ErrorCodeField);
        }

        public RzCameraError ErrorCode
        {
            get { return errorCode; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The code is added before the base class writes its own fields, such as the message.
            info.AddValue(ErrorCodeField, (int)errorCode);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Maps each named code to a fixed English message. Any value not listed, including numbers
        /// outside the enum, gets "Unknown error.". The message is chosen once, in the constructor,
        /// so it always matches the stored code.
        /// </summary>
        private static string ErrorCodeToString(RzCameraError errorCode)
        {
            switch (errorCode)
            {
                case RzCameraError.Success:
                    return "Success.";
                case RzCameraError.InvalidHandle:
                    return "The handle is invalid.";
                case RzCameraError.NullPointer:
                    return "The pointer is null.";
                case RzCameraError.FileOpenFailed:
                    return "File cannot be opened.";
                case RzCameraError.NoDevice:
                    return "No device is connected.";
                case RzCameraError.InvalidParameter:
                    return "Invalid parameter.";
                case RzCameraError.OutOfMemory:
                    return "Out of memory.";
                case RzCameraError.NoPreviewRunning:
                    return "No preview is running.";
                case RzCameraError.UnsupportedOSVersion:
                    return "Wrong version of the operating system.";
                case RzCameraError.UsbNotAvailable:
                    return "USB not available.";
                case RzCameraError.NotSupported:
                    return "The feature is not supported by the device.";
                case RzCameraError.NoSerialString:
                    return "Cannot read the serial number.";
                case RzCameraError.VerificationError:
                    return "Verification error.";
                case RzCameraError.Timeout:
                    return "Timeot.";
                case RzCameraError.ScalingError:
                    return "Scaling error.";
                case RzCameraError.DisplayWindowExists:
                    return "Preview window must be closed.";
                case RzCameraError.Allocated:
                    return "Memory has been allocated.";
                case RzCameraError.AllocateFailed:
                    return "Memory allocation failure.";
                case RzCameraError.ReadError:
                    return "Read error.";
                case RzCameraError.WriteError:
                    return "Write error.";
                case RzCameraError.UsbOpen:
                    return "USB port has been opened";
                case RzCameraError.CreateStreamError:
                    return "Failed to create AVI stream.";
                case RzCameraError.SetStreamFormatError:
                    return "Setting AVI stream format failed.";
                default:
                    return "Unknown error.";
            }
        }
    }
}
