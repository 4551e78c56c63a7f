using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PrivovanSoft.Document.Tables;


namespace PrivovanSoft.Document.MailMerging
{
	/// <summary>
	/// Represents the mail merge manager class.
	/// </summary>
	internal sealed partial class MailMerge
	{
		/// <summary>
		/// The merged document; the whole-document merge repeats its Sections collection, and every
		/// generated Run or SpecialCharacter is created against it.
		/// </summary>
		private DocumentCore doc;
		/// <summary>
		/// Holds the enum's default value until set; ExecuteInternal tests its flags to decide
		/// whether unmatched fields, empty paragraphs, empty table rows and empty ranges are
		/// removed.
		/// </summary>
		private MailMergeClearOptions clearOptions;
		/// <summary>
		/// Maps a logical field name to the name used for lookup; GetFieldData applies it to range
		/// names, and the value lookups apply it to ordinary field names, so an unmapped name is
		/// used as written.
		/// </summary>
		private FieldMappingDictionary mappings;
		/// <summary>
		/// Range markers are recognised by a case-sensitive StartsWith on prefix plus
		/// FieldSymbols.Delimiter, so both prefixes must differ or every end marker would be read
		/// as a start, because the start test runs first.
		/// </summary>
		private string rangeStartPrefix;
		private string rangeEndPrefix;
		/// <summary>
		/// Backing delegate for the FieldMerging event; the merge methods raise it only when it is
		/// not null.
		/// </summary>
		private EventHandler<FieldMergingEventArgs> fieldMerging;

		/// <summary>
		/// Occurs while a mail merge operation is in progress, after a merge field name is found and before it is replaced with its value.
		/// </summary>
		public event EventHandler<FieldMergingEventArgs> FieldMerging
		{
			add
			{
				this.fieldMerging += value;
			}
			remove
			{
				this.fieldMerging -= value;
			}
		}
		/// <summary>
		/// Splits instruction text into tokens: a double-quoted string (matched lazily, quotes
		/// kept), a run of digits, or a run of word characters, backslashes, slashes, dots and
		/// hyphens; spaces and other symbols separate tokens and are never returned.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("\".*?\"|\\d+|[\\w\\\\/\\.-]+", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Sets the default marker prefixes and an empty mapping table; the clear options stay at
		/// their default until the caller sets them.
		/// </summary>
		internal MailMerge(DocumentCore doc)
		{
			this.doc = doc;
			this.rangeStartPrefix = "MAILMERGE_RANGE_START";
			this.rangeEndPrefix = "MAILMERGE_RANGE_END";
			this.mappings = new FieldMappingDictionary();
			this.fieldMerging = null;
		}

		/// <summary>
		/// Gets the document that the MailMerge object manages.
		/// </summary>
		public DocumentCore Document
		{
			get
			{
				return this.doc;
			}
		}

		/// <summary>
		/// Gets or sets the options controlling how merge fields will be cleared during mail merge non reversible operation.
		/// </summary>
		public MailMergeClearOptions ClearOptions
		{
			get
			{
				return this.clearOptions;
			}
			set
			{
				this.clearOptions = value;
			}
		}

		/// <summary>
		/// Gets the field mapping collection that is used to map logical field names in the mail merge data source to merge field names in the document template.
		/// </summary>
		public FieldMappingDictionary FieldMappings
		{
			get
			{
				return this.mappings;
			}
		}

		/// <summary>
		/// Gets or sets the MailMerge range start prefix.
		/// </summary>
		/// <exception cref="System.ArgumentException">Thrown in setter if provided value is empty, contains colon symbol or the same as merge range end prefix.</exception>
		public string RangeStartPrefix
		{
			get
			{
				return this.rangeStartPrefix;
			}
			set
			{
				// Equality with the other prefix is tested without case so two prefixes that
				// differ only in letter case are refused as well.
				if (string.IsNullOrWhiteSpace(value) || value.Contains(':') ||
					string.Equals(value, this.RangeEndPrefix, StringComparison.OrdinalIgnoreCase))
				{
					throw new ArgumentException("Value cannot be empty, contain colon, or be equal to rangeEnd prefix");
				}
				this.rangeStartPrefix = value;
			}
		}

		/// <summary>
		/// Gets or sets the MailMerge range end prefix.
		/// </summary>
		/// <exception cref="System.ArgumentException">Thrown in setter if provided value is empty, contains colon symbol or the same as merge range start prefix.</exception>
		public string RangeEndPrefix
		{
			get
			{
				return this.rangeEndPrefix;
			}
			set
			{
				// Same checks as the start prefix setter, mirrored, so the two setters can never
				// leave the prefixes equal.
				if (string.IsNullOrWhiteSpace(value) || value.Contains(':') ||
					string.Equals(value, this.RangeStartPrefix, StringComparison.OrdinalIgnoreCase))
				{
					throw new ArgumentException("Value cannot be empty, contain colon, or be equal to rangeStart prefix");
				}
				this.rangeEndPrefix = value;
			}
		}

		// Extract field name and formatting from the Instruction.
		private FieldConstraintType GetFieldData(Field field, out string fieldName, out string formatText, out bool culture)
		{
			// Every out value is reset first, so a caller that gets None back never sees stale
			// data from an earlier field.
			fieldName = null;
			formatText = null;
			culture = false;
			string instruction = field.GetInstructionText();
			if (string.IsNullOrWhiteSpace(instruction))
			{
				return FieldConstraintType.None;
			}
			FieldConstraintType fieldType = FieldConstraintType.Text;
			int expected = 0;
			// The variable expected remembers which switch came last: 1 and 2 make the next plain
			// token the format text, 3 makes it a culture flag, and 0 means the token is a name or
			// a range marker.
			foreach (Match m in rgx.Matches(instruction))
			{
				// Quotes are removed before comparison, so a quoted format such as "0.00" is
				// stored as 0.00 and a quoted range marker is matched like an unquoted one.
				string token = m.Value.Trim('"').Trim();
				if (string.Equals(token, FieldSymbols.Switch_DateTime))
				{
					expected = 1;
					fieldType = FieldConstraintType.DateTime;
				}
				else if (string.Equals(token, FieldSymbols.Switch_Numeric))
				{
					expected = 2;
					fieldType = FieldConstraintType.Number;
				}
				else if (string.Equals(token, FieldSymbols.Switch_General))
				{
					expected = 3;
				}
				else
				{
					// For example, tokens Total, the numeric switch and "0.00" give fieldName
					// Total, type Number and formatText 0.00; a switch with no token after it
					// leaves formatText null.
					if (expected == 1 || expected == 2)
					{
						formatText = token;
					}
					else if (expected == 3)
					{
						// Uses |= so that once a general switch has named MergeFormat, later
						// general switches cannot clear the flag.
						culture |= string.Equals(token, FieldSymbols.MergeFormat, StringComparison.OrdinalIgnoreCase);
					}
					else if (token.StartsWith(this.rangeStartPrefix + FieldSymbols.Delimiter))
					{
						// Range markers return at once: the rest of the instruction is ignored,
						// and a marker with nothing after the delimiter counts as no field at all.
						token = token.Substring(this.rangeStartPrefix.Length + 1).Trim();
						if (string.IsNullOrWhiteSpace(token))
						{
							return FieldConstraintType.None;
						}
						if (!(field.Parent is Paragraph))
						{
							throw new InvalidOperationException("Merge range field must be placed inside a paragraph.");
						}
						// Range names go through the mappings here, so ExecuteInternal compares
						// and passes on the mapped name when it looks up child data sources.
						if (!this.mappings.TryGetValue(token, out fieldName))
						{
							fieldName = token;
						}
						return FieldConstraintType.RangeStart;
					}
					else if (token.StartsWith(this.rangeEndPrefix + FieldSymbols.Delimiter))
					{
						token = token.Substring(this.rangeEndPrefix.Length + 1).Trim();
						if (string.IsNullOrWhiteSpace(token))
						{
							return FieldConstraintType.None;
						}
						if (!(field.Parent is Paragraph))
						{
							throw new InvalidOperationException("Merge range field must be placed inside a paragraph.");
						}
						if (!this.mappings.TryGetValue(token, out fieldName))
						{
							fieldName = token;
						}
						return FieldConstraintType.RangeEnd;
					}
					else
					{
						// Every plain token overwrites the name, so the last plain token outside
						// switch arguments wins; tokens A then B yield B.
						fieldName = token;
					}
					// Resets after a switch argument is consumed so that a following plain token
					// is treated as a name again.
					expected = 0;
				}
			}
			// An instruction made only of switches yields no name and so None, which makes every
			// caller skip the field.
			if (!string.IsNullOrWhiteSpace(fieldName))
			{
				return fieldType;
			}
			return FieldConstraintType.None;
		}

