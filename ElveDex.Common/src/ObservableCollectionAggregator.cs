/*
 * Presents several observable lists as one read-only list, with their items laid end to end, and
 * keeps it in step as the sources change. Each source's change event becomes the same edit on the
 * combined list after the source's offset is added to the event's indices. The offset is where
 * that source's items begin in the combined list. Offsets are rebuilt on reset and shifted on add
 * and remove. Replace and move leave the counts, and so the offsets, unchanged. Dispose detaches
 * the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Catel.Collections;

namespace ElveDex.Common
{
    public class ObservableCollectionAggregator<TItem, TCollection> : ReadOnlyObservableCollection<TItem>, IDisposable
        where TCollection : IList<TItem>, INotifyCollectionChanged
    {
        private readonly TCollection[] collections;
        /// <summary>
        /// Index in the combined list where each source's items begin; for sources of 3, 2 and 4
        /// items this holds 0, 3 and 5.
        /// </summary>
        private readonly int[] collectionOffsets;
        /// <summary>
        /// Maps each source back to its position; passing the same source instance twice makes
        /// ToDictionary throw in the constructor.
        /// </summary>
        private readonly Dictionary<TCollection, int> collectionIndicies;
        private bool disposed;

        public ObservableCollectionAggregator(IEnumerable<TCollection> collections) : base(new ObservableCollection<TItem>())
        {
            this.collections = collections.ToArray();

            this.collections.ForEach(x => x.CollectionChanged += OnCollectionChanged);

            collectionIndicies = this.collections.Select((x, i) => new {x, i}).ToDictionary(x => x.x, x => x.i);
            collectionOffsets = new int[this.collections.Length];

            LoadTargetCollection();
            
            InitCollectionOffsets();
        }

        private void InitCollectionOffsets()
        {
            var offset = 0;
            for (var i = 0; i < collections.Length; i++)
            {
                collectionOffsets[i] = offset;
                offset += collections[i].Count;
            }
        }

        private void LoadTargetCollection()
        {
            collections.SelectMany(x => x).ForEach(Items.Add);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = (TCollection)sender;

            var collectionIndex = collectionIndicies[collection];
            var offset = collectionOffsets[collectionIndex];

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    {
                        // just recreate whole collection

                        Items.Clear();

                        LoadTargetCollection();

                        InitCollectionOffsets();

                        break;
                    }
                case NotifyCollectionChangedAction.Add:
                    {
                        // Inserting in reverse at one index leaves the new items in order: with
                        // offset 5, start 2 and items a, b, b goes in at 7, then a goes in at 7
                        // and pushes b to 8.
                        e.NewItems
                         .OfType<TItem>()
                         .Reverse()
                         .ForEach(x => Items.Insert(offset + e.NewStartingIndex, x));

                        // Only sources after the changed one now start later; its own offset stays
                        // the same.
                        PushOffsets(collectionIndex + 1, e.NewItems.Count);

                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Each removal shifts the following items down, so every old item is
                        // removed at the same index.
                        e.OldItems
                         .OfType<TItem>()
                         .ForEach(x => Items.RemoveAt(offset + e.OldStartingIndex));

                        PushOffsets(collectionIndex + 1, -e.OldItems.Count);

                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        e.NewItems
                         .OfType<TItem>()
                         .Select((x, i) => new { x, i })
                         .ForEach(y => Items[offset + e.NewStartingIndex + y.i] = y.x);

                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {

                        var range = Items.Skip(offset + e.OldStartingIndex).Take(e.OldItems.Count).ToArray();
                        var rangeCount = e.OldItems.Count;

                        Enumerable.Range(0, rangeCount)
                         .ForEach(_ => Items.RemoveAt(offset + e.OldStartingIndex));

                        // A forward move allows for the items already removed: one item moved from
                        // 1 to 3 is removed at 1 and inserted at 3 - 1 + 1 = 3.
                        var targetIndex = e.NewStartingIndex > e.OldStartingIndex ? e.NewStartingIndex - rangeCount + 1 : e.NewStartingIndex;

                        range.Reverse().ForEach(x => Items.Insert(offset + targetIndex, x));

                        break;
                    }
            }
        }

        private void PushOffsets(int fromCollectionIndex, int countDelta)
        {
            var count = collections.Length;

            if (fromCollectionIndex >= count)
            {
                return;
            }

            for (var i = fromCollectionIndex; i < count; i++)
            {
                collectionOffsets[i] += countDelta;
            }
        }

        /// <summary>
        /// The flag ensures that repeated calls detach the handlers only once.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                collections.ForEach(x => x.CollectionChanged -= OnCollectionChanged);
                disposed = true;
            }
        }
    }
}
