/*
 * Reads a record header, a 32-bit polygon count and then that many mO entries. Each entry reads
 * itself from the same reader, in order.
 */
using System.Collections.Generic;
using System.IO;

[Eq(y = cO.EMR_POLYGON16, b = true)]
internal sealed class PolyPolygonRecord : AO
{
	private RecordHeader header;

	private uint polygonCount;

	/// <summary>
	/// Stays null until ReadBody or SetPolygons runs. A count of 0 gives an empty array.
	/// </summary>
	private mO[] polygons;

	public PolyPolygonRecord()
	{
		SetHeader(new RecordHeader());
	}

	public RecordHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(RecordHeader value)
	{
		header = value;
	}

	public uint GetPolygonCount()
	{
		return polygonCount;
	}

	public void SetPolygonCount(uint value)
	{
		polygonCount = value;
	}

	public mO[] GetPolygons()
	{
		return polygons;
	}

	public void SetPolygons(mO[] value)
	{
		polygons = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		GetHeader().TqFgZ(reader);
		SetPolygonCount(reader.ReadUInt32());
		List<mO> list = new List<mO>();
		for (uint i = 0; i < GetPolygonCount(); i++)
		{
			mO item = new mO();
			item.TqFgZ(reader);
			list.Add(item);
		}
		SetPolygons(list.ToArray());
	}
}
