/// <summary>
/// Picks a text encoding for a message and, when one is found, hands it to the message's
/// CompletionOption.y chain. A trimmed known name from XdFgC wins; otherwise only a message whose u
/// equals StringConstant05 (ignoring case) gets an encoding from its C charset, with null treated
/// as empty.
/// </summary>
internal sealed class CharsetResolver : IMessageHandler
{
    void IMessageHandler.FFgZ(Message message)
    {
        if (GetEncoding(message) is { } encoding)
        {
            ((CompletionOption)message).y.DSFgZ().Z(encoding);
        }
    }

    protected System.Text.Encoding GetEncoding(Message message)
    {
        string text = message.XdFgC();
        if (text != null)
        {
            text = text.Trim();
            if (TextEncodings.IsKnownEncoding(text))
            {
                return TextEncodings.GetKnownEncoding(text);
            }
        }
        if (!StringUtil.EqualsIgnoreCase(message.u, StringKeys.StringConstant05))
        {
            return null;
        }
        return TextEncodings.GetEncodingFromCharset(message.C ?? string.Empty);
    }
}
