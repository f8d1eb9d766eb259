using System;
using System.Collections.Generic;

namespace Obrebex.Threading
{
    /// <summary>
    /// A queue that gives back the value with the highest priority first, and among equal
    /// priorities the one enqueued first. Enqueue, Dequeue and Count lock, so work can be queued
    /// from another thread.
    /// </summary>
    public class PriorityQueue<TPriority, TValue>
    {
        // Highest priority sorts first; each priority keeps its own first in, first out queue.
        private readonly SortedDictionary<TPriority, Queue<TValue>> _queues =
            new SortedDictionary<TPriority, Queue<TValue>>(
                Comparer<TPriority>.Create((a, b) => Comparer<TPriority>.Default.Compare(b, a)));
        private readonly object _lock = new object();
        private int _count;

        public int Count
        {
            get { lock (_lock) { return _count; } }
        }

        public void Enqueue(TPriority priority, TValue value)
        {
            lock (_lock)
            {
                Queue<TValue> queue;
                if (!_queues.TryGetValue(priority, out queue))
                {
                    queue = new Queue<TValue>();
                    _queues.Add(priority, queue);
                }

                queue.Enqueue(value);
                _count++;
            }
        }

        /// <summary>
        /// Removes and returns the highest priority entry. Throws InvalidOperationException when
        /// the queue is empty, as Queue&lt;T&gt;.Dequeue does.
        /// </summary>
        public KeyValuePair<TPriority, TValue> Dequeue()
        {
            lock (_lock)
            {
                if (_count == 0)
                {
                    throw new InvalidOperationException("PriorityQueue is empty.");
                }

                using (var first = _queues.GetEnumerator())
                {
                    first.MoveNext();
                    TPriority priority = first.Current.Key;
                    Queue<TValue> queue = first.Current.Value;

                    TValue value = queue.Dequeue();
                    if (queue.Count == 0)
                    {
                        _queues.Remove(priority);
                    }

                    _count--;
                    return new KeyValuePair<TPriority, TValue>(priority, value);
                }
            }
        }
    }
}
