/*
 * Implements a list-box style element (its Kind is ListBox) that holds a list of data points, a
 * stored selection and a top index, and draws itself. The selection is stored through GetValues
 * and ApplyValueSelection. It can hold one export-value string, an array of them, or, failing
 * both, a token array of numeric codes. The Indices and Points collections keep no state of their
 * own. Each call re-reads the stored selection, so they stay in step with SetTag and with each
 * other. Render draws items from GetSelectedIndex downward and highlights the selected indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ChartSeries : SelectableControl
{
	/// <summary>
	/// Both collections are live views that hold only a back-reference to this series.
	/// </summary>
	private ChartSeries(ChainedHashMap map) : base(map)
	{
		this.indices = new ChartSeries.IndexCollection(this);
		this.points = new ChartSeries.PointCollection(this);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override ElementKind Kind()
	{
		return ElementKind.ListBox;
	}

	public bool ShowLabels()
	{
		// The flag is kept in the shared property bits through mln, not in a field.
		return this.mln(2097152);
	}

	public void ShowLabels(bool value)
	{
		this.mln(value, 2097152);
	}

	public ICollection<int> Indices()
	{
		return this.indices;
	}

	public ICollection<DataPoint> Points()
	{
		return this.points;
	}

	public int GetSelectedIndex()
	{
		// A missing entry, or a value that is not an AlignmentCode, reads as 0, so the first item
		// is used.
		AlignmentCode code = PropertyLookup.acds(this.tyr, PropertyKey.iym, true, new ValueKind[]
		{
			ValueKind.Number
		}) as AlignmentCode;
		if (code != null)
		{
			return code.pmw();
		}
		return 0;
	}

	public void SetSelectedIndex2(int value)
	{
		// This is checked against the current item count, so on an empty list every value is
		// rejected.
		if (value < 0 || value >= this.Items().Count)
		{
			throw new ArgumentOutOfRangeException(Messages.qrh(-835454757));
		}
		this.tyr[PropertyKey.iym] = AlignmentCode.pmw(value);
	}

	public object GetTag()
	{
		// Tag reads and writes the same stored selection that Indices and Points read.
		return this.GetValues();
	}

	public void SetTag(object value)
	{
		this.ApplyValueSelection(value);
	}

	internal override ChartLayer Clone(ChartContext context)
	{
		this.tys.addj();
		// The copy starts from a fresh default map, including a new identifier, and only then
		// takes this series' properties.
		ChartSeries copy = ChartSeries.CreateDefault();
		PropertyAccess.mfh(copy).pqd().PropagateOwner(context);
		copy.CopyFrom(this);
		return copy;
	}

	internal override void Render()
	{
		ChartModel model = new ChartModel(((PdfNode)base.__n1758cd16148759d64e129660()).__nf4d0480e335075e9089aa0a7(), new PlotSize(this.aloc().plb(), this.aloc().plc()));
		Canvas canvas = model.akuw();
		canvas.akva();
		ObjectItem bounds = ObjectItem.trf(model.pym());
		ChartRenderer.mxi((FontCollector)canvas, bounds, this.puf().xzm());
		double borderWidth = this.puf().alym();
		// The background is drawn first, then the border with the width read just above.
		ChartRenderer.mxi((FontCollector)canvas, bounds, this.puf().alyl(), this.puf().alyk(), this.puf().xzn(), borderWidth, false, this.puf().xzm());
		if (this.Items().Count > 0)
		{
			double offset;
			ObjectItem area = this.puf().addi(bounds, out offset);
			// Items are drawn only when the area left inside the border has positive width and
			// height.
			if (area.trj() > 0.0 && area.trk() > 0.0)
			{
				FontCollector layer = canvas.txs().ajxr(null);
				PlotSeries clip = layer.txs().ajxs(null);
				clip.amae().amka().jrb(true);
				// Clipping to the item area trims any line that reaches past its edges.
				clip.mzg(area.almo(), area.almp(), area.trj(), area.trk());
				// The selection is read once into arrays, so the loop does not rebuild the lazy
				// views for every item.
				int[] selected = this.Indices().ToArray<int>();
				DataPoint[] items = this.Items().ToArray<DataPoint>();
				// y starts at area.almr() and drops by each line's height. The almp() test runs
				// before drawing, so the last line drawn may cross it and is cut by the clip.
				// Example: almr 100, almp 0, height 12 gives lines at 88, 76 and so on down to -8,
				// nine lines in all.
				double y = area.almr();
				ColorValue highlight = ColorValue.adbr(0.600006, 0.756866, 0.854904);
				using (RenderBatch batch = new RenderBatch())
				{
					batch.mux(FontDefault.Default);
					batch.mux(this.puf().ajuo());
					batch.mux(this.puf().alyn());
					// Drawing starts at the stored top index rather than at item 0.
					for (int i = this.GetSelectedIndex(); i < items.Length; i++)
					{
						if (y <= area.almp())
						{
							break;
						}
						batch.mux(items[i].acni());
						ColorPair line = batch.mux(0, 0.0);
						y -= line.aghg();
						if (selected.Contains(i))
						{
							// The highlight is filled before the text is placed, so the text stays
							// on top of it.
							ChartRenderer.mxi(layer, ObjectItem.trf(area.almo(), y, area.trj(), line.aghg()), new ColorValue?(highlight));
						}
						layer.txs(line, new PathPoint(area.almo() + offset, y));
						batch.akhh();
					}
				}
			}
		}
		canvas.pzc(false);
		((ChangeNotifier)this.puf()).addi(ChartTarget.None, (ICollection<KeyValuePair<ChartKey, ChartModel>>)null);
		this.puf().addi(model);
	}

	internal static ChartSeries CreateDefault()
	{
		// Each default series gets a new GUID string, so two created series never share that
		// value.
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		map.__n1018aae38f822837bed0cb59();
		map[PropertyKey.ixk] = PropertyKey.jbu;
		map[PropertyKey.iha] = PropertyKey.hza;
		map[PropertyKey.inu] = StringValue.pjm(Guid.NewGuid().ToString());
		return mjb(map);
	}

	private readonly ChartSeries.IndexCollection indices;

	private readonly ChartSeries.PointCollection points;

	/// <summary>
	/// Count, Contains and enumeration all rebuild the selection by walking the items.
	/// </summary>
	private sealed class PointCollection : ICollection<DataPoint>, IEnumerable<DataPoint>, IEnumerable
	{
		public PointCollection(ChartSeries owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get
			{
				return this.SelectedPoints().Count<DataPoint>();
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void Add(DataPoint item)
		{
			// Only points already in Items can be selected. The call goes through Indices.Add, so
			// its range check and deduplication apply here too.
			int num = this.owner.Items().IndexOf(item);
			if (num == -1)
			{
				throw new ArgumentException(Messages.qrh(-835454844));
			}
			this.owner.Indices().Add(num);
		}

		public void Clear()
		{
			// Storing null clears the whole selection, whatever form it was kept in.
			this.owner.ApplyValueSelection(null);
		}

		public bool Contains(DataPoint item)
		{
			return this.SelectedPoints().Any((DataPoint point) => point.Equals(item));
		}

		public void CopyTo(DataPoint[] array, int arrayIndex)
		{
			foreach (DataPoint point in this.SelectedPoints())
			{
				array[arrayIndex++] = point;
			}
		}

		public IEnumerator<DataPoint> GetEnumerator()
		{
			return this.SelectedPoints().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public bool Remove(DataPoint item)
		{
			// The first equal item decides the index. The method returns false if the point is
			// absent from Items or is not selected.
			int num = PropertyAccess.mfi<DataPoint>(this.owner.Items(), (DataPoint point) => point.Equals(item));
			return num >= 0 && this.owner.Indices().Remove(num);
		}

		private IEnumerable<DataPoint> SelectedPoints()
		{
			// An array of names is matched by export value and unmatched names are dropped. The
			// result is ordered by item position, not by array order. Example: items with values
			// a, b, c and names ["c","x","a"] give indices 2, -1, 0, which yield a then c. A name
			// that repeats yields its point twice.
			object value = this.owner.GetValues();
			string[] names = value as string[];
			if (names != null)
			{
				IEnumerable<DataPoint> byName = from name in names
				select PropertyAccess.mfi<DataPoint>(this.owner.Items(), (DataPoint point) => point.GetExportValue() == name) into index
				where index != -1
				orderby index
				select this.owner.Items()[index];
				foreach (DataPoint selected in byName)
				{
					yield return selected;
				}
				yield break;
			}
			string single = value as string;
			if (single != null)
			{
				// For a single string only the first item with that export value is returned.
				int found = PropertyAccess.mfi<DataPoint>(this.owner.Items(), (DataPoint point) => point.GetExportValue() == single);
				if (found > -1)
				{
					yield return this.owner.Items()[found];
				}
				yield break;
			}
			TokenArray tokens = (from map in PropertyLookup.acdq(PropertyAccess.mfh(this.owner), true)
			select new PropertyLookup(map).ajff()).OfType<TokenArray>().FirstOrDefault<TokenArray>();
			if (tokens == null)
			{
				yield break;
			}
			int count = this.owner.Items().Count;
			// Codes are kept in stored order, and codes outside the item range are skipped.
			IEnumerable<DataPoint> byIndex = from code in tokens.OfType<AlignmentCode>()
			select code.pmw() into index
			where index >= 0 && index < count
			select this.owner.Items()[index];
			foreach (DataPoint selected in byIndex)
			{
				yield return selected;
			}
		}

		private readonly ChartSeries owner;
	}

	private sealed class IndexCollection : ICollection<int>, IEnumerable<int>, IEnumerable
	{
		public IndexCollection(ChartSeries owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get
			{
				return this.SelectedIndices().Count<int>();
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void Add(int item)
		{
			int count = this.owner.Items().Count;
			// Both bounds are checked against the current count. On an empty list every index
			// throws.
			if (item < 0 || item >= count)
			{
				throw new ArgumentOutOfRangeException(Messages.qrh(-835454866));
			}
			// Existing in-range indices plus the new one, deduplicated and written back as the
			// items' export values; adding an index already chosen leaves the selection unchanged.
			// Example: items a..d, chosen {1,3}, Add(3) stores ["b","d"].
			this.owner.ApplyValueSelection(this.SelectedIndices().Where((int index) => index >= 0 && index < count).Concat(new int[]
			{
				item
			}).Distinct<int>().Select((int index) => this.owner.Items()[index].GetExportValue()).ToArray<string>());
		}

		public void Clear()
		{
			this.owner.ApplyValueSelection(null);
		}

		public bool Contains(int item)
		{
			// Stale out-of-range codes from the token form can still match here, because only the
			// name forms filter them.
			return this.SelectedIndices().Any((int index) => index == item);
		}

		public void CopyTo(int[] array, int arrayIndex)
		{
			// Only a null array is checked. A destination that is too short throws from the array
			// write during the copy.
			if (array == null)
			{
				throw new ArgumentNullException(Messages.qrh(-835454821));
			}
			foreach (int index in this.SelectedIndices())
			{
				array[arrayIndex++] = index;
			}
		}

		public IEnumerator<int> GetEnumerator()
		{
			return this.SelectedIndices().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public bool Remove(int item)
		{
			// A missing index returns false without rewriting the stored selection.
			if (this.Contains(item))
			{
				int count = this.owner.Items().Count;
				// The remaining indices are rewritten in the same export-value form, so Remove also
				// drops any stale out-of-range entries.
				this.owner.ApplyValueSelection(this.SelectedIndices().Where((int index) => index != item && index >= 0 && index < count).Distinct<int>().Select((int index) => this.owner.Items()[index].GetExportValue()).ToArray<string>());
				return true;
			}
			return false;
		}

		private IEnumerable<int> SelectedIndices()
		{
			// This mirrors SelectedPoints but yields positions, so both collections agree on which
			// items are chosen.
			object value = this.owner.GetValues();
			string[] names = value as string[];
			if (names != null)
			{
				IEnumerable<int> byName = from name in names
				select PropertyAccess.mfi<DataPoint>(this.owner.Items(), (DataPoint point) => point.GetExportValue() == name) into index
				where index != -1
				orderby index
				select index;
				foreach (int selected in byName)
				{
					yield return selected;
				}
				yield break;
			}
			string single = value as string;
			if (single != null)
			{
				int found = PropertyAccess.mfi<DataPoint>(this.owner.Items(), (DataPoint point) => point.GetExportValue() == single);
				if (found > -1)
				{
					yield return found;
				}
				yield break;
			}
			TokenArray tokens = (from map in PropertyLookup.acdq(PropertyAccess.mfh(this.owner), true)
			select new PropertyLookup(map).ajff()).OfType<TokenArray>().FirstOrDefault<TokenArray>();
			if (tokens == null)
			{
				yield break;
			}
			int count = this.owner.Items().Count;
			// Unlike the name form, token indices are neither sorted nor deduplicated.
			IEnumerable<int> byIndex = (from code in tokens.OfType<AlignmentCode>()
			select code.pmw()).Where((int index) => index >= 0 && index < count);
			foreach (int selected in byIndex)
			{
				yield return selected;
			}
		}

		private readonly ChartSeries owner;
	}
}
