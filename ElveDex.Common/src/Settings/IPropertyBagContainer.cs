/*
 * Gives a property bag for each key, and Clear resets the container.
 */
namespace ElveDex.Common.Settings
{
    public interface IPropertyBagContainer<TKey, TBagKey>
    {
        PropertyBag<TBagKey> this[TKey key]
        {
            get;
        }

        void Clear();
    }


}
