/*
 * Wraps an index list: every override sends the index through I.AvFgZ and forwards the call, with
 * the translated index, to x. MapIndex, GetMapped and SetMapped call x directly. The ReadMapped
 * and Write methods cast x to vv first, so they need x to be a vv.
 */
using System.Text;

internal sealed class IndexRemapper : IndexListBase
{
	protected internal IndexRemapper(Hv source, Av map) : base(source, map)
	{
	}

	public static Hv Wrap(Hv source, Av map)
	{
		return new IndexRemapper(source, map);
	}

	public override Tensor GetMapped(Tensor tensor, int index)
	{
		return this.x.GetMapped(tensor, this.I.AvFgZ(index));
	}

	public override Tensor SetMapped(Tensor tensor, int index)
	{
		return this.x.SetMapped(tensor, this.I.AvFgZ(index));
	}

	public override int MapIndex(int index)
	{
		return this.x.MapIndex(this.I.AvFgZ(index));
	}

	/// <summary>
	/// If x is not a vv, the cast throws InvalidCastException before any lookup happens.
	/// </summary>
	public override int ReadMappedU(int index)
	{
		return ((vv)this.x).ReadMappedU(this.I.AvFgZ(index));
	}

	public override int ReadMappedY(int index)
	{
		return ((vv)this.x).ReadMappedY(this.I.AvFgZ(index));
	}

	public override int ReadMappedC(int index)
	{
		return ((vv)this.x).ReadMappedC(this.I.AvFgZ(index));
	}

	public override int ReadMappedZ(int index)
	{
		return ((vv)this.x).ReadMappedZ(this.I.AvFgZ(index));
	}

	public override int ReadMappedT(int index)
	{
		return ((vv)this.x).ReadMappedT(this.I.AvFgZ(index));
	}

	public override int ReadMappedB(int index)
	{
		return ((vv)this.x).ReadMappedB(this.I.AvFgZ(index));
	}

	public override int ReadMappedD(int index)
	{
		return ((vv)this.x).ReadMappedD(this.I.AvFgZ(index));
	}

	public override int WriteMapped(int value, int index)
	{
		return ((vv)this.x).WriteMapped(value, this.I.AvFgZ(index));
	}

	public override int WriteMappedPair(int value, int index)
	{
		return ((vv)this.x).WriteMappedPair(value, this.I.AvFgZ(index));
	}

	public override string ToString()
	{
		// Prints d, then for each i from 0 to d-1 the gwi separator, i and I.AvFgZ(i), and finally
		// a closing bracket.
		StringBuilder builder = new StringBuilder(StringTable.Z(401648685)).Append(this.d);
		for (int i = 0; i < this.d; i++)
		{
			builder.Append(IndexListBase.gwi).Append(StringTable.Z(401648856)).Append(i).Append(StringTable.Z(401648879)).Append(this.I.AvFgZ(i)).Append(']');
		}
		return builder.Append(']').ToString();
	}
}
