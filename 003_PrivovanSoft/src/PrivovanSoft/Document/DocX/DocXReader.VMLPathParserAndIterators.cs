/*
 * Converts VML path strings into custom geometry and walks DocX XML at the inline, block,
 * table-row and table-cell levels. VMLPathParser splits the path into terms with a regular
 * expression in its constructor. Parse then runs through those terms once, turning each command
 * into moves, lines and cubic Bézier segments; arcs are reduced to Bézier runs by GraphicsUtils.
 * The four iterators share one pattern. Next moves Current to the next element the caller must
 * handle, reads property elements through DocXReader methods on the way, and steps into wrapper
 * elements using a stack of parents so the walk resumes after each wrapper. Each iterator calls
 * Next once in its constructor, and Current is null once the root's content is used up.
 */
using System.Runtime.CompilerServices;
using System;
using Microsoft.CSharp;
using System.Collections;

namespace PrivovanSoft.Document.DocX
{
	partial class DocXReader
	{
		private partial class VMLPathParser
		{



			// Static Fields
			private static readonly double CurveKappa = 4.0 / 3.0 * (System.Math.Sqrt(2.0) - 1.0);

			// Methods
			public void Parse()
			{
				// Parse keeps three pieces of state: the path being built (customPath), the
				// current pen point, and the nf/ns flags for the figures since the last "e". A
				// null customPath means the next drawing command must open a new subpath, and most
				// commands then start it at (0, 0). A command whose argument count is zero or not
				// a whole multiple of its group size is dropped without touching any of this
				// state.
				PrivovanSoft.Document.Drawing.CustomPath customPath = null;
				// Starts at 0 and is moved to _geo.Count by each "e", marking where the next group
				// of figures begins; it goes with the nf/ns flags to SetFillAndStrokeMode.
				System.Int32 pathFigureIndex = 0;
				PrivovanSoft.Document.Drawing.Point point = new PrivovanSoft.Document.Drawing.Point(0, 0);
				System.Boolean noFill = false;
				System.Boolean noStroke = false;
				this._idx = 0;
				while (this._idx < this._terms.Count)
				{
					System.String term = this._terms[this._idx].Value;
					// The chain tests the command words one by one; a term equal to none of them,
					// such as a number or a comma, reaches the innermost test and does nothing.
					if (term != "m")
					{
						if (term != "l")
						{
							if (term != "c")
							{
								if (term != "x")
								{
									if (term != "e")
									{
										if (term != "t")
										{
											if (term != "r")
											{
												if (term != "v")
												{
													if (term != "nf")
													{
														if (term != "ns")
														{
															if (term != "ae")
															{
																if (term != "al")
																{
																	if (term != "at")
																	{
																		if (term != "ar")
																		{
																			if (term != "wa")
																			{
																				if (term != "wr")
																				{
																					// "qx" and "qy" draw an elliptical quarter-turn to
																					// each point pair, alternating the axis the curve
																					// leaves along: "qx" starts horizontal, "qy"
																					// vertical, and the direction flips after every
																					// segment.
																					if (term == "qx" || term == "qy")
																					{
																						System.Int32[] args = this.ReadArgs();
																						if (args.Length != 0 && args.Length % 2 == 0)
																						{
																							if (customPath == null)
																							{
																								point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																								customPath = this.NewSubPath(point);
																							}
																							System.Boolean horizontal = term == "qx";
																							for (System.Int32 i = 0; i < args.Length; i += 2)
																							{
																								PrivovanSoft.Document.Drawing.Point target = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i], (System.Double)args[i + 1]);
																								PrivovanSoft.Document.Drawing.Point control1;
																								PrivovanSoft.Document.Drawing.Point control2;
																								if (horizontal)
																								{
																									// CurveKappa is about 0.5523, so going horizontally
																									// from (0, 0) to (100, 100) gives control points
																									// (55.23, 0) and (100, 44.77). The curve leaves
																									// along x and arrives along y.
																									control1 = new PrivovanSoft.Document.Drawing.Point(point.X + (target.X - point.X) * CurveKappa, point.Y);
																									control2 = new PrivovanSoft.Document.Drawing.Point(target.X, target.Y - (target.Y - point.Y) * CurveKappa);
																								}
																								else
																								{
																									// Mirror case: the curve leaves along y and arrives
																									// along x, so (0, 0) to (100, 100) gives controls
																									// (0, 55.23) and (44.77, 100).
																									control1 = new PrivovanSoft.Document.Drawing.Point(point.X, point.Y + (target.Y - point.Y) * CurveKappa);
																									control2 = new PrivovanSoft.Document.Drawing.Point(target.X - (target.X - point.X) * CurveKappa, target.Y);
																								}
																								customPath.AddCubicBezier(control1, control2, target);
																								point = target;
																								// Flipping keeps the chain tangent: a segment that
																								// arrives along y is followed by one that leaves
																								// along y.
																								horizontal = !horizontal;
																							}
																						}
																					}
																					else
																					{
																						// "qb" uses the same vertical-first control points
																						// as "qy" for every pair and never alternates.
																						if (term == "qb")
																						{
																							System.Int32[] args = this.ReadArgs();
																							if (args.Length != 0 && args.Length % 2 == 0)
																							{
																								if (customPath == null)
																								{
																									point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																									customPath = this.NewSubPath(point);
																								}
																								for (System.Int32 i = 0; i < args.Length; i += 2)
																								{
																									PrivovanSoft.Document.Drawing.Point target = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i], (System.Double)args[i + 1]);
																									PrivovanSoft.Document.Drawing.Point control1 = new PrivovanSoft.Document.Drawing.Point(point.X, point.Y + (target.Y - point.Y) * CurveKappa);
																									PrivovanSoft.Document.Drawing.Point control2 = new PrivovanSoft.Document.Drawing.Point(target.X - (target.X - point.X) * CurveKappa, target.Y);
																									customPath.AddCubicBezier(control1, control2, target);
																									point = target;
																								}
																							}
																						}
																					}
																				}
																				else
																				{
																					// "wr" takes groups of eight numbers: a bounding box
																					// (left, top, right, bottom), then a start point and
																					// an end point. Radii and centre come from the box,
																					// and the angles come from the directions of the two
																					// points as seen from the centre.
																					System.Int32[] args = this.ReadArgs();
																					if (args.Length != 0 && args.Length % 8 == 0)
																					{
																						// Clearing the path makes the first arc of this
																						// command open a new subpath at that arc's start;
																						// later arcs in the same command are joined to the
																						// previous one with a straight line.
																						customPath = null;
																						for (System.Int32 i = 0; i < args.Length; i += 8)
																						{
																							System.Double left = (System.Double)args[i];
																							System.Double top = (System.Double)args[i + 1];
																							System.Double right = (System.Double)args[i + 2];
																							System.Double bottom = (System.Double)args[i + 3];
																							// For box (0, 0, 100, 50) the radii are 50 and 25
																							// and the centre is (50, 25).
																							System.Double radiusX = (right - left) / 2.0;
																							System.Double radiusY = (bottom - top) / 2.0;
																							System.Double centerX = left + radiusX;
																							System.Double centerY = top + radiusY;
																							PrivovanSoft.Document.Drawing.Point start = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 4] - centerX, (System.Double)args[i + 5] - centerY);
																							PrivovanSoft.Document.Drawing.Point end = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 6] - centerX, (System.Double)args[i + 7] - centerY);
																							// Atan2 scaled to degrees lies between -180 and 180.
																							// In that box, start (100, 25) is (50, 0) from the
																							// centre, giving 0 degrees, and end (50, 50) is (0,
																							// 25), giving 90 degrees.
																							System.Double startAngle = System.Math.Atan2(start.Y, start.X) * (180.0 / System.Math.PI);
																							System.Double endAngle = System.Math.Atan2(end.Y, end.X) * (180.0 / System.Math.PI);
																							// The sweep is end minus start as computed, so +90
																							// here; its sign decides the way round. The returned
																							// array is read as the arc start followed by three
																							// points per cubic segment.
																							PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(radiusX, radiusY, startAngle, endAngle - startAngle);
																							if (bezier.Length != 0)
																							{
																								PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																								// The points are moved by the centre, which places
																								// the arc in the box.
																								matrix.Translate(centerX, centerY);
																								bezier = matrix.Transform(bezier);
																								// The arc's own start replaces the pen position
																								// before the subpath or connecting line is made.
																								point = bezier[0];
																								if (customPath == null)
																								{
																									customPath = this.NewSubPath(point);
																								}
																								else
																								{
																									customPath.AddLine(point);
																								}
																								// Each pass takes two control points and an end
																								// point, relying on the array length being one more
																								// than a multiple of three.
																								for (System.Int32 j = 1; j < bezier.Length; j += 3)
																								{
																									customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																								}
																								// The pen ends on the arc's last point, so the next
																								// command continues from there.
																								point = bezier[bezier.Length - 1];
																							}
																						}
																					}
																				}
																			}
																			else
																			{
																				// "wa" reads the same eight-number groups as "wr"
																				// but keeps the open path, starting one at (0, 0) if
																				// none exists. Every arc is joined to the pen with a
																				// straight line.
																				System.Int32[] args = this.ReadArgs();
																				if (args.Length != 0 && args.Length % 8 == 0)
																				{
																					if (customPath == null)
																					{
																						point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																						customPath = this.NewSubPath(point);
																					}
																					for (System.Int32 i = 0; i < args.Length; i += 8)
																					{
																						System.Double left = (System.Double)args[i];
																						System.Double top = (System.Double)args[i + 1];
																						System.Double right = (System.Double)args[i + 2];
																						System.Double bottom = (System.Double)args[i + 3];
																						System.Double radiusX = (right - left) / 2.0;
																						System.Double radiusY = (bottom - top) / 2.0;
																						System.Double centerX = left + radiusX;
																						System.Double centerY = top + radiusY;
																						PrivovanSoft.Document.Drawing.Point start = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 4] - centerX, (System.Double)args[i + 5] - centerY);
																						PrivovanSoft.Document.Drawing.Point end = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 6] - centerX, (System.Double)args[i + 7] - centerY);
																						System.Double startAngle = System.Math.Atan2(start.Y, start.X) * (180.0 / System.Math.PI);
																						System.Double endAngle = System.Math.Atan2(end.Y, end.X) * (180.0 / System.Math.PI);
																						PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(radiusX, radiusY, startAngle, endAngle - startAngle);
																						if (bezier.Length != 0)
																						{
																							PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																							matrix.Translate(centerX, centerY);
																							bezier = matrix.Transform(bezier);
																							point = bezier[0];
																							// Unlike "wr", even the first arc of the command is
																							// reached by a line from the pen.
																							customPath.AddLine(point);
																							for (System.Int32 j = 1; j < bezier.Length; j += 3)
																							{
																								customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																							}
																							point = bezier[bezier.Length - 1];
																						}
																					}
																				}
																			}
																		}
																		else
																		{
																			// "ar" reads its groups like "wr" and also opens a
																			// new subpath at the first arc's start, but its
																			// sweep is forced negative by the call below.
																			System.Int32[] args = this.ReadArgs();
																			if (args.Length != 0 && args.Length % 8 == 0)
																			{
																				customPath = null;
																				for (System.Int32 i = 0; i < args.Length; i += 8)
																				{
																					System.Double left = (System.Double)args[i];
																					System.Double top = (System.Double)args[i + 1];
																					System.Double right = (System.Double)args[i + 2];
																					System.Double bottom = (System.Double)args[i + 3];
																					System.Double radiusX = (right - left) / 2.0;
																					System.Double radiusY = (bottom - top) / 2.0;
																					System.Double centerX = left + radiusX;
																					System.Double centerY = top + radiusY;
																					PrivovanSoft.Document.Drawing.Point start = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 4] - centerX, (System.Double)args[i + 5] - centerY);
																					PrivovanSoft.Document.Drawing.Point end = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 6] - centerX, (System.Double)args[i + 7] - centerY);
																					System.Double startAngle = System.Math.Atan2(start.Y, start.X) * (180.0 / System.Math.PI);
																					System.Double endAngle = System.Math.Atan2(end.Y, end.X) * (180.0 / System.Math.PI);
																					// Subtracting 360 from a non-negative difference
																					// keeps the sweep negative, so "at" and "ar" always
																					// trace the arc between the two points the negative
																					// way round.
																					PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(radiusX, radiusY, startAngle, endAngle - startAngle - (endAngle >= startAngle ? 360.0 : 0.0));
																					if (bezier.Length != 0)
																					{
																						PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																						matrix.Translate(centerX, centerY);
																						bezier = matrix.Transform(bezier);
																						point = bezier[0];
																						if (customPath == null)
																						{
																							customPath = this.NewSubPath(point);
																						}
																						else
																						{
																							customPath.AddLine(point);
																						}
																						for (System.Int32 j = 1; j < bezier.Length; j += 3)
																						{
																							customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																						}
																						point = bezier[bezier.Length - 1];
																					}
																				}
																			}
																		}
																	}
																	else
																	{
																		// "at" reads the same groups as "ar" and uses the
																		// same reversed sweep. Like "wa", it keeps the open
																		// path and draws a line from the pen to each arc
																		// start.
																		System.Int32[] args = this.ReadArgs();
																		if (args.Length != 0 && args.Length % 8 == 0)
																		{
																			if (customPath == null)
																			{
																				point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																				customPath = this.NewSubPath(point);
																			}
																			for (System.Int32 i = 0; i < args.Length; i += 8)
																			{
																				System.Double left = (System.Double)args[i];
																				System.Double top = (System.Double)args[i + 1];
																				System.Double right = (System.Double)args[i + 2];
																				System.Double bottom = (System.Double)args[i + 3];
																				System.Double radiusX = (right - left) / 2.0;
																				System.Double radiusY = (bottom - top) / 2.0;
																				System.Double centerX = left + radiusX;
																				System.Double centerY = top + radiusY;
																				PrivovanSoft.Document.Drawing.Point start = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 4] - centerX, (System.Double)args[i + 5] - centerY);
																				PrivovanSoft.Document.Drawing.Point end = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 6] - centerX, (System.Double)args[i + 7] - centerY);
																				System.Double startAngle = System.Math.Atan2(start.Y, start.X) * (180.0 / System.Math.PI);
																				System.Double endAngle = System.Math.Atan2(end.Y, end.X) * (180.0 / System.Math.PI);
																				// Same reversed sweep as "at": 360 degrees is taken
																				// off a non-negative end minus start.
																				PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(radiusX, radiusY, startAngle, endAngle - startAngle - (endAngle >= startAngle ? 360.0 : 0.0));
																				if (bezier.Length != 0)
																				{
																					PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																					matrix.Translate(centerX, centerY);
																					bezier = matrix.Transform(bezier);
																					point = bezier[0];
																					customPath.AddLine(point);
																					for (System.Int32 j = 1; j < bezier.Length; j += 3)
																					{
																						customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																					}
																					point = bezier[bezier.Length - 1];
																				}
																			}
																		}
																	}
																}
																else
																{
																	// "al" takes groups of six: centre x and y, width,
																	// height, start angle and end angle. The angles are
																	// divided by 65536 before use, so 5898240 becomes
																	// 90.
																	System.Int32[] args = this.ReadArgs();
																	if (args.Length != 0 && args.Length % 6 == 0)
																	{
																		if (customPath == null)
																		{
																			point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																			customPath = this.NewSubPath(point);
																		}
																		for (System.Int32 i = 0; i < args.Length; i += 6)
																		{
																			System.Double centerX = args[i];
																			System.Double centerY = args[i + 1];
																			System.Double width = args[i + 2];
																			System.Double height = args[i + 3];
																			System.Double startAngle = args[i + 4] / 65536;
																			System.Double endAngle = args[i + 5] / 65536;
																			// Radii are half the width and height, and the sweep
																			// is end minus start with no direction adjustment.
																			PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(width / 2.0, height / 2.0, startAngle, endAngle - startAngle);
																			if (bezier.Length != 0)
																			{
																				PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																				matrix.Translate(centerX, centerY);
																				bezier = matrix.Transform(bezier);
																				point = bezier[0];
																				// Here the arc start is reached with MoveTo, where
																				// "ae" uses AddLine.
																				customPath.MoveTo(point);
																				for (System.Int32 j = 1; j < bezier.Length; j += 3)
																				{
																					customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																				}
																				point = bezier[bezier.Length - 1];
																			}
																		}
																	}
																}
															}
															else
															{
																// "ae" reads the same six-number groups as "al" but
																// connects each arc start to the pen with a straight
																// line.
																System.Int32[] args = this.ReadArgs();
																if (args.Length != 0 && args.Length % 6 == 0)
																{
																	if (customPath == null)
																	{
																		point = new PrivovanSoft.Document.Drawing.Point(0, 0);
																		customPath = this.NewSubPath(point);
																	}
																	for (System.Int32 i = 0; i < args.Length; i += 6)
																	{
																		System.Double centerX = args[i];
																		System.Double centerY = args[i + 1];
																		System.Double width = args[i + 2];
																		System.Double height = args[i + 3];
																		System.Double startAngle = args[i + 4] / 65536;
																		System.Double endAngle = args[i + 5] / 65536;
																		PrivovanSoft.Document.Drawing.Point[] bezier = GraphicsUtils.ArcToBezierCurves(width / 2.0, height / 2.0, startAngle, endAngle - startAngle);
																		if (bezier.Length != 0)
																		{
																			PrivovanSoft.Document.Drawing.Matrix matrix = new PrivovanSoft.Document.Drawing.Matrix();
																			matrix.Translate(centerX, centerY);
																			bezier = matrix.Transform(bezier);
																			point = bezier[0];
																			customPath.AddLine(point);
																			for (System.Int32 j = 1; j < bezier.Length; j += 3)
																			{
																				customPath.AddCubicBezier(bezier[j], bezier[j + 1], bezier[j + 2]);
																			}
																			point = bezier[bezier.Length - 1];
																		}
																	}
																}
															}
														}
														else
														{
															// Like "nf", this only records a flag until the next
															// "e" or the end of Parse.
															noStroke = true;
														}
													}
													else
													{
														// "nf" and "ns" only set flags; they reach
														// SetFillAndStrokeMode, together with
														// pathFigureIndex, when "e" is met or Parse
														// finishes.
														noFill = true;
													}
												}
												else
												{
													// "v" is a relative curve: in each group of six,
													// both control points and the end are offsets from
													// the pen at the start of that segment. From pen
													// (10, 10), args 0,5,5,10,10,10 give controls (10,
													// 15) and (15, 20) and end (20, 20).
													System.Int32[] args = this.ReadArgs();
													if (args.Length != 0 && args.Length % 6 == 0)
													{
														if (customPath == null)
														{
															point = new PrivovanSoft.Document.Drawing.Point(0, 0);
															customPath = this.NewSubPath(point);
														}
														for (System.Int32 i = 0; i < args.Length; i += 6)
														{
															PrivovanSoft.Document.Drawing.Point target = new PrivovanSoft.Document.Drawing.Point(args[i + 4] + point.X, args[i + 5] + point.Y);
															customPath.AddCubicBezier(new PrivovanSoft.Document.Drawing.Point(args[i] + point.X, args[i + 1] + point.Y), new PrivovanSoft.Document.Drawing.Point(args[i + 2] + point.X, args[i + 3] + point.Y), target);
															point = target;
														}
													}
												}
											}
											else
											{
												// "r" is a relative line: every pair is added to the
												// pen as it stands after the previous pair, so from
												// (10, 10) the pairs 5,0 and 0,5 draw to (15, 10)
												// and then (15, 15).
												System.Int32[] args = this.ReadArgs();
												if (args.Length != 0 && args.Length % 2 == 0)
												{
													if (customPath == null)
													{
														point = new PrivovanSoft.Document.Drawing.Point(0, 0);
														customPath = this.NewSubPath(point);
													}
													for (System.Int32 i = 0; i < args.Length; i += 2)
													{
														point = new PrivovanSoft.Document.Drawing.Point(args[i] + point.X, args[i + 1] + point.Y);
														customPath.AddLine(point);
													}
												}
											}
										}
										else
										{
											// "t" is a relative move: all pairs are summed onto
											// the pen and only one subpath is opened, at the final
											// point. From (10, 10), the pairs 5,0 and 0,5 open it
											// at (15, 15).
											System.Int32[] args = this.ReadArgs();
											if (args.Length != 0 && args.Length % 2 == 0)
											{
												for (System.Int32 i = 0; i < args.Length; i += 2)
												{
													point = new PrivovanSoft.Document.Drawing.Point(args[i] + point.X, args[i + 1] + point.Y);
												}
												customPath = this.NewSubPath(point);
											}
										}
									}
									else
									{
										// "e" ends a group of figures. The pending flags are
										// handed over with the group's start index, the index
										// moves to the current end of _geo, and the flags and open
										// path are reset for the next group.
										this.SetFillAndStrokeMode(pathFigureIndex, noFill, noStroke);
										pathFigureIndex = this._geo.Count;
										customPath = null;
										noFill = false;
										noStroke = false;
									}
								}
								else
								{
									// "x" closes the open subpath if there is one. Either way the
									// next drawing command starts a new subpath, and commands that
									// start at (0, 0) move the pen there.
									if (customPath != null)
									{
										customPath.ClosePath();
									}
									customPath = null;
								}
							}
							else
							{
								// "c" is an absolute curve: each group of six is control point,
								// control point, end point, and the pen moves to the end.
								System.Int32[] args = this.ReadArgs();
								if (args.Length != 0 && args.Length % 6 == 0)
								{
									if (customPath == null)
									{
										point = new PrivovanSoft.Document.Drawing.Point(0, 0);
										customPath = this.NewSubPath(point);
									}
									for (System.Int32 i = 0; i < args.Length; i += 6)
									{
										point = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 4], (System.Double)args[i + 5]);
										customPath.AddCubicBezier(new PrivovanSoft.Document.Drawing.Point((System.Double)args[i], (System.Double)args[i + 1]), new PrivovanSoft.Document.Drawing.Point((System.Double)args[i + 2], (System.Double)args[i + 3]), point);
									}
								}
							}
						}
						else
						{
							// "l" draws absolute lines to each pair in turn.
							System.Int32[] args = this.ReadArgs();
							if (args.Length != 0 && args.Length % 2 == 0)
							{
								if (customPath == null)
								{
									point = new PrivovanSoft.Document.Drawing.Point(0, 0);
									customPath = this.NewSubPath(point);
								}
								for (System.Int32 i = 0; i < args.Length; i += 2)
								{
									point = new PrivovanSoft.Document.Drawing.Point((System.Double)args[i], (System.Double)args[i + 1]);
									customPath.AddLine(point);
								}
							}
						}
					}
					else
					{
						// "m" is honoured only with exactly two arguments; it moves the pen and
						// always opens a new subpath.
						System.Int32[] args = this.ReadArgs();
						if (args.Length == 2)
						{
							point = new PrivovanSoft.Document.Drawing.Point((System.Double)args[0], (System.Double)args[1]);
							customPath = this.NewSubPath(point);
						}
					}
					// Every term, command or not, moves the index on by one here.
					this._idx++;
				}
				// Figures after the last "e", or all of them if there is none, get the flags still
				// pending.
				this.SetFillAndStrokeMode(pathFigureIndex, noFill, noStroke);
			}

			// Constructors
			public VMLPathParser(System.String path, PrivovanSoft.Document.Drawing.CustomGeometry geo, System.Int32[] formulas, PrivovanSoft.Document.Drawing.Size size)
			{
				// The constructor only tokenizes the path; no geometry is built until Parse is
				// called.
				this._geo = geo;
				this._formulas = formulas;
				this._size = size;
				// The path is lower-cased first, so commands match in either case. The pattern
				// yields "@" followed by digits, integers with an optional sign, commas, and
				// command words, and Matches skips any text between them, such as spaces. A match
				// starting at "a", "n", "q" or "w" can only be one of the two-letter alternatives,
				// so those commands are never split into single letters.
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(@\\d+)|(\\+\\d+)|(\\-\\d+)|(\\d+)|(,)|(m)|(l)|(c)|(x)|(e)|(t)|(r)|(v)|(nf)|(ns)|(ae)|(al)|(at)|(ar)|(wa)|(wr)|(qx)|(qy)|(qb)", System.Text.RegularExpressions.RegexOptions.Compiled);
				this._terms = regex.Matches(path.ToLower());
			}
		}

		/// <summary>
		/// Walks the children of root, stepping into "r" runs and AlternateContent branches and
		/// reading paragraph and run properties on the way, so Current lands only on content
		/// elements. The exposed formats reflect what has been read so far.
		/// </summary>
		private class InlineLevelIterator
		{



			// Instance Fields
			private DocXReader _reader;

			/// <summary>
			/// Next compares the current node with _root to tell that the walk has not started and
			/// must begin at its first child.
			/// </summary>
			private System.Xml.Linq.XElement _root;

			private System.Xml.Linq.XNode _currentNode;

			/// <summary>
			/// Holds the parents Next has entered (runs and AlternateContent elements). When a
			/// level runs out, the top is popped and the walk resumes at its next sibling.
			/// </summary>
			private System.Collections.Generic.Stack<System.Xml.Linq.XNode> _nodes;

			/// <summary>
			/// One instance is reused for every run: it is cleared on entering a run and filled
			/// from that run's rPr, so a caller that keeps the reference sees it change at the next
			/// run.
			/// </summary>
			private CharacterFormat _characterFormat;

			/// <summary>
			/// Replaced, not merged, by the out argument of XParagraphFormat on every pPr.
			/// </summary>
			private CharacterFormat _characterFormatForParagraphMark;

			private ListFormat _listFormat;

			private ParagraphFormat _paragraphFormat;

			private TextFrameFormat _textFrame;

			/// <summary>
			/// Passed on to XParagraphFormat; null when the two-argument constructor is used.
			/// </summary>
			private SectionProperties _defaultSectionProperties;

			private SectionProperties _sectionProperties;

			/// <summary>
			/// The run element being walked, or null outside a run; rPr is only read while this is
			/// set.
			/// </summary>
			private System.Xml.Linq.XElement _run;

			// Properties
			public CharacterFormat CharacterFormat
			{



				get
				{


					return this._characterFormat;	
				}
			}

			public CharacterFormat CharacterFormatForParagraphMark
			{



				get
				{


					return this._characterFormatForParagraphMark;	
				}
			}

			public ListFormat ListFormat
			{



				get
				{


					return this._listFormat;	
				}
			}

			public ParagraphFormat ParagraphFormat
			{



				get
				{


					return this._paragraphFormat;	
				}
			}

			public TextFrameFormat TextFrame
			{



				get
				{


					return this._textFrame;	
				}
			}

			public SectionProperties SectionProperties
			{



				get
				{


					return this._sectionProperties;	
				}
			}

			public System.Xml.Linq.XElement Run
			{



				get
				{


					return this._run;	
				}
			}

			public System.Xml.Linq.XElement Current
			{



				get
				{


					// Next stops only on an element or on null, so the cast yields null only when
					// the walk is over.
					return (this._currentNode as System.Xml.Linq.XElement);	
				}
			}

			// Methods
			public void Next()
			{
				// The first call starts at root's first child; later calls move past the element
				// the caller has just handled.
				this._currentNode = (((this._currentNode == this._root) ? (this._currentNode = this._root.FirstNode) : (this._currentNode = this._currentNode.NextNode)));
				while (true)
				{
					// Text, comments and other non-element nodes are stepped over.
					while (this._currentNode != null && !(this._currentNode is System.Xml.Linq.XElement))
					{
						this._currentNode = this._currentNode.NextNode;
					}
					if (this._currentNode == null)
					{
						// An empty stack with no node means root is used up and Current is null.
						// Next is not called again after that, since it would step on from a null
						// node.
						if (this._nodes.Count <= 0)
						{
							return;
						}
						System.Xml.Linq.XElement parent = (this._nodes.Peek() as System.Xml.Linq.XElement);
						// Leaving a run ends its scope, so Run goes back to null; leaving an
						// AlternateContent inside a run keeps Run set.
						if (parent.Name.LocalName == "r")
						{
							this._run = null;
						}
						this._currentNode = parent.NextNode;
						this._nodes.Pop();
					}
					else
					{
						System.Xml.Linq.XElement element = (this._currentNode as System.Xml.Linq.XElement);
						// Paragraph properties are absorbed here. The shared _paragraphFormat and
						// _textFrame objects are handed to XParagraphFormat on every pPr.
						if (element.Name.LocalName == "pPr")
						{
							CharacterFormat characterFormat;
							ListFormat listFormat;
							SectionProperties sectionProperties;
							this._reader.XParagraphFormat(element, this._paragraphFormat, out characterFormat, out listFormat, out sectionProperties, this._textFrame, this._defaultSectionProperties);
							this._characterFormatForParagraphMark = characterFormat;
							this._listFormat = listFormat;
							this._sectionProperties = sectionProperties;
							this._currentNode = this._currentNode.NextNode;
						}
						else
						{
							if (element.Name.LocalName == "r")
							{
								// The run is pushed so that, when its children run out, the walk
								// resumes at the element after it.
								this._nodes.Push(element);
								this._currentNode = element.FirstNode;
								this._characterFormat.ClearFormatting();
								this._run = element;
							}
							else if (this._run != null && element.Name.LocalName == "rPr")
							{
								// An rPr outside any run is not read here; it falls through and is
								// handed to the caller like any other element.
								this._reader.XCharacterFormat(this._currentNode as System.Xml.Linq.XElement, this._characterFormat);
								this._currentNode = this._currentNode.NextNode;
							}
							else
							{
								// Any element other than the handled wrappers and property
								// elements stops the walk and becomes Current.
								if (!(element.Name.LocalName == "AlternateContent"))
								{
									return;
								}
								System.Xml.Linq.XElement choice = null;
								// The first Choice whose Requires value is a key of
								// xmlns.SupportedNamespaces wins. A Fallback reached before any
								// such Choice wins instead, and Choices after it are not examined.
								foreach (System.Xml.Linq.XElement current in element.Elements())
								{
									if (current.Name.LocalName == "Choice")
									{
										System.String attr = DocXProperty.GetAttr<System.String>(current, "Requires");
										if (string.IsNullOrEmpty(attr) || !xmlns.SupportedNamespaces.ContainsKey(attr))
										{
											continue;
										}
										choice = current;
										break;
									}
									else if (current.Name.LocalName == "Fallback")
									{
										choice = current;
										break;
									}
								}
								if (choice != null)
								{
									// The AlternateContent element is pushed, not the chosen
									// branch, so the walk resumes after the whole AlternateContent
									// once the branch is used up.
									this._nodes.Push(element);
									this._currentNode = choice.FirstNode;
								}
								else
								{
									// With no usable branch, the AlternateContent is skipped
									// entirely.
									this._currentNode = this._currentNode.NextNode;
								}
							}
						}
					}
				}
			}

			// Constructors
			public InlineLevelIterator(DocXReader reader, System.Xml.Linq.XElement root, SectionProperties defaultSectionProperties)
			{
				this._reader = reader;
				this._root = root;
				this._currentNode = root;
				this._defaultSectionProperties = defaultSectionProperties;
				this._characterFormat = new CharacterFormat();
				this._paragraphFormat = new ParagraphFormat();
				this._textFrame = new TextFrameFormat();
				this._nodes = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
				this._run = null;
				// Calling Next here makes Current the first content element as soon as the
				// iterator exists, or null for an empty root.
				this.Next();
			}

			/// <summary>
			/// Same walk, with null passed to XParagraphFormat as the default section properties.
			/// </summary>
			public InlineLevelIterator(DocXReader reader, System.Xml.Linq.XElement root)
				: this(reader, root, null)
			{
			}
		}

		/// <summary>
		/// Walks the children of root, absorbing tcPr and sectPr and stepping into AlternateContent
		/// branches, and stops on every other element.
		/// </summary>
		private class BlockLevelIterator
		{



			// Instance Fields
			private DocXReader _reader;

			private System.Xml.Linq.XElement _root;

			private System.Xml.Linq.XNode _currentNode;

			private System.Collections.Generic.Stack<System.Xml.Linq.XNode> _nodes;

			/// <summary>
			/// Created on the first tcPr and then reused: each later tcPr is read into the same
			/// object. It stays null if no tcPr was seen.
			/// </summary>
			private TableCellProperties _cellProperties;

			/// <summary>
			/// Same lazy pattern for sectPr, built with the reader's document; null until a sectPr
			/// is met.
			/// </summary>
			private SectionProperties _sectionProperties;

			// Properties
			public TableCellProperties CellProperties
			{



				get
				{


					return this._cellProperties;	
				}
			}

			public SectionProperties SectionProperties
			{



				get
				{


					return this._sectionProperties;	
				}
			}

			public System.Xml.Linq.XElement Current
			{



				get
				{


					return (this._currentNode as System.Xml.Linq.XElement);	
				}
			}

			// Methods
			public void Next()
			{
				// The first call starts at root's first child; later calls move past the element
				// just handled.
				this._currentNode = (((this._currentNode == this._root) ? (this._currentNode = this._root.FirstNode) : (this._currentNode = this._currentNode.NextNode)));
				while (true)
				{
					while (this._currentNode != null && !(this._currentNode is System.Xml.Linq.XElement))
					{
						this._currentNode = this._currentNode.NextNode;
					}
					if (this._currentNode == null)
					{
						if (this._nodes.Count <= 0)
						{
							return;
						}
						// Only AlternateContent elements are pushed here, so popping resumes at
						// the sibling after the one that was entered.
						this._currentNode = this._nodes.Peek().NextNode;
						this._nodes.Pop();
					}
					else
					{
						System.Xml.Linq.XElement element = (this._currentNode as System.Xml.Linq.XElement);
						if (element.Name.LocalName == "tcPr")
						{
							if (this._cellProperties == null)
							{
								this._cellProperties = new TableCellProperties();
							}
							this._reader.XTableCellProperties(element, this._cellProperties);
							this._currentNode = this._currentNode.NextNode;
						}
						else if (element.Name.LocalName == "sectPr")
						{
							if (this._sectionProperties == null)
							{
								this._sectionProperties = new SectionProperties(this._reader._document);
							}
							this._reader.XSectionProperties(element, this._sectionProperties);
							this._currentNode = this._currentNode.NextNode;
						}
						else
						{
							if (!(element.Name.LocalName == "AlternateContent"))
							{
								return;
							}
							System.Xml.Linq.XElement choice = null;
							// The branch is chosen as in the inline walk: the first supported
							// Choice, or a Fallback reached before one.
							foreach (System.Xml.Linq.XElement current in element.Elements())
							{
								if (current.Name.LocalName == "Choice")
								{
									System.String attr = DocXProperty.GetAttr<System.String>(current, "Requires");
									if (string.IsNullOrEmpty(attr) || !xmlns.SupportedNamespaces.ContainsKey(attr))
									{
										continue;
									}
									choice = current;
									break;
								}
								else if (current.Name.LocalName == "Fallback")
								{
									choice = current;
									break;
								}
							}
							if (choice != null)
							{
								this._nodes.Push(element);
								this._currentNode = choice.FirstNode;
							}
							else
							{
								this._currentNode = this._currentNode.NextNode;
							}
						}
					}
				}
			}

			// Constructors
			public BlockLevelIterator(DocXReader reader, System.Xml.Linq.XElement root)
			{
				this._reader = reader;
				this._root = root;
				this._currentNode = root;
				this._cellProperties = null;
				this._sectionProperties = null;
				this._nodes = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
				// Current is the first block element after this, or null when root holds none.
				this.Next();
			}
		}

		/// <summary>
		/// Walks root's children, reading trPr into a row format and tblPrEx into a table format,
		/// stepping into sdt and sdtContent wrappers, and stopping on every other element.
		/// </summary>
		private class TableCellLevelIterator
		{



			// Instance Fields
			private DocXReader _reader;

			private System.Xml.Linq.XElement _root;

			private System.Xml.Linq.XNode _currentNode;

			private System.Collections.Generic.Stack<System.Xml.Linq.XNode> _nodes;

			/// <summary>
			/// Created with the iterator, so RowFormat is never null; every trPr is read into this
			/// one object.
			/// </summary>
			private PrivovanSoft.Document.Tables.TableRowFormat _rowFormat;

			/// <summary>
			/// Null until a tblPrEx is met, then reused for later ones.
			/// </summary>
			private PrivovanSoft.Document.Tables.TableFormat _tableFormatEx;

			// Properties
			public PrivovanSoft.Document.Tables.TableRowFormat RowFormat
			{



				get
				{


					return this._rowFormat;	
				}
			}

			public PrivovanSoft.Document.Tables.TableFormat TableFormatEx
			{



				get
				{


					return this._tableFormatEx;	
				}
			}

			public System.Xml.Linq.XElement Current
			{



				get
				{


					return (this._currentNode as System.Xml.Linq.XElement);	
				}
			}

			// Methods
			public void Next()
			{
				this._currentNode = (((this._currentNode == this._root) ? (this._currentNode = this._root.FirstNode) : (this._currentNode = this._currentNode.NextNode)));
				while (true)
				{
					while (this._currentNode != null && !(this._currentNode is System.Xml.Linq.XElement))
					{
						this._currentNode = this._currentNode.NextNode;
					}
					if (this._currentNode == null)
					{
						if (this._nodes.Count <= 0)
						{
							return;
						}
						this._currentNode = this._nodes.Peek().NextNode;
						this._nodes.Pop();
					}
					else
					{
						System.Xml.Linq.XElement element = (this._currentNode as System.Xml.Linq.XElement);
						if (element.Name.LocalName == "trPr")
						{
							this._reader.XTableRowFormat(element, this._rowFormat);
							this._currentNode = this._currentNode.NextNode;
						}
						else if (element.Name.LocalName == "tblPrEx")
						{
							if (this._tableFormatEx == null)
							{
								this._tableFormatEx = new PrivovanSoft.Document.Tables.TableFormat();
							}
							// tblPrEx is read without floating positioning, which is passed as
							// null.
							this._reader.XTableFormat(element, this._tableFormatEx, null);
							this._currentNode = this._currentNode.NextNode;
						}
						else if (element.Name.LocalName == "sdt")
						{
							// Only an sdtContent child in the xmlns.w namespace is entered; an sdt
							// without one is skipped whole.
							System.Xml.Linq.XElement content = System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(element.Elements(xmlns.w + "sdtContent"));
							if (content != null)
							{
								// The sdt itself is pushed, so the walk resumes after the sdt, not
								// just after its content.
								this._nodes.Push(element);
								this._currentNode = content.FirstNode;
							}
							else
							{
								this._currentNode = this._currentNode.NextNode;
							}
						}
						else if (element.Name.LocalName == "sdtContent")
						{
							// A bare sdtContent is entered directly and pushed itself, so popping
							// resumes at its next sibling.
							this._nodes.Push(element);
							this._currentNode = element.FirstNode;
						}
						else
						{
							return;
						}
					}
				}
			}

			// Constructors
			public TableCellLevelIterator(DocXReader reader, System.Xml.Linq.XElement root)
			{
				this._reader = reader;
				this._root = root;
				this._currentNode = root;
				this._rowFormat = new PrivovanSoft.Document.Tables.TableRowFormat();
				this._tableFormatEx = null;
				this._nodes = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
				this.Next();
			}
		}

		/// <summary>
		/// Walks root's children like the cell-level walk, but reads tblPr into a table format and
		/// a floating positioning, and stops on any element that is not tblPr, sdt or sdtContent.
		/// </summary>
		private class TableRowLevelIterator
		{



			// Instance Fields
			private DocXReader _reader;

			private System.Xml.Linq.XElement _root;

			private System.Xml.Linq.XNode _currentNode;

			private System.Collections.Generic.Stack<System.Xml.Linq.XNode> _nodes;

			/// <summary>
			/// Created with the iterator and reused, so every tblPr is merged into this one object
			/// and it is never null.
			/// </summary>
			private PrivovanSoft.Document.Tables.TableFormat _tableFormat;

			/// <summary>
			/// Also created up front and filled from the same tblPr elements as the table format.
			/// </summary>
			private PrivovanSoft.Document.Tables.FloatingTablePositioning _tablePositioning;

			// Properties
			public PrivovanSoft.Document.Tables.TableFormat TableFormat
			{



				get
				{


					return this._tableFormat;	
				}
			}

			public PrivovanSoft.Document.Tables.FloatingTablePositioning TablePositioning
			{



				get
				{


					return this._tablePositioning;	
				}
			}

			public System.Xml.Linq.XElement Current
			{



				get
				{


					return (this._currentNode as System.Xml.Linq.XElement);	
				}
			}

			// Methods
			public void Next()
			{
				this._currentNode = (((this._currentNode == this._root) ? (this._currentNode = this._root.FirstNode) : (this._currentNode = this._currentNode.NextNode)));
				while (true)
				{
					while (this._currentNode != null && !(this._currentNode is System.Xml.Linq.XElement))
					{
						this._currentNode = this._currentNode.NextNode;
					}
					if (this._currentNode == null)
					{
						if (this._nodes.Count <= 0)
						{
							return;
						}
						this._currentNode = this._nodes.Peek().NextNode;
						this._nodes.Pop();
					}
					else
					{
						System.Xml.Linq.XElement element = (this._currentNode as System.Xml.Linq.XElement);
						if (element.Name.LocalName == "tblPr")
						{
							// Floating positioning is read together with the table format from
							// each tblPr.
							this._reader.XTableFormat(element, this._tableFormat, this._tablePositioning);
							this._currentNode = this._currentNode.NextNode;
						}
						else if (element.Name.LocalName == "sdt")
						{
							// As in the cell-level walk, an sdt without an sdtContent in xmlns.w
							// is skipped, and otherwise the sdt is pushed so the walk resumes
							// after it.
							System.Xml.Linq.XElement content = System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(element.Elements(xmlns.w + "sdtContent"));
							if (content != null)
							{
								this._nodes.Push(element);
								this._currentNode = content.FirstNode;
							}
							else
							{
								this._currentNode = this._currentNode.NextNode;
							}
						}
						else if (element.Name.LocalName == "sdtContent")
						{
							this._nodes.Push(element);
							this._currentNode = element.FirstNode;
						}
						else
						{
							return;
						}
					}
				}
			}

			// Constructors
			public TableRowLevelIterator(DocXReader reader, System.Xml.Linq.XElement root)
			{
				this._reader = reader;
				this._root = root;
				this._currentNode = root;
				this._tableFormat = new PrivovanSoft.Document.Tables.TableFormat();
				this._tablePositioning = new PrivovanSoft.Document.Tables.FloatingTablePositioning();
				this._nodes = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
				// Current is the first row-level element after this, or null when root holds none.
				this.Next();
			}
		}
	}
}
