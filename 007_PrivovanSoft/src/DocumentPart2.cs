/*
 * Element node that keeps its settings (name, label, location, format, culture, tag, enabled flag)
 * as properties on the node and builds an outgoing MessageBuilder from its descendants.
 * PrepareSave and PrepareSaveTo both go through SaveInternal. SaveInternal honours the context's
 * SandboxedForms flag and a validity check, resolves the target URL from Location or the context,
 * and picks a strategy from the URL scheme and the HttpMethod parsed from Format. Each strategy
 * gathers descendant values with CollectParts, then either puts them into the URL query or wraps
 * them as a stream body. SaveAsync dispatches the prepared message.
 */
using System;

internal sealed partial class DocumentPart2 : NodeBase3, ItemState, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DocumentPart2(DocumentContext context, string prefix = null) : base(context, KeyNames.MA, prefix, ElementFlags2.Special)
    {
    }

    /// <summary>
    /// Index and name lookups both go through GetStyleSheet, which creates the FilteredView on
    /// first use.
    /// </summary>
    public IMeasurable this[int index]
    {
        get
        {
            return this.GetStyleSheet()[index];
        }
    }

    public IMeasurable GetItem(string name)
    {
        return this.GetStyleSheet().FindByName(name);
    }

    /// <summary>
    /// The string settings have no fields of their own. Each getter and setter pair reads and
    /// writes one PropertyKeys entry on this node through PropertyStore.
    /// </summary>
    public string Name()
    {
        return PropertyStore.Z(this, PropertyKeys.Z);
    }

    public void Name(string value)
    {
        PropertyStore.Z(this, PropertyKeys.Z, value, false);
    }

    public int Count()
    {
        return this.GetStyleSheet().Count();
    }

    /// <summary>
    /// The view is cached in gry on the first call, so Count, the indexer, GetItem and Reset all
    /// share one FilteredView instance.
    /// </summary>
    public new FilteredView GetStyleSheet()
    {
        return this.gry ?? (this.gry = new FilteredView(this, null));
    }

    ViewBase ItemState.m
    {
        get
        {
            return this.GetStyleSheet();
        }
    }

    public string Label()
    {
        return PropertyStore.Z(this, PropertyKeys.XA);
    }

    public void Label(string value)
    {
        PropertyStore.Z(this, PropertyKeys.XA, value, false);
    }

    /// <summary>
    /// Falls back to the context's DSFgC() only when the property is null. SaveInternal also treats
    /// an empty string as missing.
    /// </summary>
    public string Location()
    {
        return PropertyStore.Z(this, PropertyKeys.t) ?? this.mvw().DSFgC();
    }

    public void Location(string value)
    {
        PropertyStore.Z(this, PropertyKeys.t, value, false);
    }

    public string Description6()
    {
        return PropertyStore.Z(this, PropertyKeys.GA);
    }

    public void Description(string value)
    {
        PropertyStore.Z(this, PropertyKeys.GA, value, false);
    }

    /// <summary>
    /// The stored value passes through StringUtil.t, and AttributeValues.O is used whenever that
    /// returns null.
    /// </summary>
    public string Culture()
    {
        return StringUtil.t(PropertyStore.Z(this, PropertyKeys.PA)) ?? AttributeValues.O;
    }

    public void Culture(string value)
    {
        PropertyStore.Z(this, PropertyKeys.PA, value, false);
    }

    /// <summary>
    /// Locale is an alias: both pairs read and write the PA property.
    /// </summary>
    public string Locale()
    {
        return this.Culture();
    }

    public void Locale(string value)
    {
        this.Culture(value);
    }

    /// <summary>
    /// SaveInternal parses this value as an HttpMethod, passing Get as the fallback.
    /// </summary>
    public string Format()
    {
        return StringUtil.M(PropertyStore.Z(this, PropertyKeys.KA)) ?? Labels.FirstLabel;
    }

    public void Format(string value)
    {
        PropertyStore.Z(this, PropertyKeys.KA, value, false);
    }

    public bool IsEnabled()
    {
        return PropertyStore.mti(this, PropertyKeys.TA);
    }

    public void IsEnabled(bool value)
    {
        PropertyStore.Z(this, PropertyKeys.TA, value);
    }

    /// <summary>
    /// Tag never returns null; a missing value becomes an empty string, and that is what
    /// GetSubscopeOrThis receives in SaveAsync.
    /// </summary>
    public string Tag()
    {
        return PropertyStore.Z(this, PropertyKeys.c) ?? string.Empty;
    }

    public void Tag(string value)
    {
        PropertyStore.Z(this, PropertyKeys.c, value, false);
    }

    public System.Threading.Tasks.Task<IDocument> SaveAsync()
    {
        // Validation is skipped here, so the SandboxedForms flag is what can stop SaveInternal
        // from building a message.
        MessageBuilder message = this.PrepareSave();
        // The dispatch below uses the subscope named by the form's target.
        var scope = HostExtensions.GetSubscopeOrThis(((NodeBase)this).GetStyleSheet(), this.Tag());
        return HostExtensions.DispatchAsync(scope, message, default(System.Threading.CancellationToken));
    }

    public System.Threading.Tasks.Task<IDocument> SaveAsync(StyledNode submitter)
    {
        // This path runs the validity check in SaveInternal, and a null submitter is replaced by
        // this node.
        MessageBuilder message = this.PrepareSaveTo(submitter);
        return HostExtensions.DispatchAsync(HostExtensions.GetSubscopeOrThis(((NodeBase)this).GetStyleSheet(), this.Tag()), message, default(System.Threading.CancellationToken));
    }

    public MessageBuilder PrepareSave()
    {
        return this.SaveInternal(this, true);
    }

    public MessageBuilder PrepareSaveTo(StyledNode submitter)
    {
        return this.SaveInternal(submitter ?? this, false);
    }

    public void Reset()
    {
        // Calls tUFgZ() on each node the FilteredView enumerates. The using block disposes the
        // enumerator even if a call throws.
        using (System.Collections.Generic.IEnumerator<Node> enumerator = this.GetStyleSheet().Enumerate())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.tUFgZ();
            }
        }
    }

    /// <summary>
    /// Every child is checked even after a failure, so each one receives the Constants.Z event. The
    /// result is true only when every send returns true.
    /// </summary>
    public bool CheckValidity()
    {
        bool result = true;
        foreach (Node node in this.EnumerateChildren())
        {
            if (!EventBus.SendWithOptions((EventTarget)node, Constants.Z, false, true))
            {
                result = false;
            }
        }
        return result;
    }

    private System.Collections.Generic.IEnumerable<Node> EnumerateChildren()
    {
        // The returned sequence is an ItemEnumerator with y set to this node; both CheckValidity
        // and ReportValidity iterate it.
        return new DocumentPart2.ItemEnumerator(-2)
        {
            y = this
        };
    }

    /// <summary>
    /// Works like CheckValidity, but also calls Description() on the first node whose send fails.
    /// The flag stops later failures from repeating that call.
    /// </summary>
    public bool ReportValidity()
    {
        bool result = true;
        bool flag = false;
        foreach (Node node in this.EnumerateChildren())
        {
            if (!EventBus.SendWithOptions((EventTarget)node, Constants.Z, false, true))
            {
                if (!flag)
                {
                    ((NodeBase3)node).Description();
                    flag = true;
                }
                result = false;
            }
        }
        return result;
    }

    public void Complete()
    {
    }

    private MessageBuilder SaveInternal(StyledNode submitter, bool skipValidation)
    {
        DocumentContext context = this.mvw();
        // When the context's mode includes SandboxedForms, nothing is built and null is returned.
        if ((context.oba() & ResolveMode2.SandboxedForms) != ResolveMode2.SandboxedForms)
        {
            // The refusal path needs all four conditions: validation not skipped, the submitter's
            // G0FgZ(PropertyKeys.n) false, IsEnabled false, and CheckValidity failing. In that
            // case an event is sent on this node and null is returned; otherwise a message is
            // built.
            if (!skipValidation && !((IMeasurable)submitter).G0FgZ(PropertyKeys.n) && !this.IsEnabled() && !this.CheckValidity())
            {
                EventBus.SendWithOptions(this, Constants.Z, false, false);
            }
            else
            {
                // A null or empty Location uses the context's DSFgC() directly. Otherwise
                // TreeExtensions.Z builds the URL from this node and Location.
                ParsedUri url = string.IsNullOrEmpty(this.Location()) ? new ParsedUri(context.DSFgC()) : TreeExtensions.Z(this, this.Location());
                string scheme = url.GetScheme();
                HttpMethod method = StringUtil.Z<HttpMethod>(this.Format(), HttpMethod.Get);
                return this.SelectSaveStrategy(method, scheme, url, submitter);
            }
        }
        return null;
    }

    private MessageBuilder SelectSaveStrategy(HttpMethod method, string scheme, ParsedUri url, StyledNode submitter)
    {
        // The scheme is checked first, then the method. TokenA and TokenB use SaveAsPlainText on
        // Get and SaveWithTemplate on Post. TokenE uses SaveDefault on Get and SaveWithDecoding on
        // Post. TokenF uses SaveReplacing on Get and SaveEncoded on Post. TokenC and TokenD use
        // SaveDefault for any method. Every other combination falls through to SaveAsPlainText.
        if (StringUtil.moi(scheme, NameFilterLists.TokenA, NameFilterLists.TokenB))
        {
            if (method == HttpMethod.Get)
            {
                return this.SaveAsPlainText(url, submitter);
            }
            if (method == HttpMethod.Post)
            {
                return this.SaveWithTemplate(url, submitter);
            }
        }
        else if (StringUtil.Z(scheme, NameFilterLists.TokenE))
        {
            if (method == HttpMethod.Get)
            {
                return this.SaveDefault(url);
            }
            if (method == HttpMethod.Post)
            {
                return this.SaveWithDecoding(url, submitter);
            }
        }
        else
        {
            if (StringUtil.Z(scheme, NameFilterLists.TokenF))
            {
                if (method == HttpMethod.Get)
                {
                    return this.SaveReplacing(url, submitter);
                }
                if (method == HttpMethod.Post)
                {
                    return this.SaveEncoded(url, submitter);
                }
            }
            else if (StringUtil.moi(scheme, NameFilterLists.TokenC, NameFilterLists.TokenD))
            {
                return this.SaveDefault(url);
            }
        }
        return this.SaveAsPlainText(url, submitter);
    }

    private MessageBuilder SaveWithDecoding(ParsedUri url, StyledNode submitter)
    {
        // Label, or DSFgy() when Label is empty, goes with Culture into P3.Z, and the resulting
        // stream is read back as text.
        string text = string.IsNullOrEmpty(this.Label()) ? this.mvw().DSFgy() : this.Label();
        PayloadBuilder payload = this.CollectParts(submitter);
        string text2 = this.Culture();
        string text3 = string.Empty;
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(P3.Z(payload, text2, text)))
        {
            text3 = streamReader.ReadToEnd();
        }
        // If the URL contains the first marker, the text is turned into TextEncodings.c bytes,
        // passed through StringUtil.Z and substituted for that marker. The second marker uses
        // UTF-8 without BOM instead. Only the first matching marker is handled.
        if (url.GetString().Contains(EmbeddedStrings.GetString(-1352035555)))
        {
            text3 = StringUtil.Z(TextEncodings.c.GetBytes(text3));
            url.ResolveAgainst(StringUtil.Z(url.GetString(), EmbeddedStrings.GetString(-1352035555), text3));
        }
        else if (url.GetString().Contains(EmbeddedStrings.GetString(-1352035568)))
        {
            text3 = StringUtil.Z(TextEncodings.Utf8NoBom.GetBytes(text3));
            url.ResolveAgainst(StringUtil.Z(url.GetString(), EmbeddedStrings.GetString(-1352035568), text3));
        }
        return this.SaveDefault(url);
    }

    private MessageBuilder SaveReplacing(ParsedUri url, StyledNode submitter)
    {
        // The payload is encoded with TextEncodings.c and read back as text. One embedded
        // substring is then replaced by another, and the result becomes the whole query.
        System.IO.Stream stream = this.CollectParts(submitter).ToEncodedStream(TextEncodings.c);
        string arg = string.Empty;
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
        {
            arg = streamReader.ReadToEnd();
        }
        url.SetQuery(arg.Replace(EmbeddedStrings.GetString(-1352011427), EmbeddedStrings.GetString(-1352035575)));
        return this.SaveDefault(url);
    }

    private MessageBuilder SaveEncoded(ParsedUri url, StyledNode submitter)
    {
        PayloadBuilder payload = this.CollectParts(submitter);
        string encodingName = this.Culture();
        // The payload is serialized with TextEncodings.c, and its bytes are passed through
        // StringUtil.Z. The query is that result appended after a fixed embedded prefix.
        System.Text.Encoding encoding = TextEncodings.c;
        System.IO.Stream stream = P3.Z(payload, encodingName, encoding);
        string text = string.Empty;
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
        {
            text = streamReader.ReadToEnd();
        }
        url.SetQuery(EmbeddedStrings.GetString(-1352035521) + StringUtil.Z(encoding.GetBytes(text)));
        return this.SaveDefault(url);
    }

    private MessageBuilder SaveDefault(ParsedUri url)
    {
        // Every query-based strategy ends here: the URL carries the data, and the context's
        // DSFgC() is passed alongside it.
        return MessageBuilder.CreateOwned(url, this, this.mvw().DSFgC());
    }

    private MessageBuilder SaveWithTemplate(ParsedUri url, StyledNode submitter)
    {
        string text = string.IsNullOrEmpty(this.Label()) ? this.mvw().DSFgy() : this.Label();
        PayloadBuilder payload = this.CollectParts(submitter);
        string text2 = this.Culture();
        System.IO.Stream stream = P3.Z(payload, text2, text);
        // When StringUtil.u matches Culture against AttributeValues.I, the value handed to
        // CreateFromStream is extended with an embedded separator and payload.GetBoundary(). This
        // ties that value to the boundary used in the stream.
        if (StringUtil.u(text2, AttributeValues.I))
        {
            text2 = string.Concat(new string[]
            {
                AttributeValues.I,
                EmbeddedStrings.GetString(-1352035533),
                payload.GetBoundary()
            });
        }
        return MessageBuilder.CreateFromStream(url, stream, text2, this, this.mvw().DSFgC());
    }

    private MessageBuilder SaveAsPlainText(ParsedUri url, StyledNode submitter)
    {
        string text = string.IsNullOrEmpty(this.Label()) ? this.mvw().DSFgy() : this.Label();
        PayloadBuilder payload = this.CollectParts(submitter);
        // Label, or DSFgy() when Label is empty, names the encoding looked up by GetKnownEncoding.
        // The encoded payload becomes the whole query.
        System.Text.Encoding encoding = TextEncodings.GetKnownEncoding(text);
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(payload.ToEncodedStream(encoding)))
        {
            url.SetQuery(streamReader.ReadToEnd());
        }
        return this.SaveDefault(url);
    }

    private PayloadBuilder CollectParts(StyledNode submitter)
    {
        PayloadBuilder builder = new PayloadBuilder();
        foreach (Node node in ExtensionHelpers.FilterChildren<Node>(this, true, null))
        {
            // A node contributes only if StFgu() is false, its c0FgZ() is not a dU, and StFgZ() is
            // this very instance (the object cast makes this a reference comparison). It then
            // writes itself into the builder together with the submitter.
            if (!node.StFgu() && !(((ContainerNode3)node).c0FgZ() is dU) && (object)node.StFgZ() == this)
            {
                node.tUFgZ(builder, submitter);
            }
        }
        return builder;
    }
}
