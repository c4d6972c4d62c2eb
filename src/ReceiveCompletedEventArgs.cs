/*
 * Receive-completion arguments carrying an optional message and a settable async result.
 * MessageQueue raises them through the parameterless constructor, which leaves Message null.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

[Serializable]
public class ReceiveCompletedEventArgs : IReceiveCompletedEventArgs
{
    private readonly IMessage m_message;
    /// <summary>
    /// Never assigned in the constructors; only the AsyncResult setter fills it.
    /// </summary>
    private IAsyncResult m_asyncResult;

    public ReceiveCompletedEventArgs()
    {
    }

    public ReceiveCompletedEventArgs(IMessage message)
    {
        m_message = message;
    }

    public IAsyncResult AsyncResult
    {
        get => m_asyncResult;
        set => m_asyncResult = value;
    }

    public IMessage Message => m_message;
}
