/// <summary>
/// Sample data kinds numbered from one: unsigned, signed, floating point, void and complex forms.
/// </summary>
internal enum DataKind
{
	UINT = 1,
	INT,
	IEEEFP,
	VOID,
	COMPLEXINT,
	COMPLEXIEEEFP
}
