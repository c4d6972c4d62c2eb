/*
 * Serializable message with a body, a label and a priority, identified by a GUID string created at
 * construction. Clone hands the whole message to ObjectCloneExtensions.Clone, and the queue
 * enqueues that result.
 */
using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

[Serializable]
public class Message : IMessage
{
    private readonly string id;
    private object body;
    private string label;
    private MessagePriority priority;

    public Message()
    {
        // Every instance gets a new id, including those built through the body constructor, which
        // chains here first. Priority starts at Normal.
        id = Guid.NewGuid().ToString();
        Priority = MessagePriority.Normal;
    }

    public Message(object body)
        : this()
    {
        Body = body;
    }


    public string Id => id;

    public object Body
    {
        get => body;
        set => body = value;
    }

    public string Label
    {
        get => label;
        set => label = value;
    }

    public IMessageFormatter Formatter
    {
        // The assigned formatter is discarded, so nothing reads it.
        set { }
    }

    public MessagePriority Priority
    {
        get => priority;
        set => priority = value;
    }

    public IMessage Clone()
    {
        return ObjectCloneExtensions.Clone(this);
    }
}
