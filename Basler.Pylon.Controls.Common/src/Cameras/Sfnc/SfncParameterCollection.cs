/*
 * Looks up parameter names in a parsed SFNC XML tree with XPath and caches the wrapper objects it
 * creates. VerifyName first reduces a name to its simple form. The string indexer then builds the
 * wrapper once through CreateParameter, which chooses a subclass from the element tag. Typed
 * indexers cast that result, and Contains checks the cache before searching the XML, optionally
 * limited to one parameter type's tags.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	internal class SfncParameterCollection : IParameterCollection
	{
		private readonly XElement root;
		private readonly string nodeMapName;
		private readonly XmlNamespaceManager xmlNamespaceManager;

		private readonly ConcurrentDictionary<string, IParameter> parameters = new ConcurrentDictionary<string, IParameter>();
		/// <summary>
		/// In each template, {0} is the simple name and g is the document's default namespace.
		/// Because every template uses //, the element may sit anywhere in the tree.
		/// </summary>
		private static readonly Dictionary<ParameterPropertyEnums.ParameterType, string> nodeXPathTemplates = new Dictionary<ParameterPropertyEnums.ParameterType, string>()
			{
				{ ParameterPropertyEnums.ParameterType.Boolean, "//g:Boolean[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.Command, "//g:Command[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.Enumeration, "//g:Enumeration[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.Float, "//g:Float[@Name='{0}']|//g:FloatReg[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.Integer, "//g:Integer[@Name='{0}']|//g:IntReg[@Name='{0}']|//g:MaskedIntReg[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.StringNode, "//g:StringReg[@Name='{0}']|//g:String[@Name='{0}']" },
				{ ParameterPropertyEnums.ParameterType.Unknown, "//*[@Name='{0}']" }
			};

		public SfncParameterCollection(XElement root, string nodeMapName)
		{
			this.root = root;
			this.nodeMapName = nodeMapName;
			this.xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
			// XPath has no default namespace, so unprefixed names would match nothing in a
			// namespaced document; binding g to the root's default namespace makes the templates
			// match.
			this.xmlNamespaceManager.AddNamespace("g", root.GetDefaultNamespace().NamespaceName);
		}

		public IParameter this[string name]
		{
			get
			{
				string simpleName;
				if (!this.VerifyName(name, out simpleName))
					return null;
				// GetOrAdd also caches a null result, so a missing name is searched only once. The
				// key is the simple name, so Gain and @CameraDevice/Gain share one entry. Under a
				// race CreateParameter may run twice, but only one result is stored.
				return this.parameters.GetOrAdd(simpleName, this.CreateParameter);
			}
		}
		
		/// <summary>
		/// The as cast returns null both for an unknown name and for a name whose element is of
		/// another kind; the other typed indexers behave the same way.
		/// </summary>
		public IBooleanParameter this[BooleanName name]
		{
			get { return this[name.Name] as IBooleanParameter; }
		}
		
		public IStringParameter this[StringName name]
		{
			get { return this[name.Name] as IStringParameter; }
		}
		
		public ICommandParameter this[CommandName name]
		{
			get { return this[name.Name] as ICommandParameter; }
		}
		
		public IEnumParameter this[EnumName name]
		{
			get { return this[name.Name] as IEnumParameter; }
		}
		
		public IFloatParameter this[FloatName name]
		{
			get { return this[name.Name] as IFloatParameter; }
		}
		
		public IIntegerParameter this[IntegerName name]
		{
			get { return this[name.Name] as IIntegerParameter; }
		}

		public IEnumerator<IParameter> GetEnumerator()
		{
			throw new NotImplementedException();
		}

		public bool Contains(string name)
		{
			return this.Contains(name, null);
		}

		public bool Contains(BooleanName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.Boolean);
		}

		public bool Contains(StringName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.StringNode);
		}

		public bool Contains(CommandName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.Command);
		}

		public bool Contains(EnumName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.Enumeration);
		}

		public bool Contains(FloatName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.Float);
		}

		public bool Contains(IntegerName name)
		{
			return this.Contains(name.Name, ParameterPropertyEnums.ParameterType.Integer);
		}

		public void TriggerUpdate()
		{
		}

		public void Refresh()
		{
		}

		public void Poll(long elapsedTime)
		{
		}
		
		/// <summary>
		/// Only the Visiblity relation is answered, and only for a Category: the result is the text
		/// of its pFeature children, which are feature names. Unknown names, other relations or a
		/// non-category give an empty sequence, evaluated lazily.
		/// </summary>
		public IEnumerable<string> GetParameterRelation(string name, ParameterRelation relation, bool filterInternalParameters)
		{
			string simpleName;
			if (!this.VerifyName(name, out simpleName))
				return Enumerable.Empty<string>();

			if (relation != ParameterRelation.Visiblity)
				return Enumerable.Empty<string>();

			string path = string.Format("//g:Category[@Name='{0}']/g:pFeature", simpleName);
			var list = this.root.XPathSelectElements(path, this.xmlNamespaceManager);
			return list.Select(x => x.Value);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private SfncParameter CreateParameter(string parameterName)
		{
			var element = this.FindParameterElement(parameterName);
			if (element == null)
				return null;

			// The switch compares local names, so namespace prefixes do not matter; unlisted tags
			// such as Category fall through to the plain SfncParameter.
			switch (element.Name.LocalName)
			{
				case "Boolean":
					return new SfncBooleanParameter(element, this.nodeMapName);
				case "Command":
					return new SfncCommandParameter(element, this.nodeMapName);
				case "Enumeration":
					return new SfncEnumParameter(element, this.nodeMapName);
				case "Float":
				case "FloatReg":
					return new SfncFloatParameter(element, this.nodeMapName);
				case "Integer":
				case "IntReg":
				case "MaskedIntReg":
					return new SfncIntegerParameter(element, this.nodeMapName);
				case "String":
				case "StringReg":
					return new SfncStringParameter(element, this.nodeMapName);
				default:
					return new SfncParameter(element, this.nodeMapName);
			}
		}

		/// <summary>
		/// A cached non-null wrapper answers from its GetParameterType without touching the XML.
		/// For example, Contains for a float name already cached as an integer returns false.
		/// Otherwise an XPath search decides, and its result is not cached.
		/// </summary>
		private bool Contains(string name, ParameterPropertyEnums.ParameterType? nodeType)
		{
			string simpleName;
			if (!this.VerifyName(name, out simpleName))
				return false;

			IParameter parameter;
			if (this.parameters.TryGetValue(simpleName, out parameter) && parameter != null)
				return nodeType == null || nodeType == parameter.GetParameterType();
			
			return this.FindParameterElement(simpleName, nodeType ?? ParameterPropertyEnums.ParameterType.Unknown)
				!= null;
		}

		/// <summary>
		/// Returns the first match in document order, or null. With the default Unknown type any
		/// element carrying the Name attribute matches, which lets CreateParameter find every kind
		/// of element.
		/// </summary>
		private XElement FindParameterElement(string name, ParameterPropertyEnums.ParameterType type = ParameterPropertyEnums.ParameterType.Unknown)
		{
			var path = string.Format(nodeXPathTemplates[type], name);
			return this.root.XPathSelectElement(path, this.xmlNamespaceManager);
		}

		private bool VerifyName(string name, out string simpleName)
		{
			simpleName = null;
			if (string.IsNullOrEmpty(name))
				return false;
			string[] parts = name.Split('/', '\\');
			if (parts.Length == 1)
			{
				// Name has not path
				simpleName = name;
				return true;
			}

			if (parts.Length == 2 && parts[0].Equals(this.nodeMapName) && !string.IsNullOrEmpty(parts[1]))
			{
				simpleName = parts[1];
				return true;
			}

			// Path does not match pattern
			return false;
		}
	}
}
