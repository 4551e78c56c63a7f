internal static partial class ChartTemplates
{
    /// <summary>
    /// Builds one table style as a CompositeElement attached to the document's page setup. It sets
    /// footer and footnote values on the element itself, then appends seven StyleBundle children in
    /// the order SeriesKind 7, 8, 5, 6, 3, 1, 2 and returns the element. In this method all border
    /// calls share one accent color, and the odd and even band fills share a second color. Each
    /// later method keeps this child order and footer setup and varies the two colors; the last
    /// seven also vary the border calls.
    /// </summary>
    private static Binding BuildAquaStyle(DocumentModel document)
    {
        // Every builder in this class passes this same key, so every returned element gets the
        // same name string. The builders differ only in colors and border calls, not in this name.
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        // GetPageSetup().Z is asked for the item of ChartItemKind 25, and the result is cast to
        // CompositeElement through object. A cast from object allows only a runtime reference
        // conversion, so a result of any other type throws InvalidCastException here, before any
        // setting below is applied.
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        // The footer gets y 0.0, AlignmentMode 2 and u 1.0. The headerRow and totalRow bundles
        // below set the same three values on their LineStyle and add U(0.0), so a change meant to
        // keep them matched must be made in all three places.
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        // u(1) and Z(1) pass int literals while Z(0.0) passes a double, so C# overload resolution
        // sends them to different setters. Writing 1.0 in place of 1 would select another overload
        // and change what gets set.
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        // The footnote border call passes flag 63, EdgeKind 3, the accent color, width 1.0 and a
        // trailing 0.0. In this method that accent value appears in nine border calls, so changing
        // the theme color means replacing every one of them.
        style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        // All four margins are passed explicitly as nullable doubles (5.4, 0.0, 5.4, 0.0), so none
        // is left null. Every builder in this class passes these same four values.
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        // Each child is created, appended to GetChildren() at once and only then configured
        // through its local variable. The append order here fixes the child order: 7, 8, 5, 6, 3,
        // 1, 2.
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        // GetContext().u(true) is set only on the bundles of SeriesKind 7, 8, 5 and 6. The band
        // bundles of kinds 3, 1 and 2 never receive this call in any builder.
        headerRow.GetContext().u(true);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        // The headerRow bundle takes three border calls: flag 39 at width 1.0, flag 8 at the
        // heavier width 2.25, and flag 16 in the form EdgeKind -1, Color.Empty and zero widths.
        headerRow.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-4173747), 2.25, 0.0);
        // This form (EdgeKind -1, Color.Empty, 0.0, 0.0) recurs in every builder. It is always a
        // separate call that carries no accent color.
        headerRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        // The totalRow bundle opens with flag 2, EdgeKind 5 at width 0.75; this combination
        // appears only on totalRow bundles. Flag 45 at 1.0 in the accent follows, and then the
        // empty form on flag 16.
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-4173747), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // The firstColumn bundle gets only the context flag. No border or fill call is made on it
        // in any builder.
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        // Unlike firstColumn, the lastColumn bundle here also gets an accent border: flag 15 at
        // width 1.0.
        lastColumn.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        // The odd band gets a flag 15 border and a fill. The even band below gets a flag 47 border
        // and the same fill value, -1059886, so the two band kinds share one fill color.
        oddBand.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        oddBand.TextStyle().Z(new Color(-1059886));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        evenBand.TextStyle().Z(new Color(-1059886));
        // The innerBand bundle (SeriesKind 2) gets only a flag 47 border and no fill call. It is
        // the one band bundle in this method without a fill.
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-4173747), 1.0, 0.0);
        // The CompositeElement is returned under the declared Binding return type, so callers see
        // only the Binding surface of the built style.
        return style;
    }

    /// <summary>
    /// Makes the same calls in the same order as BuildAquaStyle. Two values change: all nine border
    /// calls use -6571175, and both band fills use -1642795. BuildForestStyle uses that same fill
    /// value.
    /// </summary>
    private static Binding BuildSlateStyle2(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        // The footnote keeps flag 63 and width 1.0; only the accent value differs from the Aqua
        // builder.
        style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        // As in each of the first five builders, flag 8 is the only border set at width 2.25.
        headerRow.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-6571175), 2.25, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-6571175), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        lastColumn.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        // -1642795 fills both the odd and even bands here, while innerBand again gets a border but
        // no fill.
        oddBand.TextStyle().Z(new Color(-1642795));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        evenBand.TextStyle().Z(new Color(-1642795));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-6571175), 1.0, 0.0);
        return style;
    }

    /// <summary>
    /// Same layout as BuildAquaStyle: -8362846 is the accent in all nine border calls, and -2107160
    /// fills the odd and even bands. BuildRoseStyle reuses that fill value with a different border
    /// layout.
    /// </summary>
    private static Binding BuildIndigoStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        // Only the color argument differs from the earlier footnote calls. The flag, EdgeKind and
        // width stay the same.
        style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-8362846), 2.25, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-8362846), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        lastColumn.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        // The odd and even bands share -2107160. Editing only one of them would make the two band
        // kinds differ in fill.
        oddBand.TextStyle().Z(new Color(-2107160));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        evenBand.TextStyle().Z(new Color(-2107160));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-8362846), 1.0, 0.0);
        return style;
    }

    /// <summary>
    /// Same layout as BuildAquaStyle: -11817786 is the accent in all nine border calls, and
    /// -2954511 fills the odd and even bands. BuildPlumStyle uses that same fill.
    /// </summary>
    private static Binding BuildNavyStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        // The 2.25-width call on flag 8 repeats here with the Navy accent; nothing else about the
        // headerRow borders changes.
        headerRow.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-11817786), 2.25, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-11817786), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        lastColumn.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        // The band fill -2954511 is set on oddBand here and on evenBand below, each after its
        // border call.
        oddBand.TextStyle().Z(new Color(-2954511));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        evenBand.TextStyle().Z(new Color(-2954511));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-11817786), 1.0, 0.0);
        return style;
    }

    /// <summary>
    /// Same layout as BuildAquaStyle: -551354 is the accent in all nine border calls, and -138032
    /// fills the odd and even bands. BuildCoralStyle uses that same fill.
    /// </summary>
    private static Binding BuildSandStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)39, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-551354), 2.25, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        // The totalRow bundle keeps the 0.75-width flag 2 call with EdgeKind 5 ahead of the flag
        // 45 call, as in the four builders above.
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-551354), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)45, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        lastColumn.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        oddBand.TextStyle().Z(new Color(-138032));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        evenBand.TextStyle().Z(new Color(-138032));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        // This is the last child of the first layout; the innerBand bundle gets a border and no
        // fill, as in all five builders of that layout.
        innerBand.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)3, new Color(-551354), 1.0, 0.0);
        return style;
    }

    /// <summary>
    /// Opens the second layout, which the next six builders share. Footer, margins and the
    /// seven-child order match the first layout. The footnote uses flag 31, headerRow's context
    /// also gets Color.White, lastColumn and oddBand get no border, and the band bundles use only
    /// the empty-form call. Here the accent -12566464 appears in four calls, and -4144960 fills the
    /// odd and even bands.
    /// </summary>
    private static Binding BuildAmberStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        // Flag 31 replaces the 63 used by the first five builders; EdgeKind 3 and width 1.0 are
        // unchanged.
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-12566464), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        // GetContext is called twice, with a bool and then with a Color, so the two calls reach
        // different overloads. In the shown code only headerRow bundles of this second layout
        // receive a color here.
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        // The headerRow bundle gets one accent border, flag 15 at 1.0, then the empty form on flag
        // 48. This layout has no 2.25-width call.
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-12566464), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-12566464), 0.75, 0.0);
        // The second accent call on totalRow uses flag 13 instead of 45. The empty form that
        // follows uses flag 48 instead of 16.
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-12566464), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        // The oddBand bundle gets only a fill. The evenBand bundle below gets the empty-form call
        // on flag 48 before the same fill.
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().Z(new Color(-4144960));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-4144960));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        // The innerBand bundle gets only the empty-form call: no accent border and no fill.
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -8675123 in four border calls and band fill -2891794. Neither
    /// value appears in any other builder in this class.
    /// </summary>
    private static Binding BuildBronzeStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-8675123), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        // As in every builder of this layout, the Color.White call follows u(true) on the same
        // context.
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8675123), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-8675123), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-8675123), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        // -2891794 fills both band kinds. It is unique to this builder, as -4144960 is to
        // BuildAmberStyle.
        oddBand.TextStyle().Z(new Color(-2891794));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-2891794));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -3179655 in four border calls. The band fill -1059886 is the same
    /// one BuildAquaStyle uses, so the two layouts can share a band color while their border calls
    /// differ.
    /// </summary>
    private static Binding BuildOliveStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-3179655), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-3179655), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        // The flag 2, EdgeKind 5, 0.75 opening of totalRow is common to both layouts; only the
        // calls after it change between them.
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-3179655), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-3179655), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().Z(new Color(-1059886));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-1059886));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -4993918 in four border calls and band fill -1642795, the same
    /// fill as BuildSlateStyle2.
    /// </summary>
    private static Binding BuildForestStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-4993918), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        // The single headerRow accent border uses flag 15 at 1.0, with the Forest accent as the
        // only difference from the other second-layout builders.
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-4993918), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-4993918), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-4993918), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().Z(new Color(-1642795));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-1642795));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -6321479 in four border calls and band fill -2107160, the same
    /// fill as BuildIndigoStyle.
    /// </summary>
    private static Binding BuildRoseStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-6321479), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-6321479), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-6321479), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-6321479), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        // Only oddBand and evenBand get -2107160; innerBand below is left without a fill, as
        // everywhere in this layout.
        oddBand.TextStyle().Z(new Color(-2107160));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-2107160));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -8863532 in four border calls and band fill -2954511, the same
    /// fill as BuildNavyStyle.
    /// </summary>
    private static Binding BuildPlumStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-8863532), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-8863532), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        // The 0.75 width on this call is the thinnest accent border in every builder. The other
        // accent borders here are 1.0.
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-8863532), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-8863532), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        oddBand.TextStyle().Z(new Color(-2954511));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-2954511));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        return style;
    }

    /// <summary>
    /// Second layout with accent -413580 in four border calls and band fill -138032, the same fill
    /// as BuildSandStyle. It is the last of the seven builders sharing this layout.
    /// </summary>
    private static Binding BuildCoralStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().naw().u((BorderFlag)31, (EdgeKind)3, new Color(-413580), 1.0, 0.0);
        style.GetFootnote().Z(new Margins((double?)5.4, (double?)0.0, (double?)5.4, (double?)0.0));
        StyleBundle headerRow = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(headerRow);
        headerRow.GetContext().u(true);
        // The headerRow bundle gets Color.White on its context here too; none of the first five
        // builders makes this call.
        headerRow.GetContext().u(Color.White);
        headerRow.LineStyle().U(0.0);
        headerRow.LineStyle().y(0.0);
        headerRow.LineStyle().Z((AlignmentMode)2);
        headerRow.LineStyle().u(1.0);
        headerRow.TextStyle().ocd().u((BorderFlag)15, (EdgeKind)3, new Color(-413580), 1.0, 0.0);
        headerRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle totalRow = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(totalRow);
        totalRow.GetContext().u(true);
        totalRow.LineStyle().U(0.0);
        totalRow.LineStyle().y(0.0);
        totalRow.LineStyle().Z((AlignmentMode)2);
        totalRow.LineStyle().u(1.0);
        totalRow.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)5, new Color(-413580), 0.75, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)13, (EdgeKind)3, new Color(-413580), 1.0, 0.0);
        totalRow.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        StyleBundle firstColumn = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(firstColumn);
        firstColumn.GetContext().u(true);
        StyleBundle lastColumn = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(lastColumn);
        lastColumn.GetContext().u(true);
        StyleBundle oddBand = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(oddBand);
        // The band fill -138032 is set on oddBand without a border call, and on evenBand after the
        // flag 48 empty-form call.
        oddBand.TextStyle().Z(new Color(-138032));
        StyleBundle evenBand = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(evenBand);
        evenBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        evenBand.TextStyle().Z(new Color(-138032));
        StyleBundle innerBand = new StyleBundle((SeriesKind)2);
        style.GetChildren().Z(innerBand);
        innerBand.TextStyle().ocd().u((BorderFlag)48, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // The finished element is returned with its seven children and the same name string as
        // every other builder in this class.
        return style;
    }
}
