/*
 * Builds two lookup tables keyed by ChartItemKind the first time the class is used. One maps each
 * kind to a builder that creates a styled Binding for a DocumentModel. The other maps the same
 * kinds to strings read from EmbeddedStrings. The builders shown fall into three families, whose
 * results are DataLink, ChartElement and CompositeElement. In each family one base builder (kinds
 * 0, 9 and 25) creates a bare object, and most of the other builders fetch that base kind's object
 * from the document's page setup, attach it to a new object and then override a few settings. A
 * derived builder only works when the page setup gives back an object of the right type for its
 * base kind, because the cast throws InvalidCastException otherwise.
 */
using System.Collections.Generic;

internal static partial class ChartTemplates
{
	/// <summary>
	/// Kind-to-builder table, filled once by the static constructor and only readable inside this
	/// class. As the registered method signatures show, each ItemFactory is called with a
	/// DocumentModel and returns a Binding.
	/// </summary>
	private static Dictionary<ChartItemKind, ItemFactory> ItemFactories;

	/// <summary>
	/// Kind-to-label table over the same keys, 0 to 124, as ItemFactories. Because it is a public
	/// field, code elsewhere can replace or change it after the static constructor has set it.
	/// </summary>
	public static Dictionary<ChartItemKind, string> ItemLabels;

