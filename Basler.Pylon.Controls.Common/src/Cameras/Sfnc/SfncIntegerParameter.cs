/*
 * An integer node from the SFNC XML that ignores SetValue and reports zero for its value, minimum,
 * maximum and increment.
 */
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncIntegerParameter : SfncParameter, IIntegerParameter
	{
		public SfncIntegerParameter(XElement element, string nodeMapName)
			: base(element, nodeMapName)
		{
		}

		public void SetValue(long value)
		{
		}

		public long GetValue()
		{
			return 0;
		}

		public long GetMaximum()
		{
			return 0;
		}

		public long GetMinimum()
		{
			return 0;
		}

		public long GetIncrement()
		{
			return 0;
		}
	}
}
