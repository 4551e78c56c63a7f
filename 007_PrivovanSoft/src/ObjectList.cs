/*
 * An ArrayList whose Add returns the recorded index of a value already seen instead of appending
 * it again.
 */
using System.Collections;

internal class ObjectList : ArrayList
{
	private Hashtable indexes = new Hashtable();

	public ObjectList()
	{
	}

	public override int Add(object value)
	{
		if (indexes[value] is int result)
		{
			return result;
		}
		return AddIndexed(value);
	}

	/// <summary>
	/// Always appends, and repoints the Hashtable entry for this value at the newest index.
	/// </summary>
	public int AddIndexed(object value)
	{
		int num = AppendItem(value);
		indexes[value] = num;
		return num;
	}

	protected int AppendItem(object value)
	{
		return base.Add(value);
	}
}
