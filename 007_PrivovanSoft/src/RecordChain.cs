/// <summary>
/// Parses a run of ListPayload items from a reader and writes them back in the same order. Index,
/// Mask and Marker carry the parsing state from one chain into the next, and GetSize sums the sizes
/// of the items.
/// </summary>
internal sealed class RecordChain : RecordSerializer2
{
	public System.Collections.ArrayList Items = new System.Collections.ArrayList();

	public int Index;

	public ushort Mask;

	public uint Marker;

	public RecordChain()
	{
	}

	public RecordChain(System.IO.BinaryReader reader, int remaining, RecordChain previous)
	{
		int num = 0;
		ushort num2 = 0;
		uint num3 = 0u;
		// With a previous chain, parsing resumes from its state; otherwise all three values start
		// at zero.
		if (previous != null)
		{
			num = previous.Index;
			num2 = previous.Mask;
			num3 = previous.Marker;
		}
		while (remaining != 0)
		{
			// Each ListPayload lowers remaining and updates the state through its ref arguments.
			// The loop stops only when remaining is exactly zero.
			ListPayload value = new ListPayload(reader, ref remaining, ref num, ref num2, ref num3);
			Items.Add(value);
		}
		// The final state is kept so that the following chain can resume from it.
		Index = num;
		Mask = num2;
		Marker = num3;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetSize()
	{
		int num = 0;
		System.Collections.IEnumerator enumerator = Items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListPayload item = (ListPayload)enumerator.Current;
				num += item.GetSize();
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return num;
	}

	public override void WriteTo(System.IO.BinaryWriter writer)
	{
		System.Collections.IEnumerator enumerator = Items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((ListPayload)enumerator.Current).WriteTo(writer);
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	public override string ToString()
	{
		// The output is the embedded prefix, then the items joined by commas, then a closing
		// parenthesis.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1351981685));
		for (int i = 0; i < Items.Count; i++)
		{
			ListPayload item = (ListPayload)Items[i];
			if (i > 0)
			{
				stringBuilder.Append(',');
			}
			stringBuilder.Append(item.Z());
		}
		stringBuilder.Append(')');
		return stringBuilder.ToString();
	}
}
