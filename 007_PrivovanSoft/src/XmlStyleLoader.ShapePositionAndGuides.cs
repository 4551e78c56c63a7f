/*
 * Reads layout settings from XML elements into page and shape objects, and evaluates guide
 * formulas into integer lists. Three methods read one attribute and push the results onto an
 * ItemLayout or SceneNode2 through its setters. Two of them parse a semicolon-separated list of
 * name:value pairs, and the padding method parses a comma list. EvaluateGuideValues walks formula
 * child elements in document order and hands each operand to EvaluateOperand. It appends every
 * computed result to a list that later formulas can reference by index. ParseNullableIntList turns
 * a comma list into positional nullable integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Parses the pair list of the element's attribute and sets fit justification and, for vertical
    /// text, a direction on the page. When the attribute is missing or empty the method returns
    /// before touching the page, so its justification and direction keep whatever they had.
    /// </summary>
    private void ApplyModeAttributes(ItemLayout page, XElement styleElement)
    {
        var style = XmlAttributeConverter.ReadAttributeByName<string>(styleElement, EmbeddedStrings.GetString(-1352025733));
        if (string.IsNullOrEmpty(style))
        {
            return;
        }
        // Empty segments from doubled or trailing semicolons are dropped. Each remaining segment
        // is split on colons and only the first two pieces are used, so anything after a second
        // colon is ignored.
        var pairs = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // Defaults are no fit and horizontal text, with top-to-bottom used once vertical is
        // switched on.
        Justification fitMode = Justification.None;
        bool vertical = false;
        bool topDown = true;

        foreach (string pair in pairs)
        {
            var splittedPair = pair.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            // A segment with no value, such as "name" or "name:", is skipped.
            if (splittedPair.Length < 2)
            {
                continue;
            }
            var parameter = splittedPair[0];
            var value = splittedPair[1];
            // Names are matched by exact, case-sensitive comparison against embedded-string names.
            // Unknown names are ignored and a repeated name overwrites the earlier one.
            if (parameter == EmbeddedStrings.GetString(-1351927811))
            {
                // The flag becomes true only on an exact value match, so a later pair with any
                // other value turns it back off.
                vertical = value == EmbeddedStrings.GetString(-1352007741);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351927829))
            {
                topDown = value == EmbeddedStrings.GetString(-1351928231);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928303))
            {
                // Both fit parameters test the same value prefix, and whichever matching pair
                // comes last decides, so shape fit and text fit are never both set. A non-matching
                // value leaves the previous choice in place.
                if (value.StartsWith(EmbeddedStrings.GetString(-1352133684)))
                {
                    fitMode = Justification.FitShape;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928267))
            {
                if (value.StartsWith(EmbeddedStrings.GetString(-1352133684)))
                {
                    fitMode = Justification.FitText;
                }
            }
        }
        // Justification is always written, so a pair list with no matching fit entry resets it to
        // None.
        page.SetJustification(fitMode);
        // Direction is only set for vertical text; otherwise the page's existing direction is left
        // alone. Because topDown starts true, a vertical pair with no direction pair gives
        // TopToBottom.
        if (vertical)
        {
            if (topDown)
            {
                page.SetDirection(FontWeight2.TopToBottom);
            }
            else
            {
                page.SetDirection(FontWeight2.BottomToTop);
            }
        }
    }

    /// <summary>
    /// Gives the page a fixed default padding, then overrides any of its four sides that the
    /// element's attribute supplies, in left, top, right, bottom order.
    /// </summary>
    private void ApplyPaddingAttribute(ItemLayout page, XElement styleElement)
    {
        // The default is written before the attribute check, so even an element without the
        // attribute ends up with 0.1 inch left and right and 0.05 inch top and bottom.
        page.SetPadding(new Margins(0.1, 0.05, 0.1, 0.05, UnitKind.Inch));
        var margin = XmlAttributeConverter.ReadAttributeByName<string>(styleElement, EmbeddedStrings.GetString(-1352008866));
        if (string.IsNullOrEmpty(margin))
        {
            return;
        }
        // Empty entries are kept, so each side is identified purely by position. "5pt, 3pt" has a
        // comma and a space side by side and splits into "5pt", "", "3pt". That gives left 5pt,
        // keeps the default top and puts 3pt into right.
        var splittedValue = margin.Split(new char[] { ',', ' ' });
        // The default just written is read back so that sides the attribute omits or leaves blank
        // keep it.
        Margins currentMargin = page.GetPadding();
        var left = currentMargin.left();
        var top = currentMargin.top();
        var right = currentMargin.right();
        var bottom = currentMargin.bottom();

        // Each guard checks both the array length and blankness, so a short list like "4pt"
        // changes only the left side, and entries beyond the fourth are ignored.
        if (splittedValue.Length >= 1 && !string.IsNullOrWhiteSpace(splittedValue[0]))
        {
            left = XmlAttributeConverter.ParseDoubleWithUnit(splittedValue[0]);
        }
        if (splittedValue.Length >= 2 && !string.IsNullOrWhiteSpace(splittedValue[1]))
        {
            top = XmlAttributeConverter.ParseDoubleWithUnit(splittedValue[1]);
        }
        if (splittedValue.Length >= 3 && !string.IsNullOrWhiteSpace(splittedValue[2]))
        {
            right = XmlAttributeConverter.ParseDoubleWithUnit(splittedValue[2]);
        }
        if (splittedValue.Length >= 4 && !string.IsNullOrWhiteSpace(splittedValue[3]))
        {
            bottom = XmlAttributeConverter.ParseDoubleWithUnit(splittedValue[3]);
        }
        // The rebuilt Margins is created without a unit argument, unlike the default above, and
        // replaces the padding as a whole.
        page.SetPadding(new Margins(left, top, right, bottom));
    }

    /// <summary>
    /// Reads the shape's pair list and places the node. Rotation and flip are applied as soon as
    /// their pairs are met; position, size, the inline flag, alignment, stacking and margins are
    /// collected and turned into one owner object after the loop. With no constraints the shape is
    /// either inline with just a size or floating with RenderSettings; with constraints it gets a
    /// position relative to that point. A missing or empty attribute returns before any setter
    /// runs.
    /// </summary>
    private void ApplyShapeAttributes(SceneNode2 page, XElement styleElement, Point2D? constraints)
    {
        var style = XmlAttributeConverter.ReadAttributeByName<string>(styleElement, EmbeddedStrings.GetString(-1352025733));
        if (string.IsNullOrEmpty(style))
        {
            return;
        }
        // Each accumulator starts at the default used when its pair is absent. The nullable ones
        // stay null to mean that the existing value is kept.
        var x = 0.0;
        var y = 0.0;
        double width = 0.0;
        double height = 0.0;
        int zIndex = 0;
        bool? autoLayout = null;
        bool isInline = true;
        Alignment7? anchor = null;
        AlignKind horizontalAlign = AlignKind.None;
        AlignmentKind horizontalRelative = AlignmentKind.Text;
        AxisAlign verticalAlign = AxisAlign.None;
        Fill verticalRelative = Fill.Paragraph;
        double? marginLeft = null;
        double? marginTop = null;
        double? marginRight = null;
        double? marginBottom = null;

        // Uses the same name:value grammar as ApplyModeAttributes, and later duplicates overwrite
        // earlier ones.
        foreach (var param in style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var splittedPair = param.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (splittedPair.Length < 2)
            {
                continue;
            }
            var parameter = splittedPair[0];
            var value = splittedPair[1];
            if (parameter == EmbeddedStrings.GetString(-1352024010))
            {
                // Either of two values clears the inline flag, and any other value leaves it as
                // is. Once cleared, no later pair sets it back.
                if (value == EmbeddedStrings.GetString(-1352014375) || value == EmbeddedStrings.GetString(-1352014426))
                {
                    isInline = false;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928251))
            {
                // Rotation is rounded to a whole number with the default midpoint-to-even rule, so
                // 12.5 becomes 12 and 13.5 becomes 14.
                page.SetRotation(Math.Round(XmlAttributeConverter.ParseDoubleWithUnit(value)));
            }
            else if (parameter == EmbeddedStrings.GetString(-1352009606) || parameter == EmbeddedStrings.GetString(-1352016494))
            {
                // Two different names feed the same x offset, and the y branch below likewise
                // accepts two names; the last one seen wins.
                x = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1352009813) || parameter == EmbeddedStrings.GetString(-1352016465))
            {
                y = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1352013169))
            {
                width = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1352013181))
            {
                height = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928204))
            {
                // Each flip pair calls SetFlip immediately, so with several flip pairs the last
                // recognised one takes effect, and an unrecognised value makes no call.
                if (value == EmbeddedStrings.GetString(-1352088955))
                {
                    page.SetFlip(FlipMode.Horizontal);
                }
                else if (value == EmbeddedStrings.GetString(-1351912703))
                {
                    page.SetFlip(FlipMode.Vertical);
                }
                else if (value == EmbeddedStrings.GetString(-1351929811) || value == EmbeddedStrings.GetString(-1351929822))
                {
                    page.SetFlip(FlipMode.Both);
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928213))
            {
                // Only one value is recognised, and it turns auto layout off. Otherwise the flag
                // stays null and the layout's setting is not touched.
                if (value == EmbeddedStrings.GetString(-1352009287))
                {
                    autoLayout = false;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928172))
            {
                // Margins stay null unless given, which later separates keeping the current margin
                // from an explicit value.
                marginLeft = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928135))
            {
                marginTop = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928127))
            {
                marginRight = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351929595))
            {
                marginBottom = XmlAttributeConverter.ParseDoubleWithUnit(value);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928093))
            {
                // An unrecognised horizontal alignment value resets to None, which later makes the
                // numeric x offset be used instead of an alignment.
                if (value == EmbeddedStrings.GetString(-1352009606))
                {
                    horizontalAlign = AlignKind.Left;
                }
                else if (value == EmbeddedStrings.GetString(-1352009615))
                {
                    horizontalAlign = AlignKind.Right;
                }
                else if (value == EmbeddedStrings.GetString(-1352013960))
                {
                    horizontalAlign = AlignKind.Center;
                }
                else
                {
                    horizontalAlign = AlignKind.None;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351929564))
            {
                // Unrecognised relative-to values keep the previous choice, Text by default,
                // unlike the alignment branches, which fall back to None.
                if (value == EmbeddedStrings.GetString(-1351922298))
                {
                    horizontalRelative = AlignmentKind.Character;
                }
                else if (value == EmbeddedStrings.GetString(-1352015407) || value == EmbeddedStrings.GetString(-1352009515))
                {
                    horizontalRelative = AlignmentKind.Text;
                }
                else if (value == EmbeddedStrings.GetString(-1352009558))
                {
                    horizontalRelative = AlignmentKind.Page;
                }
                else if (value == EmbeddedStrings.GetString(-1352016523))
                {
                    horizontalRelative = AlignmentKind.Margin;
                }
                else if (value == EmbeddedStrings.GetString(-1351929468))
                {
                    horizontalRelative = AlignmentKind.LeftMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929425))
                {
                    horizontalRelative = AlignmentKind.RightMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929385))
                {
                    horizontalRelative = AlignmentKind.InnerMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929345))
                {
                    horizontalRelative = AlignmentKind.OuterMarginArea;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351928099))
            {
                // As with horizontal alignment, an unrecognised value resets to None, and the
                // numeric y offset is used.
                if (value == EmbeddedStrings.GetString(-1352009813))
                {
                    verticalAlign = AxisAlign.Start;
                }
                else if (value == EmbeddedStrings.GetString(-1352013960))
                {
                    verticalAlign = AxisAlign.Center;
                }
                else if (value == EmbeddedStrings.GetString(-1352014164))
                {
                    verticalAlign = AxisAlign.End;
                }
                else if (value == EmbeddedStrings.GetString(-1352014955))
                {
                    verticalAlign = AxisAlign.Inside;
                }
                else if (value == EmbeddedStrings.GetString(-1352015008))
                {
                    verticalAlign = AxisAlign.Outside;
                }
                else
                {
                    verticalAlign = AxisAlign.None;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1351929473))
            {
                // Unrecognised values keep the previous reference, Paragraph by default.
                if (value == EmbeddedStrings.GetString(-1352016523))
                {
                    verticalRelative = Fill.Margin;
                }
                else if (value == EmbeddedStrings.GetString(-1352009178))
                {
                    verticalRelative = Fill.Line;
                }
                else if (value == EmbeddedStrings.GetString(-1351929369))
                {
                    verticalRelative = Fill.Paragraph;
                }
                else if (value == EmbeddedStrings.GetString(-1352009558))
                {
                    verticalRelative = Fill.Page;
                }
                else if (value == EmbeddedStrings.GetString(-1351929385))
                {
                    verticalRelative = Fill.InnerMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929345))
                {
                    verticalRelative = Fill.OuterMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929830))
                {
                    verticalRelative = Fill.TopMarginArea;
                }
                else if (value == EmbeddedStrings.GetString(-1351929852))
                {
                    verticalRelative = Fill.BottomMarginArea;
                }
            }
            else if (parameter == EmbeddedStrings.GetString(-1352016269))
            {
                // TryParse writes 0 into zIndex when parsing fails, so a bad value also wipes out
                // a z-index set by an earlier pair.
                int.TryParse(value, out zIndex);
            }
            else if (parameter == EmbeddedStrings.GetString(-1351929448))
            {
                // Only two anchor values are recognised; anything else leaves the anchor unset.
                if (value == EmbeddedStrings.GetString(-1352014149))
                {
                    anchor = Alignment7.Center;
                }
                else if (value == EmbeddedStrings.GetString(-1352014164))
                {
                    anchor = Alignment7.End;
                }
            }
        }
        // Placement depends first on whether a constraint point was passed, then on the inline
        // flag.
        if (constraints is null)
        {
            if (isInline)
            {
                // An inline shape keeps only its size; the offsets, alignment, z-index and margins
                // collected above are not used.
                page.SetOwner(new SizeGeometry(new SizeD(width, height)));
            }
            else
            {
                // When no alignment keyword was given, each axis uses a numeric offset in points
                // from the chosen reference; otherwise the keyword alignment replaces the offset.
                // For example, x 72 with alignment None gives an offset of 72 points with the
                // default Text reference.
                Matrix horizontal = horizontalAlign == AlignKind.None ? new Matrix(x, UnitKind.Point, horizontalRelative) : new Matrix(horizontalAlign, horizontalRelative);
                AxisSpec verticalSpec = verticalAlign == AxisAlign.None ? new AxisSpec(y, UnitKind.Point, verticalRelative) : new AxisSpec(verticalAlign, verticalRelative);
                RenderSettings settings = new RenderSettings(horizontal, verticalSpec, new SizeD(width, height));
                page.SetOwner(settings);
                // A negative z-index puts the shape behind text with an order of 0. Zero or
                // positive values place it in front and keep the z-index as its order, so -5 gives
                // behind/0 and 3 gives in front/3.
                if (zIndex < 0)
                {
                    settings.Handler(ClipMode.BehindText);
                    settings.Count(0);
                }
                else
                {
                    settings.Handler(ClipMode.InFrontOfText);
                    settings.Count(zIndex);
                }

                // Supplied margins are clamped at zero, so -2 becomes 0, while omitted sides keep
                // the current values read from the settings.
                Margins currentMargin = settings.Maximum();
                settings.Maximum(new Margins(
                    marginLeft.HasValue ? (marginLeft.Value > 0 ? marginLeft.Value : 0) : currentMargin.left(),
                    marginTop.HasValue ? (marginTop.Value > 0 ? marginTop.Value : 0) : currentMargin.top(),
                    marginRight.HasValue ? (marginRight.Value > 0 ? marginRight.Value : 0) : currentMargin.right(),
                    marginBottom.HasValue ? (marginBottom.Value > 0 ? marginBottom.Value : 0) : currentMargin.bottom()
                    )
                    );
            }
        }
        else
        {
            // The position is stored as an offset from the constraint point: x 150 and y 40 with a
            // constraint point at (100, 10) give (50, 30). The inline flag, alignment, z-index and
            // margins are not used on this path.
            page.SetOwner(new ReferencePair(new Point2D(x - constraints.Value.X(), y - constraints.Value.Y()), new SizeD(width, height)));
        }
        // Auto layout and anchor only apply to DrawableShape nodes; for other nodes those pairs
        // are parsed and then dropped.
        if (page is DrawableShape shape)
        {
            ItemLayout layout = shape.Effects();
            if (autoLayout.HasValue)
            {
                layout.SetAutoLayout(autoLayout.Value);
            }
            if (anchor.HasValue)
            {
                layout.SetAlignment(anchor.Value);
            }
        }
    }

    /// <summary>
    /// Resolves one guide formula token to a number. The token can be a prefixed index into the
    /// earlier results or into the coordinates array, a named size derived from the constraint
    /// size, or an integer literal. Every case that cannot be resolved gives 0, and every value
    /// returned is a whole number even though the type is double.
    /// </summary>
    private double EvaluateOperand(string value, List<int> jobPerformoutcomes, int[] coordinates, SizeD constraints, bool isWitdh, bool isHeigth)
    {
        value = value.Trim();
        // For both prefixed forms the first character is dropped before the index is parsed. An
        // index at or past the end, such as 5 when only 3 results exist, yields 0, which is also
        // what a formula gets when it refers to a result not yet computed.
        if (value.StartsWith(EmbeddedStrings.GetString(-1351929765)))
        {
            if (int.TryParse(value.Substring(1), out var resultIndex) && resultIndex < jobPerformoutcomes.Count)
            {
                return jobPerformoutcomes[resultIndex];
            }
            return 0;
        }
        if (value.StartsWith(EmbeddedStrings.GetString(-1352013653)))
        {
            if (int.TryParse(value.Substring(1), out var coordinateIndex) && coordinateIndex < coordinates.Length)
            {
                return coordinates[coordinateIndex];
            }
            return 0;
        }
        // Named sizes are matched case-insensitively through ToLower, while the literal below is
        // parsed from the trimmed original.
        var name = value.ToLower();
        if (name == EmbeddedStrings.GetString(-1352013169))
        {
            // Sizes are truncated rather than rounded: a width of 200.7 gives 200, and its half
            // gives 100.
            return (int)constraints.Width();
        }
        if (name == EmbeddedStrings.GetString(-1352013181))
        {
            return (int)constraints.Height();
        }
        if (name == EmbeddedStrings.GetString(-1351929773))
        {
            return (int)(constraints.Width() / 2);
        }
        if (name == EmbeddedStrings.GetString(-1351929787))
        {
            return (int)(constraints.Height() / 2);
        }
        // These two names report the bool flags as 1 or 0.
        if (name == EmbeddedStrings.GetString(-1351929751))
        {
            return isWitdh ? 1 : 0;
        }
        if (name == EmbeddedStrings.GetString(-1351929737))
        {
            return isHeigth ? 1 : 0;
        }
        // The pixel forms convert the width or height from points before truncating to int.
        if (name == EmbeddedStrings.GetString(-1351929671))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Width(), UnitKind.Point, UnitKind.Pixel);
        }
        if (name == EmbeddedStrings.GetString(-1351929641))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Height(), UnitKind.Point, UnitKind.Pixel);
        }
        // This name is the constant 1, independent of the constraint size.
        if (name == EmbeddedStrings.GetString(-1351929659))
        {
            return 1;
        }
        // The EMU forms convert from points, and the half forms halve the size in points before
        // converting.
        if (name == EmbeddedStrings.GetString(-1351929618))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Width(), UnitKind.Point, UnitKind.Emu);
        }
        if (name == EmbeddedStrings.GetString(-1351929703))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Height(), UnitKind.Point, UnitKind.Emu);
        }
        if (name == EmbeddedStrings.GetString(-1351929719))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Width() / 2, UnitKind.Point, UnitKind.Emu);
        }
        if (name == EmbeddedStrings.GetString(-1351929690))
        {
            return (int)UnitConverter2.ConvertUnits(constraints.Height() / 2, UnitKind.Point, UnitKind.Emu);
        }
        // Any other token is read as an integer literal; decimals such as "2.5" fail to parse and
        // give 0.
        if (int.TryParse(value, out var number))
        {
            return number;
        }
        return 0;
    }

    /// <summary>
    /// Evaluates the guide formulas found under the element's first settings child and returns
    /// their results in evaluation order. Each formula is an operator token followed by operands.
    /// Operands are resolved by EvaluateOperand against the list built so far, so a formula can use
    /// the results of formulas before it but not after it. If no settings child exists the result
    /// is an empty array.
    /// </summary>
    private int[] EvaluateGuideValues(XElement styleElement, int[] coordinates, SizeD constraints, bool isWitdh, bool isHeigth)
    {
        styleElement = styleElement.Elements().FirstOrDefault(ElementPredicates.Instance.IsSettingsElement);
        if (styleElement is null)
        {
            return new int[] { };
        }
        string[] splittedOutcome;
        var jobPerformoutcomes = new List<int>();
        double outcomeDoble;
        string calculationType;
        // Formulas are processed strictly in document order, which is what makes index references
        // to earlier results work.
        foreach (var variableEl in styleElement.Elements().Where(ElementPredicates.Instance.IsCustomXmlElement))
        {
            var formula = XmlAttributeConverter.ReadAttributeByName<string>(variableEl, EmbeddedStrings.GetString(-1351929631));
            // An element with no formula, or whose formula has only one token, adds nothing to the
            // list, so each such element shifts the indices of later results down by one.
            if (!string.IsNullOrEmpty(formula))
            {
                splittedOutcome = formula.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (splittedOutcome.Length > 1)
                {
                    outcomeDoble = 0;
                    try
                    {
                        // The operator is chosen by at most the first four characters of the first
                        // token, so longer operator names are matched by that prefix.
                        calculationType = splittedOutcome[0].Substring(0, Math.Min(4, splittedOutcome[0].Length));
                        if (calculationType == EmbeddedStrings.GetString(-1351910977))
                        {
                            // This branch, the absolute-value branch and the square-root branch
                            // use only the first operand and ignore extra tokens. The other
                            // branches need an exact token count and otherwise leave the result at
                            // 0.
                            outcomeDoble = EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929065))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // Adds the first two operands and subtracts the third, rounding
                                // halves away from zero; 10, 5 and 3 give 12.
                                outcomeDoble = Math.Round(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) + EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) - EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), MidpointRounding.AwayFromZero);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929085))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // Multiplies the first two operands and divides by the third.
                                // Math.Round with 0 digits rounds halves to even, so 5, 1 and 2
                                // give 2.5 and then 2.
                                outcomeDoble = Math.Round(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) / EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), 0);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929075))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                // Takes the floor of the average: 3 and 4 give 3.5 and then 3,
                                // while -3 and -4 give -4.
                                outcomeDoble = Math.Floor((EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) + EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth)) / 2);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351911045))
                        {
                            outcomeDoble = Math.Abs(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth));
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1352031170))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                outcomeDoble = Math.Min(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1352031180))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                outcomeDoble = Math.Max(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929023))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // The first operand chooses between the second and third; zero
                                // counts as not positive and selects the third.
                                outcomeDoble = EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) > 0 ? EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) : EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351911011))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // Takes the floor of the length of a three-component vector: 3, 4
                                // and 0 give 5.
                                outcomeDoble = Math.Floor(Math.Sqrt(Math.Pow(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), 2) + Math.Pow(EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), 2) + Math.Pow(EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), 2)));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929034))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                // Atan2 gets the second operand as y and the first as x. The angle
                                // is then expressed in degrees times 65536, so 90 degrees is
                                // stored as 90 times 65536.
                                outcomeDoble = Math.Atan2(EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth));
                                outcomeDoble = Math.Floor(outcomeDoble * (180.0 / Math.PI) * 65536);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351911031))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                var angle = EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                // The angle operand uses the same 65536-per-degree units and is
                                // converted to radians before Sin. 100 with 5898240, which is 90
                                // degrees, gives 100.
                                angle = angle / 65536 * (Math.PI / 180);
                                outcomeDoble = Math.Floor(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * Math.Sin(angle));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351911065))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                var ang = EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                // Uses the same unit conversion as the sine branch, so 100 with
                                // 3932160, which is 60 degrees, gives 50.
                                ang = ang / 65536 * (Math.PI / 180);
                                outcomeDoble = Math.Floor(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * Math.Cos(ang));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929043))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // Scales the first operand by the cosine of the angle built from
                                // the third and second operands, with no 65536-unit conversion.
                                // 10, 5 and 0 give an angle of 0 and then 10.
                                var z = EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                var y = EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                var x = EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                outcomeDoble = Math.Atan2(z, y);
                                outcomeDoble = Math.Floor(x * Math.Cos(outcomeDoble));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929056))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                // Works like the previous branch but with sine: 10, 0 and 5 give a
                                // right angle and then 10.
                                outcomeDoble = Math.Atan2(EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth), EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth));
                                outcomeDoble = Math.Floor(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * Math.Sin(outcomeDoble));
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351910945))
                        {
                            // Takes the floor of a square root, so 10 gives 3.
                            outcomeDoble = Math.Floor(Math.Sqrt(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth)));
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929001))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                var base_coord = 65536d;
                                // Adds the first operand to the second minus the third, each
                                // scaled by 65536, with no flooring; 5, 1 and 0 give 65541.
                                outcomeDoble = EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) + (EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * base_coord) - (EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * base_coord);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1351929014))
                        {
                            if (splittedOutcome.Length == 4)
                            {
                                var x = EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                var y = EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);
                                // Scales the third operand by sqrt(1 - (x/y)^2) and floors it: 3,
                                // 5 and 10 give sqrt(0.64) = 0.8 and then 8.
                                outcomeDoble = EvaluateOperand(splittedOutcome[3], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * Math.Sqrt(1 - Math.Pow((x / y), 2));
                                outcomeDoble = Math.Floor(outcomeDoble);
                            }
                        }
                        else if (calculationType == EmbeddedStrings.GetString(-1352027520))
                        {
                            if (splittedOutcome.Length == 3)
                            {
                                var z = EvaluateOperand(splittedOutcome[2], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth);

                                // The angle again uses 65536-per-degree units, and the first
                                // operand is multiplied by its tangent and floored.
                                z = z / 65536 * (Math.PI / 180);
                                outcomeDoble = Math.Floor(EvaluateOperand(splittedOutcome[1], jobPerformoutcomes, coordinates, constraints, isWitdh, isHeigth) * Math.Tan(z));
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while evaluating records 0, so the formula still occupies
                        // its index.
                        outcomeDoble = 0;
                    }
                    // The double is truncated toward zero by the cast, and every formula with at
                    // least two tokens adds exactly one entry.
                    jobPerformoutcomes.Add((int)outcomeDoble);
                }
            }
        }
        return jobPerformoutcomes.ToArray();
    }

    /// <summary>
    /// Reads a comma list from the element's attribute into nullable integers, with one slot per
    /// comma-separated entry: "1,,x, 4" gives 1, null, null, 4. A missing or blank attribute gives
    /// an empty array.
    /// </summary>
    private int?[] ParseNullableIntList(XElement el)
    {
        string value = XmlAttributeConverter.ReadAttributeByName<string>(el, EmbeddedStrings.GetString(-1351928970));
        if (string.IsNullOrWhiteSpace(value))
        {
            return new int?[0];
        }
        string[] array = value.Split(new char[1] { ',' });
        int?[] array2 = new int?[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            string s = array[i];
            if (string.IsNullOrWhiteSpace(s) || !int.TryParse(s, out var result))
            {
                array2[i] = null;
                continue;
            }
            array2[i] = result;
        }
        return array2;
    }
}
