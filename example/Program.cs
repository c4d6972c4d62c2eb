/*
 * Sends three jobs of different priority to one queue, takes one through the asynchronous receive
 * event and the next by its id, then prints the remaining head and purges it.
 */
using System;
using System.Threading;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

IMessageQueueFactory factory = new MessageQueueFactory();
var queue = factory.SafeCreate(@"Direct=OS:Example\jobs");

foreach (var (body, label, priority) in new[]
{
    ("rotate logs", "routine", MessagePriority.Normal),
    ("restart node 2", "urgent", MessagePriority.Highest),
    ("rebuild index", "maintenance", MessagePriority.Low),
})
{
    var message = factory.CreateMessage(body);
    message.Label = label;
    message.Priority = priority;
    queue.Send(message);
}

var received = new ManualResetEvent(false);
queue.ReceiveCompleted += (sender, e) =>
{
    Print("ReceiveCompleted", queue.EndReceive(e.AsyncResult));
    received.Set();
};
queue.BeginReceive();
// Blocks the main thread until the handler has run; the receive begins after the sends, so a
// message is already waiting.
received.WaitOne();

Print("ReceiveById", queue.ReceiveById(queue.Peek().Id, TimeSpan.FromSeconds(1)));
Print("Purge removes", queue.Peek());
queue.Purge();

static void Print(string step, IMessage message)
{
    Console.WriteLine($"{step}: {message.Body} (label {message.Label}, priority {message.Priority})");
}
