/// <summary>
/// Exposes 165 read-only strings, each produced once by passing a fixed integer key to
/// LookupKeyProvider.Z. Callers read the fields directly, and nothing in this class changes them
/// afterwards.
/// </summary>
internal static class ResourceStrings
{
	/// <summary>
	/// All of these initializers run in declaration order, Text001 first and Text165 last, at some
	/// point before the first access to any field of the class. If one of the Z calls throws, the
	/// first access fails with a TypeInitializationException, and the class stays unusable for the
	/// rest of the process.
	/// </summary>
	public static readonly string Text001 = LookupKeyProvider.Z(-1622905333);

	public static readonly string Text002 = LookupKeyProvider.Z(-1622905344);

	public static readonly string Text003 = LookupKeyProvider.Z(-1622905321);

	public static readonly string Text004 = LookupKeyProvider.Z(-1622922910);

	public static readonly string Text005 = LookupKeyProvider.Z(-1622906398);

	public static readonly string Text006 = LookupKeyProvider.Z(-1622906370);

	public static readonly string Text007 = LookupKeyProvider.Z(-1622906422);

	public static readonly string Text008 = LookupKeyProvider.Z(-1622906426);

	public static readonly string Text009 = LookupKeyProvider.Z(-1622906415);

	public static readonly string Text010 = LookupKeyProvider.Z(-1622906452);

	public static readonly string Text011 = LookupKeyProvider.Z(-1622906439);

	public static readonly string Text012 = LookupKeyProvider.Z(-1622925768);

	public static readonly string Text013 = LookupKeyProvider.Z(-1622917424);

	public static readonly string Text014 = LookupKeyProvider.Z(-1622906486);

	public static readonly string Text015 = LookupKeyProvider.Z(-1622906469);

	public static readonly string Text016 = LookupKeyProvider.Z(-1622906473);

	public static readonly string Text017 = LookupKeyProvider.Z(-1622906525);

	public static readonly string Text018 = LookupKeyProvider.Z(-1622906504);

	public static readonly string Text019 = LookupKeyProvider.Z(-1622906506);

	public static readonly string Text020 = LookupKeyProvider.Z(-1622906548);

	public static readonly string Text021 = LookupKeyProvider.Z(-1622906532);

	public static readonly string Text022 = LookupKeyProvider.Z(-1622906579);

	public static readonly string Text023 = LookupKeyProvider.Z(-1622925386);

	public static readonly string Text024 = LookupKeyProvider.Z(-1622906567);

	public static readonly string Text025 = LookupKeyProvider.Z(-1622906613);

	public static readonly string Text026 = LookupKeyProvider.Z(-1622906623);

	public static readonly string Text027 = LookupKeyProvider.Z(-1622906596);

	public static readonly string Text028 = LookupKeyProvider.Z(-1622906648);

	public static readonly string Text029 = LookupKeyProvider.Z(-1622906625);

	public static readonly string Text030 = LookupKeyProvider.Z(-1622906674);

	public static readonly string Text031 = LookupKeyProvider.Z(-1622906659);

	public static readonly string Text032 = LookupKeyProvider.Z(-1622906717);

	public static readonly string Text033 = LookupKeyProvider.Z(-1622906698);

	public static readonly string Text034 = LookupKeyProvider.Z(-1622925609);

	public static readonly string Text035 = LookupKeyProvider.Z(-1622906752);

	public static readonly string Text036 = LookupKeyProvider.Z(-1622906724);

	public static readonly string Text037 = LookupKeyProvider.Z(-1622926034);

	public static readonly string Text038 = LookupKeyProvider.Z(-1622906771);

	public static readonly string Text039 = LookupKeyProvider.Z(-1622906760);

	public static readonly string Text040 = LookupKeyProvider.Z(-1622906806);

	public static readonly string Text041 = LookupKeyProvider.Z(-1622906811);

	public static readonly string Text042 = LookupKeyProvider.Z(-1622906795);

	public static readonly string Text043 = LookupKeyProvider.Z(-1622906842);

	public static readonly string Text044 = LookupKeyProvider.Z(-1622918455);

	public static readonly string Text045 = LookupKeyProvider.Z(-1622918459);

	public static readonly string Text046 = LookupKeyProvider.Z(-1622906828);

	public static readonly string Text047 = LookupKeyProvider.Z(-1622906854);

	public static readonly string Text048 = LookupKeyProvider.Z(-1622905873);

	public static readonly string Text049 = LookupKeyProvider.Z(-1622905884);

	public static readonly string Text050 = LookupKeyProvider.Z(-1622905871);

