/*
 * Maps each built-in style template type to a builder delegate that creates the matching Style for
 * a given DocumentCore, and to a name taken from StringTable. Both tables are static and are
 * filled once, when the class is first used. Filling them only captures delegates, so no style is
 * built until a builder is invoked. Each character-style builder shown here takes its base from
 * document.Styles.GetOrAdd for DefaultParagraphFont. Building Strong or Emphasis, for example,
 * therefore first asks the document's style collection for that root style, whose own builder
 * needs nothing from the document.
 */
using System.Collections.Generic;
using PrivovanSoft.Document;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// Each entry converts a method group to a StyleBuilder, so every listed method must accept a
	/// DocumentCore and return a Style; a signature mismatch fails at compile time. Method names do
	/// not always echo their key (IntenseReference uses CreateUnderlinedSmallCapsStyle, Quote uses
	/// CreateItalicBlackStyle), so this table, not the name, decides which builder serves which
	/// template type. The collection initializer calls Add once per entry, so a repeated key would
	/// throw ArgumentException during type initialization, which reaches callers as
	/// TypeInitializationException on first use of the class.
	/// </summary>
	private static Dictionary<StyleTemplateType, StyleBuilder> factories = new Dictionary<StyleTemplateType, StyleBuilder>()
	{
		{ StyleTemplateType.DefaultParagraphFont, CreateDefaultParagraphFont },
		{ StyleTemplateType.Strong, CreateStrong },
		{ StyleTemplateType.Emphasis, CreateEmphasis },
		{ StyleTemplateType.SubtleEmphasis, CreateSubtleEmphasis },
		{ StyleTemplateType.IntenseEmphasis, CreateIntenseEmphasis },
		{ StyleTemplateType.SubtleReference, CreateSubtleReference },
		{ StyleTemplateType.IntenseReference, CreateUnderlinedSmallCapsStyle },
		{ StyleTemplateType.BookTitle, CreateSmallCapsStyle },
		{ StyleTemplateType.Hyperlink, CreateAutoColorUnderlineStyle },

		{ StyleTemplateType.Normal, CreatePlainParagraphStyle },
		{ StyleTemplateType.Heading1, CreateHeading1Style },
		{ StyleTemplateType.Heading2, CreateHeading2Style },
		{ StyleTemplateType.Heading3, CreateHeading3Style },
		{ StyleTemplateType.Heading4, CreateHeading4Style },
		{ StyleTemplateType.Heading5, CreateHeading5Style },
		{ StyleTemplateType.Heading6, CreateItalicHeading6Style },
		{ StyleTemplateType.Heading7, CreateItalicHeading7Style },
		{ StyleTemplateType.Heading8, CreateHeading8Style },
		{ StyleTemplateType.Heading9, CreateItalicHeading9Style },
		{ StyleTemplateType.Title, CreateTitleStyle },
		{ StyleTemplateType.Subtitle, CreateSubtitleStyle },
		{ StyleTemplateType.NoSpacing, CreateSingleSpacedStyle },
		{ StyleTemplateType.Quote, CreateItalicBlackStyle },
		{ StyleTemplateType.IntenseQuote, CreateQuoteStyle },
		{ StyleTemplateType.ListParagraph, CreateIndentedStyle },
		{ StyleTemplateType.TableNormal, CreatePaddedTableStyle },
		{ StyleTemplateType.TableGrid, CreateGridTableStyle2 },

		{ StyleTemplateType.LightShading, CreateBlackBorderTableStyle },
		{ StyleTemplateType.LightShadingAccent1, CreateLightTableStyle },
		{ StyleTemplateType.LightShadingAccent2, CreateAccentTableStyle },
		{ StyleTemplateType.LightShadingAccent3, CreateSlateTableStyle },
		{ StyleTemplateType.LightShadingAccent4, CreateTealTableStyle2 },
		{ StyleTemplateType.LightShadingAccent5, CreateVioletTableStyle },
		{ StyleTemplateType.LightShadingAccent6, CreateCrimsonTableStyle },
		{ StyleTemplateType.LightList, CreateMonochromeTableStyle },
		{ StyleTemplateType.LightListAccent1, BuildBlueTableStyle },
		{ StyleTemplateType.LightListAccent2, BuildRedTableStyle },
		{ StyleTemplateType.LightListAccent3, BuildGreenTableStyle },
		{ StyleTemplateType.LightListAccent4, BuildPurpleTableStyle },
		{ StyleTemplateType.LightListAccent5, BuildAquaTableStyle },
		{ StyleTemplateType.LightListAccent6, BuildOrangeTableStyle },
		{ StyleTemplateType.LightGrid, CreateBlackBorderTableStyle2 },
		{ StyleTemplateType.LightGridAccent1, CreateSecondBorderTableStyle },
		{ StyleTemplateType.LightGridAccent2, CreateThirdBorderTableStyle },
		{ StyleTemplateType.LightGridAccent3, CreateFourthBorderTableStyle },
		{ StyleTemplateType.LightGridAccent4, CreateBandedTableStyle2 },
		{ StyleTemplateType.LightGridAccent5, CreateBandedTableStyleSecond },
		{ StyleTemplateType.LightGridAccent6, CreateBandedTableStyleThird },

		{ StyleTemplateType.MediumShading1, CreateHeaderTableStyle },
		{ StyleTemplateType.MediumShading1Accent1, CreateTableStyleVariant1 },
		{ StyleTemplateType.MediumShading1Accent2, CreateTableStyleVariant2 },
		{ StyleTemplateType.MediumShading1Accent3, CreateTableStyleVariant3 },
		{ StyleTemplateType.MediumShading1Accent4, CreateTableStyleVariant4 },
		{ StyleTemplateType.MediumShading1Accent5, CreateTableStyleVariant5 },
		{ StyleTemplateType.MediumShading1Accent6, CreateAccentStyle },
		{ StyleTemplateType.MediumShading2, CreateMonochromeStyle },
		{ StyleTemplateType.MediumShading2Accent1, CreateHeaderStyle },
		{ StyleTemplateType.MediumShading2Accent2, BuildTableStyleOne },
		{ StyleTemplateType.MediumShading2Accent3, BuildTableStyleTwo },
		{ StyleTemplateType.MediumShading2Accent4, BuildTableStyleThree },
		{ StyleTemplateType.MediumShading2Accent5, CreateThickRuleTableStyle },
		{ StyleTemplateType.MediumShading2Accent6, CreateAltThickRuleTableStyle },
		{ StyleTemplateType.MediumList1, CreateGrayBandedTableStyle },
		{ StyleTemplateType.MediumList1Accent1, CreateOutlinedBandedTableStyle },
		{ StyleTemplateType.MediumList1Accent2, CreateAccentBandedTableStyle },
		{ StyleTemplateType.MediumList1Accent3, CreateRuledTableStyle },
		{ StyleTemplateType.MediumList1Accent4, CreateRuledTableAltStyle },
		{ StyleTemplateType.MediumList1Accent5, CreateRuledTableMutedStyle },
		{ StyleTemplateType.MediumList1Accent6, CreateRuledTableWarmStyle },
		{ StyleTemplateType.MediumList2, CreateGridTableStyle },
		{ StyleTemplateType.MediumList2Accent1, CreateGridTableAltStyle },
		{ StyleTemplateType.MediumList2Accent2, CreateBorderedTableStyleOne },
		{ StyleTemplateType.MediumList2Accent3, CreateBorderedTableStyleTwo },
		{ StyleTemplateType.MediumList2Accent4, CreateBorderedTableStyleThree },
		{ StyleTemplateType.MediumList2Accent5, CreateBorderedTableStyleFour },
		{ StyleTemplateType.MediumList2Accent6, CreateOutlineTableStyle },
		{ StyleTemplateType.MediumGrid1, CreateBoldGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent1, CreateBandedGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent2, CreateAccentGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent3, CreateLightGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent4, CreateMediumGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent5, CreateDarkGridTableStyle },
		{ StyleTemplateType.MediumGrid1Accent6, CreateBandedTableStyle3 },
		{ StyleTemplateType.MediumGrid2, CreateGridTableStyle3 },
		{ StyleTemplateType.MediumGrid2Accent1, CreateAccentTableStyle2 },
		{ StyleTemplateType.MediumGrid2Accent2, CreateSubtleTableStyle },
		{ StyleTemplateType.MediumGrid2Accent3, CreateHighlightTableStyle },
		{ StyleTemplateType.MediumGrid2Accent4, CreateDefaultTableStyle2 },
		{ StyleTemplateType.MediumGrid2Accent5, CreateAlternateTableStyle },
		{ StyleTemplateType.MediumGrid2Accent6, CreateWarmTableStyle3 },
		{ StyleTemplateType.MediumGrid3, CreateInverseTableStyle },
		{ StyleTemplateType.MediumGrid3Accent1, CreateBlueTableStyle3 },
		{ StyleTemplateType.MediumGrid3Accent2, CreateRoseTableStyle2 },
		{ StyleTemplateType.MediumGrid3Accent3, CreateGreenTableStyle },
		{ StyleTemplateType.MediumGrid3Accent4, CreateBandedTableStyle },
		{ StyleTemplateType.MediumGrid3Accent5, CreateAlternateBandedTableStyle },
		{ StyleTemplateType.MediumGrid3Accent6, CreateOutlinedTableStyle },
		{ StyleTemplateType.DarkList, CreateBlackHeaderTableStyle },
		{ StyleTemplateType.DarkListAccent1, CreateBlueTableStyle },
		{ StyleTemplateType.DarkListAccent2, CreateRedTableStyle },
		{ StyleTemplateType.DarkListAccent3, CreateGreenTableStyle2 },
		{ StyleTemplateType.DarkListAccent4, CreatePurpleTableStyle },
		{ StyleTemplateType.DarkListAccent5, CreateDarkTableStyle },
		{ StyleTemplateType.DarkListAccent6, CreateColoredTableStyle },
		{ StyleTemplateType.ColorfulShading, CreateGrayTableStyle2 },
		{ StyleTemplateType.ColorfulShadingAccent1, CreateBlueTableStyle4 },
		{ StyleTemplateType.ColorfulShadingAccent2, CreateBorderedTableStyle },
		{ StyleTemplateType.ColorfulShadingAccent3, CreateTintedTableStyle },
		{ StyleTemplateType.ColorfulShadingAccent4, CreateWarmTableStyle2 },
		{ StyleTemplateType.ColorfulShadingAccent5, CreateAccentTableStyle3 },
		{ StyleTemplateType.ColorfulShadingAccent6, CreateBorderedTableStyle2 },
		{ StyleTemplateType.ColorfulList, CreateGrayTableStyle3 },
		{ StyleTemplateType.ColorfulListAccent1, CreateWarmTableStyle },
		{ StyleTemplateType.ColorfulListAccent2, CreateGoldTableStyle },
		{ StyleTemplateType.ColorfulListAccent3, CreateSilverTableStyle },
		{ StyleTemplateType.ColorfulListAccent4, CreateRoseTableStyle },
		{ StyleTemplateType.ColorfulListAccent5, CreateGreenHeaderTableStyle },
		{ StyleTemplateType.ColorfulListAccent6, CreateOrangeHeaderTableStyle },
		{ StyleTemplateType.ColorfulGrid, CreateGrayTableStyle },
		{ StyleTemplateType.ColorfulGridAccent1, CreateBlueTableStyle2 },
		{ StyleTemplateType.ColorfulGridAccent2, CreateLightTableStyle2 },
		{ StyleTemplateType.ColorfulGridAccent3, CreateTealTableStyle },
		{ StyleTemplateType.ColorfulGridAccent4, CreateOliveTableStyle },
		{ StyleTemplateType.ColorfulGridAccent5, CreatePurpleTableStyle2 },
		{ StyleTemplateType.ColorfulGridAccent6, CreateDefaultTableStyle },
	};
	/// <summary>
	/// Holds one name per template type, keyed by the same types and in the same order as
	/// factories. A lookup through the indexer for a type not listed here throws
	/// KeyNotFoundException, while TryGetValue returns false. The StringTable calls all run once
	/// while the class initializes, so every value is already fixed when any caller first reads the
	/// table. The field is public and not readonly, so other code can replace the whole dictionary
	/// or change its entries, and every later reader sees that change.
	/// </summary>
	public static Dictionary<StyleTemplateType, string> StyleNames = new Dictionary<StyleTemplateType, string>()
	{
		{StyleTemplateType.DefaultParagraphFont, StringTable.Z(-1806941430)},
		{StyleTemplateType.Strong, StringTable.Z(-1806941331)},
		{StyleTemplateType.Emphasis, StringTable.Z(-1806941344)},
		{StyleTemplateType.SubtleEmphasis, StringTable.Z(-1806941359)},
		{StyleTemplateType.IntenseEmphasis, StringTable.Z(-1806941509)},
		{StyleTemplateType.SubtleReference, StringTable.Z(-1806941532)},
		{StyleTemplateType.IntenseReference, StringTable.Z(-1806941555)},
		{StyleTemplateType.BookTitle, StringTable.Z(-1806941451)},
		{StyleTemplateType.Hyperlink, StringTable.Z(-1806941468)},
		{StyleTemplateType.Normal, StringTable.Z(-1806941484)},
		{StyleTemplateType.Heading1, StringTable.Z(-1806944829)},
		{StyleTemplateType.Heading2, StringTable.Z(-1806944973)},
		{StyleTemplateType.Heading3, StringTable.Z(-1806944989)},
		{StyleTemplateType.Heading4, StringTable.Z(-1806945005)},
		{StyleTemplateType.Heading5, StringTable.Z(-1806945021)},
		{StyleTemplateType.Heading6, StringTable.Z(-1806944909)},
		{StyleTemplateType.Heading7, StringTable.Z(-1806944925)},
		{StyleTemplateType.Heading8, StringTable.Z(-1806944941)},
		{StyleTemplateType.Heading9, StringTable.Z(-1806944957)},
		{StyleTemplateType.Title, StringTable.Z(-1806941497)},
		{StyleTemplateType.Subtitle, StringTable.Z(-1806941637)},
		{StyleTemplateType.NoSpacing, StringTable.Z(-1806941652)},
		{StyleTemplateType.Quote, StringTable.Z(-1806941669)},
		{StyleTemplateType.IntenseQuote, StringTable.Z(-1806941681)},
		{StyleTemplateType.ListParagraph, StringTable.Z(-1806941573)},
		{StyleTemplateType.TableNormal, StringTable.Z(-1806941594)},
		{StyleTemplateType.TableGrid, StringTable.Z(-1806941613)},
		{StyleTemplateType.LightShading, StringTable.Z(-1806941630)},
		{StyleTemplateType.LightShadingAccent1, StringTable.Z(-1806940754)},
		{StyleTemplateType.LightShadingAccent2, StringTable.Z(-1806940783)},
		{StyleTemplateType.LightShadingAccent3, StringTable.Z(-1806940684)},
		{StyleTemplateType.LightShadingAccent4, StringTable.Z(-1806940713)},
		{StyleTemplateType.LightShadingAccent5, StringTable.Z(-1806940870)},
		{StyleTemplateType.LightShadingAccent6, StringTable.Z(-1806940899)},
		{StyleTemplateType.LightList, StringTable.Z(-1806940928)},
		{StyleTemplateType.LightListAccent1, StringTable.Z(-1806940817)},
		{StyleTemplateType.LightListAccent2, StringTable.Z(-1806940843)},
		{StyleTemplateType.LightListAccent3, StringTable.Z(-1806940997)},
		{StyleTemplateType.LightListAccent4, StringTable.Z(-1806941023)},
		{StyleTemplateType.LightListAccent5, StringTable.Z(-1806941049)},
		{StyleTemplateType.LightListAccent6, StringTable.Z(-1806940947)},
		{StyleTemplateType.LightGrid, StringTable.Z(-1806940973)},
		{StyleTemplateType.LightGridAccent1, StringTable.Z(-1806940990)},
		{StyleTemplateType.LightGridAccent2, StringTable.Z(-1806941144)},
		{StyleTemplateType.LightGridAccent3, StringTable.Z(-1806941170)},
		{StyleTemplateType.LightGridAccent4, StringTable.Z(-1806941068)},
		{StyleTemplateType.LightGridAccent5, StringTable.Z(-1806941094)},
		{StyleTemplateType.LightGridAccent6, StringTable.Z(-1806941120)},
		{StyleTemplateType.MediumShading1, StringTable.Z(-1806940250)},
		{StyleTemplateType.MediumShading1Accent1, StringTable.Z(-1806940273)},
		{StyleTemplateType.MediumShading1Accent2, StringTable.Z(-1806940177)},
		{StyleTemplateType.MediumShading1Accent3, StringTable.Z(-1806940209)},
		{StyleTemplateType.MediumShading1Accent4, StringTable.Z(-1806940369)},
		{StyleTemplateType.MediumShading1Accent5, StringTable.Z(-1806940401)},
		{StyleTemplateType.MediumShading1Accent6, StringTable.Z(-1806940305)},
		{StyleTemplateType.MediumShading2, StringTable.Z(-1806940337)},
		{StyleTemplateType.MediumShading2Accent1, StringTable.Z(-1806940488)},
		{StyleTemplateType.MediumShading2Accent2, StringTable.Z(-1806940520)},
		{StyleTemplateType.MediumShading2Accent3, StringTable.Z(-1806940424)},
		{StyleTemplateType.MediumShading2Accent4, StringTable.Z(-1806940456)},
		{StyleTemplateType.MediumShading2Accent5, StringTable.Z(-1806940616)},
		{StyleTemplateType.MediumShading2Accent6, StringTable.Z(-1806940648)},
		{StyleTemplateType.MediumList1, StringTable.Z(-1806940552)},
		{StyleTemplateType.MediumList1Accent1, StringTable.Z(-1806940572)},
		{StyleTemplateType.MediumList1Accent2, StringTable.Z(-1806940601)},
		{StyleTemplateType.MediumList1Accent3, StringTable.Z(-1806927446)},
		{StyleTemplateType.MediumList1Accent4, StringTable.Z(-1806927475)},
		{StyleTemplateType.MediumList1Accent5, StringTable.Z(-1806927376)},
		{StyleTemplateType.MediumList1Accent6, StringTable.Z(-1806927405)},
		{StyleTemplateType.MediumList2, StringTable.Z(-1806927562)},
		{StyleTemplateType.MediumList2Accent1, StringTable.Z(-1806927582)},
		{StyleTemplateType.MediumList2Accent2, StringTable.Z(-1806927611)},
		{StyleTemplateType.MediumList2Accent3, StringTable.Z(-1806927512)},
		{StyleTemplateType.MediumList2Accent4, StringTable.Z(-1806927541)},
		{StyleTemplateType.MediumList2Accent5, StringTable.Z(-1806927698)},
		{StyleTemplateType.MediumList2Accent6, StringTable.Z(-1806927727)},
		{StyleTemplateType.MediumGrid1, StringTable.Z(-1806927628)},
		{StyleTemplateType.MediumGrid1Accent1, StringTable.Z(-1806927648)},
		{StyleTemplateType.MediumGrid1Accent2, StringTable.Z(-1806927677)},
		{StyleTemplateType.MediumGrid1Accent3, StringTable.Z(-1806927834)},
		{StyleTemplateType.MediumGrid1Accent4, StringTable.Z(-1806927863)},
		{StyleTemplateType.MediumGrid1Accent5, StringTable.Z(-1806927764)},
		{StyleTemplateType.MediumGrid1Accent6, StringTable.Z(-1806927793)},
		{StyleTemplateType.MediumGrid2, StringTable.Z(-1806926926)},
		{StyleTemplateType.MediumGrid2Accent1, StringTable.Z(-1806926946)},
		{StyleTemplateType.MediumGrid2Accent2, StringTable.Z(-1806926975)},
		{StyleTemplateType.MediumGrid2Accent3, StringTable.Z(-1806926876)},
		{StyleTemplateType.MediumGrid2Accent4, StringTable.Z(-1806926905)},
		{StyleTemplateType.MediumGrid2Accent5, StringTable.Z(-1806927062)},
		{StyleTemplateType.MediumGrid2Accent6, StringTable.Z(-1806927091)},
		{StyleTemplateType.MediumGrid3, StringTable.Z(-1806926992)},
		{StyleTemplateType.MediumGrid3Accent1, StringTable.Z(-1806927012)},
		{StyleTemplateType.MediumGrid3Accent2, StringTable.Z(-1806927169)},
		{StyleTemplateType.MediumGrid3Accent3, StringTable.Z(-1806927198)},
		{StyleTemplateType.MediumGrid3Accent4, StringTable.Z(-1806927227)},
		{StyleTemplateType.MediumGrid3Accent5, StringTable.Z(-1806927128)},
		{StyleTemplateType.MediumGrid3Accent6, StringTable.Z(-1806927157)},
		{StyleTemplateType.DarkList, StringTable.Z(-1806927314)},
		{StyleTemplateType.DarkListAccent1, StringTable.Z(-1806927330)},
		{StyleTemplateType.DarkListAccent2, StringTable.Z(-1806927355)},
		{StyleTemplateType.DarkListAccent3, StringTable.Z(-1806927252)},
		{StyleTemplateType.DarkListAccent4, StringTable.Z(-1806927277)},
		{StyleTemplateType.DarkListAccent5, StringTable.Z(-1806926406)},
		{StyleTemplateType.DarkListAccent6, StringTable.Z(-1806926431)},
		{StyleTemplateType.ColorfulShading, StringTable.Z(-1806926456)},
		{StyleTemplateType.ColorfulShadingAccent1, StringTable.Z(-1806926351)},
		{StyleTemplateType.ColorfulShadingAccent2, StringTable.Z(-1806926383)},
		{StyleTemplateType.ColorfulShadingAccent3, StringTable.Z(-1806926543)},
		{StyleTemplateType.ColorfulShadingAccent4, StringTable.Z(-1806926575)},
		{StyleTemplateType.ColorfulShadingAccent5, StringTable.Z(-1806926479)},
		{StyleTemplateType.ColorfulShadingAccent6, StringTable.Z(-1806926511)},
		{StyleTemplateType.ColorfulList, StringTable.Z(-1806926671)},
		{StyleTemplateType.ColorfulListAccent1, StringTable.Z(-1806926691)},
		{StyleTemplateType.ColorfulListAccent2, StringTable.Z(-1806926720)},
		{StyleTemplateType.ColorfulListAccent3, StringTable.Z(-1806926621)},
		{StyleTemplateType.ColorfulListAccent4, StringTable.Z(-1806926650)},
		{StyleTemplateType.ColorfulListAccent5, StringTable.Z(-1806926807)},
		{StyleTemplateType.ColorfulListAccent6, StringTable.Z(-1806926836)},
		{StyleTemplateType.ColorfulGrid, StringTable.Z(-1806926737)},
		{StyleTemplateType.ColorfulGridAccent1, StringTable.Z(-1806926757)},
		{StyleTemplateType.ColorfulGridAccent2, StringTable.Z(-1806925890)},
		{StyleTemplateType.ColorfulGridAccent3, StringTable.Z(-1806925919)},
		{StyleTemplateType.ColorfulGridAccent4, StringTable.Z(-1806925948)},
		{StyleTemplateType.ColorfulGridAccent5, StringTable.Z(-1806925849)},
		{StyleTemplateType.ColorfulGridAccent6, StringTable.Z(-1806925878)},
	};

	/// <summary>
	/// Builds the root character style. It sets no BaseStyle and never reads its document argument,
	/// so it makes no call back into document.Styles. The other builders below ask for this style
	/// as their base, which makes this the point where that chain of lookups stops.
	/// </summary>
	private static Style CreateDefaultParagraphFont(DocumentCore document)
	{
		// Only the name is passed in; all character formatting stays at whatever the
		// CharacterStyle constructor sets.
		return new CharacterStyle(StringTable.Z(-1806926035));
	}

	/// <summary>
	/// Builds an italic character style with a fixed FontColor, linked through BaseStyle to the
	/// style the document returns for DefaultParagraphFont.
	/// </summary>
	private static Style CreateSubtleEmphasis(DocumentCore document)
	{
		// The object initializer runs after the constructor and assigns BaseStyle first.
		// CharacterFormat = { ... } is a nested initializer: it sets Italic and FontColor on the
		// CharacterFormat object the new style already holds rather than assigning a new format
		// object. CharacterFormat must therefore be non-null after construction, or this line
		// throws NullReferenceException.
		return new CharacterStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont),
			CharacterFormat = { Italic = true, FontColor = new Color(-8355712) }
		};
	}

	/// <summary>
	/// Differs from CreateSubtleEmphasis only by leaving FontColor unset, so Italic is the one
	/// property changed here.
	/// </summary>
	private static Style CreateEmphasis(DocumentCore document)
	{
		// GetOrAdd's result is cast to CharacterStyle. The factories entry for
		// DefaultParagraphFont points to CreateDefaultParagraphFont, which returns a
		// CharacterStyle, so a style built from that entry passes the cast. If the collection
		// returned any other Style type for that template, the explicit cast would throw
		// InvalidCastException before the new style is returned.
		return new CharacterStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont),
			CharacterFormat = { Italic = true }
		};
	}

	/// <summary>
	/// Combines the flags of CreateStrong and CreateEmphasis, setting both Bold and Italic, and
	/// adds its own FontColor value.
	/// </summary>
	private static Style CreateIntenseEmphasis(DocumentCore document)
	{
		// Only the three properties named in the nested initializer are changed; every other
		// CharacterFormat property keeps the value the constructor gave it.
		return new CharacterStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont),
			CharacterFormat = { Bold = true, Italic = true, FontColor = new Color(-11566659) }
		};
	}

	/// <summary>
	/// Bold-only counterpart of CreateEmphasis. The base is requested from the Styles of the
	/// document passed in, not from a shared instance, so each DocumentCore is asked for its own
	/// DefaultParagraphFont.
	/// </summary>
	private static Style CreateStrong(DocumentCore document)
	{
		// Returns a new CharacterStyle on every call. Nothing here caches the result, so repeated
		// calls for the same document produce distinct objects.
		return new CharacterStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont),
			CharacterFormat = { Bold = true }
		};
	}

	/// <summary>
	/// Combines SmallCaps, a single underline and a fixed FontColor on top of the default paragraph
	/// font. In factories only SubtleReference maps to this builder, while IntenseReference uses a
	/// separate one.
	/// </summary>
	private static Style CreateSubtleReference(DocumentCore document)
	{
		// UnderlineType.Single is the underline chosen here. Bold and Italic are not touched, so
		// they keep the values the constructor gives CharacterFormat.
		return new CharacterStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont),
			CharacterFormat = { SmallCaps = true, FontColor = new Color(-4173747), UnderlineStyle = UnderlineType.Single }
		};
	}
}
