/*
 * Ties a package part to a typed root document. The document is loaded from the part's stream on
 * first access and written back when it raises SaveRequested. The part subscribes to that event on
 * each document it holds. The handler overwrites the part's stream with the document's XML and
 * marks the request as saved. Assigning a new document unsubscribes the old one and saves at once,
 * while SaveOverride saves only a loaded document that reports changes.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxElementPart<TDocument> : MvisxPart
        where TDocument : MvisxRootElement
    {
        private TDocument document;
        /// <summary>
        /// Lets the getter read the stream only once, and lets SaveOverride skip parts that were
        /// never opened.
        /// </summary>
        private bool loaded = false;

        public MvisxElementPart(MvisxPackage package, PackagePart part, string id)
            : base(package, part, id)
        {
        }

        public TDocument Document
        {
            get
            {
                if (!this.loaded)
                {
                    using (Stream stream = this.GetStream(FileMode.Open, FileAccess.Read))
                    {
                        this.document = MvisxRootElement.Load<TDocument>(stream);
                        this.document.SaveRequested += OnSaveRequested;

                        this.loaded = true;
                    }
                }

                return document;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Unhooking the old document stops it from writing into this part after it has
                // been replaced.
                if (document != null)
                {
                    this.document.SaveRequested -= OnSaveRequested;
                }

                this.document = value;
                this.document.SaveRequested += OnSaveRequested;
                this.loaded = true;
                document.Save();
            }
        }

        protected override void SaveOverride()
        {
            // Checking loaded first keeps a save from reading an untouched part only to find
            // nothing changed.
            if (this.loaded && this.Document.HasChanges)
            {
                this.Document.Save();
            }
        }

        private void OnSaveRequested(object sender, MvisxRootElementSaveEventArgs e)
        {
            // FileMode.Create truncates the stream, so the whole part is replaced rather than
            // appended to.
            using (Stream stream = GetStream(FileMode.Create, FileAccess.Write))
            {
                this.document.XElement.Save(stream, SaveOptions.OmitDuplicateNamespaces);
                e.IsSaved = true;
            }
        }
    }
}