	/// <summary>
	/// Runs once, before the class is first used. Keys go into each table in ascending order from 0
	/// to 124 with no gaps, so each table holds 125 entries. Dictionary.Add throws
	/// ArgumentException on a repeated key, and here that would surface as a
	/// TypeInitializationException on first access. A new kind therefore needs an unused value in
	/// both tables.
	/// </summary>
	static ChartTemplates()
	{
		// The registration order decides which builder serves which kind, not the order in which
		// the methods are declared. Kind 1 is CreateFilledShape, kind 2 is CreateBorderlessShape
		// and kind 3 is CreateOutlinedShape, even though CreateOutlinedShape is declared before
		// the other two.
		ItemFactories = new Dictionary<ChartItemKind, ItemFactory>();
		// Kinds 0 to 8 form the DataLink family. Kind 0 is the base object that kinds 1 to 8 fetch
		// from the page setup.
		ItemFactories.Add((ChartItemKind)0, new ItemFactory(CreatePlainShape));
		ItemFactories.Add((ChartItemKind)1, new ItemFactory(CreateFilledShape));
		ItemFactories.Add((ChartItemKind)2, new ItemFactory(CreateBorderlessShape));
		ItemFactories.Add((ChartItemKind)3, new ItemFactory(CreateOutlinedShape));
		ItemFactories.Add((ChartItemKind)4, new ItemFactory(CreateShadedShape));
		ItemFactories.Add((ChartItemKind)5, new ItemFactory(CreateTiltedShape));
		ItemFactories.Add((ChartItemKind)6, new ItemFactory(CreateShadowedTiltedShape));
		ItemFactories.Add((ChartItemKind)7, new ItemFactory(CreateShadowedShape));
		ItemFactories.Add((ChartItemKind)8, new ItemFactory(CreateDashedShape));
		// Kinds 9 to 24 are ChartElement builders. Kind 9 is the base that kinds 10 to 20, 22 and
		// 23 fetch and attach.
		ItemFactories.Add((ChartItemKind)9, new ItemFactory(CreatePlainChart));
		ItemFactories.Add((ChartItemKind)10, new ItemFactory(CreateHeaderChart));
		ItemFactories.Add((ChartItemKind)11, new ItemFactory(CreateSubHeaderChart));
		ItemFactories.Add((ChartItemKind)12, new ItemFactory(CreateCaptionChart));
		ItemFactories.Add((ChartItemKind)13, new ItemFactory(CreateFooterChart));
		ItemFactories.Add((ChartItemKind)14, new ItemFactory(CreateAccentChart));
		ItemFactories.Add((ChartItemKind)15, new ItemFactory(CreateHighlightChart));
		ItemFactories.Add((ChartItemKind)16, new ItemFactory(CreateWarningChart));
		ItemFactories.Add((ChartItemKind)17, new ItemFactory(CreateAlertChart));
		ItemFactories.Add((ChartItemKind)18, new ItemFactory(CreateCriticalChart));
		ItemFactories.Add((ChartItemKind)19, new ItemFactory(CreateLabeledChart));
		ItemFactories.Add((ChartItemKind)20, new ItemFactory(CreateCompactChart));
		ItemFactories.Add((ChartItemKind)21, new ItemFactory(CreateLegendChart));
		ItemFactories.Add((ChartItemKind)22, new ItemFactory(CreateMinimalChart));
		ItemFactories.Add((ChartItemKind)23, new ItemFactory(CreateDetailedChart));
		ItemFactories.Add((ChartItemKind)24, new ItemFactory(CreateNoteChart));
		// Kinds 25 to 28 are CompositeElement builders. Kinds 26 to 28 take the kind-25 object as
		// their owner.
		ItemFactories.Add((ChartItemKind)25, new ItemFactory(CreatePlotPanel));
		ItemFactories.Add((ChartItemKind)26, new ItemFactory(CreateSeriesPlotPanel));
		ItemFactories.Add((ChartItemKind)27, new ItemFactory(CreateMultiSeriesPanel));
		ItemFactories.Add((ChartItemKind)28, new ItemFactory(CreateAltMultiSeriesPanel));
		ItemFactories.Add((ChartItemKind)29, new ItemFactory(J));
		ItemFactories.Add((ChartItemKind)30, new ItemFactory(g));
		ItemFactories.Add((ChartItemKind)31, new ItemFactory(n));
		ItemFactories.Add((ChartItemKind)32, new ItemFactory(Q));
		ItemFactories.Add((ChartItemKind)33, new ItemFactory(r));
		ItemFactories.Add((ChartItemKind)34, new ItemFactory(h));
		ItemFactories.Add((ChartItemKind)35, new ItemFactory(j));
		ItemFactories.Add((ChartItemKind)36, new ItemFactory(i));
		ItemFactories.Add((ChartItemKind)37, new ItemFactory(W));
		ItemFactories.Add((ChartItemKind)38, new ItemFactory(Y));
		ItemFactories.Add((ChartItemKind)39, new ItemFactory(s));
		ItemFactories.Add((ChartItemKind)40, new ItemFactory(w));
		ItemFactories.Add((ChartItemKind)41, new ItemFactory(R));
		ItemFactories.Add((ChartItemKind)42, new ItemFactory(F));
		ItemFactories.Add((ChartItemKind)43, new ItemFactory(V));
		ItemFactories.Add((ChartItemKind)44, new ItemFactory(f));
		ItemFactories.Add((ChartItemKind)45, new ItemFactory(L));
		ItemFactories.Add((ChartItemKind)46, new ItemFactory(S));
		ItemFactories.Add((ChartItemKind)47, new ItemFactory(a));
		ItemFactories.Add((ChartItemKind)48, new ItemFactory(z));
		ItemFactories.Add((ChartItemKind)49, new ItemFactory(B));
		ItemFactories.Add((ChartItemKind)50, new ItemFactory(l));
		ItemFactories.Add((ChartItemKind)51, new ItemFactory(o));
		ItemFactories.Add((ChartItemKind)52, new ItemFactory(ZA));
		ItemFactories.Add((ChartItemKind)53, new ItemFactory(uA));
		ItemFactories.Add((ChartItemKind)54, new ItemFactory(CA));
		ItemFactories.Add((ChartItemKind)55, new ItemFactory(yA));
		ItemFactories.Add((ChartItemKind)56, new ItemFactory(UA));
		ItemFactories.Add((ChartItemKind)57, new ItemFactory(bA));
		ItemFactories.Add((ChartItemKind)58, new ItemFactory(DA));
		ItemFactories.Add((ChartItemKind)59, new ItemFactory(tA));
		ItemFactories.Add((ChartItemKind)60, new ItemFactory(MA));
		ItemFactories.Add((ChartItemKind)61, new ItemFactory(eA));
		ItemFactories.Add((ChartItemKind)62, new ItemFactory(mA));
		ItemFactories.Add((ChartItemKind)63, new ItemFactory(kA));
		ItemFactories.Add((ChartItemKind)64, new ItemFactory(pA));
		ItemFactories.Add((ChartItemKind)65, new ItemFactory(OA));
		ItemFactories.Add((ChartItemKind)66, new ItemFactory(IA));
		ItemFactories.Add((ChartItemKind)67, new ItemFactory(dA));
		ItemFactories.Add((ChartItemKind)68, new ItemFactory(xA));
		ItemFactories.Add((ChartItemKind)69, new ItemFactory(EA));
		ItemFactories.Add((ChartItemKind)70, new ItemFactory(vA));
		ItemFactories.Add((ChartItemKind)71, new ItemFactory(NA));
		ItemFactories.Add((ChartItemKind)72, new ItemFactory(HA));
		ItemFactories.Add((ChartItemKind)73, new ItemFactory(qA));
		ItemFactories.Add((ChartItemKind)74, new ItemFactory(cA));
		ItemFactories.Add((ChartItemKind)75, new ItemFactory(AA));
		ItemFactories.Add((ChartItemKind)76, new ItemFactory(XA));
		ItemFactories.Add((ChartItemKind)77, new ItemFactory(PA));
		ItemFactories.Add((ChartItemKind)78, new ItemFactory(GA));
		ItemFactories.Add((ChartItemKind)79, new ItemFactory(KA));
		ItemFactories.Add((ChartItemKind)80, new ItemFactory(BuildBasicTemplate));
		ItemFactories.Add((ChartItemKind)81, new ItemFactory(BuildBasicTemplateAlt));
		ItemFactories.Add((ChartItemKind)82, new ItemFactory(BuildBasicTemplateAltTwo));
		ItemFactories.Add((ChartItemKind)83, new ItemFactory(BuildDetailedTemplate));
		ItemFactories.Add((ChartItemKind)84, new ItemFactory(BuildDetailedTemplateAlt));
		ItemFactories.Add((ChartItemKind)85, new ItemFactory(BuildDetailedTemplateB));
		ItemFactories.Add((ChartItemKind)86, new ItemFactory(BuildDetailedTemplateC));
		ItemFactories.Add((ChartItemKind)87, new ItemFactory(BuildDetailedTemplateD));
		ItemFactories.Add((ChartItemKind)88, new ItemFactory(BuildDetailedTemplateE));
		ItemFactories.Add((ChartItemKind)89, new ItemFactory(BuildDetailedTemplateF));
		ItemFactories.Add((ChartItemKind)90, new ItemFactory(BuildGridTemplate));
		ItemFactories.Add((ChartItemKind)91, new ItemFactory(BuildGridTemplateAlt));
		ItemFactories.Add((ChartItemKind)92, new ItemFactory(BuildGridTemplateB));
		ItemFactories.Add((ChartItemKind)93, new ItemFactory(BuildStandardTheme1));
		ItemFactories.Add((ChartItemKind)94, new ItemFactory(BuildStandardTheme2));
		ItemFactories.Add((ChartItemKind)95, new ItemFactory(BuildStandardTheme3));
		ItemFactories.Add((ChartItemKind)96, new ItemFactory(BuildStandardTheme4));
		ItemFactories.Add((ChartItemKind)97, new ItemFactory(BuildCompactTheme1));
		ItemFactories.Add((ChartItemKind)98, new ItemFactory(BuildCompactTheme2));
		ItemFactories.Add((ChartItemKind)99, new ItemFactory(BuildCompactTheme3));
		ItemFactories.Add((ChartItemKind)100, new ItemFactory(BuildCompactTheme4));
		ItemFactories.Add((ChartItemKind)101, new ItemFactory(BuildCompactTheme5));
		ItemFactories.Add((ChartItemKind)102, new ItemFactory(BuildCompactTheme6));
		ItemFactories.Add((ChartItemKind)103, new ItemFactory(BuildCompactTheme7));
		ItemFactories.Add((ChartItemKind)104, new ItemFactory(Zh));
		ItemFactories.Add((ChartItemKind)105, new ItemFactory(uh));
		ItemFactories.Add((ChartItemKind)106, new ItemFactory(Ch));
		ItemFactories.Add((ChartItemKind)107, new ItemFactory(yh));
		ItemFactories.Add((ChartItemKind)108, new ItemFactory(Uh));
		ItemFactories.Add((ChartItemKind)109, new ItemFactory(bh));
		ItemFactories.Add((ChartItemKind)110, new ItemFactory(Dh));
		ItemFactories.Add((ChartItemKind)111, new ItemFactory(th));
		ItemFactories.Add((ChartItemKind)112, new ItemFactory(Mh));
		ItemFactories.Add((ChartItemKind)113, new ItemFactory(eh));
		ItemFactories.Add((ChartItemKind)114, new ItemFactory(mh));
		ItemFactories.Add((ChartItemKind)115, new ItemFactory(kh));
		ItemFactories.Add((ChartItemKind)116, new ItemFactory(ph));
		ItemFactories.Add((ChartItemKind)117, new ItemFactory(Oh));
		ItemFactories.Add((ChartItemKind)118, new ItemFactory(BuildGrayStyle));
		ItemFactories.Add((ChartItemKind)119, new ItemFactory(BuildDarkStyle));
		ItemFactories.Add((ChartItemKind)120, new ItemFactory(BuildWarmStyle));
		ItemFactories.Add((ChartItemKind)121, new ItemFactory(BuildCoolStyle));
		ItemFactories.Add((ChartItemKind)122, new ItemFactory(BuildSoftStyle));
		ItemFactories.Add((ChartItemKind)123, new ItemFactory(BuildSlateStyle));
		ItemFactories.Add((ChartItemKind)124, new ItemFactory(BuildPaleStyle));
		// The label table is filled after the factory table and uses the same 125 keys, each
		// mapped to the string EmbeddedStrings returns for its id. Nothing here checks that the
		// two tables stay in step, so a kind added to one table has to be added to the other by
		// hand.
		ItemLabels = new Dictionary<ChartItemKind, string>();
		ItemLabels.Add((ChartItemKind)0, EmbeddedStrings.GetString(-1351964245));
		ItemLabels.Add((ChartItemKind)1, EmbeddedStrings.GetString(-1351964212));
		ItemLabels.Add((ChartItemKind)2, EmbeddedStrings.GetString(-1351964223));
		ItemLabels.Add((ChartItemKind)3, EmbeddedStrings.GetString(-1351964176));
		ItemLabels.Add((ChartItemKind)4, EmbeddedStrings.GetString(-1351964646));
		ItemLabels.Add((ChartItemKind)5, EmbeddedStrings.GetString(-1351964667));
		ItemLabels.Add((ChartItemKind)6, EmbeddedStrings.GetString(-1351964628));
		ItemLabels.Add((ChartItemKind)7, EmbeddedStrings.GetString(-1351964588));
		ItemLabels.Add((ChartItemKind)8, EmbeddedStrings.GetString(-1351964603));
		ItemLabels.Add((ChartItemKind)9, EmbeddedStrings.GetString(-1351964555));
		ItemLabels.Add((ChartItemKind)10, EmbeddedStrings.GetString(-1351951464));
		ItemLabels.Add((ChartItemKind)11, EmbeddedStrings.GetString(-1351951480));
		ItemLabels.Add((ChartItemKind)12, EmbeddedStrings.GetString(-1351951432));
		ItemLabels.Add((ChartItemKind)13, EmbeddedStrings.GetString(-1351951448));
		ItemLabels.Add((ChartItemKind)14, EmbeddedStrings.GetString(-1351951400));
		ItemLabels.Add((ChartItemKind)15, EmbeddedStrings.GetString(-1351951416));
		ItemLabels.Add((ChartItemKind)16, EmbeddedStrings.GetString(-1351951368));
		ItemLabels.Add((ChartItemKind)17, EmbeddedStrings.GetString(-1351951384));
		ItemLabels.Add((ChartItemKind)18, EmbeddedStrings.GetString(-1351951848));
		ItemLabels.Add((ChartItemKind)19, EmbeddedStrings.GetString(-1351964570));
		ItemLabels.Add((ChartItemKind)20, EmbeddedStrings.GetString(-1351964518));
		ItemLabels.Add((ChartItemKind)21, EmbeddedStrings.GetString(-1351964531));
		ItemLabels.Add((ChartItemKind)22, EmbeddedStrings.GetString(-1351964486));
		ItemLabels.Add((ChartItemKind)23, EmbeddedStrings.GetString(-1351964498));
		ItemLabels.Add((ChartItemKind)24, EmbeddedStrings.GetString(-1351964454));
		ItemLabels.Add((ChartItemKind)25, EmbeddedStrings.GetString(-1351964473));
		ItemLabels.Add((ChartItemKind)26, EmbeddedStrings.GetString(-1351964430));
		ItemLabels.Add((ChartItemKind)27, EmbeddedStrings.GetString(-1351964445));
		ItemLabels.Add((ChartItemKind)28, EmbeddedStrings.GetString(-1351963889));
		ItemLabels.Add((ChartItemKind)29, EmbeddedStrings.GetString(-1351963856));
		ItemLabels.Add((ChartItemKind)30, EmbeddedStrings.GetString(-1351963819));
		ItemLabels.Add((ChartItemKind)31, EmbeddedStrings.GetString(-1351963786));
		ItemLabels.Add((ChartItemKind)32, EmbeddedStrings.GetString(-1351963749));
		ItemLabels.Add((ChartItemKind)33, EmbeddedStrings.GetString(-1351963716));
		ItemLabels.Add((ChartItemKind)34, EmbeddedStrings.GetString(-1351963743));
		ItemLabels.Add((ChartItemKind)35, EmbeddedStrings.GetString(-1351963698));
		ItemLabels.Add((ChartItemKind)36, EmbeddedStrings.GetString(-1351963660));
		ItemLabels.Add((ChartItemKind)37, EmbeddedStrings.GetString(-1351964134));
		ItemLabels.Add((ChartItemKind)38, EmbeddedStrings.GetString(-1351964160));
		ItemLabels.Add((ChartItemKind)39, EmbeddedStrings.GetString(-1351964122));
		ItemLabels.Add((ChartItemKind)40, EmbeddedStrings.GetString(-1351964084));
		ItemLabels.Add((ChartItemKind)41, EmbeddedStrings.GetString(-1351964046));
		ItemLabels.Add((ChartItemKind)42, EmbeddedStrings.GetString(-1351964061));
		ItemLabels.Add((ChartItemKind)43, EmbeddedStrings.GetString(-1351964023));
		ItemLabels.Add((ChartItemKind)44, EmbeddedStrings.GetString(-1351963985));
		ItemLabels.Add((ChartItemKind)45, EmbeddedStrings.GetString(-1351963947));
		ItemLabels.Add((ChartItemKind)46, EmbeddedStrings.GetString(-1351963909));
		ItemLabels.Add((ChartItemKind)47, EmbeddedStrings.GetString(-1351963935));
		ItemLabels.Add((ChartItemKind)48, EmbeddedStrings.GetString(-1351969529));
		ItemLabels.Add((ChartItemKind)49, EmbeddedStrings.GetString(-1351969490));
		ItemLabels.Add((ChartItemKind)50, EmbeddedStrings.GetString(-1351969458));
		ItemLabels.Add((ChartItemKind)51, EmbeddedStrings.GetString(-1351969426));
		ItemLabels.Add((ChartItemKind)52, EmbeddedStrings.GetString(-1351969394));
		ItemLabels.Add((ChartItemKind)53, EmbeddedStrings.GetString(-1351969362));
		ItemLabels.Add((ChartItemKind)54, EmbeddedStrings.GetString(-1351969330));
		ItemLabels.Add((ChartItemKind)55, EmbeddedStrings.GetString(-1351969298));
		ItemLabels.Add((ChartItemKind)56, EmbeddedStrings.GetString(-1351969767));
		ItemLabels.Add((ChartItemKind)57, EmbeddedStrings.GetString(-1351969735));
		ItemLabels.Add((ChartItemKind)58, EmbeddedStrings.GetString(-1351969703));
		ItemLabels.Add((ChartItemKind)59, EmbeddedStrings.GetString(-1351969671));
		ItemLabels.Add((ChartItemKind)60, EmbeddedStrings.GetString(-1351969639));
		ItemLabels.Add((ChartItemKind)61, EmbeddedStrings.GetString(-1351969607));
		ItemLabels.Add((ChartItemKind)62, EmbeddedStrings.GetString(-1351969575));
		ItemLabels.Add((ChartItemKind)63, EmbeddedStrings.GetString(-1351969595));
		ItemLabels.Add((ChartItemKind)64, EmbeddedStrings.GetString(-1351969562));
		ItemLabels.Add((ChartItemKind)65, EmbeddedStrings.GetString(-1351969013));
		ItemLabels.Add((ChartItemKind)66, EmbeddedStrings.GetString(-1351968980));
		ItemLabels.Add((ChartItemKind)67, EmbeddedStrings.GetString(-1351968943));
		ItemLabels.Add((ChartItemKind)68, EmbeddedStrings.GetString(-1351968910));
		ItemLabels.Add((ChartItemKind)69, EmbeddedStrings.GetString(-1351968873));
		ItemLabels.Add((ChartItemKind)70, EmbeddedStrings.GetString(-1351968893));
		ItemLabels.Add((ChartItemKind)71, EmbeddedStrings.GetString(-1351968860));
		ItemLabels.Add((ChartItemKind)72, EmbeddedStrings.GetString(-1351968823));
		ItemLabels.Add((ChartItemKind)73, EmbeddedStrings.GetString(-1351968790));
		ItemLabels.Add((ChartItemKind)74, EmbeddedStrings.GetString(-1351969265));
		ItemLabels.Add((ChartItemKind)75, EmbeddedStrings.GetString(-1351969232));
		ItemLabels.Add((ChartItemKind)76, EmbeddedStrings.GetString(-1351969195));
		ItemLabels.Add((ChartItemKind)77, EmbeddedStrings.GetString(-1351969215));
		ItemLabels.Add((ChartItemKind)78, EmbeddedStrings.GetString(-1351969182));
		ItemLabels.Add((ChartItemKind)79, EmbeddedStrings.GetString(-1351969145));
		ItemLabels.Add((ChartItemKind)80, EmbeddedStrings.GetString(-1351969112));
		ItemLabels.Add((ChartItemKind)81, EmbeddedStrings.GetString(-1351969075));
		ItemLabels.Add((ChartItemKind)82, EmbeddedStrings.GetString(-1351969042));
		ItemLabels.Add((ChartItemKind)83, EmbeddedStrings.GetString(-1351970541));
		ItemLabels.Add((ChartItemKind)84, EmbeddedStrings.GetString(-1351970497));
		ItemLabels.Add((ChartItemKind)85, EmbeddedStrings.GetString(-1351970528));
		ItemLabels.Add((ChartItemKind)86, EmbeddedStrings.GetString(-1351970491));
		ItemLabels.Add((ChartItemKind)87, EmbeddedStrings.GetString(-1351970458));
		ItemLabels.Add((ChartItemKind)88, EmbeddedStrings.GetString(-1351970421));
		ItemLabels.Add((ChartItemKind)89, EmbeddedStrings.GetString(-1351970388));
		ItemLabels.Add((ChartItemKind)90, EmbeddedStrings.GetString(-1351970351));
		ItemLabels.Add((ChartItemKind)91, EmbeddedStrings.GetString(-1351970307));
		ItemLabels.Add((ChartItemKind)92, EmbeddedStrings.GetString(-1351970786));
		ItemLabels.Add((ChartItemKind)93, EmbeddedStrings.GetString(-1351970813));
		ItemLabels.Add((ChartItemKind)94, EmbeddedStrings.GetString(-1351970780));
		ItemLabels.Add((ChartItemKind)95, EmbeddedStrings.GetString(-1351970743));
		ItemLabels.Add((ChartItemKind)96, EmbeddedStrings.GetString(-1351970710));
		ItemLabels.Add((ChartItemKind)97, EmbeddedStrings.GetString(-1351970673));
		ItemLabels.Add((ChartItemKind)98, EmbeddedStrings.GetString(-1351970625));
		ItemLabels.Add((ChartItemKind)99, EmbeddedStrings.GetString(-1351970652));
		ItemLabels.Add((ChartItemKind)100, EmbeddedStrings.GetString(-1351970611));
		ItemLabels.Add((ChartItemKind)101, EmbeddedStrings.GetString(-1351970574));
		ItemLabels.Add((ChartItemKind)102, EmbeddedStrings.GetString(-1351970021));
		ItemLabels.Add((ChartItemKind)103, EmbeddedStrings.GetString(-1351970048));
		ItemLabels.Add((ChartItemKind)104, EmbeddedStrings.GetString(-1351970007));
		ItemLabels.Add((ChartItemKind)105, EmbeddedStrings.GetString(-1351969968));
		ItemLabels.Add((ChartItemKind)106, EmbeddedStrings.GetString(-1351969936));
		ItemLabels.Add((ChartItemKind)107, EmbeddedStrings.GetString(-1351969904));
		ItemLabels.Add((ChartItemKind)108, EmbeddedStrings.GetString(-1351969872));
		ItemLabels.Add((ChartItemKind)109, EmbeddedStrings.GetString(-1351969840));
		ItemLabels.Add((ChartItemKind)110, EmbeddedStrings.GetString(-1351969808));
		ItemLabels.Add((ChartItemKind)111, EmbeddedStrings.GetString(-1351970288));
		ItemLabels.Add((ChartItemKind)112, EmbeddedStrings.GetString(-1351970244));
		ItemLabels.Add((ChartItemKind)113, EmbeddedStrings.GetString(-1351970271));
		ItemLabels.Add((ChartItemKind)114, EmbeddedStrings.GetString(-1351970238));
		ItemLabels.Add((ChartItemKind)115, EmbeddedStrings.GetString(-1351970201));
		ItemLabels.Add((ChartItemKind)116, EmbeddedStrings.GetString(-1351970168));
		ItemLabels.Add((ChartItemKind)117, EmbeddedStrings.GetString(-1351970131));
		ItemLabels.Add((ChartItemKind)118, EmbeddedStrings.GetString(-1351970098));
		ItemLabels.Add((ChartItemKind)119, EmbeddedStrings.GetString(-1351970054));
		ItemLabels.Add((ChartItemKind)120, EmbeddedStrings.GetString(-1351967457));
		ItemLabels.Add((ChartItemKind)121, EmbeddedStrings.GetString(-1351967488));
		ItemLabels.Add((ChartItemKind)122, EmbeddedStrings.GetString(-1351967451));
		ItemLabels.Add((ChartItemKind)123, EmbeddedStrings.GetString(-1351967418));
		ItemLabels.Add((ChartItemKind)124, EmbeddedStrings.GetString(-1351967381));
	}

