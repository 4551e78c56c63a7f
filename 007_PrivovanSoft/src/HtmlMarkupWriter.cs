/*
 * Adapts the default node serializer for HTML, controlled by five flags and a list of element
 * names whose text keeps its original whitespace. Outside those elements, runs of whitespace in
 * text collapse to one space, and whitespace-only text is dropped unless KeepsWhitespace allows
 * it. Wrapper elements with no attributes are left out of both the start-tag and content output
 * unless SuppressAttributes is set. Content output is also empty for elements whose end tag may be
 * omitted in non-XHTML output. Boolean attributes are written as bare names, default type
 * attributes on embed and async elements are skipped, and values are quoted only when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#nullable disable

internal sealed class HtmlMarkupWriter : DefaultNodeFormats
{
  private bool suppressAttributes;
  private bool writeProcessing;
  private bool alwaysQuote;
  private bool writeEmptyValues;
  private bool isXhtml;
  /// <summary>
  /// Starts with two preformatted names. Setting null is allowed because the getter falls back to
  /// an empty sequence.
  /// </summary>
  private IEnumerable<string> blockNames = (IEnumerable<string>) new string[2]
  {
    KeyNames.PreformattedA,
    KeyNames.PreformattedB
  };

  public HtmlMarkupWriter()
  {
  }

  public IEnumerable<string> BlockNames() => this.blockNames ?? Enumerable.Empty<string>();

  public void BlockNames(IEnumerable<string> value) => this.blockNames = value;

  public bool SuppressAttributes() => this.suppressAttributes;

  public void SuppressAttributes(bool value) => this.suppressAttributes = value;

  public bool WriteProcessing() => this.writeProcessing;

  public void WriteProcessing(bool value) => this.writeProcessing = value;

  public bool AlwaysQuote() => this.alwaysQuote;

  public void AlwaysQuote(bool value) => this.alwaysQuote = value;

  public bool WriteEmptyValues() => this.writeEmptyValues;

  public void WriteEmptyValues(bool value) => this.writeEmptyValues = value;

  public bool IsXhtml() => this.isXhtml;

  public void IsXhtml(bool value) => this.isXhtml = value;

  public override string WriteProcessingNode(ProcessingNode node)
  {
    if (!this.WriteProcessing())
      return string.Empty;
    return base.WriteProcessingNode(node);
  }

  public override string WriteTextNode(TextNode2 node)
  {
    // Text directly under an IRecordLike or StyleNode parent is written as an empty string.
    if (node.Parent is IRecordLike || node.Parent is StyleNode)
      return string.Empty;
    string text = base.WriteTextNode(node);
    if (!this.BlockNames().Contains<string>(node.ParentElement?.LocalName))
    {
      StringBuilder stringBuilder = BuilderPool.RentBuilder();
      // flag records whether the last character appended was a collapsing space. push stays true
      // while only whitespace has been seen. For example, "  a \n b " becomes " a b ".
      bool flag = false;
      bool push = true;
      for (int index = 0; index < text.Length; ++index)
      {
        char ch = text[index];
        if (CharClassifier.IsWhitespace(ch))
        {
          if (!flag)
          {
            stringBuilder.Append(' ');
            flag = true;
          }
        }
        else
        {
          stringBuilder.Append(ch);
          push = false;
          flag = false;
        }
      }
      // Whitespace-only text survives as a single space only when KeepsWhitespace allows it.
      if (!push || HtmlMarkupWriter.KeepsWhitespace(node))
        return BuilderPool.ReturnBuilder(stringBuilder);
      return string.Empty;
    }
    return text;
  }

  public override string WriteElement(IMeasurable element, bool isSelfClosed)
  {
    if (this.IsOmittedWrapper(element))
      return string.Empty;
    StringBuilder sb = BuilderPool.RentBuilder();
    sb.Append('<');
    if (!string.IsNullOrEmpty(element.Prefix))
      sb.Append(element.Prefix).Append(':');
    sb.Append(element.LocalName);
    foreach (EntryItem attribute in element.Attributes)
    {
      if (HtmlMarkupWriter.ShouldWriteAttribute(element, attribute))
      {
        if (!PropertyStore.IsBooleanAttribute(element, attribute.Name))
        {
          string str = this.WriteAttribute(attribute);
          if (!string.IsNullOrEmpty(str))
            sb.Append(' ').Append(str);
        }
        else
          sb.Append(' ').Append(attribute.Name);
      }
    }
    // If the tag ends in '/', for example after an unquoted value such as a/, a space is added so
    // the output does not end in "/>".
    if (sb[sb.Length - 1] == '/')
      sb.Append(' ');
    sb.Append('>');
    return BuilderPool.ReturnBuilder(sb);
  }

  public override string WriteElementContent(IMeasurable element, bool omitCloseTag)
  {
    // Returns empty both for omitted wrappers and for elements whose end tag may be left out.
    // Otherwise the base output is used.
    return !this.IsOmittedWrapper(element) && !this.CanOmitEndTag(element) ? base.WriteElementContent(element, omitCloseTag) : string.Empty;
  }

  /// <summary>
  /// A null or empty value is dropped unless WriteEmptyValues is set. In that case a null value
  /// gives just the name and an empty one gets ="". Quotes are added when AlwaysQuote is set, the
  /// value is empty, or any character needs them: id=x stays bare, class="a b" is quoted.
  /// </summary>
  protected override string WriteAttribute(EntryItem attribute)
  {
    string value = attribute.Value;
    if (!this.WriteEmptyValues() && string.IsNullOrEmpty(value))
      return string.Empty;
    StringBuilder sb = BuilderPool.RentBuilder();
    DefaultNodeFormats.WriteAttributeName(attribute, sb);
    if (value != null)
    {
      sb.Append('=');
      bool flag;
      if (this.AlwaysQuote())
        flag = true;
      else
        flag = value.Length == 0 || value.Any<char>(HtmlMarkupWriter.RequiresQuote);
      if (flag)
        sb.Append('"');
      DefaultNodeFormats.WriteAttributeValue(attribute, sb);
      if (flag)
        sb.Append('"');
    }
    return BuilderPool.ReturnBuilder(sb);
  }

  private bool IsOmittedWrapper(IMeasurable element)
  {
    return !this.SuppressAttributes() && element.Attributes.Count == 0 && StringUtil.IsOneOf(element.LocalName, KeyNames.WrapperA, KeyNames.WrapperB, KeyNames.WrapperC);
  }

  private bool CanOmitEndTag(IMeasurable element)
  {
    // The element must also be a CompletionOption and an IAnchor, or the casts throw. The end tag
    // may be dropped only when there is no next sibling element or the next one has the same local
    // name.
    return !this.IsXhtml() && (((CompletionOption) element).GetFlags() & ElementFlags2.OptionalEndTag) == ElementFlags2.OptionalEndTag && (((IAnchor) element).NextSiblingElement == null || ((IAnchor) element).NextSiblingElement.LocalName == element.LocalName);
  }

  private static bool KeepsWhitespace(TextNode2 node)
  {
    // Returns true for any parent that is not a PropertyBag4. Under a PropertyBag4, only text with
    // siblings on both sides keeps its single space.
    return !(node.Parent is PropertyBag4) || node.PreviousSibling != null && node.NextSibling != null;
  }

  private static bool ShouldWriteAttribute(IMeasurable element, EntryItem attribute)
  {
    return !HtmlMarkupWriter.IsDefaultEmbedType(element, attribute) && !HtmlMarkupWriter.IsDefaultAsyncType(element, attribute);
  }

  private static bool IsDefaultEmbedType(IMeasurable element, EntryItem attribute)
  {
    return element is EmbedNode && StringUtil.IsOneOf(attribute.Name, PropertyKeys.Type) && StringUtil.IsOneOf(attribute.Value, AttributeValues.EmbedDefaultType);
  }

  private static bool IsDefaultAsyncType(IMeasurable element, EntryItem attribute)
  {
    return element is AsyncDocumentItem && StringUtil.IsOneOf(attribute.Name, PropertyKeys.Type) && StringUtil.IsOneOf(attribute.Value, AttributeValues.AsyncDefaultType);
  }

  private static bool RequiresQuote(char ch)
  {
    // Whitespace, either quote, '=', '<', '>' or a backtick forces a quoted attribute value.
    return CharClassifier.IsWhitespace(ch) || ch == '"' || ch == '\'' || ch == '=' || ch == '>' || ch == '<' || ch == '`';
  }
}
