using System;
using System.Runtime.Serialization;

namespace ElveDex.Common.Exceptions
{
  /// <summary>
  /// Raised when a disk lacks the space an operation needs; a ElveDexException, so base
  /// handlers also catch it.
  /// </summary>
  [Serializable]
  public class OutOfDiskSpaceException : ElveDexException
  {
    public OutOfDiskSpaceException()
    {
    }

    public OutOfDiskSpaceException(string message) : base(message)
    {
    }

    public OutOfDiskSpaceException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Serialization constructor that keeps the type serializable, matching the base class.
    /// </summary>
    protected OutOfDiskSpaceException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
