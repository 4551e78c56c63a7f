internal static partial class ChartTemplates
{
    /// <summary>
    /// Assembles one complete theme. It builds a CompositeElement from an embedded string, gives it
    /// the page-setup item of kind 25 as owner, and passes values to the footer and footnote. It
    /// then appends eight StyleBundle children for SeriesKind 7, 8, 5, 6, 3, 1, 10 and 9, in that
    /// order, and configures each one right after it is appended. The six methods that follow
    /// repeat every call here. They differ only in the Color passed to TextStyle().Z for kinds 7, 5
    /// and 6, which is Color.Black in this method.
    /// </summary>
    private static Binding CreateDefaultTheme(DocumentModel document)
	{
		// Every method in this class passes the same id to EmbeddedStrings.GetString, so all
		// eleven themes build their element from one string. Changing the id means changing it in
		// each method.
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		// The cast goes through object, so it compiles whatever static type Z returns. At run time
		// it throws InvalidCastException if the item returned for ChartItemKind 25 is not a
		// CompositeElement. The owner is set before any child bundle is appended.
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		// In every theme of this class the footer receives y(0.0), Z(AlignmentMode 2) and u(1.0).
		// In the first seven themes, kinds 7 and 8 pass these same three values to LineStyle(),
		// plus U(0.0).
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		// u(1) and Z(1) take int literals while Z(0.0) takes a double, so Z(1) and Z(0.0) can bind
		// to different overloads. Rewriting 1 as 1.0, or 0.0 as 0, could change which overload
		// runs.
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// The footnote border uses flag 10, EdgeKind 3, Color.Black and width 2.25. The first
		// seven themes all use these values. The last four use width 1.0 instead, and from
		// CreateNightTheme on they pass a theme color.
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		// The same Margins values appear in all eleven themes.
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		// Kind 7 gets the fullest setup: a context flag and color, four LineStyle values, two
		// border calls and a text Color. In the accent themes that text Color is the accent value.
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		// u(true) and u(Color.White) are separate overloads, chosen by argument type. Kinds 5 and
		// 6 get this same pair. Kind 9 gets only the Color, and kind 8 gets only Color.Black.
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		// Only kinds 7 and 8 receive LineStyle calls, and both pass the same four values in every
		// theme that has them.
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		// A drawn border (flag 10, EdgeKind 3, black, width 2.25) is followed by a flag-53 call
		// with EdgeKind -1, Color.Empty and zero widths. Kinds 10 and 9 repeat this exact pair.
		// Kinds 8, 6 and 3 also get the flag-53 call, while kind 5 uses flag 55 instead.
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This Color.Black is one of the three values the accent themes replace; the other two are
		// on kinds 5 and 6.
		style.TextStyle().Z(Color.Black);
		// Kind 8 inverts kind 7: Color.Black goes to the context and Color.White to TextStyle().Z.
		// Both stay fixed in each of the first seven themes, so no accent color reaches this
		// bundle.
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		// Three border calls run in this order: flag 2 with EdgeKind 5 at width 0.75, flag 8 with
		// EdgeKind 3 at 2.25, then the flag-53 Empty call. Only this bundle uses width 0.75.
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		// Kind 5 takes the same context pair as kind 7 but no LineStyle calls. Its drawn border
		// uses flag 8, where kind 7 uses flag 10.
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		// Flag 55 appears only on kind 5. Every other Empty call in the first seven themes uses
		// flag 53.
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This is the second Color the accent themes replace.
		style3.TextStyle().Z(Color.Black);
		// Kind 6 keeps the context pair but has no drawn border, only the flag-53 Empty call. Its
		// TextStyle().Z Color is the third value the accent themes replace.
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(Color.Black);
		// Kinds 3 and 1 get no GetContext call. Both pass new Color(-2565928) to TextStyle().Z,
		// and that literal is identical in each of the first seven themes. Kind 3 also gets the
		// flag-53 Empty call; kind 1 gets nothing else.
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		// Kinds 10 and 9 exist only in the first seven themes. Both repeat kind 7's border pair,
		// and neither passes a Color to TextStyle().Z.
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// Kind 9 gets Color.White on its context but not the u(true) call that kinds 7, 5 and 6
		// receive.
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// The CompositeElement is returned where a Binding is declared. At this point the owner
		// and all eight children are already in place.
		return template;
	}

	/// <summary>
	/// Follows CreateDefaultTheme line for line. Only the three TextStyle().Z Colors of kinds 7, 5
	/// and 6 change, all to new Color(-11566659). CreateNightTheme reuses that literal as its
	/// border color.
	/// </summary>
	private static Binding CreateAltTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This is the first of three uses of this method's accent literal; the other two are on
		// kinds 5 and 6.
		style.TextStyle().Z(new Color(-11566659));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// Same accent literal as kind 7.
		style3.TextStyle().Z(new Color(-11566659));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// The third use of the accent literal. Kind 8 above keeps Color.White.
		style4.TextStyle().Z(new Color(-11566659));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Same sequence as CreateDefaultTheme, with new Color(-4173747) passed to TextStyle().Z for
	/// kinds 7, 5 and 6. CreateMutedTheme uses the same literal for its borders.
	/// </summary>
	private static Binding CreateWarmTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This accent recurs on kinds 5 and 6 below.
		style.TextStyle().Z(new Color(-4173747));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style3.TextStyle().Z(new Color(-4173747));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(new Color(-4173747));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Same sequence as CreateDefaultTheme, with new Color(-6571175) on kinds 7, 5 and 6.
	/// CreateSoftTheme passes that literal to its border calls.
	/// </summary>
	private static Binding CreateCoolTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This accent recurs on kinds 5 and 6 below.
		style.TextStyle().Z(new Color(-6571175));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style3.TextStyle().Z(new Color(-6571175));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(new Color(-6571175));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Same sequence as CreateDefaultTheme, with new Color(-8362846) on kinds 7, 5 and 6. No other
	/// method uses this literal.
	/// </summary>
	private static Binding CreateMintTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This accent recurs on kinds 5 and 6 below.
		style.TextStyle().Z(new Color(-8362846));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style3.TextStyle().Z(new Color(-8362846));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(new Color(-8362846));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Same sequence as CreateDefaultTheme, with new Color(-11817786) on kinds 7, 5 and 6. No other
	/// method uses this literal.
	/// </summary>
	private static Binding CreateSlateTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This accent recurs on kinds 5 and 6 below.
		style.TextStyle().Z(new Color(-11817786));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style3.TextStyle().Z(new Color(-11817786));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(new Color(-11817786));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Same sequence as CreateDefaultTheme, with new Color(-551354) on kinds 7, 5 and 6. No other
	/// method uses this literal.
	/// </summary>
	private static Binding CreateSandTheme(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle style = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(style);
		style.GetContext().u(true);
		style.GetContext().u(Color.White);
		style.LineStyle().U(0.0);
		style.LineStyle().y(0.0);
		style.LineStyle().Z((AlignmentMode)2);
		style.LineStyle().u(1.0);
		style.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// This accent recurs on kinds 5 and 6 below.
		style.TextStyle().Z(new Color(-551354));
		StyleBundle style2 = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(style2);
		style2.GetContext().u(Color.Black);
		style2.LineStyle().U(0.0);
		style2.LineStyle().y(0.0);
		style2.LineStyle().Z((AlignmentMode)2);
		style2.LineStyle().u(1.0);
		style2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style2.TextStyle().Z(Color.White);
		StyleBundle style3 = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(style3);
		style3.GetContext().u(true);
		style3.GetContext().u(Color.White);
		style3.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style3.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style3.TextStyle().Z(new Color(-551354));
		StyleBundle style4 = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(style4);
		style4.GetContext().u(true);
		style4.GetContext().u(Color.White);
		style4.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style4.TextStyle().Z(new Color(-551354));
		StyleBundle style5 = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(style5);
		style5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		style5.TextStyle().Z(new Color(-2565928));
		StyleBundle style6 = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(style6);
		style6.TextStyle().Z(new Color(-2565928));
		StyleBundle style7 = new StyleBundle((SeriesKind)10);
		template.GetChildren().Z(style7);
		style7.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style7.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle style8 = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(style8);
		style8.GetContext().u(Color.White);
		style8.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 2.25, 0.0);
		style8.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		return template;
	}

	/// <summary>
	/// Builds a lighter template than the first seven themes. It adds GetHeader().u(Color.Black),
	/// uses width 1.0 on every drawn border and drops all LineStyle calls. It appends only six
	/// children (SeriesKind 7, 8, 5, 6, 3, 1), with no bundles for kinds 10 and 9.
	/// CreateNightTheme, CreateMutedTheme and CreateSoftTheme follow it call for call, changing
	/// only the border Color and the kind 3 and 1 text Color.
	/// </summary>
	private static Binding CreateCompactTheme(DocumentModel document)
{
	CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
	template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
	// Only the last four themes make a GetHeader call. Each passes Color.Black, including the ones
	// whose borders take a theme color.
	template.GetHeader().u(Color.Black);
	template.GetFooter().y(0.0);
	template.GetFooter().Z((AlignmentMode)2);
	template.GetFooter().u(1.0);
	template.GetFootnote().u(1);
	template.GetFootnote().Z(1);
	template.GetFootnote().Z(0.0);
	// This method uses width 1.0 on this and every other drawn border, where the first seven
	// themes use 2.25.
	template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.Black, 1.0, 0.0);
	template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
	// Kind 7 keeps only its TextStyle border calls: a drawn flag-8 border, then an Empty call on
	// flag 2. In the first seven themes, kind 8 draws flag 2 at width 0.75 instead.
	StyleBundle style = new StyleBundle((SeriesKind)7);
	template.GetChildren().Z(style);
	style.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 1.0, 0.0);
	style.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
	// Kind 8 gets u(true) plus new Color(-14726787) on its context, a value identical in all four
	// of these themes. This bundle has no TextStyle().Z call.
	StyleBundle style2 = new StyleBundle((SeriesKind)8);
	template.GetChildren().Z(style2);
	style2.GetContext().u(true);
	style2.GetContext().u(new Color(-14726787));
	style2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 1.0, 0.0);
	// Kinds 5 and 6 get only u(true) on their context, with no Color.
	StyleBundle style3 = new StyleBundle((SeriesKind)5);
	template.GetChildren().Z(style3);
	style3.GetContext().u(true);
	StyleBundle style4 = new StyleBundle((SeriesKind)6);
	template.GetChildren().Z(style4);
	style4.GetContext().u(true);
	// Kind 6 gets a drawn flag-10 border; kind 5 gets none.
	style4.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.Black, 1.0, 0.0);
	StyleBundle style5 = new StyleBundle((SeriesKind)3);
	template.GetChildren().Z(style5);
	// Kinds 3 and 1 share new Color(-4144960) and get no border calls, including no Empty call.
	style5.TextStyle().Z(new Color(-4144960));
	StyleBundle style6 = new StyleBundle((SeriesKind)1);
	template.GetChildren().Z(style6);
	style6.TextStyle().Z(new Color(-4144960));
	// Returns with six children, two fewer than the first seven themes.
	return template;
}

