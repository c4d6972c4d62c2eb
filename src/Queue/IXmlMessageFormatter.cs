/*
 * XML formatter contract that carries a settable array of target types.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue;

public interface IXmlMessageFormatter : IMessageFormatter
{
    Type[] TargetTypes { get; set; }
}
