/*
 * Checks the built-in queue through its interfaces: one queue per path, shared across factory
 * instances and threads; priority, then send order, on receive; receiving by id only from the
 * head; the receive event; and purging.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn.Tests;

public class MessageQueueTests
{
    private readonly IMessageQueueFactory factory = new MessageQueueFactory();

    [Fact]
    public void RegistryKeepsOneQueueAPath()
    {
        var queue = factory.Create(@"Direct=OS:Test\registry");

        Assert.Throws<ApplicationException>(() => factory.Create(@"Direct=OS:Test\registry"));
        Assert.Same(queue, factory.SafeCreate(@"Direct=OS:Test\registry"));
        // A fresh factory finds the same queue, and the FormatName: prefix names the same path.
        Assert.Same(queue, new MessageQueueFactory().Get(@"FormatName:Direct=OS:Test\registry"));
        Assert.Null(factory.Get(@"Test\unknown"));
        factory.Delete(@"Direct=OS:Test\registry");
        Assert.False(factory.Exists(@"Direct=OS:Test\registry"));

        for (var round = 0; round < 100; round++)
        {
            var created = new IMessageQueue[4];
            // Four threads race SafeCreate on a new path each round, and all must get one
            // instance.
            Parallel.For(0, created.Length, i => created[i] = factory.SafeCreate($@"Test\shared{round}"));
            Assert.All(created, each => Assert.Same(created[0], each));
        }
    }

    [Fact]
    public void SendHandsOutGreatestPriorityFirstAndEqualOnesInSendOrder()
    {
        var queue = factory.SafeCreate(@"Test\order");
        var low = factory.CreateMessage("low");
        low.Priority = MessagePriority.Low;
        var high = factory.CreateMessage("high");
        high.Priority = MessagePriority.High;
        var lowAgain = factory.CreateMessage("low again");
        lowAgain.Priority = MessagePriority.Low;

        queue.Send(low);
        queue.Send("plain", "wrapped");
        queue.Send(high);
        queue.Send(lowAgain);
        // Changing the body after Send must not change the queued message, which still reads "low"
        // below.
        low.Body = "changed after send";

        Assert.Equal("high", queue.Peek().Body);
        // EndReceive(null) takes the head: High (5) first, then the wrapped "plain", whose default
        // priority must rank above Low (2), then both Low ones in send order.
        Assert.Equal("high", queue.EndReceive(null).Body);
        var plain = queue.EndReceive(null);
        Assert.Equal("plain", plain.Body);
        Assert.Equal("wrapped", plain.Label);
        Assert.Equal("low", queue.EndReceive(null).Body);
        Assert.Equal("low again", queue.EndReceive(null).Body);
    }

    [Fact]
    public void ReceiveByIdTakesOnlyTheHead()
    {
        var queue = factory.SafeCreate(@"Test\byId");
        var first = factory.CreateMessage("first");
        var second = factory.CreateMessage("second");
        // An empty queue gives null once the timeout passes.
        Assert.Null(queue.ReceiveById(first.Id, TimeSpan.FromMilliseconds(50)));
        queue.Send(first);
        queue.Send(second);

        // second is queued but is not the head, so this waits 200 ms and returns null without
        // removing it.
        Assert.Null(queue.ReceiveById(second.Id, TimeSpan.FromMilliseconds(200)));
        Assert.Equal("first", queue.ReceiveById(first.Id, TimeSpan.FromSeconds(1)).Body);
        Assert.Equal(second.Id, queue.Peek().Id);
    }

    [Fact]
    public void ReceiveCompletedRunsWhenAMessageArrives()
    {
        var queue = factory.SafeCreate(@"Test\event");
        IMessage received = null;
        var done = new ManualResetEvent(false);
        queue.ReceiveCompleted += (sender, e) =>
        {
            received = ((IMessageQueue)sender).EndReceive(e.AsyncResult);
            done.Set();
        };

        queue.BeginReceive();
        // Sending after BeginReceive checks that a pending receive fires when a message arrives
        // later.
        queue.Send("ping");

        Assert.True(done.WaitOne(TimeSpan.FromSeconds(5)));
        Assert.Equal("ping", received.Body);
        // The event's message was removed, leaving the queue empty.
        Assert.Null(queue.EndReceive(null));
    }

    [Fact]
    public void PurgeEmptiesTheQueue()
    {
        var queue = factory.SafeCreate(@"Test\purge");
        queue.Send("one");
        queue.Send("two");

        queue.Purge();

        // Peek on an empty queue throws, whereas EndReceive returns null.
        Assert.Throws<InvalidOperationException>(() => queue.Peek());
        Assert.Null(queue.EndReceive(null));
    }
}
