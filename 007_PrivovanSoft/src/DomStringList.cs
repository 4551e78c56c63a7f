/*
 * A read-only, enumerable string list exposed as DOMStringList, which can be indexed by position
 * and can report whether it contains a given string.
 */
#nullable disable
[DomName("DOMStringList")]
internal interface DomStringList : System.Collections.Generic.IEnumerable<string>, System.Collections.IEnumerable {

 [System.Runtime.CompilerServices.IndexerName("Item")]
 [DomName("item")]
 [Target((TargetHandle)((byte)1))]
 string this[int index] {
  get;
 }

 [DomName("contains")]
 bool Contains(string value);
}
