/// <summary>
/// Event target that takes NodeEventHandler callbacks for insert, remove, move, resize, hide and
/// show.
/// </summary>
internal interface ISheetHandler : EventTarget
{
	void Insert(NodeEventHandler handler);

	void Remove2(NodeEventHandler handler);

	void Move(NodeEventHandler handler);

	void Resize(NodeEventHandler handler);

	void Hide(NodeEventHandler handler);

	void Show(NodeEventHandler handler);
}
