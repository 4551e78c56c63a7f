/// <summary>
/// Empty abstract base type that declares no fields or methods.
/// </summary>
internal abstract class SingleItemBase
{
}
