/*
 * A command node from the SFNC XML whose Execute does nothing and which never reports itself as
 * executing.
 */
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncCommandParameter : SfncParameter, ICommandParameter
	{
		public SfncCommandParameter(XElement element, string nodeMapName)
			: base(element, nodeMapName)
		{
		}

		public void Execute()
		{
		}

		public bool IsExecuting()
		{
			return false;
		}
	}
}
