/*
 * Parses a text font-metrics stream into an AfmFont. Load reads header keywords into a
 * CurveContext plus an integer flag word, then reads metric lines into a name-to-code map and a
 * code-to-width map. It then picks an embedded font resource from the family name and the detected
 * style and weight. The descriptor built from the context, the two read-only maps and the chosen
 * resource go to the constructor. Most property getters read the base object's erv value, and
 * IsBold reads back the flag word that Load stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using PrivovanSoft.Common;

namespace PrivovanSoft.Document
{
	internal sealed class AfmFont : FontFile2
	{
		private AfmFont(EmbeddedFont font, FontDescriptor descriptor, IDictionary<string, int> glyphCodes, IDictionary<int, double> widths) : base(font, descriptor, glyphCodes)
		{
			this.charWidths = widths;
		}

		/// <summary>
		/// Widths are keyed by character code and hold the file's value divided by 1000, so 600 in
		/// the file is 0.6 here; Load passes this map in read-only.
		/// </summary>
		public IDictionary<int, double> CharWidths()
		{
			return this.charWidths;
		}

		public override string FullName
		{
			get
			{
				return erv.FullName();
			}
		}

		public override string FamilyName
		{
			get
			{
				return erv.FamilyName();
			}
		}

		public override string Encoding
		{
			get
			{
				return erv.FamilyName();
			}
		}

		public override string Copyright
		{
			get
			{
				return erv.FamilyName();
			}
		}

		public override FontStretch Stretch
		{
			get
			{
				return erv.Stretch();
			}
		}

		public override FontWeight Weight
		{
			get
			{
				return erv.Weight();
			}
		}

		public override bool IsFixedPitch
		{
			get
			{
				return erv.IsFixedPitch();
			}
		}

		public override bool IsStandard
		{
			get
			{
				return true;
			}
		}

		public override bool IsBold
		{
			get
			{
				// True when the base reports bold, or when bit 262144 is set in the flag word
				// stored under CurveProperties.VT; Load sets that bit only for the weight value
				// that also sets weight 700.
				return base.IsBold || (DictionaryAccess.Z<EmphasisKind>(NodeResolver.Z((LazyNode)erv), CurveProperties.VT, EmphasisKind.u).Z() & 262144) > 0;
			}
		}

		public override FontStyle Style
		{
			get
			{
				return erv.Style();
			}
		}

		public override bool IsMonospaced
		{
			get
			{
				return erv.IsFixedPitch();
			}
		}

		public override bool IsItalic
		{
			get
			{
				return erv.Style() == FontStyle.Italic;
			}
		}

		public override double Ascent
		{
			get
			{
				return erv.MissingWidth();
			}
		}

		public override ZO FontType
		{
			get
			{
				return (ZO)1;
			}
		}

		/// <summary>
		/// Returns null when the embedded resource yields no font. Throws IOException when the
		/// header terminator never appears, when the metrics section is never closed, or when the
		/// family name matches none of the known names. Disposing the reader also disposes the
		/// stream.
		/// </summary>
		public static FontFile2 Load(Stream stream)
		{
			FontFile2 result;
			using (StreamReader streamReader = new StreamReader(stream))
			{
				// Set when the header's terminating keyword is seen, which stops the header loop;
				// it stays true through the metrics section and only the closing keyword clears it
				// again.
				bool flag = false;
				CurveContext context = CurveContext.lia();
				context[CurveProperties.IU] = CurveProperties.BT;
				// Flag word built bit by bit from the header: 262144 from the weight, 1, 4 or 32,
				// and 64 from the keywords below; it is stored under VT once the header ends.
				int num = 0;
				FontStyle uo = FontStyle.Normal;
				FontWeight weight = FontWeight.Normal;
				string text = null;
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				Dictionary<int, double> dictionary2 = new Dictionary<int, double>();
				string text2;
				// Lines for which p.Z() is false, or whose keyword matches none of the branches,
				// are ignored.
				while (!flag && (text2 = streamReader.ReadLine()) != null)
				{
					p8 p = new p8(text2, StringTable.Z(-1806923415));
					if (p.Z())
					{
						string S = p.kws();
						if (S != null)
						{
							// Keywords are dispatched by length first, then by one character where
							// several keywords share a length, and only then compared with the
							// full table string, so a new keyword has to go into the branch for
							// its length.
							if (S.Length != 8)
							{
								if (S.Length != 12)
								{
									if (S.Length != 9)
									{
										if (S.Length != 5)
										{
											if (S.Length != 10)
											{
												if (S.Length != 6)
												{
													if (S.Length != 11)
													{
														if (S.Length != 7)
														{
															if (S.Length == 16)
															{
																if (S == StringTable.Z(-1806923757))
																{
																	flag = true;
																}
															}
														}
														else if (S == StringTable.Z(-1806923719))
														{
															// Numbers are parsed with the invariant culture and
															// truncated toward zero, so -166.5 becomes -166.
															context[CurveProperties.Td] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
														}
													}
													else if (S == StringTable.Z(-1806923631))
													{
														context[CurveProperties.Wx] = FillSpec.lfw(double.Parse(p.kws(), CultureInfo.InvariantCulture));
													}
												}
												else if (S == StringTable.Z(-1806923618))
												{
													string weightName = p.kws();
													if (weightName.Equals(StringTable.Z(-1806923652), StringComparison.InvariantCultureIgnoreCase))
													{
														context[CurveProperties.bn] = EmphasisKind.Z(700);
														weight = FontWeight.Bold;
														// IsBold tests this bit later.
														num |= 262144;
													}
													else if (weightName.Equals(StringTable.Z(-1806923663), StringComparison.InvariantCultureIgnoreCase))
													{
														context[CurveProperties.bn] = EmphasisKind.Z(500);
													}
												}
											}
											else if (S == StringTable.Z(-1806923428))
											{
												text = p.kws();
												context[CurveProperties.lT] = ObjectNode.Z(text);
											}
										}
										else
										{
											char c = S[3];
											if (c != 'H')
											{
												if (c == 'V')
												{
													if (S == StringTable.Z(-1806923733))
													{
														context[CurveProperties.jC] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
													}
												}
											}
											else if (S == StringTable.Z(-1806923745))
											{
												context[CurveProperties.iC] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
											}
										}
									}
									else
									{
										char c = S[0];
										if (c != 'C')
										{
											if (c == 'D')
											{
												if (S == StringTable.Z(-1806923559))
												{
													context[CurveProperties.Jg] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
												}
											}
										}
										else if (S == StringTable.Z(-1806923575))
										{
											context[CurveProperties.zh] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
										}
									}
								}
								else
								{
									char c = S[0];
									if (c != 'C')
									{
										if (c == 'I')
										{
											if (S == StringTable.Z(-1806923521))
											{
												string text4 = p.kws();
												if (text4.Equals(StringTable.Z(-1806729363)))
												{
													num |= 1;
												}
											}
										}
									}
									else if (S == StringTable.Z(-1806923540))
									{
										string text5 = p.kws();
										// Bit 4 is set when the value equals the table string and
										// bit 32 otherwise, so this keyword always sets one of the
										// two.
										int num2 = text5.Equals(StringTable.Z(-1806923676)) ? 4 : 32;
										num |= num2;
									}
								}
							}
							else
							{
								char c = S[4];
								if (c != 'B')
								{
									if (c != 'N')
									{
										if (c == 'n')
										{
											if (S == StringTable.Z(-1806923603))
											{
												context[CurveProperties.FA] = EmphasisKind.Z((int)double.Parse(p.kws(), CultureInfo.InvariantCulture));
											}
										}
									}
									else if (S == StringTable.Z(-1806923445))
									{
										string text6 = p.kws();
										// The lowered name is checked for two substrings in turn:
										// the first gives italic style plus bit 64, the second
										// gives italic style alone; the raw name is stored in
										// either case.
										if (text6.ToLower().Contains(StringTable.Z(-1806759729)))
										{
											uo = FontStyle.Italic;
											num |= 64;
										}
										else if (text6.ToLower().Contains(StringTable.Z(-1806759742)))
										{
											uo = FontStyle.Italic;
										}
										context[CurveProperties.Un] = CurveProperties.Z(text6);
									}
								}
								else if (S == StringTable.Z(-1806923588))
								{
									// Four bounding values are read in order; each is truncated to
									// int before it is stored back as a double.
									int x1 = (int)double.Parse(p.kws(), CultureInfo.InvariantCulture);
									int y1 = (int)double.Parse(p.kws(), CultureInfo.InvariantCulture);
									int x2 = (int)double.Parse(p.kws(), CultureInfo.InvariantCulture);
									int y2 = (int)double.Parse(p.kws(), CultureInfo.InvariantCulture);
									context[CurveProperties.zT] = ItemKey.u<FillSpec>(new FillSpec[]
									{
										FillSpec.lfw((double)x1),
										FillSpec.lfw((double)y1),
										FillSpec.lfw((double)x2),
										FillSpec.lfw((double)y2)
									});
								}
							}
						}
					}
				}
				// Every header keyword has added its bits before this point; the store also
				// happens when the terminator was missing, just before the exception below.
				context[CurveProperties.VT] = EmphasisKind.Z(num);
				if (!flag)
				{
					throw new IOException(StringTable.Z(-1806923690));
				}
				// In the metrics section, a line whose first value is the closing keyword clears
				// flag and ends the loop.
				while ((text2 = streamReader.ReadLine()) != null)
				{
					p8 p = new p8(text2);
					if (p.Z())
					{
						string text8 = p.kws();
						if (text8.Equals(StringTable.Z(-1806922818)))
						{
							flag = false;
							break;
						}
						int num3 = -1;
						// Defaults for sub-entries a line lacks: code -1, which drops the line;
						// width 250; and an empty name.
						int num4 = 250;
						string text9 = string.Empty;
						// The line is split again with a table separator, and the first value of
						// each piece decides whether that piece supplies the code, the width or
						// the glyph name.
						p = new p8(text2, StringTable.Z(-1806760626));
						while (p.Z())
						{
							p8 p2 = new p8(p.kws());
							if (p2.Z())
							{
								text8 = p2.kws();
								if (text8.Equals(StringTable.Z(-1806930514)))
								{
									num3 = int.Parse(p2.kws());
								}
								else if (text8.Equals(StringTable.Z(-1806922839)))
								{
									// The width is parsed as an invariant float and truncated, so
									// 556.7 becomes 556.
									num4 = (int)float.Parse(p2.kws(), NumberFormatInfo.InvariantInfo);
								}
								else if (text8.Equals(StringTable.Z(-1806851558)))
								{
									text9 = p2.kws();
								}
							}
						}
						// Only lines with a non-negative code are kept; a repeated name or code
						// overwrites the earlier entry.
						if (num3 > -1)
						{
							dictionary[text9] = num3;
							// A width of 722 is stored as 0.722, and a line without a width is
							// stored as 0.25.
							dictionary2[num3] = (double)num4 / 1000.0;
						}
					}
				}
				if (flag)
				{
					throw new IOException(StringTable.Z(-1806923690));
				}
				// When one glyph name is absent but a second one is present, the absent name is
				// mapped to the second name's code so that a lookup by either name succeeds.
				if (!dictionary.ContainsKey(StringTable.Z(-1806922848)))
				{
					int num5;
					if (dictionary.TryGetValue(StringTable.Z(-1806755987), out num5))
					{
						dictionary[StringTable.Z(-1806922848)] = num5;
					}
				}
				// The family name text must match exactly. Three families choose among four
				// resources by italic and bold, two families map to one resource each, and any
				// other name is rejected.
				EmbeddedFont i = null;
				if (text == StringTable.Z(-1806868167))
				{
					string text10;
					if (uo == FontStyle.Italic && weight == FontWeight.Bold)
					{
						text10 = StringTable.Z(-1806922871);
					}
					else if (uo == FontStyle.Italic)
					{
						text10 = StringTable.Z(-1806922771);
					}
					else if (weight == FontWeight.Bold)
					{
						text10 = StringTable.Z(-1806922795);
					}
					else
					{
						text10 = StringTable.Z(-1806922945);
					}
					i = EmbeddedFont.Z(ResourceUtils.jfz(text10), null, false);
				}
				else if (text == StringTable.Z(-1806868199))
				{
					string text11;
					if (uo == FontStyle.Italic && weight == FontWeight.Bold)
					{
						text11 = StringTable.Z(-1806922962);
					}
					else if (uo == FontStyle.Italic)
					{
						text11 = StringTable.Z(-1806922988);
					}
					else if (weight == FontWeight.Bold)
					{
						text11 = StringTable.Z(-1806922882);
					}
					else
					{
						text11 = StringTable.Z(-1806922902);
					}
					i = EmbeddedFont.Z(ResourceUtils.jfz(text11), null, false);
				}
				else if (text == StringTable.Z(-1806868211))
				{
					string text12;
					if (uo == FontStyle.Italic && weight == FontWeight.Bold)
					{
						text12 = StringTable.Z(-1806922917);
					}
					else if (uo == FontStyle.Italic)
					{
						text12 = StringTable.Z(-1806923076);
					}
					else if (weight == FontWeight.Bold)
					{
						text12 = StringTable.Z(-1806923103);
					}
					else
					{
						text12 = StringTable.Z(-1806923127);
					}
					i = EmbeddedFont.Z(ResourceUtils.jfz(text12), null, false);
				}
				else if (text == StringTable.Z(-1806868151))
				{
					i = EmbeddedFont.Z(ResourceUtils.jfz(StringTable.Z(-1806923018)), null, false);
				}
				else if (text == StringTable.Z(-1806868099))
				{
					i = EmbeddedFont.Z(ResourceUtils.jfz(StringTable.Z(-1806923034)), null, false);
				}
				else
				{
					throw new IOException(StringTable.Z(-1806923690));
				}
				if (i == null)
				{
					result = null;
				}
				else
				{
					((ContextHost)context).Z(true);
					// The maps are wrapped read-only, so callers of CharWidths cannot change them.
					result = new AfmFont(i, FontDescriptor.Create(context), new ReadOnlyDictionary<string, int>(dictionary), new ReadOnlyDictionary<int, double>(dictionary2));
				}
			}
			return result;
		}

		private readonly IDictionary<int, double> charWidths;
	}
}
