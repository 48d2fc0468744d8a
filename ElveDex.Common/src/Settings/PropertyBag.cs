/*
 * Stores loosely typed values per key in PropertyBag, and groups bags under a second key in
 * PropertyBagContainer, which creates each bag on first access.
 */
using System.Collections.Generic;

namespace ElveDex.Common.Settings
{
    public class PropertyBag<TKey>
    {
        private Dictionary<TKey, object> properties = new Dictionary<TKey, object>();
        
        public object this[TKey key]
        {
            get
            {
                // A missing key reads as null, the same as a key explicitly set to null.
                return properties.ContainsKey(key) ? properties[key] : null;
            }
            set
            {
                properties[key] = value;
            }
        }
    }

    public class PropertyBagContainer<TKey, TBagKey> : IPropertyBagContainer<TKey, TBagKey>
    {
        private Dictionary<TKey, PropertyBag<TBagKey>> bags = new Dictionary<TKey, PropertyBag<TBagKey>>();

        public PropertyBag<TBagKey> this[TKey key]
        {
            get
            {
                if (!bags.ContainsKey(key))
                {
                    bags[key] = new PropertyBag<TBagKey>();
                }

                return bags[key];
            }
        }

        public void Clear()
        {
            // Bags already handed out keep their values but are no longer reachable here; the next
            // read creates a fresh empty bag.
            bags.Clear();
        }
    }
}
