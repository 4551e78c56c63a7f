/// <summary>
/// Graphics mapping modes numbered one to eight, from text units to anisotropic.
/// </summary>
internal enum MappingMode
{
	MM_TEXT = 1,
	MM_LOMETRIC,
	MM_HIMETRIC,
	MM_LOENGLISH,
	MM_HIENGLISH,
	MM_TWIPS,
	MM_ISOTROPIC,
	MM_ANISOTROPIC
}
