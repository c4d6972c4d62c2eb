/*
 * Empty base type shared by the XML and binary formatters.
 */
namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IMessageFormatter
{
}
