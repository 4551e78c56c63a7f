/*
 * Block-level item node whose settings live as strings in PropertyStore under PropertyKeys
 * entries. Each getter parses the stored text and each setter writes the value's ToString().
 */
using System;

internal sealed class ContentItem3 : NodeBase3, IRenderable, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed {
  public ContentItem3(DocumentContext context, string id = null) : base(context, KeyNames.Item, id, ElementFlags2.Block) {}
  /// <summary>
  /// Parses with JustifyToken.Left as the default; GetIndex uses 0 and GetLevel uses
  /// BaselineToken.Auto the same way.
  /// </summary>
  public JustifyToken GetStyleSheet() {
    return StringUtil.ParseEnum<JustifyToken>(PropertyStore.GetValue(this, PropertyKeys.Justify), JustifyToken.Left);
  }
  
  public void SetLineStyle(JustifyToken value) {
    PropertyStore.SetValue(this, PropertyKeys.Justify, value.ToString(), false);
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  public int GetIndex() {
    return StringUtil.ParseInt(PropertyStore.GetValue(this, PropertyKeys.Index), 0);
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetIndex(int value) {
    PropertyStore.SetValue(this, PropertyKeys.Index, value.ToString(), false);
  }
  
  public BaselineToken GetLevel() {
    return StringUtil.ParseEnum<BaselineToken>(PropertyStore.GetValue(this, PropertyKeys.Baseline), BaselineToken.Auto);
  }
  
  public void SetLevel(BaselineToken value) {
    PropertyStore.SetValue(this, PropertyKeys.Baseline, value.ToString(), false);
  }
  
  public string GetLabel() {
    return PropertyStore.GetValue(this, PropertyKeys.Label);
  }
  
  /// <summary>
  /// Stores the label text as given, without any parsing.
  /// </summary>
  public void NotifyChanged(string value) {
    PropertyStore.SetValue(this, PropertyKeys.Label, value, false);
  }
}
