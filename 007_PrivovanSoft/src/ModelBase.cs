/// <summary>
/// Abstract base whose empty protected constructor lets only subclasses create instances.
/// </summary>
internal abstract class ModelBase
{
    protected ModelBase()
    {
    }
}