	public static readonly string Text051 = LookupKeyProvider.Z(-1622905907);

	public static readonly string Text052 = LookupKeyProvider.Z(-1622905890);

	public static readonly string Text053 = LookupKeyProvider.Z(-1622905939);

	public static readonly string Text054 = LookupKeyProvider.Z(-1622905921);

	public static readonly string Text055 = LookupKeyProvider.Z(-1622905976);

	public static readonly string Text056 = LookupKeyProvider.Z(-1622905960);

	public static readonly string Text057 = LookupKeyProvider.Z(-1622906001);

	public static readonly string Text058 = LookupKeyProvider.Z(-1622905992);

	public static readonly string Text059 = LookupKeyProvider.Z(-1622932362);

	public static readonly string Text060 = LookupKeyProvider.Z(-1622906046);

	public static readonly string Text061 = LookupKeyProvider.Z(-1622919733);

	public static readonly string Text062 = LookupKeyProvider.Z(-1622906032);

	public static readonly string Text063 = LookupKeyProvider.Z(-1622906065);

	public static readonly string Text064 = LookupKeyProvider.Z(-1622906053);

	public static readonly string Text065 = LookupKeyProvider.Z(-1622906058);

	public static readonly string Text066 = LookupKeyProvider.Z(-1622917983);

	public static readonly string Text067 = LookupKeyProvider.Z(-1622906105);

	public static readonly string Text068 = LookupKeyProvider.Z(-1622906084);

	public static readonly string Text069 = LookupKeyProvider.Z(-1622906136);

	public static readonly string Text070 = LookupKeyProvider.Z(-1622906117);

	public static readonly string Text071 = LookupKeyProvider.Z(-1622906167);

	public static readonly string Text072 = LookupKeyProvider.Z(-1622906149);

	public static readonly string Text073 = LookupKeyProvider.Z(-1622906195);

	public static readonly string Text074 = LookupKeyProvider.Z(-1622906229);

	public static readonly string Text075 = LookupKeyProvider.Z(-1622906240);

	public static readonly string Text076 = LookupKeyProvider.Z(-1622906220);

	public static readonly string Text077 = LookupKeyProvider.Z(-1622906268);

	public static readonly string Text078 = LookupKeyProvider.Z(-1622906289);

	public static readonly string Text079 = LookupKeyProvider.Z(-1622906279);

	public static readonly string Text080 = LookupKeyProvider.Z(-1622906322);

	public static readonly string Text081 = LookupKeyProvider.Z(-1622906311);

	public static readonly string Text082 = LookupKeyProvider.Z(-1622906360);

	public static readonly string Text083 = LookupKeyProvider.Z(-1622906362);

	public static readonly string Text084 = LookupKeyProvider.Z(-1622906345);

	public static readonly string Text085 = LookupKeyProvider.Z(-1622922364);

	public static readonly string Text086 = LookupKeyProvider.Z(-1622903326);

	public static readonly string Text087 = LookupKeyProvider.Z(-1622903300);

	public static readonly string Text088 = LookupKeyProvider.Z(-1622903346);

	public static readonly string Text089 = LookupKeyProvider.Z(-1622903343);

	public static readonly string Text090 = LookupKeyProvider.Z(-1622921401);

	public static readonly string Text091 = LookupKeyProvider.Z(-1622903389);

	public static readonly string Text092 = LookupKeyProvider.Z(-1622926211);

	public static readonly string Text093 = LookupKeyProvider.Z(-1622903368);

	public static readonly string Text094 = LookupKeyProvider.Z(-1622903414);

	public static readonly string Text095 = LookupKeyProvider.Z(-1622933146);

	public static readonly string Text096 = LookupKeyProvider.Z(-1622903417);

	public static readonly string Text097 = LookupKeyProvider.Z(-1622903403);

	public static readonly string Text098 = LookupKeyProvider.Z(-1622903455);

	public static readonly string Text099 = LookupKeyProvider.Z(-1622903437);

	public static readonly string Text100 = LookupKeyProvider.Z(-1622903487);

	public static readonly string Text101 = LookupKeyProvider.Z(-1622903459);

	public static readonly string Text102 = LookupKeyProvider.Z(-1622925531);

	public static readonly string Text103 = LookupKeyProvider.Z(-1622903510);

	public static readonly string Text104 = LookupKeyProvider.Z(-1622903493);

	public static readonly string Text105 = LookupKeyProvider.Z(-1622903503);

	public static readonly string Text106 = LookupKeyProvider.Z(-1622918771);

	public static readonly string Text107 = LookupKeyProvider.Z(-1622903537);

	public static readonly string Text108 = LookupKeyProvider.Z(-1622903521);

