/*
 * Turns attribute and style-sheet text, held as ByteClass bytes, into entries on a Tag.
 * ParseAttribute is the dispatcher: it matches an attribute name case-insensitively against fixed
 * constants and hands the value to a parser that reads source at the shared position and writes
 * into tag.Atts or tag.Styles. ParseInlineStyle splits a declaration list into names and feeds
 * each one back through ParseAttribute in Css mode, while ApplyClassStyles copies styles from
 * matching formatter.css entries. GetSelectorName, ReadSelector and ParseSelector pull selector
 * names out of a style-sheet buffer and sort the leading tag name into an eTagName value.
 */
using System;
using System.Collections;

namespace cyvera.HtmlToRtf
{
	public partial class HtmlToRtf
	{

		/// <summary>
		/// Uses byteCmpi against the same sequence of literals that the HTML branch of
		/// ParseAttribute tests, so true means that branch handles the name itself rather than
		/// storing it raw; both lists must change together or they disagree.
		/// </summary>
		private bool IsHtmlStyleAttribute(ByteClass name)
		{

			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("YwBsAGEAcwBzAA==")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIA")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("cwBpAHoAZQA=")) == 0)    return true;
			if (name.byteCmpi(d.ad ("YgBnAGMAbwBsAG8AcgA=")) == 0)    return true;
			if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIAYwBvAGwAbwByAA==")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;
			if (name.byteCmpi(d.ad ("")) == 0)    return true;

			return false;
		}

