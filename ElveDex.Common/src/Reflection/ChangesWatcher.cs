/*
 * Tracks whether an object that raises PropertyChanged has been modified. Each watched property,
 * any collection it holds and any child watchers feed one Action, which sets HasChanges to true
 * and calls the handler given to Do. A watcher is built fluently with Create, then WatchOn for
 * each property, then Do. Every subscription goes into allWatchers so Dispose can release them
 * together. HasChangesObservable pushes only real flips of the flag, which lets a parent watcher
 * listen to a child's observable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Catel.Collections;
using ElveDex.Common.Extensions;

namespace ElveDex.Common.Reflection
{
    public class ChangesWatcher<TSource> : IChangesObserver, IHasChanges, IDisposable where TSource : class, INotifyPropertyChanged
    {
        private TSource source;
        private Action changeHandler;
        private bool hasChanges;

        private readonly List<object> allWatchers = new List<object>();
        private readonly Subject<bool> changesSubject = new Subject<bool>();

        public static ChangesWatcher<TSource> Create(TSource source)
        {
            return new ChangesWatcher<TSource> { source = source };
        }

        /// <summary>
        /// Monitor a change on a specified property.
        /// </summary>
        public ChangesWatcher<TSource> WatchOn<T1>(Expression<Func<TSource, T1>> propertyExpression)
        {
            var collectionSubscription = new SerialDisposable();
            // With startWithCurrent set to false, each value the stream emits re-hooks collection
            // changes before Action marks the change.
            var sub = source.FromNotifyPropertyChanged(propertyExpression, false, default(T1))
                 .Do(x => AttachSpecificHandlers(x, collectionSubscription))
                 .Subscribe(x => Action());

            // Hooks the value present now, so edits to a collection held by the property count
            // before the property is ever replaced.
            AttachSpecificHandlersToCurrentValue(propertyExpression, collectionSubscription);
            allWatchers.Add(sub);
            allWatchers.Add(collectionSubscription);
            return this;
        }

        public ChangesWatcher<TSource> WatchOn<TValue>(Expression<Func<TSource, TValue>> propertyExpression, Func<TValue, IChangesObserver> childWatcherSource) where TValue : class, INotifyPropertyChanged
        {
            var value = default(TValue);
            var collectionSubscription = new SerialDisposable();

            var root =
                source.FromNotifyPropertyChanged(propertyExpression, startWithCurrent: true, defaultValue: value)
                    .Do(x => AttachSpecificHandlers(x, collectionSubscription))
                    .Do(x =>
                    {
                        if (x == null)
                            return;
                        // Each non-null value gets its own child observer. Observers and their
                        // subscriptions collect in allWatchers and are released only by Dispose.
                        var observer = childWatcherSource(x);
                        allWatchers.Add(observer);
                        allWatchers.Add(observer.HasChangesObservable.Subscribe(y => Action()));
                    })
                    .Skip(1)
                    .Subscribe(x =>
                    {
                        // Skip(1) drops the first value the stream emits, requested with
                        // startWithCurrent set to true, so it does not count as a change; the Do
                        // steps above still ran for it.
                        Action();
                    });
            AttachSpecificHandlersToCurrentValue(propertyExpression, collectionSubscription);
            allWatchers.Add(root);
            allWatchers.Add(collectionSubscription);
            return this;
        }

        public ChangesWatcher<TSource> Do(Action changeHandler)
        {
            // Only one handler is kept, and a later Do replaces it. Action reads the field when it
            // fires, so Do may come before or after WatchOn.
            this.changeHandler = changeHandler;
            return this;
        }

        public void Dispose()
        {
            allWatchers.OfType<IDisposable>().ForEach(x => x.Dispose());
            allWatchers.Clear();
        }

        private void AttachSpecificHandlersToCurrentValue<T1>(Expression<Func<TSource, T1>> propertyExpression, SerialDisposable slot)
        {
            if (this.source == null)
                return;
            var propertyName = Type<TSource>.GetPropertyName(propertyExpression);
            var currentValue = Type<TSource>.GetValue(this.source, propertyName);
            AttachSpecificHandlers(currentValue, slot);
        }

        private void AttachSpecificHandlers<TProperty>(TProperty value, SerialDisposable slot)
        {
            // Setting the slot disposes its previous subscription. Switching the property to a new
            // collection therefore stops listening to the old one, and repeated attaches leave a
            // single subscription.
            slot.Disposable = null;
            if (value == null)
                return;
            // ReSharper disable once SuspiciousTypeConversion.Global
            var collection = value as INotifyCollectionChanged;
            if (collection != null)
            {
                slot.Disposable = Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(x => collection.CollectionChanged += x, x => collection.CollectionChanged -= x)
                    .Subscribe(
                        y => Action()
                        );
            }
        }

        private void Action()
        {
            HasChanges = true;
            if (changeHandler != null)
            {
                changeHandler();
            }
        }

        public IObservable<bool> HasChangesObservable { get { return changesSubject; } }

        public bool HasChanges
        {
            get
            {
                return hasChanges;
            }
            set
            {
                // Repeated changes keep the flag true and emit only once; setting it false and
                // then changing again emits true again. changeHandler still runs on every change.
                if (hasChanges == value)
                {
                    return;
                }
                hasChanges = value;
                changesSubject.OnNext(value);
            }
        }
    }
}
