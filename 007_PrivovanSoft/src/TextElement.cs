/*
 * Codec provider that holds a private text value, empty at first, and builds a new AY handler on
 * each CreateHandler call.
 */
using System.Linq;

internal sealed class TextElement : CodecProviderBase {
    private string text;

    public TextElement() {
        Text = string.Empty;
    }

    //-from CodecProviderBase
    [System.Runtime.CompilerServices.SpecialName]
    internal override ParserBase CreateHandler() {
        return new AY();           
    }

    private string Text {
        get {
            return text;
        }
        set {
            text = value;
        }
    }
}
