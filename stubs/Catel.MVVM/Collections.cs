// Stand-in for Catel.Collections' FastObservableCollection: an observable collection whose change
// notifications can be held back while it is filled, and raised once as a reset afterwards.
namespace Catel.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public class FastObservableCollection<T> : ObservableCollection<T>
    {
        private int suspensionCount;

        public void AddRange(IEnumerable<T> items)
        {
            // Each Add raises its own change notification unless a suspension is open, while
            // Catel's AddRange suspends notifications itself and raises them once.
            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Disposing the returned token ends the suspension; the outermost one raises the reset.
        /// </summary>
        public IDisposable SuspendChangeNotifications()
        {
            this.suspensionCount++;
            return new SuspensionToken(this);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.suspensionCount == 0)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.suspensionCount == 0)
            {
                base.OnPropertyChanged(e);
            }
        }

        private void Resume()
        {
            if (--this.suspensionCount == 0)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private sealed class SuspensionToken : IDisposable
        {
            private FastObservableCollection<T> collection;

            public SuspensionToken(FastObservableCollection<T> collection)
            {
                this.collection = collection;
            }

            public void Dispose()
            {
                if (this.collection != null)
                {
                    this.collection.Resume();
                    this.collection = null;
                }
            }
        }
    }
}
