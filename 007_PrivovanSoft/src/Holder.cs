/// <summary>
/// Holds a kind and a name that do not change after construction, plus a source position that can
/// be set later and is null until it is set.
/// </summary>
internal class Holder
{
	private readonly SymbolKind kind;
	private readonly string name;
	private SourcePosition position;

	public Holder(SymbolKind kind, string name) { this.kind = kind; this.name = name; }

	/// <summary>
	/// Gets the kind given at construction.
	/// </summary>
	public SymbolKind Owner() { return kind; }

	/// <summary>
	/// Gets the name given at construction.
	/// </summary>
	public string GetName() { return this.name; }

	/// <summary>
	/// Gets or sets the source position.
	/// </summary>
	public SourcePosition GetValue() { return this.position; }
	/// <summary>
	/// This may be set more than once; only the most recent value is kept.
	/// </summary>
	public void SetValue(SourcePosition value) { this.position = value; }
}
