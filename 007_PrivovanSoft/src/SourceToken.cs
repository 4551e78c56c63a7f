/// <summary>
/// Carries the data of one token: its value, line and column, owner, kind, verbatim and escaped
/// flags, and text. Every field is set in the constructor, and only the text can change afterwards,
/// through SetText.
/// </summary>
internal sealed class SourceToken
{
    private CompressionOptions token;
    private short line;
    private short column;
    private CompressionType owner;
    private short kind;
    private bool verbatim;
    private bool escaped;
    private string text;

    public SourceToken(CompressionOptions token, short line, short column, CompressionType owner, short kind, bool verbatim, bool escaped, string text)
    {
        this.token = token;
        this.line = line;
        this.column = column;
        this.owner = owner;
        this.kind = kind;
        this.verbatim = verbatim;
        this.escaped = escaped;
        this.text = text;
    }

    public override string ToString()
    {
        // Uses the text only for kind 65 with non-empty text and the token value otherwise; kind
        // 65 therefore needs a non-null text.
        if (kind != 65 || text.Length == 0)
        {
            return token.ToString();
        }
        return text;
    }

    public CompressionOptions GetToken()
    {
        return token;
    }

    public short GetLine()
    {
        return line;
    }

    public short GetColumn()
    {
        return column;
    }

    public CompressionType GetOwner()
    {
        return owner;
    }

    public short GetKind()
    {
        return kind;
    }

    public bool IsVerbatim()
    {
        return verbatim;
    }

    public bool IsEscaped()
    {
        return escaped;
    }

    public string GetText()
    {
        return text;
    }

    internal void SetText(string value)
    {
        text = value;
    }
}
