/// <summary>
/// Filter reporting kind Crypt whose Encode and Decode return the same input array; Build calls
/// Z(false) and KindName gives the kind's enum name.
/// </summary>
internal sealed class PassthroughCodec : FilterBase2
{
	public PassthroughCodec()
	{
	}

	public override FilterType Kind => FilterType.Crypt;

	public HashDictionary Build()
	{
		return Z(false);
	}

	public string KindName()
	{
		return Kind.ToString();
	}

	private protected override byte[] Encode(byte[] data)
	{
		return data;
	}

	private protected override byte[] Decode(byte[] data)
	{
		return data;
	}
}
