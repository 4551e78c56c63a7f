/*
 * Color-space wrappers over underlying array objects. The gray space copies its one value into all
 * three RGB channels. The DeviceN space passes its components through a tint transform function,
 * then converts the result with an alternate space read from the array. Both constructors are
 * private, and their factories go through NodeResolver.GetOrCreate with the underlying object. A
 * separate self-enumerating class builds list items when it is constructed. It walks each
 * section's body blocks and its header/footer blocks, creates a ListItem for every list paragraph
 * and attaches it. Disposing detaches them again.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;

using PrivovanSoft.Document;

/// <summary>
/// CalGray color space with a single component.
/// </summary>
internal sealed class CalGrayColorSpace : FontProperty
{
	/// <summary>
	/// This shared array is returned directly by DefaultRange as the range [0, 1].
	/// </summary>
	private static readonly double[] GrayRange = new double[] { 0d, 1d };

	private CalGrayColorSpace(ItemKey pdfObject) : base(pdfObject)
	{
	}

	public override ColorPaceType ColorPaceType
	{
		get
		{
			return ColorPaceType.CalGray;
		}
	}

	public override int ComponentsCount
	{
		get
		{
			return 1;
		}
	}

	internal override CellAlignment DefaultColor
	{
		get
		{
			// The default color is a single 0 component.
			return new CellAlignment(this, (ParagraphProperty)null, Enumerable.Repeat(0d, this.ComponentsCount).ToArray());
		}
	}

	internal override double[] DefaultRange
	{
		get
		{
			return GrayRange;
		}
	}

	internal override bool TryConvertToRgb(double[] components, out double r, out double g,
		out double b)
	{
		// Any input length other than 1 sets all outputs to NaN and returns false.
		if (components.Length != 1)
		{
			r = g = b = double.NaN;
			return false;
		}

		// The gray value is copied to every channel without further adjustment: 0.4 gives (0.4,
		// 0.4, 0.4).
		r = components[0];
		g = components[0];
		b = components[0];

		return true;
	}

	/// <summary>
	/// Parses an object into a CalGray color space.
	/// </summary>
	/// <param name="pdfObject">Object which contains the CalGray constructing data.</param>
	public static CalGrayColorSpace FromDictionary(ItemKey pdfObject)
	{
		return NodeResolver.GetOrCreate<CalGrayColorSpace>(pdfObject, () => new CalGrayColorSpace(pdfObject));
	}
}

/// <summary>
/// DeviceN color space whose colorants are mapped to an alternate space by a tint transform.
/// </summary>
internal sealed class DeviceNColorSpace : FontProperty
{
	private DeviceNColorSpace(ItemKey pdfObject) : base(pdfObject)
	{
	}

	public override ColorPaceType ColorPaceType
	{
		get
		{
			return ColorPaceType.DeviceN;
		}
	}

	public FontProperty GetAlternateSpace()
	{
		// Element 2 of the array is the alternate space, given either as a name or as an array.
		CurvePoint space = ArrayAccess.GetItem(NodeResolver.GetUnderlying(this), 2, new DataTag[] { DataTag.Name, DataTag.Array });

		CurveProperties name = space as CurveProperties;
		if (name != null)
			return FontProperty.Parse(name);

		return FontProperty.Parse((ItemKey)space);
	}

	public override int ComponentsCount
	{
		get
		{
			// Element 1 lists the colorants, and its length is the component count. If it is not
			// an array, the count is 1.
			ItemKey colorants = ArrayAccess.GetItem(NodeResolver.GetUnderlying(this), 1, new DataTag[] { DataTag.Name, DataTag.Array }) as ItemKey;
			if (colorants == null)
				return 1;

			return colorants.Count;
		}
	}

	public CurveNode GetTintTransform()
	{
		// Element 3 is the tint transform, a dictionary or stream parsed as a function.
		return CurveNode.Parse((ContextHost)ArrayAccess.GetItem(NodeResolver.GetUnderlying(this), 3, new DataTag[] { DataTag.Dictionary, DataTag.Stream }));
	}

	internal override CellAlignment DefaultColor
	{
		get
		{
			// The default color sets every component to 1.
			return new CellAlignment(this, (ParagraphProperty)null, Enumerable.Repeat(1d, this.ComponentsCount).ToArray());
		}
	}

	internal override double[] DefaultRange
	{
		get
		{
			// Each component gets the range [0, 1]. For 2 components, i runs 0..3, and i % 2 gives
			// 0, 1, 0, 1.
			return Enumerable.Range(0, this.ComponentsCount * 2).Select(i => (double)(i % 2)).ToArray();
		}
	}

	internal override bool TryConvertComponents(double[] components, out double r, out double g,
		out double b)
	{
		// Input must have exactly ComponentsCount values.
		if (components.Length != this.ComponentsCount)
		{
			r = g = b = double.NaN;
			return false;
		}

		// The tint transform maps the components into the alternate space, which performs the RGB
		// conversion.
		return this.GetAlternateSpace().TryConvertToRgb(this.GetTintTransform().Transform(components),
			out r, out g, out b);
	}

	/// <summary>
	/// Parses an object into a DeviceN color space.
	/// </summary>
	public static DeviceNColorSpace CreateFromDictionary(ItemKey pdfObject)
	{
		return NodeResolver.GetOrCreate<DeviceNColorSpace>(pdfObject, () => new DeviceNColorSpace(pdfObject));
	}
}

/// <summary>
/// Serves as both the enumerable and its enumerator, over a list filled entirely in the
/// constructor.
/// </summary>
internal sealed class ListItemEnumerator : IEnumerable<ListItem>, IEnumerator<ListItem>
{
	List<ListItem> items;
	int index;
	bool disposed;
	/// <summary>
	/// This flag is passed unchanged to every ListItem created.
	/// </summary>
	bool manageParaList;
	ListItem current;

	/// <summary>
	/// Initializes a new instance of the ListItemEnumerator class.
	/// </summary>
	public ListItemEnumerator(DocumentCore owner, bool manageParaList)
	{
		items = new List<ListItem>();
		disposed = false;
		this.manageParaList = manageParaList;
		// Index -1 puts the first MoveNext at element 0.
		this.Reset();

		// One pair of dictionaries keyed by list style is shared across every section's body
		// blocks. Each header/footer gets a fresh pair, so its state starts empty.
		System.Collections.Generic.Dictionary<ListStyle, int?[]>[] dictionaryArrayMultipleRoundOne =
			new System.Collections.Generic.Dictionary<ListStyle, int?[]>[]
			{new System.Collections.Generic.Dictionary<ListStyle, int?[]>(),
			 new System.Collections.Generic.Dictionary<ListStyle, int?[]>()};

		foreach (Section section in owner.Sections)
		{
			this.ProcessBlockCollectionToCreateListItemsAndParlist(
				section.Blocks, dictionaryArrayMultipleRoundOne);

			foreach (HeaderFooter headerFooter in section.HeadersFooters)
				this.ProcessBlockCollectionToCreateListItemsAndParlist(
					headerFooter.Blocks, new Dictionary<ListStyle, int?[]>[]
					{ new Dictionary<ListStyle, int?[]>(),
					  new Dictionary<ListStyle, int?[]>()});
		}
	}

	public bool MoveNext()
	{
		// After the end, Current stays null and MoveNext keeps returning false.
		this.index++;

		if (this.index >= items.Count)
		{
			this.current = null;
			return false;
		}

		this.current = items[this.index];
		return true;
	}

	public void Reset()
	{
		this.index = -1;
		this.current = null;
	}

	public ListItem Current
	{
		get { return this.current; }
	}

	object System.Collections.IEnumerator.Current
	{
		get { return this.current; }
	}

	/// <summary>
	/// Only explicit disposal clears inlines and detaches items from their paragraphs. The
	/// finalizer path just marks the object disposed.
	/// </summary>
	void Dispose(bool disposing)
	{
		if (this.disposed)
			return;

		if (disposing)
		{
			foreach (ListItem item in items)
			{
				item.Inlines.Clear();
				item.Paragraph.SetListItem(null);
			}
		}

		this.disposed = true;
	}

	#region IDisposable Impelementation

	void IDisposable.Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	#endregion

	#region IEnumerable Implementation

	IEnumerator<ListItem> IEnumerable<ListItem>.GetEnumerator()
	{
		// Returns this same object, so a second foreach continues from the current position unless
		// Reset is called.
		return this;
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this;
	}

	#endregion

	private void ProcessBlockCollectionToCreateListItemsAndParlist(
		BlockCollection blocks, Dictionary<ListStyle, int?[]>[] dictionaryArrayMultipleRoundOne)
	{
		// Only paragraphs whose list format is a list get an item.
		var paragraphs = blocks
			.EnumerateElements(true, new ElementType[] { ElementType.Paragraph })
			.Where(e => (e as Paragraph).ListFormat.IsList);

		foreach (Paragraph para in paragraphs)
		{
			// Any previous item's inlines are cleared before it is replaced.
			if (para.ListItem != null)
				para.ListItem.Inlines.Clear();

			ListItem newListItem = new ListItem(para, dictionaryArrayMultipleRoundOne, this.manageParaList);
			para.SetListItem(newListItem);

			items.Add(newListItem);
		}
	}

	~ListItemEnumerator()
	{
		Dispose(false);
	}
}
