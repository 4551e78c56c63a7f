/*
 * Holds three types. IconAnnotation wraps an annotation dictionary reported as FileAttachment and
 * reads and writes its HH.z9 and HH.xn entries. Its UpdateAppearance draws a bundled icon tinted
 * to the appearance color and caches the icon stream in the writer under a key built from the icon
 * kind and the color. CalRgbColorSpace is a three-component space whose components pass straight
 * through as RGB. AnnotationCollection keeps the document's bookmark, comment and jjl() registries
 * in step as nodes attach and detach, and only then hands off to the base list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class IconAnnotation : bI
{
  public override l5 AnnotationType
  {
    get
    {
      return l5.FileAttachment;
    }
  }

  private IconAnnotation(pH dictionary)
    : base(dictionary)
  {
    appearance = new eI(this);
  }

  public eI GetAppearance()
  {
    return appearance;
  }

  public string GetContents()
  {
    // Only a string value counts; a missing entry, or one of another kind, gives null.
    TH contents = IH.C(cH.Z(this), HH.z9, true, MH.String) as TH;
    if (contents == null)
    {
      return null;
    }

    return contents.ToString();
  }

  public void SetContents(string contents)
  {
    // Null or empty input removes the entry instead of storing an empty string.
    if (string.IsNullOrEmpty(contents))
    {
      cH.Z(this).Remove(HH.z9);
      return;
    }

    cH.Z(this)[HH.z9] = TH.Z(contents);
  }

  public fH GetRichContent()
  {
    // The lookup also accepts a string under HH.xn, but a string is not a pH, so this returns null
    // for it. GetRichContentText reads both forms.
    pH dictionary = IH.C(cH.Z(this), HH.xn, true, MH.Dictionary, MH.String) as pH;
    if (dictionary == null)
    {
      return null;
    }

    return fH.Z(dictionary);
  }

  internal void SetRichContent(fH content)
  {
    if (content == null)
    {
      throw new ArgumentNullException(StringDecoder.Z(-1320947478));
    }

    cH.Z(this)[HH.xn] = cH.Z(content).UHFgZ(true);
  }

  public fH AddRichContent(string text)
  {
    fH content = fH.mlz();
    content.u(text);
    // Unlike SetRichContent, this also refreshes the appearance helper through njf().
    cH.Z(this)[HH.xn] = cH.Z(content).UHFgZ(true);
    appearance.njf();
    return content;
  }

  public string GetRichContentText()
  {
    yH value = IH.C(cH.Z(this), HH.xn, true, MH.Dictionary, MH.String);
    TH text = value as TH;
    if (text != null)
    {
      return text.ToString();
    }

    pH dictionary = value as pH;
    if (dictionary != null)
    {
      return fH.Z(dictionary).mmd();
    }

    return null;
  }

  public void SetRichContentText(string text)
  {
    if (string.IsNullOrEmpty(text))
    {
      // Unlike SetContents, empty text is rejected here rather than removing the entry.
      throw new ArgumentNullException(StringDecoder.Z(-1320947481));
    }

    cH.Z(this)[HH.xn] = TH.Z(text);
  }

  internal override void UpdateAppearance()
  {
    Ef form;
    ContentWriter writer = ((UH)((j5)this).Owner()).UHFgZ();
    double red, green, blue;
    // When the color from mjl() (LI.C if unset) does not convert to RGB, the icon is tinted white
    // (1, 1, 1).
    if (!GetAppearance().mjl().GetValueOrDefault(LI.C).u(out red, out green, out blue))
    {
      double d = 1.0;
      blue = d;
      green = d;
      red = d;
    }

    TH key;
    Ef result;
    string resourceName;
    wf size;
    int skip;
    int take;
    AH stream;
    br rect = luq();
    // By default every drawn element is tinted. Tag tints only the first two elements, and Graph
    // tints the sixth to ninth.
    skip = 0;
    take = int.MaxValue;
    switch (GetAppearance().Z())
    {
      case mI.Paperclip:
        // Each component is scaled to 0–255 and truncated, so red 0.5 becomes 127. Each icon and
        // color pair therefore gets its own cache key.
        key = TH.Z(string.Format(StringDecoder.Z(-1320947460), (int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0)), (QF)rF.t(), JH.Literal);
        size = new wf(7.0, 17.0);
        resourceName = StringDecoder.Z(-1320947564);
        break;
      case mI.Attachment:
        key = TH.Z(string.Format(StringDecoder.Z(-1320947528), (int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0)), (QF)rF.t(), JH.Literal);
        size = new wf(14.0, 20.0);
        resourceName = StringDecoder.Z(-1320943790);
        break;
      case mI.Tag:
        key = TH.Z(string.Format(StringDecoder.Z(-1320943771), (int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0)), (QF)rF.t(), JH.Literal);
        size = new wf(20.0, 16.0);
        resourceName = StringDecoder.Z(-1320943845);
        skip = 0;
        take = 2;
        break;
      case mI.Graph:
        key = TH.Z(string.Format(StringDecoder.Z(-1320943851), (int)(red * 255.0), (int)(green * 255.0), (int)(blue * 255.0)), (QF)rF.t(), JH.Literal);
        size = new wf(20.0, 20.0);
        resourceName = StringDecoder.Z(-1320943671);
        skip = 5;
        take = 4;
        break;
      // Other icon kinds only clear the normal appearance and leave the rectangle unchanged.
      default:
        ((o5)GetAppearance()).Z(CI.Normal, (ICollection<KeyValuePair<uI, Ef>>)null);
        return;
    }

    // The rectangle is replaced by one of the icon's size, keeping the old x, with y set to
    // rect.y() less size.Z().
    Z(br.Z(rect.Z(), rect.y() - size.Z(), size));
    // A stream already cached under this key is reused, which skips the resource copy and the
    // tinting.
    if (writer.ljn().ofu().t(key, out stream))
    {
      form = Ef.Z(stream);
    }
    else
    {
      form = new Ef(writer, size);
      stream = cH.Z((j5)form).Z();
      // The resource bytes are written Deflate-compressed into the new form's stream.
      using (Stream output = stream.Z(PH.Write, GH.Deflate))
      using (Stream input = PrivovanSoft.Common.ResourceUtils.Z(resourceName))
      {
        input.CopyTo(output);
      }

      // The stream is cached right after the copy, ahead of the tint edits made between jib() and
      // u(false).
      writer.ljn().ofu()[key] = stream;
      form.jov().jib();
      foreach (jf element in Enumerable.OfType<jf>(Enumerable.Take(Enumerable.Skip(((zI)form.jov()).Z().nbz(), skip), take)))
      {
        // Only jf elements inside the skip/take window have their luy().luk() color set to the RGB
        // tint.
        element.luy().luk().Z(new fI(EI.u(), red, green, blue));
      }

      form.jov().u(false);
    }

    // This is an exact comparison. Any mjm() other than 1.0 wraps the icon in a group form and
    // then in an outer form. The outer form's placement has its luk() and lul() set to mjm().
    if (GetAppearance().mjm() == 1.0)
    {
      result = form;
    }
    else
    {
      Ef group = new Ef(writer, size);
      pH groupDictionary = pH.npc();
      groupDictionary[HH.GS] = HH.ZU;
      cH.Z((j5)group)[HH.hn] = groupDictionary;
      group.jov().jib();
      ((zI)group.jov()).Z().Z(form, (SI)null);
      group.jov().u(false);
      result = new Ef(writer, size);
      result.jov().jib();
      vf placed = ((zI)result.jov()).Z().Z(group, (SI)null);
      placed.luy().luk().Z(GetAppearance().mjm());
      placed.luy().lul().Z(GetAppearance().mjm());
      result.jov().u(false);
    }

    ((o5)GetAppearance()).Z(CI.Normal, (ICollection<KeyValuePair<uI, Ef>>)null);
    GetAppearance().Z(CI.Normal, default(uI), result);
  }

  internal static IconAnnotation Create(pH dictionary)
  {
    return cH.Z<IconAnnotation>((bH)dictionary, () => new IconAnnotation(dictionary));
  }

  internal static IconAnnotation CreateDefault()
  {
    // A fresh dictionary gets UHFgu() and two fixed entries before it is wrapped.
    pH dictionary = pH.npc();
    dictionary.UHFgu();
    dictionary[HH.IU] = HH.qA;
    dictionary[HH.bw] = HH.xT;
    return Create(dictionary);
  }
}

internal sealed partial class CalRgbColorSpace : EI
{
  private CalRgbColorSpace(DH source)
      : base(source)
  {
  }

  public override HI ColorSpaceType
  {
    get
    {
      return HI.CalRGB;
    }
  }

  public override int ComponentCount
  {
    get
    {
      return 3;
    }
  }

  internal override fI InitialColor
  {
    get
    {
      // All three components start at 0.0.
      return new fI(this, (jI)null, Enumerable.ToArray(Enumerable.Repeat(0.0, ComponentCount)));
    }
  }

  internal override double[] DefaultDecode
  {
    get
    {
      return defaultComponents;
    }
  }

  static CalRgbColorSpace()
  {
    // These are minimum and maximum pairs, [0, 1] for each of the three components.
    defaultComponents = new double[6]
    {
      0.0,
      1.0,
      0.0,
      1.0,
      0.0,
      1.0
    };
  }

  internal override bool TryGetRgbComponents(double[] components, out double red, out double green, out double blue)
  {
    // Only exactly three components succeed, and they pass through unchanged. Any other length
    // sets all outputs to NaN and returns false.
    if (components.Length != 3)
    {
      red = (green = (blue = double.NaN));
      return false;
    }

    red = components[0];
    green = components[1];
    blue = components[2];
    return true;
  }

  public static CalRgbColorSpace Create(DH source)
  {
    return cH.Z<CalRgbColorSpace>((bH)source, () => new CalRgbColorSpace(source));
  }
}

internal sealed partial class AnnotationCollection : G8<ContentNode>
{
  /// <summary>
  /// An empty kinds list falls back to the fourteen default kinds.
  /// </summary>
  internal AnnotationCollection(DocumentContext context, params pW[] kinds)
      : base(context, (kinds.Length == 0) ? defaultKinds : kinds)
  {
  }

  static AnnotationCollection()
  {
    defaultKinds = new pW[14]
    {
      pW.Run,
      pW.Tab,
      pW.LineBreak,
      pW.SpecialCharacter,
      pW.Field,
      pW.Hyperlink,
      pW.BookmarkStart,
      pW.BookmarkEnd,
      pW.Picture,
      pW.CommentStart,
      pW.CommentEnd,
      pW.Shape,
      pW.TextBox,
      pW.NoteReference
    };
  }

  /// <summary>
  /// Unlinks the node from the document registries before the base removal. A bookmark or a comment
  /// is dropped from its registry once neither its start nor its end remains.
  /// </summary>
  protected override void DetachItem(int index)
  {
    ContentNode node = this[index];
    if (node is n8 start)
    {
      Document2 document = Z().Z();
      T8 bookmark = document.jje().Z(start.Z());
      if (bookmark != null)
      {
        bookmark.Z((n8)null);
        if (bookmark.ldo() == null)
        {
          document.jje().Remove(bookmark);
        }
      }
    }
    else if (node is g8 end)
    {
      Document2 document = Z().Z();
      T8 bookmark = document.jje().Z(end.Z());
      if (bookmark != null)
      {
        bookmark.Z((g8)null);
        if (bookmark.ldn() == null)
        {
          document.jje().Remove(bookmark);
        }
      }
    }
    else if (node is a8 commentStart)
    {
      f8 comment = commentStart.Z();
      // A comment is unlinked only if it still points at this exact node. The bookmark branches
      // clear the start or end without that check.
      if (comment != null && comment.mlo() == commentStart)
      {
        comment.Z((a8)null);
        if (comment.mlp() == null)
        {
          Z().Z().jjf().Remove(comment);
        }
      }
    }
    else if (node is S8 commentEnd)
    {
      f8 comment = commentEnd.Z();
      if (comment != null && comment.mlp() == commentEnd)
      {
        comment.Z((S8)null);
        if (comment.mlo() == null)
        {
          Z().Z().jjf().Remove(comment);
        }
      }
    }

    // The node's nsa() is unregistered from jjl() and cleared on the node, mirroring the
    // registration done in AttachItem.
    if (node.nsa() != null)
    {
      ((DocumentContext)node).Z().jjl().u(node.nsa());
      node.Z((Hc)null);
    }

    base.DetachItem(index);
  }

  protected override void AttachItem(int index, DocumentContext item)
  {
    ContentNode node = (ContentNode)item;
    if (node is n8 start)
    {
      Document2 document = Z().Z();
      T8 bookmark = document.jje().Z(start.Z());
      // A bookmark not found by name is created and registered, so that the start and end nodes
      // meet in one T8.
      if (bookmark == null)
      {
        bookmark = new T8(start.Z());
        ((ICollection<T8>)document.jje()).Add(bookmark);
      }

      bookmark.Z(start);
    }
    else if (node is g8 end)
    {
      Document2 document = Z().Z();
      T8 bookmark = document.jje().Z(end.Z());
      if (bookmark == null)
      {
        bookmark = new T8(end.Z());
        ((ICollection<T8>)document.jje()).Add(bookmark);
      }

      bookmark.Z(end);
    }
    else if (node is DocumentElement && (node as DocumentElement).kza() is Hk)
    {
      DocumentElement element = (DocumentElement)node;
      element.Z((ImageTransform)new Ak(element.kza().oju()));
    }

    if (node.nsa() != null)
    {
      ((DocumentContext)node).Z().jjl().Z(node.nsa());
    }

    base.AttachItem(index, item);
  }

  internal override l8 ResolveInsertion(DocumentContext item, z8 position)
  {
    // A non-empty list uses the base logic. An empty list adds a ContentNode directly after
    // clearing its P8 link, and passes anything else to H8Fgu on Z().
    if (Count > 0)
    {
      return base.ResolveInsertion(item, position);
    }

    if (item is ContentNode)
    {
      item.Z((P8)null);
      Add((ContentNode)item);
      return item.u();
    }

    return Z().H8Fgu(item, position);
  }
}
