/*
 * Event data for a finished receive, carrying the result for EndReceive.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IReceiveCompletedEventArgs
{
    IAsyncResult AsyncResult { get; set; }
    IMessage Message { get; }
}
