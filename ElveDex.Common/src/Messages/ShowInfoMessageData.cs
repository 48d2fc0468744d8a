/*
 * Immutable pair of a document type and its URI. The constructor throws ArgumentNullException for
 * either null, so both getter-only properties are never null afterwards.
 */
using System;

namespace ElveDex.Common.Messages
{
  public class ShowInfoMessageData
  {
    public ShowInfoMessageData(Type documentType, Uri documentUri)
    {
      if (documentType == null) 
      {
        throw new ArgumentNullException("documentType");
      }

      if (documentUri == null) 
      {
        throw new ArgumentNullException("documentUri");
      }

      DocumentType = documentType;
      DocumentUri = documentUri;
    }

    public Type DocumentType { get; }

    public Uri DocumentUri { get; }
  }
}