/// <summary>
/// Same structure as CreateCompactTheme. Its four Color.Black borders (footnote and kinds 7, 8 and
/// 6) become new Color(-11566659), the accent CreateAltTheme uses for text. Kinds 3 and 1 take new
/// Color(-2891794).
/// </summary>
private static Binding CreateNightTheme(DocumentModel document)
{
	CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
	template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
	// The header stays Color.Black even though the borders take the theme color.
	template.GetHeader().u(Color.Black);
	template.GetFooter().y(0.0);
	template.GetFooter().Z((AlignmentMode)2);
	template.GetFooter().u(1.0);
	template.GetFootnote().u(1);
	template.GetFootnote().Z(1);
	template.GetFootnote().Z(0.0);
	// This literal appears in four border calls in this method, so a color change has to touch all
	// four.
	template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
	template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
	StyleBundle style = new StyleBundle((SeriesKind)7);
	template.GetChildren().Z(style);
	style.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
	style.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
	StyleBundle style2 = new StyleBundle((SeriesKind)8);
	template.GetChildren().Z(style2);
	style2.GetContext().u(true);
	style2.GetContext().u(new Color(-14726787));
	style2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
	StyleBundle style3 = new StyleBundle((SeriesKind)5);
	template.GetChildren().Z(style3);
	style3.GetContext().u(true);
	StyleBundle style4 = new StyleBundle((SeriesKind)6);
	template.GetChildren().Z(style4);
	style4.GetContext().u(true);
	style4.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
	StyleBundle style5 = new StyleBundle((SeriesKind)3);
	template.GetChildren().Z(style5);
	// Kinds 3 and 1 share this literal, which no other method uses.
	style5.TextStyle().Z(new Color(-2891794));
	StyleBundle style6 = new StyleBundle((SeriesKind)1);
	template.GetChildren().Z(style6);
	style6.TextStyle().Z(new Color(-2891794));
	return template;
}

