/*
 * Wraps an XAttribute so attributes can sit beside elements as MvisxObject children and can be
 * read through typed conversions. FromXAttribute keeps one wrapper per XAttribute in a weak table,
 * so repeated lookups through an element return the same instance while the attribute is alive.
 * Equality and hashing defer to the wrapped XAttribute, so two wrappers of one attribute compare
 * equal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public sealed class MvisxAttribute : MvisxObject, IEquatable<MvisxAttribute> {
		/// <summary>
		/// Weak keys let a wrapper be collected together with its attribute, so the table does not
		/// keep it alive.
		/// </summary>
		private static readonly ConditionalWeakTable<XAttribute, MvisxAttribute> Associations
			= new ConditionalWeakTable<XAttribute, MvisxAttribute>();

		private readonly XAttribute attribute;

		/// <summary>
		/// A wrapper made here is not entered in Associations; a later FromXAttribute call for its
		/// XAttribute builds a second wrapper, which still compares equal to this one.
		/// </summary>
		public MvisxAttribute(XName name, object value) : this(new XAttribute(name, value)) {
		}

		private MvisxAttribute(XAttribute attribute) {
			this.attribute = attribute;
		}


		public string Value {
			get { return attribute.Value; }
			set { attribute.Value = value; }
		}

		public XName Name {
			get { return attribute.Name; }
		}

		public XAttribute XAttribute {
			get { return attribute; }
		}


		public static MvisxAttribute FromXAttribute(XAttribute attribute) {
			if (attribute == null) {
				throw new ArgumentNullException("attribute");
			}

			// GetValue creates and stores a wrapper on the first lookup and returns the stored one
			// afterwards.
			return Associations.GetValue(attribute, x => new MvisxAttribute(x));
		}

		public void Remove() {
			attribute.Remove();
		}

		public void SetValue(object value) {
			attribute.SetValue(value);
		}

		public override string ToString() {
			return attribute.ToString();
		}


		public bool Equals(MvisxAttribute other) {
			if (other == null) {
				return false;
			}

			if (ReferenceEquals(this, other)) {
				return true;
			}

			// XAttribute does not override Equals, so this tests identity of the underlying
			// attribute.
			return attribute.Equals(other.attribute);
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}

			if (ReferenceEquals(this, obj)) {
				return true;
			}

			return obj is MvisxAttribute && Equals((MvisxAttribute) obj);
		}

		public override int GetHashCode() {
			return attribute.GetHashCode();
		}


		/// <summary>
		/// These conversions delegate to XAttribute's explicit operators, which parse XML Schema
		/// forms (for example "1" converts to true). Non-nullable targets need a non-null wrapper;
		/// nullable targets and string return null for a null wrapper.
		/// </summary>
		public static explicit operator DateTime(MvisxAttribute attribute) {
			return (DateTime) attribute.attribute;
		}

		public static explicit operator DateTime? (MvisxAttribute attribute) {
			return attribute != null ? (DateTime?) attribute.attribute : null;
		}

		public static explicit operator DateTimeOffset(MvisxAttribute attribute) {
			return (DateTimeOffset) attribute.attribute;
		}

		public static explicit operator DateTimeOffset? (MvisxAttribute attribute) {
			return attribute != null ? (DateTimeOffset?) attribute.attribute : null;
		}

		public static explicit operator TimeSpan(MvisxAttribute attribute) {
			return (TimeSpan) attribute.attribute;
		}

		public static explicit operator TimeSpan? (MvisxAttribute attribute) {
			return attribute != null ? (TimeSpan?) attribute.attribute : null;
		}

		public static explicit operator Guid(MvisxAttribute attribute) {
			return (Guid) attribute.attribute;
		}

		public static explicit operator Guid? (MvisxAttribute attribute) {
			return attribute != null ? (Guid?) attribute.attribute : null;
		}

		public static explicit operator bool(MvisxAttribute attribute) {
			return (bool) attribute.attribute;
		}

		public static explicit operator bool? (MvisxAttribute attribute) {
			return attribute != null ? (bool?) attribute.attribute : null;
		}

		public static explicit operator Int32(MvisxAttribute attribute) {
			return (Int32) attribute.attribute;
		}

		public static explicit operator Int32? (MvisxAttribute attribute) {
			return attribute != null ? (int?) attribute.attribute : null;
		}

		public static explicit operator Int64(MvisxAttribute attribute) {
			return (Int64) attribute.attribute;
		}

		public static explicit operator Int64? (MvisxAttribute attribute) {
			return attribute != null ? (long?) attribute.attribute : null;
		}

		public static explicit operator double(MvisxAttribute attribute) {
			return (double) attribute.attribute;
		}

		public static explicit operator double? (MvisxAttribute attribute) {
			return attribute != null ? (double?) attribute.attribute : null;
		}

		public static explicit operator decimal(MvisxAttribute attribute) {
			return (decimal) attribute.attribute;
		}

		public static explicit operator decimal? (MvisxAttribute attribute) {
			return attribute != null ? (decimal?) attribute.attribute : null;
		}

		public static explicit operator string(MvisxAttribute attribute) {
			return attribute != null ? (string) attribute.attribute : null;
		}


		public static bool operator ==(MvisxAttribute left, MvisxAttribute right) {
			// Static object.Equals handles null on either side and then calls the virtual
			// Equals(object).
			return Equals(left, right);
		}

		public static bool operator !=(MvisxAttribute left, MvisxAttribute right) {
			return !Equals(left, right);
		}
	}
}
