/// <summary>
/// Holds optional cell formatting values, where null means not set, and gives them value equality.
/// Equals and GetHashCode both treat an unset field as different from one set to its default value,
/// and Clone copies the seven fields into a new instance.
/// </summary>
internal sealed class CellFormat : StyleBase
{
	public PrivovanSoft.Document.Color? Background;
	
	public bool? IsFixedLayout;
	
	public PrivovanSoft.Document.Padding? CellPadding;
	
	public PrivovanSoft.Document.Tables.TableWidth? PreferredWidth;
	
	public PrivovanSoft.Document.TextDirection? Direction;
	
	public PrivovanSoft.Document.VerticalAlignment? Alignment;
	
	public bool? WrapText;
	
	public CellFormat() : base()
	{
		
	}
	
	/// <summary>
	/// Each field feeds both its HasValue flag and its value hash to the combiner, so a null field
	/// and a default-valued field give different inputs; for example IsFixedLayout null and
	/// IsFixedLayout false differ in the HasValue entry.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[]
		{
			this.Background.HasValue.GetHashCode(),
			this.Background.GetHashCode(),
			this.IsFixedLayout.HasValue.GetHashCode(),
			this.IsFixedLayout.GetHashCode(),
			this.CellPadding.HasValue.GetHashCode(),
			this.CellPadding.GetHashCode(),
			this.PreferredWidth.HasValue.GetHashCode(),
			this.PreferredWidth.GetHashCode(),
			this.Direction.HasValue.GetHashCode(),
			this.Direction.GetHashCode(),
			this.Alignment.HasValue.GetHashCode(),
			this.Alignment.GetHashCode(),
			this.WrapText.HasValue.GetHashCode(),
			this.WrapText.GetHashCode()
		});
	}
	
	public override bool Equals(object obj)
	{
		// The same instance returns true at once, without comparing fields.
		if (this == obj)
		{
			return true;
		}
		CellFormat other = obj as CellFormat;
		// Background, CellPadding and PreferredWidth count as equal when both are null or both are
		// set with equal values. The bool and enum fields combine a value comparison with a
		// HasValue comparison through a non-short-circuit & (== binds tighter than &), so null
		// against false gives true & false, which is unequal.
		return other != null && ((this.Background == null && other.Background == null) || (this.Background != null && other.Background != null && this.Background.GetValueOrDefault() == other.Background.GetValueOrDefault())) && this.IsFixedLayout.GetValueOrDefault() == other.IsFixedLayout.GetValueOrDefault() & this.IsFixedLayout != null == (other.IsFixedLayout != null) && ((this.CellPadding == null && other.CellPadding == null) || (this.CellPadding != null && other.CellPadding != null && this.CellPadding.GetValueOrDefault() == other.CellPadding.GetValueOrDefault())) && ((this.PreferredWidth == null && other.PreferredWidth == null) || (this.PreferredWidth != null && other.PreferredWidth != null && this.PreferredWidth.GetValueOrDefault() == other.PreferredWidth.GetValueOrDefault())) && this.Direction.GetValueOrDefault() == other.Direction.GetValueOrDefault() & this.Direction != null == (other.Direction != null) && this.Alignment.GetValueOrDefault() == other.Alignment.GetValueOrDefault() & this.Alignment != null == (other.Alignment != null) && this.WrapText.GetValueOrDefault() == other.WrapText.GetValueOrDefault() & this.WrapText != null == (other.WrapText != null);
	}
	
	/// <summary>
	/// Only the fields declared here are set; being Nullable value types they are copied by value,
	/// and any StyleBase state comes from the parameterless constructor.
	/// </summary>
	public CellFormat Clone()
	{
		return new CellFormat
		{
			Background = this.Background,
			IsFixedLayout = this.IsFixedLayout,
			CellPadding = this.CellPadding,
			PreferredWidth = this.PreferredWidth,
			Direction = this.Direction,
			Alignment = this.Alignment,
			WrapText = this.WrapText
		};
	}
}
