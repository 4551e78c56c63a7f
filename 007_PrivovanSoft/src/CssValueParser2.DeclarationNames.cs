internal sealed partial class CssValueParser2 {
    /// <summary>
    /// Null or empty text yields nothing; otherwise this yields each parsed declaration's name in
    /// order, including names whose value is null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<string> GetNames(string text) {
        if (string.IsNullOrEmpty(text)) {
            yield break;
        }
        foreach (CssValueParser2.StyleDeclaration declaration in CssValueParser2.Parse(text)) {
            yield return declaration.Name;
        }
    }
    /// <summary>
    /// Pairs each token with the one after it as name and value. A name ending in a comma gets an
    /// empty value, and a last token with nothing after it gets a null value.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<CssValueParser2.StyleDeclaration> Parse(string text) {
        string[] tokens = StringUtil.SplitWords(text.Trim());
        for (int index = 0; index < tokens.Length; index++) {
            string name = tokens[index];
            if (name.Length == 0) {
                continue;
            }
            string value = null;
            if (name[name.Length - 1] == ',') {
                name = name.Remove(name.Length - 1);
                value = string.Empty;
            } else {
                index = index + 1;
                if (index < tokens.Length) {
                    value = tokens[index];
                    int comma = value.IndexOf(',');
                    if (comma != -1) {
                        // A value containing a comma is cut there, the rest is written back into
                        // the array and the index steps back. So "a b,c" yields (a, b) and then
                        // (c, null).
                        tokens[index] = value.Substring(comma + 1);
                        value = value.Substring(0, comma);
                        index = index - 1;
                    }
                }
            }
            CssValueParser2.StyleDeclaration declaration = new CssValueParser2.StyleDeclaration();
            declaration.Name = name;
            declaration.Value = value;
            yield return declaration;
        }
    }
}
