/*
 * Parses an attribute's text into an enum by member name or number, and returns null when the
 * attribute is missing.
 */
using System;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public static class MvisxAttributeExtensions {
		public static TEnum? ToEnum<TEnum>(this MvisxAttribute attribute, bool ignoreCase = false) where TEnum : struct {
			if (attribute == null || attribute.Value == null) {
				return null;
			}

			return (TEnum) Enum.Parse(typeof (TEnum), (string) attribute, ignoreCase);
		}
	}
}
