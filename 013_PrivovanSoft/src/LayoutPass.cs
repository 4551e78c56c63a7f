/*
 * Lays rows out into the columns of a region anchored to its parent box's bottom edge, with a
 * header box goo at the columns' base. Arrange finds a column height by bisection. It places rows
 * into the columns at a trial height, narrows the range according to whether the last non-skipped
 * row fits, then sizes the region and stores the chosen height on that row. HasNextSibling and
 * ReduceLast inspect and trim the KQ lines left in the columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class LayoutPass : pQ
{
	private List<GQ> items;

	public LayoutPass(bQ owner)

		: base(owner)
	{
		this.items = new List<GQ>();
	}

	public List<GQ> GetItems()

	{
		return this.items;
	}

	/// <summary>
	/// True when the last column's final line still has more to place, or when that line's item is
	/// not the last in the GetItems list of last.Z().u.iqa(). With no line at all, it is true
	/// whenever this pass has items.
	/// </summary>
	public override bool HasNextSibling()

	{
		KQ last = (this.u() as TQ).C() as KQ;
		if (last != null)
		{
			if (((UQ)last).HasNextSibling())
			{
				return true;
			}
			List<GQ> list = last.Z().u.iqa().GetItems();
			return list.FindIndex((GQ item) => ReferenceEquals(item.C, last.Z().C)) + 1 < list.Count;
		}
		return this.items.Count > 0;
	}

	public void ReduceLast()

	{
		// Removes trailing lines, last first, until none is left or the last one reports kid().
		while (true)
		{
			KQ last = this.Z(false).LastOrDefault<KQ>();
			if (last == null || last.kid())
			{
				break;
			}
			((UQ)last).UQFgZ();
		}
	}

	public override NQ Arrange(HQ context)

	{
		this.kif();
		this.goo.kif();
		List<xQ> rows = context.M;
		JQ parent = (JQ)this.jrb();
		BoundingBox2 box = parent.iqb();
		double left = box.GetLeft();
		box = parent.iqb();
		double bottom = box.GetBottom();
		box = parent.iqb();
		((UQ)this).Z(new BoundingBox2(left, bottom, box.GetWidth(), 0.0));
		DQ header = this.goo;
		box = ((UQ)this).Z();
		((UQ)header).Z(new BoundingBox2(0.0, 0.0, box.GetWidth(), 0.0));
		// With no rows, or a skipped first row, the pass ends with one fresh empty column.
		if (rows.Count <= 0 || rows[0].u == oZ.Skipped)
		{
			this.C(new TQ(this));
			return NQ.Finished;
		}
		PrintPage page = rows[0].Z.Z;
		this.Z(context, !ReferenceEquals(rows[0].Z.u, this.jrb()) ? context.u.iat().mjx() : context.u.iat().mjw());
		this.Z(page, page.u());
		// The first row is known here not to be skipped, so lastIndex is at least zero.
		int lastIndex = rows.FindLastIndex((xQ row) => row.u != oZ.Skipped);
		xQ current = rows[lastIndex];
		double mid;
		double low;
		double high;

		// A row that already carries a height fixes low, mid and high to that height, so the
		// search stops after one placement round.
		if (current.b.HasValue)
		{
			mid = current.b.Value;
			low = (high = mid);
		}
		else
		{
			// Otherwise the search runs from the previous row's height (or 0) up to the parent
			// height minus the header height. It starts halfway, except when base.Z() is u(),
			// where only the full height is tried.
			low = ((lastIndex > 0) ? rows[lastIndex - 1].b.GetValueOrDefault(0.0) : 0.0);
			current.y = low;
			box = parent.iqb();
			double available = box.GetHeight();
			box = ((UQ)this.goo).Z();
			high = available - box.GetHeight();
			if (!ReferenceEquals(base.Z(), this.u()))
			{
				mid = (low + high) / 2.0;
			}
			else
			{
				mid = high;
			}
		}
		HQ state = context.Z();
		state.D = null;
		state.q = false;
		state.c = false;
		state.H = false;
		state.P = false;
		state.y = null;

		bool placed;
		bool settled = false;
		// Each round resets every column to the trial height mid, then places rows 0 to lastIndex
		// in order.
		while (true)
		{
			foreach (TQ column in this.kic())
			{
				column.kif();
				box = ((UQ)column).Z();
				double columnLeft = box.GetLeft();
				box = ((UQ)this.goo).Z();
				double columnBottom = box.GetHeight();
				box = ((UQ)column).Z();
				((UQ)column).Z(new BoundingBox2(columnLeft, columnBottom, box.GetWidth(), mid));
			}
			state.A = (context.A && lastIndex == 0);
			placed = false;
			int index = 0;
			TQ target = (TQ)this.kic().First<UQ>();
			while (index < rows.Count && index <= lastIndex)
			{
				GQ item = rows[index].Z;
				KQ line = new KQ(target, item);
				target.C(line);
				state.y = item.C.jvp();
				line.Arrange(state);
				// A line that took nothing, although its item has content, is removed and the row
				// moves to the next column; running out of columns ends the round.
				if (!line.kid() && item.C.jvp().Count > 0)
				{
					((UQ)line).UQFgZ();
					if (target.U() == null)
					{
						break;
					}
					target = (TQ)target.U();
				}
				else
				{
					placed = true;
					if (state.P)
					{
						break;
					}
					state.A = false;
					// A row that did not fully fit continues in the next column; index advances
					// only once the row is complete.
					if (((UQ)line).HasNextSibling())
					{
						if (target.U() == null)
						{
							break;
						}
						target = (TQ)target.U();
					}
					else
					{
						index++;
					}
				}
			}
			// If nothing was placed and context.A is set, the round is repeated with state.P set.
			if (!placed && context.A)
			{
				state.P = true;
			}
			else
			{
				if (ReferenceEquals(base.Z(), this.u()) || state.P)
				{
					break;
				}
				if (low == high)
				{
					settled = true;
					break;
				}
				// The last row fits when the final line belongs to it and has nothing left over; a
				// fit lowers high, a miss raises low. Example with low 0 and high 100: 50 misses,
				// so low becomes 50 and mid 75; 75 fits, so high becomes 75 and mid 62.5. The
				// search stops when a fit leaves mid within 2 of low, or when a miss leaves high
				// within 2 of mid, which forces mid to high.
				KQ last = this.Z(false).LastOrDefault<KQ>();
				if (last == null || !ReferenceEquals(last.Z().C, current.Z.C) || ((UQ)last).HasNextSibling())
				{
					if (high - mid <= 2.0)
					{
						mid = high;
						low = high;
					}
					else
					{
						low = mid;
						mid = (mid + high) / 2.0;
					}
				}
				else
				{
					if (mid - low <= 2.0)
					{
						settled = true;
						break;
					}
					high = mid;
					mid = (mid + low) / 2.0;
				}
			}
		}
		if (!settled)
		{
			// Without a settled height, mid becomes the largest bottom of u() among columns where
			// kid() holds, but at least low and at most high.
			mid = low;
			foreach (TQ column in this.kic().Where((UQ node) => (node as TQ).kid()))
			{
				box = column.u().Z();
				mid = Math.Max(mid, box.GetBottom());
			}
			mid = Math.Min(high, mid);
			foreach (TQ column in this.kic())
			{
				box = ((UQ)column).Z();
				double columnLeft = box.GetLeft();
				box = ((UQ)column).Z();
				double columnTop = box.GetTop();
				box = ((UQ)column).Z();
				((UQ)column).Z(new BoundingBox2(columnLeft, columnTop, box.GetWidth(), mid));
			}
		}
		if (placed)
		{
			box = ((UQ)this.goo).Z();
			// The region's height is mid plus the header height, and its second coordinate is the
			// parent's bottom minus that height.
			double height = mid + box.GetHeight();
			box = ((UQ)this).Z();
			double areaLeft = box.GetLeft();
			box = parent.iqb();
			double areaBottom = box.GetBottom() - height;
			box = ((UQ)this).Z();
			((UQ)this).Z(new BoundingBox2(areaLeft, areaBottom, box.GetWidth(), height));
		}
		else
		{
			box = parent.iqb();
			double areaLeft = box.GetLeft();
			box = parent.iqb();
			double areaBottom = box.GetBottom();
			box = parent.iqb();
			((UQ)this).Z(new BoundingBox2(areaLeft, areaBottom, box.GetWidth(), 0.0));
			this.goo.kif();
			DQ emptyHeader = this.goo;
			box = ((UQ)this).Z();
			((UQ)emptyHeader).Z(new BoundingBox2(0.0, 0.0, box.GetWidth(), 0.0));
		}
		// A newly searched row keeps mid only if some line holds it. Otherwise the row is marked
		// Skipped, and if the previous row also has no height, the caller gets Restart.
		if (!current.b.HasValue)
		{
			if (this.Z(false).Any((KQ line) => ReferenceEquals(line.Z().C, current.Z.C)))
			{
				current.b = new double?(mid);
				current.U = mid;
			}
			else
			{
				current.u = oZ.Skipped;
				if (lastIndex > 0 && !rows[lastIndex - 1].b.HasValue)
				{
					return NQ.Restart;
				}
			}
		}
		return NQ.Finished;
	}
}
