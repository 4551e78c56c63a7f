/*
 * Reads a shape's inline style attribute and applies its settings to the shape, and evaluates
 * formula elements into a list of integer guide values. ApplyStyle splits the attribute into
 * name/value declarations, collects the size, offsets, anchors, z-index, wrap distances and text
 * options into locals, then builds an inline, floating or group layout from them once all
 * declarations are read. EvaluateGuides walks the formula children in order, resolving each
 * operand through ResolveValue against the guides already computed, the adjustments array, the
 * shape size and two flags. Each guide can therefore use only guides computed before it. The two
 * parts don't call each other here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed partial class DocxReader : DocumentLoaderBase
{
	/// <summary>
	/// When groupOrigin is given, the shape gets a layout relative to that origin instead of an
	/// inline or floating one. An absent or empty style attribute leaves the shape untouched.
	/// </summary>
	private void ApplyStyle(ShapeBase shape, XElement element, Point? groupOrigin)
	{
		string style = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806739983));
		if (string.IsNullOrEmpty(style))
		{
			return;
		}
		// Every setting has a default here and is applied only after the loop ends, so
		// declarations may come in any order and a later duplicate overwrites an earlier one.
		double left = 0.0;
		double top = 0.0;
		double width = 0.0;
		double height = 0.0;
		int zIndex = 0;
		bool isInline = true;
		bool? wrapText = null;
		TextAnchoringType? anchoring = null;
		HorizontalPositionType horizontalType = HorizontalPositionType.Absolute;
		HorizontalPositionAnchor horizontalAnchor = HorizontalPositionAnchor.Column;
		VerticalPositionType verticalType = VerticalPositionType.Absolute;
		VerticalPositionAnchor verticalAnchor = VerticalPositionAnchor.Paragraph;
		double? distanceLeft = null;
		double? distanceTop = null;
		double? distanceRight = null;
		double? distanceBottom = null;
		// Declarations are separated by semicolons, and empty segments such as a trailing ";" are
		// dropped.
		foreach (string declaration in style.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			// Empty pieces are removed and only the first two are used, so "a:b:c" gives the value
			// "b". Name and value are compared untrimmed, so a space around the colon keeps a
			// declaration from matching any branch.
			string[] parts = declaration.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
			{
				continue;
			}
			string name = parts[0];
			string value = parts[1];
			if (name == null)
			{
				continue;
			}
			if (name == StringTable.Z(-1806750546))
			{
				if (value == StringTable.Z(-1806759665) || value == StringTable.Z(-1806759650))
				{
					isInline = false;
				}
			}
			else if (name == StringTable.Z(-1806850498))
			{
				// Rotation goes through the same length parser as the sizes, and the result is
				// rounded to a whole number.
				shape.Rotation = Math.Round(ValueConverter.ParseLength(value));
			}
			else if (name == StringTable.Z(-1806756622) || name == StringTable.Z(-1806749238))
			{
				left = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806845898))
			{
				if (value == StringTable.Z(-1806815685))
				{
					shape.FlipOrientation = FlipOrientation.Vertical;
				}
				else if (value == StringTable.Z(-1806856137))
				{
					shape.FlipOrientation = FlipOrientation.Horizontal;
				}
				else if (value == StringTable.Z(-1806855176) || value == StringTable.Z(-1806837519))
				{
					shape.FlipOrientation = FlipOrientation.Both;
				}
			}
			else if (name == StringTable.Z(-1806850435))
			{
				distanceTop = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806850463))
			{
				if (value == StringTable.Z(-1806756622))
				{
					verticalType = VerticalPositionType.Top;
				}
				else if (value == StringTable.Z(-1806758928))
				{
					verticalType = VerticalPositionType.Center;
				}
				else if (value == StringTable.Z(-1806759388))
				{
					verticalType = VerticalPositionType.Bottom;
				}
				else if (value == StringTable.Z(-1806757941))
				{
					verticalType = VerticalPositionType.Outside;
				}
				else if (value == StringTable.Z(-1806757928))
				{
					verticalType = VerticalPositionType.Inside;
				}
				else
				{
					verticalType = VerticalPositionType.Absolute;
				}
			}
			else if (name == StringTable.Z(-1806850491))
			{
				distanceRight = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806837337))
			{
				if (value == StringTable.Z(-1806756622))
				{
					horizontalType = HorizontalPositionType.Left;
				}
				else if (value == StringTable.Z(-1806756633))
				{
					horizontalType = HorizontalPositionType.Right;
				}
				else if (value == StringTable.Z(-1806758928))
				{
					horizontalType = HorizontalPositionType.Center;
				}
				else
				{
					horizontalType = HorizontalPositionType.Absolute;
				}
			}
			else if (name == StringTable.Z(-1806755062) || name == StringTable.Z(-1806749403))
			{
				top = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806760251))
			{
				width = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806760391))
			{
				height = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806850513))
			{
				// This branch can only turn wrapping off, so wrapText stays null or false.
				if (value == StringTable.Z(-1806756561))
				{
					wrapText = false;
				}
			}
			else if (name == StringTable.Z(-1806850534))
			{
				distanceLeft = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806837367))
			{
				distanceBottom = ValueConverter.ParseLength(value);
			}
			else if (name == StringTable.Z(-1806837270))
			{
				if (value == StringTable.Z(-1806848767))
				{
					horizontalAnchor = HorizontalPositionAnchor.Character;
				}
				else if (value == StringTable.Z(-1806758649) || value == StringTable.Z(-1806756853))
				{
					horizontalAnchor = HorizontalPositionAnchor.Column;
				}
				else if (value == StringTable.Z(-1806756830))
				{
					horizontalAnchor = HorizontalPositionAnchor.Page;
				}
				else if (value == StringTable.Z(-1806749205))
				{
					horizontalAnchor = HorizontalPositionAnchor.Margin;
				}
				else if (value == StringTable.Z(-1806837389))
				{
					horizontalAnchor = HorizontalPositionAnchor.RightMargin;
				}
				else if (value == StringTable.Z(-1806837413))
				{
					horizontalAnchor = HorizontalPositionAnchor.InsideMargin;
				}
				else if (value == StringTable.Z(-1806837437))
				{
					horizontalAnchor = HorizontalPositionAnchor.OutsideMargin;
				}
				else if (value == StringTable.Z(-1806837494))
				{
					horizontalAnchor = HorizontalPositionAnchor.LeftMargin;
				}
			}
			else if (name == StringTable.Z(-1806837309))
			{
				if (value == StringTable.Z(-1806756194))
				{
					verticalAnchor = VerticalPositionAnchor.Line;
				}
				else if (value == StringTable.Z(-1806837589))
				{
					verticalAnchor = VerticalPositionAnchor.Paragraph;
				}
				else if (value == StringTable.Z(-1806756830))
				{
					verticalAnchor = VerticalPositionAnchor.Page;
				}
				else if (value == StringTable.Z(-1806837413))
				{
					verticalAnchor = VerticalPositionAnchor.InsideMargin;
				}
				else if (value == StringTable.Z(-1806837437))
				{
					verticalAnchor = VerticalPositionAnchor.OutsideMargin;
				}
				else if (value == StringTable.Z(-1806749205))
				{
					verticalAnchor = VerticalPositionAnchor.Margin;
				}
				else if (value == StringTable.Z(-1806837600))
				{
					verticalAnchor = VerticalPositionAnchor.TopMargin;
				}
				else if (value == StringTable.Z(-1806837622))
				{
					verticalAnchor = VerticalPositionAnchor.BottomMargin;
				}
			}
			else if (name == StringTable.Z(-1806748951))
			{
				// int.TryParse sets zIndex to 0 when the value isn't an integer, which also
				// discards any z-index from an earlier declaration.
				int.TryParse(value, out zIndex);
			}
			else if (name == StringTable.Z(-1806837474))
			{
				if (value == StringTable.Z(-1806759375))
				{
					anchoring = TextAnchoringType.Center;
				}
				else if (value == StringTable.Z(-1806759388))
				{
					anchoring = TextAnchoringType.Bottom;
				}
			}
		}
		// A group child's position is always relative to the group's origin, so the
		// inline-versus-floating choice only matters at the top level.
		if (!groupOrigin.HasValue)
		{
			if (isInline)
			{
				// An inline layout takes only the size; the offsets, anchors, z-index and wrap
				// distances parsed above are not used.
				shape.Layout = new InlineLayout(new Size(width, height));
			}
			else
			{
				// An explicit offset in points is used only when no alignment keyword was matched.
				// Otherwise the alignment and anchor alone place the shape, and left or top is
				// ignored.
				HorizontalPosition horizontalPosition = ((horizontalType == HorizontalPositionType.Absolute) ? new HorizontalPosition(left, LengthUnit.Point, horizontalAnchor) : new HorizontalPosition(horizontalType, horizontalAnchor));
				VerticalPosition verticalPosition = ((verticalType == VerticalPositionType.Absolute) ? new VerticalPosition(top, LengthUnit.Point, verticalAnchor) : new VerticalPosition(verticalType, verticalAnchor));
				FloatingLayout floatingLayout = new FloatingLayout(horizontalPosition, verticalPosition, new Size(width, height));
				shape.Layout = floatingLayout;
				// A negative z-index puts the shape behind the text with order 0. For example, -5
				// gives BehindText and 0, while 3 gives InFrontOfText and 3.
				if (zIndex < 0)
				{
					floatingLayout.WrappingStyle = WrappingStyle.BehindText;
					floatingLayout.ZOrder = 0;
				}
				else
				{
					floatingLayout.WrappingStyle = WrappingStyle.InFrontOfText;
					floatingLayout.ZOrder = zIndex;
				}
				// A distance that was given is clamped at zero, so -2 becomes 0. A distance that
				// wasn't given keeps the value the new layout already holds.
				double paddingLeft = distanceLeft.HasValue ? (distanceLeft.Value > 0.0 ? distanceLeft.Value : 0.0) : floatingLayout.DistanceFromText.Left;
				double paddingTop = distanceTop.HasValue ? (distanceTop.Value > 0.0 ? distanceTop.Value : 0.0) : floatingLayout.DistanceFromText.Top;
				double paddingRight = distanceRight.HasValue ? (distanceRight.Value > 0.0 ? distanceRight.Value : 0.0) : floatingLayout.DistanceFromText.Right;
				double paddingBottom = distanceBottom.HasValue ? (distanceBottom.Value > 0.0 ? distanceBottom.Value : 0.0) : floatingLayout.DistanceFromText.Bottom;
				floatingLayout.DistanceFromText = new Padding(paddingLeft, paddingTop, paddingRight, paddingBottom);
			}
		}
		else
		{
			// For example, left 100 and top 50 with an origin of (40, 10) give a position of (60,
			// 40).
			shape.Layout = new GroupLayout(new Point(left - groupOrigin.Value.X, top - groupOrigin.Value.Y), new Size(width, height));
		}
		// Text options apply only to Shape instances. They are applied after the layout, whichever
		// of the three layout kinds was built.
		if (shape is Shape)
		{
			ShapeText text = (shape as Shape).Text;
			// A missing option leaves the text's current setting unchanged.
			if (wrapText.HasValue)
			{
				text.WrapText = wrapText.Value;
			}
			if (anchoring.HasValue)
			{
				text.Anchoring = anchoring.Value;
			}
		}
	}

	/// <summary>
	/// Turns one formula operand into a number. It checks two index prefixes first, then the
	/// keywords, then a plain integer; anything that matches none of these yields 0.
	/// </summary>
	private double ResolveValue(string token, List<int> guides, int[] adjustments, Size size, bool primaryFlag, bool secondaryFlag)
	{
		token = token.Trim();
		// Only the first character is treated as the prefix, and the rest must parse as an index
		// into the guides computed so far.
		if (token.StartsWith(StringTable.Z(-1806837528)))
		{
			// EvaluateGuides passes its list while still filling it, so a reference to the current
			// guide or a later one finds no entry and yields 0.
			if (int.TryParse(token.Substring(1), out var guideIndex) && guideIndex < guides.Count)
			{
				return guides[guideIndex];
			}
			return 0.0;
		}
		if (token.StartsWith(StringTable.Z(-1806760927)))
		{
			if (int.TryParse(token.Substring(1), out var adjustmentIndex) && adjustmentIndex < adjustments.Length)
			{
				return adjustments[adjustmentIndex];
			}
			return 0.0;
		}
		// Keywords are matched case-insensitively, but the integer fallback below parses the
		// trimmed token itself.
		string text = token.ToLower();
		if (text == StringTable.Z(-1806760251))
		{
			// Size values are truncated toward zero, so a width of 100.7 gives 100 and its half
			// gives 50.
			return (int)size.Width;
		}
		if (text == StringTable.Z(-1806760391))
		{
			return (int)size.Height;
		}
		if (text == StringTable.Z(-1806837536))
		{
			return (int)(size.Width / 2.0);
		}
		if (text == StringTable.Z(-1806837550))
		{
			return (int)(size.Height / 2.0);
		}
		if (text == StringTable.Z(-1806837706))
		{
			return primaryFlag ? 1 : 0;
		}
		if (text == StringTable.Z(-1806837564))
		{
			return secondaryFlag ? 1 : 0;
		}
		if (text == StringTable.Z(-1806837754))
		{
			// These keywords convert the size from points through LengthUnitConverter and truncate
			// the result to an integer.
			return (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Pixel);
		}
		if (text == StringTable.Z(-1806837660))
		{
			return (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Pixel);
		}
		if (text == StringTable.Z(-1806837678))
		{
			return 1.0;
		}
		if (text == StringTable.Z(-1806836803))
		{
			return (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Emu);
		}
		if (text == StringTable.Z(-1806837722))
		{
			return (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Emu);
		}
		if (text == StringTable.Z(-1806837738))
		{
			return (int)LengthUnitConverter.Convert(size.Width / 2.0, LengthUnit.Point, LengthUnit.Emu);
		}
		if (text == StringTable.Z(-1806837643))
		{
			return (int)LengthUnitConverter.Convert(size.Height / 2.0, LengthUnit.Point, LengthUnit.Emu);
		}
		// Only whole numbers parse, so a token such as "1.5" yields 0.
		if (int.TryParse(token, out var number))
		{
			return number;
		}
		return 0.0;
	}

	/// <summary>
	/// Returns an empty array when the first child element matching the predicate is absent.
	/// Otherwise it returns one integer per formula, in document order.
	/// </summary>
	private int[] EvaluateGuides(XElement element, int[] adjustments, Size size, bool primaryFlag, bool secondaryFlag)
	{
		element = element.Elements().FirstOrDefault(PredicateCache.Instance.ElementNameMatchTen);
		if (element == null)
		{
			return new int[0];
		}
		List<int> list = new List<int>();
		// Formulas with an empty attribute or fewer than two tokens are skipped and add no entry,
		// so guide indices count only the formulas that pass these checks.
		foreach (XElement item in element.Elements().Where(PredicateCache.Instance.ElementNameMatchEleven))
		{
			string formula = ValueConverter.ReadAttributeByName<string>(item, StringTable.Z(-1806836818));
			if (string.IsNullOrEmpty(formula))
			{
				continue;
			}
			string[] array = formula.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length <= 1)
			{
				continue;
			}
			double num = 0.0;
			try
			{
				// The operation code is the first four characters of the first token, or the whole
				// token when it is shorter.
				string op = array[0].Substring(0, Math.Min(4, array[0].Length));
				if (op == StringTable.Z(-1806852530))
				{
					num = ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag);
				}
				else if (op == StringTable.Z(-1806836828))
				{
					if (array.Length == 4)
					{
						// This computes first + second − third, rounded away from zero. A wrong
						// token count leaves 0, which is still added and still takes an index.
						num = Math.Round(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) + ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag) - ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag), MidpointRounding.AwayFromZero);
					}
				}
				else if (op == StringTable.Z(-1806836848))
				{
					if (array.Length == 4)
					{
						// This computes first × second ÷ third. Math.Round with zero digits rounds
						// halves to even: 10×3÷4 = 7.5 gives 8, but 5×1÷2 = 2.5 gives 2.
						num = Math.Round(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) * ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag) / ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag), 0);
					}
				}
				else if (op == StringTable.Z(-1806836838))
				{
					if (array.Length == 3)
					{
						// This floors the average of two operands. For example, 3 and 4 give 3,
						// while −3 and −4 give −4.
						num = Math.Floor((ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) + ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag)) / 2.0);
					}
				}
				else if (op == StringTable.Z(-1806852598))
				{
					num = Math.Abs(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag));
				}
				else if (op == StringTable.Z(-1806743370))
				{
					if (array.Length == 3)
					{
						num = Math.Min(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag), ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag));
					}
				}
				else if (op == StringTable.Z(-1806743380))
				{
					if (array.Length == 3)
					{
						num = Math.Max(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag), ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag));
					}
				}
				else if (op == StringTable.Z(-1806836786))
				{
					if (array.Length == 4)
					{
						// The second operand is chosen only when the first is strictly positive;
						// zero or a negative value selects the third.
						num = ((ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) > 0.0) ? ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag) : ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag));
					}
				}
				else if (op == StringTable.Z(-1806852500))
				{
					if (array.Length == 4)
					{
						// This floors the length of a three-part vector. For example, 3, 4 and 0
						// give 5.
						num = Math.Floor(Math.Sqrt(Math.Pow(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag), 2.0) + Math.Pow(ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag), 2.0) + Math.Pow(ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag), 2.0)));
					}
				}
				else if (op == StringTable.Z(-1806836859))
				{
					if (array.Length == 3)
					{
						// The second token is passed to Math.Atan2 as x and the third as y. The
						// radian result is scaled by 57.29577951308232 and by 65536, then floored.
						num = Math.Atan2(ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag), ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag));
						num = Math.Floor(num * 57.29577951308232 * 65536.0);
					}
				}
				else if (op == StringTable.Z(-1806852520))
				{
					if (array.Length == 3)
					{
						double angle = ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag);
						angle = angle / 65536.0 * (Math.PI / 180.0);
						// The angle operand is read in 65536ths of a degree and converted to
						// radians. For example, 100 with an angle of 5898240 (90 × 65536) gives
						// 100.
						num = Math.Floor(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) * Math.Sin(angle));
					}
				}
				else if (op == StringTable.Z(-1806852490))
				{
					if (array.Length == 3)
					{
						double angle = ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag);
						angle = angle / 65536.0 * (Math.PI / 180.0);
						num = Math.Floor(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) * Math.Cos(angle));
					}
				}
				else if (op == StringTable.Z(-1806836742))
				{
					if (array.Length == 4)
					{
						// This multiplies the first operand by the cosine of the angle of the
						// point (second, third). The cosine branch just above it uses the same
						// operand layout as the sine branch.
						double y = ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag);
						double x = ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag);
						double radius = ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag);
						num = Math.Atan2(y, x);
						num = Math.Floor(radius * Math.Cos(num));
					}
				}
				else if (op == StringTable.Z(-1806836753))
				{
					if (array.Length == 4)
					{
						num = Math.Atan2(ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag), ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag));
						num = Math.Floor(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) * Math.Sin(num));
					}
				}
				else if (op == StringTable.Z(-1806855762))
				{
					// Like the single-operand and absolute-value branches, this ignores any extra
					// tokens. For example, 10 gives 3.
					num = Math.Floor(Math.Sqrt(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag)));
				}
				else if (op == StringTable.Z(-1806836764))
				{
					if (array.Length == 4)
					{
						double scale = 65536.0;
						// This computes first + (second − third) × 65536 without rounding. For
						// example, 1, 2 and 1 give 65537.
						num = ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) + ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag) * scale - ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag) * scale;
					}
				}
				else if (op == StringTable.Z(-1806836775))
				{
					if (array.Length == 4)
					{
						double num5 = ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag);
						double num6 = ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag);
						// This computes third × √(1 − (first ÷ second)²), floored. For example, 0,
						// 5 and 10 give 10.
						num = Math.Floor(ResolveValue(array[3], list, adjustments, size, primaryFlag, secondaryFlag) * Math.Sqrt(1.0 - Math.Pow(num5 / num6, 2.0)));
					}
				}
				else if (op == StringTable.Z(-1806737864))
				{
					if (array.Length == 3)
					{
						double angle = ResolveValue(array[2], list, adjustments, size, primaryFlag, secondaryFlag);
						angle = angle / 65536.0 * (Math.PI / 180.0);
						num = Math.Floor(ResolveValue(array[1], list, adjustments, size, primaryFlag, secondaryFlag) * Math.Tan(angle));
					}
				}
			}
			catch
			{
				// Any exception while evaluating an operation turns that guide into 0, so later
				// formulas still keep their positions.
				num = 0.0;
			}
			// The cast truncates toward zero, so fractional results from the unrounded branches
			// lose their fraction.
			list.Add((int)num);
		}
		return list.ToArray();
	}
}
