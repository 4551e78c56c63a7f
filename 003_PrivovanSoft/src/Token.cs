internal readonly partial struct Token
{
    public Token(int start, CharPoint point)
    {
        // Both ends take start, so this token begins as an empty span.
        iep = ieq = start;
        ier = point;
    }
    public Token(int start, int end, CharPoint point)
    {
        ieq = start;
        iep = end;
        ier = point;
    }
    public override string ToString()
    {
        if (CharUtil.fsw(ies())) return LiteralLookup.oks(-243716911);
        // Puts iet() between two copies of one lookup string, as text from ajpo when fsv accepts
        // it, else as a char, then appends ajxl().
        return $"{LiteralLookup.oks(-243735209)}{(CharUtil.fsv(iet()) ? new string(CharUtil.ajpo(iet())) : (object)(char)iet())}{LiteralLookup.oks(-243735209)}{ajxl()}";
    }
}
