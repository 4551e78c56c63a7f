/*
 * DOM ErrorEvent holding the source name, line, column and exception of a script error. The
 * property setters are private, so Set fills all four fields in one call.
 */
using System;

[DomName("ErrorEvent")]
sealed class ScriptErrorEvent : DomEvent
{
    string media;
    int lineNumber;
    int columnNumber;
    Exception error;

    public ScriptErrorEvent() { }

    [DomName("message")]
    public string Detail => this.Error.Message;
    [DomName("filename")]
    public string Media { get => media; private set => media = value; }
    [DomName("lineno")]
    public int LineNumber { get => lineNumber; private set => lineNumber = value; }
    [DomName("colno")]
    public int ColumnNumber { get => columnNumber; private set => columnNumber = value; }
    [DomName("error")]
    public Exception Error { get => error; private set => error = value; }

    public void Set(string media, int lineNumber, int columnNumber, Exception error)
    {
        this.Media = media;
        this.LineNumber = lineNumber;
        this.ColumnNumber = columnNumber;
        this.Error = error;
    }
}
