/*
 * Turns RTF shape, picture, field, form-field, bookmark and header groups into document objects.
 * Each destination class gathers keywords, raw data and the results of nested destinations while
 * its group is read. It then either builds its object through a getter or, for headers, writes
 * into the reader's group state on release. Nested destinations pass results upward through
 * HandleDestination: shape text goes into dest_shp; instruction, result and form-field data go
 * into dest_field; the named text parts go into dest_formfield. Shape properties collected by name
 * become outline, fill, geometry and text layout in FillShapeProperties.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using System.Linq;
using Point = PrivovanSoft.Document.Drawing.Point;

#endregion

namespace PrivovanSoft.Document.Rtf
{
	internal partial class RtfReader: IDocumentReader
	{
		private partial class dest_shp: dest_shpbase
		{
			/// <summary>
			/// Fills a Shape from the collected shape properties. The argument must be a Shape or a
			/// subclass, or the cast below throws. Outline, fill, geometry and text layout are set
			/// in that order, and the base override runs last.
			/// </summary>
			protected override void FillShapeProperties(ShapeBase shape)
			{
				Shape shape1 = (Shape)shape;
				// Shape type 0 selects custom geometry below, and a missing value is read as 0.
				// Any other type maps to the preset figure one below it, so shapeType 1 gives
				// Figure value 0.
				Int32 shapeType = this._props.GetInt("shapeType") ?? 0;

				// When "fLine" is absent, ordinary shapes get an outline and pictures don't. An
				// explicit value wins in both cases.
				if (this._props.GetBool("fLine") ?? !(shape is Picture))
				{
					Pen outline = shape1.Outline;
					// Several dash codes collapse into each non-solid style: 1, 6 and 7 give dash;
					// 2 and 5 give dot; 3, 8 and 9 give dash-dot; 4 and 10 give dash-dot-dot. Any
					// other code, or none, is solid.
					switch (this._props.GetInt("lineDashing") ?? 0)
					{
						case 1:
						case 6:
						case 7:
							outline.DashStyle = LineDashStyle.Dash;
							break;
						case 2:
						case 5:
							outline.DashStyle = LineDashStyle.Dot;
							break;
						case 3:
						case 8:
						case 9:
							outline.DashStyle = LineDashStyle.DashDot;
							break;
						case 4:
						case 10:
							outline.DashStyle = LineDashStyle.DashDotDot;
							break;
						default:
							outline.DashStyle = LineDashStyle.Solid;
							break;
					}
					// A missing cap style reads as 2, which lands on Flat, as does any value other
					// than 0 or 1.
					switch (this._props.GetInt("lineEndCapStyle") ?? 2)
					{
						case 0:
							outline.CapStyle = LineCapStyle.Round;
							break;
						case 1:
							outline.CapStyle = LineCapStyle.Square;
							break;
						default:
							outline.CapStyle = LineCapStyle.Flat;
							break;
					}
					// Line type 0, or none, is a solid color defaulting to black. Type 3 sets an
					// image brush only when "lineFillBlip" holds ImageData, otherwise the fill
					// stays as it was. Every other type clears the outline fill.
					switch (this._props.GetInt("lineType") ?? 0)
					{
						case 0:
							outline.Fill.SetSolid(this._props.GetColor("lineColor") ?? Color.Black);
							break;
						case 3:
						{
							ImageData imgData = this._props.GetValue("lineFillBlip") as ImageData;
							if (imgData != null)
								outline.Fill.SetPicture(imgData);
							break;
						}
						default:
							outline.Fill.SetEmpty();
							break;
					}
					// GetEMU yields points here, matching the 0.75-point fallback.
					outline.Width = this._props.GetEMU("lineWidth") ?? 0.75;
				}
				else
					shape1.Outline.Fill.SetEmpty();

				// Same default rule as the outline: only pictures lack a fill when "fFilled" is
				// absent.
				if (this._props.GetBool("fFilled") ?? !(shape is Picture))
				{
					Brush fill = shape1.Fill;
					// Fill type 0 is solid, white if no color is given. Type 1 uses an image only
					// when "fillBlip" holds ImageData, otherwise the brush is unchanged. Other
					// types clear it.
					switch (this._props.GetInt("fillType") ?? 0)
					{
						case 0:
							fill.SetSolid(this._props.GetColor("fillColor") ?? Color.White);
							break;
						case 1:
							if (this._props.GetValue("fillBlip") is ImageData imgData)
								fill.SetPicture(imgData);
							break;
						default:
							fill.SetEmpty();
							break;
					}
				}
				else
					shape1.Fill.SetEmpty();

				#region Outline geometry

				if (shapeType == 0) // custom
				{
					// The geometry becomes custom even when no usable vertices follow, so such a
					// shape ends with an empty custom geometry.
					CustomGeometry geom = shape1.Geometry.SetCustom();
					Point[] pVerticies = this._props.GetPoints("pVerticies");
					if (pVerticies.Length > 1) // Word 2013 writes "pVerticies" with zero points. we handle it as "no geometry data"
					{
						// The path's size is the geo rectangle, right minus left by bottom minus
						// top, with each edge converted from EMU to points. The vertices
						// themselves are passed through unconverted.
						Double left = LengthUnitConverter.Convert((this._props.GetInt("geoLeft") ?? 0), LengthUnit.Emu, LengthUnit.Point);
						Double top = LengthUnitConverter.Convert((this._props.GetInt("geoTop") ?? 0), LengthUnit.Emu, LengthUnit.Point);
						Double right = LengthUnitConverter.Convert((this._props.GetInt("geoRight") ?? 21600), LengthUnit.Emu, LengthUnit.Point);
						Double bottom = LengthUnitConverter.Convert((this._props.GetInt("geoBottom") ?? 21600), LengthUnit.Emu, LengthUnit.Point);

						CustomPath path = geom.AddPath(new Size(right - left, bottom - top));

						// Each segment entry packs a command in bits 13 to 15 and a repeat count
						// in the low 13 bits.
						Int32[] pSegmentInfo = this._props.GetArray("pSegmentInfo");

						// The first vertex is a MoveTo unless a segment entry says otherwise. The
						// type resets to LineTo after each command, so once segment entries run
						// out every remaining vertex becomes one line point.
						Int32 pVerticiesIndex = 0;
						PathElementType type = PathElementType.MoveTo;
						Int32 repCount; // repeat count
						Int32 pSegmentInfoIndex = 0;

						while (pVerticiesIndex < pVerticies.Length)
						{
							repCount = 1;
							if (pSegmentInfoIndex < pSegmentInfo.Length)
							{
								Int32 segment = pSegmentInfo[pSegmentInfoIndex++];
								// Example: 0x4000 is a MoveTo of one vertex, 0x0003 is three
								// LineTo vertices, and 0x2002 is two cubic curves using six
								// vertices. A MoveTo keeps repCount at 1 whatever its low bits
								// say.
								switch (segment >> 13 & 0x7)
								{
									case 0: // pathLineTo
										type = PathElementType.LineTo;
										repCount = segment & 0x1fff;
										break;
									case 1: // pathCurveTo
										type = PathElementType.CubicBezierTo;
										repCount = segment & 0x1fff;
										break;
									case 2: // pathMoveTo
										type = PathElementType.MoveTo;
										break;
									case 3: // pathClose
										// Close and unknown commands consume a segment entry but
										// no vertex. The segment index still advances, so the
										// outer loop cannot stall.
										path.ClosePath();
										continue;
									default:
										continue;
								}
							}

							// The vertex index advances even when a vertex is missing, so a count
							// larger than the remaining vertices just ends the outer loop.
							while (repCount-- > 0)
							{
								switch (type)
								{
									case PathElementType.MoveTo:
									{
										if (pVerticiesIndex < pVerticies.Length)
											path.MoveTo(new Point(pVerticies[pVerticiesIndex].X, pVerticies[pVerticiesIndex].Y));
										pVerticiesIndex++;
										break;
									}
									case PathElementType.LineTo:
									{
										if (pVerticiesIndex < pVerticies.Length)
											path.AddLine(new Point(pVerticies[pVerticiesIndex].X, pVerticies[pVerticiesIndex].Y));
										pVerticiesIndex++;
										break;
									}
									case PathElementType.CubicBezierTo:
									{
										// A curve needs three vertices, two control points and the
										// end point. With fewer left it is dropped, but the index
										// still moves by three.
										if (pVerticiesIndex + 2 < pVerticies.Length)
										{
											Point p1 = new Point(pVerticies[pVerticiesIndex].X, pVerticies[pVerticiesIndex].Y);
											Point p2 = new Point(pVerticies[pVerticiesIndex + 1].X, pVerticies[pVerticiesIndex + 1].Y);
											Point p3 = new Point(pVerticies[pVerticiesIndex + 2].X, pVerticies[pVerticiesIndex + 2].Y);
											path.AddCubicBezier(p1, p2, p3);
										}
										pVerticiesIndex += 3;
										break;
									}
								}

							} // while (repCount-- > 0)
							type = PathElementType.LineTo;

						} // while (pVerticiesIndex < pVerticies.Length)

						// Closing is automatic only when there is no segment info at all, and only
						// when the path holds more than one element.
						if (pSegmentInfo.Length == 0)
						{
							// Word 2013 writes "closed curve" shapes w/o "pSegmentInfo".
							// It doesn't write end path marks
							if (path.Count > 1)
								path.ClosePath();
						}

					} // if (pVerticies.Length > 1)
				}
				else
					shape1.Geometry.SetPreset((Figure)(shapeType - 1));

				#endregion

				#region Text layout

				// Fit-shape-to-text wins when both flags are set. With neither flag, AutoFit keeps
				// whatever value the shape already had.
				if (this._props.GetBool("fFitShapeToText") ?? false)
					shape1.Text.AutoFit = ShapeAutoFit.FitShapeToText;
				else if (this._props.GetBool("fFitTextToShape") ?? false)
					shape1.Text.AutoFit = ShapeAutoFit.FitTextToShape;

				// Default insets are 91440 EMU left and right and 45720 EMU top and bottom, which
				// is 7.2 and 3.6 points.
				Double left1 = this._props.GetEMU("dxTextLeft") ?? LengthUnitConverter.ToPoint(91440, LengthUnit.Emu);
				Double top1 = this._props.GetEMU("dyTextTop") ?? LengthUnitConverter.ToPoint(45720, LengthUnit.Emu);
				Double right1 = this._props.GetEMU("dxTextRight") ?? LengthUnitConverter.ToPoint(91440, LengthUnit.Emu);
				Double bottom1 = this._props.GetEMU("dyTextBottom") ?? LengthUnitConverter.ToPoint(45720, LengthUnit.Emu);
				shape1.Text.Margins = new Padding(left1, top1, right1, bottom1);

				// Only wrap mode 2 turns wrapping off; an absent value or any other value wraps.
				shape1.Text.WrapText = (this._props.GetInt("WrapText") ?? 0) != 2;

				shape1.Text.RotateWithShape = this._props.GetBool("fRotateText") ?? false;

				// Flow codes 1, 3 and 5 run top to bottom and 2 runs bottom to top. Everything
				// else, including no code, runs left to right.
				switch (this._props.GetInt("txflTextFlow") ?? 0)
				{
					case 1:
					case 3:
					case 5:
						shape1.Text.TextDirection = TextDirection.TopToBottom;
						break;
					case 2:
						shape1.Text.TextDirection = TextDirection.BottomToTop;
						break;
					default:
						shape1.Text.TextDirection = TextDirection.LeftToRight;
						break;
				}

				#endregion

				base.FillShapeProperties(shape);
			}

			/// <summary>
			/// Shape type 75 with ImageData under "pib" becomes a Picture. Anything else becomes a
			/// plain Shape whose outline starts empty, and FillShapeProperties may then set it. The
			/// collected shape-text blocks are appended after the properties.
			/// </summary>
			public override ShapeBase GetShape()
			{
				Shape shp;
				if ((this._props.GetInt("shapeType") ?? 0) == 75)
				{
					object pictData = this._props.GetValue("pib");
					if (pictData is ImageData)
						shp = new Picture(Reader._document, new GroupLayout(), (ImageData)pictData);
					else
					{
						shp = new Shape(Reader._document, new GroupLayout());
						shp.Outline.Fill.SetEmpty();
					}
				}
				else
				{
					shp = new Shape(Reader._document, new GroupLayout());
					shp.Outline.Fill.SetEmpty();
				}

				FillShapeProperties(shp);

				foreach (Block b in this._shapeText)
					shp.Text.Blocks.Add(b);

				return shp;
			}

			/// <summary>
			/// Text from any number of nested shape-text destinations accumulates in reading order.
			/// Every other destination goes to the base handler.
			/// </summary>
			public override void HandleDestination(DestinationBase dest)
			{
				if (dest is dest_shptxt)
					this._shapeText.AddRange(((dest_shptxt)dest).GetBlocks());
				else
					base.HandleDestination(dest);
			}

			public dest_shp(RtfReader reader): base(reader)
			{
				this._props = new ShapeProperties();
				this._shapeText = new List<Block>();
			}
		}

		/// <summary>
		/// Collects picture bytes and control words. The format keyword picks how the bytes are
		/// decoded, and the sizing, cropping and scaling values stay nullable so that absence can
		/// be told apart from zero.
		/// </summary>
		private class dest_pict: ByteCollector
		{
			private ShapeProperties _props;
			private PictureFormat _pictureFormat;
			private CharacterFormat _format;
			/// <summary>
			/// Null means the keyword never appeared. Goals and crops are in twips; the scales are
			/// percentages.
			/// </summary>
			private int? _picscalex, _picscaley, _picwgoal, _pichgoal, _piccropl, _piccropt, _piccropr, _piccropb;

			/// <summary>
			/// The size comes from the twip goals only when both width and height were given;
			/// otherwise it is the image's physical size. Example: picwgoal 1440 and pichgoal 720
			/// give 72 by 36 points before crop and scale.
			/// </summary>
			public ShapeBase GetDrawing()
			{
				ImageData imgData = GetImageData();
				Size s;
				if (this._picwgoal != null && this._pichgoal != null)
					s = new Size(this._picwgoal ?? 0, this._pichgoal ?? 0, LengthUnit.Twip);
				else
					s = imgData.GetPhysicalSize();
				// Cropping applies only to formats other than WMF and EMF. Crop edges are
				// converted from twips to points and cut from the size, with each dimension
				// clamped at zero. If Crop throws, the error is swallowed and the size stays
				// uncropped.
				if (this._piccropl != null || this._piccropt != null || this._piccropr != null || this._piccropb != null)
				{
					if (imgData.Format != PictureFormat.Wmf && imgData.Format != PictureFormat.Emf)
					{
						try
						{
							Double left = LengthUnitConverter.Convert((this._piccropl ?? 0), LengthUnit.Twip, LengthUnit.Point);
							Double top = LengthUnitConverter.Convert((this._piccropt ?? 0), LengthUnit.Twip, LengthUnit.Point);
							Double right = LengthUnitConverter.Convert((this._piccropr ?? 0), LengthUnit.Twip, LengthUnit.Point);
							Double bottom = LengthUnitConverter.Convert((this._piccropb ?? 0), LengthUnit.Twip, LengthUnit.Point);
							imgData.Crop(new Padding(left, top, right, bottom));
							s = new Size(Math.Max(0, s.Width - left - right), Math.Max(0, s.Height - top - bottom));
						}
						catch
						{
						}
					}
				}
				// Scales default to 100 percent. Example: a 144-point width with picscalex 50
				// becomes 72 points.
				s = new Size(s.Width * (this._picscalex ?? 100) / 100, s.Height * (this._picscaley ?? 100) / 100);
				// WMF data is rasterized to PNG at the final, scaled size; EMF is left as it is.
				if (imgData.Format == PictureFormat.Wmf)
					imgData.ConvertWmfToPng(s);
				Picture pict = new Picture(Reader._document, new InlineLayout(s), imgData);
				// The picture gets a clone of the format stored in BeforeRelease, or of the empty
				// format from the constructor if that never ran.
				if (this._format != null)
					pict.CharacterFormat = this._format.Clone();
				return pict;
			}

			/// <summary>
			/// Decodes the collected bytes with the format set by the last format keyword, or the
			/// field's default enum value if none came.
			/// </summary>
			public ImageData GetImageData() => ImageData.Load(GetData(), this._pictureFormat);

			/// <summary>
			/// Format keywords overwrite each other, so the last one wins; macpict, pmmetafile,
			/// dibitmap and wbitmap all map to Unknown. A keyword without a parameter falls back to
			/// 100 for scales and 0 for goals and crops. Unrecognized keywords go to the base
			/// collector.
			/// </summary>
			public override Boolean HandleKeyword(String keyword, Int32? parameter)
			{
				switch (keyword)
				{
					case "emfblip": this._pictureFormat = PictureFormat.Emf; break;
					case "pngblip": this._pictureFormat = PictureFormat.Png; break;
					case "jpegblip": this._pictureFormat = PictureFormat.Jpeg; break;
					case "wmetafile": this._pictureFormat = PictureFormat.Wmf; break;
					case "macpict":
					case "pmmetafile":
					case "dibitmap":
					case "wbitmap":
						this._pictureFormat = PictureFormat.Unknown;
						break;
					case "picscalex": this._picscalex = parameter ?? 100; break;
					case "picscaley": this._picscaley = parameter ?? 100; break;
					case "picwgoal": this._picwgoal = parameter ?? 0; break;
					case "pichgoal": this._pichgoal = parameter ?? 0; break;
					case "piccropl": this._piccropl = parameter ?? 0; break;
					case "piccropt": this._piccropt = parameter ?? 0; break;
					case "piccropr": this._piccropr = parameter ?? 0; break;
					case "piccropb": this._piccropb = parameter ?? 0; break;
					default:
						return base.HandleKeyword(keyword, parameter);
				}
				return true;
			}

			/// <summary>
			/// Only shape-property destinations are kept, stored by name. Any other nested
			/// destination is ignored here rather than passed to the base.
			/// </summary>
			public override void HandleDestination(DestinationBase dest)
			{
				if (dest is dest_sp)
				{
					dest_sp sp = (dest_sp)dest;
					this._props.Add(sp.Name, sp.Value);
				}
			}

			/// <summary>
			/// The format is read from the group state before the base release, so the picture
			/// keeps the formatting in effect inside its group.
			/// </summary>
			public override void BeforeRelease()
			{
				this._format = Reader.GS.GetCharacterFormat(true);
				base.BeforeRelease();
			}

			public dest_pict(RtfReader reader): base(reader)
			{
				this._props = new ShapeProperties();
				this._format = new CharacterFormat();
			}
		}

		/// <summary>
		/// Collects the blocks of one shape-text group; dest_shp takes them through GetBlocks.
		/// </summary>
		private class dest_shptxt: BlockCollector
		{
			public dest_shptxt(RtfReader reader): base(reader)
			{
			}
		}

		/// <summary>
		/// Gathers a field's instruction, result blocks, form-field data and dirty flag.
		/// BeforeRelease turns the instruction's first word into the field type, and one of the
		/// getters then builds the matching document object.
		/// </summary>
		private class dest_field: DestinationBase
		{
			private Boolean _isDirty;
			private CharacterFormat _characterFormat;
			private FormFieldData _formFieldData;
			private String _instruction;
			private Boolean _lineBreak;
			private List<Block> _result;
			private FieldType _fieldType;

			public FieldType FieldType => this._fieldType;

			/// <summary>
			/// The instruction left after the type name becomes a single run at the front of the
			/// instruction inlines. Result paragraphs are flattened into result inlines, and
			/// non-paragraph result blocks are dropped.
			/// </summary>
			public Field GetField()
			{
				Field field = new Field(Reader._document, this._fieldType);
				field.CharacterFormat = this._characterFormat.Clone();
				field.IsDirty = this._isDirty;
				if (this._instruction.Length > 0)
				{
					Run inst = new Run(Reader._document, this._instruction);
					inst.CharacterFormat = this._characterFormat.Clone();
					field.InstructionInlines.Insert(0, inst);
				}
				Int32 cnt = this._result.Count;
				foreach (Block b in this._result)
				{
					cnt--;
					if (b is Paragraph)
					{
						Paragraph p = (Paragraph)b;
						foreach (Inline i in p.Inlines)
							field.ResultInlines.Add(i.Clone(true));
						// cnt counts the blocks after this one, so a break goes between
						// paragraphs, and after the last only when the result ended with a
						// paragraph mark. Example: two paragraphs with the flag set give p1,
						// break, p2, break. Each break takes its paragraph mark's format.
						if (cnt > 0 || this._lineBreak)
						{
							SpecialCharacter sc = new SpecialCharacter(Reader._document, SpecialCharacterType.LineBreak);
							sc.CharacterFormat = p.CharacterFormatForParagraphMark.Clone();
							field.ResultInlines.Add(sc);
						}
					}
				}
				// Form data is copied only when the new field created its own form data of the
				// same concrete type, such as checkbox data into a checkbox field.
				if (this._formFieldData != null && field.FormData != null && this._formFieldData.GetType() == field.FormData.GetType())
				{
					field.FormData.CopyFrom(this._formFieldData);
				}
				return field;
			}

			/// <summary>
			/// Unlike GetField, result blocks are added whole, including non-paragraph blocks, and
			/// the instruction stays as plain text.
			/// </summary>
			public TableOfEntries GetTableOfEntries()
			{
				TableOfEntries entries = new TableOfEntries(Reader._document, this._fieldType);
				entries.IsDirty = this._isDirty;
				entries.InstructionText = this._instruction;
				foreach (Block b in this._result)
					entries.Entries.Add(b);
				return entries;
			}

			public Hyperlink GetHyperlink()
			{
				Hyperlink hyperlink = new Hyperlink(this.Document, "");
				// Splitting on double quotes puts quoted text at odd indices and switches at even
				// ones. Example: "target" \o "tip" \t "frame" yields Address target, ScreenTip tip
				// and TargetFrame frame. The state is never reset, so a further quoted argument
				// overwrites the last property chosen; \l only sets the bookmark flag. With no
				// quotes, Address stays empty.
				var args = this._instruction.Split('\"');
				if (args.Length > 1)
				{
					Int32 argsState = 0;
					for (Int32 i = 0; i < args.Length; i++)
					{
						String s = args[i].Trim();
						if (!String.IsNullOrWhiteSpace(s))
						{
							if (i % 2 != 0)
							{
								switch (argsState)
								{
									case 0: hyperlink.Address = s; break;
									case 1: hyperlink.ScreenTip = s; break;
									case 2: hyperlink.TargetFrame = s; break;
								}
							}
							else
							{
								if (s == "\\l")
									hyperlink.IsBookmarkLink = true;
								else if (s == @"\o")
									argsState = 1; // next token goes to screen tip
								else if (s == @"\t")
									argsState = 2; // next token goes to target frame
							}
						}
					}
				}
				// Display text is flattened the same way as a field result, with line breaks
				// between paragraphs.
				Int32 cnt = this._result.Count;
				foreach (Block b in this._result)
				{
					cnt--;
					if (b is Paragraph)
					{
						Paragraph p = (Paragraph)b;
						foreach (Inline i in p.Inlines)
							hyperlink.DisplayInlines.Add(i.Clone(true));
						if (cnt > 0 || this._lineBreak)
						{
							SpecialCharacter sc = new SpecialCharacter(Reader._document, SpecialCharacterType.LineBreak);
							sc.CharacterFormat = p.CharacterFormatForParagraphMark.Clone();
							hyperlink.DisplayInlines.Add(sc);
						}
					}
				}
				return hyperlink;
			}

			public override Boolean HandleKeyword(String keyword, Int32? parameter)
			{
				switch (keyword)
				{
					case "flddirty": this._isDirty = true; break;
					default:
						return base.HandleKeyword(keyword, parameter);
				}
				return true;
			}

			/// <summary>
			/// The instruction and its format come from the instruction destination, result blocks
			/// from result destinations, and form data from a form-field destination, possibly
			/// forwarded up from inside the instruction. Several results accumulate, but only the
			/// last one's trailing-break flag survives.
			/// </summary>
			public override void HandleDestination(DestinationBase dest)
			{
				if (dest is dest_fldinst)
				{
					this._instruction = ((TextCollector)dest).GetText();
					this._characterFormat = ((dest_fldinst)dest).CharacterFormat.Clone();
				}
				else if (dest is dest_fldrslt)
				{
					dest_fldrslt f = (dest_fldrslt)dest;
					this._lineBreak = f.HasLastLineBreak;
					this._result.AddRange(f.GetBlocks());
				}
				else if (dest is dest_formfield)
				{
					this._formFieldData = ((dest_formfield)dest).GetFormFieldData();
				}
			}

			/// <summary>
			/// Example: " PAGE \* MERGEFORMAT " trims to "PAGE \* MERGEFORMAT". If PAGE names a
			/// FieldType member, matched case-insensitively, it becomes the type and is removed,
			/// leaving " \* MERGEFORMAT". Otherwise the parse throws and the exception is
			/// swallowed, so the type stays Unknown and the instruction keeps its name. Only spaces
			/// are trimmed.
			/// </summary>
			public override void BeforeRelease()
			{
				try
				{
					this._instruction = this._instruction.Trim(' ');
					Int32 spacePos = this._instruction.IndexOf(' ');
					if (spacePos == -1)
						spacePos = this._instruction.Length;
					String fieldName = this._instruction.Substring(0, spacePos);
					this._fieldType = (FieldType)Enum.Parse(typeof(FieldType), fieldName, true);
					this._instruction = this._instruction.Remove(0, fieldName.Length);
				}
				catch
				{
				}
			}

			public dest_field(RtfReader reader): base(reader)
			{
				this._characterFormat = new CharacterFormat();
				this._fieldType = FieldType.Unknown;
				this._instruction = "";
				this._result = new List<Block>();
			}
		}

		private class dest_fldinst: TextCollector
		{
			private CharacterFormat _cf;

			public CharacterFormat CharacterFormat => this._cf;

			/// <summary>
			/// Each data chunk refreshes the stored format, so the final value reflects the
			/// formatting at the last text read.
			/// </summary>
			public override void HandleData(Byte[] data, Int32 length)
			{
				base.HandleData(data, length);
				this._cf = Reader.GS.GetCharacterFormat(true); // character properties can follow text
			}

			/// <summary>
			/// A form-field destination inside the instruction goes to the parent, so the enclosing
			/// field destination receives the form data. Without a parent it falls to the base
			/// handler.
			/// </summary>
			public override void HandleDestination(DestinationBase dest)
			{
				if (dest is dest_formfield && this.Parent != null)
					this.Parent.HandleDestination(dest);
				else
					base.HandleDestination(dest);
			}

			public dest_fldinst(RtfReader reader): base(reader)
			{
				this._cf = new CharacterFormat();
			}
		}

		private class dest_fldrslt: BlockCollector
		{
			private Boolean _hasLastLineBreak;

			public Boolean HasLastLineBreak => this._hasLastLineBreak;

			/// <summary>
			/// Pending inlines at release mean the result ended without a paragraph mark. They are
			/// flushed into one more paragraph and the flag is cleared, so no trailing line break
			/// is added. Otherwise the flag keeps its initial true.
			/// </summary>
			public override void BeforeRelease()
			{
				if (this._inlines.Count > 0)
				{
					this._hasLastLineBreak = false; // закрывающая параграф скобка это не <w:br/>
					NewParagraph();
				}
			}

			public dest_fldrslt(RtfReader reader): base(reader)
			{
				this._hasLastLineBreak = true;
			}
		}

		/// <summary>
		/// Accumulates form-field keywords and text parts; GetFormFieldData builds checkbox,
		/// drop-down or text data from them.
		/// </summary>
		private class dest_formfield: DestinationBase
		{
			private Int32 _fftype;
			private FormTextType _fftypetxt;
			private String _ffname;
			private Boolean _ffprot;
			private String _ffhelptext, _ffstattext;
			private Boolean _ffownhelp, _ffownstat;
			private String _ffentrymcr, _ffexitmcr;
			private Boolean _ffrecalc;
			private String _ffdeftext, _ffformat;
			private Int32? _ffmaxlen;
			/// <summary>
			/// Checkbox size in points, halved from the RTF half-point value.
			/// </summary>
			private Double? _ffhps;
			private Int32 _ffdefres;
			private Int32? _ffres;
			private List<String> _ffl;

			/// <summary>
			/// After the type-specific part, the protection flag and the own-help and own-status
			/// flags are inverted into Enabled and the two auto-entry settings.
			/// </summary>
			public FormFieldData GetFormFieldData()
			{
				FormFieldData ffData;
				switch (this._fftype)
				{
					case 1: // checkbox
						ffData = new FormCheckBoxData(null)
						{
							Size = this._ffhps
						};
						break;
					case 2: // dropdown
						FormDropDownData ffddl = new FormDropDownData(null);
						foreach (String s in this._ffl)
							ffddl.Items.Add(s);
						// Both indices refer to the order in which list entries were collected.
						// The selected index stays null if ffres never appeared.
						ffddl.DefaultItemIndex = this._ffdefres;
						ffddl.SelectedItemIndex = this._ffres;
						ffData = ffddl;
						break;
					default: // text
						ffData = new FormTextData(null)
						{
							MaximumLength = this._ffmaxlen ?? Int32.MaxValue,
							TextType = this._fftypetxt,
							DefaultValue = this._ffdeftext,
							ValueFormat = this._ffformat
						};
						break;
				}
				ffData.CalculateOnExit = this._ffrecalc;
				ffData.Enabled = !this._ffprot;
				ffData.EntryMacro = this._ffentrymcr;
				ffData.ExitMacro = this._ffexitmcr;
				ffData.HelpText = this._ffhelptext;
				ffData.IsHelpTextAutoEntry = !this._ffownhelp;
				ffData.IsStatusTextAutoEntry = !this._ffownstat;
				ffData.Name = this._ffname;
				ffData.StatusText = this._ffstattext;
				return ffData;
			}

			public override Boolean HandleKeyword(String keyword, Int32? parameter)
			{
				switch (keyword)
				{
					case "fftype": this._fftype = parameter ?? 0; break;
					case "ffprot": this._ffprot = (parameter ?? 0) != 0; break;
					case "fftypetxt": this._fftypetxt = (FormTextType)(parameter ?? 0); break;
					case "ffrecalc": this._ffrecalc = (parameter ?? 0) != 0; break;
					case "ffmaxlen": this._ffmaxlen = parameter ?? Int32.MaxValue; break;
					// Example: ffhps 24 gives a 12-point checkbox.
					case "ffhps": this._ffhps = (parameter ?? 0) / 2d; break;
					case "ffdefres": this._ffdefres = parameter ?? 0; break;
					case "ffres": this._ffres = parameter ?? 0; break;
					// These two flags are set by their presence alone, and any parameter is
					// ignored.
					case "ffownhelp": this._ffownhelp = true; break;
					case "ffownstat": this._ffownstat = true; break;
					default:
						return base.HandleKeyword(keyword, parameter);
				}
				return true;
			}

			/// <summary>
			/// List-item destinations append in order, while the other text parts overwrite, so the
			/// last occurrence wins. Unrecognized destinations are ignored.
			/// </summary>
			public override void HandleDestination(DestinationBase dest)
			{
				if (dest is dest_ffl)
					this._ffl.Add(((TextCollector)dest).GetText());
				else if (dest is dest_ffname)
					this._ffname = ((TextCollector)dest).GetText();
				else if (dest is dest_ffdeftext)
					this._ffdeftext = ((TextCollector)dest).GetText();
				else if (dest is dest_ffformat)
					this._ffformat = ((TextCollector)dest).GetText();
				else if (dest is dest_ffhelptext)
					this._ffhelptext = ((TextCollector)dest).GetText();
				else if (dest is dest_ffstattext)
					this._ffstattext = ((TextCollector)dest).GetText();
				else if (dest is dest_ffentrymcr)
					this._ffentrymcr = ((TextCollector)dest).GetText();
				else if (dest is dest_ffexitmcr)
					this._ffexitmcr = ((TextCollector)dest).GetText();
			}

			public dest_formfield(RtfReader reader): base(reader)
			{
				this._ffl = new List<String>();
				this._ffownhelp = this._ffownstat = false;
				this._ffmaxlen = null;
				this._ffhps = null;
			}
		}

		/// <summary>
		/// Each of these collectors holds one text part of a form field, told apart only by its
		/// type in dest_formfield.HandleDestination.
		/// </summary>
		private class dest_ffl: TextCollector
		{
			public dest_ffl(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffname: TextCollector
		{
			public dest_ffname(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffdeftext: TextCollector
		{
			public dest_ffdeftext(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffformat: TextCollector
		{
			public dest_ffformat(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffhelptext: TextCollector
		{
			public dest_ffhelptext(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffstattext: TextCollector
		{
			/// <summary>
			/// Instead of the base release, this collector hands itself straight to its parent,
			/// which for a form field stores the status text.
			/// </summary>
			public override void BeforeRelease()
			{
				Parent.HandleDestination(this);
			}

			public dest_ffstattext(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffentrymcr: TextCollector
		{
			public dest_ffentrymcr(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_ffexitmcr: TextCollector
		{
			public dest_ffexitmcr(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_bkmkstart: TextCollector
		{
			/// <summary>
			/// The bookmark name is the collected text as it stands, even when empty.
			/// </summary>
			public BookmarkStart GetBookmarkStart()
			{
				return new BookmarkStart(Reader._document, GetText());
			}

			public dest_bkmkstart(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_bkmkend: TextCollector
		{
			public BookmarkEnd GetBookmarkEnd()
			{
				return new BookmarkEnd(Reader._document, GetText());
			}

			public dest_bkmkend(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_header: BlockCollector
		{
			/// <summary>
			/// Existing default and even headers are removed first, so a plain header replaces both
			/// with a single default header holding the collected blocks. The work happens in
			/// AfterRelease, on Reader.GS as it stands at that point.
			/// </summary>
			public override void AfterRelease()
			{
				GroupState gs = Reader.GS;
				HeaderFooter h = gs.HeadersFooters[HeaderFooterType.HeaderDefault];
				if (h != null)
					gs.HeadersFooters.Remove(h);
				h = gs.HeadersFooters[HeaderFooterType.HeaderEven];
				if (h != null)
					gs.HeadersFooters.Remove(h);
				h = new HeaderFooter(Reader._document, HeaderFooterType.HeaderDefault);
				gs.HeadersFooters.Add(h);
				foreach (Block b in GetBlocks())
					h.Blocks.Add(b);
			}

			public dest_header(RtfReader reader): base(reader)
			{
			}
		}

		private class dest_headerl: BlockCollector
		{
			/// <summary>
			/// Replaces only the even header and leaves the default one as it is.
			/// </summary>
			public override void AfterRelease()
			{
				GroupState gs = Reader.GS;
				HeaderFooter h = gs.HeadersFooters[HeaderFooterType.HeaderEven];
				if (h != null)
					gs.HeadersFooters.Remove(h);
				h = new HeaderFooter(Reader._document, HeaderFooterType.HeaderEven);
				gs.HeadersFooters.Add(h);
				foreach (Block b in GetBlocks())
					h.Blocks.Add(b);
			}

			public dest_headerl(RtfReader reader): base(reader)
			{
			}
		}

		private partial class dest_headerr: BlockCollector
		{
			/// <summary>
			/// Replaces only the default header and keeps any even header, unlike the plain header
			/// destination.
			/// </summary>
			public override void AfterRelease()
			{
				GroupState gs = Reader.GS;
				HeaderFooter h = gs.HeadersFooters[HeaderFooterType.HeaderDefault];
				if (h != null)
					gs.HeadersFooters.Remove(h);
				h = new HeaderFooter(Reader._document, HeaderFooterType.HeaderDefault);
				gs.HeadersFooters.Add(h);
				foreach (Block b in GetBlocks())
					h.Blocks.Add(b);
			}
		}
	}
}
