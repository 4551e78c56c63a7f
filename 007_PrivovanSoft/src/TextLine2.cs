/*
 * One laid-out line of glyph placements, with its width (Offset), height and baseline. Create
 * measures a placement array and leaves trailing whitespace out of the width. Align records a
 * shift for centered or right alignment, or widens spaces to justify the line. StretchSpacing
 * applies kerning between matching neighbors, and both justification and kerning change the width.
 */
using System.Linq;

internal sealed partial class TextLine2
{
	private double offset;

	private readonly double height;

	private readonly double baseline;

	private double alignmentShift;

	private TextLine2(Placement[] glyphs, double offset, double height, double baseline)
	{
		this.offset = offset;
		this.baseline = baseline;
		this.height = height;
		jaw = glyphs;
	}

	public int GlyphCount()
	{
		// Counts characters rather than placements, since each placement adds its number of
		// indices.
		return System.Linq.Enumerable.Sum(Glyphs(), glyph => glyph.Indices().Length);
	}

	public double Offset()
	{
		return offset;
	}

	public double Height()
	{
		return height;
	}

	internal Placement[] Glyphs()
	{
		return jaw;
	}

	internal double Baseline()
	{
		return baseline;
	}

	internal double AlignmentShift()
	{
		return alignmentShift;
	}

	private void SetAlignmentShift(double value)
	{
		alignmentShift = value;
	}

	public override string ToString()
	{
		System.Collections.Generic.IEnumerable<int> source = System.Linq.Enumerable.SelectMany(Glyphs(), glyph => glyph.Indices());
		return new string(TextIterators.ToCharSequence(source).ToArray());
	}

	internal void Align(Alignment6 alignment, double width)
	{
		switch (alignment)
		{
		case Alignment6.Centered:
			// For example, a width of 100 and an offset of 80 give a shift of 10, and right
			// alignment would give 20. A line wider than width gets a negative shift.
			SetAlignmentShift((width - Offset()) / 2.0);
			break;
		case Alignment6.Right:
			SetAlignmentShift(width - Offset());
			break;
		case Alignment6.Justify:
		{
			if (!(Offset() < width))
			{
				break;
			}
			// Trailing whitespace and empty placements are skipped so that they get no extra
			// space.
			int num = Glyphs().Length - 1;
			while (num >= 0 && (System.Linq.Enumerable.All(Glyphs()[num].Indices(), c => TextIterators.IsWhiteSpace(c)) || Glyphs()[num].IsEmpty()))
			{
				num--;
			}
			int i = 0;
			int num2 = 0;
			for (; i <= num; i++)
			{
				if (Glyphs()[i].IsSingle() && TextIterators.IsSpace(Glyphs()[i].FirstIndex()))
				{
					num2++;
				}
			}
			if (num2 != 0)
			{
				double num3 = width - Offset();
				// The free space is shared evenly, so 30 spread over 3 spaces adds 10 each.
				double num4 = num3 / (double)num2;
				i = 0;
				bool flag = false;
				for (; i <= num; i++)
				{
					Placement bf = Glyphs()[i];
					// The placement right after each counted space gets num4 as its offset,
					// replacing its old value. The loop stops once every space has been used, and
					// after this Offset equals width.
					if (flag)
					{
						Glyphs()[i] = new Placement(bf.Elements(), bf.Indices(), bf.Category(), bf.Flags(), bf.Weight(), num4);
						if (--num2 == 0)
						{
							break;
						}
						flag = false;
					}
					flag = bf.IsSingle() && TextIterators.IsSpace(bf.FirstIndex());
				}
				offset += num3;
			}
			break;
		}
		}
	}

	internal void StretchSpacing(double minimumSize)
	{
		double num = 0.0;
		for (int i = 1; i < Glyphs().Length; i++)
		{
			Placement bf = Glyphs()[i];
			GlyphFormat ef = bf.Category();
			Placement bf2 = Glyphs()[i - 1];
			GlyphFormat ef2 = bf2.Category();
			// Kerning applies only to neighboring single-element placements with equal Z(), jqz(),
			// C() and marked state, where jqz() is at least minimumSize.
			if (!(bf.Elements().Length != 1 || bf2.Elements().Length != 1 || !ef.Z().Equals(ef2.Z()) || ef.jqz() != ef2.jqz() || ef.C() != ef2.C() || bf.IsMarked() != bf2.IsMarked() || !(ef.jqz() >= minimumSize)))
			{
				// The kerning value is scaled by jqz(), so −0.05 at 12 gives −0.6.
				double num2 = ef.Z().Z().GetKerningValue(bf2.FirstElement().Z(), bf.FirstElement().Z()) * ef.jqz();
				if (num2 != 0.0)
				{
					num += num2;
					Glyphs()[i] = new Placement(bf.Elements(), bf.Indices(), bf.Category(), bf.Flags(), bf.Weight(), bf.Offset() + num2);
				}
			}
		}
		offset += num;
	}

	internal static TextLine2 Create(Placement[] glyphs, double lineHeight)
	{
		int num3 = glyphs.Length - 1;
		double num = 0.0;
		double num4 = 0.0;
		double num5 = 0.0;
		// Trailing whitespace and empty placements add to the height but not to the width.
		while (num3 >= 0 && (System.Linq.Enumerable.All(glyphs[num3].Indices(), c => TextIterators.IsWhiteSpace(c)) || glyphs[num3].IsEmpty()))
		{
			double num2 = glyphs[num3].Category().Z().Z().TotalHeight() * glyphs[num3].Category()
				.jqz();
			if (num < num2)
			{
				num = num2;
				num4 = glyphs[num3].Category().Z().Z()
					.Descender() * glyphs[num3].Category().jqz();
				num5 = glyphs[num3].Category().Z().Z()
					.Leading() * glyphs[num3].Category().jqz();
			}
			num3--;
		}
		double num6 = 0.0;
		for (; num3 >= 0; num3--)
		{
			num6 += glyphs[num3].Weight();
			double num2 = glyphs[num3].Category().Z().Z().TotalHeight() * glyphs[num3].Category()
				.jqz();
			if (num < num2)
			{
				num = num2;
				num4 = glyphs[num3].Category().Z().Z()
					.Descender() * glyphs[num3].Category().jqz();
				num5 = glyphs[num3].Category().Z().Z()
					.Leading() * glyphs[num3].Category().jqz();
			}
		}
		// For example, height 10, descender −2 and leading 1 give a ratio of 1 + (−2 − 0.5) / 10 =
		// 0.75. A zero height uses 0.8.
		double num7 = ((num != 0.0) ? (1.0 + (num4 - num5 / 2.0) / num) : 0.8);
		// A lineHeight that is not positive keeps the measured height; otherwise lineHeight is
		// used with the same ratio.
		if (!(lineHeight > 0.0))
		{
			return new TextLine2(glyphs, num6, num, num * num7);
		}
		return new TextLine2(glyphs, num6, lineHeight, lineHeight * num7);
	}
}