		/// <summary>
		/// In Html40 or All mode the HTML checks run first, and in Css or All mode the CSS checks
		/// follow. A recognised name returns its parser's result. Unrecognised names end with true,
		/// so false comes only from a failing parser, a shorthand without exactly four parts, or a
		/// short style list in the border expansion.
		/// </summary>
		private bool ParseAttribute(ByteClass name, ByteClass value, ByteClass source, 
			ref int position, ref Tag tag, eParseType parseType, ref HtmlFormatter formatter)
		{

			if (parseType == eParseType.Html40 || parseType == eParseType.All)
			{
				if (name.byteCmpi(d.ad ("")) == 0)
				{
					// The first three recognised names are also stored verbatim in tag.Atts, as
					// bytes and as a string, before their value is interpreted, so the raw
					// attribute stays visible next to the styles it produced.
					Att att = new Att();
					att.nameBC.Add(name);
					att.nameS = name.ByteToString();
					att.valueBC.Add(value);
					att.valueS = value.ByteToString();
					tag.Atts.Add(att);


					// The value is itself a declaration list, parsed in Css mode, and that parse's
					// return value becomes this call's result.
					return ParseInlineStyle(value, ref tag, ref formatter);
				}
				else if (name.byteCmpi(d.ad ("YwBsAGEAcwBzAA==")) == 0)
				{
					Att att=new Att();
					att.nameBC.Add(name);
					att.nameS = name.ByteToString();
					att.valueBC.Add(value);
					att.valueS = value.ByteToString();
					tag.Atts.Add(att);


					// The value is used as a style-sheet entry name; ApplyClassStyles always
					// returns true, so this branch does too.
					return ApplyClassStyles(value, ref tag, ref formatter);
				}
				else if (name.byteCmpi(d.ad ("")) == 0)
				{
					Att att=new Att();
					att.nameBC.Add(name);
					att.nameS = name.ByteToString();
					att.valueBC.Add(value);
					att.valueS = value.ByteToString();
					tag.Atts.Add(att);
    
					return ApplyClassStyles(value, ref tag, ref formatter);
				}	
				else if (name.byteCmpi(d.ad ("")) == 0)
					return ce(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIA")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("cwBpAHoAZQA=")) == 0)
				{
					// The parser is expected to append an Att whose valueFloat holds the number. A
					// value greater than -1 and below 8 is truncated to an index and replaced from
					// fontSizes: 3 becomes 12, 0.5 becomes 6 and 7.9 becomes 36, while 8 or -1
					// stay as they are.
					if (eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType))
					{
						float[] fontSizes = new float[]{6, 8, 10, 12, 14, 18, 24, 36};
						// Count > 0 keeps an empty list from being indexed, and only the last Att
						// is checked, so this relies on the parser having appended last.
						if (tag.Atts.Count > 0 && ((Att)tag.Atts[tag.Atts.Count - 1]).valueFloat > -1 && ((Att)tag.Atts[tag.Atts.Count - 1]).valueFloat < 8)
						{					
							int  sizeIndex = (int) ((Att)tag.Atts[tag.Atts.Count-1]).valueFloat;
							((Att)tag.Atts[tag.Atts.Count-1]).valueFloat=fontSizes[sizeIndex];
						}
						return true;
					}
					else
						return false;
				}
				else if (name.byteCmpi(d.ad ("YgBnAGMAbwBsAG8AcgA=")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIAYwBvAGwAbwByAA==")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, false, parseType);
				else
				{
					// Unknown HTML names are kept raw with no return here, so in All mode the same
					// name also runs through the CSS checks, while in Html40 mode it reaches the
					// final return true.
					Att att=new Att();
					att.nameBC.Add(name);
					att.nameS = name.ByteToString();
					att.valueBC.Add(value);
					att.valueS = value.ByteToString();
					tag.Atts.Add(att);
				}
			}


			// Single-property names call their parser with a trailing true, while the shorthand
			// branches split the value and call with false for each part.
			if (parseType == eParseType.Css || parseType == eParseType.All)
			{
				// css handle.
				if (name.byteCmpi(d.ad ("YgBhAGMAawBnAHIAbwB1AG4AZAAtAGMAbwBsAG8AcgA=")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("YgBhAGMAawBnAHIAbwB1AG4AZAA=")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIA")) == 0)
				{
					// Parses under a fixed constant name, not the matched one, then expands the
					// result. It takes the last three entries of tag.Styles as that call's output
					// and, for each of three side names, appends copies with one substring of
					// nameS replaced, giving nine new entries. With fewer than three styles it
					// returns false.
					bool x = cd(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAA="), source, ref position, value, ref tag, true, parseType);
					if (x)
					{
						int  styleIndex, side;
						string sideName;
						Att sideStyle;
						int firstStyle = tag.Styles.Count - 3;
						if (firstStyle < 0) return false;
	
						for (side = 0; side < 3; side++)
						{
							switch (side)
							{							
								case 0:
									sideName=d.ad("");
									break;
								case 1:
									sideName=d.ad("LQBiAG8AdAB0AG8AbQAtAA==");
									break;
								default:
									sideName = d.ad("");
									break;
							}

							for (styleIndex = firstStyle; styleIndex < firstStyle + 3; styleIndex++)
							{
								sideStyle = new Att();
								// Copying into a fresh Att leaves the originals' names alone, and
								// nameBC is rebuilt from nameS after Replace so both forms agree.
								sideStyle.Copy((Att)tag.Styles[styleIndex]);
								sideStyle.nameS = sideStyle.nameS.Replace(d.ad("LQB0AG8AcAAtAA=="), sideName);
								sideStyle.nameBC.Clear();
								sideStyle.nameBC.Add(sideStyle.nameS);
								tag.Styles.Add(sideStyle);
							}
						}
					}
					return x;
				}
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIALQB0AG8AcAA=")) == 0)
					return cd(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("")) == 0)
					return cd(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQA=")) == 0)
					return cd(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIALQBsAGUAZgB0AA==")) == 0)
					return cd(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				else if (name.byteCmpi(d.ad ("YgBvAHIAZABlAHIALQBzAHQAeQBsAGUA")) == 0)
				{
					// Xf4UC3xlBE reads parts from source at position; the shorthand is accepted
					// only with exactly four, routed in order to four property names. Any other
					// count returns false with nothing recorded. The four results are ignored and
					// true is returned once all run.
					ArrayList styles = Xf4UC3xlBE (source, ref position);
					if (styles.Count != 4) return false;
					G85UsHUldo(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAHMAdAB5AGwAZQA="), source, ref position, 
						(ByteClass)styles[0], ref tag, false, parseType);
				
					G85UsHUldo(d.ad(""), source, ref position, 
						(ByteClass)styles[1], ref tag, false, parseType);

					G85UsHUldo(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHMAdAB5AGwAZQA="), source, ref position, 
						(ByteClass)styles[2], ref tag, false, parseType);

					G85UsHUldo(d.ad(""), source, ref position, 
						(ByteClass)styles[3], ref tag, false, parseType);
					return true;

				}
				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAHMAdAB5AGwAZQA=")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHMAdAB5AGwAZQA=")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
				{
					// Same four-part split as the shorthand above, routed through eStUWcWZpq.
					ArrayList widths = Xf4UC3xlBE (source, ref position);
					if (widths.Count != 4) return false;
					eStUWcWZpq(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAHcAaQBkAHQAaAA="), source, ref position, 
						(ByteClass)widths[0], ref tag, false, parseType);
				
					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)widths[1], ref tag, false, parseType);

					eStUWcWZpq(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHcAaQBkAHQAaAA="), source, ref position, 
						(ByteClass)widths[2], ref tag, false, parseType);

					eStUWcWZpq(d.ad("YgBvAHIAZABlAHIALQBsAGUAZgB0AC0AdwBpAGQAdABoAA=="), source, ref position, 
						(ByteClass)widths[3], ref tag, false, parseType);
					return true;
				}
				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAHcAaQBkAHQAaAA=")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHcAaQBkAHQAaAA=")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQBsAGUAZgB0AC0AdwBpAGQAdABoAA==")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				
				
				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQBjAG8AbABvAHIA")) == 0)
				{
					// Same four-part split, routed through MhTUKXOErZ.
					ArrayList colors = Xf4UC3xlBE (source, ref position);
					if (colors.Count != 4) return false;
					MhTUKXOErZ(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAGMAbwBsAG8AcgA="), source, ref position, 
						(ByteClass)colors[0], ref tag, false, parseType);
				
					MhTUKXOErZ(d.ad(""), source, ref position, 
						(ByteClass)colors[1], ref tag, false, parseType);

					MhTUKXOErZ(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAGMAbwBsAG8AcgA="), source, ref position, 
						(ByteClass)colors[2], ref tag, false, parseType);

					MhTUKXOErZ(d.ad(""), source, ref position, 
						(ByteClass)colors[3], ref tag, false, parseType);
					return true;
				}
				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQB0AG8AcAAtAGMAbwBsAG8AcgA=")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAGMAbwBsAG8AcgA=")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return MhTUKXOErZ(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("ZABpAHMAcABsAGEAeQA=")) == 0)
				{		
					// After a successful parse, a value that begins with the constant
					// (IndexOfBegin == 0, a prefix test, not equality) also marks the whole tag
					// Hidden; a failed parse leaves visibility alone.
					bool  result = G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
					if (result && value.IndexOfBegin(d.ad("bgBvAG4AZQA=")) == 0) tag.tagVisibility = eVisibility.Hidden;
					return result;
				}
				else if (name.byteCmpi(d.ad("ZgBvAG4AdAAtAHMAaQB6AGUA")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return cmjUXVt6lr(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
				{
					// Same four-part split for another shorthand, one eStUWcWZpq call per part in
					// the order given.
					ArrayList margins = Xf4UC3xlBE (source, ref position);
					if (margins.Count != 4) return false;
					eStUWcWZpq(d.ad("bQBhAHIAZwBpAG4ALQB0AG8AcAA="), source, ref position, 
						(ByteClass)margins[0], ref tag, false, parseType);
				
					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)margins[1], ref tag, false, parseType);

					eStUWcWZpq(d.ad("bQBhAHIAZwBpAG4ALQBiAG8AdAB0AG8AbQA="), source, ref position, 
						(ByteClass)margins[2], ref tag, false, parseType);

					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)margins[3], ref tag, false, parseType);
					return true;
				}
				else if (name.byteCmpi(d.ad("bQBhAHIAZwBpAG4ALQB0AG8AcAA=")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("bQBhAHIAZwBpAG4ALQBiAG8AdAB0AG8AbQA=")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);




				else if (name.byteCmpi(d.ad("")) == 0)
				{
					// Same four-part split; a count other than four returns false before any part
					// is stored.
					ArrayList paddings = Xf4UC3xlBE (source, ref position);
					if (paddings.Count != 4) return false;
					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)paddings[0], ref tag, false, parseType);
				
					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)paddings[1], ref tag, false, parseType);

					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)paddings[2], ref tag, false, parseType);

					eStUWcWZpq(d.ad(""), source, ref position, 
						(ByteClass)paddings[3], ref tag, false, parseType);
					return true;
				}
				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);


				else if (U6x89BMbh6)
				{
					// These three names are recognised only while U6x89BMbh6 is true; when it is
					// false or none match, control drops to the separate chain below instead of
					// returning.
					if (name.byteCmpi(d.ad("")) == 0)
						return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

					else if (name.byteCmpi(d.ad("cABhAGcAZQAtAGIAcgBlAGEAawAtAGIAZQBmAG8AcgBlAA==")) == 0)
						return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

					else if (name.byteCmpi(d.ad("")) == 0)
						return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
				}


				// A new if chain, not part of the one above: every earlier branch returns, so only
				// names unmatched so far get here.
				if (name.byteCmpi(d.ad("")) == 0)
					return ce(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
				{
					// Same prefix test as the earlier visibility branch, against a different
					// constant.
					bool result = G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
					if (result && value.IndexOfBegin(d.ad("")) == 0) tag.tagVisibility = eVisibility.Hidden;
					return result;
				}
				else if (name.byteCmpi(d.ad("")) == 0)
					return ce(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return eStUWcWZpq(name.ByteToString(), source, ref position, value, ref tag, true, parseType);

				else if (name.byteCmpi(d.ad("")) == 0)
					return G85UsHUldo(name.ByteToString(), source, ref position, value, ref tag, true, parseType);
			}

			// Reached for names nothing matched, and for the raw-storage HTML branch in Html40
			// mode.
			return true;
		}


		/// <summary>
		/// Walks all of formatter.css and, for every entry whose Name equals className under
		/// byteCmp, which is exact unlike the byteCmpi used for attribute names, appends its Styles
		/// to tag.Styles in order. Several matches all contribute; no match leaves tag unchanged.
		/// </summary>
		private bool ApplyClassStyles(ByteClass className, ref Tag tag, ref HtmlFormatter formatter)
		{

			int  cssIndex=0;
			for (cssIndex = 0; cssIndex < formatter.css.Count; cssIndex++) 
			{
				if (className.byteCmp(((Tag)formatter.css[cssIndex]).Name) == 0)
				{
					for (int styleIndex=0; styleIndex < ((Tag)formatter.css[cssIndex]).Styles.Count; styleIndex++)
					{
						tag.Styles.Add(((Tag)formatter.css[cssIndex]).Styles[styleIndex]);
					}	
				}
			}
			return true;
		}


		/// <summary>
		/// Reads one name at a time from styleText and dispatches it in Css mode, so the value
		/// parsers consume the rest of each declaration through the shared position.
		/// </summary>
		private bool ParseInlineStyle(ByteClass styleText, ref Tag tag, ref HtmlFormatter formatter)
		{

			ByteClass name = new ByteClass(); //name
			int position=0;
			bool result = false;
			bool htmlMode = false;

			position = 0;

			while (position < styleText.len)
			{

				// DksUuIR6NF reads the next token into name from position; the loop ends only
				// because this read, the separator skip or ParseAttribute moves position forward.
				DksUuIR6NF (styleText, ref position, styleText.len, name, -1111, htmlMode);
				if (position < styleText.len-1) 
				{
					// Steps over ':' (58), ';' (59) and bytes up to 32 so the next read starts on
					// a token; the whitespace part stops before the last byte, and the whole skip
					// is bypassed at or past it.
					for (; styleText.b[position]==(byte)58 || styleText.b[position]==(byte)59 || 
						(styleText.b[position]>=0 && styleText.b[position]<=32 && ((position<styleText.len-1))); position++);
				}
				// get name-value pairs.
				ParseAttribute (name, name, styleText, ref position, ref tag, eParseType.Css, ref formatter);
			}
			return result;
		}

		/// <summary>
		/// Works backward from position: first skips bytes for which DMObTA5Sl or wVOG5qTJY holds,
		/// marking end, then keeps going while bytes pass glYIn6MMh, wVOG5qTJY or bq or are spaces.
		/// It stops one byte after a '}' (125) or any other byte, then skips spaces forward to find
		/// start. Commas (44) met on the way raise count.
		/// </summary>
		private int GetSelectorName(ByteClass buffer, ref int position, ByteClass selector)
		{
			// parse buf.b
			// find name- . until space or "{"
			ByteClass name = new ByteClass();
			int  start=0, end=0, count=1;

			// skip last(' ', '{', EOL)
			int index;
			for (index = position; index > 0 && (DMObTA5Sl(buffer.b[index]) || wVOG5qTJY(buffer.b[index])); index--);
			end=index;
			for (; index > 0; index--)
			{
				if (buffer.b[index] == (byte)44) count++;
				if (!glYIn6MMh(buffer.b[index]) && !wVOG5qTJY(buffer.b[index]) && 
					!bq(buffer.b[index]) && buffer.b[index] != (byte)32) {index++; break;}
				if (buffer.b[index] == (byte)125) {index++; break;}
			}
			while (buffer.b[index]==(byte)32 && index < buffer.len) index++;
			start=index;
			// With several comma-separated names, selector is left untouched; position moves to
			// the list start and the count is returned, so "a, b, c" gives 3 and the caller must
			// read each name itself.
			if (count > 1) 
			{
				position = index;
				return count;
			}
			// One leading newline (0x0a) is dropped so it does not become part of the name.
			if (buffer.b[start] == 0x0a) start++;
			name.Clear();
			// Copies start through end inclusive, end being the last byte kept by the backward
			// skip.
			while (start<=end)
				name.Add(buffer.b[start++]);
			selector.Clear();
			selector.Add(name);
			// 0 signals an empty name; 1 means selector holds a single name.
			if (selector.len==0)return 0;
				return 1;
		}
	
		/// <summary>
		/// Reads forward: skips bytes for which hRNTTAcim holds, then copies until ',' (44), '{'
		/// (123), a space or length. A stopping comma or space is consumed, but '{' is left at
		/// position for the caller to see.
		/// </summary>
		private void ReadSelector(ByteClass buffer, ref int position, int length, ByteClass selector)
		{
			int  index=0;

			selector.Clear();
			index=position;
			for (; hRNTTAcim(buffer.b[index]); index++);
			while (index < length)
			{
				if (buffer.b[index]==(byte)44 || buffer.b[index]==(byte)123 || buffer.b[index]==(byte)32) break;
				selector.Add(buffer.b[index++]);
			}
			if (buffer.b[index]==(byte)44 || buffer.b[index]==(byte)32)index++;
			position=index;
		}
		/// <summary>
		/// If ULC8Qw9tF accepts the selector, filling tagName and tagType by ref, the selector is
		/// cleared and the loop does nothing. Otherwise bytes before the first '.' (46) or '#' (35)
		/// collect in tagName, are matched against tag-name constants, and the text after the
		/// separator goes to style.name. It always returns 0.
		/// </summary>
		private int ParseSelector(ByteClass selector, CSSstyles style)
		{
			int index, length;
			ByteClass tagName = new ByteClass();

			// e.g.: "div.help-popup, table.help-popup, span.help-popup {"
			if (ULC8Qw9tF (selector, ref style.styleStruct.tagName, ref style.styleStruct.tagType))
				selector.Clear();
			length = selector.len;
			tagName.Clear();
			for (index = 0; index < length; index++)
			{
				if (selector.b[index] == (byte)46 || selector.b[index] == (byte)35)
				{
					// IndexOf != -1 tests containment, not equality, and the chain stops at the
					// first hit, so order decides when the collected text contains several
					// constants; no hit leaves styleStruct.tagName unchanged.
					if		(tagName.IndexOf (d.ad ("RABJAFYA"))!=-1)    style.styleStruct.tagName=eTagName.div;
					else if	(tagName.IndexOf (d.ad ("UwBQAEEATgA="))!=-1)    style.styleStruct.tagName=eTagName.span;
					else if (tagName.IndexOf (d.ad ("QgBPAEQAWQA="))!=-1)    style.styleStruct.tagName=eTagName.body;
					else if (tagName.IndexOf (d.ad ("UAA="))!=-1)    style.styleStruct.tagName=eTagName.p;
					else if (tagName.IndexOf (d.ad ("RQBNAA=="))!=-1)   style.styleStruct.tagName=eTagName.em;
					else if (tagName.IndexOf (d.ad ("RgBPAE4AVAA="))!=-1)   style.styleStruct.tagName=eTagName.font;
					else if (tagName.IndexOf (d.ad ("VABEAA=="))!=-1)  style.styleStruct.tagName=eTagName.td;
					else if (tagName.IndexOf (d.ad ("VABSAA=="))!=-1)  style.styleStruct.tagName=eTagName.tr;
					else if (tagName.IndexOf (d.ad ("VABBAEIATABFAA=="))!=-1) style.styleStruct.tagName=eTagName.table;
					else if (tagName.IndexOf (d.ad ("VQBMAA=="))!=-1)   style.styleStruct.tagName=eTagName.ul;
					else if (tagName.IndexOf (d.ad ("TwBMAA=="))!=-1)   style.styleStruct.tagName=eTagName.ol;
					else if (tagName.IndexOf (d.ad ("SAAxAA=="))!=-1)   style.styleStruct.tagName=eTagName.h1;
					else if (tagName.IndexOf (d.ad ("SAAyAA=="))!=-1)   style.styleStruct.tagName=eTagName.h2;
					else if (tagName.IndexOf (d.ad ("SAAzAA=="))!=-1)   style.styleStruct.tagName=eTagName.h3;
					else if (tagName.IndexOf (d.ad ("SAA0AA=="))!=-1)   style.styleStruct.tagName=eTagName.h4;
					else if (tagName.IndexOf (d.ad ("SAA1AA=="))!=-1)   style.styleStruct.tagName=eTagName.h5;
					else if (tagName.IndexOf (d.ad ("SAA2AA=="))!=-1)   style.styleStruct.tagName=eTagName.h6;
					else if (tagName.IndexOf (d.ad ("SABSAA=="))!=-1)   style.styleStruct.tagName=eTagName.hr;
					else if (tagName.IndexOf (d.ad ("QgBSAA=="))!=-1)   style.styleStruct.tagName=eTagName.br;
					else if (tagName.IndexOf (d.ad ("QwBJAFQARQA="))!=-1)   style.styleStruct.tagName=eTagName.cite;

					
					// tagName is reloaded with the whole selector and passed with index+1, the
					// offset just past the separator, so "div.help-popup" gives offset 4. The
					// break means only the first separator counts; with none, style.name is not
					// touched.
					tagName.Clear();
					tagName.Add(selector);
					style.name.Clear();
					style.name.Add(tagName, index+1);
					break;
				}
				else
					tagName.Add(selector.b[index]);
			}

		
			return 0;
		}
	}
}
