/*
 * Turns worksheet drawing shapes into floating shapes in a generated document and places each one
 * in the page section that holds its anchor cell. Convert takes one of two parallel paths: one for
 * ExcelShape, and one for every other drawing, which it treats as an ExcelConnectionShape. Both
 * paths work the same way. They take the bounding rectangle from the shape, or from its parent
 * group when the shape has no anchor of its own, and scale it by sizePercentage. They then copy
 * the border, fill, preset geometry and text, and append the result to the first paragraph of the
 * matching section. The two mapping dictionaries are read-only lookup tables and the only state
 * the converter keeps.
 */
using OfficeOpenXml.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using Sautinsoft.ExcelToDocument.Helpers;
using PrivovanSoft.ExcelToDocument.Helpers;
using Sautinsoft.ExcelToDocument.Models;
using System.Collections.Generic;
using System.IO;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    /// <summary>
    /// Represents converter for Excel shapes to shapes.
    /// </summary>
    internal class ShapeConverter : IGraphicsElementConverter
    {
        /// <summary>
        /// Maps worksheet preset styles to document presets. One entry is not one-to-one:
        /// LeftRightRibbon maps to EllipseRibbon. Styles
        /// missing from the map fall back to Rectangle in Convert.
        /// </summary>
        private readonly Dictionary<OfficeOpenXml.Drawing.eShapeStyle, Figure> shapeStylesMapping = new Dictionary<OfficeOpenXml.Drawing.eShapeStyle, Figure>()
        {
            {eShapeStyle.Rect, Figure.Rectangle},
            {eShapeStyle.AccentBorderCallout1, Figure.AccentBorderCallout1},
            {eShapeStyle.AccentBorderCallout2, Figure.AccentBorderCallout2},
            {eShapeStyle.AccentBorderCallout3, Figure.AccentBorderCallout3},
            {eShapeStyle.AccentCallout1, Figure.AccentCallout1},
            {eShapeStyle.AccentCallout2, Figure.AccentCallout2},
            {eShapeStyle.AccentCallout3, Figure.AccentCallout3},
            {eShapeStyle.ActionButtonBackPrevious, Figure.ActionButtonBackPrevious},
            {eShapeStyle.ActionButtonBeginning, Figure.ActionButtonBeginning},
            {eShapeStyle.ActionButtonBlank, Figure.ActionButtonBlank},
            {eShapeStyle.ActionButtonDocument, Figure.ActionButtonDocument},
            {eShapeStyle.ActionButtonEnd, Figure.ActionButtonEnd},
            {eShapeStyle.ActionButtonForwardNext, Figure.ActionButtonForwardNext},
            {eShapeStyle.ActionButtonHelp, Figure.ActionButtonHelp},
            {eShapeStyle.ActionButtonHome, Figure.ActionButtonHome},
            {eShapeStyle.ActionButtonInformation, Figure.ActionButtonInformation},
            {eShapeStyle.ActionButtonMovie, Figure.ActionButtonMovie},
            {eShapeStyle.ActionButtonReturn, Figure.ActionButtonReturn},
            {eShapeStyle.ActionButtonSound, Figure.ActionButtonSound},
            {eShapeStyle.Arc, Figure.Arc},
            {eShapeStyle.BentArrow, Figure.BentArrow},
            {eShapeStyle.BentConnector2, Figure.BentConnector2},
            {eShapeStyle.BentConnector3, Figure.BentConnector3},
            {eShapeStyle.BentConnector4, Figure.BentConnector4},
            {eShapeStyle.BentConnector5, Figure.BentConnector5},
            {eShapeStyle.BentUpArrow, Figure.BentUpArrow},
            {eShapeStyle.Bevel, Figure.Bevel},
            {eShapeStyle.BlockArc, Figure.BlockArc},
            {eShapeStyle.BorderCallout1, Figure.BorderCallout1},
            {eShapeStyle.BorderCallout2, Figure.BorderCallout2},
            {eShapeStyle.BorderCallout3, Figure.BorderCallout3},
            {eShapeStyle.BracePair, Figure.BracePair},
            {eShapeStyle.BracketPair, Figure.BracketPair},
            {eShapeStyle.Callout1, Figure.Callout1},
            {eShapeStyle.Callout2, Figure.Callout2},
            {eShapeStyle.Callout3, Figure.Callout3},
            {eShapeStyle.Can, Figure.Can},
            {eShapeStyle.ChartPlus, Figure.ChartPlus},
            {eShapeStyle.ChartStar, Figure.ChartStar},
            {eShapeStyle.ChartX, Figure.ChartX},
            {eShapeStyle.Chevron, Figure.Chevron},
            {eShapeStyle.Chord, Figure.Chord},
            {eShapeStyle.CircularArrow, Figure.CircularArrow},
            {eShapeStyle.Cloud, Figure.Cloud},
            {eShapeStyle.CloudCallout, Figure.CloudCallout},
            {eShapeStyle.Corner, Figure.Corner},
            {eShapeStyle.CornerTabs, Figure.CornerTabs},
            {eShapeStyle.Cube, Figure.Cube},
            {eShapeStyle.CurvedConnector2, Figure.CurvedConnector2},
            {eShapeStyle.CurvedConnector3, Figure.CurvedConnector3},
            {eShapeStyle.CurvedConnector4, Figure.CurvedConnector4},
            {eShapeStyle.CurvedConnector5, Figure.CurvedConnector5},
            {eShapeStyle.CurvedDownArrow, Figure.CurvedDownArrow},
            {eShapeStyle.CurvedLeftArrow, Figure.CurvedLeftArrow},
            {eShapeStyle.CurvedRightArrow, Figure.CurvedRightArrow},
            {eShapeStyle.CurvedUpArrow, Figure.CurvedUpArrow},
            {eShapeStyle.Decagon, Figure.Decagon},
            {eShapeStyle.DiagStripe, Figure.DiagonalStripe},
            {eShapeStyle.Diamond, Figure.Diamond},
            {eShapeStyle.Dodecagon, Figure.Dodecagon},
            {eShapeStyle.Donut, Figure.Donut},
            {eShapeStyle.DoubleWave, Figure.DoubleWave},
            {eShapeStyle.DownArrow, Figure.DownArrow},
            {eShapeStyle.DownArrowCallout, Figure.DownArrowCallout},
            {eShapeStyle.Ellipse, Figure.Ellipse},
            {eShapeStyle.EllipseRibbon, Figure.EllipseRibbon},
            {eShapeStyle.EllipseRibbon2, Figure.EllipseRibbon2},
            {eShapeStyle.FlowChartAlternateProcess, Figure.FlowChartAlternateProcess},
            {eShapeStyle.FlowChartCollate, Figure.FlowChartCollate},
            {eShapeStyle.FlowChartConnector, Figure.FlowChartConnector},
            {eShapeStyle.FlowChartDecision, Figure.FlowChartDecision},
            {eShapeStyle.FlowChartDelay, Figure.FlowChartDelay},
            {eShapeStyle.FlowChartDisplay, Figure.FlowChartDisplay},
            {eShapeStyle.FlowChartDocument, Figure.FlowChartDocument},
            {eShapeStyle.FlowChartExtract, Figure.FlowChartExtract},
            {eShapeStyle.FlowChartInputOutput, Figure.FlowChartInputOutput},
            {eShapeStyle.FlowChartInternalStorage, Figure.FlowChartInternalStorage},
            {eShapeStyle.FlowChartMagneticDisk, Figure.FlowChartMagneticDisk},
            {eShapeStyle.FlowChartMagneticDrum, Figure.FlowChartMagneticDrum},
            {eShapeStyle.FlowChartMagneticTape, Figure.FlowChartMagneticTape},
            {eShapeStyle.FlowChartManualInput, Figure.FlowChartManualInput},
            {eShapeStyle.FlowChartManualOperation, Figure.FlowChartManualOperation},
            {eShapeStyle.FlowChartMerge, Figure.FlowChartMerge},
            {eShapeStyle.FlowChartMultidocument, Figure.FlowChartMultidocument},
            {eShapeStyle.FlowChartOfflineStorage, Figure.FlowChartOfflineStorage},
            {eShapeStyle.FlowChartOffpageConnector, Figure.FlowChartOffPageConnector},
            {eShapeStyle.FlowChartOnlineStorage, Figure.FlowChartOnlineStorage},
            {eShapeStyle.FlowChartOr, Figure.FlowChartOr},
            {eShapeStyle.FlowChartPredefinedProcess, Figure.FlowChartPredefinedProcess},
            {eShapeStyle.FlowChartPreparation, Figure.FlowChartPreparation},
            {eShapeStyle.FlowChartProcess, Figure.FlowChartProcess},
            {eShapeStyle.FlowChartPunchedCard, Figure.FlowChartPunchedCard},
            {eShapeStyle.FlowChartPunchedTape, Figure.FlowChartPunchedTape},
            {eShapeStyle.FlowChartSort, Figure.FlowChartSort},
            {eShapeStyle.FlowChartSummingJunction, Figure.FlowChartSummingJunction},
            {eShapeStyle.FlowChartTerminator, Figure.FlowChartTerminator},
            {eShapeStyle.Frame, Figure.Frame},
            {eShapeStyle.Funnel, Figure.Funnel},
            {eShapeStyle.Gear6, Figure.Gear6},
            {eShapeStyle.Gear9, Figure.Gear9},
            {eShapeStyle.HalfFrame, Figure.HalfFrame},
            {eShapeStyle.Heart, Figure.Heart},
            {eShapeStyle.Heptagon, Figure.Heptagon},
            {eShapeStyle.Hexagon, Figure.Hexagon},
            {eShapeStyle.HomePlate, Figure.HomePlate},
            {eShapeStyle.HorizontalScroll, Figure.HorizontalScroll},
            {eShapeStyle.IrregularSeal1, Figure.IrregularSeal1},
            {eShapeStyle.IrregularSeal2, Figure.IrregularSeal2},
            {eShapeStyle.LeftArrow, Figure.LeftArrow},
            {eShapeStyle.LeftArrowCallout, Figure.LeftArrowCallout},
            {eShapeStyle.LeftBrace, Figure.LeftBrace},
            {eShapeStyle.LeftBracket, Figure.LeftBracket},
            {eShapeStyle.LeftCircularArrow, Figure.LeftCircularArrow},
            {eShapeStyle.LeftRightArrow, Figure.LeftRightArrow},
            {eShapeStyle.LeftRightArrowCallout, Figure.LeftRightArrowCallout},
            {eShapeStyle.LeftRightCircularArrow, Figure.LeftRightCircularArrow},
            {eShapeStyle.LeftRightRibbon, Figure.EllipseRibbon},
            {eShapeStyle.LeftRightUpArrow, Figure.LeftRightUpArrow},
            {eShapeStyle.LeftUpArrow, Figure.LeftUpArrow},
            {eShapeStyle.LightningBolt, Figure.LightningBolt},
            {eShapeStyle.Line, Figure.Line},
            {eShapeStyle.LineInv, Figure.LineInv},
            {eShapeStyle.MathDivide, Figure.MathDivide},
            {eShapeStyle.MathEqual, Figure.MathEqual},
            {eShapeStyle.MathMinus, Figure.MathMinus},
            {eShapeStyle.MathMultiply, Figure.MathMultiply},
            {eShapeStyle.MathNotEqual, Figure.MathNotEqual},
            {eShapeStyle.MathPlus, Figure.MathPlus},
            {eShapeStyle.Moon, Figure.Moon},
            {eShapeStyle.NonIsoscelesTrapezoid, Figure.NonIsoscelesTrapezoid},
            {eShapeStyle.NoSmoking, Figure.NoSmoking},
            {eShapeStyle.NotchedRightArrow, Figure.NotchedRightArrow},
            {eShapeStyle.Octagon, Figure.Octagon},
            {eShapeStyle.Parallelogram, Figure.Parallelogram},
            {eShapeStyle.Pentagon, Figure.Pentagon},
            {eShapeStyle.Pie, Figure.Pie},
            {eShapeStyle.PieWedge, Figure.PieWedge},
            {eShapeStyle.Plaque, Figure.Plaque},
            {eShapeStyle.PlaqueTabs, Figure.PlaqueTabs},
            {eShapeStyle.Plus, Figure.PlusSign},
            {eShapeStyle.QuadArrow, Figure.QuadArrow},
            {eShapeStyle.QuadArrowCallout, Figure.QuadArrowCallout},
            {eShapeStyle.Ribbon, Figure.Ribbon},
            {eShapeStyle.Ribbon2, Figure.Ribbon2},
            {eShapeStyle.RightArrow, Figure.RightArrow},
            {eShapeStyle.RightArrowCallout, Figure.RightArrowCallout},
            {eShapeStyle.RightBrace, Figure.RightBrace},
            {eShapeStyle.RightBracket, Figure.RightBracket},
            {eShapeStyle.Round1Rect, Figure.Round1Rectangle},
            {eShapeStyle.Round2DiagRect, Figure.Round2DiagRectangle},
            {eShapeStyle.Round2SameRect, Figure.Round2SameRectangle},
            {eShapeStyle.RoundRect, Figure.RoundRectangle},
            {eShapeStyle.RtTriangle, Figure.RightTriangle},
            {eShapeStyle.SmileyFace, Figure.SmileyFace},
            {eShapeStyle.Snip1Rect, Figure.Snip1Rectangle},
            {eShapeStyle.Snip2DiagRect, Figure.Snip2DiagRectangle},
            {eShapeStyle.Snip2SameRect, Figure.Snip2SameRectangle},
            {eShapeStyle.SnipRoundRect, Figure.SnipRoundRectangle},
            {eShapeStyle.SquareTabs, Figure.SquareTabs},
            {eShapeStyle.Star10, Figure.Star10},
            {eShapeStyle.Star12, Figure.Star12},
            {eShapeStyle.Star16, Figure.Star16},
            {eShapeStyle.Star24, Figure.Star24},
            {eShapeStyle.Star32, Figure.Star32},
            {eShapeStyle.Star4, Figure.Star4},
            {eShapeStyle.Star5, Figure.Star5},
            {eShapeStyle.Star6, Figure.Star6},
            {eShapeStyle.Star7, Figure.Star7},
            {eShapeStyle.Star8, Figure.Star8},
            {eShapeStyle.StraightConnector1, Figure.StraightConnector1},
            {eShapeStyle.StripedRightArrow, Figure.StripedRightArrow},
            {eShapeStyle.Sun, Figure.Sun},
            {eShapeStyle.SwooshArrow, Figure.SwooshArrow},
            {eShapeStyle.Teardrop, Figure.TearDrop},
            {eShapeStyle.Trapezoid, Figure.Trapezoid},
            {eShapeStyle.Triangle, Figure.IsoscelesTriangle},
            {eShapeStyle.UpArrow, Figure.UpArrow},
            {eShapeStyle.UpArrowCallout, Figure.UpArrowCallout},
            {eShapeStyle.UpDownArrow, Figure.UpDownArrow},
            {eShapeStyle.UpDownArrowCallout, Figure.UpDownArrowCallout},
            {eShapeStyle.UturnArrow, Figure.UTurnArrow},
            {eShapeStyle.Wave, Figure.Wave},
            {eShapeStyle.WedgeEllipseCallout, Figure.WedgeEllipseCallout},
            {eShapeStyle.WedgeRectCallout, Figure.WedgeRectangleCallout},
            {eShapeStyle.WedgeRoundRectCallout, Figure.WedgeRoundRectangleCallout},
            {eShapeStyle.VerticalScroll, Figure.VerticalScroll}
        };

        /// <summary>
        /// Maps connection-shape styles, a separate enum from plain shape styles, to document
        /// presets. It has eleven entries, and each maps to the preset of the same name; only the
        /// casing differs, as in FlowChartOffpageConnector. A style not listed here makes the
        /// indexer in Convert throw, and the catch there falls back to Rectangle.
        /// </summary>
        private readonly Dictionary<OfficeOpenXml.Drawing.eShapeConnectorStyle, Figure> shapeConnectorStylesMapping = new Dictionary<OfficeOpenXml.Drawing.eShapeConnectorStyle, Figure>()
        {
            { eShapeConnectorStyle.BentConnector2, Figure.BentConnector2 },
            { eShapeConnectorStyle.BentConnector4, Figure.BentConnector4 },
            { eShapeConnectorStyle.BentConnector3, Figure.BentConnector3 },
            { eShapeConnectorStyle.BentConnector5, Figure.BentConnector5 },
            { eShapeConnectorStyle.CurvedConnector2, Figure.CurvedConnector2 },
            { eShapeConnectorStyle.CurvedConnector3, Figure.CurvedConnector3 },
            { eShapeConnectorStyle.CurvedConnector4, Figure.CurvedConnector4 },
            { eShapeConnectorStyle.CurvedConnector5, Figure.CurvedConnector5 },
            { eShapeConnectorStyle.FlowChartConnector, Figure.FlowChartConnector },
            { eShapeConnectorStyle.FlowChartOffpageConnector, Figure.FlowChartOffPageConnector },
            { eShapeConnectorStyle.StraightConnector1, Figure.StraightConnector1 }
        };

        /// <summary>
        /// Default contructor
        /// </summary>
        internal ShapeConverter()
        {

        }

        /// <inheritdoc/>
        public bool Convert(ExcelDrawing exelDraw, DocumentCore docx, SheetData sheetData, double sizePercentage)
        {
            // The type test picks the mapping table. ExcelShape uses shapeStylesMapping, and every
            // other drawing goes to the connection-shape branch, which reads its properties
            // through an as-cast to ExcelConnectionShape.
            if (exelDraw is ExcelShape)
            {
                // The as-cast cannot yield null here, because the is-check above has already
                // confirmed the type.
                var shape = exelDraw as ExcelShape;
                                
                // The rectangle is later read as points: Left and Top feed positions built with
                // LengthUnit.Point.
                PrivovanSoft.Document.Drawing.Rectangle rect;
                // A shape inside a group may have no From anchor of its own, so the group's
                // rectangle is used instead. Every such shape in one group then gets the group's
                // position and size.
                if (shape.From != null)
                    rect = GraphicsHelper.GetPictureRect(shape, sheetData);
                else
                    rect = GraphicsHelper.GetPictureRect(exelDraw.ParentGroup, sheetData);

                // Each coordinate and dimension is multiplied by sizePercentage. For example, Left
                // 100, Top 40, Width 200 and Height 50 with sizePercentage 0.5 give a position of
                // 50 and 20 points from the margin and a size of 100 by 25. The positions are
                // measured from the page margin, not from the paragraph the shape is added to.
                var shapeElement = new Shape(docx, Layout.Floating(
                    new HorizontalPosition(rect.Left * sizePercentage, LengthUnit.Point, HorizontalPositionAnchor.Margin),
                    new VerticalPosition(rect.Top * sizePercentage, LengthUnit.Point, VerticalPositionAnchor.Margin),
                    new Size(rect.Width * sizePercentage, rect.Height * sizePercentage)));

                (shapeElement.Layout as FloatingLayout).WrappingStyle = WrappingStyle.InFrontOfText;

                #region Styling
                // The border width is copied as is and is not scaled by sizePercentage, unlike the
                // position and size above.
                shapeElement.Outline.Width = shape.Border.Width;
                // The worksheet line style is translated to a dash style by the helper. Outline
                // width, dash and colour are set independently of each other.
                shapeElement.Outline.DashStyle = GraphicsHelper.ExcelBorderLineStyleToShapeDashStyle(shape.Border.LineStyle);
                shapeElement.Outline.Fill.SetSolid(CellHelper.ExcelDrawingFillToDocumentColor(shape.Border.Fill));
                // A picture fill carries raw image bytes. Every other fill style is turned into a
                // solid colour.
                if (shape.Fill.Style == OfficeOpenXml.Drawing.eFillStyle.BlipFill)
                {
                    // The image bytes are wrapped in a MemoryStream so SetPicture can read them as
                    // a stream.
                    var img = new MemoryStream(shape.Fill.BlipFill.Image.ImageBytes);
                    // The picture is handed over with PictureFormat.Png as its declared format.
                    shapeElement.Fill.SetPicture(img, PictureFormat.Png);
                }
                else
                {
                    // Solid fill colour comes from the same helper the outline uses, so shape body
                    // and border follow one colour conversion.
                    shapeElement.Fill.SetSolid(CellHelper.ExcelDrawingFillToDocumentColor(shape.Fill));
                }
                // The dictionary indexer throws KeyNotFoundException for a style with no entry.
                // The catch turns that, or any exception SetPreset raises, into a plain Rectangle,
                // so an unknown style never stops the conversion.
                try
                {
                    shapeElement.Geometry.SetPreset(shapeStylesMapping[shape.Style]);
                }
                catch
                {
                    // Rectangle is the fallback preset; the shape's position, size, fill and text
                    // stay as already set.
                    shapeElement.Geometry.SetPreset(Figure.Rectangle);
                }
                // Zero text margins and centre anchoring keep the text in the middle of the shape,
                // with no inset taking room from small shapes.
                shapeElement.Text.Margins = new Padding(0);
                shapeElement.Text.Anchoring = TextAnchoringType.Center;
                // All shape text goes into this single paragraph, which becomes the shape's only
                // text block.
                var p = new Paragraph(docx);
                // Rich text is preferred because it keeps per-run formatting. The helper fills p
                // and receives sizePercentage, so it can scale the text along with the shape.
                if (shape.RichText != null)
                {
                    CellHelper.ExcelParagraphCollectionToParagraph(shape.RichText, p, sizePercentage);
                }
                else
                {
                    // Without rich text, the plain Text string becomes one unformatted run.
                    p.Inlines.Add(new Run(docx, shape.Text));
                }
                // The paragraph is added only after it is filled, whichever of the two branches
                // above supplied its content.
                shapeElement.Text.Blocks.Add(p);
                #endregion

                // The anchor cell picks the page section the shape goes into. The zero-based
                // column and row are converted to one-based for the lookup. For example,
                // From.Column = 0 and From.Row = 5 are looked up as column 1, row 6.
                int tableNum;
                // Grouped shapes without their own anchor use the group's From cell. They
                // therefore land in the same section as the group, just as their rectangle came
                // from the group.
                if (shape.From != null)
                    tableNum = GraphicsHelper.GetTableNum(sheetData.tables, shape.From.Column + 1, shape.From.Row + 1);
                else
                    tableNum = GraphicsHelper.GetTableNum(sheetData.tables, exelDraw.ParentGroup.From.Column + 1, exelDraw.ParentGroup.From.Row + 1);

                // A negative index means GetTableNum found no section for the anchor cell. The
                // shape is then not placed, and an exception is raised with a message produced at
                // runtime by the Core.t helpers.
                if (tableNum < 0)
                    throw new System.Exception(Core.t.stgdsfg(Core.t.weuig("QiA\\F\u000eWB\u0016W\u001dP4\u001eN\u001dAC\u0005QB\u001f[#\u0010YB\u0004[4\u0013_\u000bY@")));
                (sheetData.Sections[tableNum].Blocks[0] as Paragraph).Inlines.Add(shapeElement);
                // The shape has already been appended as an inline to the first block of the
                // chosen section, which this line expects to be a Paragraph. Because the layout is
                // floating and anchored to the margin, the shape's position does not depend on
                // where in that paragraph it sits. Success is reported as true; failures surface
                // only as exceptions.
                return true;
            }
            else
            {
                // This branch mirrors the ExcelShape branch step by step. It differs only in the
                // cast and in using the connection-style table for geometry.
                var shape = exelDraw as ExcelConnectionShape;
                // The rectangle is read as points, as in the plain-shape branch.
                PrivovanSoft.Document.Drawing.Rectangle rect;
                // A connector inside a group may lack its own From anchor, so the group's
                // rectangle stands in for it.
                if (shape.From != null)
                    rect = GraphicsHelper.GetPictureRect(shape, sheetData);
                else
                    rect = GraphicsHelper.GetPictureRect(exelDraw.ParentGroup, sheetData);

                // The scaling matches the plain-shape branch. For example, Width 300 and Height 10
                // with sizePercentage 0.8 give a size of 240 by 8. Left and Top are scaled the
                // same way and measured from the margin.
                var shapeElement = new Shape(docx, Layout.Floating(
                    new HorizontalPosition(rect.Left * sizePercentage, LengthUnit.Point, HorizontalPositionAnchor.Margin),
                    new VerticalPosition(rect.Top * sizePercentage, LengthUnit.Point, VerticalPositionAnchor.Margin),
                    new Size(rect.Width * sizePercentage, rect.Height * sizePercentage)));

                (shapeElement.Layout as FloatingLayout).WrappingStyle = WrappingStyle.InFrontOfText;

                #region Styling
                // The outline width is taken unscaled, the same as for plain shapes.
                shapeElement.Outline.Width = shape.Border.Width;
                // Dash style goes through the same line-style helper, so connectors and shapes
                // share one mapping of line styles.
                shapeElement.Outline.DashStyle = GraphicsHelper.ExcelBorderLineStyleToShapeDashStyle(shape.Border.LineStyle);
                // Outline colour uses the shared fill-to-colour helper.
                shapeElement.Outline.Fill.SetSolid(CellHelper.ExcelDrawingFillToDocumentColor(shape.Border.Fill));
                // Connection shapes also check for a picture fill before falling back to a solid
                // colour.
                if (shape.Fill.Style == OfficeOpenXml.Drawing.eFillStyle.BlipFill)
                {
                    // The raw image bytes are wrapped in a stream for SetPicture.
                    var img = new MemoryStream(shape.Fill.BlipFill.Image.ImageBytes);
                    // The image is again declared as Png, whatever its bytes hold.
                    shapeElement.Fill.SetPicture(img, PictureFormat.Png);
                }
                else
                {
                    // Non-picture fills become a solid colour through the same helper as the
                    // outline.
                    shapeElement.Fill.SetSolid(CellHelper.ExcelDrawingFillToDocumentColor(shape.Fill));
                }
                // A connector style missing from shapeConnectorStylesMapping throws in the
                // indexer. The catch turns it into a Rectangle preset rather than failing the
                // whole drawing.
                try
                {
                    // Only the eleven connector styles listed in the table get a matching preset
                    // here.
                    shapeElement.Geometry.SetPreset(shapeConnectorStylesMapping[shape.Style]);
                }
                catch
                {
                    // This is the same Rectangle fallback used for plain shapes.
                    shapeElement.Geometry.SetPreset(Figure.Rectangle);
                }
                // Zero margins and centre anchoring match the plain-shape branch, so any connector
                // label is centred.
                shapeElement.Text.Margins = new Padding(0);
                shapeElement.Text.Anchoring = TextAnchoringType.Center;
                // A single paragraph again collects all of the connector's text.
                var p = new Paragraph(docx);
                // Formatted rich text is used when present, with sizePercentage passed so the text
                // scales with the drawing.
                if (shape.RichText != null)
                {
                    // The helper writes the rich-text runs directly into p.
                    CellHelper.ExcelParagraphCollectionToParagraph(shape.RichText, p, sizePercentage);
                }
                else
                {
                    // The plain Text string becomes a single run when no rich text exists.
                    p.Inlines.Add(new Run(docx, shape.Text));
                }
                // The paragraph becomes the connector's only text block.
                shapeElement.Text.Blocks.Add(p);
                #endregion

                // The anchor cell picks the page section; the zero-based column and row are
                // converted to one-based before the lookup, the same as for plain shapes.
                int tableNum;
                // Connectors inside a group use the group's From cell, which keeps them in the
                // section chosen for the group.
                if (shape.From != null)
                    tableNum = GraphicsHelper.GetTableNum(sheetData.tables, shape.From.Column + 1, shape.From.Row + 1);
                else
                    tableNum = GraphicsHelper.GetTableNum(sheetData.tables, exelDraw.ParentGroup.From.Column + 1, exelDraw.ParentGroup.From.Row + 1);

                // No section matched the anchor cell, so an exception is thrown with the same
                // runtime-built message as the plain-shape branch.
                if (tableNum < 0)
                    throw new System.Exception(Core.t.stgdsfg(Core.t.weuig("QiA\\F\u000eWB\u0016W\u001dP4\u001eN\u001dAC\u0005QB\u001f[#\u0010YB\u0004[4\u0013_\u000bY@")));
                (sheetData.Sections[tableNum].Blocks[0] as Paragraph).Inlines.Add(shapeElement);
                // The connector has already been appended to the first paragraph of its section.
                // Reaching this line means it was placed, so true is returned.
                return true;
            }
        }        
    }
}
