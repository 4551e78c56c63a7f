/*
 * Finds record handlers by reflection and offers two helpers: the Windows-1252 encoding and a
 * short summary of a byte array.
 */
using System;
using System.Text;

internal sealed class HandlerLocator
{
	/// <summary>
	/// Scans every type in the assembly on each call and returns a new instance of the first
	/// PageItem type whose EmfRecordAttribute matches, or null if none does.
	/// </summary>
	public static PageItem FindHandlerFor(EmfRecordType recordType)
	{
		Type[] types = typeof(HandlerLocator).Assembly.GetTypes();
		for (int i = 0; i < types.Length; i++)
		{
			if (typeof(PageItem).IsAssignableFrom(types[i]))
			{
				EmfRecordAttribute attribute = System.Attribute.GetCustomAttribute(types[i], typeof(EmfRecordAttribute)) as EmfRecordAttribute;
				if (attribute != null && attribute.y == recordType)
				{
					return Activator.CreateInstance(types[i]) as PageItem;
				}
			}
		}
		return null;
	}

	public static Encoding GetWindows1252Encoding()
	{
		return Encoding.GetEncoding(1252);
	}

	public static string DescribeBytes(byte[] data)
	{
		if (data == null)
		{
			return StringTable.Z(-1806729468);
		}
		return StringTable.Z(-1806930256) + data.Length + StringTable.Z(-1806760827);
	}
}
