/*
 * In-memory message queue. Messages go into a priority queue guarded by latchObject, and an
 * auto-reset event signals waiting receivers. Send enqueues a clone and then sets the event.
 * BeginReceive runs QueueMonitor asynchronously: it blocks in WaitOne until the queue holds
 * something, then raises ReceiveCompleted with empty arguments, and CallBack ends the invocation.
 * A handler therefore has to call EndReceive to take the message out. ReceiveById instead polls
 * the head of the queue until a timeout.
 */
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Collection;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class MessageQueue : IMessageQueue
{
    private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
    private readonly object latchObject;
    private readonly PriorityQueue<IMessage, MessagePriority> priorityQueue;
    private readonly EventWaitHandle isNotEmptyEvent;
    private readonly string path;
    private readonly IDefaultPropertiesToSend defaultPropertiesToSend;
    private IMessageFormatter formatter;
    private ReceiveCompletedEventHandler receiveCompleted;

    public MessageQueue(string path)
    {
        latchObject = new object();
        // Created signaled, so the first WaitOne passes at once and checks the count rather than
        // waiting for a Send.
        isNotEmptyEvent = new AutoResetEvent(true);
        this.path = path;
        defaultPropertiesToSend = new DefaultPropertiesToSend();
        priorityQueue = new PriorityQueue<IMessage, MessagePriority>();
        // Stored only. No method here uses the formatter to encode or decode anything.
        Formatter = new XmlMessageFormatter();
    }

    public string Path => path;
    public IDefaultPropertiesToSend DefaultPropertiesToSend => defaultPropertiesToSend;

    public IMessageFormatter Formatter
    {
        get => formatter;
        set => formatter = value;
    }

    public IMessage Peek()
    {
        using (var l_time = TimedLock.Lock(latchObject))
        {
            // Peek takes the lock itself, so callers elsewhere in this class that already hold
            // latchObject re-enter it.
            return priorityQueue.Peek();
        }
    }

    public IMessage ReceiveById(string id, TimeSpan timeout)
    {
        var startedAt = DateTime.UtcNow;

        // Busy-polls without sleeping. It succeeds only when the wanted message is at the head;
        // otherwise it spins until the timeout passes and returns null.
        while (DateTime.UtcNow - startedAt < timeout)
        {
            //fast retrieve
            if (priorityQueue.Count > 0 && Peek().Id == id)
            {
                using (var l_time = TimedLock.Lock(latchObject))
                {
                    // The head is checked again under the lock, because another receiver may have
                    // dequeued between the unlocked check and taking the lock.
                    if (priorityQueue.Count > 0 && Peek().Id == id) return priorityQueue.Dequeue();
                }
            }
        }

        return null;
    }

    public void Send(object obj)
    {
        // A non-IMessage object is wrapped in a new Message with Normal priority. An IMessage is
        // enqueued with its own priority.
        var msg = obj as IMessage ?? new Message(obj);

        using (var l_time = TimedLock.Lock(latchObject))
        {
            priorityQueue.Enqueue(msg.Clone(), msg.Priority);
        }

        // Set after the lock is released, so a woken waiter can read the count without blocking on
        // this sender.
        isNotEmptyEvent.Set();
        Logger.LogInformation($"发送{obj.GetType().Name}消息到队列{Path}, 堆栈信息 ");
    }

    public void Send(object obj, string label)
    {
        var msg = obj as IMessage ?? new Message(obj);
        // When obj is already an IMessage, this sets the caller's own instance's label before Send
        // enqueues its clone.
        msg.Label = label;

        Send(msg);
    }

    public void Purge()
    {
        using (var l_time = TimedLock.Lock(latchObject))
        {
            // The event is not reset here, so a waiter may wake to an empty queue; WaitOne's loop
            // then waits again.
            priorityQueue.Clear();
        }
    }

    public void Close()
    {
    }

    public void Dispose()
    {
        isNotEmptyEvent.Close();
    }

    public IAsyncResult BeginReceive()
    {
        Action asyncAction = QueueMonitor;
        return asyncAction.BeginInvoke(CallBack, asyncAction);
    }

    public IMessage EndReceive(IAsyncResult asyncResult)
    {
        using (var l_time = TimedLock.Lock(latchObject))
        {
            // The asyncResult argument is ignored. Whatever is at the head is dequeued, or null is
            // returned if another receiver emptied the queue first.
            if (priorityQueue.Count > 0) return priorityQueue.Dequeue();
        }

        return null;
    }

    public event ReceiveCompletedEventHandler ReceiveCompleted
    {
        add
        {
            // Lock-free subscribe: if another thread changed the field between the read and the
            // exchange, CompareExchange returns that newer value and the combine is retried on it.
            ReceiveCompletedEventHandler current = receiveCompleted;
            ReceiveCompletedEventHandler expected;
            do
            {
                expected = current;
                ReceiveCompletedEventHandler combined =
                    (ReceiveCompletedEventHandler)Delegate.Combine(expected, value);
                current = Interlocked.CompareExchange(ref receiveCompleted, combined, expected);
            } while (current != expected);
        }
        remove
        {
            // Same compare-and-swap retry as add, using Delegate.Remove.
            ReceiveCompletedEventHandler current = receiveCompleted;
            ReceiveCompletedEventHandler expected;
            do
            {
                expected = current;
                ReceiveCompletedEventHandler remaining =
                    (ReceiveCompletedEventHandler)Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange(ref receiveCompleted, remaining, expected);
            } while (current != expected);
        }
    }


    public void QueueMonitor()
    {
        WaitOne();
        // Raised with empty arguments, so handlers get the message from EndReceive and not from
        // the event args.
        receiveCompleted?.Invoke(this, new ReceiveCompletedEventArgs());
    }

    private void WaitOne()
    {
        int count;
        do
        {
            isNotEmptyEvent.WaitOne();
            lock (latchObject)
            {
                count = priorityQueue.Count;
            }

            // The auto-reset event wakes only one waiter per Set. With two queued messages the
            // count is 2, so it is set again to let a second monitor proceed. With one message it
            // stays reset.
            if (count > 1)
            {
                isNotEmptyEvent.Set();
            }
        } while (count <= 0);

        Logger.LogInformation($"队列中{Path}中有{count}待处理，激发相应的OnMessage事件.");
    }

    public void CallBack(IAsyncResult ar)
    {
        var handler = (Action)ar.AsyncState;
        // Completes the asynchronous QueueMonitor call passed as the async state, so any exception
        // from it surfaces here.
        handler.EndInvoke(ar);
    }
}
