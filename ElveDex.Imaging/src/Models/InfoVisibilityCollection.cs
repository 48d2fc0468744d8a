/*
 * Maps each info item type to its visibility entry; a type without an entry counts as hidden.
 */
using System.Collections.Generic;

namespace ElveDex.Imaging.Models
{
    public class InfoVisibilityCollection : Dictionary<InfoItemType, InfoVisisbilityItem>
    {
        public InfoVisibilityCollection()
        {
            
        }

        public InfoVisibilityCollection(int capacity) : base(capacity)
        {
        }

        public bool IsVisible(InfoItemType key)
        {
            // A missing key returns false instead of throwing.
            if (!ContainsKey(key)) return false;
            return this[key].Visible;
        }

    }
}
