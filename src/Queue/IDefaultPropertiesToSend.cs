/*
 * Lets a caller set whether sent messages are recoverable; write only.
 */
namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IDefaultPropertiesToSend
{
    bool Recoverable { set; }
}
