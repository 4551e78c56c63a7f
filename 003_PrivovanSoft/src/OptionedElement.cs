/// <summary>
/// Base for elements that own one TextFormatState and an Fq bridge built around themselves; derived
/// classes supply the content box and how options apply during rendering. InvokeWithOptions and
/// SetLayout call iqFgZ before they change the state. CopyFormatting clones another bridge's state,
/// rebinds its object-valued parts to this element's document, and writes the result into the
/// existing state object.
/// </summary>
internal abstract class OptionedElement : ContentOwner
{
	/// <summary>
	/// The live format state; Apply and SetLayout change this object in place, so a reference taken
	/// from GetOptions sees later changes.
	/// </summary>
	private TextFormatState options;
	
	private readonly Fq bridge;
	
	public abstract BoundingBox GetContent();
	
	internal abstract void ApplyOptions(IRenderVisitor visitor, AffineMatrix matrix);
	
	/// <summary>
	/// A null options argument gets a new TextFormatState, so a freshly built element starts with a
	/// state; the bridge is created before the state is assigned.
	/// </summary>
	private protected OptionedElement(DocumentModel document, TextFormatState options = null) : base(document)
	{
		this.bridge = new Fq(this);
		this.SetOptions(options ?? new TextFormatState());
	}
	
	internal TextFormatState GetOptions()
	{
		return this.options;
	}
	
	/// <summary>
	/// Stores the reference as given, with no copy, no validation and no iqFgZ call.
	/// </summary>
	internal void SetOptions(TextFormatState options)
	{
		this.options = options;
	}
	
	public Fq Bridge()
	{
		return this.bridge;
	}
	
	public void CopyFormatting(Fq source)
	{
		OptionedElement.FormatCopier copier = new OptionedElement.FormatCopier();
		copier.Source = source.Z().Clone();
		ItemKey borders = copier.Source.Properties.etl;
		// Each object-valued border, edge, diagonal and shading entry goes through UK.Z with this
		// element's document; a null entry stays null and is not converted.
		copier.Borders = ((borders != null) ? (ItemKey)UK.Z((ContextHost)borders, base.GetDocument()) : null);
		CurvePoint left = copier.Source.Properties.ets;
		copier.Left = ((left != null) ? UK.Z(left, base.GetDocument()) : null);
		CurvePoint top = copier.Source.Properties.ett;
		copier.Top = ((top != null) ? UK.Z(top, base.GetDocument()) : null);
		CurvePoint right = copier.Source.Properties.etu;
		copier.Right = ((right != null) ? UK.Z(right, base.GetDocument()) : null);
		CurvePoint bottom = copier.Source.Properties.etv;
		copier.Bottom = ((bottom != null) ? UK.Z(bottom, base.GetDocument()) : null);
		CurvePoint insideHorizontal = copier.Source.Properties.etw;
		copier.InsideHorizontal = ((insideHorizontal != null) ? UK.Z(insideHorizontal, base.GetDocument()) : null);
		CurvePoint insideVertical = copier.Source.Properties.etx;
		copier.InsideVertical = ((insideVertical != null) ? UK.Z(insideVertical, base.GetDocument()) : null);
		CurvePoint diagonalDown = copier.Source.Properties.ety;
		copier.DiagonalDown = ((diagonalDown != null) ? UK.Z(diagonalDown, base.GetDocument()) : null);
		CurvePoint diagonalUp = copier.Source.Properties.eub;
		copier.DiagonalUp = ((diagonalUp != null) ? UK.Z(diagonalUp, base.GetDocument()) : null);
		CurvePoint shading = copier.Source.Properties.euc;
		copier.Shading = ((shading != null) ? UK.Z(shading, base.GetDocument()) : null);
		CellAlignment? leftMargin = copier.Source.FontSize;
		// The two nullable CellAlignment values are converted only when HasValue is true; a null
		// FontSize leaves LeftMargin null, which Apply then writes back as null.
		copier.LeftMargin = (leftMargin.HasValue ? new CellAlignment?(UK.Z(leftMargin.GetValueOrDefault(), base.GetDocument())) : null);
		CellAlignment? rightMargin = copier.Source.FontWeight;
		copier.RightMargin = (rightMargin.HasValue ? new CellAlignment?(UK.Z(rightMargin.GetValueOrDefault(), base.GetDocument())) : null);
		// notify is true, so iqFgZ runs before Apply overwrites the current state.
		this.InvokeWithOptions(new System.Action<OptionedElement, TextFormatState>(copier.Apply), true);
	}
	
