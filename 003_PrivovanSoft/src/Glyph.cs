internal readonly partial struct Glyph {
    /// <summary>
    /// Stores the codepoint in both fields, so Kind() returns the codepoint itself; for example,
    /// codepoint 65 gives Kind() 65.
    /// </summary>
    public Glyph(int codepoint, GlyphStyle style) {
        fhp = (fhq = codepoint);
        this.C = style;
    }

    /// <summary>
    /// Lets the kind differ from the codepoint.
    /// </summary>
    public Glyph(int codepoint, int kind, GlyphStyle style) {
        fhq = codepoint;
        fhp = kind;
        this.C = style;
    }

    public int Kind() {
        return fhp;
    }

    public int Codepoint() {
        return fhq;
    }

    public GlyphStyle Style() {
        return this.C;
    }

    public override string ToString() {
        if (CharHelper.u(this.Kind())) {
            return StringTable.Z(-980832058);
        }
        // CharHelper.hgr builds the text when CharHelper.Z accepts the codepoint; otherwise the
        // codepoint is cast to a single char.
        return string.Format(StringTable.Z(-980832048), CharHelper.Z((long)this.Codepoint()) ? new string(CharHelper.hgr((long)this.Codepoint())) : ((object) (char) this.Codepoint()), (object) Style ());
    }
}
