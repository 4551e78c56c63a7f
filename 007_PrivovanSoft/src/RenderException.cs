/// <summary>
/// Sealed exception that passes only a message to System.Exception.
/// </summary>
internal sealed class RenderException : System.Exception
{
    public RenderException(string message)
      : base(message)
    {
    }
}
