/*
 * Builds loader objects either from a field dictionary or from a source. When the dictionary's yh
 * name, lowercased, matches a key in the static ctf table, a WeightedProfileLoader is built
 * instead of a plain loader. Every instance is initialized right after construction.
 * Initialization runs the virtual parameterless ApplyMappings, which the weighted variant
 * overrides to replace the double in matching dlf entries before deferring to the base step. The
 * list-based ApplyMappings walks numbers and names and replaces the char array of codes already in
 * dlf. It takes each char from NN.Z or from a name table read from an embedded stream, falling
 * back to Options.khw().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;

internal partial class ProfileLoader : Ru
{
	private ProfileLoader(ChainedDictionary fields, Yu source) : base(fields, source) {
	}

	static ProfileLoader()
	{
		// Create lowercases the name before looking it up, so a key here that holds upper-case
		// letters can never match.
		ProfileLoader.ctf = new global::System.Collections.Generic.Dictionary<string, global::VG>();
		ProfileLoader.ctf[ResourceStrings.Z(1309150984)] = global::VG.dwt;
		ProfileLoader.ctf[ResourceStrings.Z(1309151002)] = global::VG.dwu;
		ProfileLoader.ctf[ResourceStrings.Z(1309151083)] = global::VG.dwv;
		ProfileLoader.ctf[ResourceStrings.Z(1309151094)] = global::VG.y;
		ProfileLoader.ctf[ResourceStrings.Z(1309151069)] = global::VG.U;
		ProfileLoader.ctf[ResourceStrings.Z(1309151059)] = global::VG.b;
		ProfileLoader.ctf[ResourceStrings.Z(1309150910)] = global::VG.D;
		ProfileLoader.ctf[ResourceStrings.Z(1309150852)] = global::VG.t;
		ProfileLoader.ctf[ResourceStrings.Z(1309150958)] = global::VG.M;
		ProfileLoader.ctf[ResourceStrings.Z(1309150974)] = global::VG.e;
		ProfileLoader.ctf[ResourceStrings.Z(1309150923)] = global::VG.m;
		ProfileLoader.ctf[ResourceStrings.Z(1309150931)] = global::VG.k;
		ProfileLoader.ctf[ResourceStrings.Z(1309632937)] = global::VG.p;
		ProfileLoader.ctf[ResourceStrings.Z(1309150775)] = global::VG.O;
	}

	private protected override void ApplyMappings(ElementList items)
	{
		global::System.Collections.Generic.IDictionary<string, int> dictionary;
		uf ufwrapper = null;
		// The Cn entry is fetched only when Resolve() is non-null, and the as-cast leaves
		// ufwrapper null when that entry is not a uf.
		if (this.Resolve() != null)
		{
			ufwrapper = global::PdfDictionaryHelper.C(PdfConverter.Z(this.Resolve()), PdfNames.Cn, true, new PdfTypeKind[]
			{
				PdfTypeKind.Stream
			}) as uf;
		}
		if (ufwrapper != null)
		{
			// Any failure while opening or parsing the stream is swallowed and the Options.khw()
			// table is used, the same as when no stream exists.
			try
			{
				using (global::System.IO.Stream stream = ufwrapper.Z(default(yf), default(Uf)))
				{
					dictionary = new global::System.Collections.ObjectModel.ReadOnlyDictionary<string, int>(new global::dN(stream).kvy());
				}
			}
			catch
			{
				dictionary = Options.khw();
			}
		}
		else
		{
			dictionary = Options.khw();
		}
		// num is the current code: a number entry sets it, and each name entry applies to num and
		// then advances it by one, so [32, a, b, 40, c] maps a to 32, b to 33 and c to 40.
		int num = 0;
		for (int i = 0; i < items.Count; i++)
		{
			PdfObject item = PdfArrayHelper.C(items, i, new PdfTypeKind[]
			{
				PdfTypeKind.Number,
				PdfTypeKind.Name
			});
			BI bi = item as BI;
			if (bi != null)
			{
				num = bi.Z();
			}
			else
			{
				string text = ((PdfNames)item).Z();
				System.ValueTuple<int?, char[], int, double> valueTuple;
				// Only codes already present in dlf are changed, though num advances either way; a
				// non-zero NN.Z(text) wins over the name table, and the cast to char keeps only
				// the low 16 bits.
				if (dlf.TryGetValue(num, out valueTuple))
				{
					int num2;
					if ((num2 = NN.Z(text)) != 0)
					{
						dlf[num] = new ValueTuple<int?, char[], int, double>(valueTuple.Item1, new char[]
						{
							(char)num2
						}, valueTuple.Item3, valueTuple.Item4);
					}
					else if (dictionary != null && dictionary.TryGetValue(text, out num2))
					{
						dlf[num] = new ValueTuple<int?, char[], int, double>(valueTuple.Item1, new char[]
						{
							(char)num2
						}, valueTuple.Item3, valueTuple.Item4);
					}
				}
				num++;
			}
		}
	}

	internal override void Initialize()
	{
		base.Initialize();
		this.u();
		// This call is virtual, so for a WeightedProfileLoader it runs that class's override,
		// which sets the doubles before calling the base step.
		this.ApplyMappings();
	}

	internal override PdfString CreateFromChars(params char[] chars)
	{
		// Options.WuFgD() picks which of the two EncodingProvider encodings is used; the string is
		// always written as a literal.
		return PdfString.Z(new string(chars), (global::TextEncoding)(this.Options.WuFgD() ? global::EncodingProvider.u() : global::EncodingProvider.y()), NameKind.Literal);
	}

	public static ProfileLoader Create(global::ChainedDictionary fields)
	{
		return global::PdfConverter.Z<ProfileLoader>(fields, delegate()
		{
			global::VG value;
			ProfileLoader result;
			// ToLower uses the current culture; a hit builds the weighted subclass from value.Z(),
			// and a miss builds a plain loader with a null source.
			if (ProfileLoader.ctf.TryGetValue(global::PdfDictionaryHelper.Z<global::PdfNames>(fields, global::PdfNames.yh, global::PdfNames.Hg).Z().ToLower(), out value))
			{
				result = new ProfileLoader.WeightedProfileLoader(fields, value.Z());
			}
			else
			{
				result = new ProfileLoader(fields, null);
			}
			// Both branches are initialized before the result is handed back through
			// PdfConverter.Z.
			result.Initialize();
			return result;
		});
	}

	public static ProfileLoader CreateFromSource(global::Yu source)
	{
		global::ChainedDictionary dictionary = global::ChainedDictionary.CreateDefault();
		dictionary.hIFgu();
		dictionary[global::PdfNames.IU] = global::PdfNames.aT;
		dictionary[global::PdfNames.bw] = global::PdfNames.xU;
		dictionary[global::PdfNames.yh] = global::PdfNames.Z(source.kls().Z());
		dictionary[global::PdfNames.GT] = global::BI.Z(0);
		dictionary[global::PdfNames.y0] = global::BI.Z(0);
		dictionary[global::PdfNames.dd] = global::ElementList.Create().hIFgZ(true);
		if (!source.kls().C())
		{
			dictionary[global::PdfNames.QB] = global::PdfNames.vd;
		}
		// Unlike Create, this path passes source to the constructor, so the loader keeps it.
		dictionary[global::PdfNames.BT] = PdfConverter.Z(source.kls()).hIFgZ(true);
		ProfileLoader loader = new ProfileLoader(dictionary, source);
		loader.Initialize();
		return loader;
	}

	private sealed partial class WeightedProfileLoader : global::ProfileLoader
	{
		public WeightedProfileLoader(global::ChainedDictionary fields, global::Wu widths) : base(fields, null) {
			// The Wu value is stored in Z and returned unchanged by Settings, Options and Config
			// below.
			this.Z = widths;
		}

		internal override Wu Settings
		{
			get
			{
				return this.Z;
			}
		}

		internal override Wu Options
		{
			get
			{
				return this.Z;
			}
		}

		private protected override Wu Config()
		{
			return this.Z;
		}

		private protected override void ApplyMappings()
		{
			// Only codes already in dlf take the double from the pair, with the other tuple fields
			// kept; the base mapping step runs afterwards.
			foreach (global::System.Collections.Generic.KeyValuePair<int, double> keyValuePair in ((global::Fu)this.Z).Z())
			{
				System.ValueTuple<int?, char[], int, double> valueTuple;
				if (dlf.TryGetValue(keyValuePair.Key, out valueTuple))
				{
					dlf[keyValuePair.Key] = new System.ValueTuple<int?, char[], int, double>(valueTuple.Item1, valueTuple.Item2, valueTuple.Item3, keyValuePair.Value);
				}
			}
			base.ApplyMappings();
		}
	}
}
