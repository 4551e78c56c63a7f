internal static partial class ChartTemplates
{
	/// <summary>
	/// Builds a new CompositeElement on each call and returns it as the Binding result. It
	/// configures the element's header, footer and footnote, then adds six StyleBundle children.
	/// The five theme builders have the same shape and differ only in three Color arguments. Here
	/// they are -7064012 for the header, -4173747 for the footnote and the kind 7 and kind 8
	/// borders, and -1059886 for the kind 3 and kind 1 text. A change to the shape of one theme
	/// builder has to be copied to the other four to keep them alike.
	/// </summary>
	private static Binding BuildFirstThemeStyle(DocumentModel document)
	{
		// All fourteen builders in this class pass the same key, -1351967348, so every returned
		// style carries the same string. Only the settings applied below tell the styles apart.
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		// The owner is whatever the page setup's Z returns for ChartItemKind 25. The cast goes
		// through object, so it compiles whatever that return type is. At run time it throws
		// InvalidCastException if the object is not a CompositeElement, and a null result passes
		// through as null.
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		// Only the five theme builders call GetHeader. The other nine builders never touch the
		// header.
		style.GetHeader().u(new Color(-7064012));
		// These three footer calls, y(0.0), Z with AlignmentMode 2 and u(1.0), are the same in
		// every builder. The kind 7 and kind 8 bundles repeat them on their LineStyle.
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		// Footnote setup is the same in all fourteen builders. Z is called with the int 1 and
		// again with the double 0.0, so each literal's type decides which Z overload is chosen.
		// Changing 1 to 1.0, or the reverse, may select a different overload.
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// The footnote border is the one place besides the header where the theme builders differ
		// from the rest. Theme builders pass flag 10, the black and single-color builders pass 15,
		// and the two bordered builders pass 63, all with EdgeKind 3 and width 1.0.
		style.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		// The margins 5.4, 0.0, 5.4, 0.0 are identical in every builder.
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		// Every builder adds its children in the same order: kinds 7, 8, 5, 6, 3 and 1. The two
		// bordered builders also add kind 2 last.
		StyleBundle part = new StyleBundle((SeriesKind)7);
		// The bundle is added to the children before it is configured. All later calls go through
		// the same part reference.
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		// The kind 7 bundle gets U(0.0) on its LineStyle as well as the footer's y, Z and u
		// values.
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// Two entries go to kind 7 in this order: flag 10 in the border color at width 1.0, then
		// flag 53 with EdgeKind -1, Color.Empty and zero widths. As integers, 10 and 53 share no
		// set bits and together OR to 63, the footnote flag of the bordered builders.
		part.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// Kind 8 repeats every call made on kind 7, with the same two flag entries.
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// In the theme builders, kinds 5 and 6 receive only GetContext().u(true). Kinds 3 and 1
		// below receive no GetContext call at all.
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		// Kinds 3 and 1 get the flag 53 entry with Color.Empty and no flag 10 entry. They then
		// take this theme's third color through TextStyle().Z.
		part5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part5.TextStyle().Z(new Color(-1059886));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part6.TextStyle().Z(new Color(-1059886));
		return style;
	}

	/// <summary>
	/// Follows exactly the steps of BuildFirstThemeStyle. The header color is -9006532, the
	/// footnote and kind 7 and kind 8 border color is -6571175, and the kind 3 and kind 1 text
	/// color is -1642795.
	/// </summary>
	private static Binding BuildSecondThemeStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetHeader().u(new Color(-9006532));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// -6571175 is also the only color of BuildWarmStyle2, so this theme's borders share their
		// value with that style.
		style.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// -1642795 occurs only on kinds 3 and 1 of this builder and nowhere else in the class.
		part5.TextStyle().Z(new Color(-1642795));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part6.TextStyle().Z(new Color(-1642795));
		return style;
	}

	/// <summary>
	/// Same steps as BuildFirstThemeStyle. The header uses -10532486, the footnote and kind 7 and
	/// kind 8 borders use -8362846, and kinds 3 and 1 use -2107160.
	/// </summary>
	private static Binding BuildThirdThemeStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetHeader().u(new Color(-10532486));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// -8362846 is the single color that BuildCoolStyle2 uses throughout.
		style.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// The colored flag 10 entry must precede the flag 53 entry, as in the other theme
		// builders.
		part.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// Kinds 3 and 1 both take -2107160. That value appears nowhere else in the class.
		part5.TextStyle().Z(new Color(-2107160));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part6.TextStyle().Z(new Color(-2107160));
		return style;
	}

	/// <summary>
	/// Same steps as BuildFirstThemeStyle. The header uses -13532005, the footnote and kind 7 and
	/// kind 8 borders use -11817786, and kinds 3 and 1 use -2954511.
	/// </summary>
	private static Binding BuildFourthThemeStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetHeader().u(new Color(-13532005));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// -11817786 is also the one color of BuildMutedStyle.
		style.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// The text color -2954511 is set on kind 3 here and repeated on kind 1 below.
		part5.TextStyle().Z(new Color(-2954511));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part6.TextStyle().Z(new Color(-2954511));
		return style;
	}

	/// <summary>
	/// Same steps as BuildFirstThemeStyle. The header uses -1872886, the footnote and kind 7 and
	/// kind 8 borders use -551354, and kinds 3 and 1 use -138032.
	/// </summary>
	private static Binding BuildFifthThemeStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetHeader().u(new Color(-1872886));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// -551354 is also the one color of BuildBoldStyle. Each theme builder's middle color
		// reappears in exactly one single-color builder.
		style.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		// -138032 is used only for kinds 3 and 1 of this builder.
		part5.TextStyle().Z(new Color(-138032));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		part6.TextStyle().Z(new Color(-138032));
		return style;
	}

	/// <summary>
	/// Starts the second pattern in this class. There is no header call, and the footnote border
	/// uses flag 15 in Color.Black. Kind 7 gets Color.White through GetContext().u and Color.Black
	/// through TextStyle().Z. Kinds 8, 3 and 1 get solid borders instead of the theme builders'
	/// colored-then-empty pair. BuildSolidAccentStyle, BuildNeutralStyle, BuildWarmStyle2,
	/// BuildCoolStyle2, BuildMutedStyle and BuildBoldStyle repeat this method call for call, with
	/// Color.Black swapped for one accent value.
	/// </summary>
	private static Binding BuildFillOnlyStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Color.Black appears six times in this method. Each occurrence is the one the
		// single-color builders replace with their accent.
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, Color.Black, 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		// GetContext().u is called twice on kind 7, first with a bool and then with a Color, so
		// two different overloads run. Kind 7 is the only bundle in the class that gets the Color
		// call.
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// Kind 7 gets its color through TextStyle().Z rather than through a border entry.
		part.TextStyle().Z(Color.Black);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		// Kind 8 gets two border entries: flag 2 with EdgeKind 5 at width 0.75, then flag 13 with
		// EdgeKind 3 at width 1.0. As integers, 2 and 13 share no set bits and together OR to 15,
		// the flag used for the footnote and for kinds 3 and 1.
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, Color.Black, 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		// Kinds 3 and 1 get a full flag 15 border but no TextStyle().Z call. The theme builders
		// instead pass flag 53 with Color.Empty for these kinds and then set a text color.
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.Black, 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.Black, 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Identical to BuildFillOnlyStyle except that every Color.Black becomes -11566659, including
	/// the kind 7 TextStyle().Z call. The Color.White on kind 7 stays. BuildBorderedAccentStyle
	/// uses the same -11566659 in place of its own black.
	/// </summary>
	private static Binding BuildSolidAccentStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// No local variable holds the accent. Changing it means editing all six occurrences of
		// -11566659 in this method.
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().Z(new Color(-11566659));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		// The 0.75 width on the flag 2 entry is the only width below 1.0 in the single-color
		// builders. It matches the kind 8 entry of BuildFillOnlyStyle.
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-11566659), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Same calls as BuildFillOnlyStyle with -4173747 in place of Color.Black. This is the border
	/// color of BuildFirstThemeStyle.
	/// </summary>
	private static Binding BuildNeutralStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		// As in every single-color builder, kind 7 gets white context plus the accent as its
		// TextStyle color.
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().Z(new Color(-4173747));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		// The flag 2 and flag 13 entries give kind 8 the same split as in BuildFillOnlyStyle.
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-4173747), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Same calls as BuildFillOnlyStyle with -6571175 replacing Color.Black. This value is the
	/// border color of BuildSecondThemeStyle.
	/// </summary>
	private static Binding BuildWarmStyle2(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// The kind 7 text color equals the accent, as it does in each single-color builder.
		part.TextStyle().Z(new Color(-6571175));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-6571175), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		// Kinds 3 and 1 get the flag 15 border in the accent and no text color.
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Same calls as BuildFillOnlyStyle with -8362846 replacing Color.Black. This value is the
	/// border color of BuildThirdThemeStyle.
	/// </summary>
	private static Binding BuildCoolStyle2(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().Z(new Color(-8362846));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		// Only the flag 2 entry uses EdgeKind 5 and width 0.75. The flag 13 entry uses EdgeKind 3
		// and width 1.0.
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-8362846), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		// The same flag 15 entry is repeated for kind 1 below.
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Same calls as BuildFillOnlyStyle with -11817786 replacing Color.Black. This value is the
	/// border color of BuildFourthThemeStyle.
	/// </summary>
	private static Binding BuildMutedStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// The accent is also set as the kind 7 TextStyle color here.
		part.TextStyle().Z(new Color(-11817786));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-11817786), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		// Kinds 3 and 1 match BuildFillOnlyStyle apart from the color.
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Same calls as BuildFillOnlyStyle with -551354 replacing Color.Black. This value is the
	/// border color of BuildFifthThemeStyle.
	/// </summary>
	private static Binding BuildBoldStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.GetContext().u(Color.White);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// The kind 7 text color is the accent, after the white context set above.
		part.TextStyle().Z(new Color(-551354));
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-551354), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		// This is the last of the six single-color builders. None of them adds kind 2.
		part6.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Builds the most detailed style in the class, with black borders and no header or Color.White
	/// calls. The footnote takes flag 63. Kinds 7 and 8 each take three border entries, and kind 6
	/// gets a border. Kinds 3 and 1 get borders plus the TextStyle color -4144960. A seventh child
	/// of kind 2 gets a border only.
	/// </summary>
	private static Binding BuildBorderedStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		// Flag 63 is the union of the bits split among the kind 7 and kind 8 entries below.
		style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, Color.Black, 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		// Kind 7 takes three entries in this order: flag 39 at width 1.0, flag 8 at width 2.25,
		// then flag 16 with EdgeKind -1 and Color.Empty. As integers, 39, 8 and 16 share no set
		// bits, and 39 + 8 + 16 = 63. The width of 2.25 is the largest in the class.
		part.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, Color.Black, 1.0, 0.0);
		part.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.Black, 2.25, 0.0);
		part.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		// Kind 8 splits 63 differently: flag 2 with EdgeKind 5 at 0.75, flag 45 at 1.0, and flag
		// 16 empty. 2 + 45 + 16 = 63 with no shared bits.
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, Color.Black, 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, Color.Black, 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		// Only the two bordered builders give kind 6 anything beyond GetContext().u(true).
		part4.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.Black, 1.0, 0.0);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.Black, 1.0, 0.0);
		// Kinds 3 and 1 both take -4144960 as their text color, but their borders differ: flag 15
		// for kind 3 and flag 47 for kind 1. 47 is 63 without the 16 bit.
		part5.TextStyle().Z(new Color(-4144960));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, Color.Black, 1.0, 0.0);
		part6.TextStyle().Z(new Color(-4144960));
		// Kind 2 occurs only in the two bordered builders and is added after kind 1. It takes the
		// same flag 47 border as kind 1 but no text color.
		StyleBundle part7 = new StyleBundle((SeriesKind)2);
		style.GetChildren().Z(part7);
		part7.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, Color.Black, 1.0, 0.0);
		return style;
	}

	/// <summary>
	/// Follows BuildBorderedStyle call for call. Color.Black becomes -11566659, the accent of
	/// BuildSolidAccentStyle, and the kind 3 and kind 1 color -4144960 becomes -2891794. The three
	/// flag 16 entries keep Color.Empty and zero widths.
	/// </summary>
	private static Binding BuildBorderedAccentStyle(DocumentModel document)
	{
		CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		style.GetFooter().y(0.0);
		style.GetFooter().Z((AlignmentMode)2);
		style.GetFooter().u(1.0);
		style.GetFootnote().u(1);
		style.GetFootnote().Z(1);
		style.GetFootnote().Z(0.0);
		style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle part = new StyleBundle((SeriesKind)7);
		style.GetChildren().Z(part);
		part.GetContext().u(true);
		part.LineStyle().U(0.0);
		part.LineStyle().y(0.0);
		part.LineStyle().Z((AlignmentMode)2);
		part.LineStyle().u(1.0);
		part.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		// The 2.25 width on flag 8 matches the black bordered builder.
		part.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-11566659), 2.25, 0.0);
		part.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part2 = new StyleBundle((SeriesKind)8);
		style.GetChildren().Z(part2);
		part2.GetContext().u(true);
		part2.LineStyle().U(0.0);
		part2.LineStyle().y(0.0);
		part2.LineStyle().Z((AlignmentMode)2);
		part2.LineStyle().u(1.0);
		part2.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-11566659), 0.75, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		part2.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
		StyleBundle part3 = new StyleBundle((SeriesKind)5);
		style.GetChildren().Z(part3);
		part3.GetContext().u(true);
		StyleBundle part4 = new StyleBundle((SeriesKind)6);
		style.GetChildren().Z(part4);
		part4.GetContext().u(true);
		// Kind 6 gets a flag 15 border in the accent, as in BuildBorderedStyle.
		part4.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		StyleBundle part5 = new StyleBundle((SeriesKind)3);
		style.GetChildren().Z(part5);
		part5.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		// -2891794 appears only here and on kind 1 below.
		part5.TextStyle().Z(new Color(-2891794));
		StyleBundle part6 = new StyleBundle((SeriesKind)1);
		style.GetChildren().Z(part6);
		part6.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		part6.TextStyle().Z(new Color(-2891794));
		StyleBundle part7 = new StyleBundle((SeriesKind)2);
		style.GetChildren().Z(part7);
		// Kind 2 is still added last and takes the accent flag 47 border with no text color.
		part7.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		return style;
	}
}
