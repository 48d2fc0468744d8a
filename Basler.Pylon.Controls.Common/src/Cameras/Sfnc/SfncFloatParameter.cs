/*
 * A floating-point node from the SFNC XML that ignores SetValue and reports zero, never null, for
 * value, minimum, maximum and increment.
 */
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncFloatParameter : SfncParameter, IFloatParameter
	{
		public SfncFloatParameter(XElement element, string nodeMapName)
			: base(element, nodeMapName)
		{
		}

		public void SetValue(double value)
		{
		}

		public double GetValue()
		{
			return 0;
		}

		public double GetMaximum()
		{
			return 0;
		}

		public double GetMinimum()
		{
			return 0;
		}

		public double? GetIncrement()
		{
			return 0;
		}
	}
}
