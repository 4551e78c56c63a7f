/// <summary>
/// Extends TokenChecks with a 16-bit sheet index, an optional sheet name and the ColumnCollection2
/// that turns the name into the index. A reference is loaded either from bytes or from text matched
/// by ReferencePattern. It is written back with the index placed between the first base byte and
/// the remaining base bytes, re-resolved from the name first whenever a name is held.
/// </summary>
internal class SheetReference : TokenChecks {
    private ushort sheetIndex;
    private ColumnCollection2 sheets;
    private string sheetName;
    public SheetReference(FieldKind2 kind, ColumnCollection2 sheets) : base(kind, 11) {
        this.sheets = sheets;
    }
    private static System.Text.RegularExpressions.RegexOptions patternOptions = System.Text.RegularExpressions.RegexOptions.Compiled;
    /// <summary>
    /// Compiled once and shared by every instance; ParseReference reads its named groups.
    /// </summary>
    public static readonly System.Text.RegularExpressions.Regex ReferencePattern = new System.Text.RegularExpressions.Regex(EmbeddedStrings.GetString(-1351971175), patternOptions);
    internal ushort GetSheetIndex() {
        return this.sheetIndex;
    }
    /// <summary>
    /// Three FieldKind2 codes return true, and every other code returns false.
    /// </summary>
    public static bool IsThreeDArea(byte code) {
        FieldKind2 kind = (FieldKind2)code;
        switch (kind) {
        case FieldKind2.Area3d1:
        case FieldKind2.Area3d2:
            return true;
        }
        return kind == FieldKind2.Area3d3;
    }
    public override void LoadFromValues(object[] values) {
        // The collection is stored first because ParseReference resolves the parsed sheet name
        // against it.
        this.sheets = values[1] as ColumnCollection2;
        this.ParseReference(values[0] as string);
    }
    public override void LoadFromBytes(byte[] data, int offset) {
        // Reads ten bytes: the sheet index and two 16-bit fields in BitConverter's machine byte
        // order, then four single bytes.
        this.sheetIndex = System.BitConverter.ToUInt16(data, offset);
        dcs = System.BitConverter.ToUInt16(data, offset + 2);
        dct = System.BitConverter.ToUInt16(data, offset + 4);
        dcu = data[offset + 6];
        this.D = data[offset + 7];
        this.b = data[offset + 8];
        this.t = data[offset + 9];
    }
    public override byte[] ToBytes() {
        byte[] baseBytes = base.ToBytes();
        byte[] result = new byte[tKFgZ()];
        result[0] = baseBytes[0];
        // Layout: byte 0 is the base's first byte, bytes 1–2 hold the sheet index, and bytes 3–10
        // hold the base's bytes 1–8.
        System.Array.Copy(baseBytes, 1, result, 3, 8);
        if (this.sheetName != null) {
            // The index is recomputed from the name, so the written bytes follow the collection's
            // current contents.
            this.ResolveSheet(this.sheetName);
        }
        System.BitConverter.GetBytes(this.sheetIndex).CopyTo(result, 1);
        return result;
    }
    public override string ToString() {
        ColumnCollection2 collection;
        string name = this.sheetName;
        collection = this.sheets;
        // The stored name is replaced only when u() has an entry at the sheet index that is a
        // ushort indexing into the collection; otherwise the stored name, possibly null, is used.
        if (collection != null && collection.u() != null && this.sheetIndex < collection.u().Count) {
            ushort? mapped = collection.u()[(int)this.sheetIndex] as ushort?;
            if (mapped.HasValue && mapped.Value < collection.GetCount()) {
                name = collection[(int)mapped.Value].mzv();
            }
        }
        return string.Concat(name, EmbeddedStrings.GetString(-1351913360), base.ToString());
    }
    private void ParseReference(string text) {
        System.Text.RegularExpressions.Match match = ReferencePattern.Match(text);
        // If the pattern does not match, every group value is an empty string, so the name and all
        // four parts become empty.
        this.sheetName = match.Groups[EmbeddedStrings.GetString(-1351971091)].Value;
        string first = match.Groups[EmbeddedStrings.GetString(-1351971103)].Value;
        string second = match.Groups[EmbeddedStrings.GetString(-1351972589)].Value;
        string third = match.Groups[EmbeddedStrings.GetString(-1351972602)].Value;
        string fourth = match.Groups[EmbeddedStrings.GetString(-1351972552)].Value;
        // The parts are passed to Z in the order second, fourth, first, third, not in group order.
        this.Z(second, fourth, first, third);
        this.ResolveSheet(this.sheetName);
    }
    private void ResolveSheet(string name) {
        this.sheetIndex = this.sheets.nsh(name);
    }
}
