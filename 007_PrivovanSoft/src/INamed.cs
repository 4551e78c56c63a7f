/// <summary>
/// Writable item that can also report a name string.
/// </summary>
internal interface INamed : IWritable
{
	string GetName();
}
