/*
 * A read-only, enumerable list exposed as CSSRuleList, whose entries are ElementState values
 * reached by integer index.
 */
#nullable disable
[DomName("CSSRuleList")]
internal interface ICssRuleList : System.Collections.Generic.IEnumerable<ElementState>, System.Collections.IEnumerable {

 [System.Runtime.CompilerServices.IndexerName("Item")]
 [DomName("item")]
 [Target((TargetHandle)((byte)1))]
 ElementState this[int index] {
  get;
 }

}
