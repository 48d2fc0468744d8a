/*
 * Catel message carrying ShowInfoMessageData. SendWith<TDocument> builds that data from
 * typeof(TDocument) and a URI, then sends it with the optional tag.
 */
using System;

using Catel.Messaging;

namespace ElveDex.Common.Messages
{
  public class ShowInfoMessage : MessageBase<ShowInfoMessage, ShowInfoMessageData>
  {
    public static void SendWith<TDocument>(Uri documentUri, object tag = null) 
    {
      // A null documentUri makes this constructor throw before anything is sent.
      var showInfoMessageData = new ShowInfoMessageData(
        typeof(TDocument), 
        documentUri
      );

      SendWith(
        showInfoMessageData,
        tag
      );
    }
  }
}