	public static readonly string Text109 = LookupKeyProvider.Z(-1622903575);

	public static readonly string Text110 = LookupKeyProvider.Z(-1622921390);

	public static readonly string Text111 = LookupKeyProvider.Z(-1622903578);

	public static readonly string Text112 = LookupKeyProvider.Z(-1622903562);

	public static readonly string Text113 = LookupKeyProvider.Z(-1622903610);

	public static readonly string Text114 = LookupKeyProvider.Z(-1622903596);

	public static readonly string Text115 = LookupKeyProvider.Z(-1622903643);

	public static readonly string Text116 = LookupKeyProvider.Z(-1622903632);

	public static readonly string Text117 = LookupKeyProvider.Z(-1622903678);

	public static readonly string Text118 = LookupKeyProvider.Z(-1622903649);

	public static readonly string Text119 = LookupKeyProvider.Z(-1622925439);

	public static readonly string Text120 = LookupKeyProvider.Z(-1622903660);

	public static readonly string Text121 = LookupKeyProvider.Z(-1622919654);

	public static readonly string Text122 = LookupKeyProvider.Z(-1622903711);

	public static readonly string Text123 = LookupKeyProvider.Z(-1622903694);

	public static readonly string Text124 = LookupKeyProvider.Z(-1622903732);

	public static readonly string Text125 = LookupKeyProvider.Z(-1622903719);

	public static readonly string Text126 = LookupKeyProvider.Z(-1622903766);

	public static readonly string Text127 = LookupKeyProvider.Z(-1622903770);

	public static readonly string Text128 = LookupKeyProvider.Z(-1622903755);

	public static readonly string Text129 = LookupKeyProvider.Z(-1622918137);

	public static readonly string Text130 = LookupKeyProvider.Z(-1622903808);

	public static readonly string Text131 = LookupKeyProvider.Z(-1622903779);

	public static readonly string Text132 = LookupKeyProvider.Z(-1622919904);

	public static readonly string Text133 = LookupKeyProvider.Z(-1622902801);

	public static readonly string Text134 = LookupKeyProvider.Z(-1622902786);

	public static readonly string Text135 = LookupKeyProvider.Z(-1622902837);

	public static readonly string Text136 = LookupKeyProvider.Z(-1622902841);

	public static readonly string Text137 = LookupKeyProvider.Z(-1622902829);

	public static readonly string Text138 = LookupKeyProvider.Z(-1622902868);

	public static readonly string Text139 = LookupKeyProvider.Z(-1622902856);

	public static readonly string Text140 = LookupKeyProvider.Z(-1622933026);

	public static readonly string Text141 = LookupKeyProvider.Z(-1622925376);

	public static readonly string Text142 = LookupKeyProvider.Z(-1622920821);

	public static readonly string Text143 = LookupKeyProvider.Z(-1622902860);

	public static readonly string Text144 = LookupKeyProvider.Z(-1622917751);

	public static readonly string Text145 = LookupKeyProvider.Z(-1622902912);

	public static readonly string Text146 = LookupKeyProvider.Z(-1622902883);

	public static readonly string Text147 = LookupKeyProvider.Z(-1622902929);

	public static readonly string Text148 = LookupKeyProvider.Z(-1622922351);

	public static readonly string Text149 = LookupKeyProvider.Z(-1622905690);

	public static readonly string Text150 = LookupKeyProvider.Z(-1622902919);

	public static readonly string Text151 = LookupKeyProvider.Z(-1622902966);

	public static readonly string Text152 = LookupKeyProvider.Z(-1622902949);

	public static readonly string Text153 = LookupKeyProvider.Z(-1622902959);

	public static readonly string Text154 = LookupKeyProvider.Z(-1622902994);

	public static readonly string Text155 = LookupKeyProvider.Z(-1622902984);

	public static readonly string Text156 = LookupKeyProvider.Z(-1622902987);

	public static readonly string Text157 = LookupKeyProvider.Z(-1622903038);

	public static readonly string Text158 = LookupKeyProvider.Z(-1622930866);

	public static readonly string Text159 = LookupKeyProvider.Z(-1622903022);

	public static readonly string Text160 = LookupKeyProvider.Z(-1622922416);

	public static readonly string Text161 = LookupKeyProvider.Z(-1622903069);

	public static readonly string Text162 = LookupKeyProvider.Z(-1622927947);

	public static readonly string Text163 = LookupKeyProvider.Z(-1622903043);

	public static readonly string Text164 = LookupKeyProvider.Z(-1622903096);

	public static readonly string Text165 = LookupKeyProvider.Z(-1622903078);
}
