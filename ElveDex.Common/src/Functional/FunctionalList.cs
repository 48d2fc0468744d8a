/*
 * An immutable singly linked list made of nodes. Each node holds a head value, a tail node and a
 * cached count, and a shared Empty sentinel ends every chain. Add prepends, so enumeration runs
 * from the most recently added item back to the first. New lists reuse existing nodes as their
 * tails. Create over a sequence folds Add across it, so its result enumerates in reverse input
 * order, while Map and Clone reverse first to keep the order of the list they start from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElveDex.Common.Functional
{
    public static class FunctionalList
    {
        public static FunctionalList<T> Empty<T>()
        {
            return FunctionalList<T>.Empty;
        }

        public static FunctionalList<T> Create<T>(T head)
        {
            return new FunctionalList<T>(head);
        }

        public static FunctionalList<T> Create<T>(T head, FunctionalList<T> tail)
        {
            return new FunctionalList<T>(head, tail);
        }

        public static FunctionalList<T> Create<T>(IEnumerable<T> enumerable)
        {
            // Create of 1, 2, 3 adds 1, then 2, then 3, giving the list (3, 2, 1).
            return enumerable.Aggregate(Empty<T>(), (current, item) => current.Add(item));
        }
    }

    public class FunctionalList<T> : IEnumerable<T>
    {
        /// <summary>
        /// The sentinel's tail is itself, so Tail and RemoveHead on an empty list return Empty
        /// again instead of null.
        /// </summary>
        public static readonly FunctionalList<T> Empty = new FunctionalList<T>();

        private readonly T head;

        private readonly FunctionalList<T> tail;

        private readonly int count;

        /// <summary>
        /// A null tail means Empty; count is one more than the tail's, so Count is read without
        /// walking the chain.
        /// </summary>
        public FunctionalList(T head, FunctionalList<T> tail = null)
        {
            this.head = head;
            this.tail = tail ?? Empty;
            this.count = this.tail.count + 1;
        }

        private FunctionalList()
        {
            count = 0;
            tail = this;
        }

        public T Head
        {
            get
            {
                if (IsEmpty)
                {
                    throw new ArgumentOutOfRangeException("The list is empty.");
                }

                return head;
            }
        }

        public FunctionalList<T> Tail
        {
            get
            {
                return tail;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return count == 0;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public FunctionalList<T> Add(T item)
        {
            return new FunctionalList<T>(item, this);
        }

        public FunctionalList<T> ReplaceHead(T item)
        {
            if (IsEmpty)
            {
                throw new ArgumentOutOfRangeException("The list is empty.");
            }

            return new FunctionalList<T>(item, Tail);
        }

        public FunctionalList<T> RemoveHead()
        {
            return Tail;
        }

        public FunctionalList<TResult> Map<TResult>(Func<T, TResult> map)
        {
            // Reversing (3, 2, 1) yields 1, 2, 3, which Create adds back as map(3), map(2),
            // map(1), so mapped values keep the original order.
            return FunctionalList.Create(this.Reverse().Select(map));
        }

        public FunctionalList<T> Clone()
        {
            return FunctionalList.Create(this.Reverse());
        }

        public override string ToString()
        {
            return "(" + string.Join(", ", this) + ")";
        }

        public IEnumerator<T> GetEnumerator()
        {
            var list = this;
            while (!list.IsEmpty)
            {
                yield return list.Head;
                list = list.Tail;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
