/*
 * Builds a shape's geometry from an XML description. Named guide formulas are collected first,
 * then each path element becomes a path on the shape, and an optional rectangle element sets the
 * shape's clip. Formulas are not precomputed: ResolveValue evaluates a guide each time it is
 * referenced, recursing through Evaluate, and an ordinal stored with each guide limits a reference
 * to earlier definitions. The width and height fields are shared state that ReadPaths sets for
 * each path, so built-in size names resolve against the path currently being read.
 * LoadVariableOverrides is a separate static pass that copies integer guide values into a context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class FormulaReader
{
    private ShapeCollection2 shape;
    /// <summary>
    /// Maps a guide name to every definition of it in document order, each stored as {ordinal,
    /// formula string}. Duplicate names keep all their entries.
    /// </summary>
    private Dictionary<string, List<object[]>> guides;
    /// <summary>
    /// Size of the current path in Emu units, set by ReadPaths and read by the built-in names in
    /// ResolveValue; both are 0 until the first path is read.
    /// </summary>
    private double width;
    private double height;

    public FormulaReader(ShapeCollection2 shape)
    {
        this.shape = shape;
        this.guides = new Dictionary<string, List<object[]>>();
    }

    /// <summary>
    /// Ordinals count only guides that have both a name and a formula, so skipped elements use no
    /// number. For example, guides a, b, a yield a → [(0, f0), (2, f2)] and b → [(1, f1)].
    /// </summary>
    private void ReadGuides(XElement element)
    {
        int num = 0;
        foreach (XElement current in from k in element.Elements()
        where k.Name.LocalName == EmbeddedStrings.GetString(-1351911153)
        select k)
        {
            string text = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1352025810));
            string text2 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351911135));
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
            {
                if (!this.guides.ContainsKey(text))
                {
                    List<object[]> list = new List<object[]>();
                    list.Add(new object[]
                    {
                        num,
                        text2
                    });
                    this.guides.Add(text, list);
                }
                else
                {
                    this.guides[text].Add(new object[]
                    {
                        num,
                        text2
                    });
                }
                num++;
            }
        }
    }

    /// <summary>
    /// Treats the first space-separated token as the operator and resolves up to three following
    /// tokens as arguments at the given ordinal; missing arguments stay 0 and extra tokens are
    /// ignored. Operators are matched by length and first character, then by exact text. An unknown
    /// operator or an empty formula yields 0. Because this is double arithmetic, a zero divisor
    /// gives infinity or NaN rather than an exception.
    /// </summary>
    private double Evaluate(int index, string formula)
    {
        IList<string> list = formula.Split(new char[]
        {
            ' '
        }, StringSplitOptions.RemoveEmptyEntries);
        if (list.Count == 0)
        {
            return 0.0;
        }
        double[] array = new double[3];
        // For a formula of three tokens such as "op x y", the loop runs twice and the third
        // argument stays 0.
        for (int i = 0; i < Math.Min(3, list.Count - 1); i++)
        {
            array[i] = this.ResolveValue(index, list[i + 1]);
        }
        double result = array[0];
        double result2 = array[1];
        double result3 = array[2];
        string text = list[0];
        if (text != null)
        {
            switch (text.Length)
            {
                case 2:
                    switch (text[0])
                    {
                        case '*':
                            if (!(text == EmbeddedStrings.GetString(-1352013817)))
                            {
                                break;
                            }
                            // Two-character operator starting with '*': multiply then divide, a *
                            // b / c.
                            return result * result2 / result3;
                        case '+':
                            // Two operators start with '+': the first match returns a + b - c, the
                            // second (a + b) / c.
                            if (!(text == EmbeddedStrings.GetString(-1351911084)))
                            {
                                if (!(text == EmbeddedStrings.GetString(-1351911091)))
                                {
                                    break;
                                }
                                return (result + result2) / result3;
                            }
                            else
                            {
                                return result + result2 - result3;
                            }
                        case '?':
                            if (!(text == EmbeddedStrings.GetString(-1351911102)))
                            {
                                break;
                            }
                            // Conditional: returns b when a is positive, otherwise c. NaN counts
                            // as not positive.
                            if (!(result > 0.0))
                            {
                                return result3;
                            }
                            return result2;
                    }
                    break;
                case 3:
                    switch (text[0])
                    {
                        case 'a':
                            if (!(text == EmbeddedStrings.GetString(-1351911045)))
                            {
                                if (!(text == EmbeddedStrings.GetString(-1351911055)))
                                {
                                    break;
                                }
                                // Angle of the vector (a, b), converted from radians to degrees
                                // and then multiplied by 60000. For example, a = 0 and b = 1 give
                                // 90 degrees, returned as 5,400,000.
                                return Math.Atan2(result2, result) * 180.0 / 3.1415926535897931 * 60000.0;
                            }
                            else
                            {
                                // Absolute value of the first argument.
                                return Math.Abs(result);
                            }
                        case 'c':
                            if (!(text == EmbeddedStrings.GetString(-1351911065)))
                            {
                                break;
                            }
                            // The angle argument is in 1/60000 of a degree, so it is divided by
                            // 60000 and converted to radians before Cos. The sine and tangent
                            // cases use the same conversion.
                            return result * Math.Cos(result2 / 60000.0 * 3.1415926535897931 / 180.0);
                        case 'm':
                            if (!(text == EmbeddedStrings.GetString(-1352031180)))
                            {
                                if (!(text == EmbeddedStrings.GetString(-1352031170)))
                                {
                                    if (!(text == EmbeddedStrings.GetString(-1351911011)))
                                    {
                                        break;
                                    }
                                    // Three-argument length: square root of a² + b² + c².
                                    return Math.Sqrt(result * result + result2 * result2 + result3 * result3);
                                }
                                else
                                {
                                    return Math.Min(result, result2);
                                }
                            }
                            else
                            {
                                return Math.Max(result, result2);
                            }
                        case 'p':
                            if (!(text == EmbeddedStrings.GetString(-1351911021)))
                            {
                                break;
                            }
                            // Clamps b into [a, c]: below a it returns a, above c it returns c.
                            // For example, a = 2, b = 5, c = 4 returns 4.
                            if (!(result2 < result))
                            {
                                if (!(result2 > result3))
                                {
                                    return result2;
                                }
                                return result3;
                            }
                            return result;
                        case 's':
                            if (!(text == EmbeddedStrings.GetString(-1351911031)))
                            {
                                break;
                            }
                            return result * Math.Sin(result2 / 60000.0 * 3.1415926535897931 / 180.0);
                        case 't':
                            if (!(text == EmbeddedStrings.GetString(-1352027520)))
                            {
                                break;
                            }
                            return result * Math.Tan(result2 / 60000.0 * 3.1415926535897931 / 180.0);
                        case 'v':
                            if (!(text == EmbeddedStrings.GetString(-1351910977)))
                            {
                                break;
                            }
                            // Returns its first argument unchanged.
                            return result;
                    }
                    break;
                case 4:
                    switch (text[0])
                    {
                        case 'c':
                            if (!(text == EmbeddedStrings.GetString(-1351910987)))
                            {
                                break;
                            }
                            // Scales a by the cosine of the angle of the vector (b, c). This
                            // equals a * b / sqrt(b² + c²) when b and c are not both zero.
                            return result * Math.Cos(Math.Atan2(result3, result2));
                        case 's':
                            if (!(text == EmbeddedStrings.GetString(-1351911000)))
                            {
                                if (!(text == EmbeddedStrings.GetString(-1351910945)))
                                {
                                    break;
                                }
                                // Square root of a; a negative a yields NaN.
                                return Math.Sqrt(result);
                            }
                            else
                            {
                                // Computes a * sin(atan2(c, b)), which equals a * c / sqrt(b² +
                                // c²) when b and c are not both zero.
                                return result * Math.Sin(Math.Atan2(result3, result2));
                            }
                    }
                    break;
            }
        }
        return 0.0;
    }

    /// <summary>
    /// Resolves a token in this order: integer literal, a value already on the shape, a guide, then
    /// a built-in size name. Anything unmatched resolves to 0. Only whole numbers parse as
    /// literals, so a token like "1.5" falls through to the name lookups. A shape value hides a
    /// guide with the same name.
    /// </summary>
    private double ResolveValue(int index, string name)
    {
        int num = 0;
        if (int.TryParse(name, out num))
        {
            return (double)num;
        }
        if (this.shape.GetValues().ContainsKey(name))
        {
            return this.shape.GetValues()[name];
        }
        if (this.guides.ContainsKey(name))
        {
            // Picks the latest definition whose ordinal is below index. A guide that refers to its
            // own name therefore reaches the previous definition, and each recursive step uses a
            // smaller ordinal. Callers outside formulas pass int.MaxValue to get the last
            // definition.
            object[] array = Enumerable.LastOrDefault<object[]>(this.guides[name], (object[] k) => (int)k[0] < index);
            if (array == null)
            {
                // A name whose only definitions come at or after index resolves to 0.
                return 0.0;
            }
            // Evaluated anew on every reference; nothing is cached, so a guide referenced many
            // times is recomputed each time.
            return this.Evaluate((int)array[0], (string)array[1]);
        }
        if (name != null)
        {
            switch (name.Length)
            {
                // Single-letter names: two give the height, two give 0 and two give the width of
                // the current path.
                case 1:
                    switch (name[0])
                    {
                        case 'b':
                        case 'h':
                            return this.height;
                        case 'l':
                        case 't':
                            return 0.0;
                        case 'r':
                        case 'w':
                            return this.width;
                    }
                    break;
                // Two-character names return half the width or half the height, or the larger or
                // smaller of the two sides.
                case 2:
                    switch (name[0])
                    {
                        case 'h':
                            if (name == EmbeddedStrings.GetString(-1351910958))
                            {
                                return this.width / 2.0;
                            }
                            break;
                        case 'l':
                            if (name == EmbeddedStrings.GetString(-1351910919))
                            {
                                return Math.Max(this.width, this.height);
                            }
                            break;
                        case 's':
                            if (name == EmbeddedStrings.GetString(-1351910976))
                            {
                                return Math.Min(this.width, this.height);
                            }
                            break;
                        case 'v':
                            if (name == EmbeddedStrings.GetString(-1351910965))
                            {
                                return this.height / 2.0;
                            }
                            break;
                    }
                    break;
                // Three-character names dispatch on their last character, which is the divisor in
                // the width or height fractions. Some of them also return fixed constants.
                case 3:
                    switch (name[2])
                    {
                        case '2':
                            if (name == EmbeddedStrings.GetString(-1351910930))
                            {
                                return this.width / 2.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351910940))
                            {
                                return this.height / 2.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911398))
                            {
                                return 1.08e+07;
                            }
                            break;
                        case '3':
                            if (name == EmbeddedStrings.GetString(-1351911408))
                            {
                                return this.width / 3.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911418))
                            {
                                return this.height / 3.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911364))
                            {
                                return 7.2e+06;
                            }
                            break;
                        case '4':
                            if (name == EmbeddedStrings.GetString(-1351911374))
                            {
                                return this.width / 4.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911384))
                            {
                                return this.height / 4.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911330))
                            {
                                return 5.4e+06;
                            }
                            break;
                        case '5':
                            if (name == EmbeddedStrings.GetString(-1351911340))
                            {
                                return this.width / 5.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911350))
                            {
                                return this.height / 5.0;
                            }
                            break;
                        case '6':
                            if (name == EmbeddedStrings.GetString(-1351911360))
                            {
                                return this.width / 6.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911306))
                            {
                                return this.height / 6.0;
                            }
                            break;
                        case '8':
                            if (name == EmbeddedStrings.GetString(-1351911316))
                            {
                                return this.width / 8.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911326))
                            {
                                return this.height / 8.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911272))
                            {
                                return 2.7e+06;
                            }
                            break;
                    }
                    break;
                // Four-character names starting with a digit return fixed constants. The others
                // give width or height over 10 or 32, or the shorter side over 2, 4, 6 or 8.
                case 4:
                    switch (name[0])
                    {
                        case '3':
                            if (name == EmbeddedStrings.GetString(-1351911262))
                            {
                                return 1.62e+07;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911207))
                            {
                                return 8.1e+06;
                            }
                            break;
                        case '5':
                            if (name == EmbeddedStrings.GetString(-1351911220))
                            {
                                return 1.35e+07;
                            }
                            break;
                        case '7':
                            if (name == EmbeddedStrings.GetString(-1351911229))
                            {
                                return 1.89e+07;
                            }
                            break;
                        case 'h':
                            if (name == EmbeddedStrings.GetString(-1351911240))
                            {
                                return this.height / 10.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911249))
                            {
                                return this.height / 32.0;
                            }
                            break;
                        case 's':
                            if (name == EmbeddedStrings.GetString(-1351911178))
                            {
                                return Math.Min(this.width, this.height) / 2.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911187))
                            {
                                return Math.Min(this.width, this.height) / 4.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911200))
                            {
                                return Math.Min(this.width, this.height) / 6.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351910633))
                            {
                                return Math.Min(this.width, this.height) / 8.0;
                            }
                            break;
                        case 'w':
                            if (name == EmbeddedStrings.GetString(-1351911282))
                            {
                                return this.width / 10.0;
                            }
                            if (name == EmbeddedStrings.GetString(-1351911291))
                            {
                                return this.width / 32.0;
                            }
                            break;
                    }
                    break;
                // Five-character names divide the shorter side by 10, 32 or 16, depending on the
                // last character.
                case 5:
                    switch (name[4])
                    {
                        case '0':
                            if (name == EmbeddedStrings.GetString(-1351910646))
                            {
                                return Math.Min(this.width, this.height) / 10.0;
                            }
                            break;
                        case '2':
                            if (name == EmbeddedStrings.GetString(-1351910606))
                            {
                                return Math.Min(this.width, this.height) / 32.0;
                            }
                            break;
                        case '6':
                            if (name == EmbeddedStrings.GetString(-1351910594))
                            {
                                return Math.Min(this.width, this.height) / 16.0;
                            }
                            break;
                    }
                    break;
            }
        }
        return 0.0;
    }

    /// <summary>
    /// Returns one point per matching child element, with both coordinates resolved as formulas and
    /// converted from Emu to points. The array is sized by the element count before attributes are
    /// checked. An element lacking either attribute therefore leaves a default point at the end,
    /// and it still counts toward the length that callers test.
    /// </summary>
    private PointD[] ReadPoints(XElement element)
    {
        IEnumerable<XElement> enumerable = Enumerable.Where<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1352021029));
        int num = enumerable.Count<XElement>();
        if (num == 0)
        {
            return new PointD[0];
        }
        PointD[] array = new PointD[num];
        int num2 = 0;
        foreach (var current in enumerable)
        {
            string text = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1352088955));
            string text2 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351912703));
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
            {
                // Passing int.MaxValue lets a coordinate see the last definition of every guide.
                double num3 = UnitConverter.ToPoints(this.ResolveValue(2147483647, text), PointUnit.Emu);
                double num4 = UnitConverter.ToPoints(this.ResolveValue(2147483647, text2), PointUnit.Emu);
                array[num2++] = new PointD(num3, num4);
            }
        }
        return array;
    }

    /// <summary>
    /// Appends commands to the path in document order. Each command kind needs an exact point count
    /// (1 for move and line, 2 for quadratic, 3 for cubic) and is skipped without notice otherwise.
    /// Unknown elements are also skipped.
    /// </summary>
    private void ReadPathCommands(XElement element, PathBuilder3 path)
    {
        foreach (var current in element.Elements())
        {
            string localName = current.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351910618))
            {
                path.Close();
            }
            else if (localName == EmbeddedStrings.GetString(-1351910566))
            {
                PointD[] array = this.ReadPoints(current);
                if (array.Length == 1)
                {
                    path.MoveTo(array[0]);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351910577))
            {
                PointD[] array = this.ReadPoints(current);
                if (array.Length == 1)
                {
                    path.LineTo(array[0]);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351910590))
            {
                string text = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351910505));
                string text2 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351910516));
                string text3 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351910523));
                string text4 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351910471));
                if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2) || string.IsNullOrEmpty(text3) || string.IsNullOrEmpty(text4))
                {
                    continue;
                }
                // Both angle attributes are divided by 60000, giving degrees under the same
                // scaling Evaluate uses for angles.
                double num = this.ResolveValue(2147483647, text3) / 60000.0;
                double num2 = this.ResolveValue(2147483647, text4) / 60000.0;
                // Arguments go in this order: the second-read attribute, the two angles in read
                // order, then the first-read attribute. Only the two size values go through the
                // Emu-to-points conversion.
                path.ArcTo(UnitConverter.ToPoints(this.ResolveValue(2147483647, text2), PointUnit.Emu), num, num2, UnitConverter.ToPoints(this.ResolveValue(2147483647, text), PointUnit.Emu));
            }
            else if (localName == EmbeddedStrings.GetString(-1351910538))
            {
                PointD[] array = this.ReadPoints(current);
                if (array.Length == 2)
                {
                    path.QuadraticBezierTo(array[0], array[1]);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351910554))
            {
                PointD[] array = this.ReadPoints(current);
                if (array.Length == 3)
                {
                    path.CubicBezierTo(array[0], array[1], array[2]);
                }
            }
        }
    }

    /// <summary>
    /// For each path element, sets the shared width and height first, so guide formulas evaluated
    /// for its commands see this path's size.
    /// </summary>
    private void ReadPaths(XElement element)
    {
        foreach (XElement current in Enumerable.Where<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1351911164)))
        {
            string text = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351912079));
            string text2 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351910483));
            // If either size attribute is missing, the size falls back to the source page bounds
            // converted from points to Emu. When there is no source, both sides become one point
            // in Emu.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
            {
                if (((ContextBase)this.shape).GetSource() != null)
                {
                    this.width = UnitConverter.ConvertUnits(((ContextBase)this.shape).GetSource().GetPage().GetBounds().Width(), PointUnit.Point, PointUnit.Emu);
                    this.height = UnitConverter.ConvertUnits(((ContextBase)this.shape).GetSource().GetPage().GetBounds().Height(), PointUnit.Point, PointUnit.Emu);
                }
                else
                {
                    this.width = (this.height = UnitConverter.ConvertUnits(1.0, PointUnit.Point, PointUnit.Emu));
                }
            }
            else
            {
                this.width = this.ResolveValue(2147483647, text);
                this.height = this.ResolveValue(2147483647, text2);
            }
            // The path is created with its size in points, while width and height stay in Emu for
            // formula evaluation.
            PathBuilder3 path = this.shape.CreateElement(new DoublePoint(UnitConverter.ToPoints(this.width, PointUnit.Emu), UnitConverter.ToPoints(this.height, PointUnit.Emu)));
            // Checks the unqualified attribute first and the namespaced one second; with neither
            // present, stroking defaults to on.
            bool? stroke = AttributeValueConverters.ReadNamedAttribute<bool?>(current, EmbeddedStrings.GetString(-1352013471))
                ?? AttributeValueConverters.ReadLocalNamedAttribute<bool?>(current, XmlNamespaces2.CoreNamespace, EmbeddedStrings.GetString(-1352013471));
            path.SetStroke(stroke ?? true);
            PathMode? fill = AttributeValueConverters.ReadNamedAttribute<PathMode?>(current, EmbeddedStrings.GetString(-1352012591))
                ?? AttributeValueConverters.ReadLocalNamedAttribute<PathMode?>(current, XmlNamespaces2.CoreNamespace, EmbeddedStrings.GetString(-1352012591));
            // Fill falls back to PathMode.Normal in the same way.
            path.SetFill(fill ?? PathMode.Normal);
            this.ReadPathCommands(current, path);
        }
    }

    /// <summary>
    /// Guides must be read before paths, since path coordinates resolve guide names. The clip
    /// rectangle comes last and resolves against the width and height left by the final path, or 0
    /// when there were no paths.
    /// </summary>
    public void ReadDocument(XElement element)
    {
        XElement xElement = Enumerable.FirstOrDefault<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1351911109));
        if (xElement != null)
        {
            this.ReadGuides(xElement);
        }
        XElement xElement2 = Enumerable.FirstOrDefault<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1351911121));
        if (xElement2 != null)
        {
            this.ReadPaths(xElement2);
        }
        XElement xElement3 = Enumerable.FirstOrDefault<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1352018882));
        if (xElement3 != null)
        {
            double num = UnitConverter.ToPoints(this.ResolveValue(2147483647, AttributeValueConverters.ReadNamedAttribute<string>(xElement3, EmbeddedStrings.GetString(-1351910491))), PointUnit.Emu);
            double num2 = UnitConverter.ToPoints(this.ResolveValue(2147483647, AttributeValueConverters.ReadNamedAttribute<string>(xElement3, EmbeddedStrings.GetString(-1352133684))), PointUnit.Emu);
            double num3 = UnitConverter.ToPoints(this.ResolveValue(2147483647, AttributeValueConverters.ReadNamedAttribute<string>(xElement3, EmbeddedStrings.GetString(-1351896803))), PointUnit.Emu);
            double num4 = UnitConverter.ToPoints(this.ResolveValue(2147483647, AttributeValueConverters.ReadNamedAttribute<string>(xElement3, EmbeddedStrings.GetString(-1352034401))), PointUnit.Emu);
            // The four attributes are treated as left, top, right and bottom. For example, 10, 20,
            // 110, 70 in points give a rectangle at (10, 20) of size 100 by 50.
            this.shape.ClipRect(new DoubleRect?(new DoubleRect(num, num2, num3 - num, num4 - num2)));
        }
    }

    /// <summary>
    /// Copies guide values into the context without evaluating any formulas. Only a formula whose
    /// second token is an integer literal contributes, and that integer is stored under the guide's
    /// name. With overwrite false, names already present are left alone, so the first of several
    /// duplicates wins. With overwrite true, the last one wins.
    /// </summary>
    public static void LoadVariableOverrides(XElement element, ContextBase context, bool overwrite)
    {
        foreach (var current in Enumerable.Where<XElement>(element.Elements(), (XElement k) => k.Name.LocalName == EmbeddedStrings.GetString(-1351911153)))
        {
            string text = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1352025810));
            string text2 = AttributeValueConverters.ReadNamedAttribute<string>(current, EmbeddedStrings.GetString(-1351911135));
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
            {
                if (overwrite || !context.GetValues().ContainsKey(text))
                {
                    // Splitting on single spaces keeps empty tokens, so two spaces after the
                    // operator make the second token empty and the entry is skipped. A formula
                    // such as "op 50000" stores 50000.
                    IList<string> list = text2.Split(' ');
                    if (list.Count >= 2)
                    {
                        int num = 0;
                        if (int.TryParse(list[1], out num))
                        {
                            context.GetValues()[text] = num;
                        }
                    }
                }
            }
        }
    }

}