/// <summary>
/// Same structure as CreateCompactTheme. The four border calls use new Color(-4173747), the accent
/// CreateWarmTheme uses for text, and kinds 3 and 1 take new Color(-1059886).
/// </summary>
private static Binding CreateMutedTheme(DocumentModel document)
{
	CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
	template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
	template.GetHeader().u(Color.Black);
	template.GetFooter().y(0.0);
	template.GetFooter().Z((AlignmentMode)2);
	template.GetFooter().u(1.0);
	template.GetFootnote().u(1);
	template.GetFootnote().Z(1);
	template.GetFootnote().Z(0.0);
	// This border color repeats on kinds 7, 8 and 6.
	template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
	template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
	StyleBundle style = new StyleBundle((SeriesKind)7);
	template.GetChildren().Z(style);
	style.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
	style.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
	StyleBundle style2 = new StyleBundle((SeriesKind)8);
	template.GetChildren().Z(style2);
	style2.GetContext().u(true);
	style2.GetContext().u(new Color(-14726787));
	style2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
	StyleBundle style3 = new StyleBundle((SeriesKind)5);
	template.GetChildren().Z(style3);
	style3.GetContext().u(true);
	StyleBundle style4 = new StyleBundle((SeriesKind)6);
	template.GetChildren().Z(style4);
	style4.GetContext().u(true);
	style4.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
	StyleBundle style5 = new StyleBundle((SeriesKind)3);
	template.GetChildren().Z(style5);
	// Kinds 3 and 1 share this literal, which no other method uses.
	style5.TextStyle().Z(new Color(-1059886));
	StyleBundle style6 = new StyleBundle((SeriesKind)1);
	template.GetChildren().Z(style6);
	style6.TextStyle().Z(new Color(-1059886));
	return template;
}

