static class HashCombiner
{
	/// <summary>
	/// Starts at 5381. Each step multiplies by 33 and xors in the value, and overflow wraps in the
	/// default unchecked context.
	/// </summary>
	public static int Combine(System.Collections.Generic.IEnumerable<int> values)
	{
		int num = 5381;
		foreach (int num2 in values)
		{
			num = ((num << 5) + num) ^ num2;
		}
		return num;
	}

	public static int Combine(params int[] values)
	{
		int num = 5381;
		foreach (int num2 in values)
		{
			num = ((num << 5) + num) ^ num2;
		}
		return num;
	}

	/// <summary>
	/// A null seed starts at 5381. An empty stream returns the seed unchanged.
	/// </summary>
	public static int HashStream(System.IO.Stream stream, System.Nullable<int> seed)
	{
		int num = (seed.HasValue ? seed.Value : 5381);
		int num2 = 0;
		byte[] array = new byte[4096];
		while ((num2 = stream.Read(array, 0, array.Length)) > 0)
		{
			for (int i = 0; i < num2; i++)
			{
				num = ((num << 5) + num) ^ array[i].GetHashCode();
			}
		}
		return num;
	}
}
