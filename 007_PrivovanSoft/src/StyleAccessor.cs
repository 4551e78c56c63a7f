/*
 * Gets and sets font attributes on a StyleHandle's entry. Each setter calls MakeWritable before
 * writing and then ORs its own bit into ChangedFlags, one bit per property from 4096 through
 * 524288.
 */
using System;
using SkiaSharp;

internal sealed class StyleAccessor {
	private StyleHandle style;

	internal StyleAccessor(StyleHandle style) {
		this.style = style;
	}

	public string Name() {
		return style.Entry().O.u;
	}

	public void Name(string value) {
		style.MakeWritable();
		style.Entry().O.u = value;
		style.ChangedFlags |= (XfEntry.aql)4096;
	}

	public SKColor Color() {
		return style.Entry().O.y;
	}

	public void Color(SKColor value) {
		style.MakeWritable();
		style.Entry().O.y = value;
		style.ChangedFlags |= (XfEntry.aql)8192;
	}

	public int Size() {
		return style.Entry().O.U;
	}

	public void Size(int value) {
		// Accepts 100 to 1000 inclusive. Anything outside that range throws before the style is
		// touched.
		if (value < 100 || value > 1000) {
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981795), value, EmbeddedStrings.GetString(-1351981808));
		}
		style.MakeWritable();
		style.Entry().O.U = value;
		style.ChangedFlags |= (XfEntry.aql)16384;
	}

	public double LineHeight() {
		// Stored as an integer in twentieths: 12.5 is kept as 250, and 12.53 also truncates to
		// 250.
		return (double)style.Entry().O.C / 20.0;
	}

	public void LineHeight(double value) {
		style.MakeWritable();
		style.Entry().O.C = (int)(value * 20.0);
		style.ChangedFlags |= (XfEntry.aql)32768;
	}

	public bool Underline() {
		return style.Entry().O.b;
	}

	public void Underline(bool value) {
		style.MakeWritable();
		style.Entry().O.b = value;
		style.ChangedFlags |= (XfEntry.aql)65536;
	}

	public bool Italic() {
		return style.Entry().O.D;
	}

	public void Italic(bool value) {
		style.MakeWritable();
		style.Entry().O.D = value;
		style.ChangedFlags |= (XfEntry.aql)131072;
	}

	public ScriptPosition Paint() {
		return style.Entry().O.t;
	}

	public void Paint(ScriptPosition value) {
		style.MakeWritable();
		style.Entry().O.t = value;
		style.ChangedFlags |= (XfEntry.aql)262144;
	}

	public UnderlineStyle Decoration() {
		return style.Entry().O.M;
	}

	public void Decoration(UnderlineStyle value) {
		style.MakeWritable();
		style.Entry().O.M = value;
		style.ChangedFlags |= (XfEntry.aql)524288;
	}

	/// <summary>
	/// Copies the font info into target as a new FontInfo. It then clears the eight setter bits on
	/// the target (1044480 is their sum and -1044481 its complement) and sets those this style has,
	/// leaving the target's other flags unchanged.
	/// </summary>
	internal void CopyStateFrom(StyleHandle target) {
		target.Entry().O = new FontInfo(style.Entry().O);
		target.ChangedFlags &= (XfEntry.aql)(-1044481);
		target.ChangedFlags |= style.ChangedFlags & (XfEntry.aql)1044480;
	}
}
