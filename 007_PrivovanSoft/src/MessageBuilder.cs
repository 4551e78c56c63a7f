/*
 * Collects the parts of an outgoing request: a target URI, an HTTP method, a body stream, an
 * encryption option, and a case-insensitive string dictionary that also holds the user and owner
 * passwords. The constructor sets GET, an empty body (Stream.Null) and one preset entry, and the
 * static factories override these. CreateFromStream switches to POST with a required body and user
 * password. The two dictionary factories first turn key/value pairs into a body through
 * PayloadBuilder, plain or encoded, then call CreateFromStream.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class MessageBuilder
{
    private CompletionOption encryption;

    private readonly ParsedUri target;

    private HttpMethod mode;

    private Stream embeddedStream;

    /// <summary>
    /// Keys compare with OrdinalIgnoreCase, so a key that differs only by case replaces the
    /// existing entry.
    /// </summary>
    private readonly Dictionary<string, string> infoEntries;

    public MessageBuilder(ParsedUri target)
    {
        // Every factory goes through this constructor, so no builder exists without a target.
        this.target = target ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352070415));
        this.infoEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        { { StringKeys.StringConstant10, EmbeddedStrings.GetString(-1352070428) } };
        this.SetMode(HttpMethod.Get);
        this.SetEmbeddedStream(Stream.Null);
    }

    public static MessageBuilder CreateOwned(ParsedUri target, CompletionOption encryption, string ownerPassword)
    {
        // Keeps the GET mode and empty body. A null owner password is stored as an entry with a
        // null value, not skipped.
        MessageBuilder result = new MessageBuilder(target);
        result.SetMode(HttpMethod.Get);
        result.SetOwnerPassword(ownerPassword);
        result.SetEncryption(encryption);
        return result;
    }

    public static MessageBuilder CreateFromStream(ParsedUri target, Stream stream, string userPassword, CompletionOption encryption, string ownerPassword)
    {
        MessageBuilder result = new MessageBuilder(target);
        result.SetMode(HttpMethod.Post);
        // The stream and user password are checked for null, but the owner password and encryption
        // may be null.
        result.SetEmbeddedStream(stream ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352075986)));
        result.SetUserPassword(userPassword ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352075995)));
        result.SetOwnerPassword(ownerPassword);
        result.SetEncryption(encryption);
        return result;
    }

    public static MessageBuilder CreateFromDictionary(ParsedUri target, IDictionary<string, string> entries)
    {
        PayloadBuilder payload = new PayloadBuilder();
        entries = (entries ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352075944)));
        foreach (KeyValuePair<string, string> keyValuePair in entries)
        {
            payload.SetNamedEntry(keyValuePair.Key, keyValuePair.Value, EntryKind.Text);
        }
        // Passes no encryption and no owner password. AttributeValues.PlainType goes in the
        // userPassword parameter, so GetUserPassword on the result returns it.
        return MessageBuilder.CreateFromStream(target, payload.ToPlainStream((System.Text.Encoding)null), AttributeValues.PlainType, (CompletionOption)null, (string)null);
    }

    public static MessageBuilder CreateFromDictionaryAlt(ParsedUri target, IDictionary<string, string> entries)
    {
        PayloadBuilder payload = new PayloadBuilder();
        entries = (entries ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352075953)));
        foreach (KeyValuePair<string, string> keyValuePair in entries)
        {
            payload.SetNamedEntry(keyValuePair.Key, keyValuePair.Value, EntryKind.Text);
        }
        // Same as CreateFromDictionary, except the body comes from ToEncodedStream and the value
        // stored as user password is AttributeValues.EncodedType.
        return MessageBuilder.CreateFromStream(target, payload.ToEncodedStream((System.Text.Encoding)null), AttributeValues.EncodedType, (CompletionOption)null, (string)null);
    }

    public CompletionOption GetEncryption()
    {
        return encryption;
    }

    public void SetEncryption(CompletionOption value)
    {
        encryption = value;
    }

    public ParsedUri GetTarget()
    {
        return this.target;
    }

    public string GetOwnerPassword()
    {
        // Passwords live in the info dictionary, not in fields, so they also show up through
        // GetInfoEntries.
        return this.GetEntry(StringKeys.StringConstant29);
    }

    public void SetOwnerPassword(string value)
    {
        this.SetEntry(StringKeys.StringConstant29, value);
    }

    public HttpMethod GetMode()
    {
        return mode;
    }

    public void SetMode(HttpMethod value)
    {
        mode = value;
    }

    public Stream GetEmbeddedStream()
    {
        return this.embeddedStream;
    }

    public void SetEmbeddedStream(Stream value)
    {
        this.embeddedStream = value;
    }

    public string GetUserPassword()
    {
        return this.GetEntry(StringKeys.StringConstant05);
    }

    public void SetUserPassword(string value)
    {
        this.SetEntry(StringKeys.StringConstant05, value);
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it change what the password getters
    /// return.
    /// </summary>
    public Dictionary<string, string> GetInfoEntries()
    {
        return this.infoEntries;
    }

    private void SetEntry(string key, string value)
    {
        this.GetInfoEntries()[key] = value;
    }

    private string GetEntry(string key)
    {
        string result;
        // TryGetValue leaves result null when the key is absent, so a missing password reads the
        // same as one set to null.
        this.GetInfoEntries().TryGetValue(key, out result);
        return result;
    }
}
