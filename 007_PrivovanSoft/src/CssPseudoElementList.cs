/*
 * A read-only list of CSS pseudo-elements that can be reached by integer index or looked up by
 * name.
 */
#nullable disable
[DomName("CSSPseudoElementList")]
internal interface CssPseudoElementList {

 [System.Runtime.CompilerServices.IndexerName("Item")]
 [DomName("item")]
 [Target((TargetHandle)((byte)1))]
 ICssPseudoElement this[int index] {
  get;
 }

 ICssPseudoElement FindByName(string name);
}
