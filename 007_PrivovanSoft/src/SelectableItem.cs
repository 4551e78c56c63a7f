/*
 * Option-like element whose label and value fall back to its whitespace-collapsed text when their
 * attributes are absent. Its index is its position among the children of an EditableField parent.
 * Its selection state reads the Selected attribute until a value is set locally.
 */
using System;

internal sealed class SelectableItem: NodeBase3, IToggleable
{
  bool? _selected;

  public SelectableItem(DocumentContext context, string prefix = null):
    base(context, KeyNames.Option, prefix, ElementFlags2.SinglePrefixStream |
    ElementFlags2.IgnorableWhenUnlinked |
    ElementFlags2.Whitespaceless)
  {
  }
  public bool IsChecked
  {
    get
    {
      return PropertyStore.GetBoolAttribute(this, PropertyKeys.Disabled);
    }
    set
    {
      PropertyStore.SetBoolAttribute(this, PropertyKeys.Disabled, value);
    }
  }
  public ItemState Form
  {
    get
    {
      return this.FindAncestor();
    }
  }
  public string Label
  {
    get
    {
      // When the Label attribute is absent, the collapsed text from Text is returned instead.
      return PropertyStore.GetOwnAttribute(this, PropertyKeys.Label) ??
        this.Text;
    }
    set
    {
      PropertyStore.SetOwnAttribute(this, PropertyKeys.Label, value, false);
    }
  }
  public string DisplayText
  {
    get
    {
      return PropertyStore.GetOwnAttribute(this, PropertyKeys.Value) ??
        this.Text;
    }
    set
    {
      PropertyStore.SetOwnAttribute(this, PropertyKeys.Value, value, false);
    }
  }
  public int Index
  {
    get
    {
      EditableField sec = this.Parent() as EditableField;

      if (sec != null) {
        // Counts every child node before this one, not only options. It returns 0 when the parent
        // is not an EditableField or this node is not found, so 0 is also the first position.
        int r = 0;

        foreach (CompletionOption sib in sec.ChildNodes()) {
          if (sib == this) {
            return r;
          }
          r++;
        }
      }
      return 0;
    }
  }
  public string Text
  {
    get
    {
      return StringUtil.CollapseWhitespace(this.RenderText());
    }
    set
    {
      this.AssignText(value);
    }
  }

  public bool IsDefault
  {
    get
    {
      return PropertyStore.GetBoolAttribute(this, PropertyKeys.Selected);
    }
    set
    {
      PropertyStore.SetBoolAttribute(this, PropertyKeys.Selected, value);
    }
  }

  public bool IsVisible
  {
    get
    {
      // Until IsVisible is assigned, it follows the Selected attribute; after that the stored
      // value wins and attribute changes no longer affect it.
      if (!_selected.HasValue) {
        return this.IsDefault;
      }
      else {
        return _selected.Value;
      }
    }
    set
    {
      _selected = value;
    }
  }
}