		// Append text to a collection as a first class mail merge element,
		// add line or page breaks as special characters and remove any redundant control chars.
		private void AppendText(string text, CharacterFormat format, IList<Inline> items)
		{
			// Splits text into runs and special characters, each with its own clone of format so
			// later edits to one element do not affect another.
			char[] ch = text.ToCharArray();
			StringBuilder buffer = new StringBuilder();
			for (int i = 0; i < ch.Length; i++)
			{
				switch (ch[i])
				{
					default:
						// Control characters other than tab, line feed and form feed are dropped;
						// "A\r\nB" gives Run A, a line break, Run B, because the carriage return
						// is discarded and the line feed flushes the buffer.
						if (ch[i] < 32)
						{
							break;
						}
						buffer.Append(ch[i]);
						break;
					case '\t':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()) { CharacterFormat = format.Clone() });
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.Tab) { CharacterFormat = format.Clone() });
						break;
					case '\n':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()) { CharacterFormat = format.Clone() });
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.LineBreak) { CharacterFormat = format.Clone() });
						break;
					case '\f':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()) { CharacterFormat = format.Clone() });
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.PageBreak) { CharacterFormat = format.Clone() });
						break;
				}
			}
			// Flushes the text after the last special character; empty input adds nothing, which
			// callers read as no result.
			if (buffer.Length > 0)
			{
				items.Add(new Run(this.doc, buffer.ToString()) { CharacterFormat = format.Clone() });
			}
		}

		/// <summary>
		/// Builds the replacement inlines for one merge field. The name is mapped and looked up in
		/// the data source; a found value is formatted and split by AppendText, the FieldMerging
		/// handlers then see and may change the list, and the caller replaces the field only when
		/// the list ends up non-empty.
		/// </summary>
		private IList<Inline> GetMergeResultFromMergeField(IMailMergeDataSource dataSource,
			string dataSourceName,
			Field field,
			string fieldName,
			FieldConstraintType fieldType,
			string formatText,
			bool culture,
			int valueIndex)
		{
			List<Inline> replacements = new List<Inline>();
			string name;
			// Falls back to the field's own name when FieldMappings has no entry for it.
			if (!this.mappings.TryGetValue(fieldName, out name))
			{
				name = fieldName;
			}
			bool found = false;
			object value = null;
			if (dataSource.TryGetValue(name, out value))
			{
				found = true;
				// Image fields start as done, so neither text path runs and any content for them
				// must come from a FieldMerging handler.
				bool done = fieldType == FieldConstraintType.Image;
				// A format is applied only to Number or DateTime fields whose value implements
				// IFormattable; with the MergeFormat flag the field's language is used, otherwise
				// the invariant culture.
				if ((fieldType == FieldConstraintType.Number || fieldType == FieldConstraintType.DateTime) &&
					!string.IsNullOrWhiteSpace(formatText) && value is IFormattable)
				{
					// A format string the value rejects throws and is swallowed, leaving done
					// false so the plain conversion below is tried instead.
					try
					{
						if (culture)
						{
							CharacterFormat format = field.CharacterFormat;
							AppendText(((IFormattable)value).ToString(formatText, format.Language), format, replacements);
						}
						else
						{
							AppendText(((IFormattable)value).ToString(formatText, CultureInfo.InvariantCulture), replacements);
						}
						done = true;
					}
					catch
					{
					}
				}
				// Without the MergeFormat flag the value's ToString is used, and the runs get no
				// character format.
				if (!done && value is IConvertible)
				{
					try
					{
						if (culture)
						{
							CharacterFormat format = field.CharacterFormat;
							AppendText(((IConvertible)value).ToString(format.Language), format, replacements);
						}
						else
						{
							AppendText(value.ToString(), replacements);
						}
					}
					catch
					{
					}
				}
			}

			FieldMergingEventArgs e;
			if (this.fieldMerging != null)
			{
				// A missing value still raises the event, with found false and value null, so a
				// handler can supply text for it.
				e = new FieldMergingEventArgs(this.doc, field, fieldName, replacements, found, dataSourceName, valueIndex, value);
				this.fieldMerging(this.doc, e);
				// A cancelled event clears the list only for a value that was not found; a found
				// value is kept even when cancelled.
				if (e.Cancel && !found)
				{
					replacements.Clear();
				}
			}
			return replacements;
		}

		/// <summary>
		/// True only for the numeric type codes SByte through Decimal, so Boolean, Char, DateTime,
		/// String and null give false; CompareFields turns these values into doubles so numbers
		/// compare numerically.
		/// </summary>
		private bool IsRawValue(Object value)
		{
			if (value == null)
			{
				return false;
			}
			var tc = Type.GetTypeCode(value.GetType());
			// int, long, double, decimal
			if (tc >= TypeCode.SByte && tc <= TypeCode.Decimal)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Evaluates an IF field into the text of its chosen branch. Instruction inlines become a
		/// list of symbols (left operand, right operand, true text, false text) plus one comparison
		/// operator; the first symbol is compared with the second, and the result is the third
		/// symbol or the fourth.
		/// </summary>
		private string CompareFields(IMailMergeDataSource dataSource, Field field)
		{
			List<Object> symbols = new List<Object>();
			StringBuilder text = new StringBuilder();
			int i = 0, compareOperator = 0;
			InlineCollection inlines = field.InstructionInlines;
			for (i = 0; i < inlines.Count; i++)
			{
				// Each nested field adds exactly one symbol, an empty string when nothing better
				// is found, so operands after it keep their positions.
				if (inlines[i] is Field)
				{
					Field f = (Field)inlines[i];
					if (f.FieldType == FieldType.If)
					{
						// Nested IF fields are evaluated first and their text becomes one operand.
						symbols.Add(CompareFields(dataSource, f));
						continue;
					}
					else if (f.FieldType == FieldType.MergeField)
					{
						FieldConstraintType knownField;
						string formatText;
						string fieldName;
						bool culture;
						string name;
						
						// The kind from GetFieldData decides the conversion; its range markers and
						// switches are not interpreted any further here.
						knownField = GetFieldData(f, out fieldName, out formatText, out culture);						

						if (!this.mappings.TryGetValue(fieldName, out name))
						{
							name = fieldName;
						}

						object value;

						// A name missing from the data source reaches the empty-string symbol
						// added after the field branches.
						if (dataSource.TryGetValue(name, out value))
						{
							// Number and DateTime fields with a usable format add the formatted
							// string; without a format they break out of the switch to the
							// raw-number and string conversions below.
							if (knownField != FieldConstraintType.Text)
							{
								switch (knownField)
								{
									case FieldConstraintType.Number:
										if (!string.IsNullOrWhiteSpace(formatText))
										{
											if (value is IFormattable)
											{
												try
												{
													if (culture)
														symbols.Add(((IFormattable)value).ToString(formatText,
															f.CharacterFormat.Language));
													else
														symbols.Add(((IFormattable)value).ToString(formatText, CultureInfo.InvariantCulture));
													continue;
												}
												catch
												{
												}
											}
										}
										break;
									case FieldConstraintType.DateTime:
										if (!string.IsNullOrWhiteSpace(formatText))
										{
											if (value is IFormattable)
											{
												try
												{
													if (culture)
														symbols.Add(((IFormattable)value).ToString(formatText, f.CharacterFormat.Language));
													else
														symbols.Add(((IFormattable)value).ToString(formatText, CultureInfo.InvariantCulture));
													continue;
												}
												catch
												{
												}
											}
										}
										break;
									// Any other kind, such as Image, adds an empty string.
									default:
										symbols.Add(string.Empty);
										continue;
								}
							}
							// Numeric values become doubles, so 10 and 9 compare as numbers (10 >
							// 9), not as the strings "10" and "9".
							if (IsRawValue(value))
							{
								symbols.Add(Convert.ToDouble(value, CultureInfo.InvariantCulture));
								continue;
							}
							// A conversion that throws falls through to the empty-string symbol,
							// keeping the operand count.
							if (value is IConvertible)
							{
								try
								{
									if (culture)
										symbols.Add(((IConvertible)value).ToString(f.CharacterFormat.Language));
									else
										symbols.Add(((IConvertible)value).ToString());
									continue;
								}
								catch
								{
								}
							}
						}
					}
					else if (f.FieldType == FieldType.DocVariable)
					{
						string formatText;
						string varName;
						bool culture;
						string variable;

						GetFieldData(f, out varName, out formatText, out culture);
						variable = null;

						// A document variable that is not defined gives an empty operand rather
						// than null.
						this.Document.Settings.Variables.TryGetValue(varName, out variable);
						symbols.Add(variable == null ? string.Empty : variable);
						continue;
					}
					symbols.Add(string.Empty);
					continue;
				}
				// Consecutive runs are joined before tokenising, so a quoted string or a name
				// split across several runs still forms one token.
				int first = i;
				while (i < inlines.Count && inlines[i] is Run)
				{
					Run r = (Run)inlines[i++];
					text.Append(r.Chars.ToString());
				}
				if (i > first)
				{
					i--; //For the last Run element.
				}
				// Quoted tokens lose their quotes and stay strings; operator tokens set
				// compareOperator and add no symbol, and a later operator replaces an earlier one.
				foreach (Match m in rgx.Matches(text.ToString()))
				{
					if (m.Value.StartsWith("\"") && m.Value.EndsWith("\""))
					{
						symbols.Add(m.Value.Trim('"'));
					}
					else if (m.Value.Equals(FieldSymbols.Compare_Equal))
					{
						compareOperator = 1;
					}
					else if (m.Value.Equals(FieldSymbols.Compare_NotEqual))
					{
						compareOperator = 2;
					}
					else if (m.Value.Equals(FieldSymbols.Compare_Greater))
					{
						compareOperator = 3;
					}
					else if (m.Value.Equals(FieldSymbols.Compare_Less))
					{
						compareOperator = 4;
					}
					else if (m.Value.Equals(FieldSymbols.Compare_EqGreater))
					{
						compareOperator = 5;
					}
					else if (m.Value.Equals(FieldSymbols.Compare_EqLess))
					{
						compareOperator = 6;
					}
					else
					{
						double numberValue;
						// Unquoted numbers parse with the invariant culture, like the merged values;
						// anything else stays a string.
						if (Double.TryParse(m.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out numberValue))
						{
							symbols.Add(numberValue);
						}
						else 
						{
							symbols.Add(m.Value);
						}
					}
				}
				text.Clear();
			}

			// Without an operator, with fewer than three symbols, or with a left operand that
			// cannot be compared, the IF gives empty text.
			if (compareOperator == 0 ||
				symbols.Count < 3 ||
				!(symbols[0] is IComparable))
			{
				return string.Empty;
			}

			IComparable comp = symbols[0] as IComparable;
			object symbComp = symbols[1];
			// Branch texts are used only when they are strings; a numeric third or fourth symbol
			// gives empty text, and a missing fourth symbol makes the false branch empty.
			string s1 = (symbols[2] is string ? symbols[2].ToString() : string.Empty);
			string s2 = (((symbols.Count > 3) && symbols[3] is string) ? symbols[3].ToString() : string.Empty);
			string s = "";
			// Comparing values of different kinds, such as a double with a string, throws inside
			// CompareTo and is caught, leaving s empty; for symbols 10, 5, "Big", "Small" with the
			// greater operator the result is Big.
			try
			{
				switch (compareOperator)
				{
					case 1: //Equal
						s = (comp.CompareTo(symbComp) == 0) ? s1 : s2;
						break;
					case 2: //NotEqual
						s = (comp.CompareTo(symbComp) != 0) ? s1 : s2;
						break;
					case 3: //Greater
						s = (comp.CompareTo(symbComp) > 0) ? s1 : s2;
						break;
					case 4: //Less
						s = (comp.CompareTo(symbComp) < 0) ? s1 : s2;
						break;
					case 5: //EqualGreater
						s = (comp.CompareTo(symbComp) >= 0) ? s1 : s2;
						break;
					case 6: //EqualLess
						s = (comp.CompareTo(symbComp) <= 0) ? s1 : s2;
						break;
				}
			}
			catch { }

			return s;

		}

		/// <summary>
		/// Wraps the IF result in runs that carry the IF field's character format; empty text gives
		/// an empty list, which the caller treats as unmerged.
		/// </summary>
		private IList<Inline> GetMergeResultFromConditionalField(IMailMergeDataSource dataSource,
			string fieldName,
			Field field,
			int valueIndex)
		{
			List<Inline> replacements = new List<Inline>();
			string resultOfCompare = CompareFields(dataSource, field);
			AppendText(resultOfCompare, field.CharacterFormat, replacements);

			return replacements;
		}

		/// <summary>
		/// Builds the replacement for a document-variable field from the document's settings
		/// variables; the name is not passed through FieldMappings and the data source is not
		/// consulted.
		/// </summary>
		private IList<Inline> GetMergeResultFromUserDefinedVariableField(string dataSourceName,
			Field field,
			string fieldName,
			bool culture,
			int valueIndex)
		{
			List<Inline> replacements = new List<Inline>();
			string value;
			bool found = false;
			value = string.Empty;

			// With the MergeFormat flag the runs take the field's character format; otherwise they
			// carry no format.
			if (this.Document.Settings.Variables.TryGetValue(fieldName, out value))
			{
				try
				{
					found = true;
					if (culture)
					{
						AppendText(value, field.CharacterFormat, replacements);
					}
					else
					{
						AppendText(value, replacements);
					}
				}
				catch { }
			}
					
			FieldMergingEventArgs e;
			if (this.fieldMerging != null)
			{
				e = new FieldMergingEventArgs(this.doc, field, fieldName, replacements, found, dataSourceName, valueIndex, value);
				this.fieldMerging(this.doc, e);
				// As for merge fields, cancelling clears the list only for a variable that was not
				// found.
				if (e.Cancel && !found)
				{
					replacements.Clear();
				}
			}
			return replacements;
		}

		// Append chars from text to collection as a first class mail merge element,
		// add line or page breaks as special characters and remove any redundant control chars.
		private void AppendText(string text, ICollection<Inline> items)
		{
			// Same splitting as the overload above, but the elements get no character format;
			// control characters below 32 other than tab, line feed and form feed are dropped.
			char[] ch = text.ToCharArray();
			StringBuilder buffer = new StringBuilder();
			for (int i = 0; i < ch.Length; i++)
			{
				switch (ch[i])
				{
					default:
						if (ch[i] < 32)
						{
							break;
						}
						buffer.Append(ch[i]);
						break;
					case '\t':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()));
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.Tab));
						break;
					case '\n':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()));
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.LineBreak));
						break;
					case '\f':
						if (buffer.Length > 0)
						{
							items.Add(new Run(this.doc, buffer.ToString()));
							buffer.Clear();
						}
						items.Add(new SpecialCharacter(this.doc, SpecialCharacterType.PageBreak));
						break;
				}
			}
			if (buffer.Length > 0)
			{
				items.Add(new Run(this.doc, buffer.ToString()));
			}
		}

		/// <summary>
		/// Walks one element collection in order and merges it in place, recursing into content and
		/// into field instructions. rangeName and childDataSource describe a range that is open at
		/// any depth; rangeStart and rangeEnd are positions in this collection only. Inside an open
		/// range only the matching end marker is acted on, and everything else is left for the
		/// per-record copies.
		/// </summary>
		private MergeResult ExecuteInternal(IList elements, IMailMergeDataSource dataSource, ref string dataSourceName,
			ref IMailMergeDataSource childDataSource, ref string rangeName, ref int recordIndex, ref int sequenceIndex)
		{
			MergeResult result = MergeResult.None;
			int rangeStart = -1;
			int rangeEnd = -1;
			int index = 0;
			// A NEXT field that runs out of records sets Stop, which ends this loop and every
			// caller's loop on the way up.
			while (index < elements.Count && (result & MergeResult.Stop) != MergeResult.Stop)
			{
				Element element = (Element)elements[index];
				if (element is Field)
				{
					Field field = (Field)element;
					switch (field.FieldType)
					{
						case FieldType.DocVariable:
						case FieldType.MergeField:
						{
							string fieldName;
							string formatText;
							bool culture;
							// DocVariable fields are parsed the same way, so one of them whose
							// name carries a range prefix is also treated as a marker.
							FieldConstraintType fieldType = GetFieldData(field, out fieldName, out formatText, out culture);
							if (fieldType == FieldConstraintType.None)
							{
								index++;
								continue;
							}
							// No range is open, so ordinary fields merge against the current
							// record and an end marker here has no start.
							if (rangeName == null)
							{
								if (fieldType == FieldConstraintType.RangeEnd)
								{
									throw new InvalidOperationException(string.Format(
										"Merge failed. Range end '{0}' has no matching range start.", fieldName));
								}
								if (fieldType == FieldConstraintType.RangeStart)
								{
									// The marker is removed only when the data source has a child
									// of that name; otherwise it stays and the range is later
									// closed without repeating anything.
									rangeName = fieldName;
									childDataSource = dataSource.GetChildDataSource(rangeName);
									if (childDataSource != null)
									{
										// After removal, index points at the first element inside
										// the range, which becomes rangeStart.
										elements.RemoveAt(index);
										rangeStart = index;
									}
									else
									{
										index++;
									}
									result |= MergeResult.RangeStartFound;
									continue;
								}
								// FieldFound without FieldMerged is what lets an enclosing
								// paragraph or table row be removed as empty.
								result |= MergeResult.FieldFound;
								IList<Inline> replacements;
								if (field.FieldType == FieldType.MergeField)
								{
									replacements = GetMergeResultFromMergeField(dataSource, dataSourceName, field, fieldName, fieldType, formatText, culture, recordIndex);
								}
								else
								{
									replacements = GetMergeResultFromUserDefinedVariableField(dataSourceName, field, fieldName, culture, recordIndex);
								}
								// The field is replaced by its inlines, and index moves past them
								// so the inserted runs are not scanned again.
								if (replacements.Count > 0)
								{
									elements.RemoveAt(index);
									foreach (Inline inline in replacements)
									{
										elements.Insert(index++, inline);
									}
									result |= MergeResult.FieldMerged;
									continue;
								}
								// An unmatched field stays in place unless RemoveUnusedFields is
								// set.
								if ((ClearOptions & MailMergeClearOptions.RemoveUnusedFields) == MailMergeClearOptions.RemoveUnusedFields)
								{
									elements.RemoveAt(index);
									continue;
								}
								index++;
								continue;
							}
							// Inside an open range, other fields and markers of other ranges are
							// skipped; names match without regard to case.
							if ((fieldType != FieldConstraintType.RangeEnd && fieldType != FieldConstraintType.RangeStart) ||
								!string.Equals(rangeName, fieldName, StringComparison.OrdinalIgnoreCase))
							{
								index++;
								continue;
							}
							if (fieldType == FieldConstraintType.RangeStart)
							{
								throw new InvalidOperationException(string.Format(
									"Merge failed. Range '{0}' is started again before it is closed.", rangeName));
							}
							// After the end marker is removed, index - 1 is the last element
							// inside the range.
							if (childDataSource != null)
							{
								elements.RemoveAt(index);
								rangeEnd = index - 1;
							}
							else
							{
								index++;
							}
							result |= MergeResult.RangeEndFound;
							// Leaves the switch instead of continuing, so the start/end check at
							// the bottom of the loop runs.
							break;
						}
						case FieldType.If:
						{
							// IF fields inside an open range are evaluated later in each copy of
							// the range.
							if (rangeName != null)
							{
								index++;
								continue;
							}
							result |= MergeResult.FieldFound;
							IList<Inline> replacements = GetMergeResultFromConditionalField(dataSource, dataSourceName, field, recordIndex);
							if (replacements.Count > 0)
							{
								elements.RemoveAt(index);
								foreach (Inline inline in replacements)
								{
									elements.Insert(index++, inline);
								}
								result |= MergeResult.FieldMerged;
								continue;
							}
							if ((ClearOptions & MailMergeClearOptions.RemoveUnusedFields) == MailMergeClearOptions.RemoveUnusedFields)
							{
								elements.RemoveAt(index);
								continue;
							}
							index++;
							continue;
						}
						case FieldType.MergeRec:
							if (rangeName != null)
							{
								index++;
								continue;
							}
							elements.RemoveAt(index);
							// MERGEREC shows the current record number with the field's
							// formatting; the first record is 1.
							elements.Insert(index, new Run(this.doc, recordIndex.ToString()) { CharacterFormat = field.CharacterFormat.Clone() });
							continue;
						case FieldType.MergeSeq:
							if (rangeName != null)
							{
								index++;
								continue;
							}
							elements.RemoveAt(index);
							elements.Insert(index, new Run(this.doc, sequenceIndex.ToString()) { CharacterFormat = field.CharacterFormat.Clone() });
							continue;
						case FieldType.Next:
							if (rangeName != null)
							{
								index++;
								continue;
							}
							// NEXT is removed and advances the data source within the same copy,
							// so later fields in it read the next record.
							elements.RemoveAt(index);
							if (!dataSource.MoveNext())
							{
								result |= MergeResult.Stop;
							}
							continue;
						default:
							// Other field kinds are kept, but merge fields in their instructions
							// are merged and their flags are added to the result.
							result |= ExecuteInternal(field.InstructionInlines, dataSource, ref dataSourceName, ref childDataSource, ref rangeName, ref recordIndex, ref sequenceIndex);
							index++;
							continue;
					}
				}
				else if (!(element is Inline) && element is IContentElement)
				{
					if (element is Section)
					{
						Section section = (Section)element;
						string headerRangeName = null;
						IMailMergeDataSource headerChildDataSource = null;
						// Headers and footers are merged with their own range state, so a range
						// must open and close inside one header or footer; a range still open
						// afterwards fails the merge.
						foreach (HeaderFooter headerFooter in section.HeadersFooters)
						{
							result |= ExecuteInternal(headerFooter.Blocks, dataSource, ref dataSourceName, ref headerChildDataSource, ref headerRangeName, ref recordIndex, ref sequenceIndex);
							if (headerRangeName != null)
							{
								throw new InvalidOperationException(string.Format(
									"Merge failed. Data source '{0}' specified for mail merge cannot be opened.",
									headerRangeName));
							}
							if ((result & MergeResult.Stop) == MergeResult.Stop)
							{
								return result;
							}
						}
					}
					// Only the first content collection of a block-level element is walked.
					ElementCollection content = ((IContentElement)element).Content.First();
					MergeResult childResult = ExecuteInternal(content, dataSource, ref dataSourceName, ref childDataSource, ref rangeName, ref recordIndex, ref sequenceIndex);
					result |= childResult;
					// No range is open after the child, either because none was met or because the
					// child opened and closed one itself and cleared the range flags.
					if (rangeName == null)
					{
						// For example, a paragraph holding one field whose value is missing
						// reports FieldFound alone, so it is removed when RemoveEmptyParagraphs is
						// set; a table row is removed with RemoveEmptyTableRows.
						if ((childResult & MergeResult.FieldFound) == MergeResult.FieldFound &&
							(childResult & MergeResult.FieldMerged) != MergeResult.FieldMerged)
						{
							if (element.ElementType == ElementType.Paragraph &&
								(ClearOptions & MailMergeClearOptions.RemoveEmptyParagraphs) == MailMergeClearOptions.RemoveEmptyParagraphs)
							{
								elements.RemoveAt(index);
								continue;
							}
							if (element.ElementType == ElementType.TableRow &&
								(ClearOptions & MailMergeClearOptions.RemoveEmptyTableRows) == MailMergeClearOptions.RemoveEmptyTableRows)
							{
								elements.RemoveAt(index);
								continue;
							}
						}
						index++;
						continue;
					}
					// A range is open, so this whole element is the first or last element of the
					// range at this level, or sits between them.
					int step = 1;
					if (childDataSource != null)
					{
						// A paragraph left empty by removing its start marker is dropped and index
						// is not advanced, so rangeStart points at the next element.
						if ((childResult & MergeResult.RangeStartFound) == MergeResult.RangeStartFound)
						{
							rangeStart = index;
							if (element is Paragraph && content.Count == 0)
							{
								elements.RemoveAt(index);
								step = 0;
							}
						}
						// When an empty end paragraph is removed, rangeEnd moves back to the
						// element before it.
						if ((childResult & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
						{
							rangeEnd = index;
							if (element is Paragraph && content.Count == 0)
							{
								elements.RemoveAt(index);
								rangeEnd--;
								step = 0;
							}
						}
					}
					index += step;
				}
				else
				{
					index++;
					continue;
				}

				// Both markers have been seen at this level; for example, start in paragraph 2 and
				// end in paragraph 5 of a body give rangeStart 2 and rangeEnd 5, and four
				// paragraphs are repeated.
				if ((result & MergeResult.RangeStartFound) == MergeResult.RangeStartFound &&
					(result & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
				{
					if (childDataSource != null && rangeEnd >= rangeStart)
					{
						// A range that starts in the first cell of a row and ends in its last cell
						// is not repeated here: the loop exits with the range still open and both
						// flags set, so the enclosing collection sees the whole row as both start
						// and end and repeats the row.
						TableCell firstCell = elements[rangeStart] as TableCell;
						TableCell lastCell = elements[rangeEnd] as TableCell;
						if (firstCell != null && lastCell != null &&
							firstCell.Parent.Cells.IndexOf(firstCell) == 0 &&
							lastCell.Parent.Cells.IndexOf(lastCell) == lastCell.Parent.Cells.Count - 1)
						{
							break;
						}
						// The repeat overload removes the range, inserts one merged copy per
						// record and leaves index just past the last copy.
						index = rangeStart;
						result |= ExecuteInternal(elements, childDataSource, rangeName, ref index, rangeEnd - rangeStart + 1);
					}
					rangeName = null;
					childDataSource = null;
					// Range flags are cleared so an enclosing collection does not treat this
					// closed range as one of its own.
					result &= MergeResult.FieldFound | MergeResult.FieldMerged;
				}
				else if ((result & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
				{
					// An end without a start at this level returns early, so the enclosing
					// collection that saw the start can set its rangeEnd.
					break;
				}
			}
			return result;
		}

		// Repeat the given number of elements once for each record of the data source.
		private MergeResult ExecuteInternal(IList elements, IMailMergeDataSource dataSource, string dataSourceName, ref int index, int count)
		{
			// MoveNext is called before anything else, so the first record is already current when
			// the do loop runs.
			MergeResult result = MergeResult.None;
			if (dataSource == null || !dataSource.MoveNext())
			{
				// With no records, the range is removed under RemoveEmptyRanges; otherwise it
				// stays and index skips past it unmerged.
				if ((ClearOptions & MailMergeClearOptions.RemoveEmptyRanges) == MailMergeClearOptions.RemoveEmptyRanges)
				{
					while (count-- > 0)
					{
						elements.RemoveAt(index);
					}
				}
				else
				{
					index = index + count;
				}
				return result;
			}
			// The original elements are removed and kept as a template; each record gets its own
			// deep clone, so merging one copy never changes the template.
			List<Element> template = new List<Element>(count);
			for (; count > 0; count--)
			{
				template.Add((Element)elements[index]);
				elements.RemoveAt(index);
			}
			string rangeName = null;
			IMailMergeDataSource childDataSource = null;
			// Counters restart at 1 for each repeated range; recordIndex counts every record,
			// while sequenceIndex counts only copies that merged at least one field.
			int recordIndex = 1;
			int sequenceIndex = 1;
			do
			{
				List<Element> copy = new List<Element>(template.Count);
				foreach (Element element in template)
				{
					copy.Add(element.Clone(true));
				}
				// Each copy is merged with a fresh range state, so nested ranges inside it take
				// their child data from the current record.
				MergeResult copyResult = ExecuteInternal(copy, dataSource, ref dataSourceName, ref childDataSource, ref rangeName, ref recordIndex, ref sequenceIndex);
				// A range opened in a copy must close in that copy.
				if (rangeName != null)
				{
					throw new InvalidOperationException(string.Format(
						"Merge failed. Range '{0}' is not closed.", rangeName));
				}
				result |= copyResult;
				recordIndex++;
				if ((copyResult & MergeResult.FieldFound) == MergeResult.FieldFound &&
					(copyResult & MergeResult.FieldMerged) == MergeResult.FieldMerged)
				{
					sequenceIndex++;
				}
				else if ((ClearOptions & MailMergeClearOptions.RemoveEmptyRanges) == MailMergeClearOptions.RemoveEmptyRanges)
				{
					// Under RemoveEmptyRanges a copy with no merged field is dropped; with three
					// records where only the second is empty, copies 1 and 3 remain and the third
					// copy's MERGESEQ shows 2.
					continue;
				}
				// Copies are inserted in record order at index, which ends just past the last
				// inserted element.
				foreach (Element element in copy)
				{
					elements.Insert(index++, element);
				}
			} while ((result & MergeResult.Stop) != MergeResult.Stop && dataSource.MoveNext());
			// Stop and range flags are not passed up, so a NEXT that runs out of records ends only
			// this range.
			return result & (MergeResult.FieldFound | MergeResult.FieldMerged);
		}

		// Find the range with the data source name and merge it.
		private MergeResult ExecuteInternal(IList elements, IMailMergeDataSource dataSource, ref string dataSourceName, ref string rangeName, ref bool opened)
		{
			// Looks for the first range whose name equals dataSourceName, ignoring case, and
			// repeats it once per record of dataSource. Other ranges are tracked only to find
			// where they end, and fields outside the chosen range are not merged.
			MergeResult result = MergeResult.None;
			int rangeStart = -1;
			int rangeEnd = -1;
			int index = 0;
			while (index < elements.Count)
			{
				Element element = (Element)elements[index];
				if (element is Field && ((Field)element).FieldType == FieldType.MergeField)
				{
					Field field = (Field)element;
					string fieldName;
					string formatText;
					bool culture;
					FieldConstraintType fieldType = GetFieldData(field, out fieldName, out formatText, out culture);
					// Only range markers in merge fields matter here; other fields and their
					// instructions are not visited.
					if (fieldType != FieldConstraintType.RangeStart && fieldType != FieldConstraintType.RangeEnd)
					{
						index++;
						continue;
					}
					if (rangeName == null)
					{
						if (fieldType == FieldConstraintType.RangeEnd)
						{
							throw new InvalidOperationException(string.Format(
								"Merge failed. Range end '{0}' has no matching range start.", fieldName));
						}
						// Any range start opens tracking, but opened is set only when its name
						// matches the data source name.
						rangeName = fieldName;
						if (string.Equals(dataSourceName, rangeName, StringComparison.OrdinalIgnoreCase))
						{
							elements.RemoveAt(index);
							rangeStart = index;
							opened = true;
						}
						else
						{
							index++;
						}
						result |= MergeResult.RangeStartFound;
						continue;
					}
					// Markers of ranges other than the open one are skipped until its own end
					// marker appears.
					if (!string.Equals(rangeName, fieldName, StringComparison.OrdinalIgnoreCase))
					{
						index++;
						continue;
					}
					if (fieldType == FieldConstraintType.RangeStart)
					{
						throw new InvalidOperationException(string.Format(
							"Merge failed. Range '{0}' is started again before it is closed.", rangeName));
					}
					// A range that was not opened keeps its markers.
					if (opened)
					{
						elements.RemoveAt(index);
						rangeEnd = index - 1;
					}
					else
					{
						index++;
					}
					result |= MergeResult.RangeEndFound;
				}
				else if (!(element is Inline) && element is IContentElement)
				{
					if (element is Section)
					{
						Section section = (Section)element;
						string headerRangeName = null;
						bool headerOpened = false;
						foreach (HeaderFooter headerFooter in section.HeadersFooters)
						{
							// Header and footer ranges use their own tracking, and a range left
							// open in one fails the merge.
							result |= ExecuteInternal(headerFooter.Blocks, dataSource, ref dataSourceName, ref headerRangeName, ref headerOpened);
							if (headerRangeName != null)
							{
								throw new InvalidOperationException(string.Format(
									"Merge failed. Data source '{0}' specified for mail merge cannot be opened.",
									headerRangeName));
							}
							if ((result & MergeResult.Stop) == MergeResult.Stop)
							{
								return result;
							}
						}
					}
					ElementCollection content = ((IContentElement)element).Content.First();
					MergeResult childResult = ExecuteInternal(content, dataSource, ref dataSourceName, ref rangeName, ref opened);
					// Stop means the matching range has been merged; it is returned at once so
					// every level stops scanning.
					if ((childResult & MergeResult.Stop) == MergeResult.Stop)
					{
						return childResult;
					}
					result |= childResult;
					// Placement of the range bounds below follows the main overload, applied only
					// when the range was opened.
					if (rangeName == null)
					{
						index++;
						continue;
					}
					int step = 1;
					if (opened)
					{
						if ((childResult & MergeResult.RangeStartFound) == MergeResult.RangeStartFound)
						{
							rangeStart = index;
							if (element is Paragraph && content.Count == 0)
							{
								elements.RemoveAt(index);
								step = 0;
							}
						}
						if ((childResult & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
						{
							rangeEnd = index;
							if (element is Paragraph && content.Count == 0)
							{
								elements.RemoveAt(index);
								rangeEnd--;
								step = 0;
							}
						}
					}
					index += step;
				}
				else
				{
					index++;
					continue;
				}

				if ((result & MergeResult.RangeStartFound) == MergeResult.RangeStartFound &&
					(result & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
				{
					// A range that was not opened is closed and the flags reset so the search
					// continues after it.
					if (opened)
					{
						if (rangeEnd >= rangeStart)
						{
							TableCell firstCell = elements[rangeStart] as TableCell;
							TableCell lastCell = elements[rangeEnd] as TableCell;
							if (firstCell != null && lastCell != null &&
								firstCell.Parent.Cells.IndexOf(firstCell) == 0 &&
								lastCell.Parent.Cells.IndexOf(lastCell) == lastCell.Parent.Cells.Count - 1)
							{
								break;
							}
							// The range is repeated with the whole data source as its records; a
							// range covering a full table row returns here without being repeated,
							// so an enclosing level can repeat the row.
							ExecuteInternal(elements, dataSource, rangeName, ref rangeStart, rangeEnd - rangeStart + 1);
						}
						rangeName = null;
						// Returns Stop, so only the first matching range is merged.
						return MergeResult.Stop;
					}
					rangeName = null;
					result = MergeResult.None;
				}
				else if ((result & MergeResult.RangeEndFound) == MergeResult.RangeEndFound)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Performs the mail merge operation.
		/// </summary>
		/// <param name="dataSource">The data source from which field values will be taken.</param>
		public void Execute(object dataSource)
		{
			// The name comes from the data source type, such as a table name or data set name; an
			// empty name merges the whole document.
			Execute(dataSource, GetDataSourceName(dataSource));
		}

		/// <summary>
		/// Performs the mail merge operation using the specific data source name.
		/// </summary>
		/// <param name="dataSource">The data source from which field values will be taken.</param>
		/// <param name="name">The name of the parent data source object.</param>
		public void Execute(object dataSource, string name)
		{
			if (dataSource == null)
			{
				throw new ArgumentNullException("dataSource");
			}
			// Wraps the caller's object in an IMailMergeDataSource; every later step reads values
			// through this wrapper.
			IMailMergeDataSource ds = MailMergeAdapter.Create(dataSource);
			if (string.IsNullOrWhiteSpace(name))
			{
				// Without a name every section is treated as the range, so the whole document is
				// repeated once per record.
				int index = 0;
				ExecuteInternal(this.doc.Sections, ds, name, ref index, this.doc.Sections.Count);
			}
			else
			{
				string data_name_notOpened = null;
				bool data_isItemAddedTemp = false;

				// With a name only the range of that name is merged, and the markers of other
				// ranges remain in the document.
				ExecuteInternal(this.doc.Sections, ds, ref name, ref data_name_notOpened,
					ref data_isItemAddedTemp);

				// A range start whose end was never found leaves its name here, and the merge
				// fails.
				if (data_name_notOpened != null)
				{
					throw new InvalidOperationException(string.Format(
						"Merge failed. Data source '{0}' specified for mail merge cannot be opened.",
						data_name_notOpened));
				}
			}
			// Only when both clear options are set, the remaining merge fields, range markers
			// included, are removed after the merge.
			if ((ClearOptions & (MailMergeClearOptions.RemoveUnusedFields | MailMergeClearOptions.RemoveEmptyRanges)) ==
			        (MailMergeClearOptions.RemoveUnusedFields | MailMergeClearOptions.RemoveEmptyRanges))
			{
				ClearTemplate(withRanges: true, onlyUnmapped: true);
			}
		}

		/// <summary>
		/// Removes merge fields from the document without changing merge results.
		/// </summary>
		/// <param name="withRanges">Currently not used.</param>
		/// <param name="onlyUnmapped">Currently not used.</param>
		/// <returns>Number of removed fields.</returns>
		public int ClearTemplate(bool withRanges = true, bool onlyUnmapped = true)
		{
			int i = 0;

			// Reverse buffers the whole sequence before yielding, so removing fields from their
			// parent collections cannot disturb the enumeration; fields are removed from last to
			// first.
			foreach (Field f in this.doc.GetChildElements(true, ElementType.Field).Reverse())
			{
				if (f.FieldType == FieldType.MergeField)
				{
					f.ParentCollection.Remove(f);
					i++;
				}
			}
			return i;
		}		

		/// <summary>
		/// Resolves mail merge field names target.
		/// </summary>
		/// <returns>All merge field names that are used in the document.</returns>
		/// <remarks>
		/// Use this method to get a list of merge field names used in the document.
		/// </remarks>
		public IEnumerable<string> GetMergeFieldNames()
		{
			List<Field> fieldList = new List<Field>();
			// Collects merge fields at any depth, including inside the instructions of other
			// fields, without the other field kinds.
			CollectMergeFields(fieldList, this.doc.Sections, false);

			FieldConstraintType fieldType;
			List<string> fieldNames = new List<string>();
			string fieldName;
			foreach (Field field in fieldList)
			{
				bool culture;
				string textFormat;
				fieldType = GetFieldData(field, out fieldName, out textFormat, out culture);
				switch (fieldType)
				{
					case FieldConstraintType.RangeStart:
						// Range markers are reported with their prefix and delimiter and the
						// mapped range name; a name appears once for each field that uses it, so
						// duplicates are kept.
						fieldNames.Add(this.rangeStartPrefix + FieldSymbols.Delimiter + fieldName);
						break;
					case FieldConstraintType.RangeEnd:
						fieldNames.Add(this.rangeEndPrefix + FieldSymbols.Delimiter + fieldName);
						break;
					case FieldConstraintType.None:
						break;
					default:
						fieldNames.Add(fieldName);
						break;
				}
			}
			return fieldNames;
		}

		/// <summary>
		/// Removes merge fields from the document.
		/// </summary>
		public void RemoveMergeFields()
		{
			// Removes merge fields and range markers but keeps MERGEREC, MERGESEQ, NEXT and IF
			// fields.
			RemoveMergeFields(false);
		}

		/// <summary>
		/// Removes merge fields from the document.
		/// </summary>
		/// <param name="removeRangeFields">If this parameter is <c>true</c>,
		/// remove ranges as well.  Otherwise, only remove merge fields but not ranges.</param>
		public void RemoveMergeFields(bool removeRangeFields)
		{
			List<Field> fieldsToRemove = new List<Field>();
			// Fields are collected first and removed afterwards, so no collection is changed while
			// it is being walked.
			CollectMergeFields(fieldsToRemove, this.doc.Sections, removeRangeFields);
			foreach (Field field in fieldsToRemove)
			{
				((IList)field.ParentCollection).Remove(field);
			}
		}

		/// <summary>
		/// Called by internal implementation. Finds and lists all merge fields within the document.
		/// </summary>
		/// <param name="fieldList">List to fill with found fields.</param>
		/// <param name="elements">Collection of elements to iterate on.</param>
		/// <param name="includeRangeFields">Whether to include range fields in the returned result.</param>
		private void CollectMergeFields(IList<Field> fieldList, System.Collections.IList elements, bool includeRangeFields)
		{
			for (int i = 0; i < elements.Count; i++)
			{
				Element e = (Element)elements[i];
				if (e is Field)
				{
					Field field = (Field)e;
					// Merge fields, range markers among them, are always collected, and their
					// instructions are not searched.
					if (field.FieldType == FieldType.MergeField)
					{
						fieldList.Add(field);
					}
					else
					{
						// Other field kinds are added only on request, and their instructions are
						// always searched, so a merge field inside an IF is found either way.
						if (includeRangeFields)
						{
							if (field.FieldType == FieldType.MergeRec ||
								field.FieldType == FieldType.MergeSeq ||
								field.FieldType == FieldType.Next ||
								field.FieldType == FieldType.If)
							{
								fieldList.Add(field);
							}
						}
						//если не mergefield , пройтись по InstructionInlines. INSTRUCTIONINLINES
						CollectMergeFields(fieldList, field.InstructionInlines, includeRangeFields);
					}
				}
				else if (e is IContentElement)
				{
					// Unlike ExecuteInternal, every content collection of an element is searched,
					// not only the first.
					foreach (var content in ((IContentElement)e).Content)
					{
						CollectMergeFields(fieldList, content, includeRangeFields);
					}
				}
			}
		}

		/// <summary>
		/// Extracts a data source name from known types. Used internally.
		/// </summary>
		/// <param name="dataSource">A data source.</param>
		/// <returns>A data source name if it is extracted, or an empty string.</returns>
		private String GetDataSourceName(Object dataSource)
		{
			if (dataSource is IMailMergeDataSource)
			{
				return ((IMailMergeDataSource)dataSource).Name;
			}
			if (dataSource is IDataReader)
			{
				// The schema table's name is used; a reader without a schema table gives an empty
				// name, which merges the whole document.
				DataTable dt = ((IDataReader)dataSource).GetSchemaTable();
				if (dt != null)
				{
					return dt.TableName;
				}
				return string.Empty;
			}
			if (dataSource is DataSet)
			{
				return ((DataSet)dataSource).DataSetName;
			}
			if (dataSource is DataTable)
			{
				return ((DataTable)dataSource).TableName;
			}
			if (dataSource is ITypedList)
			{
				return ((ITypedList)dataSource).GetListName(null);
			}
			// If unknown dataSource provided just do nothing.
			return string.Empty;
		}

		private sealed partial class MailMergeDataSource : IMailMergeDataSource
		{
			private IEnumerator enumerator;
			private Dictionary<string, DataColumn> columns;
			private Dictionary<string, DataRelation> relations;
			/// <summary>
			/// Rows are enumerated through the view, so its filter and sort order decide which
			/// records are merged and in what order; columns and relations come from the underlying
			/// table and are looked up without case.
			/// </summary>
			public MailMergeDataSource(DataView dataView)
			{
				this.enumerator = dataView.GetEnumerator();
				DataTable table = dataView.Table;
				this.columns = new Dictionary<string, DataColumn>(StringComparer.InvariantCultureIgnoreCase);
				foreach (DataColumn c in table.Columns)
				{
					this.columns.Add(c.ColumnName, c);
				}
				this.relations = new Dictionary<string, DataRelation>(StringComparer.InvariantCultureIgnoreCase);
				// Each child relation can be found by its relation name and also by its child
				// table name; when a child table name is already a key, the earlier entry is kept.
				foreach (DataRelation relation in table.ChildRelations)
				{
					this.relations.Add(relation.RelationName, relation);
					if (!this.relations.ContainsKey(relation.ChildTable.TableName))
					{
						this.relations.Add(relation.ChildTable.TableName, relation);
					}
				}

			}
		}
		private sealed partial class MailMergeAdapter : IMailMergeDataSource
		{
			private object data;
			private bool hasData;
			public MailMergeAdapter(object dataRow)
			{
				this.hasData = false;
				this.data = dataRow;
			}
		}

		private sealed partial class MailMergeDataReader : IMailMergeDataSource
		{
			private IDataReader reader;
			private Dictionary<string, int> columns;

			public MailMergeDataReader(IDataReader reader)
			{
				this.reader = reader;
				// The column name lookup starts empty and matches without case.
				this.columns = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			}
		}

		private sealed partial class MailMergeDataTable : IMailMergeDataSource
		{
			private Dictionary<string, DataColumn> columns;
			private Dictionary<string, DataRelation> relations;
			private IEnumerator rows;
			private string tableName;

			/// <summary>
			/// The caller supplies the row enumerator, so it decides which rows of the table are
			/// merged and in what order.
			/// </summary>
			public MailMergeDataTable(DataTable dataTable, IEnumerator rows)
			{
				this.tableName = dataTable.TableName;
				this.rows = rows;
				this.columns = new Dictionary<string, DataColumn>(StringComparer.InvariantCultureIgnoreCase);
				foreach (DataColumn c in dataTable.Columns)
				{
					this.columns.Add(c.ColumnName, c);
				}
				this.relations = new Dictionary<string, DataRelation>(StringComparer.InvariantCultureIgnoreCase);
				foreach (DataRelation relation in dataTable.ChildRelations)
				{
					this.relations.Add(relation.RelationName, relation);
					if (!this.relations.ContainsKey(relation.ChildTable.TableName))
					{
						this.relations.Add(relation.ChildTable.TableName, relation);
					}
				}
			}
		}

		/// <summary>
		/// Wrapper for natively typed objects.
		/// </summary>
		private sealed partial class MailMergeKeyAndValue : IMailMergeDataSource
		{
			private KeyValuePair<string, object> kvp;
			private bool hasData;

			public MailMergeKeyAndValue(KeyValuePair<string, object> keyAndValue)
			{
				this.hasData = false;
				this.kvp = keyAndValue;
			}
		}

		private sealed partial class MailMergeDataSet : IMailMergeDataSource
		{
			private DataSet dataSet;
			private bool hasData;
			public MailMergeDataSet(DataSet d)
			{
				this.hasData = false;
				this.dataSet = d;
			}
		}

		private sealed partial class MailMergeTable : IMailMergeDataSource
		{
			private IEnumerable<KeyValuePair<string, object>> kvps;
			private bool hasData;
			public MailMergeTable(IEnumerable<KeyValuePair<string, object>> keyAndValues)
			{
				this.hasData = false;
				this.kvps = keyAndValues;
			}
		}

		private sealed partial class MailMergeDataRowView : IMailMergeDataSource
		{
			private DataRowView rowView;
			private bool hasData;
			public MailMergeDataRowView(DataRowView rowView)
			{
				this.hasData = false;
				this.rowView = rowView;
			}
		}

		private sealed partial class MailMergeEnumerable : IMailMergeDataSource
		{
			private IEnumerator enumerator;
			public MailMergeEnumerable(IEnumerable items)
			{
				this.enumerator = items.GetEnumerator();
			}
		}

		private sealed partial class MailMergeCustomTypeDescriptor : IMailMergeDataSource
		{
			private ICustomTypeDescriptor typeDescriptor;
			private PropertyDescriptorCollection properties;
			private bool hasData;

			public MailMergeCustomTypeDescriptor(ICustomTypeDescriptor customTypeDescriptor)
			{
				this.hasData = false;
				this.typeDescriptor = customTypeDescriptor;
				// The property collection is read once here, so lookups use the properties that
				// existed at construction.
				this.properties = customTypeDescriptor.GetProperties();
			}
		}

		private sealed partial class MailMergeDataRow : IMailMergeDataSource
		{
			private DataRow row;
			private bool hasData;

			public MailMergeDataRow(DataRow row)
			{
				this.hasData = false;
				this.row = row;
			}
		}

		private sealed partial class MailMergeDataReaderWrapper : IMailMergeDataSource
		{
			private IDataRecord row;
			private bool hasData;

			public MailMergeDataReaderWrapper(IDataRecord row)
			{
				this.hasData = false;
				this.row = row;
			}
		}
	}
}
