using System;
using System.Threading;

namespace PELDEBEX.Utils.Common;

/// <summary>
/// Enters an object's monitor for a using block, waiting at most 10 seconds.
/// </summary>
public class TimedLock : IDisposable
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
    private readonly object m_target;

    private TimedLock(object target)
    {
        m_target = target;
    }

    public static TimedLock Lock(object o)
    {
        if (!Monitor.TryEnter(o, Timeout))
        {
            throw new TimeoutException("Timed out waiting for a lock.");
        }

        return new TimedLock(o);
    }

    public void Dispose()
    {
        Monitor.Exit(m_target);
    }
}
