/// <summary>
/// Groups a name, a System.Type, two ValueFormatter values and one ValueParser, which are passed to
/// the constructor and exposed through getters. Every setter is private, so a binding cannot change
/// after it is constructed. The constructor does no validation, so a null argument is simply stored
/// and later returned as null. The two ValueFormatter fields share a type but are kept apart as
/// getter and setter, in that constructor order.
/// </summary>
internal sealed class ValueBinding
{
    private string name;

    private System.Type valueType;

    private ValueFormatter getter;

    private ValueParser converter;

    private ValueFormatter setter;

    public ValueBinding(string name, System.Type valueType, ValueFormatter getter, ValueParser converter, ValueFormatter setter)
    {
        SetName(name);
        SetValueType(valueType);
        SetGetter(getter);
        SetConverter(converter);
        SetSetter(setter);
    }

    public string GetName()
    {
        return name;
    }

    private void SetName(string value)
    {
        name = value;
    }

    public System.Type GetValueType()
    {
        return valueType;
    }

    private void SetValueType(System.Type value)
    {
        valueType = value;
    }

    public ValueFormatter GetGetter()
    {
        return this.getter;
    }

    private void SetGetter(ValueFormatter value)
    {
        this.getter = value;
    }

    public ValueParser GetConverter()
    {
        return this.converter;
    }

    private void SetConverter(ValueParser value)
    {
        this.converter = value;
    }

    public ValueFormatter GetSetter()
    {
        return this.setter;
    }

    private void SetSetter(ValueFormatter value)
    {
        this.setter = value;
    }
}
