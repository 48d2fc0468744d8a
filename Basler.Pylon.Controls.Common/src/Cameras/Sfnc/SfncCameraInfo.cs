/*
 * A string-keyed dictionary of camera details that returns the caller's default when a key is
 * absent.
 */
using System.Collections.Generic;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncCameraInfo : Dictionary<string, string>, ICameraInfo
	{
		public string GetValueOrDefault(string key, string defaultValue)
		{
			string value;
			if (!this.TryGetValue(key, out value))
				return defaultValue;
			return value;
		}
	}
}
