// Stands in for OLinq's observable queries: LINQ over live sources whose results follow the
// sources' INotifyCollectionChanged, and ObservableView<T>, a bindable live view of such a query.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace OLinq
{
    public static class ObservableQueryExtensions
    {
        public static ObservableQuery<T> AsObservableQuery<T>(this IEnumerable<T> source)
        {
            return source as ObservableQuery<T> ?? new ObservableQuery<T>(source);
        }
    }

    internal interface IObservableQuerySource
    {
        IEnumerable Source { get; }

        IQueryable AsQueryable();
    }

    /// <summary>
    /// A query over observable sources. Queryable operators build on its expression; each
    /// enumeration runs the expression against the sources as they are now.
    /// </summary>
    public sealed class ObservableQuery<T> : IOrderedQueryable<T>, IObservableQuerySource
    {
        private readonly IEnumerable<T> source;

        internal ObservableQuery(IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.source = source;
            this.Expression = Expression.Constant(this);
        }

        internal ObservableQuery(Expression expression)
        {
            this.Expression = expression;
        }

        public Expression Expression { get; }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return ObservableQueryProvider.Instance; }
        }

        IEnumerable IObservableQuerySource.Source
        {
            get { return this.source; }
        }

        IQueryable IObservableQuerySource.AsQueryable()
        {
            return this.source.AsQueryable();
        }

        public ObservableView<T> ToObservableView()
        {
            return new ObservableView<T>(this);
        }

        public IEnumerator<T> GetEnumerator()
        {
            if (this.source != null)
            {
                return this.source.GetEnumerator();
            }

            return ((IEnumerable<T>)new EnumerableQuery<T>(ObservableQueryProvider.ToEnumerable(this.Expression))).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The sources under this query that report their changes.
        /// </summary>
        internal IEnumerable<INotifyCollectionChanged> GetObservableSources()
        {
            var finder = new SourceFinder();
            finder.Visit(this.Expression);
            return finder.Sources.Select(x => x.Source).OfType<INotifyCollectionChanged>().Distinct();
        }

        private class SourceFinder : ExpressionVisitor
        {
            public readonly List<IObservableQuerySource> Sources = new List<IObservableQuerySource>();

            protected override Expression VisitConstant(ConstantExpression node)
            {
                var query = node.Value as IObservableQuerySource;
                if (query != null)
                {
                    this.Sources.Add(query);
                }

                return node;
            }
        }
    }

    internal sealed class ObservableQueryProvider : IQueryProvider
    {
        public static readonly ObservableQueryProvider Instance = new ObservableQueryProvider();

        private static readonly IQueryProvider EnumerableProvider = new EnumerableQuery<object>(new object[0]);

        public IQueryable CreateQuery(Expression expression)
        {
            var elementType = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(
                typeof(ObservableQuery<>).MakeGenericType(elementType),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new object[] { expression },
                null);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new ObservableQuery<TElement>(expression);
        }

        public object Execute(Expression expression)
        {
            return EnumerableProvider.Execute(ToEnumerable(expression));
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return EnumerableProvider.Execute<TResult>(ToEnumerable(expression));
        }

        /// <summary>
        /// Puts each source query's own sequence in its place, so LINQ to Objects can run the
        /// expression.
        /// </summary>
        internal static Expression ToEnumerable(Expression expression)
        {
            return new SourceReplacer().Visit(expression);
        }

        private class SourceReplacer : ExpressionVisitor
        {
            protected override Expression VisitConstant(ConstantExpression node)
            {
                var query = node.Value as IObservableQuerySource;
                return query != null && query.Source != null ? Expression.Constant(query.AsQueryable()) : node;
            }
        }
    }

    /// <summary>
    /// A read-only live view of a query: it re-reads the query whenever one of its sources changes
    /// and then raises a Reset.
    /// </summary>
    public sealed class ObservableView<T> : IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable
    {
        private readonly ObservableQuery<T> query;
        private readonly List<INotifyCollectionChanged> sources;
        private List<T> items;

        internal ObservableView(ObservableQuery<T> query)
        {
            this.query = query;
            this.items = query.ToList();
            this.sources = query.GetObservableSources().ToList();
            foreach (var source in this.sources)
            {
                source.CollectionChanged += this.OnSourceChanged;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return this.items.Count; }
        }

        public T this[int index]
        {
            get { return this.items[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Dispose()
        {
            foreach (var source in this.sources)
            {
                source.CollectionChanged -= this.OnSourceChanged;
            }

            this.sources.Clear();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.items = this.query.ToList();
            var collectionChanged = this.CollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs("Count"));
                propertyChanged(this, new PropertyChangedEventArgs("Item[]"));
            }
        }
    }
}
