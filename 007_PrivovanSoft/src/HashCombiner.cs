/// <summary>
/// Folds integers or stream bytes into a hash by repeating hash = hash * 33 XOR value, starting
/// from 5381. Empty input returns 5381, and Combine(1) gives 177573 XOR 1 = 177572.
/// </summary>
static class HashCombiner
{
	public static int Combine(System.Collections.Generic.IEnumerable<int> values)
	{
		int hash = 5381;
		foreach (int value in values)
		{
			hash = ((hash << 5) + hash) ^ value;
		}
		return hash;
	}

	public static int Combine(params int[] values)
	{
		int hash = 5381;
		foreach (int value in values)
		{
			hash = ((hash << 5) + hash) ^ value;
		}
		return hash;
	}

	public static int HashStream(System.IO.Stream stream, System.Nullable<int> seed)
	{
		// A null seed starts the hash at 5381. The stream is read from its current position to the
		// end.
		int hash = (seed.HasValue ? seed.Value : 5381);
		int read = 0;
		byte[] buffer = new byte[4096];
		while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			for (int i = 0; i < read; i++)
			{
				hash = ((hash << 5) + hash) ^ buffer[i].GetHashCode();
			}
		}
		return hash;
	}
}
