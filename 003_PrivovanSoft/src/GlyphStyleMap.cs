/*
 * Holds a key-to-style-value table that the static constructor fills once, and gives each instance
 * a StyleBinding around itself.
 */
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Drawing.Pictures;
internal sealed partial class GlyphStyleMap : StyleMapBase
{
	static GlyphStyleMap()
	{
		// Seven fixed entries, shared by every instance of the type.
		styleValues = new System.Collections.Generic.Dictionary<StyleKey, StyleValue>
		{
			{ StyleKey.wen, (StyleValue)16 },
			{ StyleKey.wag, (StyleValue)19 },
			{ StyleKey.whz, (StyleValue)21 },
			{ StyleKey.wez, (StyleValue)22 },
			{ StyleKey.wmk, (StyleValue)23 },
			{ StyleKey.wot, (StyleValue)24 },
			{ StyleKey.vhf, (StyleValue)25 }
		};
	}
	private GlyphStyleMap(HostContext context)
		: base(context)
	{
		binding = new StyleBinding(this);
	}
}
