/// <summary>
/// Two static readonly integers: 0 for the default kind and 2 for the extended kind.
/// </summary>
internal struct BufferConstants
{
	public static readonly int DefaultKind = 0;

	public static readonly int ExtendedKind = 2;
}
