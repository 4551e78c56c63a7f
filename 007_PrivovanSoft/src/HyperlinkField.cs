/*
 * Document node for a hyperlink. It holds an address, child content in a LinkCollection limited to
 * the listed node kinds, a visibility flag, and bookmark and target strings. When the address is
 * blank, the constructor falls back to the document's HyperlinkBase property and then to an
 * embedded default. The text constructor wraps the text in a styled run. CreateCopy duplicates the
 * node within the same document. CreateFragment rebuilds it for another document through a
 * ReferenceResolver and may rename the address.
 */
using System;
using System.Collections.Generic;
#nullable disable

internal sealed class HyperlinkField : NodeAxis, ContainerNode4
{
  private string address;
  private LinkCollection links;
  private bool isVisible;
  private string bookmark;
  private string target;
  internal int Index;

  internal HyperlinkField(DocumentModel owner, string destinationUri)
    : base(owner)
  {
    if (string.IsNullOrWhiteSpace(destinationUri))
    {
      destinationUri = owner.GetDocumentProperties().BuiltIn()[PrivovanSoft.Document.BuiltInDocumentProperty.HyperlinkBase];
      if (string.IsNullOrWhiteSpace(destinationUri))
        destinationUri = EmbeddedStrings.GetString(-1351952681);
    }
    this.Address(destinationUri);
    // Only these node kinds are accepted as children of the hyperlink.
    this.links = new LinkCollection(this, new NodeKind[]
    {
      NodeKind.Run,
      NodeKind.SpecialCharacter,
      NodeKind.Tab,
      NodeKind.Picture,
      NodeKind.Shape,
      NodeKind.TextBox,
      NodeKind.Field,
      NodeKind.FieldEnd,
      NodeKind.BookmarkEnd,
      NodeKind.Hyperlink,
      NodeKind.BookmarkStart
    });
  }

  public HyperlinkField(DocumentModel owner, string destinationUri, params NodeAxis[] content)
    : this(owner, destinationUri)
  {
    foreach (NodeAxis item in content)
      this.Children().Add(item);
  }

  public HyperlinkField(DocumentModel owner, string destinationUri, IEnumerable<NodeAxis> content)
    : this(owner, destinationUri)
  {
    foreach (NodeAxis item in content)
      this.Children().Add(item);
  }

  /// <summary>
  /// The run is created in this node's document and styled with Color.Blue through both mode
  /// setters and Alignment2.Single scope before it is added.
  /// </summary>
  public HyperlinkField(DocumentModel owner, string destinationUri, string text)
    : this(owner, destinationUri)
  {
    TextRun5 run = new TextRun5(((TreeNode2) this).Context2(), text);
    run.Style().SetDefaultMode(Color.Blue);
    run.Style().SetScope(Alignment2.Single);
    run.Style().SetOverrideMode(Color.Blue);
    this.Children().Add(run);
  }

  public override NodeKind CreateRange => NodeKind.Hyperlink;

  /// <summary>
  /// Returns the address stored through Address.
  /// </summary>
  public string Context2() => this.address;

  public void Address(string value)
  {
    // Rejects null, empty or whitespace-only addresses with ArgumentException.
    this.address = !string.IsNullOrWhiteSpace(value) ? value : throw new ArgumentException(EmbeddedStrings.GetString(-1351953768));
  }

  public LinkCollection Children() => this.links;

  public bool IsVisible() => this.isVisible;

  public void Ancestors(bool value) => this.isVisible = value;

  public string Range() => this.bookmark;

  /// <summary>
  /// Null and empty both become string.Empty, so the getter never returns null after this setter
  /// has run.
  /// </summary>
  public void Bookmark(string value)
  {
    this.bookmark = !string.IsNullOrEmpty(value) ? value : string.Empty;
  }

  public string Next() => this.target;

  public void Target(string value)
  {
    this.target = !string.IsNullOrEmpty(value) ? value : string.Empty;
  }

  IEnumerable<ChildCollection2> ContainerNode4.GetCollections() => (IEnumerable<ChildCollection2>) new ChildCollection2[1]
  {
    this.links
  };

  /// <summary>
  /// The copy stays in the same document. The character format is cloned only when it exists, and
  /// children are deep-cloned only when children is true.
  /// </summary>
  protected override TreeNode2 CreateCopy(bool children)
  {
    HyperlinkField copy = new HyperlinkField(((TreeNode2) this).Context2(), this.Context2());
    copy.SetCharacterFormat(this.CharacterFormat()?.Clone());
    copy.Ancestors(this.IsVisible());
    copy.Bookmark(this.Range());
    copy.Target(this.Next());
    if (children)
    {
      foreach (NodeAxis item in this.Children())
        copy.Children().Add(item.Clone(true));
    }
    return copy;
  }

  public HyperlinkField Copy(bool children) => (HyperlinkField) this.CreateCopy(children);

  /// <summary>
  /// Every child is checked, and the last non-null result found wins.
  /// </summary>
  internal override CacheSettings FindResult()
  {
    CacheSettings result = (CacheSettings) null;
    foreach (NodeAxis item in this.links)
    {
      CacheSettings found = item.FindResult();
      if (found != null)
        result = found;
    }
    return result;
  }

  internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool children)
  {
    HyperlinkField copy = new HyperlinkField(resolver.GetTarget(), this.Context2());
    copy.Ancestors(this.IsVisible());
    // The address is renamed only when the link is visible and the source document's settings
    // contain an entry for it.
    if (this.IsVisible() && ((TreeNode2) this).Context2().GetSettings().Find(this.Context2()) != null)
    {
      string str;
      if (!resolver.StringMappings().TryGetValue(this.Context2(), out str))
      {
        str = resolver.GetTarget().GetSettings().GetUniqueName(this.Context2());
        // The mapping is stored in the resolver, so later fragments with the same address reuse
        // one unique name in the target document.
        resolver.StringMappings()[this.Context2()] = str;
      }
      copy.Address(str);
    }
    copy.Bookmark(this.Range());
    copy.Target(this.Next());
    if (children)
    {
      foreach (NodeAxis item in this.Children())
        copy.Children().Add((NodeAxis) item.CreateFragment(resolver, true));
    }
    return copy;
  }
}
