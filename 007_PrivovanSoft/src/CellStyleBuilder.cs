/*
 * Builds the text runs for a list item's number label into a LinkCollection limited to text,
 * break, tab, symbol and field nodes. The constructor resolves nine-level counter arrays from one
 * or both shared dictionaries, which are keyed by level set and updated in place so that
 * successive items keep counting. It then calls BuildRuns once, or twice when compare is set and
 * the two counter sources disagree. Each style the builder creates is bound back to the builder as
 * its Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class CellStyleBuilder : Context
{
	private int[] levels;

	private ControlNode control;

	internal CellStyleBuilder(ControlNode owner, Dictionary<GradedSet, int?[]>[] counters, bool compare)
	{
		this.git = new LinkCollection(owner, new NodeKind[]
		{
			NodeKind.Text,
			NodeKind.LineBreak,
			NodeKind.Tab,
			NodeKind.Symbol,
			NodeKind.Field
		});
		this.control = owner;
		Dictionary<GradedSet, int?[]> dictionary = counters[0];
		Dictionary<GradedSet, int?[]> dictionary2 = counters[1];
		int?[] array;
		int?[] array2;
		// Only the last branch advances both dictionaries; array2 then holds the counters from
		// counters[0], for comparison with those from counters[1].
		if (owner.IsModeOne() || owner.Next())
		{
			array = this.ResolveLevels(dictionary);
			array2 = null;
		}
		else if (owner.Range() || owner.IsModeThree())
		{
			array = this.ResolveLevels(dictionary2);
			array2 = null;
		}
		else
		{
			array2 = this.ResolveLevels(dictionary);
			array = this.ResolveLevels(dictionary2);
		}
		GradedSet jz = owner.TertiaryLink().khf();
		Cell2 qz = owner.TertiaryLink().khe();
		this.levels = new int[9];
		// A level with no counter falls back to its own Columns() value in the level set.
		for (int i = 0; i < 9; i++)
		{
			this.levels[i] = (array[i] ?? jz.GetItems()[i].Columns());
		}
		// When the two counter sets differ, the label from counters[0] is emitted first with the
		// fixed color and the async flag. The current label follows with centered scope and the
		// same color as override, and no separator is placed after the first label.
		if (compare && array2 != null && !System.Linq.Enumerable.SequenceEqual<int?>(array, array2))
		{
			int[] array3 = new int[9];
			for (int j = 0; j < 9; j++)
			{
				array3[j] = (array2[j] ?? (int?)jz.GetItems()[j].Columns()).Value;
			}
			Color u2 = new Color(0, 120, 212);
			CacheSettings qv = qz.Border().Clone();
			qv.SetDefaultMode(u2);
			qv.SetAsync(true);
			this.BuildRuns(array3, qv, true);
			CacheSettings qv2 = qz.Border().Clone();
			qv2.SetDefaultMode(u2);
			qv2.SetScope(Alignment2.Center);
			qv2.SetOverrideMode(u2);
			this.BuildRuns(this.levels, qv2, false);
			return;
		}
		this.BuildRuns(this.levels, qz.Border(), false);
	}

	public LinkCollection GetOutput()
	{
		return this.git;
	}

	public IList<int> GetIndices()
	{
		return this.levels;
	}

	public ControlNode GetContext()
	{
		return this.control;
	}

	/// <summary>
	/// Values resolve from the style's provider first, then from the owner's tertiary link, and
	/// finally from the secondary link's Evaluate.
	/// </summary>
	T1 Context.X8FgZ<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
	{
		T1 result;
		if ((node as CacheSettings).GetProvider() != null && (node as CacheSettings).GetProvider().TryResolve<T1>(node, getter, out result, args))
		{
			return result;
		}
		if (this.control.TertiaryLink().u<T1>(node, getter, out result, args))
		{
			return result;
		}
		return this.control.SecondaryLink().Evaluate<T1>(getter, args);
	}

	bool? Context.X8FgZ(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return ((Context)this).X8FgZ<bool?>(node, getter, args);
	}

	DocumentModel Context.X8FgZ()
	{
		return this.control.Context2();
	}

	internal static string FormatTemplate(string template, string[] labels)
	{
		for (int i = 0; i < 9; i++)
		{
			template = template.Replace(EmbeddedStrings.GetString(-1352019626) + (i + 1).ToString(), labels[i]);
		}
		return template;
	}

	/// <summary>
	/// Gets or creates the counter array for this level set and fills unset lower levels with their
	/// Columns() start values. Deeper levels whose Indent lies between num + 1 and their own
	/// 1-based number are cleared so they restart. The current level is then advanced: with
	/// array[1] = 3 at level 1 and no D value it becomes 4, but if D has a value or the slot is
	/// unset it is reset to Columns().
	/// </summary>
	private int?[] ResolveLevels(Dictionary<GradedSet, int?[]> counters)
	{
		GradedSet gradedSet = this.control.TertiaryLink().khf();
		int num = this.control.TertiaryLink().khd();
		Cell2 qz = this.control.TertiaryLink().khe();
		int?[] array;
		if (!counters.TryGetValue(gradedSet, out array))
		{
			array = new int?[9];
			counters.Add(gradedSet, array);
		}
		for (int i = 0; i < num; i++)
		{
			if (!array[i].HasValue)
			{
				array[i] = new int?(gradedSet.GetItems()[i].Columns());
			}
		}
		for (int j = num + 1; j < 9; j++)
		{
			int num2 = gradedSet.GetItems()[j].Indent();
			if (num2 != 0 && num2 >= num + 1 && num2 < j + 1)
			{
				array[j] = null;
			}
		}
		if (array[num].HasValue && !qz.GetContext().D.HasValue)
		{
			array[num] = array[num] + 1;
		}
		else
		{
			array[num] = new int?(qz.Columns());
		}
		return array;
	}

	/// <summary>
	/// Turns each of the nine levels into text according to its numbering format and substitutes
	/// the results into the current level's caption template. It then appends the label run,
	/// followed by an optional tab or space separator.
	/// </summary>
	private void BuildRuns(int[] numbers, CacheSettings source, bool isPrevious)
	{
		string[] array = new string[9];
		for (int i = 0; i < 9; i++)
		{
			Cell2 qz = (i != this.control.TertiaryLink().khd()) ? (this.control.TertiaryLink().GetContext()?[i] ?? this.control.TertiaryLink().khf()?.GetItems()?[i]) : this.control.TertiaryLink().khe();
			if (qz == null)
			{
				array[i] = string.Empty;
			}
			else
			{
				switch (qz.Layout())
				{
				case BorderStyle2.Bullet:
					array[i] = qz.Caption();
					break;
				case BorderStyle2.Decimal:
					array[i] = numbers[i].ToString();
					break;
				case BorderStyle2.UpperLetter:
				case BorderStyle2.LowerLetter:
				{
					// Letters repeat once past the end of the alphabet. A counter of 28 gives
					// index 27, which is letter 'b' repeated twice ("bb"), and counters of 0 and 1
					// both give "a".
					short num = 26;
					int num2 = Math.Max(0, numbers[i] - 1);
					string text = new string((char)(97 + num2 % (int)num), num2 / (int)num + 1);
					if (qz.Layout() == BorderStyle2.UpperLetter)
					{
						text = text.ToUpperInvariant();
					}
					array[i] = text;
					break;
				}
				case BorderStyle2.UpperRoman:
				case BorderStyle2.LowerRoman:
					// When IsBold is set, the roman and word formats fall back to plain digits.
					if (qz.IsBold())
					{
						array[i] = numbers[i].ToString();
					}
					else
					{
						array[i] = ((qz.Layout() == BorderStyle2.LowerRoman) ? NumeralConverter.ToLowerRoman(numbers[i]) : NumeralConverter.ToUpperRoman(numbers[i]));
					}
					break;
				case BorderStyle2.Ordinal:
					array[i] = qz.IsBold() ? numbers[i].ToString() : NumeralConverter.ToOrdinalSuffix(numbers[i]);
					break;
				case BorderStyle2.OrdinalText:
					array[i] = qz.IsBold() ? numbers[i].ToString() : NumeralConverter.ToOrdinalWords(numbers[i]);
					break;
				case BorderStyle2.CardinalText:
					array[i] = qz.IsBold() ? numbers[i].ToString() : NumeralConverter.ToCardinalWords(numbers[i]);
					break;
				default:
					array[i] = string.Empty;
					break;
				}
			}
		}
		Cell2 qz2 = this.control.TertiaryLink().khe();
		CacheSettings qv = source.Clone();
		qv.SetOverrideMode(source.GetOverrideMode());
		qv.SetScope(source.GetScope());
		qv.SetMode(source.GetMode());
		switch (qz2.Layout())
		{
		case BorderStyle2.Bullet:
		case BorderStyle2.PictureBullet:
			qv.SetLocked(source.IsLocked());
			qv.SetSealed(source.IsSealed());
			break;
		}
		// The template marks each level with an embedded prefix followed by its number, 1 to 9,
		// and every marker is replaced by that level's text.
		string label = CellStyleBuilder.FormatTemplate(this.control.TertiaryLink().khe().Caption(), array);
		TextRun5 run = new TextRun5(this.control.Context2(), label);
		run.Style(qv);
		run.Z(this.control.Attachment()?.kkm());
		this.GetOutput().Add(run);
		((BoundNode)qv).SetContext(null);
		((BoundNode)qv).SetContext(this);
		// No separator is added for the earlier label, or when the level's Kind is Nothing.
		if (isPrevious || this.GetOutput().Count == 0 || qz2.Kind() == ILineStyle.Nothing)
		{
			return;
		}
		qv = qv.Clone();
		qv.SetPersistent(source.IsPersistent());
		qv.SetAsync(source.IsAsync());
		switch (qz2.Kind())
		{
		case ILineStyle.Tab:
		{
			LineBreak lineBreak = new LineBreak(this.control.Context2(), BreakKind.Tab);
			lineBreak.Style(qv);
			lineBreak.Z(this.control.Attachment()?.kkm());
			this.GetOutput().Add(lineBreak);
			break;
		}
		case ILineStyle.Space:
		{
			TextRun5 space = new TextRun5(this.control.Context2(), ' ');
			space.Style(qv);
			space.Z(this.control.Attachment()?.kkm());
			this.GetOutput().Add(space);
			break;
		}
		}
		((BoundNode)qv).SetContext(null);
		((BoundNode)qv).SetContext(this);
	}
}
