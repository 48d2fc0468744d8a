/*
 * Common base exception with the usual four constructors; the protected one rebuilds an instance
 * from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ElveDex.Common.Exceptions
{
  [Serializable]
  public class ElveDexException : Exception
  {
    public ElveDexException()
    {
    }

    public ElveDexException(string message) : base(message)
    {
    }

    public ElveDexException(string message, Exception inner)
      : base(message, inner)
    {
    }

    protected ElveDexException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
