/*
 * Builds a CustomGeometry from a DrawingML custom-geometry element. ReadShape first loads the
 * named guide formulas, then reads each path with its size and drawing commands, then the text
 * rectangle. Every coordinate, radius or angle in the XML is a string that AdjV turns into a
 * number: an integer literal, an adjust value already on the geometry, a guide formula evaluated
 * on demand through Guide, or a built-in name derived from the current path size. Guides are
 * evaluated only when read, so the _pathW and _pathH set by LoadPathLst decide every
 * size-dependent guide value. ReadAdjustValues is a separate static step that copies integer
 * adjust values onto a geometry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using PrivovanSoft.Excel;
using PrivovanSoft.Excel.Drawing;

internal sealed class CustomGeometryBuilder
{
	CustomGeometry geom;
	/// <summary>
	/// Maps a guide name to its (order index, formula text) pairs; a name defined more than once
	/// keeps every definition in document order.
	/// </summary>
	Dictionary<string, List<object[]>> dAdjXml;
	/// <summary>
	/// Width and height of the path being loaded, in EMU, read by the built-in names such as w, h,
	/// ss, hd2 and wd4.
	/// </summary>
	double _pathW;
	double _pathH;

	public CustomGeometryBuilder (CustomGeometry geom)
	{
		this.geom = geom;
		this.dAdjXml = new Dictionary<string, List<object[]>> ();
	}

	void LoadGuides (XElement gdLst)
	{
		// Only accepted guides advance index, so entries skipped for a missing name or formula
		// take no position.
		int index = 0;
		foreach (XElement gdXml in gdLst.Elements ().Where(x => x.Name.LocalName == "gd"))
		{
			string gdName = ValueConverters.GetAttributeByName<string>(gdXml, "name");
			string gdFormula = ValueConverters.GetAttributeByName<string>(gdXml, "fmla");

			if (String.IsNullOrEmpty(gdName) ||
			   String.IsNullOrEmpty(gdFormula))
				continue;

			if (!this.dAdjXml.ContainsKey(gdName))
			{
				List<object[]> newList = new List<object[]>();
				newList.Add(new object[]
						   {
							   index,
							   gdFormula
						   });
				this.dAdjXml.Add(gdName, newList);
			}
			else
				this.dAdjXml[gdName].Add(new object[]
										 {
											 index,
											 gdFormula
										 });

			++index;
		}
	}

	double Guide (int _index, string key)
	{
		String s = key;
		System.Collections.Generic.IList<string> operands = s.Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		if (operands.Count == 0)
			return 0.0;

		double[] qfResult = new double[3];
		for (int i = 0; i < Math.Min(3, operands.Count - 1); i++)
			qfResult[i] = AdjV(_index, operands[i + 1]);

		double x = qfResult[0];
		double y = qfResult[1];
		double z = qfResult[2];
		switch (operands[0])
		{
			case "*/":
				return x * y / z;
			case "+-":
				return x + y - z;
			case "+/":
				return (x + y) / z;
			case "?:":
				return x > 0 ? y : z;
			case "abs":
				return Math.Abs (x);
			case "at2":
				// Converts radians to degrees and then to 60000ths of a degree, the unit the cos,
				// sin and tan cases divide back out.
				return Math.Atan2 (y, x) * 180.0 / Math.PI * 60000.0;
			case "cat2":
				return x * Math.Cos (Math.Atan2 (z, y));
			case "cos":
				return x * Math.Cos (y / 60000.0 / 180.0 * Math.PI);
			case "max":
				return Math.Max (x, y);
			case "min":
				return Math.Min (x, y);
			case "mod":
				return Math.Sqrt (x * x + y * y + z * z);
			case "pin":
				return y < x ? x : (y > z ? z : y);
			case "sat2":
				return x * Math.Sin (Math.Atan2 (z, y));
			case "sin":
				return x * Math.Sin (y / 60000.0 / 180.0 * Math.PI);
			case "sqrt":
				return Math.Sqrt (x);
			case "tan":
				return x * Math.Tan (y / 60000.0 / 180.0 * Math.PI);
			case "val":
				return x;
		}
		return 0.0;
	}

	/// <summary>
	/// The lookup order matters: integer literal, then geometry adjust value, then guide, then
	/// built-in name, so an adjust value or guide named "w" hides the path width. A null or unknown
	/// key gives 0. Callers outside Guide pass Int32.MaxValue so every guide is visible.
	/// </summary>
	double AdjV(int _index, string key)
	{
		if (key == null)
			return 0.0;

		int val;
		if (Int32.TryParse(key, out val))
			return val;

		if (geom.AdjustValues.ContainsKey(key))
			return geom.AdjustValues[key];

		if (this.dAdjXml.ContainsKey(key))
		{
			// Takes the latest definition with a smaller index, so a guide cannot resolve to
			// itself or to a later guide; with definitions at 1 and 4, a lookup from index 3 uses
			// the one at 1.
			var gdElt = this.dAdjXml[key].LastOrDefault(x => (int)x[0] < _index);
			if (gdElt == null)
				return 0.0;
			else
				return this.Guide((int)gdElt[0], (string)gdElt[1]);
		}

		switch (key)
		{
			case "w": return this._pathW;
			case "h": return this._pathH;
			case "ss": return System.Math.Min(_pathW, this._pathH);
			case "ss/2": return System.Math.Min(_pathW, this._pathH) / 2;
			case "ss/4": return System.Math.Min(_pathW, this._pathH) / 4;
			case "ss/6": return System.Math.Min(_pathW, this._pathH) / 6;
			case "ss/8": return System.Math.Min(_pathW, this._pathH) / 8;
			case "ss/10": return System.Math.Min(_pathW, this._pathH) / 10;
			case "ss/16": return System.Math.Min(_pathW, this._pathH) / 16;
			case "ss/32": return System.Math.Min(_pathW, this._pathH) / 32;
			case "hd2": return _pathH / 2;
			case "hd3": return _pathH / 3;
			case "hd4": return _pathH / 4;
			case "hd5": return _pathH / 5;
			case "hd6": return _pathH / 6;
			case "hd8": return _pathH / 8;
			case "hd10": return _pathH / 10;
			case "hd32": return _pathH / 32;
			case "wd2": return _pathW / 2;
			case "wd3": return _pathW / 3;
			case "wd4": return _pathW / 4;
			case "wd5": return _pathW / 5;
			case "wd6": return _pathW / 6;
			case "wd8": return _pathW / 8;
			case "wd10": return _pathW / 10;
			case "wd32": return _pathW / 32;
			// Angles are in 60000ths of a degree, so cd4 is 90 * 60000.
			case "cd4": return 5400000;
			case "cd2": return 10800000;
			case "3cd4": return 16200000;
			case "3cd8": return 8100000;
			case "5cd8": return 13500000;
			case "7cd8": return 18900000;
			case "b": return this._pathH;
			case "r": return this._pathW;
			case "l": case "t": return 0.0;
		}
		if (key == StringTable.Get(401839350)) return _pathW / 2;
		if (key == StringTable.Get(401839359)) return _pathH / 2;
		if (key == StringTable.Get(401839245)) return System.Math.Max (this._pathW, this._pathH);
		if (key == StringTable.Get(401839432)) return 7200000;
		if (key == StringTable.Get(401839404)) return 2700000;
		return 0.0;
	}

	/// <summary>
	/// Resolves each pt child's x and y through AdjV and converts them from EMU to points. The
	/// array is sized by the number of pt elements.
	/// </summary>
	Point[] GetPointCol (XElement current)
	{
		var pts = current.Elements ().Where (x => x.Name.LocalName == "pt");
		int num = pts.Count ();
		if (num == 0) return new Point[] { };

		Point[] points = new Point[num];
		int index = 0;
		foreach (XElement pt in pts)
		{
			string x = ValueConverters.GetAttributeByName<string> (pt, "x");
			string y = ValueConverters.GetAttributeByName<string> (pt, "y");

			if (String.IsNullOrEmpty (x) || String.IsNullOrEmpty (y))
				continue;

			double _x = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, x), LengthUnit.Emu);
			double _y = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, y), LengthUnit.Emu);

			points[index++] = new Point (_x, _y);
		}
		return points;
	}

	/// <summary>
	/// Turns each command into a CustomPath call in document order. Commands with the wrong point
	/// count (one for moveTo and lnTo, two for quadBezTo, three for cubicBezTo) are skipped, as are
	/// unknown elements.
	/// </summary>
	void LoadPathCol (XElement pathLst, CustomPath path)
	{
		foreach (XElement child in pathLst.Elements ())
		{
			switch (child.Name.LocalName)
			{
				case "close":
					path.ClosePath ();
					break;
				case "moveTo":
					Point[] points1 = this.GetPointCol (child);
					if (points1.Length != 1) continue;
					path.MoveTo (points1[0]);
					break;
				case "lnTo":
					Point[] points2 = this.GetPointCol (child);
					if (points2.Length != 1) continue;
					path.AddLine (points2[0]);
					break;
				case "arcTo":
					string wR = ValueConverters.GetAttributeByName<string> (child, "wR");
					string hR = ValueConverters.GetAttributeByName<string> (child, "hR");
					string stAng = ValueConverters.GetAttributeByName<string> (child, "stAng");
					string swAng = ValueConverters.GetAttributeByName<string> (child, "swAng");

					if (String.IsNullOrEmpty (wR) || String.IsNullOrEmpty (hR) || 
					    String.IsNullOrEmpty (stAng) || String.IsNullOrEmpty (swAng))
						continue;

					// Angle values are divided by 60000 to give degrees.
					double _swAng = this.AdjV (System.Int32.MaxValue, stAng) / 60000.0;
					double _stAng = this.AdjV (System.Int32.MaxValue, swAng) / 60000.0;
					double _hR = LengthConverter.ToPoints(this.AdjV(System.Int32.MaxValue, hR), LengthUnit.Emu);
					double _wR = LengthConverter.ToPoints(this.AdjV(System.Int32.MaxValue, wR), LengthUnit.Emu);

					path.AddArc (_hR, _swAng, _stAng, _wR);
					break;
				case "quadBezTo":
					Point[] points3 = this.GetPointCol (child);
					if (points3.Length != 2) continue;
					path.AddQuadBezier (points3[0], points3[1]);
					break;
				case "cubicBezTo":
					Point[] points4 = this.GetPointCol (child);
					if (points4.Length == 3)
					{
						path.AddCubicBezier (points4[0], points4[1], points4[2]);
					}
					break;
			}
		}
	}

	void LoadPathLst (XElement pathLst)
	{
		var paths = pathLst.Elements().Where (x => x.Name.LocalName == "path");
		foreach (XElement current in paths)
		{
			const int maxValue = System.Int32.MaxValue;

			var w = ValueConverters.GetAttributeByName<string> (current, "w");
			var h = ValueConverters.GetAttributeByName<string> (current, "h");
			// Without both w and h, the path takes the shape's bounding rectangle, converted from
			// points to EMU, or a 1-point square when there is no shape property.
			if (String.IsNullOrEmpty (w) || String.IsNullOrEmpty (h))
			{
				if (geom.ShapeProperty != null)
				{
					this._pathW = LengthConverter.Convert (geom.ShapeProperty.Parent.BoundingRectangle.Width, LengthUnit.Point, LengthUnit.Emu);
					this._pathH = LengthConverter.Convert (geom.ShapeProperty.Parent.BoundingRectangle.Height, LengthUnit.Point, LengthUnit.Emu);
				}
				else
				{
					this._pathW = this._pathH = LengthConverter.Convert (1.0, LengthUnit.Point, LengthUnit.Emu);
				}
			}
			else
			{
				// w is resolved before _pathW changes, so a guide here that reads w sees the
				// previous path's width, or 0 for the first path; h is resolved after _pathW is
				// already updated.
				this._pathW = this.AdjV (maxValue, w);
				this._pathH = this.AdjV (maxValue, h);
			}

			CustomPath path = geom.AddPath (new Size (LengthConverter.ToPoints (this._pathW, LengthUnit.Emu),
			                                           LengthConverter.ToPoints (this._pathH, LengthUnit.Emu)));

			// Tries the unqualified attribute, then the one in the main namespace, and strokes
			// when neither is present.
			path.Stroke = ValueConverters.GetAttributeByName<bool?> (current, "stroke")
			              ?? ValueConverters.GetNamedAttribute<bool?> (current, ShapeDefaults2.MainNamespace, "stroke")
			              ?? true;
			path.FillMode = ValueConverters.GetAttributeByName<PathFillMode?> (current, "fill")
			                ?? ValueConverters.GetNamedAttribute<PathFillMode?> (current, ShapeDefaults2.MainNamespace, "fill")
			                ?? PathFillMode.Normal;
			this.LoadPathCol (current, path);
		}
	}

	/// <summary>
	/// Guides must be loaded before the paths and rect resolve names. The rect is read last, so
	/// names such as r and b use the last path's size.
	/// </summary>
	public void ReadShape (XElement custGeomEl)
	{
		XElement gdLst = custGeomEl.Elements ().FirstOrDefault (x => x.Name.LocalName == "gdLst");
		if (gdLst != null)
		{
			this.LoadGuides (gdLst);
		}

		XElement pathLst = custGeomEl.Elements ().FirstOrDefault (x => x.Name.LocalName == "pathLst");
		if (pathLst != null)
		{
			this.LoadPathLst (pathLst);
		}

		XElement rectXml = custGeomEl.Elements ().FirstOrDefault (x => x.Name.LocalName == "rect");
		if (rectXml != null)
		{
			var l = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, ValueConverters.GetAttributeByName<string> (rectXml, "l")), LengthUnit.Emu);
			var t = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, ValueConverters.GetAttributeByName<string> (rectXml, "t")), LengthUnit.Emu);
			var r = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, ValueConverters.GetAttributeByName<string> (rectXml, "r")), LengthUnit.Emu);
			var b = LengthConverter.ToPoints(this.AdjV (System.Int32.MaxValue, ValueConverters.GetAttributeByName<string> (rectXml, "b")), LengthUnit.Emu);

			// Width and height are r - l and b - t; for example, l 0 and r 100 points give a width
			// of 100.
			geom.TextBoundingBox = new Rectangle (l, t, r - l, b - t);
		}
	}

	/// <summary>
	/// Stores only the integer second token of each formula, so "val 25000" gives 25000 and a
	/// formula with a non-integer argument is ignored. When overwriteExistValue is false, names
	/// already present keep their values.
	/// </summary>
	public static void ReadAdjustValues (XElement avLst, Geometry geometry, bool overwriteExistValue)
	{
		foreach (XElement gdXml in avLst.Elements().Where (x => x.Name.LocalName == "gd"))
		{
			string gdName = ValueConverters.GetAttributeByName<string> (gdXml, "name");
			string gdFormula = ValueConverters.GetAttributeByName<string> (gdXml, "fmla");
			if (String.IsNullOrEmpty (gdName) || String.IsNullOrEmpty (gdFormula)) continue;

			if (!overwriteExistValue)
				if (geometry.AdjustValues.ContainsKey (gdName)) continue;

			IList<string> operands = gdFormula.Split(' ');
			if (operands.Count >= 2)
			{
				int old;
				if (Int32.TryParse (operands[1], out old))
				{
					geometry.AdjustValues[gdName] = old;
				}
			}
		}
			
	}
}
