/*
 * The DOM Range contract. It moves the range's boundaries relative to nodes, collapses it, selects
 * a node or that node's contents, inserts or wraps content, and compares its boundary points with
 * those of another range.
 */
#nullable disable
[DomName("Range")]
internal interface IRange {
 /// <summary>
 /// The offset is the position inside the given node where the new end boundary falls.
 /// </summary>
 [DomName("setEnd")]
 void SetEnd(CompletionOption node, int offset);

 [DomName("setEndBefore")]
 void SetEndBefore(CompletionOption node);

 [DomName("setStartAfter")]
 void SetStartAfter(CompletionOption node);

 [DomName("setEndAfter")]
 void SetEndAfter(CompletionOption node);

 [DomName("collapse")]
 void Collapse(bool toStart);

 [DomName("selectNode")]
 void SelectNode(CompletionOption node);

 [DomName("selectNodeContents")]
 void SelectNodeContents(CompletionOption node);

 [DomName("insertNode")]
 void InsertNode(CompletionOption node);

 [DomName("surroundContents")]
 void SurroundContents(CompletionOption newParent);

 [DomName("compareBoundaryPoints")]
 ComparisonResult CompareBoundaryPoints(BoundaryType how, IRange sourceRange);
}
