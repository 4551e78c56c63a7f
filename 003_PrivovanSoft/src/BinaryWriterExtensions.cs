/// <summary>
/// Writes an IBinaryRecord to a BinaryWriter by calling the record's liFgZ.
/// </summary>
internal static class BinaryWriterExtensions
{
	public static void WriteTo<T>(this System.IO.BinaryWriter writer,T record) where T : IBinaryRecord
	{
		record.liFgZ(writer);
	}
}
