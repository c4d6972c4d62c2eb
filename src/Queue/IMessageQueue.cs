/*
 * Contract for a named queue: sending bodies or messages, peeking, taking by id, purging, and
 * receiving asynchronously through BeginReceive, the ReceiveCompleted event, then EndReceive.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IMessageQueue : IDisposable
{
    string Path { get; }
    IDefaultPropertiesToSend DefaultPropertiesToSend { get; }
    IMessageFormatter Formatter { get; set; }
    IMessage Peek();
    IMessage ReceiveById(string id, TimeSpan timeout);
    void Send(object obj);
    void Send(object obj, string label);
    void Purge();
    void Close();
    IAsyncResult BeginReceive();
    IMessage EndReceive(IAsyncResult asyncResult);
    event ReceiveCompletedEventHandler ReceiveCompleted;
}
