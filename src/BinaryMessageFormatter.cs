/*
 * Binary formatter type that holds no state and does nothing.
 */
namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class BinaryMessageFormatter : IBinaryMessageFormatter
{
    public BinaryMessageFormatter()
    {
    }
}
