/*
 * Reads parameter properties from the child elements of one XML element, looked up by local name
 * in that element's default namespace. A lookup returns the first matching child's text. When no
 * child matches, it returns null or the caller's default. GetLock hands out one lock object per
 * instance.
 */
using System.Xml.Linq;
using Basler.Pylon.Controls.Common.Cameras;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
    class SfncAdvancedParameterAccess : IAdvancedParameterAccess
    {
        private readonly XElement element;
        private readonly XNamespace defaultNamespace;
        private readonly object syncRoot = new object();

        public SfncAdvancedParameterAccess(XElement element)
        {
            this.element = element;
            // Cached so every lookup qualifies names with the same namespace; a child in any other
            // namespace is not found.
            this.defaultNamespace = element.GetDefaultNamespace();
        }

        public bool ContainsProperty(string name)
        {
            var element = this.element.Element(defaultNamespace + name);
            return element != null;
        }

        public string GetProperty(string name)
        {
            var element = this.element.Element(defaultNamespace + name);
            if (element == null)
            {
                return null;
            }

            return element.Value;
        }

        public string GetPropertyOrDefault(string key, string defaultValue)
        {
            var element = this.element.Element(defaultNamespace + key);
            if (element == null)
            {
                return defaultValue;
            }

            return element.Value;
        }

        public void SetProperty(string key, string value)
        {
            
        }

        public void Refresh()
        {
            
        }

        public object GetLock()
        {
            return syncRoot;
        }
    }
}
