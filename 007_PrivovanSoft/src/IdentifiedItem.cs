internal sealed class IdentifiedItem
{
    private ushort code;
    private string token;
    private FieldKind2 reference;
    private ItemScope scope;
    /// <summary>
    /// 255 marks the call count as unset; see HasPriority.
    /// </summary>
    private byte callCount = 255;

    /// <summary>
    /// Initializes a new instance of the <see cref="IdentifiedItem"/> class.
    /// </summary>
    public IdentifiedItem(ushort code, string token, FieldKind2 reference, ItemScope sheet) : this(code, token, reference, sheet, 255) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="IdentifiedItem"/> class.
    /// </summary>
    public IdentifiedItem(ushort code, string token, FieldKind2 reference, ItemScope sheet, byte callCount)
    {
        this.code = code;
        this.token = token;
        this.reference = reference;
        scope = sheet;
        this.callCount = callCount;
    }


    /// <summary>
    /// Scope of the reference.
    /// </summary>
    public ItemScope GetOwner() => scope;

    /// <summary>
    /// Code of the record.
    /// </summary>
    public ushort GetId() => code;

    /// <summary>
    /// Reference call count.
    /// </summary>
    public byte GetPriority() => callCount;

    /// <summary>
    /// Reference token.
    /// </summary>
    public string GetName() => token;

    /// <summary>
    /// Whether the call count is set.
    /// </summary>
    public bool HasPriority() => callCount != 255;
}