/// <summary>
/// Same structure as CreateCompactTheme. The four border calls use new Color(-6571175), the accent
/// CreateCoolTheme uses for text, and kinds 3 and 1 take new Color(-1642795).
/// </summary>
private static Binding CreateSoftTheme(DocumentModel document)
{
	CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
	template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
	template.GetHeader().u(Color.Black);
	template.GetFooter().y(0.0);
	template.GetFooter().Z((AlignmentMode)2);
	template.GetFooter().u(1.0);
	template.GetFootnote().u(1);
	template.GetFootnote().Z(1);
	template.GetFootnote().Z(0.0);
	// This border color repeats on kinds 7, 8 and 6.
	template.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
	template.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
	StyleBundle style = new StyleBundle((SeriesKind)7);
	template.GetChildren().Z(style);
	style.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
	style.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
	StyleBundle style2 = new StyleBundle((SeriesKind)8);
	template.GetChildren().Z(style2);
	style2.GetContext().u(true);
	style2.GetContext().u(new Color(-14726787));
	style2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
	StyleBundle style3 = new StyleBundle((SeriesKind)5);
	template.GetChildren().Z(style3);
	style3.GetContext().u(true);
	StyleBundle style4 = new StyleBundle((SeriesKind)6);
	template.GetChildren().Z(style4);
	style4.GetContext().u(true);
	style4.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
	StyleBundle style5 = new StyleBundle((SeriesKind)3);
	template.GetChildren().Z(style5);
	// Kinds 3 and 1 share this literal, which no other method uses.
	style5.TextStyle().Z(new Color(-1642795));
	StyleBundle style6 = new StyleBundle((SeriesKind)1);
	template.GetChildren().Z(style6);
	style6.TextStyle().Z(new Color(-1642795));
	return template;
}
}