	/// <summary>
	/// Runs the action on this element and its current state; with notify set, iqFgZ is called
	/// first, before any change the action makes.
	/// </summary>
	internal virtual void InvokeWithOptions(System.Action<OptionedElement, TextFormatState> action, bool notify)
	{
		if (notify)
		{
			base.iqFgZ();
		}
		action.Invoke(this, this.GetOptions());
	}
	
	public AffineMatrix GetLayout()
	{
		return this.GetOptions().Effects;
	}
	
	public void SetLayout(AffineMatrix layout)
	{
		// Same order as InvokeWithOptions: iqFgZ first, then Effects is replaced.
		base.iqFgZ();
		this.GetOptions().Effects = layout;
	}
	
	/// <summary>
	/// Holds the cloned source and its converted values so Apply, passed as an Action delegate, can
	/// write them into the target state.
	/// </summary>
	private sealed class FormatCopier
	{
		public TextFormatState Source;
		
		public ItemKey Borders;
		
		public CurvePoint Left;
		
		public CurvePoint Top;
		
		public CurvePoint Right;
		
		public CurvePoint Bottom;
		
		public CurvePoint InsideHorizontal;
		
		public CurvePoint InsideVertical;
		
		public CurvePoint DiagonalDown;
		
		public CurvePoint DiagonalUp;
		
		public CurvePoint Shading;
		
		public CellAlignment? LeftMargin;
		
		public CellAlignment? RightMargin;
		
		public FormatCopier() : base()
		{
			
		}
		
		/// <summary>
		/// Overwrites each listed field of the target state, using the converted values for
		/// borders, edges, diagonals, shading and the two CellAlignment fields and the clone's
		/// values for the rest.
		/// </summary>
		internal void Apply(OptionedElement element, TextFormatState state)
		{
			state.Properties.eth = this.Source.Properties.eth;
			state.Properties.eti = this.Source.Properties.eti;
			state.Properties.etj = this.Source.Properties.etj;
			state.Properties.etk = this.Source.Properties.etk;
			state.Properties.etl = this.Borders;
			state.Properties.etm = this.Source.Properties.etm;
			state.Properties.etp = this.Source.Properties.etp;
			state.Properties.etq = this.Source.Properties.etq;
			state.Properties.etr = this.Source.Properties.etr;
			state.Properties.ets = this.Left;
			state.Properties.ett = this.Top;
			state.Properties.etu = this.Right;
			state.Properties.etv = this.Bottom;
			state.Properties.etw = this.InsideHorizontal;
			state.Properties.etx = this.InsideVertical;
			state.Properties.ety = this.DiagonalDown;
			state.Properties.etn = this.Source.Properties.etn;
			state.Properties.etz = this.Source.Properties.etz;
			state.Properties.eua = this.Source.Properties.eua;
			state.Properties.eub = this.DiagonalUp;
			state.Properties.euc = this.Shading;
			state.Properties.G = this.Source.Properties.G;
			state.Properties.K = this.Source.Properties.K;
			state.Properties.T = this.Source.Properties.T;
			state.Properties.J = this.Source.Properties.J;
			state.FontSize = this.LeftMargin;
			state.FontWeight = this.RightMargin;
			state.Shadows = this.Source.Shadows;
			state.Outlines = this.Source.Outlines;
			state.Reflections = this.Source.Reflections;
			state.Glows = this.Source.Glows;
			state.ForegroundFill = this.Source.ForegroundFill;
			state.BackgroundFill = this.Source.BackgroundFill;
			state.Opacity = this.Source.Opacity;
			state.OutlineFill = this.Source.OutlineFill;
			state.Emphasis = this.Source.Emphasis;
			state.StrikeFill = this.Source.StrikeFill;
		}
	}
}
