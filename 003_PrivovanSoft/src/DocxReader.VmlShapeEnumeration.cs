/*
 * Turns the child elements of one parent XML element into drawing shapes, one element at a time as
 * the caller enumerates. Each recognised element name picks how the shape is built: most go
 * through ParseShape and then get a fixed preset figure, two build a custom path from coordinates
 * read off the element, and grouped elements are handed to ParseShapeGroup. An element named
 * "spPr" yields nothing but is stored in elementCache by its id. Because the method is an
 * iterator, nothing is parsed or cached until enumeration reaches that element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

internal sealed partial class DocxReader : DocumentLoaderBase
{
	/// <summary>
	/// Unknown element names fall through the switch and produce nothing; groupBounds is passed
	/// unchanged to every ParseShape and ParseShapeGroup call.
	/// </summary>
	private IEnumerable<ShapeBase> ReadShapes(XElement parent, Rectangle? groupBounds)
	{
		foreach (XElement element in parent.Elements())
		{
			switch (element.Name.LocalName)
			{
				case "spPr":
					{
						string id = ValueConverter.ReadAttributeByName<string>(element, "id");
						// An element without an id, or with an empty one, is skipped; a repeated
						// id overwrites the earlier cached element.
						if (!string.IsNullOrEmpty(id))
						{
							this.elementCache[id] = element;
						}
						break;
					}
				case "wsp":
					{
						Shape shape = this.ParseShape(element, true, groupBounds);
						shape.Geometry.SetPreset(Figure.Arc);
						yield return shape;
						break;
					}
				case "cNvPr":
					{
						Shape shape = this.ParseShape(element, true, groupBounds);
						shape.Geometry.SetPreset(Figure.Rectangle);
						yield return shape;
						break;
					}
				case "oval":
					{
						Shape shape = this.ParseShape(element, true, groupBounds);
						shape.Geometry.SetPreset(Figure.Ellipse);
						yield return shape;
						break;
					}
				case "rect":
					{
						Shape shape = this.ParseShape(element, true, groupBounds);
						shape.Geometry.SetPreset(Figure.Rectangle);
						yield return shape;
						break;
					}
				case "prstGeom":
					{
						Shape shape = this.ParseShape(element, true, groupBounds);
						shape.Geometry.SetPreset(Figure.RoundRectangle);
						yield return shape;
						break;
					}
				case "nvPr":
					{
						// The "cNvPr" attribute is read as a flat list of alternating x and y
						// values split on spaces and commas, e.g. "0,0 10,5" gives the points
						// (0,0) and (10,5).
						Shape shape = this.ParseShape(element, false, groupBounds);
						string pointsValue = ValueConverter.ReadAttributeByName<string>(element, "cNvPr");
						if (!string.IsNullOrWhiteSpace(pointsValue))
						{
							string[] tokens = pointsValue.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
							// Fewer than two tokens leaves the shape from ParseShape without a
							// custom geometry.
							if (tokens.Length > 1)
							{
								List<Point> pointList = new List<Point>();
								// Points are read in pairs, so an odd trailing token is dropped:
								// "1 2 3" gives only (1,2).
								for (int i = 0; i + 1 < tokens.Length; i += 2)
								{
									double x = ValueConverter.ParseLength(tokens[i]);
									double y = ValueConverter.ParseLength(tokens[i + 1]);
									pointList.Add(new Point(x, y));
								}
								CustomGeometry geometry = new CustomGeometry(shape);
								shape.Z(geometry);
								Point[] points = pointList.ToArray();
								// The bounds come from the points and the outline width; they set
								// the layout size, which the path is then built against.
								Rectangle bounds = ArcConverter.Z(points, shape.Outline.Width);
								new Matrix(bounds.Left, bounds.Top).Z(points);
								shape.Layout.Size = new Size(bounds.Width, bounds.Height);
								geometry.AddPath(shape.Layout.Size, points);
							}
						}
						yield return shape;
						break;
					}
				case "line":
					{
						Shape shape = this.ParseShape(element, false, groupBounds);
						Point? from = null;
						Point? to = null;
						string fromValue = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806756705));
						if (!string.IsNullOrEmpty(fromValue))
						{
							// StringSplitOptions.None keeps empty pieces, so only the first two
							// pieces count: "5" gives (5,0), and "5, 3" gives an empty second
							// piece and so y stays 0.
							string[] parts = fromValue.Split(new char[] { ',', ' ' }, StringSplitOptions.None);
							double x = 0.0;
							double y = 0.0;
							if (parts.Length >= 1 && !string.IsNullOrWhiteSpace(parts[0]))
							{
								x = ValueConverter.ParseLength(parts[0]);
							}
							if (parts.Length >= 2 && !string.IsNullOrWhiteSpace(parts[1]))
							{
								y = ValueConverter.ParseLength(parts[1]);
							}
							from = new Point(x, y);
						}
						string toValue = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806756716));
						if (!string.IsNullOrEmpty(toValue))
						{
							string[] parts = toValue.Split(new char[] { ',', ' ' }, StringSplitOptions.None);
							double x = 0.0;
							double y = 0.0;
							if (parts.Length >= 1 && !string.IsNullOrWhiteSpace(parts[0]))
							{
								x = ValueConverter.ParseLength(parts[0]);
							}
							if (parts.Length >= 2 && !string.IsNullOrWhiteSpace(parts[1]))
							{
								y = ValueConverter.ParseLength(parts[1]);
							}
							to = new Point(x, y);
						}
						// The two-point path is built only when both ends were found; otherwise
						// the line shape is yielded with whatever ParseShape gave it.
						if (from.HasValue && to.HasValue)
						{
							CustomGeometry geometry = new CustomGeometry(shape);
							shape.Z(geometry);
							Point[] points = new Point[] { from.Value, to.Value };
							Rectangle bounds = ArcConverter.Z(points, shape.Outline.Width);
							new Matrix(bounds.Left, bounds.Top).Z(points);
							shape.Layout.Size = new Size(bounds.Width, bounds.Height);
							geometry.AddPath(shape.Layout.Size, points);
						}
						yield return shape;
						break;
					}
				case "sp":
					yield return this.ParseShape(element, false, groupBounds);
					break;
				case "grp":
					yield return this.ParseShapeGroup(element, groupBounds);
					break;
			}
		}
	}
}
