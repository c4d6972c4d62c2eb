/*
 * Keeps one FIFO bucket per priority in a dictionary sorted in reverse, so its first entry holds
 * the greatest priority; Dequeue drops a bucket once it is emptied, and m_count tracks the
 * elements across all buckets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELDEBEX.Utils.Collection;

/// <summary>
/// Hands out the element of the greatest priority first, and among equal priorities the one
/// enqueued first.
/// </summary>
public class PriorityQueue<TElement, TPriority>
{
    private readonly SortedDictionary<TPriority, Queue<TElement>> m_queues =
        new SortedDictionary<TPriority, Queue<TElement>>(
            Comparer<TPriority>.Create((x, y) => Comparer<TPriority>.Default.Compare(y, x)));
    private int m_count;

    public int Count => m_count;

    public void Enqueue(TElement element, TPriority priority)
    {
        if (!m_queues.TryGetValue(priority, out var queue))
        {
            queue = new Queue<TElement>();
            m_queues.Add(priority, queue);
        }

        queue.Enqueue(element);
        m_count++;
    }

    public TElement Peek()
    {
        return Head().Value.Peek();
    }

    public TElement Dequeue()
    {
        var head = Head();
        var element = head.Value.Dequeue();
        if (head.Value.Count == 0)
        {
            // Without this, Head could return an empty bucket and Peek would fail on it.
            m_queues.Remove(head.Key);
        }

        m_count--;
        return element;
    }

    public void Clear()
    {
        m_queues.Clear();
        m_count = 0;
    }

    private KeyValuePair<TPriority, Queue<TElement>> Head()
    {
        if (m_count == 0)
        {
            // Both Peek and Dequeue on an empty queue end here.
            throw new InvalidOperationException("The queue is empty.");
        }

        return m_queues.First();
    }
}
