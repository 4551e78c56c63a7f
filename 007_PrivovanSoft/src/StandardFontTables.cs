/*
 * Static tables paired with a resolver that parses a value from a TokenReader2 and converts
 * between nodes and ten-slot INode arrays. CompositeResolver hands parsing to DefaultFontResolver,
 * which builds a CompositeLabel from a leading or trailing term plus a keyword-introduced item
 * list, and its array conversion puts MergedNode, CompositeLabel and StringKey values into fixed
 * slots that ConvertFromArray reads back.
 */
using System;
using System.Collections.Generic;

internal static class StandardFontTables
{
	public static readonly string DefaultFontName = StringTable.ih;

	public static readonly IResolver FontResolver = new StandardFontTables.CompositeResolver();

	public static readonly INode Fallback = null;

	public static readonly string[] StandardFontNames = new string[]{ StringTable.Jh, StringTable.gh, StringTable.nh, StringTable.hh, StringTable.rh, StringTable.jh, StringTable.fh, StringTable.Lh, StringTable.TA, StringTable.KA };

	public static readonly DisplayMode2 Flags = (DisplayMode2)16;

	private sealed class CompositeResolver : IResolver, IItemConverter
	{
		public INode ResolveFont(TokenReader2 reader)
		{
			return StandardFontTables.CompositeResolver.innerResolver.ResolveFont(reader);
		}

		private static readonly IResolver innerResolver = new StandardFontTables.DefaultFontResolver();

		/// <summary>
		/// Needs at least six entries; when slots 0 to 2 hold the same reference, including all
		/// null, slot 0 is returned, so a StringKey spread over them comes back unchanged.
		/// </summary>
		public INode ConvertFromArray(INode[] values)
		{
			INode first = values[0];
			INode second = values[1];
			INode third = values[2];
			INode fourth = values[3];
			INode fifth = values[4];
			INode sixth = values[5];
			bool flag = first == second && first == third;
			INode result;
			if (flag)
			{
				result = first;
			}
			else
			{
				// An ArrayDefinition from slot 3, or from slot 4 when 3 is null, yields a
				// CompositeLabel whose bracket flag is whether slot 5 is non-null; otherwise a
				// MergedNode of slots 0 to 2.
				if (first != null || second != null)
				{
					ArrayDefinition definition = (fourth ?? fifth) as ArrayDefinition;
					if (definition != null)
					{
						return new CompositeLabel(first, second, definition.Z(), sixth != null);
					}
					return new MergedNode(first, second, third);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Produces ten-slot arrays in the layout ConvertFromArray reads, or null for any other
		/// node type.
		/// </summary>
		public INode[] ConvertToArray(INode value)
		{
			bool flag = value is MergedNode;
			INode[] result;
			if (flag)
			{
				MergedNode merged = (MergedNode)value;
				result = new INode[]
				{
					merged.GetBase(),
					merged.GetTail(),
					merged.GetInsert(),
					null,
					null,
					null,
					null,
					null,
					null,
					null
				};
			}
			else
			{
				if (value is CompositeLabel)
				{
					CompositeLabel label = (CompositeLabel)value;
					string name = (label.First() != null) ? EasingNames.yA : EasingNames.uA;
					INode[] array = new INode[10];
					array[0] = label.First();
					array[1] = label.Second();
					// With First set the parts also go to slot 4; slot 5 holds a StringKey only
					// with brackets, so First set with brackets reads back as the same First,
					// Second, parts and a true flag.
					array[3] = ((label.Second() != null) ? new ArrayDefinition(label.Parts(), null) : null);
					array[4] = ((label.First() != null) ? new ArrayDefinition(label.Parts(), null) : null);
					int num = 5;
					INode node;
					if (!label.UseBrackets())
					{
						node = null;
					}
					else
					{
						StringKey key = new StringKey(name);
						node = key;
					}
					array[num] = node;
					result = array;
				}
				else
				{
					result = ((value is StringKey) ? new INode[]
					{
						value,
						value,
						value,
						null,
						null,
						null,
						null,
						null,
						null,
						null
					} : null);
				}
			}
			return result;
		}
	}

	private sealed class DefaultFontResolver : IResolver
	{
		public INode ResolveFont(TokenReader2 reader)
		{
			// A plain expression wins; the two label forms are tried only when it fails, and if
			// neither completes, the null from ParseExpression is returned.
			INode result = ExpressionParser2.ParseExpression(reader);
			if (result == null)
			{
				// Leading form: a term or wrapped sequence, a '/' check and the EasingNames.i
				// keyword, then items until ParseFunctionOrGroup returns null or reader.njy() is
				// true; the term becomes First.
				INode node = ExpressionParser2.ParseTerm(reader) ?? ExpressionParser2.ParseWrappedSequence(reader);
				if (node != null)
				{
					if (CharReader.u(reader) == '/')
					{
						CharReader.C(reader);
						if (CssValueParser.ReadKeywordMatch(reader, EasingNames.i))
						{
							CharReader.u(reader);
							List<INode> list = new List<INode>();
							bool bracketed = CssValueParser.ReadKeywordMatch(reader, EasingNames.ZA);
							CharReader.u(reader);
							while (!reader.njy())
							{
								INode item = ExpressionParser2.ParseFunctionOrGroup(reader);
								if (item == null)
								{
									break;
								}
								CharReader.u(reader);
								list.Add(item);
							}
							return new CompositeLabel(node, null, list, bracketed);
						}
					}
				}
				else
				{
					// Keyword-first form: the item list comes first, and a term after a following
					// '/' becomes Second; without one the label has neither First nor Second.
					if (CssValueParser.ReadKeywordMatch(reader, EasingNames.i))
					{
						CharReader.u(reader);
						List<INode> list2 = new List<INode>();
						bool bracketed2 = CssValueParser.ReadKeywordMatch(reader, EasingNames.ZA);
						CharReader.u(reader);
						while (!reader.njy())
						{
							INode item2 = ExpressionParser2.ParseFunctionOrGroup(reader);
							if (item2 == null)
							{
								break;
							}
							CharReader.u(reader);
							list2.Add(item2);
						}
						if (reader.Z() == '/')
						{
							CharReader.C(reader);
							INode tail = ExpressionParser2.ParseTerm(reader) ?? ExpressionParser2.ParseWrappedSequence(reader);
							if (tail != null)
							{
								return new CompositeLabel(null, tail, list2, bracketed2);
							}
						}
						return new CompositeLabel(null, null, list2, bracketed2);
					}
				}
			}
			return result;
		}
	}
}
