/*
 * Wraps an SFNC Enumeration element and exposes the names of its EnumEntry children as the allowed
 * values; both SetValue overloads do nothing, and CanSetValue always returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncEnumParameter : SfncParameter, IEnumParameter
	{
		private readonly IList<string> values;

		public SfncEnumParameter(XElement element, string nodeMapName)
			: base(element, nodeMapName)
		{
			XNamespace ns = element.GetDefaultNamespace();
			// Entries are searched in the element's own default namespace, because an unqualified
			// name would not match namespaced children. Values keep document order and are read
			// once, here.
			this.values = element.Elements(ns + "EnumEntry").Attributes("Name").Select(x => x.Value).ToList().AsReadOnly();
		}

		public IEnumerator<string> GetEnumerator()
		{
			return this.GetAllValues().GetEnumerator();
		}

		public bool Contains(string value)
		{
			return this.values.Contains(value);
		}

		public void SetValue(IEnumerable<string> values)
		{
		}

		public bool CanSetValue(string value)
		{
			return false;
		}

		public void SetValue(string value)
		{
		}

		public IEnumerable<string> GetAllValues()
		{
			return this.values;
		}

		public string GetValue()
		{
			// The first entry stands in as the current value, or null when the enumeration has no
			// entries.
			return this.values.FirstOrDefault();
		}
		
		public IAdvancedParameterAccess GetAdvancedValueProperties(string value)
		{
			return null;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
