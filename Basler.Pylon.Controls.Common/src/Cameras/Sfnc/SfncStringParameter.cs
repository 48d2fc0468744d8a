/*
 * A string node from the SFNC XML that ignores SetValue, always reads as empty and reports
 * int.MaxValue as its maximum length.
 */
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncStringParameter : SfncParameter, IStringParameter
	{
		public SfncStringParameter(XElement element, string nodeMapName)
			: base(element, nodeMapName)
		{
		}

		public void SetValue(string value)
		{
		}

		public string GetValue()
		{
			return string.Empty;
		}

		public int GetMaxLength()
		{
			return int.MaxValue;
		}
	}
}
