/*
 * Contract for making, finding and removing queues by path and for creating messages and
 * formatters; the tests expect one shared queue per path.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IMessageQueueFactory
{
    bool Exists(string path);
    IMessageQueue Create(string path);
    IMessageQueue SafeCreate(string path);
    void Delete(string path);
    IMessageQueue Get(string path);
    IMessage CreateMessage();
    IMessage CreateMessage(object body);
    IXmlMessageFormatter CreateXmlMessageFormatter();
    IXmlMessageFormatter CreateXmlMessageFormatter(Type[] targetTypes);
    IBinaryMessageFormatter CreateBinaryMessageFormatter();
    string FormatPath(string path);
}
