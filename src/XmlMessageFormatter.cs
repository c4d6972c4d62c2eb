/*
 * Holds an array of target types supplied through the constructor or the property. The
 * parameterless constructor leaves TargetTypes null, and nothing here serializes.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Queue.BuiltIn;

public class XmlMessageFormatter : IXmlMessageFormatter
{
    private Type[] m_Types;

    public XmlMessageFormatter()
    {
    }

    public XmlMessageFormatter(Type[] types)
    {
        TargetTypes = types;
    }

    public Type[] TargetTypes
    {
        get => m_Types;
        set => m_Types = value;
    }
}
