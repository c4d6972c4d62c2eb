/*
 * Signature of handlers for a queue's ReceiveCompleted event.
 */
namespace PELDEBEX.ServerCluster.Message.Queue;

public delegate void ReceiveCompletedEventHandler(object sender, IReceiveCompletedEventArgs e);
