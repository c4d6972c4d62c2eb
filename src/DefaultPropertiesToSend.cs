/*
 * Send-defaults type whose Recoverable setter discards every value assigned to it.
 */
namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class DefaultPropertiesToSend : IDefaultPropertiesToSend
{
    public DefaultPropertiesToSend()
    {
    }

    public bool Recoverable
    {
        set { }
    }
}
