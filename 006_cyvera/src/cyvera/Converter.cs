/*
 * Turns attribute lists and stylesheet text into per-tag style records and text formatting for a
 * converter. ParseAttribute routes each attribute name, matched case-insensitively against encoded
 * constants, to storage in tag.Atts, to inline-style parsing, to class-style lookup, or to helper
 * parsers that append to tag.Styles. ParseStyleSheet counts rule blocks, allocates one CSSstyles
 * entry per selector, blanks comments, then fills each entry's selector, tag and declarations.
 * ApplyTagFormat later pushes or reuses a TextFormat and feeds ApplyStyle first the element rule,
 * then the class-matched rule, then the tag's inline style, so later sources overwrite the same
 * fields. cssParams is shared state across all of these calls.
 */
namespace cyvera
{
	using System;
	using System.Collections;
	using System.Drawing.Imaging;
	public partial class Converter
	{
		/// <summary>
		/// parseType picks which name tables are consulted: Html40 and All check the markup table,
		/// Css and All check the declaration table. In the markup table a matched name returns the
		/// helper's result at once. An unmatched name is stored in tag.Atts and, under All, is then
		/// also tried against the declaration table. The final bool passed to the helpers is false
		/// for markup attributes and true for declarations. Names that no table matches return
		/// true, so the caller only sees false from a failing helper.
		/// </summary>
		private bool ParseAttribute(ByteClass name, ByteClass value, ByteClass source, ref int index, ref Tag tag, eParseType parseType, ref HtmlFormatter formatter)
		{
			if (parseType==eParseType.Html40 || parseType==eParseType.All)
			{
				if (name.byteCmpi(o.an(""))==0)
				{
					// The attribute is kept on the tag in both byte and string form before its
					// declarations are parsed, because ApplyTagFormat reads tag.Atts later to
					// rebuild the inline style text.
					Att styleAtt=new Att();
					styleAtt.Name.Add(name);
					styleAtt.NameS=name.ByteToString();
					styleAtt.Value.Add(value);
					styleAtt.ValueS=value.ByteToString();
					tag.Atts.Add(styleAtt);
					return ParseInlineStyle(value, ref tag, ref formatter);
				}
				if (name.byteCmpi(o.an("YwBsAGEAcwBzAA=="))==0)
				{
					Att classAtt=new Att();
					classAtt.Name.Add(name);
					classAtt.NameS=name.ByteToString();
					classAtt.Value.Add(value);
					classAtt.ValueS=value.ByteToString();
					tag.Atts.Add(classAtt);
					// Appends the styles of every stylesheet entry whose name equals the value to
					// this tag.
					return ApplyClassStyles(value, ref tag, ref formatter);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIA"))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, false, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, false, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIAYwBvAGwAbwByAA=="))==0)
				{
					return WhSOxDOmY3(name.ByteToString(), source, ref index, value, ref tag, false, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, false, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, false, parseType);
				}
				// No return here, so under eParseType.All control continues into the declaration
				// checks below with the same name and value.
				Att otherAtt=new Att();
				otherAtt.Name.Add(name);
				otherAtt.NameS=name.ByteToString();
				otherAtt.Value.Add(value);
				otherAtt.ValueS=value.ByteToString();
				tag.Atts.Add(otherAtt);
			}
			if (parseType==eParseType.Css || parseType==eParseType.All)
			{
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					// When the helper succeeds and the value starts with the given constant, the
					// tag is marked hidden. The parse result is returned either way.
					bool parsed=kAYO90nSWZ(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
					if (parsed&&value.IndexOfBegin(o.an(""))==0)
					{
						tag.tagVisibility=eVisibility.Hidden;
					}
					return parsed;
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIA"))==0)
				{
					// The shorthand is parsed under one side's name. The helper is expected to
					// append three entries to tag.Styles, which are then cloned for the other
					// sides.
					bool parsedBorder=tgQOqUV6cP(o.an("YgBvAHIAZABlAHIALQB0AG8AcAA="), source, ref index, value, ref tag, true, parseType);
					if (parsedBorder)
					{
						int styleIndex=0;
						int side=0;
						string suffix="";
						// The three most recent styles are the ones just added. Example: Styles
						// had 2 entries, the helper added 3, so Count is 5 and first is 2, giving
						// indices 2..4. Fewer than three entries makes the whole shorthand report
						// failure.
						int first=tag.Styles.Count-3;
						if (first<0)
						{
							return false;
						}
						side=0;
						// Each of the three passes appends three renamed copies, nine new entries
						// in total. Reading indices first..first+2 stays correct because the
						// copies are appended after them.
						for (;side<3;side++)
						{
							switch (side)
							{
								case 0:
									suffix=o.an("");
									break;
								case 1:
									suffix=o.an("LQBiAG8AdAB0AG8AbQAtAA==");
									break;
								case 2:
									suffix=o.an("");
									break;
							}
							styleIndex=first;
							for (;styleIndex<first+3;styleIndex++)
							{
								Att copy=new Att();
								copy.Copy((Att)tag.Styles[styleIndex]);
								// Only the name changes. The side fragment in the string name is
								// swapped for the suffix, and the byte name is rebuilt from that
								// string so both forms agree.
								copy.NameS=copy.NameS.Replace(o.an("LQB0AG8AcAAtAA=="), suffix);
								copy.Name.Clear();
								copy.Name.Add(copy.NameS);
								tag.Styles.Add(copy);
							}
						}
					}
					return parsedBorder;
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQB0AG8AcAA="))==0)
				{
					return tgQOqUV6cP(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return tgQOqUV6cP(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQA="))==0)
				{
					return tgQOqUV6cP(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBsAGUAZgB0AA=="))==0)
				{
					return tgQOqUV6cP(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAHMAdAB5AGwAZQA="))==0)
				{
					return kAYO90nSWZ(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return kAYO90nSWZ(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHMAdAB5AGwAZQA="))==0)
				{
					return kAYO90nSWZ(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return kAYO90nSWZ(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAHcAaQBkAHQAaAA="))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHcAaQBkAHQAaAA="))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBsAGUAZgB0AC0AdwBpAGQAdABoAA=="))==0)
				{
					return XfXOav6vDu(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAGMAbwBsAG8AcgA="))==0)
				{
					return WhSOxDOmY3(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an(""))==0)
				{
					return WhSOxDOmY3(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				if (name.byteCmpi(o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAGMAbwBsAG8AcgA="))==0)
				{
					return WhSOxDOmY3(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
				}
				// Short-circuit: a non-matching name yields true without calling the helper, and a
				// matching name returns the helper's result.
				return name.byteCmpi(o.an(""))!=0||WhSOxDOmY3(name.ByteToString(), source, ref index, value, ref tag, true, parseType);
			}
			// Reached only when the markup branch fell through and parseType excluded the
			// declaration table.
			return true;
		}
		/// <summary>
		/// Scans every stylesheet entry in formatter.css, not just the first, so several entries
		/// with the same name all add their styles in list order. The Att objects are appended by
		/// reference from the stylesheet entries. Always returns true.
		/// </summary>
		private bool ApplyClassStyles(ByteClass className, ref Tag tag, ref HtmlFormatter formatter)
		{
			int i=0;
			i=0;
			for (;i<formatter.css.Count;i++)
			{
				if (className.byteCmp(((Tag)formatter.css[i]).Name)==0)
				{
					for (int j=0;j<((Tag)formatter.css[i]).Styles.Count;j++)
					{
						tag.Styles.Add(((Tag)formatter.css[i]).Styles[j]);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Walks a declaration string such as a style attribute value. Each iteration reads one
		/// token into token, skips separators, then hands the token to ParseAttribute in Css mode.
		/// pos is passed by reference so the declaration helpers can consume the value text that
		/// follows.
		/// </summary>
		private bool ParseInlineStyle(ByteClass style, ref Tag tag, ref HtmlFormatter formatter)
		{
			ByteClass token=new ByteClass();
			int pos=0;
			bool result=false;
			bool flag=false;
			pos=0;
			for (;pos<style.len;)
			{
				mcfzK07B6(style, ref pos, style.len, token, -1111, flag);
				if (pos<style.len-1)
				{
					// Skips colons (58), semicolons (59) and control or space bytes (0..32). The
					// last byte is never skipped as whitespace, so pos cannot run past the buffer.
					for (;style.b[pos]==58||(style.b[pos]==59||(style.b[pos]>=0&&style.b[pos]<=32&&pos<style.len-1));pos++)
					;
				}
				// The same token is passed as both name and value, and the helpers read the actual
				// value from style starting at pos.
				ParseAttribute(token, token, style, ref pos, ref tag, eParseType.Css, ref formatter);
			}
			return result;
		}
		/// <summary>
		/// index points at a '{'. The method walks backwards to find the selector text that
		/// precedes the brace and returns the number of comma-separated selectors in it. For a
		/// single selector it copies the text into selector and returns 1, or 0 if the text is
		/// empty. For a group it copies nothing and moves index to the start of the group instead.
		/// </summary>
		private int ReadSelector(ByteClass buffer, ref int index, ByteClass selector)
		{
			ByteClass name=new ByteClass();
			int start=0;
			int end=0;
			int count=1;
			int pos=index;
			// Backs up over trailing bytes accepted by the two predicates to find the inclusive
			// end of the selector.
			for (;pos>0 && (mR0V4DSR2(buffer.b[pos])||lOtf0FuBr(buffer.b[pos]));pos--)
			;
			end=pos;
			// Each comma seen while backing up adds one selector, so "a, b, c {" gives 3. The
			// comma test runs before the stop tests, so a comma at the stopping position is still
			// counted.
			for (;pos>0;pos--)
			{
				if (buffer.b[pos]==44)
				{
					count++;
				}
				if (!yFTHoboX3(buffer.b[pos])&&!lOtf0FuBr(buffer.b[pos])&&!fLSBDbVMZ(buffer.b[pos])&&buffer.b[pos]!=32)
				{
					pos++;
					break;
				}
				// A '}' marks the end of the previous rule. pos steps forward so the closing brace
				// is not part of this selector.
				if (buffer.b[pos]==125)
				{
					pos++;
					break;
				}
			}
			for (;buffer.b[pos]==32&&pos<buffer.len;pos++)
			;
			start=pos;
			if (count>1)
			{
				// Callers pass a copy of their loop position when only counting. In the filling
				// pass, ParseStyleSheet uses this rewound index with ReadNextSelector to read the
				// group one selector at a time.
				index=pos;
				return count;
			}
			// Drops one leading newline (10) left between the previous rule and this selector.
			if (buffer.b[start]==10)
			{
				start++;
			}
			name.Clear();
			for (;start<=end;)
			{
				name.Add(buffer.b[start++]);
			}
			selector.Clear();
			selector.Add(name);
			if (selector.len==0)
			{
				return 0;
			}
			return 1;
		}
		/// <summary>
		/// Reads one selector from a comma group starting at index. It skips leading bytes accepted
		/// by iVElNTs3T, then copies until a comma, '{', space or length. One trailing comma or
		/// space is consumed, so index lands at the next selector or at further separators.
		/// </summary>
		private void ReadNextSelector(ByteClass buffer, ref int index, int length, ByteClass selector)
		{
			int pos=index;
			selector.Clear();
			for (;iVElNTs3T(buffer.b[pos]);pos++)
			;
			for (;pos<length;)
			{
				if (buffer.b[pos]==44||buffer.b[pos]==123||buffer.b[pos]==32)
				{
					break;
				}
				selector.Add(buffer.b[pos++]);
			}
			if (buffer.b[pos]==44||buffer.b[pos]==32)
			{
				pos++;
			}
			index=pos;
		}
		/// <summary>
		/// Classifies a selector for an entry. A selector that equals a known tag name exactly
		/// (case-insensitive) is cleared and only cssTagName is set, so an empty name later means
		/// an element rule. Otherwise, at the first '.' or '#', the text before it is tested for a
		/// tag name and the entry's name is rebuilt from the text after it. Always returns 0.
		/// </summary>
		private int ResolveSelectorTag(ByteClass selector, CSSstyles style)
		{
			int i;
			int length;
			ByteClass prefix=new ByteClass();
			if (selector.byteCmpi(o.an("RABJAFYA"))==0)
			{
				selector.Clear();
				style.cssTagName=eTagName.div;
			}
			else
			{
				if (selector.byteCmpi(o.an("UwBQAEEATgA="))==0)
				{
					selector.Clear();
					style.cssTagName=eTagName.span;
				}
				else
				{
					if (selector.byteCmpi(o.an("QgBPAEQAWQA="))==0)
					{
						selector.Clear();
						style.cssTagName=eTagName.body;
					}
					else
					{
						if (selector.byteCmpi(o.an("UAA="))==0)
						{
							selector.Clear();
							style.cssTagName=eTagName.p;
						}
						else
						{
							if (selector.byteCmpi(o.an("RQBNAA=="))==0)
							{
								selector.Clear();
								style.cssTagName=eTagName.em;
							}
							else
							{
								if (selector.byteCmpi(o.an("RgBPAE4AVAA="))==0)
								{
									selector.Clear();
									style.cssTagName=eTagName.font;
								}
								else
								{
									if (selector.byteCmpi(o.an("VABEAA=="))==0)
									{
										selector.Clear();
										style.cssTagName=eTagName.td;
									}
									else
									{
										if (selector.byteCmpi(o.an("VABSAA=="))==0)
										{
											selector.Clear();
											style.cssTagName=eTagName.tr;
										}
										else
										{
											if (selector.byteCmpi(o.an("VABBAEIATABFAA=="))==0)
											{
												selector.Clear();
												style.cssTagName=eTagName.table;
											}
											else
											{
												if (selector.byteCmpi(o.an("VQBMAA=="))==0)
												{
													selector.Clear();
													style.cssTagName=eTagName.ul;
												}
												else
												{
													if (selector.byteCmpi(o.an("TwBMAA=="))==0)
													{
														selector.Clear();
														style.cssTagName=eTagName.ol;
													}
													else
													{
														if (selector.byteCmpi(o.an("SAAxAA=="))==0)
														{
															selector.Clear();
															style.cssTagName=eTagName.h1;
														}
														else
														{
															if (selector.byteCmpi(o.an("SAAyAA=="))==0)
															{
																selector.Clear();
																style.cssTagName=eTagName.h2;
															}
															else
															{
																if (selector.byteCmpi(o.an("SAAzAA=="))==0)
																{
																	selector.Clear();
																	style.cssTagName=eTagName.h3;
																}
																else
																{
																	if (selector.byteCmpi(o.an("SAA0AA=="))==0)
																	{
																		selector.Clear();
																		style.cssTagName=eTagName.h4;
																	}
																	else
																	{
																		if (selector.byteCmpi(o.an("SAA1AA=="))==0)
																		{
																			selector.Clear();
																			style.cssTagName=eTagName.h5;
																		}
																		else
																		{
																			if (selector.byteCmpi(o.an("SAA2AA=="))==0)
																			{
																				selector.Clear();
																				style.cssTagName=eTagName.h6;
																			}
																			else
																			{
																				if (selector.byteCmpi(o.an("SABSAA=="))==0)
																				{
																					selector.Clear();
																					style.cssTagName=eTagName.hr;
																				}
																				else
																				{
																					if (selector.byteCmpi(o.an("QgBSAA=="))==0)
																					{
																						selector.Clear();
																						style.cssTagName=eTagName.br;
																					}
																					else
																					{
																						if (selector.byteCmpi(o.an("QwBJAFQARQA="))==0)
																						{
																							selector.Clear();
																							style.cssTagName=eTagName.cite;
																						}
																						else
																						{
																							if (selector.byteCmpi(o.an(""))==0)
																							{
																								selector.Clear();
																								style.cssTagName=eTagName.caption;
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Reached also after an exact match, but then length is 0 and the loop does nothing.
			length=selector.len;
			prefix.Clear();
			for (i=0;i<length;i++)
			{
				if (selector.b[i]==46||selector.b[i]==35)
				{
					// These are substring tests on the prefix, not equality tests. A prefix that
					// contains several listed names takes the first one in this order.
					if (prefix.IndexOf(o.an("RABJAFYA"))!=-1)
					{
						style.cssTagName=eTagName.div;
					}
					else
					{
						if (prefix.IndexOf(o.an("UwBQAEEATgA="))!=-1)
						{
							style.cssTagName=eTagName.span;
						}
						else
						{
							if (prefix.IndexOf(o.an("QgBPAEQAWQA="))!=-1)
							{
								style.cssTagName=eTagName.body;
							}
							else
							{
								if (prefix.IndexOf(o.an("UAA="))!=-1)
								{
									style.cssTagName=eTagName.p;
								}
								else
								{
									if (prefix.IndexOf(o.an("RQBNAA=="))!=-1)
									{
										style.cssTagName=eTagName.em;
									}
									else
									{
										if (prefix.IndexOf(o.an("RgBPAE4AVAA="))!=-1)
										{
											style.cssTagName=eTagName.font;
										}
										else
										{
											if (prefix.IndexOf(o.an("VABEAA=="))!=-1)
											{
												style.cssTagName=eTagName.td;
											}
											else
											{
												if (prefix.IndexOf(o.an("VABSAA=="))!=-1)
												{
													style.cssTagName=eTagName.tr;
												}
												else
												{
													if (prefix.IndexOf(o.an("VABBAEIATABFAA=="))!=-1)
													{
														style.cssTagName=eTagName.table;
													}
													else
													{
														if (prefix.IndexOf(o.an("VQBMAA=="))!=-1)
														{
															style.cssTagName=eTagName.ul;
														}
														else
														{
															if (prefix.IndexOf(o.an("TwBMAA=="))!=-1)
															{
																style.cssTagName=eTagName.ol;
															}
															else
															{
																if (prefix.IndexOf(o.an("SAAxAA=="))!=-1)
																{
																	style.cssTagName=eTagName.h1;
																}
																else
																{
																	if (prefix.IndexOf(o.an("SAAyAA=="))!=-1)
																	{
																		style.cssTagName=eTagName.h2;
																	}
																	else
																	{
																		if (prefix.IndexOf(o.an("SAAzAA=="))!=-1)
																		{
																			style.cssTagName=eTagName.h3;
																		}
																		else
																		{
																			if (prefix.IndexOf(o.an("SAA0AA=="))!=-1)
																			{
																				style.cssTagName=eTagName.h4;
																			}
																			else
																			{
																				if (prefix.IndexOf(o.an("SAA1AA=="))!=-1)
																				{
																					style.cssTagName=eTagName.h5;
																				}
																				else
																				{
																					if (prefix.IndexOf(o.an("SAA2AA=="))!=-1)
																					{
																						style.cssTagName=eTagName.h6;
																					}
																					else
																					{
																						if (prefix.IndexOf(o.an("SABSAA=="))!=-1)
																						{
																							style.cssTagName=eTagName.hr;
																						}
																						else
																						{
																							if (prefix.IndexOf(o.an("QgBSAA=="))!=-1)
																							{
																								style.cssTagName=eTagName.br;
																							}
																							else
																							{
																								if (prefix.IndexOf(o.an("QwBJAFQARQA="))!=-1)
																								{
																									style.cssTagName=eTagName.cite;
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// Callers pass the entry's own name buffer as selector, so clearing style.name
					// would also erase selector. The copy in prefix keeps the text, and i+1 is the
					// offset just past the '.' or '#'.
					prefix.Clear();
					prefix.Add(selector);
					style.name.Clear();
					style.name.Add(prefix, i+1);
					break;
				}
				prefix.Add(selector.b[i]);
			}
			return 0;
		}
		/// <summary>
		/// Builds cssParams.CSS_style from stylesheet text in four passes: count rules, allocate
		/// entries, blank comments, then read selectors and declarations. The count bounds every
		/// later index, so the count pass and the filling pass must agree on where rules start.
		/// </summary>
		private void ParseStyleSheet(CSS_params cssParams, ByteClass buffer, ArrayList fonts, ArrayList colors, ref HtmlFormatter formatter)
		{
			int i;
			int depth=0;
			int pos;
			int styleIndex=0;
			int count=0;
			int nextPos=0;
			ByteClass selector=new ByteClass();
			i=0;
			cssParams.styles=0;
			for (;i<buffer.len;i++)
			{
				// depth only ever moves between 0 and 1, and only the first '{' after a '}' starts
				// a rule. ReadSelector gets a copy of i, so counting never moves the loop.
				if (buffer.b[i]==123&&depth==0)
				{
					depth++;
					pos=i;
					count=ReadSelector(buffer, ref pos, selector);
				}
				if (buffer.b[i]==125&&depth==1)
				{
					// A rule with a comma group needs one entry per selector. For example, "h1, h2
					// {...}" adds 2 and "p {...}" adds 1.
					if (count>1)
					{
						cssParams.styles+=count;
					}
					else
					{
						cssParams.styles++;
					}
					depth=0;
					count=0;
				}
			}
			i=0;
			for (;i<cssParams.styles;i++)
			{
				CSSstyles newStyle=new CSSstyles();
				// Each entry is initialised by hdL1weW9F before use, and ApplyTagFormat does the
				// same for its inline entry.
				hdL1weW9F(newStyle);
				cssParams.CSS_style.Add(newStyle);
			}
			pos=0;
			// Comments are overwritten with spaces in the caller's buffer, so the buffer is
			// modified. The loop stops one byte early because it reads pos+1. An unterminated
			// comment is blanked up to the last byte.
			for (;pos<buffer.len-1;pos++)
			{
				if (buffer.b[pos]==47&&buffer.b[pos+1]==42)
				{
					for (;pos<buffer.len-1;pos++)
					{
						if (buffer.b[pos]==42&&buffer.b[pos+1]==47)
						{
							buffer.b[pos]=32;
							buffer.b[pos+1]=32;
							break;
						}
						else
						{
							buffer.b[pos]=32;
						}
					}
				}
			}
			pos=0;
			styleIndex=0;
			for (;pos<buffer.len&&styleIndex<cssParams.styles;pos++)
			{
				if (buffer.b[pos]==123)
				{
					// A return of 0 (empty selector) does not consume an entry, so the next rule
					// fills the same slot.
					if ((count=ReadSelector(buffer, ref pos, ((CSSstyles)cssParams.CSS_style[styleIndex]).name))>0)
					{
						if (count>1)
						{
							// For a group, pos has been rewound to the group's start. The first
							// selector is read here, nextPos remembers where the second begins,
							// and pos then scans forward to the '{' so the declaration readers
							// start at the block.
							ReadNextSelector(buffer, ref pos, cssParams.buf_size, ((CSSstyles)cssParams.CSS_style[styleIndex]).name);
							ResolveSelectorTag(((CSSstyles)cssParams.CSS_style[styleIndex]).name, (CSSstyles)cssParams.CSS_style[styleIndex]);
							nextPos=pos;
							for (;buffer.b[pos]!=123&&pos<cssParams.buf_size;pos++)
							{
							}
						}
						ResolveSelectorTag(((CSSstyles)cssParams.CSS_style[styleIndex]).name, (CSSstyles)cssParams.CSS_style[styleIndex]);
						int start=pos;
						// P2YOd0SFbM gets a copy of the position. dtOOijva82 gets pos itself and
						// may advance it past the block.
						P2YOd0SFbM(buffer, ref start, cssParams.buf_size, (CSSstyles)cssParams.CSS_style[styleIndex], ref formatter);
						dtOOijva82(buffer, ref pos, cssParams.buf_size, (CSSstyles)cssParams.CSS_style[styleIndex], cssParams, fonts, colors, ref formatter);
						styleIndex++;
					}
					if (count>1)
					{
						// Each remaining selector in the group takes the next entry.
						// CopyCSS_styles is invoked on the entry just filled with the new entry as
						// argument, and the new entry then reads its own selector from nextPos.
						// The styleIndex check keeps this within the entries counted in the first
						// pass.
						for (;count>1;count--)
						{
							if (styleIndex<cssParams.styles)
							{
								((CSSstyles)cssParams.CSS_style[styleIndex-1]).CopyCSS_styles((CSSstyles)cssParams.CSS_style[styleIndex]);
								ReadNextSelector(buffer, ref nextPos, cssParams.buf_size, ((CSSstyles)cssParams.CSS_style[styleIndex]).name);
								ResolveSelectorTag(((CSSstyles)cssParams.CSS_style[styleIndex]).name, (CSSstyles)cssParams.CSS_style[styleIndex]);
								styleIndex++;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Copies the properties flagged in flags (one byte per property, 1 meaning set) from style
		/// into format. Several properties are also gated by instance switches. The flag indices
		/// used are 0-7, 9-15, 17, 19, 20 and 21. Always returns true.
		/// </summary>
		private bool ApplyStyle(TextFormat format, ByteClass flags, CSSstyles style, CSS_params cssParams, ByteClass text, int textLength, ByteClass output, eTagName tagName)
		{
			int fontIndex=0;
			// Absolute placement needs flags 9, 10 and 11 and no placement already open. x and y
			// are the style offsets scaled by IjmZwCa6Bg. The width is the page width for the
			// current orientation minus x. Example: with a factor of 20, left 5 and page width
			// 12000, x is 100, w is 11900 and h is 200.
			if (!cssParams.pos.open&&flags.b[9]==1&&flags.b[10]==1&&flags.b[11]==1)
			{
				cssParams.pos.x=style.left*IjmZwCa6Bg;
				cssParams.pos.y=style.top*IjmZwCa6Bg;
				if (d8OvBfe9tv==ePageOrientation.Portrait)
				{
					cssParams.pos.w=SWYvQPj1cw;
				}
				else
				{
					cssParams.pos.w=OTUvDEFuqp;
				}
				cssParams.pos.w=cssParams.pos.w-cssParams.pos.x;
				cssParams.pos.h=10*IjmZwCa6Bg;
				position pos=cssParams.pos;
				object[] parts=new object[7];
				parts[0]=o.an("ewBcAHAAYQByAGQAXABwAGwAYQBpAG4AXABwAG8AcwB4AA==");
				parts[1]=cssParams.pos.x;
				parts[2]=o.an("");
				parts[3]=cssParams.pos.w;
				parts[4]=o.an("XABhAGIAcwBoAA==");
				parts[5]=cssParams.pos.h;
				parts[6]=o.an("IAA=");
				pos.pos_open_str=string.Concat(parts);
				cssParams.pos.pos_close_str=o.an("XABwAGEAcgB9AA==");
				if (cssParams.pos.open)
				{
					output.Add(cssParams.pos.pos_open_str);
				}
			}
			if (flags.b[14]==1&&ubfv2yi55r&&style.page_break_before==1)
			{
				output.Add(o.an(""));
			}
			if (flags.b[15]==1&&ubfv2yi55r)
			{
				format.pageBreakAfter=true;
			}
			if (flags.b[0]==1&&GEWvdyrlrl)
			{
				fontIndex=style.font_family;
				// Only indices 0 up to oYdZmqaUya-1 are accepted. The stored family is offset by
				// 2, for example index 0 becomes 2.
				if (fontIndex>=0&&fontIndex<oYdZmqaUya)
				{
					format.fontFamily=fontIndex+2;
				}
			}
			if (flags.b[1]==1&&LjtvPUfrgq)
			{
				// The colour index is offset by 3, and the background colour below uses the same
				// offset.
				format.fontColor=style.color+3;
			}
			if (flags.b[2]==1)
			{
				if (style.font_weight==1)
				{
					format.bold=true;
				}
				if (style.font_weight==0)
				{
					format.bold=false;
				}
			}
			if (flags.b[3]==1&&j4CviN4alR)
			{
				// Integer halving: a font_size of 25 becomes 12.
				format.fontSize=style.font_size/2;
			}
			if (flags.b[4]==1&&BCAvabFJOP)
			{
				// text_align holds a lowercase character code: 108 'l' Left, 114 'r' Right, 99 'c'
				// Center, 106 'j' Justify. Any other value leaves the alignment unchanged.
				if (style.text_align==108)
				{
					format.align=eAlign.Left;
				}
				else
				{
					if (style.text_align==114)
					{
						format.align=eAlign.Right;
					}
					else
					{
						if (style.text_align==99)
						{
							format.align=eAlign.Center;
						}
						else
						{
							if (style.text_align==106)
							{
								format.align=eAlign.Justify;
							}
						}
					}
				}
			}
			if (flags.b[5]==1)
			{
				// 105 is the code of 'i'. No other value clears italic, so an inherited italic
				// stays on.
				if (style.font_style==105)
				{
					format.italic=true;
				}
			}
			if (flags.b[6]==1)
			{
				format.sa=style.margin_top;
			}
			if (flags.b[17]==1)
			{
				format.sb=style.margin_bottom;
			}
			if (flags.b[19]==1)
			{
				format.li=style.margin_left;
			}
			if (flags.b[20]==1)
			{
				format.ri=style.margin_right;
			}
			// Background colour is not applied to table, row or cell tags.
			if (flags.b[7]==1&&n9evn2VS5e&&tagName!=eTagName.td&&tagName!=eTagName.th&&tagName!=eTagName.tr&&tagName!=eTagName.table)
			{
				format.bgColor=style.background_color+3;
			}
			if (flags.b[12]==1)
			{
				// Codes 117 'u' and 110 'n' set and clear underline, and 115 's' sets strike.
				if (style.text_decoration==117)
				{
					format.underline=true;
				}
				if (style.text_decoration==110)
				{
					format.underline=false;
				}
				if (style.text_decoration==115)
				{
					format.strike=true;
				}
				// The counter is incremented and forced up to 1 if it is still not positive. For
				// example, -3 becomes -2, then 1.
				cssParams.underline++;
				if (cssParams.underline<=0)
				{
					cssParams.underline=1;
				}
			}
			if (flags.b[13]==1)
			{
				// Codes 98 'b' and 114 'r' turn on sub and super. The counter below follows the
				// same rule as the underline counter.
				if (style.vertical_align==98)
				{
					format.sub=true;
				}
				if (style.vertical_align==114)
				{
					format.super=true;
				}
				cssParams.vertical_align++;
				if (cssParams.vertical_align<=0)
				{
					cssParams.vertical_align=1;
				}
			}
			if (flags.b[21]==1)
			{
				format.fi=style.text_indent;
			}
			return true;
		}
		/// <summary>
		/// With pushFormat, a new TextFormat is pushed, copied from the current top or filled from
		/// defTf when the stack is empty. Without it, the top of formatter.textFormats is modified
		/// in place, so the stack must not be empty. Styles are then applied in order: element
		/// rule, class rule, inline declarations. Returns whether a named rule matched.
		/// </summary>
		private bool ApplyTagFormat(HtmlFormatter formatter, bool pushFormat, eTagName tagName, ByteClass text, int textLength, ByteClass output, CSS_params cssParams, ArrayList fonts, ArrayList colors, Tag tag, TextFormat pureFormat)
		{
			TextFormat format=null;
			if (pushFormat)
			{
				format=new TextFormat();
				if (formatter.textFormats.Count>0)
				{
					format.Copy((TextFormat)formatter.textFormats[formatter.textFormats.Count-1]);
				}
				else
				{
					format.FillDefault(formatter.defTf);
				}
				formatter.textFormats.Add(format);
			}
			else
			{
				format=(TextFormat)formatter.textFormats[formatter.textFormats.Count-1];
			}
			format.tagName=tagName;
			pureFormat.tagName=tagName;
			// Every call records pureFormat alongside the stack, tagged with the same tag name.
			formatter.textFormatsPure.Add(pureFormat);
			int i=0;
			int j=0;
			ByteClass alignValue=new ByteClass(20);
			ByteClass inlineStyle=new ByteClass();
			int stylePos=0;
			inlineStyle.Clear();
			cssParams.style_name.Clear();
			cssParams.found=false;
			i=0;
			// When several attributes set the rule name, the last one wins. Inline style text from
			// matching attributes is concatenated into inlineStyle.
			for (;i<tag.Atts.Count;i++)
			{
				if (eJUvUTnJ3(((Att)tag.Atts[i]).Name,o.an("")))
				{
					inlineStyle.Add(((Att)tag.Atts[i]).Value.ByteToString());
				}
				if (eJUvUTnJ3(((Att)tag.Atts[i]).Name, o.an("YwBsAGEAcwBzAA==")))
				{
					cssParams.style_name.Clear();
					cssParams.style_name.Add(((Att)tag.Atts[i]).Value.ByteToString());
					if (cssParams.style_name.len>0)
					{
						cssParams.found=true;
					}
				}
				if (eJUvUTnJ3(((Att)tag.Atts[i]).Name, o.an("")))
				{
					cssParams.style_name.Clear();
					cssParams.style_name.Add(((Att)tag.Atts[i]).Value.ByteToString());
					if (cssParams.style_name.len>0)
					{
						cssParams.found=true;
					}
				}
				if (eJUvUTnJ3(((Att)tag.Atts[i]).Name, o.an("")))
				{
					alignValue.Clear();
					alignValue.Add(((Att)tag.Atts[i]).Value.ByteToString());
					// Alignment values are compared case-insensitively. An unrecognised value
					// leaves the inherited alignment.
					if (alignValue.byteCmpi(o.an(""))==0)
					{
						format.align=eAlign.Center;
					}
					else
					{
						if (alignValue.byteCmpi(o.an(""))==0)
						{
							format.align=eAlign.Center;
						}
						else
						{
							if (alignValue.byteCmpi(o.an("bABlAGYAdAA="))==0)
							{
								format.align=eAlign.Left;
							}
							else
							{
								if (alignValue.byteCmpi(o.an(""))==0)
								{
									format.align=eAlign.Right;
								}
								else
								{
									if (alignValue.byteCmpi(o.an("agB1AHMAdABpAGYAeQA="))==0)
									{
										format.align=eAlign.Justify;
									}
								}
							}
						}
					}
				}
			}
			i=0;
			for (;i<cssParams.styles;i++)
			{
				// Only the first element rule (empty name) whose tag equals tagName is applied.
				if (((CSSstyles)cssParams.CSS_style[i]).name.len==0&&((CSSstyles)cssParams.CSS_style[i]).cssTagName!=eTagName.undefined&&((CSSstyles)cssParams.CSS_style[i]).cssTagName==tagName)
				{
					ApplyStyle(format, ((CSSstyles)cssParams.CSS_style[i]).ablaze, (CSSstyles)cssParams.CSS_style[i], cssParams, text, textLength, output, tagName);
					break;
				}
			}
			if (cssParams.found)
			{
				int spaceIndex=0;
				// Only the first word of a multi-word value is used: "note big" has its space at
				// 4, so len becomes 4 and the name is "note". A space at index 0 leaves the name
				// unchanged.
				if ((spaceIndex=cssParams.style_name.IndexOfBegin(o.an("IAA="))) >0)
				{
					cssParams.style_name.len=spaceIndex;
				}
				cssParams.found=false;
				i=0;
				for (;i<cssParams.styles;i++)
				{
					if (((CSSstyles)cssParams.CSS_style[i]).name.byteCmp(cssParams.style_name)==0)
					{
						if (((CSSstyles)cssParams.CSS_style[i]).cssTagName==tagName||((CSSstyles)cssParams.CSS_style[i]).cssTagName==eTagName.undefined)
						{
							cssParams.found=true;
							break;
						}
					}
				}
				// i still holds the matching entry because the search loop broke out early. The
				// flags are copied into the shared cssParams.ablaze, over bvTZEab1Pp bytes, before
				// applying.
				if (cssParams.found)
				{
					j=0;
					for (;j<bvTZEab1Pp;j++)
					{
						cssParams.ablaze.b[j]=((CSSstyles)cssParams.CSS_style[i]).ablaze.b[j];
					}
					ApplyStyle(format, cssParams.ablaze, (CSSstyles)cssParams.CSS_style[i], cssParams, text, textLength, output, tagName);
				}
			}
			// The inline declarations go into a fresh entry, so they never change stylesheet
			// entries. They are applied last, so they override the earlier rules only when
			// dtOOijva82 reports success.
			CSSstyles inlineCss=new CSSstyles();
			hdL1weW9F(inlineCss);
			if (dtOOijva82(inlineStyle, ref stylePos, inlineStyle.len, inlineCss, cssParams, fonts, colors, ref formatter))
			{
				ApplyStyle(format, inlineCss.ablaze, inlineCss, cssParams, text, textLength, output, tagName);
			}
			return cssParams.found;
		}
		/// <summary>
		/// For each flag set in source, sets the same flag in target and copies the matching value.
		/// Only flags 0-7, 12 and 17 are merged, so margins 19 and 20, the indent at 21 and the
		/// placement flags are left as they are in target.
		/// </summary>
		private void MergeStyles(CSSstyles target, CSSstyles source)
		{
			if (source.ablaze.b[0]==1)
			{
				target.ablaze.b[0]=1;
				target.font_family=source.font_family;
			}
			if (source.ablaze.b[1]==1)
			{
				target.ablaze.b[1]=1;
				target.color=source.color;
			}
			if (source.ablaze.b[2]==1)
			{
				target.ablaze.b[2]=1;
				target.font_weight=source.font_weight;
			}
			if (source.ablaze.b[3]==1)
			{
				target.ablaze.b[3]=1;
				target.font_size=source.font_size;
			}
			if (source.ablaze.b[4]==1)
			{
				target.ablaze.b[4]=1;
				target.text_align=source.text_align;
			}
			if (source.ablaze.b[5]==1)
			{
				target.ablaze.b[5]=1;
				target.font_style=source.font_style;
			}
			if (source.ablaze.b[6]==1)
			{
				target.ablaze.b[6]=1;
				target.margin_top=source.margin_top;
			}
			if (source.ablaze.b[7]==1)
			{
				target.ablaze.b[7]=1;
				target.background_color=source.background_color;
			}
			if (source.ablaze.b[12]==1)
			{
				target.ablaze.b[12]=1;
				target.text_decoration=source.text_decoration;
			}
			if (source.ablaze.b[17]==1)
			{
				target.ablaze.b[17]=1;
				target.margin_bottom=source.margin_bottom;
			}
		}
	}
}
