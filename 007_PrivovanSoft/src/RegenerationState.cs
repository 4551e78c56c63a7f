/// <summary>
/// Three states: clean, regenerated or unclean, numbered zero to two.
/// </summary>
internal enum RegenerationState
{
	CLEAN,
	REGENERATED,
	UNCLEAN
}
