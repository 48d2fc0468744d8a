using System;
using System.Collections.Generic;
using System.Windows;
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
	public class MoveFigureMessageData
	{
		public MoveFigureMessageData(HashSet<Guid> modelIds, Vector vector)
		{
			// The set is kept by reference, not copied.
			ModelIds = modelIds;
			Vector = vector;
		}
		public HashSet<Guid> ModelIds { get; set; }
		public Vector Vector { get; set; }
	}
	/// <summary>
	/// Represents a message that should move the figures with the given ids by the given vector.
	/// </summary>
	public class MoveFigureMessage : MessageBase<MoveFigureMessage, MoveFigureMessageData>
	{}
}
