/// <summary>
/// DomEvent that holds an S2 value and its source position, and exposes the value both as an int
/// and as a description through shared converter helpers.
/// </summary>
internal sealed class PropertyContainer : DomEvent
{
    private readonly S2 _value;
    private readonly SourcePosition _position;

    public PropertyContainer(S2 value, SourcePosition position) : base(Constants.y, false, false)
    {
        _value = value;
        _position = position;
    }

    public SourcePosition GetPosition() => _position;

    public int GetValueAsInt() => ByteConverters.ToByteAsInt(_value);

    public string GetDescription() => CollectionExtensions.GetDescription<S2>(_value);
}
