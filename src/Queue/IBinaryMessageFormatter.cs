/*
 * Marks a formatter as the binary kind, adding no members.
 */
namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IBinaryMessageFormatter : IMessageFormatter
{
}