	/// <summary>
	/// Base of the DataLink family (kind 0). It never reads document, so it needs no page setup and
	/// accepts a null document. It returns a DataLink with none of the record settings the derived
	/// shape builders apply.
	/// </summary>
	private static Binding CreatePlainShape(DocumentModel document)
	{
		return new DataLink(EmbeddedStrings.GetString(-1351967348));
	}

	/// <summary>
	/// Kind 3. It makes the same calls as CreateBorderlessShape (a link to kind 0, then record
	/// U(true)) and adds one record color. CreateShadedShape goes one step further, adding record
	/// u(true) and using a different color value.
	/// </summary>
	private static Binding CreateOutlinedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		// The page setup's object for kind 0 is cast to DataLink. A different type throws
		// InvalidCastException before any setting is made, and a null document throws
		// NullReferenceException on this line. Kinds 1 to 8 all depend on this step.
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().U(true);
		style.GetRecord().u(new Color(-8355712));
		return style;
	}

	/// <summary>
	/// Kind 2 is the smallest derived shape: the kind-0 link plus a single record flag set with
	/// U(true).
	/// </summary>
	private static Binding CreateBorderlessShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().U(true);
		return style;
	}

	/// <summary>
	/// Kind 4 combines the record flags of kinds 1 and 2, u(true) and U(true), and adds a color.
	/// That makes it CreateOutlinedShape plus u(true), with a different color value.
	/// </summary>
	private static Binding CreateShadedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().u(true);
		style.GetRecord().U(true);
		style.GetRecord().u(new Color(-11566659));
		return style;
	}

	/// <summary>
	/// Kind 1 is the kind-0 link with only the record flag u(true). Kind 2 sets U(true) instead,
	/// and kind 4 sets both.
	/// </summary>
	private static Binding CreateFilledShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().u(true);
		return style;
	}

	/// <summary>
	/// Kind 5 sets the record flag t(true), a color and Alignment2 value 1 on top of the kind-0
	/// link. Kinds 6 and 8 reuse the same alignment value.
	/// </summary>
	private static Binding CreateTiltedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		// Among the shape builders, t(true) appears only in kinds 5, 6 and 7.
		style.GetRecord().t(true);
		style.GetRecord().u(new Color(-4173747));
		style.GetRecord().Z((Alignment2)1);
		return style;
	}

	/// <summary>
	/// Kind 6 has exactly the kind-5 settings plus u(true) and y(0.25). The order of the record
	/// calls differs from CreateTiltedShape, with u(true) first.
	/// </summary>
	private static Binding CreateShadowedTiltedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().u(true);
		style.GetRecord().t(true);
		style.GetRecord().u(new Color(-4173747));
		// The same double, 0.25, is passed to record y in CreateShadowedShape. The kind-19
		// ChartElement builder also passes 0.25 to obo y.
		style.GetRecord().y(0.25);
		style.GetRecord().Z((Alignment2)1);
		return style;
	}

	/// <summary>
	/// Kind 7 is kind 6 without the color and without the Alignment2 value. That leaves u(true),
	/// t(true) and y(0.25) over the kind-0 link.
	/// </summary>
	private static Binding CreateShadowedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().u(true);
		style.GetRecord().t(true);
		style.GetRecord().y(0.25);
		return style;
	}

	/// <summary>
	/// Kind 8 uses the predefined Color.c rather than a numeric color. It passes 10.0 through C and
	/// Alignment2 value 1, like kinds 5 and 6, and sets no boolean record flags.
	/// </summary>
	private static Binding CreateDashedShape(DocumentModel document)
	{
		DataLink style = new DataLink(EmbeddedStrings.GetString(-1351967348));
		style.SetNextLink((DataLink)document.GetPageSetup().Z((ChartItemKind)0));
		style.GetRecord().u(Color.c);
		style.GetRecord().C(10.0);
		style.GetRecord().Z((Alignment2)1);
		return style;
	}

	/// <summary>
	/// Base of the ChartElement family (kind 9). Like CreatePlainShape, it ignores document and
	/// applies no settings.
	/// </summary>
	private static Binding CreatePlainChart(DocumentModel document)
	{
		return new ChartElement(EmbeddedStrings.GetString(-1351967348));
	}

	/// <summary>
	/// Kind 10 starts from the kind-9 object and then sets both the obo and obp parts. Kinds 10 to
	/// 18 share the obp sequence u(true), Z(true), U(value), y(0.0), Z(MarkerShape). In each of
	/// them the MarkerShape value is the kind minus 9, so kind 10 uses 1, kind 14 uses 5 and kind
	/// 18 uses 9.
	/// </summary>
	private static Binding CreateHeaderChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		// The kind-9 object must come back as a ChartElement, or the cast throws
		// InvalidCastException. With a null document, this line throws NullReferenceException
		// before any setting is made.
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(true);
		element.obo().u(new Color(-13213807));
		// The obo C values in this family are 14.0 here, 13.0 for kind 11, 10.0 for kinds 17 and
		// 18, 26.0 for kind 19 and 12.0 for kind 20.
		element.obo().C(14.0);
		element.obp().u(true);
		element.obp().Z(true);
		// Kind 10 is the only kind in its group that passes 24.0 to obp U. Kinds 11 to 18 all pass
		// 10.0.
		element.obp().U(24.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)1);
		return element;
	}

	/// <summary>
	/// Kind 11 has the same shape as kind 10, with four differences: obp U of 10.0 instead of 24.0,
	/// obo C of 13.0 instead of 14.0, a different color and MarkerShape 2.
	/// </summary>
	private static Binding CreateSubHeaderChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(true);
		element.obo().u(new Color(-11566659));
		element.obo().C(13.0);
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)2);
		return element;
	}

	/// <summary>
	/// Kinds 12 and 13 are identical except for their MarkerShape values, 3 and 4. Unlike kinds 10
	/// and 11, neither sets an obo C value.
	/// </summary>
	private static Binding CreateCaptionChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(true);
		element.obo().u(new Color(-11566659));
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)3);
		return element;
	}

	/// <summary>
	/// Kind 13 matches CreateCaptionChart apart from MarkerShape 4.
	/// </summary>
	private static Binding CreateFooterChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(true);
		element.obo().u(new Color(-11566659));
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)4);
		return element;
	}

	/// <summary>
	/// Kind 14 sets no obo flag, only a color. Kind 15 keeps that color and adds obo U(true).
	/// </summary>
	private static Binding CreateAccentChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(new Color(-14401696));
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)5);
		return element;
	}

	/// <summary>
	/// Kind 15 is kind 14 plus obo U(true), with MarkerShape 6.
	/// </summary>
	private static Binding CreateHighlightChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().U(true);
		element.obo().u(new Color(-14401696));
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)6);
		return element;
	}

	/// <summary>
	/// Kinds 16 to 18 share one color value and vary the obo settings. Kind 16 sets U(true), kind
	/// 17 sets C(10.0) and kind 18 sets both.
	/// </summary>
	private static Binding CreateWarningChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().U(true);
		element.obo().u(new Color(-12566464));
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)7);
		return element;
	}

	/// <summary>
	/// Kind 17 sets the obo color and C(10.0) without the U(true) flag, and uses MarkerShape 8.
	/// </summary>
	private static Binding CreateAlertChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(new Color(-12566464));
		element.obo().C(10.0);
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)8);
		return element;
	}

	/// <summary>
	/// Kind 18 combines the obo settings of kinds 16 and 17, U(true) plus C(10.0), and uses
	/// MarkerShape 9, the last value in the sequence.
	/// </summary>
	private static Binding CreateCriticalChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().U(true);
		element.obo().u(new Color(-12566464));
		element.obo().C(10.0);
		element.obp().u(true);
		element.obp().Z(true);
		element.obp().U(10.0);
		element.obp().y(0.0);
		element.obp().Z((MarkerShape)9);
		return element;
	}

	/// <summary>
	/// Kind 19 leaves the marker sequence of kinds 10 to 18. Instead it gives obp an entry through
	/// mcx().u with BorderFlag 8, EdgeKind 3, a color and the doubles 1.0 and 4.0. It then sets obp
	/// y(15.0), AlignmentMode 2 and u(1.0).
	/// </summary>
	private static Binding CreateLabeledChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(new Color(-15255971));
		// Kind 19 is the only ChartElement builder shown that also calls obo Z, passing 14.0
		// alongside C(26.0).
		element.obo().y(0.25);
		element.obo().Z(14.0);
		element.obo().C(26.0);
		// This is the same five-argument call as in kind 23 below. Kind 23 passes 0.5 instead of
		// 1.0 as the fourth argument, and the other four arguments match.
		element.obp().mcx().u((BorderFlag)8, (EdgeKind)3, new Color(-11566659), 1.0, 4.0);
		element.obp().y(15.0);
		element.obp().Z((AlignmentMode)2);
		element.obp().u(1.0);
		// Among the ChartElement builders, only kind 24 also sets obp y(true).
		element.obp().y(true);
		return element;
	}

	/// <summary>
	/// Kind 20 changes only obo: U(true), a color, y(0.75) and C(12.0). It makes no obp calls at
	/// all.
	/// </summary>
	private static Binding CreateCompactChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().U(true);
		element.obo().u(new Color(-11566659));
		element.obo().y(0.75);
		element.obo().C(12.0);
		return element;
	}

	/// <summary>
	/// Kind 21 is one of two ChartElement builders here that never read document, so it is not
	/// linked to kind 9 and accepts a null document. On obp it sets y(0.0), AlignmentMode 2 and
	/// u(1.0), the same three calls the panel builders below make on their footers and line styles.
	/// </summary>
	private static Binding CreateLegendChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.obp().y(0.0);
		element.obp().Z((AlignmentMode)2);
		element.obp().u(1.0);
		return element;
	}

	/// <summary>
	/// Kind 22 is the kind-9 object with obo U(true) and the predefined Color.fkt. Color.fkt is the
	/// same constant that the kind-26 and kind-27 panels use for their border entries.
	/// </summary>
	private static Binding CreateMinimalChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().U(true);
		element.obo().u(Color.fkt);
		return element;
	}

	/// <summary>
	/// Kind 23 sets both obo flags, u and U, plus a color. It adds an obp entry through mcx with
	/// 0.5 as the fourth argument, then sets four obp doubles: U(20.0), y(14.0), and 46.8 for both
	/// Z and C.
	/// </summary>
	private static Binding CreateDetailedChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.Z((ChartElement)document.GetPageSetup().Z((ChartItemKind)9));
		element.obo().u(true);
		element.obo().U(true);
		element.obo().u(new Color(-11566659));
		element.obp().mcx().u((BorderFlag)8, (EdgeKind)3, new Color(-11566659), 0.5, 4.0);
		element.obp().U(20.0);
		element.obp().y(14.0);
		element.obp().Z(46.8);
		element.obp().C(46.8);
		return element;
	}

	/// <summary>
	/// Kind 24, like kind 21, never reads document, so a null document is accepted. It only sets
	/// obp Z(36.0) and y(true).
	/// </summary>
	private static Binding CreateNoteChart(DocumentModel document)
	{
		ChartElement element = new ChartElement(EmbeddedStrings.GetString(-1351967348));
		element.obp().Z(36.0);
		element.obp().y(true);
		return element;
	}

	/// <summary>
	/// Base of the CompositeElement family (kind 25). It ignores document and sets only the
	/// footnote part: Z(0.0), and a Margins value with 5.4 in the first and third positions and 0.0
	/// in the other two.
	/// </summary>
	private static Binding CreatePlotPanel(DocumentModel document)
	{
		CompositeElement panel = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		panel.GetFootnote().Z(0.0);
		panel.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		return panel;
	}

	/// <summary>
	/// Kind 26 takes the kind-25 panel as owner through SetOwner. The other two families instead
	/// pass their base object to SetNextLink or Z. This builder then sets the footer with y(0.0),
	/// AlignmentMode 2 and u(1.0), and repeats the base's footnote Z(0.0) and margins on this panel
	/// itself.
	/// </summary>
	private static Binding CreateSeriesPlotPanel(DocumentModel document)
	{
		CompositeElement panel = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		// The kind-25 object must be a CompositeElement, or the cast throws InvalidCastException.
		// A null document throws NullReferenceException on this line.
		panel.SetOwner((CompositeElement)document.GetPageSetup().Z((ChartItemKind)25));
		panel.GetFooter().y(0.0);
		panel.GetFooter().Z((AlignmentMode)2);
		panel.GetFooter().u(1.0);
		panel.GetFootnote().Z(0.0);
		// The footnote entry here uses BorderFlag 63 with Color.fkt and 0.5. Kinds 27 and 28 use
		// BorderFlag 10 with 1.0 instead.
		panel.GetFootnote().naw().u((BorderFlag)63, (EdgeKind)3, Color.fkt, 0.5, 0.0);
		panel.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		return panel;
	}

	/// <summary>
	/// Kind 27 sets the same footer and footnote values as kind 26 apart from the BorderFlag entry.
	/// It also passes int 1 to footnote u and Z, and adds six StyleBundle children for SeriesKind
	/// 7, 8, 5, 6, 3 and 1, in that order. Bundles 7 and 8 get identical line and text settings,
	/// bundles 5 and 6 only set their context flag, and bundles 3 and 1 get the BorderFlag 53 entry
	/// plus one shared text color.
	/// </summary>
	private static Binding CreateMultiSeriesPanel(DocumentModel document)
	{
		CompositeElement panel = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		panel.SetOwner((CompositeElement)document.GetPageSetup().Z((ChartItemKind)25));
		panel.GetHeader().u(Color.fkt);
		panel.GetFooter().y(0.0);
		panel.GetFooter().Z((AlignmentMode)2);
		panel.GetFooter().u(1.0);
		panel.GetFootnote().u(1);
		panel.GetFootnote().Z(1);
		panel.GetFootnote().Z(0.0);
		panel.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, Color.fkt, 1.0, 0.0);
		panel.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		// Each bundle is passed to the children collection right after it is constructed and
		// configured afterwards. The same local reference is used for both steps.
		StyleBundle primaryBundle = new StyleBundle((SeriesKind)7);
		panel.GetChildren().Z(primaryBundle);
		primaryBundle.GetContext().u(true);
		// LineStyle gets U(0.0) first, then the same y(0.0), AlignmentMode 2 and u(1.0) calls the
		// footer receives.
		primaryBundle.LineStyle().U(0.0);
		primaryBundle.LineStyle().y(0.0);
		primaryBundle.LineStyle().Z((AlignmentMode)2);
		primaryBundle.LineStyle().u(1.0);
		// Each text style of bundles 7 and 8 gets two ocd entries. The first is BorderFlag 10 with
		// EdgeKind 3, Color.fkt and 1.0, and the second is BorderFlag 53 with EdgeKind -1, Color.q
		// and zeros.
		primaryBundle.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.fkt, 1.0, 0.0);
		primaryBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		StyleBundle secondaryBundle = new StyleBundle((SeriesKind)8);
		panel.GetChildren().Z(secondaryBundle);
		secondaryBundle.GetContext().u(true);
		secondaryBundle.LineStyle().U(0.0);
		secondaryBundle.LineStyle().y(0.0);
		secondaryBundle.LineStyle().Z((AlignmentMode)2);
		secondaryBundle.LineStyle().u(1.0);
		secondaryBundle.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, Color.fkt, 1.0, 0.0);
		secondaryBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// shadedBundle and altShadedBundle are declared here but assigned below, after the
		// SeriesKind 5 and 6 bundles have been added. Only the SeriesKind 3 and 1 bundles use
		// them.
		StyleBundle shadedBundle, altShadedBundle;
		StyleBundle tertiaryBundle = new StyleBundle((SeriesKind)5);
		panel.GetChildren().Z(tertiaryBundle);
		// The SeriesKind 5 and 6 bundles only set their context flag, making the same u(true) call
		// as bundles 7 and 8.
		tertiaryBundle.GetContext().u(true);
		StyleBundle quaternaryBundle = new StyleBundle((SeriesKind)6);
		panel.GetChildren().Z(quaternaryBundle);
		quaternaryBundle.GetContext().u(true);
		// The SeriesKind 3 and 1 bundles skip the context flag and line style. They keep only the
		// BorderFlag 53 entry and a text color set through Z.
		shadedBundle = new StyleBundle((SeriesKind)3);
		panel.GetChildren().Z(shadedBundle);
		shadedBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		shadedBundle.TextStyle().Z(new Color(-4144960));
		altShadedBundle = new StyleBundle((SeriesKind)1);
		panel.GetChildren().Z(altShadedBundle);
		altShadedBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		altShadedBundle.TextStyle().Z(new Color(-4144960));
		return panel;
	}

	/// <summary>
	/// Kind 28 runs the same steps in the same SeriesKind order as CreateMultiSeriesPanel, and only
	/// the colors differ. A numeric header color replaces Color.fkt, and the BorderFlag 10 entries
	/// on the footnote and on bundles 7 and 8 use a numeric color instead of Color.fkt. Bundles 3
	/// and 1 also get a different text color. Every step in one of these builders has a twin at the
	/// same position in the other.
	/// </summary>
	private static Binding CreateAltMultiSeriesPanel(DocumentModel document)
	{
		CompositeElement panel = new CompositeElement(EmbeddedStrings.GetString(-1351967348));
		panel.SetOwner((CompositeElement)document.GetPageSetup().Z((ChartItemKind)25));
		panel.GetHeader().u(new Color(-13213807));
		panel.GetFooter().y(0.0);
		panel.GetFooter().Z((AlignmentMode)2);
		panel.GetFooter().u(1.0);
		panel.GetFootnote().u(1);
		panel.GetFootnote().Z(1);
		panel.GetFootnote().Z(0.0);
		// This color value is shared by the footnote and the BorderFlag 10 entries of bundles 7
		// and 8. Several other builders also use it, among them kinds 4, 11, 19, 20 and 23.
		panel.GetFootnote().naw().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		panel.GetFootnote().Z(new Margins(5.4, 0.0, 5.4, 0.0));
		StyleBundle primaryBundle = new StyleBundle((SeriesKind)7);
		panel.GetChildren().Z(primaryBundle);
		primaryBundle.GetContext().u(true);
		primaryBundle.LineStyle().U(0.0);
		primaryBundle.LineStyle().y(0.0);
		primaryBundle.LineStyle().Z((AlignmentMode)2);
		primaryBundle.LineStyle().u(1.0);
		primaryBundle.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		primaryBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		StyleBundle secondaryBundle = new StyleBundle((SeriesKind)8);
		panel.GetChildren().Z(secondaryBundle);
		secondaryBundle.GetContext().u(true);
		secondaryBundle.LineStyle().U(0.0);
		secondaryBundle.LineStyle().y(0.0);
		secondaryBundle.LineStyle().Z((AlignmentMode)2);
		secondaryBundle.LineStyle().u(1.0);
		secondaryBundle.TextStyle().ocd().u((BorderFlag)10, (EdgeKind)3, new Color(-11566659), 1.0, 0.0);
		secondaryBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		StyleBundle shadedBundle, altShadedBundle;
		StyleBundle tertiaryBundle = new StyleBundle((SeriesKind)5);
		panel.GetChildren().Z(tertiaryBundle);
		tertiaryBundle.GetContext().u(true);
		StyleBundle quaternaryBundle = new StyleBundle((SeriesKind)6);
		panel.GetChildren().Z(quaternaryBundle);
		quaternaryBundle.GetContext().u(true);
		shadedBundle = new StyleBundle((SeriesKind)3);
		panel.GetChildren().Z(shadedBundle);
		shadedBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		// Bundles 3 and 1 share this text color, which replaces the one kind 27 uses for the same
		// two bundles.
		shadedBundle.TextStyle().Z(new Color(-2891794));
		altShadedBundle = new StyleBundle((SeriesKind)1);
		panel.GetChildren().Z(altShadedBundle);
		altShadedBundle.TextStyle().ocd().u((BorderFlag)53, (EdgeKind)(-1), Color.q, 0.0, 0.0);
		altShadedBundle.TextStyle().Z(new Color(-2891794));
		return panel;
	}
}
