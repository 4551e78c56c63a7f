/// <summary>
/// Looks up an optional Border2 for a border side; null means there is none.
/// </summary>
internal interface IPositionResolver
{
	Border2? FindPosition(BorderSide side);
}
