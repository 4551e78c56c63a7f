/// <summary>
/// Holds 51 read-only strings, each taken from EmbeddedStrings by its numeric key when the class's
/// static fields initialize. Every later read of a field returns that same string without another
/// lookup.
/// </summary>
internal static class CharSets
{
	public static readonly string Text01 = EmbeddedStrings.GetString(-1352009886);
	public static readonly string Text02 = EmbeddedStrings.GetString(-1352018475);
	public static readonly string Text03 = EmbeddedStrings.GetString(-1352018494);
	public static readonly string Text04 = EmbeddedStrings.GetString(-1352018441);
	public static readonly string Text05 = EmbeddedStrings.GetString(-1352018456);
	public static readonly string Text06 = EmbeddedStrings.GetString(-1352018913);
	public static readonly string Text07 = EmbeddedStrings.GetString(-1352018923);
	public static readonly string Text08 = EmbeddedStrings.GetString(-1352018933);
	public static readonly string Text09 = EmbeddedStrings.GetString(-1352018882);
	public static readonly string Text10 = EmbeddedStrings.GetString(-1352018891);
	public static readonly string Text11 = EmbeddedStrings.GetString(-1352018904);
	public static readonly string Text12 = EmbeddedStrings.GetString(-1352008775);
	public static readonly string Text13 = EmbeddedStrings.GetString(-1352018858);
	public static readonly string Text14 = EmbeddedStrings.GetString(-1352018869);
	public static readonly string Text15 = EmbeddedStrings.GetString(-1352018879);
	public static readonly string Text16 = EmbeddedStrings.GetString(-1352018837);
	public static readonly string Text17 = EmbeddedStrings.GetString(-1352018795);
	public static readonly string Text18 = EmbeddedStrings.GetString(-1352018763);
	public static readonly string Text19 = EmbeddedStrings.GetString(-1352018731);
	public static readonly string Text20 = EmbeddedStrings.GetString(-1352018743);
	public static readonly string Text21 = EmbeddedStrings.GetString(-1352018693);
	public static readonly string Text22 = EmbeddedStrings.GetString(-1352018710);
	public static readonly string Text23 = EmbeddedStrings.GetString(-1352018719);
	public static readonly string Text24 = EmbeddedStrings.GetString(-1352018158);
	public static readonly string Text25 = EmbeddedStrings.GetString(-1352018174);
	public static readonly string Text26 = EmbeddedStrings.GetString(-1352018125);
	public static readonly string Text27 = EmbeddedStrings.GetString(-1352018144);
	public static readonly string Text28 = EmbeddedStrings.GetString(-1352018095);
	public static readonly string Text29 = EmbeddedStrings.GetString(-1352018049);
	public static readonly string Text30 = EmbeddedStrings.GetString(-1352018064);
	public static readonly string Text31 = EmbeddedStrings.GetString(-1352018077);
	public static readonly string Text32 = EmbeddedStrings.GetString(-1352018028);
	public static readonly string Text33 = EmbeddedStrings.GetString(-1352018041);
	public static readonly string Text34 = EmbeddedStrings.GetString(-1352017991);
	public static readonly string Text35 = EmbeddedStrings.GetString(-1352018005);
	public static readonly string Text36 = EmbeddedStrings.GetString(-1352017955);
	public static readonly string Text37 = EmbeddedStrings.GetString(-1352017968);
	public static readonly string Text38 = EmbeddedStrings.GetString(-1352017980);
	public static readonly string Text39 = EmbeddedStrings.GetString(-1352017928);
	public static readonly string Text40 = EmbeddedStrings.GetString(-1352017940);
	public static readonly string Text41 = EmbeddedStrings.GetString(-1352018402);
	public static readonly string Text42 = EmbeddedStrings.GetString(-1352018413);
	public static readonly string Text43 = EmbeddedStrings.GetString(-1352018428);
	public static readonly string Text44 = EmbeddedStrings.GetString(-1352018375);
	public static readonly string Text45 = EmbeddedStrings.GetString(-1352018387);
	public static readonly string Text46 = EmbeddedStrings.GetString(-1352018344);
	public static readonly string Text47 = EmbeddedStrings.GetString(-1352018362);
	public static readonly string Text48 = EmbeddedStrings.GetString(-1352018307);
	public static readonly string Text49 = EmbeddedStrings.GetString(-1352018317);
	public static readonly string Text50 = EmbeddedStrings.GetString(-1352009242);
	public static readonly string Text51 = EmbeddedStrings.GetString(-1352012764);
}
