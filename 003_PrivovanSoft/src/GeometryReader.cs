/*
 * Turns a custom-geometry XML element into paths and a text rectangle on a CustomGeometry. Guide
 * formulas are collected first. Each path then sets the current width and height, and its
 * coordinates are resolved by name through GetValue and converted from EMU to points. GetValue
 * tries adjust values before guides. Guides keep their document order, so a formula only sees
 * guides defined before it, and computed values are cached in guideValues for the rest of one
 * ReadGeometry call. ReadAdjustValues is a separate static entry that fills a geometry's adjust
 * values from integer formulas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class GeometryReader
{
    readonly CustomGeometry geometry;

    //guides={names, formula}
    readonly Dictionary<string, List<object[]>> guides;

    //guides results values
    readonly Dictionary<string, double> guideValues;
    /// <summary>
    /// Size of the path being read, in EMU. ReadPaths sets it and GetValue reads it for the width-
    /// and height-based names, so guides evaluated later see the size of the latest path.
    /// </summary>
    double width;
    double height;

    /// <summary>
    /// Paths and the text rectangle are written into customGeometry, which is also where GetValue
    /// looks up adjust values.
    /// </summary>
    public GeometryReader(CustomGeometry customGeometry)
    {
        this.geometry = customGeometry;
        this.guides = new Dictionary<string, List<object[]>>();
        this.guideValues = new Dictionary<string, double>();
    }

    /// <summary>
    /// Records each guide child with a non-empty name and formula in document order. cu counts only
    /// accepted guides, so a skipped child does not use up an order number. A name defined twice
    /// keeps both entries in one list, and GetValue picks between them by order.
    /// </summary>
    void ReadGuides(XElement element)
    {
        int cu = 0;

        foreach (var f in element.Elements().Where(x => x.Name.LocalName == StringTable.Z(-1806852386)))
        {
            string name = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806740058));
            string formule = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806852560));

            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(formule))
            {
                if (!this.guides.ContainsKey(name))
                {
                    List<object[]> listForms = new List<object[]>();
                    listForms.Add(new object[] { cu, formule });

                    this.guides.Add(name, listForms);
                }
                else
                {
                    this.guides[name].Add(new object[] { cu, formule });
                }
                cu++;
            }
        }
    }

    /// <summary>
    /// Evaluates one guide formula. The first space-separated token selects the operation, and up
    /// to three later tokens are arguments. Each argument is resolved through GetValue at this
    /// guide's order and then cached by name. Missing arguments stay 0 and extra tokens are
    /// ignored; an empty formula or an unknown operator gives 0.
    /// </summary>
    double EvaluateFormula(int order, string formula)
    {
        IList<string> keys = formula.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (keys.Count == 0)
            return 0;

        var values = new double[3]; // tmp
        // keys.Count - 1 leaves out the operator token, and Math.Min caps the arguments at three.
        int count = Math.Min(3, keys.Count - 1);
        for (int n = 0; n < count; n++)
        {
            var key = keys[n + 1];
            double val;
            // A cached value takes precedence over order: once a name is resolved, every later
            // formula in the same ReadGeometry call reuses that value.
            if (!this.guideValues.TryGetValue(key, out val))
            {
                val = this.GetValue(order, key);
                this.guideValues[key] = val;
            }
            values[n] = val;
        }

        double p1 = values[0], p2 = values[1], p3 = values[2];

        string op = keys[0];
        // With arguments 10 20 5 this gives 10*20/5 = 40; the next two operators give 25 and 6.
        if (op == StringTable.Z(-1806760771)) return p1 * p2 / p3;
        if (op == StringTable.Z(-1806852571)) return p1 + p2 - p3;
        if (op == StringTable.Z(-1806852580)) return (p1 + p2) / p3;
        // Chooses by sign: p1 = -3 with p2 = 7 and p3 = 9 returns 9, because only p1 > 0 selects
        // p2.
        if (op == StringTable.Z(-1806852589)) return (p1 > 0 ? p2 : p3);
        if (op == StringTable.Z(-1806852598)) return Math.Abs(p1);
        // Angle of the vector (p1, p2) in 60000ths of a degree: p1 = 1 and p2 = 1 give 45 degrees,
        // so 2700000.
        if (op == StringTable.Z(-1806852608)) return Math.Atan2(p2, p1) * 180 / Math.PI * 60000;
        if (op == StringTable.Z(-1806852540)) return p1 * Math.Cos(Math.Atan2(p3, p2));
        // Here p2 is an angle in 60000ths of a degree and is converted to radians; p2 = 5400000 is
        // 90 degrees, so the result is about 0.
        if (op == StringTable.Z(-1806852490)) return p1 * Math.Cos(p2 / 60000 * Math.PI / 180);
        if (op == StringTable.Z(-1806743380)) return Math.Max(p1, p2);
        if (op == StringTable.Z(-1806743370)) return Math.Min(p1, p2);
        if (op == StringTable.Z(-1806852500)) return Math.Sqrt(p1 * p1 + p2 * p2 + p3 * p3);
        // Clamps p2 into the range p1..p3: the arguments 0, 150, 100 give 100, and 0, -5, 100 give
        // 0.
        if (op == StringTable.Z(-1806852510)) return (p2 < p1) ? p1 : ((p2 > p3) ? p3 : p2);
        if (op == StringTable.Z(-1806855751)) return p1 * Math.Sin(Math.Atan2(p3, p2));
        if (op == StringTable.Z(-1806852520)) return p1 * Math.Sin(p2 / 60000 * Math.PI / 180);
        if (op == StringTable.Z(-1806855762)) return Math.Sqrt(p1);
        if (op == StringTable.Z(-1806737864)) return p1 * Math.Tan(p2 / 60000 * Math.PI / 180);
        // Returns the first argument unchanged, so a guide can hold a constant or copy another
        // value.
        if (op == StringTable.Z(-1806852530)) return p1;

        return 0;
    }

    /// <summary>
    /// Resolves a token to a number. It tries, in turn, an integer literal, an adjust value of the
    /// geometry, a guide, the built-in edge names and the size-derived names below. Anything else,
    /// including null, yields 0.
    /// </summary>
    double GetValue(int order, string name)
    {
        if (name == null)
            return 0;

        int num = 0;
        // Only whole numbers parse here; a token such as 1.5 falls through to the name lookups.
        if (int.TryParse(name, out num))
        {
            return num;
        }

        if (this.geometry.AdjustValues.ContainsKey(name))
        {
            return this.geometry.AdjustValues[name];
        }

        if (this.guides.ContainsKey(name))
        {
            // Takes the last definition whose order is below the requested one, so a guide that
            // refers to its own name reads its earlier definition. Recursion only reaches guides
            // defined earlier, and with no earlier definition the value is 0. Callers outside
            // formulas pass int.MaxValue to get the latest definition.
            var data = this.guides[name].LastOrDefault(d => (int)d[0] < order);
            if (data == null)
                return 0;
            return this.EvaluateFormula((int)data[0], (string)data[1]);
        }

        switch (name)
        {
            // Edges of the current path box in EMU: left and top are 0, while right and bottom
            // equal width and height.
            case "w": return this.width;
            case "h": return this.height;
            case "l": return 0;
            case "t": return 0;
            case "r": return this.width;
            case "b": return this.height;
        }

        // The names from here on depend on the current width and height, so their results change
        // with each path.
        if (name == StringTable.Z(-1806855773)) return this.width / 2;
        if (name == StringTable.Z(-1806855782)) return this.height / 2;
        if (name == StringTable.Z(-1806855791)) return Math.Min(this.width, this.height);
        if (name == StringTable.Z(-1806855800)) return Math.Max(this.width, this.height);
        if (name == StringTable.Z(-1806855681)) return this.width / 2;
        if (name == StringTable.Z(-1806855691)) return this.height / 2;
        // 21600000 equals 360 × 60000, a full turn in the 60000ths-of-a-degree units the formulas
        // use. Integer division keeps these constants exact, for example 10800000 here.
        if (name == StringTable.Z(-1806855701)) return 21600000 / 2;
        if (name == StringTable.Z(-1806855711)) return this.width / 3;
        if (name == StringTable.Z(-1806855721)) return this.height / 3;
        if (name == StringTable.Z(-1806855731)) return 21600000 / 3;
        if (name == StringTable.Z(-1806855741)) return this.width / 4;
        if (name == StringTable.Z(-1806855879)) return this.height / 4;
        if (name == StringTable.Z(-1806855889)) return 21600000 / 4;
        if (name == StringTable.Z(-1806855899)) return this.width / 5;
        if (name == StringTable.Z(-1806855909)) return this.height / 5;
        if (name == StringTable.Z(-1806855919)) return this.width / 6;
        if (name == StringTable.Z(-1806855929)) return this.height / 6;
        if (name == StringTable.Z(-1806855811)) return this.width / 8;
        if (name == StringTable.Z(-1806855821)) return this.height / 8;
        if (name == StringTable.Z(-1806855831)) return 21600000 / 8;
        if (name == StringTable.Z(-1806855841)) return this.width / 10;
        if (name == StringTable.Z(-1806855852)) return this.width / 32;
        if (name == StringTable.Z(-1806855863)) return this.height / 10;
        if (name == StringTable.Z(-1806856002)) return this.height / 32;
        if (name == StringTable.Z(-1806856013)) return 3 * 21600000 / 4;
        if (name == StringTable.Z(-1806856024)) return 3 * 21600000 / 8;
        if (name == StringTable.Z(-1806856035)) return 5 * 21600000 / 8;
        if (name == StringTable.Z(-1806856046)) return 7 * 21600000 / 8;
        // These use the shorter side: for a 200 by 100 box this one returns 50.
        if (name == StringTable.Z(-1806856057)) return Math.Min(this.width, this.height) / 2;
        if (name == StringTable.Z(-1806855940)) return Math.Min(this.width, this.height) / 4;
        if (name == StringTable.Z(-1806855951)) return Math.Min(this.width, this.height) / 6;
        if (name == StringTable.Z(-1806855962)) return Math.Min(this.width, this.height) / 8;
        if (name == StringTable.Z(-1806855973)) return Math.Min(this.width, this.height) / 10;
        if (name == StringTable.Z(-1806855985)) return Math.Min(this.width, this.height) / 16;
        if (name == StringTable.Z(-1806855997)) return Math.Min(this.width, this.height) / 32;

        return 0;
    }

    /// <summary>
    /// Reads the point children of a path command, resolving x and y through GetValue and
    /// converting them from EMU to points. The array is sized by the number of point children. A
    /// point missing a coordinate is skipped and leaves a default Point in a trailing slot, so the
    /// callers' length checks count children, not complete points.
    /// </summary>
    Point[] ReadPoints(XElement element)
    {
        var ss = element.Elements().Where(x => x.Name.LocalName == StringTable.Z(-1806751983));
        int count = ss.Count();
        if (count == 0)
            return new Point[0];

        var points = new Point[count];
        int i = 0;

        foreach (var f in ss)
        {
            string xs = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806815685));
            string ys = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806856137));

            if (!string.IsNullOrEmpty(xs) && !string.IsNullOrEmpty(ys))
            {
                double x = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, xs), LengthUnit.Emu);
                double y = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, ys), LengthUnit.Emu);

                points[i++] = new Point(x, y);
            }
        }

        return points;
    }

    /// <summary>
    /// Replays the command children of one path onto t in document order. Move and line commands
    /// need exactly one point, the quadratic curve two and the cubic curve three; a command with
    /// any other count is skipped silently.
    /// </summary>
    void ReadPathCommands(XElement element, CustomPath t)
    {
        foreach (var f in element.Elements())
        {
            string name = f.Name.LocalName;
            if (name == StringTable.Z(-1806856145))
            {
                t.ClosePath();
            }
            else if (name == StringTable.Z(-1806856157))
            {
                var ps = this.ReadPoints(f);
                if (ps.Length == 1)
                    t.MoveTo(ps[0]);
            }
            else if (name == StringTable.Z(-1806856170))
            {
                var ps = this.ReadPoints(f);
                if (ps.Length == 1)
                    t.AddLine(ps[0]);
            }
            else if (name == StringTable.Z(-1806856181))
            {
                string wR = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806856098));
                string hR = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806856107));
                string stAng = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806856116));
                string swAng = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806856128));

                if (!string.IsNullOrEmpty(wR) && !string.IsNullOrEmpty(hR) && !string.IsNullOrEmpty(stAng) && !string.IsNullOrEmpty(swAng))
                {
                    // Angles are stored in 60000ths of a degree, so dividing gives degrees, and
                    // the radii go from EMU to points. AddArc receives the height radius first and
                    // the width radius last.
                    double stA = this.GetValue(int.MaxValue, stAng) / 60000;
                    double swA = this.GetValue(int.MaxValue, swAng) / 60000;
                    double hRp = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, hR), LengthUnit.Emu);
                    double wRp = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, wR), LengthUnit.Emu);
                    t.AddArc(hRp, stA, swA, wRp);
                }
            }
            else if (name == StringTable.Z(-1806856065))
            {
                var ps = this.ReadPoints(f);
                if (ps.Length == 2)
                    t.AddQuadBezier(ps[0], ps[1]);
            }
            else if (name == StringTable.Z(-1806856081))
            {
                var ps = this.ReadPoints(f);
                if (ps.Length == 3)
                    t.AddCubicBezier(ps[0], ps[1], ps[2]);
            }
        }
    }

    /// <summary>
    /// Adds one path per matching child, first fixing width and height in EMU so that size-based
    /// names in its coordinates resolve against this path.
    /// </summary>
    void ReadPaths(XElement element)
    {
        var xs = element.Elements().Where(x => x.Name.LocalName == StringTable.Z(-1806852395));

        foreach (var f in xs)
        {
            string ws = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806853657));
            string hs = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806855244));

            // Without both size attributes, the path takes the layout size of geometry.Z(),
            // converted from points to EMU, or a 1-point square when Z() is null.
            if (string.IsNullOrEmpty(ws) || string.IsNullOrEmpty(hs))
            {
                if (this.geometry.Z() != null)
                {
                    this.width = LengthUnitConverter.Convert(this.geometry.Z().Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu);
                    this.height = LengthUnitConverter.Convert(this.geometry.Z().Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu);
                }
                else
                {
                    this.width = this.height = LengthUnitConverter.Convert(1, LengthUnit.Point, LengthUnit.Emu);
                }
            }
            else
            {
                // Given sizes may themselves be guide or adjust names; they are resolved with
                // int.MaxValue so the latest guide definitions apply.
                this.width = this.GetValue(int.MaxValue, ws);
                this.height = this.GetValue(int.MaxValue, hs);
            }

            var t = this.geometry.AddPath(new Size(LengthUnitConverter.ToPoints(this.width, LengthUnit.Emu), LengthUnitConverter.ToPoints(this.height, LengthUnit.Emu)));

            // Each flag is looked up unqualified, then in the WordNamespaces.k namespace, and
            // otherwise defaulted: stroke on and normal fill.
            t.Stroke = ValueConverter.ReadAttributeByName<bool?>(f, StringTable.Z(-1806760489)) ?? ValueConverter.ReadAttribute<bool?>(f, WordNamespaces.k, StringTable.Z(-1806760489)) ?? true;
            t.FillMode = ValueConverter.ReadAttributeByName<PathFillMode?>(f, StringTable.Z(-1806761977)) ?? ValueConverter.ReadAttribute<PathFillMode?>(f, WordNamespaces.k, StringTable.Z(-1806761977)) ?? PathFillMode.Normal;

            this.ReadPathCommands(f, t);
        }
    }

    /// <summary>
    /// Entry point. It clears the value cache, then reads guides, paths and the text rectangle in
    /// that order. Paths need the guides, and the rectangle uses the width and height left by the
    /// last path read.
    /// </summary>
    public void ReadGeometry(XElement element)
    {
        this.guideValues.Clear();

        var q = element.Elements().FirstOrDefault(x => x.Name.LocalName == StringTable.Z(-1806852406));
        if (q != null)
            this.ReadGuides(q);

        var qq = element.Elements().FirstOrDefault(x => x.Name.LocalName == StringTable.Z(-1806852546));
        if (qq != null)
            this.ReadPaths(qq);

        var r = element.Elements().FirstOrDefault(x => x.Name.LocalName == StringTable.Z(-1806747466));
        if (r != null)
        {
            // Each edge is resolved like a point coordinate, and a missing attribute gives null
            // and so 0. Edges of 0, 0, 100 and 50 points produce a rectangle 100 wide and 50 high
            // at the origin.
            double ll = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, ValueConverter.ReadAttributeByName<string>(r, StringTable.Z(-1806855252))), LengthUnit.Emu);
            double tt = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, ValueConverter.ReadAttributeByName<string>(r, StringTable.Z(-1806762236))), LengthUnit.Emu);
            double rr = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, ValueConverter.ReadAttributeByName<string>(r, StringTable.Z(-1806869933))), LengthUnit.Emu);
            double bb = LengthUnitConverter.ToPoints(this.GetValue(int.MaxValue, ValueConverter.ReadAttributeByName<string>(r, StringTable.Z(-1806730283))), LengthUnit.Emu);

            this.geometry.TextBoundingBox = new Rectangle(ll, tt, rr - ll, bb - tt);
        }
    }

    /// <summary>
    /// Fills geometry.AdjustValues from the same child elements and attributes that ReadGuides
    /// reads, keeping only the integer in the second token of the formula. For example, a formula
    /// whose second token is 50000 stores 50000. Without overwrite, names already present keep
    /// their value.
    /// </summary>
    public static void ReadAdjustValues(XElement element, Geometry geometry, bool overwrite)
    {
        foreach (var f in element.Elements().Where(x => x.Name.LocalName == StringTable.Z(-1806852386)))
        {
            string name = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806740058));
            string formule = ValueConverter.ReadAttributeByName<string>(f, StringTable.Z(-1806852560));

            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(formule))
            {
                if (overwrite || !geometry.AdjustValues.ContainsKey(name))
                {
                    // Splitting on single spaces keeps empty tokens, so a double space leaves an
                    // empty second token that fails to parse, and the entry is skipped.
                    IList<string> fff = formule.Split(' ');
                    if (fff.Count >= 2)
                    {
                        int num = 0;
                        if (int.TryParse(fff[1], out num))
                        {
                            geometry.AdjustValues[name] = num;
                        }
                    }
                }
            }
        }
    }
}
