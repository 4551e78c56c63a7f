/*
 * Builds seven preset chart styles that share one layout and differ only in their colors, and
 * picks a registered builder by item kind. Each Build*Style method creates a named composite
 * element and attaches it to an owner taken from the document's page setup. It applies fixed
 * header, footer and footnote settings and a body color, then adds six StyleBundle children for
 * series kinds 7, 8, 5, 6, 3 and 1 in that order. The bundles come in pairs that share a text
 * color. CreateStyle is the public entry point: it finds a factory for the kind in ItemFactories,
 * runs it on the document and labels the result from ItemLabels.
 */
using System;

internal static partial class ChartTemplates
{
    /// <summary>
    /// Gray preset and the pattern for the other six: every builder below makes these same calls in
    /// the same order, so a change to the shared layout has to be repeated in all seven methods to
    /// keep them alike.
    /// </summary>
    private static Binding BuildGrayStyle(DocumentModel document)
    {
        // All seven builders pass the same embedded-string ID here, so every preset element gets
        // the same name; the label that tells them apart is applied later by CreateStyle.
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        // The page-setup lookup for item kind 25 is cast through Object to CompositeElement, so
        // the cast is checked only at run time and throws InvalidCastException if that lookup
        // returns another type.
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        // Header color and every footer and footnote setting from here up to the body color are
        // identical in all seven presets.
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        // Margins takes four values and only the first and third are non-zero, so spacing applies
        // to one pair of opposite sides; the order of its parameters decides which pair.
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        // Body color is the first per-preset value; this and the other constructed colors are each
        // built from a single integer.
        style.GetBody().Z(new Color(-3355444));
        // Each bundle is added to the children before its properties are set, and the later calls
        // go through the same local variable. Kinds 7 and 8 form a pair: both turn on their
        // context flag and share one text color, and kind 8 alone also gets Color.fkt on its
        // context.
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-6710887));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-6710887));
        // Kinds 5 and 6 form the second pair: both give their context Color.N, and in this gray
        // preset their text uses the named Color.fkt, where each other preset builds a color from
        // an integer.
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(Color.fkt);
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(Color.fkt);
        // Kinds 3 and 1 set only a text color, shared by the pair, and leave their context
        // untouched.
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-8355712));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-8355712));
        // The composite is returned as a Binding; CreateStyle then applies the label.
        return style;
    }

    /// <summary>
    /// Dark preset, same steps as BuildGrayStyle. Its own values are the body color, the text color
    /// shared by kinds 7 and 8, a constructed text color for kinds 5 and 6, and the text color for
    /// kinds 3 and 1.
    /// </summary>
    private static Binding BuildDarkStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-2365967));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-4666140));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-4666140));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-13213807));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-13213807));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-5783586));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-5783586));
        return style;
    }

    /// <summary>
    /// Warm preset: the shared layout again, with four colors of its own for the body and for the
    /// 7/8, 5/6 and 3/1 pairs.
    /// </summary>
    private static Binding BuildWarmStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-861221));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-1722185));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-1722185));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-7064012));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-7064012));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-2119770));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-2119770));
        return style;
    }

    /// <summary>
    /// Cool preset. As in each builder, the six bundles are passed to GetChildren().Z in the order
    /// 7, 8, 5, 6, 3, 1.
    /// </summary>
    private static Binding BuildCoolStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-1379875));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-2694212));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-2694212));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-9006532));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-9006532));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-3285588));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-3285588));
        return style;
    }

    /// <summary>
    /// Soft preset; only the four color integers differ from the Dark, Warm and Cool builders,
    /// while the header, footer, footnote and bundle flags match.
    /// </summary>
    private static Binding BuildSoftStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-1712148));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-3358503));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-3358503));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-10532486));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-10532486));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-4214320));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-4214320));
        return style;
    }

    /// <summary>
    /// Slate preset with the same structure; as in every builder, each pair's color is applied
    /// identically to both members of the pair.
    /// </summary>
    private static Binding BuildSlateStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-2429197));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-4792856));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-4792856));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-13532005));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-13532005));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-5909022));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-5909022));
        return style;
    }

    /// <summary>
    /// Pale preset, the last of the seven, following the same sequence of calls with its own four
    /// color values.
    /// </summary>
    private static Binding BuildPaleStyle(DocumentModel document)
    {
        CompositeElement style = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
        style.SetOwner((CompositeElement)(Object)document.GetPageSetup().Z((ChartItemKind)25));
        style.GetHeader().u(Color.fkt);
        style.GetFooter().y(0.0);
        style.GetFooter().Z((AlignmentMode)2);
        style.GetFooter().u(1.0);
        style.GetFootnote().u(1);
        style.GetFootnote().Z(1);
        style.GetFootnote().Z(0.0);
        style.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
        style.GetFootnote().naw().u((BorderFlag)16, (EdgeKind)3, Color.N, 0.5, 0.0);
        style.GetBody().Z(new Color(-136743));
        StyleBundle bundle7 = new StyleBundle((SeriesKind)7);
        style.GetChildren().Z(bundle7);
        bundle7.GetContext().u(true);
        bundle7.TextStyle().Z(new Color(-273228));
        StyleBundle bundle8 = new StyleBundle((SeriesKind)8);
        style.GetChildren().Z(bundle8);
        bundle8.GetContext().u(true);
        bundle8.GetContext().u(Color.fkt);
        bundle8.TextStyle().Z(new Color(-273228));
        StyleBundle bundle5 = new StyleBundle((SeriesKind)5);
        style.GetChildren().Z(bundle5);
        bundle5.GetContext().u(Color.N);
        bundle5.TextStyle().Z(new Color(-1872886));
        StyleBundle bundle6 = new StyleBundle((SeriesKind)6);
        style.GetChildren().Z(bundle6);
        bundle6.GetContext().u(Color.N);
        bundle6.TextStyle().Z(new Color(-1872886));
        StyleBundle bundle3 = new StyleBundle((SeriesKind)3);
        style.GetChildren().Z(bundle3);
        bundle3.TextStyle().Z(new Color(-275806));
        StyleBundle bundle1 = new StyleBundle((SeriesKind)1);
        style.GetChildren().Z(bundle1);
        bundle1.TextStyle().Z(new Color(-275806));
        return style;
    }

    /// <summary>
    /// Public entry point that turns an item kind into a labelled Binding for the given document.
    /// </summary>
    public static Binding CreateStyle(ChartItemKind kind, DocumentModel document)
    {
        // A kind with no entry in ItemFactories skips this block and reaches the exception below.
        if (ItemFactories.TryGetValue(kind, out var factory))
        {
            // The factory receives the document; the preset builders above use it to find their
            // owner element through its page setup.
            Binding binding = factory(document);
            // The label comes from ItemLabels under the same kind and is applied after building,
            // so the preset builders above do not set it.
            binding.Z(ItemLabels[kind]);
            return binding;
        }

        // Unknown kinds end here with NotImplementedException rather than a null result.
        throw new NotImplementedException();
    }

    /// <summary>
    /// Signature of every ItemFactories entry: it takes the document and returns the built Binding;
    /// each Build*Style method above matches it.
    /// </summary>
    private delegate Binding ItemFactory(DocumentModel document);
}
