/*
 * Registry of named in-memory queues kept in a static Hashtable that all factory instances share,
 * keyed by the path after FormatPath normalizes it. Create, SafeCreate and Delete lock the table
 * through TimedLock, while Exists and Get read it without the lock. The remaining methods
 * construct messages and formatters.
 */
using System;
using System.Collections;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class MessageQueueFactory : IMessageQueueFactory
{
    private static readonly Hashtable MapQueue = new Hashtable();

    public bool Exists(string path)
    {
        var formattedPath = FormatPath(path);
        return MapQueue.Contains(formattedPath);
    }

    public IMessageQueue Create(string path)
    {
        var formattedPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        // Exists formats the path again. That gives the same key, because a formatted "Direct=OS:"
        // path has no "FormatName:" prefix.
        if (Exists(formattedPath))
        {
            // Duplicate paths are rejected. SafeCreate returns the existing queue instead.
            throw new ApplicationException($"{path} already exist");
        }

        var queue = new MessageQueue(formattedPath);
        MapQueue.Add(formattedPath, queue);
        return queue;
    }

    public IMessageQueue SafeCreate(string path)
    {
        var formattedPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        if (Exists(formattedPath))
        {
            return MapQueue[formattedPath] as IMessageQueue;
        }

        // Create locks MapQueue again while this method still holds it; the lock is taken a second
        // time by the same thread.
        return Create(formattedPath);
    }

    public void Delete(string path)
    {
        var formattedPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        if (Exists(formattedPath))
        {
            // Only the table entry is removed. The queue object is not closed or disposed, and
            // existing references keep working. A path that is not registered is ignored.
            MapQueue.Remove(formattedPath);
        }
    }

    public IMessageQueue Get(string path)
    {
        var formattedPath = FormatPath(path);

        if (Exists(formattedPath))
        {
            return MapQueue[formattedPath] as IMessageQueue;
        }

        // Unknown paths give null rather than an exception.
        return null;
    }

    public IMessage CreateMessage()
    {
        return new Message();
    }

    public IMessage CreateMessage(object body)
    {
        return new Message(body);
    }

    public IXmlMessageFormatter CreateXmlMessageFormatter()
    {
        return new XmlMessageFormatter();
    }

    public IXmlMessageFormatter CreateXmlMessageFormatter(Type[] targetTypes)
    {
        return new XmlMessageFormatter(targetTypes);
    }

    public IBinaryMessageFormatter CreateBinaryMessageFormatter()
    {
        return new BinaryMessageFormatter();
    }

    /// <summary>
    /// Example: "FormatName:Direct=OS:Server\server1" yields "Direct=OS:Server\server1".
    /// Other paths are kept unchanged, case included.
    /// </summary>
    public string FormatPath(string path)
    {
        /* On\Server\server1
         * Server\server1
         * FormatName:Direct=OS:Server\server1*/
        if (path.StartsWith("FormatName:", StringComparison.OrdinalIgnoreCase))
        {
            // The prefix is matched ignoring case, so "formatname:direct=os:A" yields
            // "direct=os:A". If "Direct=OS:" is absent, IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            return path.Substring(path.IndexOf("Direct=OS:", StringComparison.OrdinalIgnoreCase));
        }

        return path;
    }
}
