/*
 * Maps shape names to Figure values in both directions through one dictionary filled once by the
 * static constructor. GetFigure looks a name up by key, while GetName scans the entries for the
 * first one whose value equals the figure, so reverse lookups are linear and a figure with no
 * entry yields a null name.
 */
using PrivovanSoft.Document.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal static class Figures
	{
		/// <summary>
		/// Keys use the dictionary's default string comparer, so lookups are exact and
		/// case-sensitive: "Rect" or "rect " does not match "rect".
		/// </summary>
		private static Dictionary<string, Figure> figureMap;

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so a duplicate name here would make the static
		/// constructor fail and with it every later use of the class; values, by contrast, may
		/// repeat.
		/// </summary>
		static Figures()
		{
			figureMap = new Dictionary<string, Figure>();
			// Keys do not always match Figure member names: "triangle" resolves to
			// IsoscelesTriangle and "rtTriangle" to RightTriangle, so callers must pass these key
			// strings, not member names.
			figureMap.Add("line", Figure.Line);
			figureMap.Add("lineInv", Figure.LineInv);
			figureMap.Add("triangle", Figure.IsoscelesTriangle);
			figureMap.Add("rtTriangle", Figure.RightTriangle);
			figureMap.Add("rect", Figure.Rectangle);
			figureMap.Add("diamond", Figure.Diamond);
			figureMap.Add("parallelogram", Figure.Parallelogram);
			figureMap.Add("trapezoid", Figure.Trapezoid);
			figureMap.Add("nonIsoscelesTrapezoid", Figure.NonIsoscelesTrapezoid);
			// Polygons are keyed by name rather than by side count, so "pentagon" is found while a
			// string such as "polygon5" makes GetFigure return null.
			figureMap.Add("pentagon", Figure.Pentagon);
			figureMap.Add("hexagon", Figure.Hexagon);
			figureMap.Add("heptagon", Figure.Heptagon);
			figureMap.Add("octagon", Figure.Octagon);
			figureMap.Add("decagon", Figure.Decagon);
			figureMap.Add("dodecagon", Figure.Dodecagon);
			// Only the listed point counts exist; "star9" or "star20" is absent, so GetFigure
			// returns null for it and the caller has to handle that.
			figureMap.Add("star4", Figure.Star4);
			figureMap.Add("star5", Figure.Star5);
			figureMap.Add("star6", Figure.Star6);
			figureMap.Add("star7", Figure.Star7);
			figureMap.Add("star8", Figure.Star8);
			figureMap.Add("star10", Figure.Star10);
			figureMap.Add("star12", Figure.Star12);
			figureMap.Add("star16", Figure.Star16);
			figureMap.Add("star24", Figure.Star24);
			figureMap.Add("star32", Figure.Star32);
			// In these keys "Rect" shortens the member names, e.g. "round2SameRect" maps to
			// Round2SameRectangle; the digit stays in the key and keeps it apart from
			// "round1Rect".
			figureMap.Add("roundRect", Figure.RoundRectangle);
			figureMap.Add("round1Rect", Figure.Round1Rectangle);
			figureMap.Add("round2SameRect", Figure.Round2SameRectangle);
			figureMap.Add("round2DiagRect", Figure.Round2DiagRectangle);
			figureMap.Add("snipRoundRect", Figure.SnipRoundRectangle);
			figureMap.Add("snip1Rect", Figure.Snip1Rectangle);
			figureMap.Add("snip2SameRect", Figure.Snip2SameRectangle);
			figureMap.Add("snip2DiagRect", Figure.Snip2DiagRectangle);
			figureMap.Add("plaque", Figure.Plaque);
			// "teardrop" is all lowercase although the member is TearDrop, so "tearDrop" misses
			// under the case-sensitive lookup.
			figureMap.Add("ellipse", Figure.Ellipse);
			figureMap.Add("teardrop", Figure.TearDrop);
			figureMap.Add("homePlate", Figure.HomePlate);
			figureMap.Add("chevron", Figure.Chevron);
			figureMap.Add("pieWedge", Figure.PieWedge);
			figureMap.Add("pie", Figure.Pie);
			figureMap.Add("blockArc", Figure.BlockArc);
			figureMap.Add("donut", Figure.Donut);
			figureMap.Add("noSmoking", Figure.NoSmoking);
			figureMap.Add("rightArrow", Figure.RightArrow);
			figureMap.Add("leftArrow", Figure.LeftArrow);
			figureMap.Add("upArrow", Figure.UpArrow);
			figureMap.Add("downArrow", Figure.DownArrow);
			figureMap.Add("stripedRightArrow", Figure.StripedRightArrow);
			figureMap.Add("notchedRightArrow", Figure.NotchedRightArrow);
			figureMap.Add("bentUpArrow", Figure.BentUpArrow);
			figureMap.Add("leftRightArrow", Figure.LeftRightArrow);
			figureMap.Add("upDownArrow", Figure.UpDownArrow);
			figureMap.Add("leftUpArrow", Figure.LeftUpArrow);
			figureMap.Add("leftRightUpArrow", Figure.LeftRightUpArrow);
			figureMap.Add("quadArrow", Figure.QuadArrow);
			// Arrow callouts are entries separate from plain arrows: "leftArrowCallout" and
			// "leftArrow" map to different figures.
			figureMap.Add("leftArrowCallout", Figure.LeftArrowCallout);
			figureMap.Add("rightArrowCallout", Figure.RightArrowCallout);
			figureMap.Add("upArrowCallout", Figure.UpArrowCallout);
			figureMap.Add("downArrowCallout", Figure.DownArrowCallout);
			figureMap.Add("leftRightArrowCallout", Figure.LeftRightArrowCallout);
			figureMap.Add("upDownArrowCallout", Figure.UpDownArrowCallout);
			figureMap.Add("quadArrowCallout", Figure.QuadArrowCallout);
			figureMap.Add("bentArrow", Figure.BentArrow);
			// The key spells "uturnArrow" with a lowercase t, so "uTurnArrow" is not found even
			// though the member is UTurnArrow.
			figureMap.Add("uturnArrow", Figure.UTurnArrow);
			figureMap.Add("circularArrow", Figure.CircularArrow);
			figureMap.Add("leftCircularArrow", Figure.LeftCircularArrow);
			figureMap.Add("leftRightCircularArrow", Figure.LeftRightCircularArrow);
			figureMap.Add("curvedRightArrow", Figure.CurvedRightArrow);
			figureMap.Add("curvedLeftArrow", Figure.CurvedLeftArrow);
			figureMap.Add("curvedUpArrow", Figure.CurvedUpArrow);
			figureMap.Add("curvedDownArrow", Figure.CurvedDownArrow);
			figureMap.Add("swooshArrow", Figure.SwooshArrow);
			figureMap.Add("cube", Figure.Cube);
			figureMap.Add("can", Figure.Can);
			figureMap.Add("lightningBolt", Figure.LightningBolt);
			figureMap.Add("heart", Figure.Heart);
			figureMap.Add("sun", Figure.Sun);
			figureMap.Add("moon", Figure.Moon);
			figureMap.Add("smileyFace", Figure.SmileyFace);
			figureMap.Add("irregularSeal1", Figure.IrregularSeal1);
			figureMap.Add("irregularSeal2", Figure.IrregularSeal2);
			figureMap.Add("foldedCorner", Figure.FoldedCorner);
			figureMap.Add("bevel", Figure.Bevel);
			figureMap.Add("frame", Figure.Frame);
			figureMap.Add("halfFrame", Figure.HalfFrame);
			figureMap.Add("corner", Figure.Corner);
			// "diagStripe" is the only key for DiagonalStripe; "diagonalStripe" returns null.
			figureMap.Add("diagStripe", Figure.DiagonalStripe);
			figureMap.Add("chord", Figure.Chord);
			figureMap.Add("arc", Figure.Arc);
			figureMap.Add("leftBracket", Figure.LeftBracket);
			figureMap.Add("rightBracket", Figure.RightBracket);
			figureMap.Add("leftBrace", Figure.LeftBrace);
			figureMap.Add("rightBrace", Figure.RightBrace);
			figureMap.Add("bracketPair", Figure.BracketPair);
			figureMap.Add("bracePair", Figure.BracePair);
			// The trailing digit is part of each connector key, so "bentConnector3" and
			// "bentConnector4" are separate entries and "bentConnector" alone is not found.
			figureMap.Add("straightConnector1", Figure.StraightConnector1);
			figureMap.Add("bentConnector2", Figure.BentConnector2);
			figureMap.Add("bentConnector3", Figure.BentConnector3);
			figureMap.Add("bentConnector4", Figure.BentConnector4);
			figureMap.Add("bentConnector5", Figure.BentConnector5);
			figureMap.Add("curvedConnector2", Figure.CurvedConnector2);
			figureMap.Add("curvedConnector3", Figure.CurvedConnector3);
			figureMap.Add("curvedConnector4", Figure.CurvedConnector4);
			figureMap.Add("curvedConnector5", Figure.CurvedConnector5);
			// The callout, accentCallout, borderCallout and accentBorderCallout families each
			// carry a digit from 1 to 3 in the key.
			figureMap.Add("callout1", Figure.Callout1);
			figureMap.Add("callout2", Figure.Callout2);
			figureMap.Add("callout3", Figure.Callout3);
			figureMap.Add("accentCallout1", Figure.AccentCallout1);
			figureMap.Add("accentCallout2", Figure.AccentCallout2);
			figureMap.Add("accentCallout3", Figure.AccentCallout3);
			figureMap.Add("borderCallout1", Figure.BorderCallout1);
			figureMap.Add("borderCallout2", Figure.BorderCallout2);
			figureMap.Add("borderCallout3", Figure.BorderCallout3);
			figureMap.Add("accentBorderCallout1", Figure.AccentBorderCallout1);
			figureMap.Add("accentBorderCallout2", Figure.AccentBorderCallout2);
			figureMap.Add("accentBorderCallout3", Figure.AccentBorderCallout3);
			// "wedgeRectCallout" maps to WedgeRectangleCallout, following the same "Rect"
			// shortening.
			figureMap.Add("wedgeRectCallout", Figure.WedgeRectangleCallout);
			figureMap.Add("wedgeRoundRectCallout", Figure.WedgeRoundRectangleCallout);
			figureMap.Add("wedgeEllipseCallout", Figure.WedgeEllipseCallout);
			figureMap.Add("cloudCallout", Figure.CloudCallout);
			figureMap.Add("cloud", Figure.Cloud);
			figureMap.Add("ribbon", Figure.Ribbon);
			figureMap.Add("ribbon2", Figure.Ribbon2);
			figureMap.Add("ellipseRibbon", Figure.EllipseRibbon);
			figureMap.Add("ellipseRibbon2", Figure.EllipseRibbon2);
			// "leftRightRibbon" maps to Figure.Ribbon, the same value as "ribbon", so both names
			// read as one figure, and GetName(Figure.Ribbon) returns whichever of the two keys the
			// enumeration meets first.
			figureMap.Add("leftRightRibbon", Figure.Ribbon);
			figureMap.Add("verticalScroll", Figure.VerticalScroll);
			figureMap.Add("horizontalScroll", Figure.HorizontalScroll);
			figureMap.Add("wave", Figure.Wave);
			figureMap.Add("doubleWave", Figure.DoubleWave);
			// "plus" gives PlusSign, apart from "mathPlus" which gives MathPlus, so the two plus
			// shapes stay distinct on reading and writing.
			figureMap.Add("plus", Figure.PlusSign);
			figureMap.Add("flowChartProcess", Figure.FlowChartProcess);
			figureMap.Add("flowChartDecision", Figure.FlowChartDecision);
			figureMap.Add("flowChartInputOutput", Figure.FlowChartInputOutput);
			figureMap.Add("flowChartPredefinedProcess", Figure.FlowChartPredefinedProcess);
			figureMap.Add("flowChartInternalStorage", Figure.FlowChartInternalStorage);
			figureMap.Add("flowChartDocument", Figure.FlowChartDocument);
			figureMap.Add("flowChartMultidocument", Figure.FlowChartMultidocument);
			figureMap.Add("flowChartTerminator", Figure.FlowChartTerminator);
			figureMap.Add("flowChartPreparation", Figure.FlowChartPreparation);
			figureMap.Add("flowChartManualInput", Figure.FlowChartManualInput);
			figureMap.Add("flowChartManualOperation", Figure.FlowChartManualOperation);
			figureMap.Add("flowChartConnector", Figure.FlowChartConnector);
			figureMap.Add("flowChartPunchedCard", Figure.FlowChartPunchedCard);
			figureMap.Add("flowChartPunchedTape", Figure.FlowChartPunchedTape);
			figureMap.Add("flowChartSummingJunction", Figure.FlowChartSummingJunction);
			figureMap.Add("flowChartOr", Figure.FlowChartOr);
			figureMap.Add("flowChartCollate", Figure.FlowChartCollate);
			figureMap.Add("flowChartSort", Figure.FlowChartSort);
			figureMap.Add("flowChartExtract", Figure.FlowChartExtract);
			figureMap.Add("flowChartMerge", Figure.FlowChartMerge);
			figureMap.Add("flowChartOfflineStorage", Figure.FlowChartOfflineStorage);
			figureMap.Add("flowChartOnlineStorage", Figure.FlowChartOnlineStorage);
			figureMap.Add("flowChartMagneticTape", Figure.FlowChartMagneticTape);
			figureMap.Add("flowChartMagneticDisk", Figure.FlowChartMagneticDisk);
			figureMap.Add("flowChartMagneticDrum", Figure.FlowChartMagneticDrum);
			figureMap.Add("flowChartDisplay", Figure.FlowChartDisplay);
			figureMap.Add("flowChartDelay", Figure.FlowChartDelay);
			figureMap.Add("flowChartAlternateProcess", Figure.FlowChartAlternateProcess);
			// The key is "flowChartOffpageConnector" with a lowercase p, so a lookup of
			// "flowChartOffPageConnector" returns null.
			figureMap.Add("flowChartOffpageConnector", Figure.FlowChartOffPageConnector);
			figureMap.Add("actionButtonBlank", Figure.ActionButtonBlank);
			figureMap.Add("actionButtonHome", Figure.ActionButtonHome);
			figureMap.Add("actionButtonHelp", Figure.ActionButtonHelp);
			figureMap.Add("actionButtonInformation", Figure.ActionButtonInformation);
			figureMap.Add("actionButtonForwardNext", Figure.ActionButtonForwardNext);
			figureMap.Add("actionButtonBackPrevious", Figure.ActionButtonBackPrevious);
			figureMap.Add("actionButtonEnd", Figure.ActionButtonEnd);
			figureMap.Add("actionButtonBeginning", Figure.ActionButtonBeginning);
			figureMap.Add("actionButtonReturn", Figure.ActionButtonReturn);
			figureMap.Add("actionButtonDocument", Figure.ActionButtonDocument);
			figureMap.Add("actionButtonSound", Figure.ActionButtonSound);
			figureMap.Add("actionButtonMovie", Figure.ActionButtonMovie);
			figureMap.Add("gear6", Figure.Gear6);
			figureMap.Add("gear9", Figure.Gear9);
			figureMap.Add("funnel", Figure.Funnel);
			figureMap.Add("mathPlus", Figure.MathPlus);
			figureMap.Add("mathMinus", Figure.MathMinus);
			figureMap.Add("mathMultiply", Figure.MathMultiply);
			figureMap.Add("mathDivide", Figure.MathDivide);
			figureMap.Add("mathEqual", Figure.MathEqual);
			figureMap.Add("mathNotEqual", Figure.MathNotEqual);
			figureMap.Add("cornerTabs", Figure.CornerTabs);
			figureMap.Add("squareTabs", Figure.SquareTabs);
			figureMap.Add("plaqueTabs", Figure.PlaqueTabs);
			figureMap.Add("chartX", Figure.ChartX);
			figureMap.Add("chartStar", Figure.ChartStar);
			figureMap.Add("chartPlus", Figure.ChartPlus);
		}

		/// <summary>
		/// A known name such as "hexagon" gives Figure.Hexagon and an unknown one gives null; a
		/// null name makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public static Figure? GetFigure(string name)
		{
			Figure figure;
			return (figureMap.TryGetValue(name, out figure)) ? figure : null;
		}

		/// <summary>
		/// Walks the pairs until a value matches; when none does, FirstOrDefault yields a default
		/// pair whose Key is null. Example: GetName(Figure.Hexagon) returns "hexagon".
		/// </summary>
		public static string GetName(Figure figure)
		{
			return figureMap.Where(p => p.Value == figure).FirstOrDefault().Key;
		}
	}
}
