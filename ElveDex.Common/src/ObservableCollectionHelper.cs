/*
 * Builds live views over collections. One helper concatenates several sequences into a single
 * observable view through OLinq queries. The other wraps a read-only observable collection in a
 * SynchronizedObservableCollection that projects each item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OLinq;

namespace ElveDex.Common
{
    public static class ObservableCollectionHelper
    {
        public static ObservableView<T> AggregateToObservableView<T>(params IEnumerable<T>[] collections)
        {
            return AggregateToObservableView<T>(collections.AsEnumerable());
        }

        public static ObservableView<T> AggregateToObservableView<T>(this IEnumerable<IEnumerable<T>> collections)
        {
            var observableQueries = collections.Select(x => x.AsObservableQuery()).ToArray();

            // A single query is used as is, and several are chained with Concat; an empty input
            // makes First throw InvalidOperationException.
            IQueryable<T> result = (observableQueries.Length <= 1)
             ? observableQueries.First()
             : observableQueries.Aggregate<IQueryable<T>>((acc, item) => acc.Concat(item));

            return ((IEnumerable<T>)result).AsObservableQuery().ToObservableView();
        }

        public static ReadOnlyObservableCollection<TTargetItem> ToSyncronizedObservableCollection<TSourceItem, TTargetItem>(this ReadOnlyObservableCollection<TSourceItem> sourceCollection, System.Func<TSourceItem, TTargetItem> targetItemProvider)
        {
            // The returned object is a SynchronizedObservableCollection; detaching it from the
            // source needs a cast to IDisposable to reach Dispose.
            return new SynchronizedObservableCollection<TSourceItem, TTargetItem, ReadOnlyObservableCollection<TSourceItem>>(sourceCollection, targetItemProvider);
        }
    }
}
