/*
 * Keeps a copy of a memory stream's bytes together with a width, a height and a properties record.
 * It draws itself by building a new container that holds a shape record, an options table and the
 * result of BuildLayout, then handing that container to the caller's parent.
 */
using System.IO;
internal sealed class BlipRecord : CellLayout {
	private byte[] data;
	private int width;
	private int height;
	private PropertyRecord properties;
	public BlipRecord(ElementCollection owner, MemoryStream stream) : base(owner) {
		// ToArray copies the stream's whole contents whatever its current position is.
		this.data = stream.ToArray();
	}
	public new byte[] GetOffsetX() {
		return this.data;
	}
	public PropertyRecord Properties() {
		return this.properties;
	}
	public void Properties(PropertyRecord value) {
		this.properties = value;
	}
	public override void Draw(ContainerRecord2 parent, uint shapeId) {
		ContainerRecord2 container = RecordFactory2.CreateByKind((RecordKind)61444);
		ContainerRecord shapeRecord = new ContainerRecord();
		shapeRecord.Parent(parent);
		shapeRecord.SetHighBits(1750);
		ItemTable options = new ItemTable();
		shapeRecord.Z(shapeId);
		RecordHeader2 property = new RecordHeader2();
		property.SetKind(PropertyIds.BlipId);
		// The blip-id property takes the base class offset, narrowed to uint, and is marked
		// compressed.
		property.SetOffset((uint)base.GetOffsetX());
		property.SetCompressed(true);
		options.AddItem(property);
		property = new RecordHeader2();
		property.SetKind(PropertyIds.BlipName);
		options.SetLowBits(3);
		options.SetHighBits(2);
		container.Parent(shapeRecord);
		container.Parent(options);
		container.Parent(this.BuildLayout());
		parent.Parent(container);
	}
	public override int GetWidth() {
		return this.width;
	}
	public override void SetWidth(int value) {
		this.width = value;
	}
	public override int GetHeight() {
		return this.height;
	}
	public override void SetHeight(int value) {
		this.height = value;
	}
}
