/*
 * A queued message with body, label, priority, a read-only id, and copying.
 */
namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IMessage
{
    string Id { get; }
    object Body { get; set; }
    string Label { get; set; }
    IMessageFormatter Formatter { set; }
    MessagePriority Priority { get; set; }
    IMessage Clone();
}
