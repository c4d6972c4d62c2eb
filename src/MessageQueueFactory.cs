using System;
using System.Collections;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class MessageQueueFactory : IMessageQueueFactory
{
    /// <summary>
    /// Static, so every factory instance shares the same registry of queues.
    /// </summary>
    private static readonly Hashtable MapQueue = new Hashtable();

    public bool Exists(string path)
    {
        var portPath = FormatPath(path);
        return MapQueue.Contains(portPath);
    }

    public IMessageQueue Create(string path)
    {
        var portPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        if (Exists(portPath))
        {
            throw new ApplicationException($"{path} already exist");
        }

        var queue = new MessageQueue(portPath);
        MapQueue.Add(portPath, queue);
        return queue;
    }

    public IMessageQueue SafeCreate(string path)
    {
        var portPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        if (Exists(portPath))
        {
            return MapQueue[portPath] as IMessageQueue;
        }

        // The path is already formatted; formatting it a second time gives the same result.
        return Create(portPath);
    }

    public void Delete(string path)
    {
        var portPath = FormatPath(path);
        using var l_time = TimedLock.Lock(MapQueue);

        if (Exists(portPath))
        {
            MapQueue.Remove(portPath);
        }
    }

    public IMessageQueue Get(string path)
    {
        var portPath = FormatPath(path);

        if (Exists(portPath))
        {
            return MapQueue[portPath] as IMessageQueue;
        }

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
            return $"{path.Substring(path.IndexOf("Direct=OS:", StringComparison.OrdinalIgnoreCase))}";
        }

        return path;
    }
}
