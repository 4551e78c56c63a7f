internal static partial class ChartTemplates
{
    /// <summary>
    /// Builds the plain template family. It creates a CompositeElement named from embedded string
    /// -1351967348 and attaches it to the document's page setup. It then sets footer, footnote and
    /// body values and adds StyleBundles for SeriesKind 7, 8, 5, 6, 3 and 1, in that order. The
    /// document is read only through GetPageSetup, and each call builds and returns a new
    /// CompositeElement.
    /// </summary>
    private static Binding BuildBasicTemplate(DocumentModel document)
	{
		// Every builder here passes the same string id, so they all give the template the same
		// name. They differ only in the settings applied after this line.
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		// The Z result is cast first to object and then to CompositeElement. Because the cast goes
		// through object, no user-defined conversion is considered, and a result of any other type
		// throws InvalidCastException at run time. A null result passes through as null.
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		// This three-call footer sequence (y 0.0, AlignmentMode 2, u 1.0) opens every builder here
		// unchanged, so a change to it has to be made in each copy.
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		// u(1) and Z(1) pass int literals, but Z(0.0) two lines down passes a double, so the two Z
		// calls bind to different overloads. Writing 0 instead of 0.0 there would pick the int
		// overload.
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// Footnote border with flag 63, edge kind 3 and width 1.0. In binary 63 is 111111, so this
		// single call covers bit values 1, 2, 4, 8, 16 and 32 together. The grid builders split
		// the same bits into two calls.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-6321479), 1.0, 0.0);
		// The four nullable doubles are 5.4, 0.0, 5.4, 0.0, so only the first and third positions
		// are non-zero. This exact Margins value is used by every builder here.
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		// Body color -2107160 is also the body color of BuildDetailedTemplateD, and -4214320 below
		// matches its kind 3 and kind 1 text. Keeping those pairs equal keeps the two templates on
		// one palette.
		template.GetBody().Z(new Color(-2107160));
		// Each bundle is constructed, added to the children collection, and only then configured.
		// The kind order 7, 8, 5, 6, 3, 1 is the same in all three families; the detailed family
		// appends kind 9 at the end.
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		// Kinds 7, 8, 5 and 6 each call GetContext().u(true). Kinds 3 and 1 never touch GetContext
		// in this family and only set a TextStyle color.
		firstStyle.GetContext().u(true);
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		// Kind 8 is the only bundle with a border in this family: flag 2, edge kind 3, width 2.25.
		// It uses the same color constant as the footnote border.
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, new Color(-6321479), 2.25, 0.0);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		// In every basic variant, kinds 3 and 1 share a single text color.
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-4214320));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().Z(new Color(-4214320));
		// The CompositeElement is returned through the Binding return type; callers see only
		// Binding.
		return template;
	}

	/// <summary>
	/// Repeats BuildBasicTemplate call for call and swaps only the colors. Both borders use
	/// -8863532, the body uses -2954511, and kinds 3 and 1 use -5909022. The body and text values
	/// are also the body and kind 3/1 colors of BuildDetailedTemplateE.
	/// </summary>
	private static Binding BuildBasicTemplateAlt(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// This footnote border color is the same constant as the kind 8 border below. Changing
		// only one of them makes the two borders differ.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-8863532), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		// Body -2954511 is shared with BuildDetailedTemplateE.
		template.GetBody().Z(new Color(-2954511));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		// Width 2.25 on flag 2, matching the other basic variants. Only the color changes between
		// them.
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, new Color(-8863532), 2.25, 0.0);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		// -5909022 also serves as kind 3 and kind 1 text in BuildDetailedTemplateE.
		fifthStyle.TextStyle().Z(new Color(-5909022));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().Z(new Color(-5909022));
		return template;
	}

	/// <summary>
	/// Third basic variant, again identical in steps and order. Borders use -413580, the body uses
	/// -138032, and kinds 3 and 1 use -275806. The body and text values also appear in
	/// BuildDetailedTemplateF.
	/// </summary>
	private static Binding BuildBasicTemplateAltTwo(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// Same flag 63 footnote border as the other basic builders; only the color differs.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-413580), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-138032));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		// Kind 8 border color equals the footnote border color above, as in each basic variant.
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, new Color(-413580), 2.25, 0.0);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		// -275806 is shared with the kind 3 and kind 1 text of BuildDetailedTemplateF.
		fifthStyle.TextStyle().Z(new Color(-275806));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().Z(new Color(-275806));
		return template;
	}

	/// <summary>
	/// Builds the detailed family. On top of the basic steps it sets a header color and gives kinds
	/// 7, 8, 5 and 6 a context color. It adds TextStyle borders and colors to more bundles and
	/// appends a seventh bundle of kind 9. This first variant uses Color.fkt for the footnote and
	/// kind 1 borders. Its body -4144960 and kind 3/1 text -8355712 match BuildGridTemplate.
	/// </summary>
	private static Binding BuildDetailedTemplate(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		// GetHeader is called only by the detailed builders; the basic and grid builders never set
		// it.
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// The footnote border passes Color.fkt where the other detailed variants pass a
		// constructed Color. The flag, edge kind and width are the same as in the basic family.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, Color.fkt, 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-4144960));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		// Context receives two u calls, u(true) then u(Color.fkt). These are separate overloads
		// chosen by argument type, bool versus Color.
		firstStyle.GetContext().u(Color.fkt);
		firstStyle.TextStyle().Z(new Color(-1644826));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		// First of two kind 8 borders: flag 2 at width 1.5. That is narrower than the 2.25 the
		// basic family uses on the same flag.
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		// Flag 61 equals 63 - 2, so this call names every bit except value 2, with edge kind -1,
		// Color.q and width 0.0. Together with the flag 2 call above, each of the six bits is
		// named exactly once.
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		// Kind 5 uses the same edge kind -1, Color.q and 0.0 width shape as the flag 61 call, but
		// over all six bits (63).
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		// In the detailed family only kind 6 passes false here; kinds 7, 8 and 5 pass true.
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text color -3355444 is the only per-variant fourth-bundle color that does not
		// repeat another bundle's value in this builder.
		fourthStyle.TextStyle().Z(new Color(-3355444));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-8355712));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Kind 1 border: flag 48 (16 + 32) at width 0.75, edge kind 3, using the footnote border's
		// color, here Color.fkt. In the colored variants this argument is the footnote's
		// constructed Color.
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, Color.fkt, 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-8355712));
		// Kind 9 appears only in the detailed family and receives just a Color.N text color.
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Same steps as BuildDetailedTemplate, with -11566659 replacing Color.fkt in the footnote and
	/// kind 1 borders only. The header, the context colors and the kind 8 border still use
	/// Color.fkt. Body -2891794 and kind 3/1 text -5783586 match BuildGridTemplateAlt, which also
	/// uses -11566659 as its text color for the first four bundles.
	/// </summary>
	private static Binding BuildDetailedTemplateAlt(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// -11566659 recurs in the kind 1 border further down; the two must be changed together to
		// stay equal.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-2891794));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		// Kind 7 text color differs in every detailed variant; here it is -1182984.
		firstStyle.TextStyle().Z(new Color(-1182984));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		// Same 61 / 2 split as the first detailed builder: between them the two calls name each of
		// the six bits once.
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text -2365967 is specific to this variant.
		fourthStyle.TextStyle().Z(new Color(-2365967));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-5783586));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Width 0.75 on flag 48, using the footnote border color -11566659.
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-11566659), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-5783586));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Detailed variant whose constants line up with BuildGridTemplateB. Body -1059886, kind 3/1
	/// text -2119770 and border color -4173747 all appear there as well. The kind 7 text -463379
	/// and kind 6 text -861221 are its own.
	/// </summary>
	private static Binding BuildDetailedTemplateB(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// Footnote border color -4173747 is repeated on the kind 1 border below and as the first
		// four bundles' text color in BuildGridTemplateB.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-1059886));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		// Kind 7 text -463379, used only in this builder.
		firstStyle.TextStyle().Z(new Color(-463379));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text -861221, used only in this builder.
		fourthStyle.TextStyle().Z(new Color(-861221));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-2119770));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Flag 48 border in the footnote color, width 0.75, as in every detailed variant.
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-4173747), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-2119770));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Detailed variant with border color -6571175, body -1642795, kind 7 text -657170, kind 6 text
	/// -3285588 on kinds 3 and 1, and -1379875 on kind 6. None of its body or text colors is used
	/// by any basic or grid builder here.
	/// </summary>
	private static Binding BuildDetailedTemplateC(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// -6571175 is used again only on the kind 1 border below.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-1642795));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		firstStyle.TextStyle().Z(new Color(-657170));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text -1379875 appears nowhere else.
		fourthStyle.TextStyle().Z(new Color(-1379875));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-3285588));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Same flag 48, width 0.75 border as the other detailed variants, in -6571175.
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-6571175), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-3285588));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Detailed variant that shares body -2107160 and kind 3/1 text -4214320 with
	/// BuildBasicTemplate. Its border color -8362846 differs from that builder's -6321479, so the
	/// two are not one palette in every respect.
	/// </summary>
	private static Binding BuildDetailedTemplateD(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// -8362846 is used for this border and the kind 1 border only.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		// Same body value as BuildBasicTemplate.
		template.GetBody().Z(new Color(-2107160));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		firstStyle.TextStyle().Z(new Color(-856074));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		fourthStyle.TextStyle().Z(new Color(-1712148));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		// Same kind 3 text value as BuildBasicTemplate.
		fifthStyle.TextStyle().Z(new Color(-4214320));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-8362846), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-4214320));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Detailed variant sharing body -2954511 and kind 3/1 text -5909022 with
	/// BuildBasicTemplateAlt. Its borders use -11817786, which differs from that builder's
	/// -8863532.
	/// </summary>
	private static Binding BuildDetailedTemplateE(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// -11817786 recurs on the kind 1 border below.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-2954511));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		firstStyle.TextStyle().Z(new Color(-1181959));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text -2429197, used only here.
		fourthStyle.TextStyle().Z(new Color(-2429197));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-5909022));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Flag 48 border at width 0.75 in the footnote color.
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-11817786), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-5909022));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Detailed variant sharing body -138032 and kind 3/1 text -275806 with
	/// BuildBasicTemplateAltTwo. Its border color -551354 differs from that builder's -413580.
	/// </summary>
	private static Binding BuildDetailedTemplateF(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetHeader().u(Color.fkt);
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// -551354 recurs on the kind 1 border below.
		template.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-138032));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().u(Color.fkt);
		firstStyle.TextStyle().Z(new Color(-68372));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().u(Color.fkt);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.fkt, 1.5, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)61, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.N);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().u(Color.fkt);
		thirdStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.N);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(false);
		fourthStyle.GetContext().u(Color.fkt);
		fourthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Kind 6 text -136743, used only here.
		fourthStyle.TextStyle().Z(new Color(-136743));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().Z(new Color(-275806));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)3, new Color(-551354), 0.75, 0.0);
		sixthStyle.TextStyle().Z(new Color(-275806));
		StyleBundle seventhStyle = new StyleBundle((SeriesKind)9);
		template.GetChildren().Z(seventhStyle);
		seventhStyle.TextStyle().Z(Color.N);
		return template;
	}

	/// <summary>
	/// Builds the grid family. The footer, margins and footnote ints match the other families, but
	/// every border uses Color.N. Kinds 7, 8, 5 and 6 call u(true), U(false) and u(Color.N) on the
	/// context and carry several TextStyle borders. There is no header call and no kind 9 bundle.
	/// Body -4144960 and kind 3/1 text -8355712 match BuildDetailedTemplate.
	/// </summary>
	private static Binding BuildGridTemplate(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// Flags 15 (1+2+4+8) and 48 (16+32) share no bits and sum to 63. This splits the single
		// footnote border of the other families so that the 15 bits get width 1.0 and the 48 bits
		// get 0.75.
		template.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		template.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.N, 0.75, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-4144960));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		// U(false) is called only in the grid family, on kinds 7, 8, 5 and 6. U and u are distinct
		// methods.
		firstStyle.GetContext().U(false);
		firstStyle.GetContext().u(Color.N);
		// Kind 7 borders: 39 (1+2+4+32) at width 1.0, 8 at width 3.0, then 16 with edge kind -1,
		// Color.q and width 0.0. 39 + 8 + 16 = 63, so each of the six bits is named exactly once.
		firstStyle.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, Color.N, 1.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.N, 3.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// The first four grid bundles take Color.fkt as text color, and the three grid variants
		// differ exactly here and in the body and kind 3/1 colors.
		firstStyle.TextStyle().Z(Color.fkt);
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().U(false);
		secondStyle.GetContext().u(Color.N);
		// Kind 8 borders: 45 (1+4+8+32) at 1.0, 2 at 3.0, 16 with edge kind -1. They again sum to
		// 63, with the 3.0 width on bit value 2 instead of 8.
		secondStyle.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, Color.N, 1.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.N, 3.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(Color.fkt);
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().U(false);
		thirdStyle.GetContext().u(Color.N);
		// Kind 5 borders: 1 at 1.0, 4 at 3.0, 48 with edge kind -1. The flags sum to 53, so bit
		// values 2 and 8 are not named for this bundle.
		thirdStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 1.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)4, (EdgeKind)3, Color.N, 3.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(Color.fkt);
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		fourthStyle.GetContext().U(false);
		fourthStyle.GetContext().u(Color.N);
		// Kind 6 borders: 1 at width 3.0, then 62 (63 - 1) with edge kind -1. All six bits are
		// covered, and the 3.0 width falls on bit value 1.
		fourthStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 3.0, 0.0);
		fourthStyle.TextStyle().ocd().u((BorderFlag)62, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		fourthStyle.TextStyle().Z(Color.fkt);
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		// Kind 3 repeats the footnote's split: 15 at width 1.0 in Color.N, and 48 with edge kind
		// -1 and Color.q.
		fifthStyle.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		fifthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		fifthStyle.TextStyle().Z(new Color(-8355712));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Kind 1 gets one flag 63 border at width 1.0. It is the only grid bundle with no edge
		// kind -1 call.
		sixthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)3, Color.N, 1.0, 0.0);
		sixthStyle.TextStyle().Z(new Color(-8355712));
		return template;
	}

	/// <summary>
	/// Repeats BuildGridTemplate call for call, with body -2891794, text -11566659 for kinds 7, 8,
	/// 5 and 6, and -5783586 for kinds 3 and 1. All three values also appear in
	/// BuildDetailedTemplateAlt, and every border stays Color.N.
	/// </summary>
	private static Binding BuildGridTemplateAlt(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		// Footnote split 15 / 48 at widths 1.0 and 0.75, unchanged from BuildGridTemplate.
		template.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		template.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.N, 0.75, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		template.GetBody().Z(new Color(-2891794));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().U(false);
		firstStyle.GetContext().u(Color.N);
		firstStyle.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, Color.N, 1.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.N, 3.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// -11566659 replaces Color.fkt as the text color. The same value is repeated on the next
		// three bundles and must be edited in all four places.
		firstStyle.TextStyle().Z(new Color(-11566659));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().U(false);
		secondStyle.GetContext().u(Color.N);
		secondStyle.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, Color.N, 1.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.N, 3.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(new Color(-11566659));
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().U(false);
		thirdStyle.GetContext().u(Color.N);
		thirdStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 1.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)4, (EdgeKind)3, Color.N, 3.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Same text color as kinds 7 and 8.
		thirdStyle.TextStyle().Z(new Color(-11566659));
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		fourthStyle.GetContext().U(false);
		fourthStyle.GetContext().u(Color.N);
		fourthStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 3.0, 0.0);
		fourthStyle.TextStyle().ocd().u((BorderFlag)62, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		fourthStyle.TextStyle().Z(new Color(-11566659));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		fifthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// -5783586 for kinds 3 and 1, matching BuildDetailedTemplateAlt.
		fifthStyle.TextStyle().Z(new Color(-5783586));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		sixthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)3, Color.N, 1.0, 0.0);
		sixthStyle.TextStyle().Z(new Color(-5783586));
		return template;
	}

	/// <summary>
	/// Third grid variant, identical in calls to BuildGridTemplate. It uses body -1059886, text
	/// -4173747 for kinds 7, 8, 5 and 6, and -2119770 for kinds 3 and 1. These are the same three
	/// values BuildDetailedTemplateB uses for its body, borders and kind 3/1 text.
	/// </summary>
	private static Binding BuildGridTemplateB(DocumentModel document)
	{
		CompositeElement template = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		template.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
		template.GetFooter().y(0.0);
		template.GetFooter().Z((AlignmentMode)2);
		template.GetFooter().u(1.0);
		template.GetFootnote().u(1);
		template.GetFootnote().Z(1);
		template.GetFootnote().Z(0.0);
		template.GetFootnote().naw().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		template.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.N, 0.75, 0.0);
		template.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
		// Body -1059886 is shared with BuildDetailedTemplateB.
		template.GetBody().Z(new Color(-1059886));
		StyleBundle firstStyle = new StyleBundle((SeriesKind)7);
		template.GetChildren().Z(firstStyle);
		firstStyle.GetContext().u(true);
		firstStyle.GetContext().U(false);
		firstStyle.GetContext().u(Color.N);
		firstStyle.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, Color.N, 1.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.N, 3.0, 0.0);
		firstStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// -4173747 appears four times in this builder, once per bundle of kinds 7, 8, 5 and 6.
		firstStyle.TextStyle().Z(new Color(-4173747));
		StyleBundle secondStyle = new StyleBundle((SeriesKind)8);
		template.GetChildren().Z(secondStyle);
		secondStyle.GetContext().u(true);
		secondStyle.GetContext().U(false);
		secondStyle.GetContext().u(Color.N);
		secondStyle.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, Color.N, 1.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.N, 3.0, 0.0);
		secondStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		secondStyle.TextStyle().Z(new Color(-4173747));
		StyleBundle thirdStyle = new StyleBundle((SeriesKind)5);
		template.GetChildren().Z(thirdStyle);
		thirdStyle.GetContext().u(true);
		thirdStyle.GetContext().U(false);
		thirdStyle.GetContext().u(Color.N);
		thirdStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 1.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)4, (EdgeKind)3, Color.N, 3.0, 0.0);
		thirdStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		thirdStyle.TextStyle().Z(new Color(-4173747));
		StyleBundle fourthStyle = new StyleBundle((SeriesKind)6);
		template.GetChildren().Z(fourthStyle);
		fourthStyle.GetContext().u(true);
		fourthStyle.GetContext().U(false);
		fourthStyle.GetContext().u(Color.N);
		// Width 3.0 on bit value 1 with the remaining bits (62) given edge kind -1, as in the
		// other grid variants.
		fourthStyle.TextStyle().ocd().u((BorderFlag)1, (EdgeKind)3, Color.N, 3.0, 0.0);
		fourthStyle.TextStyle().ocd().u((BorderFlag)62, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		fourthStyle.TextStyle().Z(new Color(-4173747));
		StyleBundle fifthStyle = new StyleBundle((SeriesKind)3);
		template.GetChildren().Z(fifthStyle);
		fifthStyle.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, Color.N, 1.0, 0.0);
		fifthStyle.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// -2119770 for kind 3 and, two lines below the next border, for kind 1 as well.
		fifthStyle.TextStyle().Z(new Color(-2119770));
		StyleBundle sixthStyle = new StyleBundle((SeriesKind)1);
		template.GetChildren().Z(sixthStyle);
		// Single flag 63 border at width 1.0 in Color.N, the last step before the template is
		// returned.
		sixthStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)3, Color.N, 1.0, 0.0);
		sixthStyle.TextStyle().Z(new Color(-2119770));
		return template;
	}
}
