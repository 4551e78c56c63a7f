/// <summary>
/// Maps one string to another string.
/// </summary>
internal interface IStringTransform
{
	string Transform(string value);
}
