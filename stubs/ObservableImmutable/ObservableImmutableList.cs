// Stand-in for the ObservableImmutable package, which no registry here serves.
// A small list over System.Collections.Immutable with the members that PASESA calls; it raises
// CollectionChanged on the synchronization context (the WPF dispatcher) it was created on, since
// the lists are filled from worker threads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Threading;

namespace ObservableImmutable
{
    public class ObservableImmutableList<T> : IReadOnlyList<T>, IList, INotifyCollectionChanged
    {
        private readonly object _lock = new object();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private ImmutableList<T> _items = ImmutableList<T>.Empty;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Replaces the list with what the operation returns; null leaves it unchanged.
        /// </summary>
        public bool DoOperation(Func<ImmutableList<T>, ImmutableList<T>> operation)
        {
            lock (_lock)
            {
                ImmutableList<T> result = operation(_items);
                if (result == null)
                {
                    return false;
                }
                _items = result;
            }
            RaiseReset();
            return true;
        }

        /// <summary>
        /// Adds the item that the function returns for the current list.
        /// </summary>
        public void DoAdd(Func<ImmutableList<T>, T> valueProvider)
        {
            lock (_lock)
            {
                _items = _items.Add(valueProvider(_items));
            }
            RaiseReset();
        }

        public void Add(T item)
        {
            DoAdd(currentItems => item);
        }

        public void Clear()
        {
            DoOperation(currentItems => currentItems.Clear());
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void RaiseReset()
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler == null)
            {
                return;
            }
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            if (_context == null || _context == SynchronizationContext.Current)
            {
                handler(this, args);
            }
            else
            {
                _context.Send(state => handler(this, args), null);
            }
        }

        // Read-only IList, so that WPF views index the list instead of copying it.
        object IList.this[int index]
        {
            get { return _items[index]; }
            set { throw new NotSupportedException(); }
        }
        bool IList.IsReadOnly { get { return true; } }
        bool IList.IsFixedSize { get { return false; } }
        bool IList.Contains(object value) { return value is T && _items.Contains((T)value); }
        int IList.IndexOf(object value) { return value is T ? _items.IndexOf((T)value) : -1; }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return _lock; } }
    }
}
