/*
 * HTML serializer subclass that decides, element by element, what markup to emit and what to drop.
 * FormatText collapses runs of whitespace-like characters into single spaces unless the text's
 * owner name appears in the preserved list. FormatElementOpen skips certain attribute-less
 * elements, and FormatEmptyElement also drops empty elements that HasOptionalEndTag selects.
 * FormatAttributeBody decides whether a value gets quotes. The five boolean settings and the
 * preserved-name list are plain fields read on every call, so changing them mid-write affects all
 * later output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class HtmlMarkupWriter : HtmlWriterBase
{
    /// <summary>
    /// A null stored list becomes an empty sequence, so the Contains check in FormatText never
    /// receives null as its source.
    /// </summary>
    public IEnumerable<string> PreservedAttributeNames()
    {
        IEnumerable<string> names = this.preservedNames;
        return names ?? Enumerable.Empty<string>();
    }

    public void SetPreservedAttributeNames(IEnumerable<string> value)
    {
        this.preservedNames = value;
    }

    public bool PreserveWhitespace2()
    {
        return this.preserveWhitespace;
    }

    public void SetPreserveWhitespace2(bool value)
    {
        this.preserveWhitespace = value;
    }

    public bool OmitHidden2()
    {
        return this.omitHidden;
    }

    public void SetOmitHidden2(bool value)
    {
        this.omitHidden = value;
    }

    public bool AlwaysQuoteValues()
    {
        return this.alwaysQuoteValues;
    }

    public void SetAlwaysQuoteValues(bool value)
    {
        this.alwaysQuoteValues = value;
    }

    public bool EmitEmptyAttributes2()
    {
        return this.emitEmptyAttributes;
    }

    public void SetEmitEmptyAttributes2(bool value)
    {
        this.emitEmptyAttributes = value;
    }

    public bool CompactOutput()
    {
        return this.compactOutput;
    }

    public void SetCompactOutput(bool value)
    {
        this.compactOutput = value;
    }

    public override string FormatAttribute(HtmlAttribute attribute)
    {
        // Every attribute passed here yields an empty string unless OmitHidden2 is true. With the
        // default of false, this override emits nothing.
        if (!this.OmitHidden2())
        {
            return string.Empty;
        }
        return base.FormatAttribute(attribute);
    }

    public override string FormatText(HtmlText text)
    {
        // Text whose b is wU or SU is dropped before any formatting happens.
        if (((IElement)text).b is wU || ((IElement)text).b is SU)
        {
            return string.Empty;
        }
        string content = base.FormatText(text);
        // When U is null, the lookup is for null, so such text is collapsed unless the list itself
        // contains null.
        if (!Enumerable.Contains<string>(this.PreservedAttributeNames(), ((IElement)text).U?.u))
        {
            StringBuilder builder = StringBuilderPool.ips();
            bool lastWasSpace = false;
            bool allWhitespace = true;
            int index;
            // Each character for which LineBreakHelper.O is true becomes a space, and a run of
            // such characters yields only one. For example, "a", then two such characters, then
            // "b" becomes "a b".
            for (index = 0; index < content.Length; index++)
            {
                char ch = content[index];
                if (LineBreakHelper.O(ch))
                {
                    if (!lastWasSpace)
                    {
                        builder.Append(' ');
                        lastWasSpace = true;
                    }
                }
                else
                {
                    builder.Append(ch);
                    allWhitespace = false;
                    lastWasSpace = false;
                }
            }
            // Content made only of such characters collapses to one space, or stays empty if it
            // was empty. It is kept only when KeepsEmptyText allows; otherwise the text is
            // dropped.
            if (!allWhitespace || HtmlMarkupWriter.KeepsEmptyText(text))
            {
                return StringBuilderPool.Z(builder);
            }
            return string.Empty;
        }
        return content;
    }

    public override string FormatElementOpen(CallOptions element, bool selfClosing)
    {
        // Skipped elements produce no opening tag at all, not even "<".
        if (!this.IsSkippedElement(element))
        {
            StringBuilder builder = StringBuilderPool.ips();
            builder.Append('<');
            // A non-empty prefix Z is written as "prefix:" before the element name u.
            if (!string.IsNullOrEmpty(element.Z))
            {
                builder.Append(element.Z).Append(':');
            }
            builder.Append(element.u);
            foreach (HtmlAttributeNode attribute in element.y)
            {
                // Attributes rejected by ShouldWriteAttribute are left out. When PropertyStore.kkx
                // holds for the element and attribute name, only the bare name is written.
                // Otherwise FormatAttributeBody formats the attribute, and an empty result drops
                // it.
                if (HtmlMarkupWriter.ShouldWriteAttribute(element, attribute))
                {
                    if (!PropertyStore.kkx(element, attribute.u))
                    {
                        string formatted = this.FormatAttributeBody(attribute);
                        if (!string.IsNullOrEmpty(formatted))
                        {
                            builder.Append(' ').Append(formatted);
                        }
                    }
                    else
                    {
                        builder.Append(' ').Append(attribute.u);
                    }
                }
            }
            // An unquoted value may end in '/', since '/' does not force quotes. A space is then
            // added, so href=a/ ends as "href=a/ >" rather than "/>".
            if (builder[builder.Length - 1] == '/')
            {
                builder.Append(' ');
            }
            builder.Append('>');
            return StringBuilderPool.Z(builder);
        }
        return string.Empty;
    }

    public override string FormatEmptyElement(CallOptions element, bool selfClosing)
    {
        // The base class writes the empty element only when the element is neither skipped nor
        // selected by HasOptionalEndTag; otherwise nothing is emitted.
        if (!this.IsSkippedElement(element) && !this.HasOptionalEndTag(element))
        {
            return base.FormatEmptyElement(element, selfClosing);
        }
        return string.Empty;
    }

    protected override string FormatAttributeBody(HtmlAttributeNode attribute)
    {
        string value = attribute.C;
        // With EmitEmptyAttributes2 false, a null or empty value yields an empty string, which
        // FormatElementOpen then omits. With it true, a null value writes only the name, and an
        // empty value writes name="" because a zero-length value forces quotes.
        if (this.EmitEmptyAttributes2() || !string.IsNullOrEmpty(value))
        {
            StringBuilder builder = StringBuilderPool.ips();
            HtmlWriterBase.Z(attribute, builder);
            if (value != null)
            {
                builder.Append('=');
                bool quote;
                if (!this.AlwaysQuoteValues())
                {
                    // Without forced quoting, quotes are added only when the value is empty or
                    // holds whitespace or one of the characters RequiresQuotes lists.
                    quote = value.Length == 0 || Enumerable.Any<char>(value, (Func<char, bool>)((char ch) => HtmlMarkupWriter.RequiresQuotes(ch)));
                }
                else
                {
                    quote = true;
                }
                if (quote)
                {
                    builder.Append('"');
                }
                // HtmlWriterBase.u appends the value itself, placed between the quotes when
                // quoting applies.
                HtmlWriterBase.u(attribute, builder);
                if (quote)
                {
                    builder.Append('"');
                }
            }
            return StringBuilderPool.Z(builder);
        }
        return string.Empty;
    }

    private bool IsSkippedElement(CallOptions element)
    {
        // An element is skipped only when all three hold: whitespace preservation is off,
        // element.y.C is 0, and its name u passes Convert2.Z against the three CurveDefaults
        // values.
        return !this.PreserveWhitespace2() && element.y.C == 0 && Convert2.Z(element.u, CurveDefaults.u, CurveDefaults.y, CurveDefaults.C);
    }

    private bool HasOptionalEndTag(CallOptions element)
    {
        // Requires compact output to be off and flag b to be set on the element. It also needs
        // either no IFieldBuilder Z, or a Z whose u equals the element's own u.
        return !this.CompactOutput() && (((IElement)element).c0FgZ() & ElementFlags.b) == ElementFlags.b && (((IFieldBuilder)element).Z == null || ((IFieldBuilder)element).Z.u == element.u);
    }

    private static bool KeepsEmptyText(HtmlText text)
    {
        // Collapsed text is kept when its b is not a MetadataWrapper, or when both M and e are
        // non-null.
        return !(((IElement)text).b is MetadataWrapper) || (((IElement)text).M != null && text.e != null);
    }

    private static bool ShouldWriteAttribute(CallOptions element, HtmlAttributeNode attribute)
    {
        // An attribute is written unless one of the two element-type rules below marks it
        // redundant. Each rule matches the name FieldKey.x together with a specific
        // DefaultSettings5 value on an mt or Pt element.
        return !HtmlMarkupWriter.IsRedundantFirstAttribute(element, attribute) && !HtmlMarkupWriter.IsRedundantSecondAttribute(element, attribute);
    }

    private static bool IsRedundantFirstAttribute(CallOptions element, HtmlAttributeNode attribute)
    {
        return element is mt && Convert2.Z(attribute.u, FieldKey.x) && Convert2.Z(attribute.C, DefaultSettings5.M);
    }

    private static bool IsRedundantSecondAttribute(CallOptions element, HtmlAttributeNode attribute)
    {
        return element is Pt && Convert2.Z(attribute.u, FieldKey.x) && Convert2.Z(attribute.C, DefaultSettings5.t);
    }

    private static bool RequiresQuotes(char ch)
    {
        // Besides LineBreakHelper.O characters, the double quote, single quote, equals sign, angle
        // brackets and backtick force quoting. For example, the value a=b is written as "a=b".
        return LineBreakHelper.O(ch) || ch == '"' || ch == '\'' || ch == '=' || ch == '>' || ch == '<' || ch == '`';
    }

    /// <summary>
    /// Every setting starts false, and the preserved list starts with the two CurveDefaults names.
    /// </summary>
    private bool preserveWhitespace = false;

    private bool omitHidden = false;

    private bool alwaysQuoteValues = false;

    private bool emitEmptyAttributes = false;

    private bool compactOutput = false;

    private IEnumerable<string> preservedNames = new string[]
    {
        CurveDefaults.mA,
        CurveDefaults.ZA
    };
}
