/// <summary>
/// Holds one error's name, start position, code, message and format arguments. IsResolved() is true
/// when Code is zero or greater and false for a negative code.
/// </summary>
internal sealed class ErrorRecord
{
    public string Name;
    public int Start;
    public int Code;
    public string Message;
    public object[] Arguments;

    public ErrorRecord(string name, int start, int code, string message, object[] arguments)
    {
        Name = name;
        this.Start = start;
        this.Code = code;
        this.Message = message;
        this.Arguments = arguments;
    }

    public bool IsResolved()
    {
        return this.Code >= 0;
    }
}
