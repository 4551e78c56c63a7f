/*
 * Stores the alignments and the font name as named text attributes through hR.Z, and finds this
 * shape's position among its siblings. The alignment setters write the enum name from ToString.
 * The getters hand the stored text to JE.Z, with defaults of (RS)0 and (yw)5.
 */
using System.Collections.Generic;

internal sealed class TextShape : Qw, Yt, nw, G0, c0, h, q0, A0, X0, P0, yS
{
	private LS<Kt> items;

	public TextShape(tS owner, string name = null)
		: base(owner, Zw.z, name, (JC)18u)
	{
	}

	public RS GetHorizontalAlign()
	{
		return JE.Z(hR.Z(this, FR.B), (RS)0);
	}

	public void SetHorizontalAlign(RS value)
	{
		hR.Z(this, FR.B, value.ToString(), false);
	}

	public yw GetVerticalAlign()
	{
		return JE.Z(hR.Z(this, FR.nA), (yw)5);
	}

	public void SetVerticalAlign(yw value)
	{
		hR.Z(this, FR.nA, value.ToString(), false);
	}

	public string GetFontName()
	{
		return hR.Z(this, FR.rA);
	}

	public void SetFontName(string value)
	{
		hR.Z(this, FR.rA, value, false);
	}

	public FS<Kt> YtFgZ()
	{
		return items ?? (items = new LS<Kt>(this, false));
	}

	public int GetIndexInParent()
	{
		ht parent = KC.Z<ht>(this);
		if (parent == null)
		{
			return -1;
		}
		return KC.Z((IEnumerable<c0>)parent.U, (c0)this);
	}

	/// <summary>
	/// Uses the wt list when the object from c0FgZ is one. Otherwise it falls back to
	/// GetIndexInParent, which returns -1 when no ht parent is found.
	/// </summary>
	public int GetIndexInList()
	{
		wt list = ((iR)this).c0FgZ() as wt;
		if (list == null)
		{
			return GetIndexInParent();
		}
		return KC.Z((IEnumerable<c0>)list.Z, (c0)this);
	}
}
