/*
 * Wraps a dictionary of FileAttachment kind, with a vi state handler created in the constructor.
 * It reads and writes a label under Key.z9 and, under Key.xn, either a description string or a
 * property dictionary. UiFgZ builds the normal appearance from a compressed embedded icon
 * resource, chosen by the handler's icon kind and tinted with the handler's color. When mes() is
 * not 1, the icon is wrapped in two more forms. Built icons are cached in su.jmz().ica() under a
 * key formatted from the color.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PrivovanSoft.Common;

internal sealed class MarkerIcon : Ii
{
	private MarkerIcon(qu dictionary) : base(dictionary)

	{
		this.dth = new vi(this);
	}

	public override ti Kind()
	{
		return ti.FileAttachment;
	}

	public vi GetStateHandler()

	{
		return (vi)this.dth;
	}

	/// <summary>
	/// Returns null when Key.z9 is missing or is not a string.
	/// </summary>
	public string GetLabel()

	{
		Wu wu = Au.C(nu.Z(this), Key.z9, true, new Eu[]
		{
			Eu.String
		}) as Wu;
		if (wu == null)
		{
			return null;
		}
		return wu.ToString();
	}

	/// <summary>
	/// Null or empty input removes the entry rather than storing an empty string.
	/// </summary>
	public void SetLabel(string label)

	{
		if (string.IsNullOrEmpty(label))
		{
			nu.Z(this).Remove(Key.z9);
			return;
		}
		nu.Z(this)[Key.z9] = Wu.Z(label);
	}

	/// <summary>
	/// Key.xn may hold a plain string; in that case this returns null, and GetDescription reads the
	/// string instead.
	/// </summary>
	public u5 GetProperties()

	{
		qu qu = Au.C(nu.Z(this), Key.xn, true, new Eu[]
		{
			Eu.Dictionary,
			Eu.String
		}) as qu;
		if (qu == null)
		{
			return null;
		}
		return u5.Z(qu);
	}

	internal void SetProperties(u5 properties)

	{
		if (properties == null)
		{
			throw new ArgumentNullException(StringTable.Z(401939084));
		}
		// Stores the result of OuFgZ(true) on the properties' dictionary, not that dictionary
		// itself.
		nu.Z(this)[Key.xn] = nu.Z(properties).OuFgZ(true);
	}

	/// <summary>
	/// Replaces whatever Key.xn held, string or dictionary, and then calls iwq() on the state
	/// handler.
	/// </summary>
	public u5 ApplyProperties(string description)

	{
		u5 properties = u5.mbg();
		properties.u(description);
		nu.Z(this)[Key.xn] = nu.Z(properties).OuFgZ(true);
		this.dth.iwq();
		return properties;
	}

	/// <summary>
	/// Handles both forms of Key.xn: a string is returned as it is, and a dictionary yields its
	/// mbk() text.
	/// </summary>
	public string GetDescription()

	{
		pu pu = Au.C(nu.Z(this), Key.xn, true, new Eu[]
		{
			Eu.Dictionary,
			Eu.String
		});
		Wu wu = pu as Wu;
		if (wu != null)
		{
			return wu.ToString();
		}
		qu qu = pu as qu;
		if (qu != null)
		{
			return u5.Z(qu).mbk();
		}
		return null;
	}

	public void SetDescription(string description)

	{
		// Unlike SetLabel, empty input throws here instead of removing the entry.
		if (string.IsNullOrEmpty(description))
		{
			throw new ArgumentNullException(StringTable.Z(401939099));
		}
		nu.Z(this)[Key.xn] = Wu.Z(description);
	}

	internal override void UiFgZ()

	{
		Su su = ((Ou)this.LaFgZ()).OuFgZ();
		double red;
		double green;
		double blue;
		// If the handler's color (PresetVectors.One when unset) cannot be split into three parts,
		// white (1, 1, 1) is used.
		if (!this.GetStateHandler().mer().GetValueOrDefault(PresetVectors.One).u(out red, out green, out blue))
		{
			double full = 1.0;
			blue = full;
			green = full;
			red = full;
		}

		Wu key;
		Bb size;
		string resourceName;
		int skip = 0;
		int take = int.MaxValue;
		BoundingBox bounds = this.jsb();
		switch (this.GetStateHandler().Z())
		{
		case Ni.Paperclip:
			// Each part is scaled to 0..255 and truncated, so 0.5 gives 127. The parts go into the
			// cache key, so each color gets its own icon.
			key = Wu.Z(string.Format(StringTable.Z(401939110), new object[]
			{
				(int)(red * 255.0),
				(int)(green * 255.0),
				(int)(blue * 255.0)
			}), FI.t(), Yu.Literal);
			size = new Bb(7.0, 17.0);
			resourceName = StringTable.Z(401939278);
			break;
		case Ni.Attachment:
			key = Wu.Z(string.Format(StringTable.Z(401939298), new object[]
			{
				(int)(red * 255.0),
				(int)(green * 255.0),
				(int)(blue * 255.0)
			}), FI.t(), Yu.Literal);
			size = new Bb(14.0, 20.0);
			resourceName = StringTable.Z(401939204);
			break;
		case Ni.Tag:
			key = Wu.Z(string.Format(StringTable.Z(401939225), new object[]
			{
				(int)(red * 255.0),
				(int)(green * 255.0),
				(int)(blue * 255.0)
			}), FI.t(), Yu.Literal);
			size = new Bb(20.0, 16.0);
			resourceName = StringTable.Z(401939263);
			// Only the first two fb operations of this icon are recolored; for Graph, items 5 to 8
			// are recolored; the other kinds recolor all of them.
			skip = 0;
			take = 2;
			break;
		case Ni.Graph:
			key = Wu.Z(string.Format(StringTable.Z(401939401), new object[]
			{
				(int)(red * 255.0),
				(int)(green * 255.0),
				(int)(blue * 255.0)
			}), FI.t(), Yu.Literal);
			size = new Bb(20.0, 20.0);
			resourceName = StringTable.Z(401939437);
			skip = 5;
			take = 4;
			break;
		// Any other icon kind gets its normal appearance cleared and no new one.
		default:
			((LayoutBase)this.GetStateHandler()).Z(ki.Normal, (ICollection<KeyValuePair<Label, Gb>>)null);
			return;
		}
		// The icon keeps the left and top of the current bounds and takes the fixed size of its
		// kind.
		this.Z(BoundingBox.FromOffsetAndSize(bounds.Left(), bounds.Top(), size));
		IContext context;
		Gb icon;
		// A cache hit reuses the stored stream. A miss copies the resource into a new Flate
		// stream, caches it, and then recolors the selected fb operations.
		if (su.jmz().ica().t(key, out context))
		{
			icon = Gb.Z(context);
		}
		else
		{
			icon = new Gb(su, size);
			context = nu.Z(icon).Z();
			using (Stream stream = context.Z(hu.Flate, ju.Write))
			{
				using (Stream stream2 = ResourceUtils.Z(resourceName))
				{
					stream2.CopyTo(stream);
				}
			}
			su.jmz().ica()[key] = context;
			icon.ijy().ifr();
			foreach (fb fb in ((bb)icon.ijy()).Z().lzi().Skip(skip).Take(take).OfType<fb>())
			{
				fb.jrw().kod().Z(new Vector(VectorFactory.u(), red, green, blue));
			}
			icon.ijy().u(false);
		}
		Gb appearance;
		// Exact comparison: any mes() other than 1.0 adds a group form, whose hn entry is a
		// dictionary with GS set to ZU, drawn inside an outer form with kod and koe set to mes().
		if (this.GetStateHandler().mes() == 1.0)
		{
			appearance = icon;
		}
		else
		{
			Gb group = new Gb(su, size);
			qu groupDictionary = qu.lst();
			groupDictionary[Key.GS] = Key.ZU;
			nu.Z(group)[Key.hn] = groupDictionary;
			group.ijy().ifr();
			((bb)group.ijy()).Z().Z(icon, (yb)null);
			group.ijy().u(false);
			appearance = new Gb(su, size);
			appearance.ijy().ifr();
			Kb kb = ((bb)appearance.ijy()).Z().Z(group, (yb)null);
			kb.jrw().kod().Z(this.GetStateHandler().mes());
			kb.jrw().koe().Z(this.GetStateHandler().mes());
			appearance.ijy().u(false);
		}
		((LayoutBase)this.GetStateHandler()).Z(ki.Normal, (ICollection<KeyValuePair<Label, Gb>>)null);
		// After the clear above, the normal appearance becomes either the bare icon or the outer
		// form.
		this.GetStateHandler().Z(ki.Normal, default(Label), appearance);
	}

	internal static MarkerIcon Create(qu dictionary)

	{
		return nu.Z<MarkerIcon>(dictionary, () => new MarkerIcon(dictionary));
	}

	internal static MarkerIcon CreateDefault()

	{
		// IU and bw are set before wrapping, so a default icon starts with those two entries.
		qu qu = qu.lst();
		qu.OuFgu();
		qu[Key.IU] = Key.qA;
		qu[Key.bw] = Key.xT;
		return MarkerIcon.Create(qu);
	}
}
