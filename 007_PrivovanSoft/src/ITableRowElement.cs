/*
 * The contract for an HTML table row element, which can insert a cell built from a spec at an
 * index, or delete the cell at an index.
 */
#nullable disable
[DomName("HTMLTableRowElement")]
internal interface ITableRowElement: StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed {
 [DomName("insertCell")]
 IMarkup InsertCell(int index, ICellSpec cell);

 [DomName("deleteCell")]
 void DeleteCell(int index);
}
