// Stands in for Xceed.Wpf.AvalonDock's XmlLayoutSerializer (Xceed.Wpf.AvalonDock.Layout.Serialization):
// writes which contents the layout holds, by content id, and reads them back into a new layout,
// asking the callback for each content; a content the callback leaves empty keeps the one the
// manager's layout held under that id.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        private readonly DockingManager manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            this.manager = manager;
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public void Serialize(TextWriter writer)
        {
            var contents = this.manager.Layout.Descendents().OfType<LayoutContent>()
                .Select(x => new XElement(x is LayoutDocument ? "LayoutDocument" : "LayoutAnchorable", new XAttribute("ContentId", x.ContentId ?? string.Empty)));
            new XElement("LayoutRoot", contents).Save(writer);
        }

        /// <summary>
        /// Documents go to the first document pane, anchorables to an anchorable pane; a content
        /// whose callback cancels is left out.
        /// </summary>
        public void Deserialize(TextReader reader)
        {
            var previous = this.manager.Layout.Descendents().OfType<LayoutContent>().ToList();
            var layout = new LayoutRoot();
            var documents = layout.RootPanel.Children.OfType<LayoutDocumentPane>().First();
            var anchorables = new LayoutAnchorablePane();
            foreach (var element in XElement.Load(reader).Elements())
            {
                LayoutContent content = element.Name == "LayoutDocument" ? (LayoutContent)new LayoutDocument() : new LayoutAnchorable();
                content.ContentId = (string)element.Attribute("ContentId");
                var args = new LayoutSerializationCallbackEventArgs(content);
                this.LayoutSerializationCallback?.Invoke(this, args);
                if (args.Cancel)
                {
                    continue;
                }

                if (content.Content == null)
                {
                    content.Content = previous.FirstOrDefault(x => x.ContentId == content.ContentId)?.Content;
                }

                if (content is LayoutDocument)
                {
                    documents.Children.Add(content);
                }
                else
                {
                    anchorables.Children.Add((LayoutAnchorable)content);
                }
            }

            if (anchorables.Children.Count > 0)
            {
                layout.RootPanel.Children.Add(anchorables);
            }

            this.manager.Layout = layout;
        }
    }

    public class LayoutSerializationCallbackEventArgs : CancelEventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model)
        {
            this.Model = model;
        }

        public LayoutContent Model { get; }
    }
}
