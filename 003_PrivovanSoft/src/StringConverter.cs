/// <summary>
/// Wraps the cursor's whole text in a NameSuffix after passing its length to QE.Z.
/// </summary>
internal sealed class StringConverter : Binding {
    public StringConverter() { }

    public INode Read(CharCursor cursor) {
        string input = cursor.GetText();
        QE.Z(cursor, input.Length);
        return new NameSuffix(input);
    }
}
