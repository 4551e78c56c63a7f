internal static partial class ChartTemplates
{
    /// <summary>
    /// Builds a new CompositeElement and returns it as a Binding, which compiles only because
    /// CompositeElement is assignable to Binding. The steps follow a fixed order that the other
    /// builders in this class also use: name and owner first, then header, footer and footnote
    /// settings, then the body color, then StyleBundles for SeriesKind 7, 8, 5, 6, 3, 1, 10 and 9.
    /// The document argument is dereferenced right away, so a null document throws
    /// NullReferenceException before anything is built.
    /// </summary>
    private static Binding BuildDefaultTheme(DocumentModel document)
    {
        // Every builder here passes this same id to EmbeddedStrings.GetString, so all full and
        // minimal themes get the same name. They differ only in the values set below.
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        // Casting through object makes the conversion a runtime check. If the value from Z on the
        // page setup is not a CompositeElement, an InvalidCastException is thrown. A null result
        // passes through to SetOwner unchanged. The page setup is read from the document on each
        // call, so each new theme is owned by whatever that call returns at build time.
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        // The footer gets y(0.0), an AlignmentMode cast from 2, and u(1.0). These three values are
        // the same in every builder in this class.
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        // u is passed the int 1, then Z is passed the int 1 and later the double 0.0. Because the
        // literal types differ, C# binds these to separate overloads. Writing 1.0 for 1, or 0 for
        // 0.0, would call a different member.
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        // The four Margins arguments come in pairs: the first and third are 5.4, the second and
        // fourth are zero. Every theme here uses these same margins.
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        // The three footnote border calls use BorderFlag values 2, 13 and 48. These share no bits
        // and add up to 63, so together they cover the same mask that later bundles pass in a
        // single call. The flag-2 border is 3.0 wide, and in every full theme its color matches
        // the header bundle's flag-8 border. The other two borders are 0.5 wide.
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, Color.Black, 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // BuildMinimalDefaultTheme uses this same body color. Each full theme shares its body
        // color with its minimal counterpart in the same way.
        theme.GetBody().Z(new Color(-1644826));
        // The SeriesKind 7 bundle is passed to GetChildren().Z first and configured afterwards
        // through the same local. The later calls therefore act on the object already handed to
        // the children.
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        // The flag-8 border and the next call on flag 55 split the mask between them: 8 and 55
        // share no bits and add to 63. The second call pairs EdgeKind -1 with Color.Empty and zero
        // widths. That same combination is reused wherever one edge is drawn and the rest of the
        // mask is set with it.
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        // The SeriesKind 8 bundle calls GetContext().u twice, once with a bool and once with a
        // Color, which resolve to separate overloads. Only flag 2 gets a border here: white, 0.75
        // wide, with no complementary call for the other 61.
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // In every full theme, this SeriesKind 8 text color equals the SeriesKind 5 border and
        // text colors and the SeriesKind 6 text color. In this theme all four are Color.Black.
        totalStyle.TextStyle().Z(Color.Black);
        // SeriesKind 5 splits the mask the same way the header does: a 0.5 black border on flag
        // 16, then the EdgeKind -1, Color.Empty call on 47. 16 + 47 = 63, with no shared bits.
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, Color.Black, 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(Color.Black);
        // SeriesKind 6 gets only the EdgeKind -1, Color.Empty call, which passes the whole mask 63
        // at once instead of splitting it.
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(Color.Black);
        // The SeriesKind 3 and SeriesKind 1 bundles each receive only a TextStyle color, with no
        // context or border settings. The two colors differ.
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().Z(new Color(-6710887));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-8355712));
        // SeriesKind 10 and 9 get only GetContext().u(Color.Black). BuildSlateTheme and all the
        // minimal builders return before adding these two bundles.
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Runs the same sequence as BuildDefaultTheme and changes only colors. One value, -13874060,
    /// takes the place of black in the SeriesKind 8 text, the SeriesKind 5 border and text, and the
    /// SeriesKind 6 text, so those four stay matched. The footnote flag-13 border gets its own
    /// value, -11566659. The flag-2 and header flag-8 borders keep the default theme's -4173747.
    /// </summary>
    private static Binding BuildWarmTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-11566659), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalWarmTheme.
        theme.GetBody().Z(new Color(-1182984));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // This value must stay equal to the SeriesKind 5 border and text color and the SeriesKind
        // 6 text color below to keep the pairing that every full theme holds.
        totalStyle.TextStyle().Z(new Color(-13874060));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-13874060), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-13874060));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-13874060));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        // The two band colors, for SeriesKind 3 here and SeriesKind 1 next, are the only settings
        // those bundles receive.
        bandStyle.TextStyle().Z(new Color(-4666140));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-5783586));
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Uses the full-theme sequence with all eight bundles. Unlike Default and Warm, the footnote
    /// flag-13 border reuses the flag-2 color -4173747, so two of the three footnote borders share
    /// one value and only the flag-48 one is white. The matched total and column color is -8967126.
    /// </summary>
    private static Binding BuildAmberTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        // This is the same color as the 3.0-wide flag-2 border above; only the width, 0.5,
        // differs.
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-4173747), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalAmberTheme.
        theme.GetBody().Z(new Color(-463379));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-4173747), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // -8967126 is repeated at the SeriesKind 5 border and text and the SeriesKind 6 text.
        totalStyle.TextStyle().Z(new Color(-8967126));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-8967126), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-8967126));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-8967126));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().Z(new Color(-1722185));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-2119770));
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Follows the full-theme sequence but returns right after the SeriesKind 1 bundle. This theme
    /// therefore has six children instead of the eight the other full builders add: no SeriesKind
    /// 10 or 9. Its footnote flag-2 and flag-13 colors are the two values BuildRedTheme uses, in
    /// swapped positions.
    /// </summary>
    private static Binding BuildSlateTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        // -8362846 is repeated at the header flag-8 border, which keeps the rule that these two
        // borders match.
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-8362846), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-6571175), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalSlateTheme.
        theme.GetBody().Z(new Color(-657170));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-8362846), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // -10586832 is the matched color for the total text, the first-column border and text, and
        // the last-column text.
        totalStyle.TextStyle().Z(new Color(-10586832));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-10586832), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-10586832));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-10586832));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        // After this band color and the alternate band color, the method returns with no corner
        // bundles.
        bandStyle.TextStyle().Z(new Color(-2694212));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-3285588));
        return theme;
    }

    /// <summary>
    /// Uses the full-theme sequence with all eight bundles. Its flag-2 footnote color, -6571175,
    /// which the header flag-8 border repeats, is the flag-13 color in BuildSlateTheme. Its flag-13
    /// color, -8362846, is Slate's flag-2 color. The matched total and column color is -11781278.
    /// </summary>
    private static Binding BuildRedTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-6571175), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-8362846), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalRedTheme.
        theme.GetBody().Z(new Color(-856074));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-6571175), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // -11781278 is repeated at the SeriesKind 5 border and text and the SeriesKind 6 text.
        totalStyle.TextStyle().Z(new Color(-11781278));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-11781278), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-11781278));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-11781278));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().Z(new Color(-3358503));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-4214320));
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Uses the full-theme sequence with all eight bundles. The flag-2 and flag-13 footnote colors,
    /// -551354 and -11817786, appear in BuildOrangeTheme in swapped positions. The header flag-8
    /// border here repeats -551354, and the matched total and column color is -14194052.
    /// </summary>
    private static Binding BuildPurpleTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-551354), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-11817786), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalPurpleTheme.
        theme.GetBody().Z(new Color(-1181959));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-551354), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // -14194052 is repeated at the SeriesKind 5 border and text and the SeriesKind 6 text.
        totalStyle.TextStyle().Z(new Color(-14194052));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-14194052), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-14194052));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-14194052));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().Z(new Color(-4792856));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-5909022));
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Uses the full-theme sequence with all eight bundles. It takes Purple's two footnote colors
    /// swapped: -11817786 for flag 2 and the header flag-8 border, and -551354 for flag 13. The
    /// matched total and column color is -4827640.
    /// </summary>
    private static Binding BuildOrangeTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetFootnote().naw().u((BorderFlag)2, (EdgeKind)3, new Color(-11817786), 3.0, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)13, (EdgeKind)3, new Color(-551354), 0.5, 0.0);
        theme.GetFootnote().naw().u((BorderFlag)48, (EdgeKind)3, Color.White, 0.5, 0.0);
        // The same body color appears in BuildMinimalOrangeTheme.
        theme.GetBody().Z(new Color(-68372));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, new Color(-11817786), 3.0, 0.0);
        headerStyle.TextStyle().ocd().u((BorderFlag)55, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        headerStyle.TextStyle().Z(Color.White);
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(Color.White);
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.White, 0.75, 0.0);
        // -4827640 is repeated at the SeriesKind 5 border and text and the SeriesKind 6 text.
        totalStyle.TextStyle().Z(new Color(-4827640));
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(Color.White);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)16, (EdgeKind)3, new Color(-4827640), 0.5, 0.0);
        firstColumnStyle.TextStyle().ocd().u((BorderFlag)47, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        firstColumnStyle.TextStyle().Z(new Color(-4827640));
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(Color.White);
        lastColumnStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        lastColumnStyle.TextStyle().Z(new Color(-4827640));
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        // The SeriesKind 3 and SeriesKind 1 colors differ here as in the other themes.
        bandStyle.TextStyle().Z(new Color(-273228));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-275806));
        StyleBundle topLeftStyle = new StyleBundle((SeriesKind)10);
        theme.GetChildren().Z(topLeftStyle);
        topLeftStyle.GetContext().u(Color.Black);
        StyleBundle topRightStyle = new StyleBundle((SeriesKind)9);
        theme.GetChildren().Z(topRightStyle);
        topRightStyle.GetContext().u(Color.Black);
        return theme;
    }

    /// <summary>
    /// Matches the full themes through the footnote margins but makes no naw() border calls on the
    /// footnote. After the body color it adds only SeriesKind 7, 8, 5, 6, 3 and 1. The header and
    /// total bundles swap two colors: the header gets a white context color and an accent TextStyle
    /// color, while the total gets the accent as its context color and a white TextStyle. The
    /// accent here is -6407624.
    /// </summary>
    private static Binding BuildMinimalDefaultTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-1644826));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        // The header context receives both u overloads, the bool and Color.White. Its only border
        // is white, 1.5 wide, on flag 8, and unlike the full themes there is no call for the
        // remaining 55.
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-6407624));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // This is the same accent as the header TextStyle color above. Every minimal builder keeps
        // this pairing, so changing one value without the other breaks it.
        totalStyle.GetContext().u(new Color(-6407624));
        // The flag-2 total border is black and 1.5 wide, twice the 0.75 width of the white flag-2
        // total border in the full themes.
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        // SeriesKind 5 and 6 get only the bool overload of GetContext().u, with no colors or
        // borders.
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        // In the minimal themes it is this SeriesKind 3 bundle, not SeriesKind 6, that carries the
        // EdgeKind -1, Color.Empty call on the full mask 63. SeriesKind 1 gets only a color.
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        bandStyle.TextStyle().Z(new Color(-4144960));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-3355444));
        return theme;
    }

    /// <summary>
    /// Same shape and same -6407624 accent as BuildMinimalDefaultTheme. Only the body color, which
    /// it shares with BuildWarmTheme, and the two band colors differ.
    /// </summary>
    private static Binding BuildMinimalWarmTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-1182984));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        // The -6407624 accent is repeated at the total context color, as the minimal pairing
        // requires.
        headerStyle.TextStyle().Z(new Color(-6407624));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        totalStyle.GetContext().u(new Color(-6407624));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // These band colors, for SeriesKind 3 and then SeriesKind 1, are the values unique to this
        // minimal theme.
        bandStyle.TextStyle().Z(new Color(-2891794));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-2365967));
        return theme;
    }

    /// <summary>
    /// Same shape as the other minimal builders, again with the -6407624 accent. The body color is
    /// shared with BuildAmberTheme, and the two band colors are its own.
    /// </summary>
    private static Binding BuildMinimalAmberTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-463379));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-6407624));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // Matches the header TextStyle accent set a few calls earlier.
        totalStyle.GetContext().u(new Color(-6407624));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // The band bundle again pairs the full-mask EdgeKind -1 call with a color, while the
        // alternate band gets only its color.
        bandStyle.TextStyle().Z(new Color(-1059886));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-861221));
        return theme;
    }

    /// <summary>
    /// Same shape as the other minimal builders, with its own accent, -10072446, used for the
    /// header TextStyle and the total context color. The body color is shared with BuildSlateTheme.
    /// </summary>
    private static Binding BuildMinimalSlateTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-657170));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-10072446));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // -10072446 here repeats the header TextStyle accent.
        totalStyle.GetContext().u(new Color(-10072446));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // These band colors are specific to this theme.
        bandStyle.TextStyle().Z(new Color(-1642795));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-1379875));
        return theme;
    }

    /// <summary>
    /// Same shape as the other minimal builders, with the accent -8479680 for the header TextStyle
    /// and total context. The body color is shared with BuildRedTheme.
    /// </summary>
    private static Binding BuildMinimalRedTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-856074));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-8479680));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // Repeats the header TextStyle accent -8479680.
        totalStyle.GetContext().u(new Color(-8479680));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // These band colors are specific to this theme.
        bandStyle.TextStyle().Z(new Color(-2107160));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-1712148));
        return theme;
    }

    /// <summary>
    /// Same shape as the other minimal builders, with the accent -888054 for the header TextStyle
    /// and total context. The body color is shared with BuildPurpleTheme.
    /// </summary>
    private static Binding BuildMinimalPurpleTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-1181959));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-888054));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // Repeats the header TextStyle accent -888054.
        totalStyle.GetContext().u(new Color(-888054));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // These band colors are specific to this theme.
        bandStyle.TextStyle().Z(new Color(-2954511));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-2429197));
        return theme;
    }

    /// <summary>
    /// Same shape as the other minimal builders, with the accent -13333083 for the header TextStyle
    /// and total context. The body color is shared with BuildOrangeTheme.
    /// </summary>
    private static Binding BuildMinimalOrangeTheme(DocumentModel document)
    {
        CompositeElement theme = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        theme.SetOwner((CompositeElement)(object)document.GetPageSetup().Z((ChartItemKind)25));
        theme.GetHeader().u(Color.Black);
        theme.GetFooter().y(0.0);
        theme.GetFooter().Z((AlignmentMode)2);
        theme.GetFooter().u(1.0);
        theme.GetFootnote().u(1);
        theme.GetFootnote().Z(1);
        theme.GetFootnote().Z(0.0);
        theme.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        theme.GetBody().Z(new Color(-68372));
        StyleBundle headerStyle = new StyleBundle((SeriesKind)7);
        theme.GetChildren().Z(headerStyle);
        headerStyle.GetContext().u(true);
        headerStyle.GetContext().u(Color.White);
        headerStyle.TextStyle().ocd().u((BorderFlag)8, (EdgeKind)3, Color.White, 1.5, 0.0);
        headerStyle.TextStyle().Z(new Color(-13333083));
        StyleBundle totalStyle = new StyleBundle((SeriesKind)8);
        theme.GetChildren().Z(totalStyle);
        totalStyle.GetContext().u(true);
        // Repeats the header TextStyle accent -13333083. The total TextStyle stays white, as in
        // every minimal theme.
        totalStyle.GetContext().u(new Color(-13333083));
        totalStyle.TextStyle().ocd().u((BorderFlag)2, (EdgeKind)3, Color.Black, 1.5, 0.0);
        totalStyle.TextStyle().Z(Color.White);
        StyleBundle firstColumnStyle = new StyleBundle((SeriesKind)5);
        theme.GetChildren().Z(firstColumnStyle);
        firstColumnStyle.GetContext().u(true);
        StyleBundle lastColumnStyle = new StyleBundle((SeriesKind)6);
        theme.GetChildren().Z(lastColumnStyle);
        lastColumnStyle.GetContext().u(true);
        StyleBundle bandStyle = new StyleBundle((SeriesKind)3);
        theme.GetChildren().Z(bandStyle);
        bandStyle.TextStyle().ocd().u((BorderFlag)63, (EdgeKind)(-1), Color.Empty, 0.0, 0.0);
        // The band color follows the full-mask EdgeKind -1 call. The alternate band color below is
        // the last setting before the theme is returned.
        bandStyle.TextStyle().Z(new Color(-138032));
        StyleBundle alternateBandStyle = new StyleBundle((SeriesKind)1);
        theme.GetChildren().Z(alternateBandStyle);
        alternateBandStyle.TextStyle().Z(new Color(-136743));
        return theme;
    }
}
