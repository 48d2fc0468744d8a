// Stands in for DequeNet's Deque<T>: a double-ended queue (left = front, right = back), kept in
// the served Nito.Collections.Deque.
using System;

namespace DequeNet
{
    public class Deque<T>
    {
        private readonly Nito.Collections.Deque<T> items = new Nito.Collections.Deque<T>();

        public int Count
        {
            get { return this.items.Count; }
        }

        public bool IsEmpty
        {
            get { return this.items.Count == 0; }
        }

        public void PushRight(T item)
        {
            this.items.AddToBack(item);
        }

        public T PopLeft()
        {
            this.ThrowIfEmpty();
            return this.items.RemoveFromFront();
        }

        public T PopRight()
        {
            this.ThrowIfEmpty();
            return this.items.RemoveFromBack();
        }

        public T PeekRight()
        {
            this.ThrowIfEmpty();
            return this.items[this.items.Count - 1];
        }

        private void ThrowIfEmpty()
        {
            if (this.items.Count == 0)
            {
                throw new InvalidOperationException("The deque is empty.");
            }
        }
    }
}
