/*
 * Wraps an XElement as a typed node and keeps one wrapper per XElement in a weak table, which
 * every wrapper constructor fills. Navigation methods map each XElement they return back to its
 * wrapper through ResolveElement. That method reuses a registered wrapper or asks the virtual
 * ResolveElementOverride of the element being queried to build one, so a parent class decides the
 * types of the nodes it reads. Editing methods pass the underlying XElements or XAttributes
 * straight to LINQ to XML. XElement change notifications are raised again as this wrapper's
 * Changed and Changing events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public abstract class MvisxElement : MvisxObject, IEquatable<MvisxElement> {
		/// <summary>
		/// An XElement can be registered only once, because Add throws ArgumentException for a key
		/// already present; an XElement that already has a wrapper therefore cannot be wrapped
		/// again through a constructor.
		/// </summary>
		protected static readonly ConditionalWeakTable<XElement, MvisxElement> Associations
			= new ConditionalWeakTable<XElement, MvisxElement>();

		private readonly XElement element;
		/// <summary>
		/// Starting with empty handlers lets OnChanged and OnChanging invoke these delegates
		/// without null checks.
		/// </summary>
		private EventHandler<XObjectChangeEventArgs> changed = (e, s) => { };
		private EventHandler<XObjectChangeEventArgs> changing = (e, s) => { };

		protected MvisxElement(XElement element) {
			this.element = element;
			// LINQ to XML raises these events for changes anywhere in this element's subtree, not
			// only on the element itself.
			element.Changed += OnChanged;
			element.Changing += OnChanging;
			Associations.Add(element, this);
		}

		protected MvisxElement(XName name) : this(new XElement(name)) {
		}

		/// <summary>
		/// Each child is attached according to its wrapper kind; any other MvisxObject subclass is
		/// rejected.
		/// </summary>
		protected MvisxElement(XName name, IEnumerable<MvisxObject> children) : this(name) {
			foreach (MvisxObject child in children) {
				var element = child as MvisxElement;
				if (element != null) {
					AppendChild(element);
					continue;
				}

				var attribute = child as MvisxAttribute;
				if (attribute != null) {
					AddAttribute(attribute);
					continue;
				}

				throw new ArgumentException("The children collection contains invalid attribute type.");
			}
		}

		protected MvisxElement(XName name, params MvisxObject[] children) : this(name, (IEnumerable<MvisxObject>) children) {
		}

		/// <summary>
		/// Builds a wrapper over a deep copy of the source's XElement, so the copy is detached and
		/// later edits do not reach the source.
		/// </summary>
		protected MvisxElement(MvisxElement element) : this(new XElement(element.XElement)) {
		}


		public event EventHandler<XObjectChangeEventArgs> Changed {
			add { changed += value; }
			remove { changed -= value; }
		}
		
		public event EventHandler<XObjectChangeEventArgs> Changing {
			add { changing += value; }
			remove { changing -= value; }
		}
		
		public bool HasElements {
			get { return XElement.HasElements; }
		}

		public bool HasAttributes {
			get { return XElement.HasAttributes; }
		}

		/// <summary>
		/// XElement.Value joins the text of all descendant nodes, so nested elements add their text
		/// too.
		/// </summary>
		public string InnerText {
			get { return XElement.Value; }
		}

		public string InnerXml {
			get {
				// MoveToContent puts the new reader on this element, so ReadInnerXml returns its
				// content markup without the element's own tags.
				using (XmlReader reader = XElement.CreateReader()) {
					reader.MoveToContent();
					return reader.ReadInnerXml();
				}
			}
		}

		public XName Name {
			get { return XElement.Name; }
		}

		public string OuterXml {
			get {
				using (XmlReader reader = XElement.CreateReader()) {
					reader.MoveToContent();
					return reader.ReadOuterXml();
				}
			}
		}

		protected internal XElement XElement {
			get { return element; }
		}


		public void AddAnnotation(object annotation) {
			XElement.AddAnnotation(annotation);
		}

		public IEnumerable<MvisxElement> Ancestors() {
			return XElement.Ancestors().Select(ResolveElement);
		}

		public IEnumerable<T> Ancestors<T>() where T : MvisxElement {
			// Each ancestor is resolved by this element's override, not by its parent's, so
			// OfType<T> finds only ancestors that are already wrapped or that this class knows how
			// to type.
			return XElement.Ancestors().Select(ResolveElement).OfType<T>();
		}

		public object Annotation(Type annotationType) {
			return XElement.Annotation(annotationType);
		}

		public object Annotation<T>() where T : class {
			return XElement.Annotation<T>();
		}

		public void Append(IEnumerable<MvisxElement> elements) {
			object[] elementsToAdd = elements.Select(x => x.XElement).ToArray();
			XElement.Add(elementsToAdd);
		}

		public void Append(params MvisxElement[] elements) {
			object[] elementsToAdd = elements.Select(x => x.XElement).ToArray();
			XElement.Add(elementsToAdd);
		}

		/// <summary>
		/// A null argument is ignored and returned as null, which lets property setters pass null
		/// to clear a child.
		/// </summary>
		public T AppendChild<T>(T newElement) where T : MvisxElement {
			if (newElement == null) {
				return null;
			}

			XElement.Add(newElement.XElement);
			return newElement;
		}

		public void AddAttribute(MvisxAttribute attribute) {
			XElement.Add(attribute.XAttribute);
		}

		public IEnumerable<MvisxAttribute> Attributes() {
			// Attributes go through FromXAttribute, so repeated enumerations return the same
			// wrappers.
			return XElement.Attributes().Select(MvisxAttribute.FromXAttribute);
		}

		public void ClearAllAttributes() {
			XElement.RemoveAttributes();
		}

		public IEnumerable<MvisxElement> Descendants() {
			return XElement.Descendants().Select(ResolveElement);
		}

		/// <summary>
		/// Descendants at every depth are typed by this element's override, so a deeper node is
		/// typed the way its own parent class would type it only if it was already wrapped.
		/// </summary>
		public IEnumerable<T> Descendants<T>() where T : MvisxElement {
			return XElement.Descendants().Select(ResolveElement).OfType<T>();
		}

		public IEnumerable<MvisxElement> Elements() {
			return XElement.Elements().Select(ResolveElement);
		}

		public IEnumerable<T> Elements<T>() where T : MvisxElement {
			return XElement.Elements().Select(ResolveElement).OfType<T>();
		}

		public IEnumerable<MvisxElement> ElementsAfter() {
			return XElement.ElementsAfterSelf().Select(ResolveElement);
		}

		public IEnumerable<T> ElementsAfter<T>() where T : MvisxElement {
			return XElement.ElementsAfterSelf().Select(ResolveElement).OfType<T>();
		}

		public IEnumerable<MvisxElement> ElementsBefore() {
			return XElement.ElementsBeforeSelf().Select(ResolveElement);
		}

		public IEnumerable<MvisxElement> ElementsBefore<T>() where T : MvisxElement {
			return XElement.ElementsBeforeSelf().Select(ResolveElement).OfType<T>();
		}

		public MvisxAttribute GetAttribute(XName name) {
			XAttribute attribute = XElement.Attribute(name);
			return attribute == null ? null : MvisxAttribute.FromXAttribute(attribute);
		}

		public XNamespace GetDefaultNamespace() {
			return XElement.GetDefaultNamespace();
		}

		public T GetFirstChild<T>() where T : MvisxElement {
			return Elements<T>().FirstOrDefault();
		}

		public XNamespace GetNamespaceOfPrefix(string prefix) {
			return XElement.GetNamespaceOfPrefix(prefix);
		}

		public string GetPrefixOfNamespace(XNamespace xmlNamespace) {
			return XElement.GetPrefixOfNamespace(xmlNamespace);
		}

		public T InsertAfterSelf<T>(T newElement) where T : MvisxElement {
			if (newElement == null) {
				return null;
			}

			XElement.AddAfterSelf(newElement.XElement);
			return newElement;
		}

		/// <summary>
		/// The new element becomes a sibling of refElement under refElement's parent, and this
		/// element is only the entry point; XNode.AddAfterSelf throws InvalidOperationException
		/// when refElement has no parent.
		/// </summary>
		public T InsertAfter<T>(T newElement, MvisxElement refElement) where T : MvisxElement {
			if (refElement == null) {
				throw new ArgumentNullException("refElement");
			}

			return refElement.InsertAfterSelf(newElement);
		}

		public T InsertBeforeSelf<T>(T newElement) where T : MvisxElement {
			if (newElement == null) {
				return null;
			}

			XElement.AddBeforeSelf(newElement.XElement);
			return newElement;
		}

		public T InsertBefore<T>(T newElement, MvisxElement refElement) where T : MvisxElement {
			if (refElement == null) {
				throw new ArgumentNullException("refElement");
			}

			return refElement.InsertBeforeSelf(newElement);
		}

		/// <summary>
		/// Valid indexes run from 0 to the number of child elements, and text nodes are not
		/// counted. With three children, index 3 appends and index 1 inserts before the second
		/// child.
		/// </summary>
		public T InsertAt<T>(T newElement, int index) where T : MvisxElement {
			if (index < 0) {
				throw new ArgumentOutOfRangeException("index");
			}

			int length = XElement.Elements().Count();
			if (index > length) {
				throw new ArgumentOutOfRangeException("index");
			}

			return index == length ? AppendChild(newElement) : Elements().ElementAt(index).InsertBeforeSelf(newElement);
		}

		public bool IsAfter(MvisxElement refElement) {
			if (refElement == null) {
				throw new ArgumentNullException("refElement");
			}

			// XNode.IsAfter throws InvalidOperationException when the two nodes have no common
			// ancestor.
			return XElement.IsAfter(refElement.XElement);
		}

		public bool IsBefore(MvisxElement refElement) {
			if (refElement == null) {
				throw new ArgumentNullException("refElement");
			}

			return XElement.IsBefore(refElement.XElement);
		}

		public T PrependChild<T>(T newElement) where T : MvisxElement {
			if (newElement == null) {
				return null;
			}

			XElement.AddFirst(newElement.XElement);
			return newElement;
		}

		public void Remove() {
			XElement.Remove();
		}

		public void RemoveAllChildren() {
			// RemoveNodes clears child elements and text but keeps attributes.
			XElement.RemoveNodes();
		}

		public void RemoveAllChildren<T>() where T : MvisxElement {
			// ToArray takes the matches first, because removing nodes while the lazy LINQ to XML
			// sequence is being enumerated would disturb that enumeration.
			foreach (T element in Elements<T>().ToArray()) {
				element.Remove();
			}
		}

		public void RemoveAttribute(XName name) {
			MvisxAttribute attribute = GetAttribute(name);
			if (attribute != null) {
				attribute.Remove();
			}
		}

		public void RemoveAnnotations(Type type) {
			XElement.RemoveAnnotations(type);
		}

		public void RemoveAnnotations<T>() where T : class {
			XElement.RemoveAnnotations<T>();
		}

		public void SetAttributeValue(XName name, object value) {
			// A wrapper would be turned into text instead of being attached as a node, so wrappers
			// are refused; a null value removes the attribute.
			if (value is MvisxObject) {
				throw new ArgumentException("Invalid value type.", "value");
			}

			XElement.SetAttributeValue(name, value);
		}

		public void SetValue(object value) {
			if (value is MvisxObject) {
				throw new ArgumentException("Invalid value type.", "value");
			}

			XElement.SetValue(value);
		}

		public void WriteTo(XmlWriter writer) {
			XElement.WriteTo(writer);
		}

		public bool Equals(MvisxElement other) {
			if (other == null) {
				return false;
			}

			if (ReferenceEquals(this, other)) {
				return true;
			}

			// XElement does not override Equals, so two wrappers are equal only when they wrap the
			// same XElement.
			return element.Equals(other.element);
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}

			if (ReferenceEquals(this, obj)) {
				return true;
			}

			// The exact runtime type must match, so a wrapper never equals a wrapper of another
			// class.
			return obj.GetType() == GetType() && Equals((MvisxElement) obj);
		}

		public override int GetHashCode() {
			return element.GetHashCode();
		}


		/// <summary>
		/// With type ns + "Foo" and prefix "t", the element gets xmlns:xsi, xmlns:t bound to ns,
		/// and xsi:type="t:Foo", which ResolveType reads back as ns + "Foo".
		/// </summary>
		protected static XElement CreateNewElementWithType(XName elementName, XName type,
		                                                   string typeNamespacePrefix) {
			if (elementName == null) {
				throw new ArgumentNullException("elementName");
			}

			if (type == null) {
				throw new ArgumentNullException("type");
			}

			if (typeNamespacePrefix == null) {
				throw new ArgumentNullException("typeNamespacePrefix");
			}

			if (String.IsNullOrWhiteSpace(typeNamespacePrefix)) {
				throw new ArgumentException("The typeNamespacePrefix must be a valid XML prefix.", "typeNamespacePrefix");
			}

			return new XElement(
				elementName,
				new XAttribute(XNamespace.Xmlns + "xsi", MvisxNamespaces.XmlShemaInstance),
				new XAttribute(XNamespace.Xmlns + typeNamespacePrefix, type.NamespaceName),
				new XAttribute(MvisxNamespaces.XmlShemaInstance + "type", typeNamespacePrefix + ":" + type.LocalName));
		}

		/// <summary>
		/// Declaring the element's own namespace under prefix makes serialization write names such
		/// as ep:Properties instead of a default namespace declaration.
		/// </summary>
		protected static XElement CreateNewElementWithPrefix(XName elementName, string prefix) {
			if (elementName == null) {
				throw new ArgumentNullException("elementName");
			}

			if (prefix == null) {
				throw new ArgumentNullException("prefix");
			}

			if (String.IsNullOrWhiteSpace(prefix)) {
				throw new ArgumentException("The typeNamespacePrefix must be a valid XML prefix.", "prefix");
			}

			return new XElement(
				elementName,
				new XAttribute(XNamespace.Xmlns + prefix, elementName.NamespaceName));
		}

		protected static XName ResolveType(XElement element) {
			// Splitting on ':' gives one part for an unprefixed type, which is resolved in the
			// default namespace, or two parts for prefix and local name; an empty part, as in
			// ":Foo", or a third part throws ArgumentException.
			string[] parts = ((string) element.Attribute(MvisxNamespaces.XmlShemaInstance + "type")).Split(':');
			if (parts.Any(String.IsNullOrWhiteSpace)) {
				throw new ArgumentException("Invalid XSI type format.");
			}

			switch (parts.Length) {
				case 1:
					return element.GetDefaultNamespace() + parts[0];
				case 2:
					return element.GetNamespaceOfPrefix(parts[0]) + parts[1];
				default:
					throw new ArgumentException("Invalid XSI type format.");
			}
		}
		

		protected virtual void OnChanged(object sender, XObjectChangeEventArgs e) {
			// Subscribers receive this wrapper as the sender, not the XObject that actually
			// changed; e still gives the kind of change.
			changed(this, e);
		}

		protected virtual void OnChanging(object sender, XObjectChangeEventArgs e) {
			changing(this, e);
		}

		protected MvisxElement ResolveElement(XElement element) {
			// An XElement without a wrapper gets one from the override, and that wrapper is cached
			// for later calls.
			// The override's wrapper adds itself to Associations in its constructor, so it is not
			// added again here (Mono's GetValue would throw on that second add).
			MvisxElement wrapper;
			return Associations.TryGetValue(element, out wrapper) ? wrapper : ResolveElementOverride(element);
		}

		/// <summary>
		/// Subclasses map known names to typed wrappers and fall back to this call, so names they
		/// do not know get MvisxUnknownElement.
		/// </summary>
		protected virtual MvisxElement ResolveElementOverride(XElement element) {
			return new MvisxUnknownElement(element);
		}


		public static bool operator ==(MvisxElement left, MvisxElement right) {
			// Static object.Equals covers null and then calls the virtual Equals(object) with its
			// exact-type check.
			return Equals(left, right);
		}

		public static bool operator !=(MvisxElement left, MvisxElement right) {
			return !Equals(left, right);
		}
	}
}
