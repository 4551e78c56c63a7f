/*
 * Wraps an M0 text store built from the owner's MxFgZ result, exposing its text and taking content
 * from a gn source. WriteTo asks the formatter for a value based on NnFgZ. It then writes what
 * RAFgZ returns for fL.t, the text and that value.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class TextElement2 : qn, Yn, Xn, Nn, On, YT
{
	private readonly M0 textStore;

	zx Yn.Z
	{
		get
		{
			return textStore;
		}
	}

	internal TextElement2(ex owner)
		: base(owner, (yx)4)
	{
		textStore = new M0(((Mx)owner).MxFgZ());
	}

	public string GetText()
	{
		return textStore.zxFgZ();
	}

	public void SetText(string value)
	{
		textStore.zxFgZ(value);
	}

	public M0 GetTextStore()
	{
		return textStore;
	}

	protected override void ApplyContent(On source)
	{
		base.ApplyContent(source);
		// The source must be a gn; any other On type throws InvalidCastException here, after the
		// base has already applied its part.
		gn content = (gn)source;
		textStore.Z((IEnumerable<wn>)content.u);
	}

	public override void WriteTo(TextWriter writer, RA formatter)
	{
		string value = formatter.RAFgC(NnFgZ());
		writer.Write(formatter.RAFgZ(fL.t, GetText(), value));
	}
}
