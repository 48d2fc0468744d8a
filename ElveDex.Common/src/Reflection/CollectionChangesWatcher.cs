/*
 * Tracks whether a collection or any of its items has changed since HasChanges was last reset, and
 * publishes each flip of that flag. Create hooks the collection's CollectionChanged event, and
 * every change event marks HasChanges. Each newly added item is handed to the supplied
 * itemWatcher, and that watcher's own HasChangesObservable also marks the flag. The event
 * subscription and the item watchers are kept in allWatchers so Dispose can release them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Catel.Collections;

namespace ElveDex.Common.Reflection
{
    public class CollectionChangesWatcher<TItem> : IChangesObserver, IDisposable
        where TItem : class, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Mixes the collection event subscription with the item watchers; Dispose disposes only
        /// the entries that implement IDisposable.
        /// </summary>
        private readonly List<object> allWatchers = new List<object>();

        private readonly Subject<bool> changesSubject = new Subject<bool>();

        private Func<TItem, IChangesObserver> itemWatcher;

        private bool hasChanges;
        #endregion
       
        #region Methods
        public static CollectionChangesWatcher<TItem> Create<TCollection>(
            TCollection source, Func<TItem, IChangesObserver> itemWatcher)
            where TCollection : ICollection<TItem>, INotifyCollectionChanged
        {
            var watcher = new CollectionChangesWatcher<TItem> { itemWatcher = itemWatcher };

            var collectionChangedSource = (INotifyCollectionChanged)source;

            // Disposing the subscription stored here detaches the handler from CollectionChanged
            // again.
            watcher.allWatchers.Add(Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                    h => collectionChangedSource.CollectionChanged += h, h => collectionChangedSource.CollectionChanged -= h).Subscribe(
                            y =>
                            {
                                watcher.OnCollectionChanged(y.EventArgs);
                            }));
            return watcher;
        }

        public void Dispose()
        {
            allWatchers.OfType<IDisposable>().ForEach(x => x.Dispose());
            allWatchers.Clear();
        }
        

        #region non-public methods
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Only items arriving in NewItems get a watcher; removals and resets still mark
                // the collection as changed below.
                e.NewItems.OfType<INotifyPropertyChanged>().Where(x => x != null).ForEach(SubscribeItem);
            }

            HasChanges = true;
        }

        private void SubscribeItem(INotifyPropertyChanged item)
        {
            // The cast throws InvalidCastException if an added item is not a TItem.
            var watcher = itemWatcher((TItem)item);

            watcher.HasChangesObservable.Subscribe(x =>
                    {
                        HasChanges = true;
                    });

            allWatchers.Add(watcher);
        }
        #endregion
        #endregion

        #region Properties
        public IObservable<bool> HasChangesObservable
        {
            get
            {
                return changesSubject;
            }
        }

        public bool HasChanges
        {
            get
            {
                return hasChanges;
            }
            set
            {
                // Emits only on real transitions: after false becomes true, further changes emit
                // nothing until a caller sets HasChanges back to false.
                if (hasChanges == value)
                {
                    return;
                }
                hasChanges = value;
                changesSubject.OnNext(value);
            }
        }
        #endregion
    }
}
