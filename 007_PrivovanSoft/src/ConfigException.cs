/*
 * Exception type with the three usual constructors plus serialization support.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class ConfigException : Exception
{
    public ConfigException()
    {
    }

    public ConfigException(string message) : base(message)
    {
    }

    public ConfigException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Private because the class is sealed; deserialization calls it to restore the base state.
    /// </summary>
    private ConfigException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
