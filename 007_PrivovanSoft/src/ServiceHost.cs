/// <summary>
/// Creates one property map context and one options dictionary in the constructor and returns each
/// by reference from its getter.
/// </summary>
internal sealed class ServiceHost
{
    private BuiltInPropertyMap context;
    private PrimitiveValueDictionary options;

    internal ServiceHost()
    {
        context = new BuiltInPropertyMap();
        options = new PrimitiveValueDictionary();
    }

    public BuiltInPropertyMap GetContext()
    {
        return context;
    }

    public PrimitiveValueDictionary GetOptions()
    {
        return options;
    }
}
