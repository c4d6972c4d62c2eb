namespace PELDEBEX.ServerCluster.Message.Queue;

/// <summary>
/// A greater value is received first.
/// </summary>
public enum MessagePriority
{
    Lowest = 0,
    VeryLow = 1,
    Low = 2,
    Normal = 3,
    AboveNormal = 4,
    High = 5,
    VeryHigh = 6,
    Highest = 7
}
