/*
 * Keeps a read-only list of projected items in step with a source observable list. A supplied
 * function turns each source item into a target item, and every change event on the source is
 * replayed on the target at the same indices. Target items that implement IDisposable are
 * collected as they are created. They are disposed together when this collection is disposed,
 * which also detaches it from the source. Items moved in the source are moved in the target
 * without being created again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using Catel.Collections;

namespace ElveDex.Common
{
    public class SynchronizedObservableCollection<TSourceItem, TTargetItem, TSourceCollection> : ReadOnlyObservableCollection<TTargetItem>, IDisposable
        where TSourceCollection: IList<TSourceItem>, INotifyCollectionChanged
    {
        private readonly TSourceCollection sourceCollection;
        private readonly Func<TSourceItem, TTargetItem> targetItemProvider;
        /// <summary>
        /// Holds every disposable target item ever created, including ones later removed, replaced
        /// or cleared, until Dispose.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public SynchronizedObservableCollection(TSourceCollection sourceCollection, Func<TSourceItem, TTargetItem> targetItemProvider) : base(new ObservableCollection<TTargetItem>())
        {
            this.sourceCollection = sourceCollection;
            this.targetItemProvider = targetItemProvider;

            sourceCollection.CollectionChanged += OnSourceCollectionChanged;

            LoadTargetCollection();
        }

        private void LoadTargetCollection()
        {
            Enumerable.Range(0, sourceCollection.Count)
             .ForEach(i => InsertTargetItem(sourceCollection[i], i));
        }

        private void InsertTargetItem(TSourceItem x, int index)
        {
            var targetItem = CreateTargetItem(x);
            Items.Insert(index, targetItem);
        }

        private void RemoveTargetItem(TSourceItem x, int index)
        {
            Items.RemoveAt(index);
        }

        private TTargetItem CreateTargetItem(TSourceItem sourceItem)
        {
            var targetItem = targetItemProvider(sourceItem);

            var disposable = targetItem as IDisposable;
            if (disposable != null)
            {
                disposables.Add(disposable);
            }

            return targetItem;
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Rebuilds every target from the source, calling the provider again for each item.
                case NotifyCollectionChangedAction.Reset:
                {
                    Items.Clear();
                    LoadTargetCollection();

                    break;
                }
                case NotifyCollectionChangedAction.Add:
                {
                    // Reverse insertion at one index keeps the order: new items a, b at 4 put b at
                    // 4, then a at 4, leaving a at 4 and b at 5.
                    e.NewItems
                     .OfType<TSourceItem>()
                     .Reverse()
                     .ForEach(x => InsertTargetItem(x, e.NewStartingIndex));

                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    // Each removal shifts later targets down, so every removed item is taken from
                    // the same index.
                    e.OldItems
                     .OfType<TSourceItem>()
                     .ForEach(x => RemoveTargetItem(x, e.OldStartingIndex));

                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    // Replacement creates fresh targets through the provider, and they overwrite
                    // the old targets in place.
                    e.NewItems
                     .OfType<TSourceItem>()
                     .Select((x, i) => new { x, i })
                     .ForEach(y => Items[e.NewStartingIndex + y.i] = CreateTargetItem(y.x));

                    break;
                }
                case NotifyCollectionChangedAction.Move:
                {

                    var range = Items.Skip(e.OldStartingIndex).Take(e.OldItems.Count).ToArray();
                    var rangeCount = e.OldItems.Count;

                    Enumerable.Range(0, rangeCount)
                     .ForEach(_ => Items.RemoveAt(e.OldStartingIndex));

                    // A forward move allows for the removed items: moving one item from 0 to 2
                    // removes it at 0 and reinserts it at 2 - 1 + 1 = 2.
                    var targetIndex = e.NewStartingIndex > e.OldStartingIndex ? 
                        e.NewStartingIndex - rangeCount + 1 : 
                        e.NewStartingIndex;

                    range.Reverse().ForEach(x => Items.Insert(targetIndex, x));

                    break;
                }
                // All five defined actions are handled above, so only an undefined action value
                // reaches this case.
                default:
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Disposes created target items and detaches the handler from the source.
        /// </summary>
        public void Dispose()
        {
            sourceCollection.CollectionChanged -= OnSourceCollectionChanged;
            disposables.Dispose();
        }
    }
}
