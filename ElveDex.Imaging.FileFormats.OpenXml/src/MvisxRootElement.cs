/*
 * Adds document-level behavior to a top-level element: loading from a stream, a change flag and a
 * save request. Any change in the tree sets HasChanges; Save raises SaveRequested and clears the
 * flag only when a handler reports success by setting IsSaved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml {
	public abstract class MvisxRootElement : MvisxElement {
		public event EventHandler<MvisxRootElementSaveEventArgs> SaveRequested;
		public bool HasChanges { get; private set; }


		protected MvisxRootElement(XElement element) : base(element) {
		}

		protected MvisxRootElement(XName name) : base(name) {
		}

		protected MvisxRootElement(XName name, IEnumerable<MvisxObject> children) : base(name, children) {
		}

		protected MvisxRootElement(XName name, params MvisxObject[] children) : base(name, children) {
		}

		protected MvisxRootElement(MvisxElement element) : base(element) {
		}


		public static T Load<T>(Stream stream) where T : MvisxRootElement {
			XElement element = XElement.Load(stream, LoadOptions.PreserveWhitespace);
			// T needs a public constructor that takes one XElement, or CreateInstance throws
			// MissingMethodException.
			return (T) Activator.CreateInstance(typeof (T), element);
		}

		public void Save() {
			var args = new MvisxRootElementSaveEventArgs();

			OnSaveRequested(args);

			// With no handler, or when no handler sets IsSaved, HasChanges stays true.
			if (args.IsSaved) {
				HasChanges = false;
			}
		}


		protected override void OnChanged(object sender, XObjectChangeEventArgs e) {
			HasChanges = true;
			base.OnChanged(sender, e);
		}

		protected virtual void OnSaveRequested(MvisxRootElementSaveEventArgs e) {
			var handler = SaveRequested;
			if (handler != null) {
				handler(this, e);
			}
		}
	}
}
