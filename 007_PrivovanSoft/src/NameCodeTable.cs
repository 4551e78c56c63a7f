/*
 * Loads a two-way lookup between names and integer codes from a compressed embedded resource the
 * first time the class is used. Lookups are then answered from the two static concurrent
 * dictionaries.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;

internal sealed class NameCodeTable
{
	private static readonly ConcurrentDictionary<int, string> codeToName;
	private static readonly ConcurrentDictionary<string, int> nameToCode;

	static NameCodeTable()
	{
		codeToName = new ConcurrentDictionary<int, string>();
		nameToCode = new ConcurrentDictionary<string, int>();
		try
		{
			using (Stream stream = PrivovanSoft.Common.ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351787212)))
			{
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, data.Length);
				StringTokenizer lines = new StringTokenizer(EncodingExtensions.GetString((ICodec)CMapType.u(), data), EmbeddedStrings.GetString(-1352007764));
				while (lines.HasMoreTokens())
				{
					string line = lines.NextToken();
					// Lines starting with the marker string are skipped, and lines with fewer than
					// two fields are ignored. A second field such as "1F" is parsed as hex, giving
					// 31. A repeated name or code overwrites the earlier entry.
					if (!line.StartsWith(EmbeddedStrings.GetString(-1352013653)))
					{
						StringTokenizer fields = new StringTokenizer(line, EmbeddedStrings.GetString(-1351787169));
						if (fields.HasMoreTokens())
						{
							string name = fields.NextToken();
							if (fields.HasMoreTokens())
							{
								int code = int.Parse(fields.NextToken(), NumberStyles.HexNumber);
								codeToName[code] = name;
								nameToCode[name] = code;
							}
						}
					}
				}
			}
		}
		catch
		{
			// Any failure while loading, including a malformed hex field, becomes an IOException
			// thrown from the static constructor, so the type cannot be used afterwards.
			throw new IOException(EmbeddedStrings.GetString(-1351787184));
		}
	}

	public static int GetCode(string name)
	{
		int code;
		if (nameToCode.TryGetValue(name, out code))
		{
			return code;
		}
		// Zero doubles as the not-found result, so a name mapped to code 0 cannot be told apart
		// from an unknown name.
		return 0;
	}

	public static string GetName(int code)
	{
		string name;
		if (codeToName.TryGetValue(code, out name))
		{
			return name;
		}
		return null;
	}
}
