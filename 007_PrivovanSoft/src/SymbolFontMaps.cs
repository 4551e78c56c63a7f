/*
 * Builds two character lookup tables once, in the static constructor, and registers each under a
 * lowercased name taken from EmbeddedStrings. CharMaps returns that registry. Its default comparer
 * is case-sensitive, so callers must lowercase the name they look up. Each table maps single chars
 * to single chars, and a char with no entry has no replacement in that table. Reassigning an
 * existing key through the indexer overwrites it silently.
 */
using System.Collections.Generic;

internal static class SymbolFontMaps {
    static SymbolFontMaps() {
        // The registry must exist before AddMap runs, because AddMap adds to it.
        charMaps = new Dictionary<string, Dictionary<char, char>>();
        // AddMap registers the table before it is filled, so every entry added below is visible
        // through CharMaps.
        Dictionary<char, char> symbolMap = AddMap(EmbeddedStrings.GetString(-1351951653));
        // Keys in the 0xF0xx range lie in the Unicode private use area. Where the target is plain
        // ASCII, it is the key minus 0xF000, as 0xF021 maps to 0x21.
        symbolMap[(char) 0xF020] = (char) 0x20;
        symbolMap[(char) 0xF021] = (char) 0x21;
        // Where the target is not the key minus 0xF000, the ASCII twin is added too: 0xF022 and
        // 0x22 both map to 0x2200, so text holding either form converts the same way.
        symbolMap[(char) 0xF022] = (char) 0x2200;
        symbolMap[(char) 0x22] = (char) 0x2200;
        symbolMap[(char) 0xF023] = (char) 0x23;
        symbolMap[(char) 0xF024] = (char) 0x2203;
        symbolMap[(char) 0x24] = (char) 0x2203;

        // In this block only 0xF027, 0xF02A and 0xF02D get ASCII twins and other targets; the rest
        // map to the key minus 0xF000.
        symbolMap[(char) 0xF025] = (char) 0x25;
        symbolMap[(char) 0xF026] = (char) 0x26;
        symbolMap[(char) 0xF027] = (char) 0x220B;
        symbolMap[(char) 0x27] = (char) 0x220B;
        symbolMap[(char) 0xF028] = (char) 0x28;
        symbolMap[(char) 0xF029] = (char) 0x29;
        symbolMap[(char) 0xF02A] = (char) 0x2217;
        symbolMap[(char) 0x2A] = (char) 0x2217;
        symbolMap[(char) 0xF02B] = (char) 0x2B;
        symbolMap[(char) 0xF02C] = (char) 0x2c;
        symbolMap[(char) 0xF02D] = (char) 0x2212;
        symbolMap[(char) 0x2D] = (char) 0x2212;
        symbolMap[(char) 0xF02E] = (char) 0x2e;
        symbolMap[(char) 0xF02F] = (char) 0x2f;

        // 0xF030 to 0xF03F all map to the key minus 0xF000 without ASCII twins, so 0x30 to 0x3F
        // have no entry here.
        symbolMap[(char) 0xF030] = (char) 0x30;
        symbolMap[(char) 0xF031] = (char) 0x31;
        symbolMap[(char) 0xF032] = (char) 0x32;
        symbolMap[(char) 0xF033] = (char) 0x33;
        symbolMap[(char) 0xF034] = (char) 0x34;
        symbolMap[(char) 0xF035] = (char) 0x35;
        symbolMap[(char) 0xF036] = (char) 0x36;
        symbolMap[(char) 0xF037] = (char) 0x37;
        symbolMap[(char) 0xF038] = (char) 0x38;
        symbolMap[(char) 0xF039] = (char) 0x39;
        symbolMap[(char) 0xF03A] = (char) 0x3a;
        symbolMap[(char) 0xF03B] = (char) 0x3b;
        symbolMap[(char) 0xF03C] = (char) 0x3c;
        symbolMap[(char) 0xF03D] = (char) 0x3d;
        symbolMap[(char) 0xF03E] = (char) 0x3e;
        symbolMap[(char) 0xF03F] = (char) 0x3f;

        // From 0xF040 to 0xF055, every key has an ASCII twin with the same target, as 0xF041 and
        // 0x41 both map to 0x391. Keys 0x40 to 0x55 are remapped even when written without the
        // 0xF000 offset.
        symbolMap[(char) 0xF040] = (char) 0x2245;
        symbolMap[(char) 0x40] = (char) 0x2245;
        symbolMap[(char) 0xF041] = (char) 0x391;
        symbolMap[(char) 0x41] = (char) 0x391;
        symbolMap[(char) 0xF042] = (char) 0x392;
        symbolMap[(char) 0x42] = (char) 0x392;
        symbolMap[(char) 0xF043] = (char) 0x3a7;
        symbolMap[(char) 0x43] = (char) 0x3a7;
        symbolMap[(char) 0xF044] = (char) 0x394;
        symbolMap[(char) 0x44] = (char) 0x394;
        symbolMap[(char) 0xF045] = (char) 0x395;
        symbolMap[(char) 0x45] = (char) 0x395;
        symbolMap[(char) 0xF046] = (char) 0x3a6;
        symbolMap[(char) 0x46] = (char) 0x3a6;
        symbolMap[(char) 0xF047] = (char) 0x393;
        symbolMap[(char) 0x47] = (char) 0x393;
        symbolMap[(char) 0xF048] = (char) 0x397;
        symbolMap[(char) 0x48] = (char) 0x397;
        symbolMap[(char) 0xF049] = (char) 0x399;
        symbolMap[(char) 0x49] = (char) 0x399;
        symbolMap[(char) 0xF04A] = (char) 0x3d1;
        symbolMap[(char) 0x4A] = (char) 0x3d1;
        symbolMap[(char) 0xF04B] = (char) 0x39a;
        symbolMap[(char) 0x4B] = (char) 0x39a;
        symbolMap[(char) 0xF04C] = (char) 0x39b;
        symbolMap[(char) 0x4C] = (char) 0x39b;
        symbolMap[(char) 0xF04D] = (char) 0x39c;
        symbolMap[(char) 0x4D] = (char) 0x39c;
        symbolMap[(char) 0xF04E] = (char) 0x39d;
        symbolMap[(char) 0x4E] = (char) 0x39d;
        symbolMap[(char) 0xF04F] = (char) 0x39f;
        symbolMap[(char) 0x4F] = (char) 0x39f;
        symbolMap[(char) 0xF050] = (char) 0x3a0;
        symbolMap[(char) 0x50] = (char) 0x3a0;
        symbolMap[(char) 0xF051] = (char) 0x398;
        symbolMap[(char) 0x51] = (char) 0x398;
        symbolMap[(char) 0xF052] = (char) 0x3a1;
        symbolMap[(char) 0x52] = (char) 0x3a1;
        symbolMap[(char) 0xF053] = (char) 0x3a3;
        symbolMap[(char) 0x53] = (char) 0x3a3;
        symbolMap[(char) 0xF054] = (char) 0x3a4;
        symbolMap[(char) 0x54] = (char) 0x3a4;
        symbolMap[(char) 0xF055] = (char) 0x3a5;
        symbolMap[(char) 0x55] = (char) 0x3a5;

        // 0x387 and 0xCE are keys outside both ASCII and the 0xF0xx range. 0x70 and 0xF070 share
        // 0x3C0, 0x77 and 0xF077 share 0x3C9, and 0xCE and 0xF0CE share 0x2208.
        symbolMap[(char) 0x387] = (char) 0x2022;
        symbolMap[(char) 0x70] = (char) 0x3c0;
        symbolMap[(char) 0xF070] = (char) 0x3c0;
        symbolMap[(char) 0xCE] = (char) 0x2208;
        symbolMap[(char) 0x77] = (char) 0x3c9;
        symbolMap[(char) 0xF077] = (char) 0x3c9;
        symbolMap[(char) 0xF0CE] = (char) 0x2208;

        // The second table has only single-byte keys from 0x20 to 0xFC and no 0xF0xx forms, so a
        // private-use code has no entry in it.
        Dictionary<char, char> dingbatMap = AddMap(EmbeddedStrings.GetString(-1351966911));
        // 0x20 maps to itself. Codes skipped in the sequence, such as 0x21 or 0x24, have no entry.
        dingbatMap[(char) 0x20] = (char) 0x20;
        dingbatMap[(char) 0x22] = (char) 0x2702;
        dingbatMap[(char) 0x23] = (char) 0x2701;
        dingbatMap[(char) 0x29] = (char) 0x2706;
        dingbatMap[(char) 0x36] = (char) 0x231b;
        dingbatMap[(char) 0x3E] = (char) 0x2707;
        dingbatMap[(char) 0x3F] = (char) 0x270D;
        // 0x45 to 0x48 are not in target order: 0x46 maps to 0x261E and 0x47 to 0x261D.
        dingbatMap[(char) 0x41] = (char) 0x270C;
        dingbatMap[(char) 0x45] = (char) 0x261C;
        dingbatMap[(char) 0x46] = (char) 0x261E;
        dingbatMap[(char) 0x47] = (char) 0x261D;
        dingbatMap[(char) 0x48] = (char) 0x261F;
        dingbatMap[(char) 0x4A] = (char) 0x263A;
        dingbatMap[(char) 0x4C] = (char) 0x2639;
        dingbatMap[(char) 0x4E] = (char) 0x2620;
        dingbatMap[(char) 0x51] = (char) 0x2708;
        dingbatMap[(char) 0x52] = (char) 0x263C;
        dingbatMap[(char) 0x54] = (char) 0x2744;
        dingbatMap[(char) 0x56] = (char) 0x271E;
        dingbatMap[(char) 0x58] = (char) 0x2720;
        dingbatMap[(char) 0x59] = (char) 0x2721;
        dingbatMap[(char) 0x5A] = (char) 0x262A;
        dingbatMap[(char) 0x5B] = (char) 0x262F;
        dingbatMap[(char) 0x5C] = (char) 0x0950;
        dingbatMap[(char) 0x5D] = (char) 0x2638;
        // 0x5E to 0x69 map one for one onto 0x2648 to 0x2653, each key adding one to the target.
        dingbatMap[(char) 0x5E] = (char) 0x2648;
        dingbatMap[(char) 0x5F] = (char) 0x2649;
        dingbatMap[(char) 0x60] = (char) 0x264A;
        dingbatMap[(char) 0x61] = (char) 0x264B;
        dingbatMap[(char) 0x62] = (char) 0x264C;
        dingbatMap[(char) 0x63] = (char) 0x264D;
        dingbatMap[(char) 0x64] = (char) 0x264E;
        dingbatMap[(char) 0x65] = (char) 0x264F;
        dingbatMap[(char) 0x66] = (char) 0x2650;
        dingbatMap[(char) 0x67] = (char) 0x2651;
        dingbatMap[(char) 0x68] = (char) 0x2652;
        dingbatMap[(char) 0x69] = (char) 0x2653;
        dingbatMap[(char) 0x6C] = (char) 0x25cf;
        dingbatMap[(char) 0x6E] = (char) 0x25a0;
        dingbatMap[(char) 0x6F] = (char) 0x25a1;
        dingbatMap[(char) 0x71] = (char) 0x2751;
        dingbatMap[(char) 0x72] = (char) 0x2752;
        dingbatMap[(char) 0x73] = (char) 0x2b27;
        dingbatMap[(char) 0x74] = (char) 0x29EB;
        dingbatMap[(char) 0x75] = (char) 0x25C6;
        dingbatMap[(char) 0x76] = (char) 0x2756;
        dingbatMap[(char) 0x77] = (char) 0x2B25;
        dingbatMap[(char) 0x78] = (char) 0x2327;
        dingbatMap[(char) 0x79] = (char) 0x2BB9;
        dingbatMap[(char) 0x7A] = (char) 0x2318;
        // Two runs follow the key order: 0x81 to 0x8A map to 0x2460 to 0x2469, and 0x8C to 0x95
        // map to 0x2776 to 0x277F.
        dingbatMap[(char) 0x80] = (char) 0x24EA;
        dingbatMap[(char) 0x81] = (char) 0x2460;
        dingbatMap[(char) 0x82] = (char) 0x2461;
        dingbatMap[(char) 0x83] = (char) 0x2462;
        dingbatMap[(char) 0x84] = (char) 0x2463;
        dingbatMap[(char) 0x85] = (char) 0x2464;
        dingbatMap[(char) 0x86] = (char) 0x2465;
        dingbatMap[(char) 0x87] = (char) 0x2466;
        dingbatMap[(char) 0x88] = (char) 0x2467;
        dingbatMap[(char) 0x89] = (char) 0x2468;
        dingbatMap[(char) 0x8a] = (char) 0x2469;
        dingbatMap[(char) 0x8B] = (char) 0x24FF;
        dingbatMap[(char) 0x8C] = (char) 0x2776;
        dingbatMap[(char) 0x8D] = (char) 0x2777;
        dingbatMap[(char) 0x8E] = (char) 0x2778;
        dingbatMap[(char) 0x8F] = (char) 0x2779;
        dingbatMap[(char) 0x90] = (char) 0x277A;
        dingbatMap[(char) 0x91] = (char) 0x277B;
        dingbatMap[(char) 0x92] = (char) 0x277C;
        dingbatMap[(char) 0x93] = (char) 0x277D;
        dingbatMap[(char) 0x94] = (char) 0x277E;
        dingbatMap[(char) 0x95] = (char) 0x277F;
        dingbatMap[(char) 0x9E] = (char) 0xB7;
        dingbatMap[(char) 0x9F] = (char) 0x2022;
        // 0xA0 and 0xA7 both map to 0x25AA, so the table is not one-to-one and cannot be inverted
        // without losing a key.
        dingbatMap[(char) 0xA0] = (char) 0x25aa;
        dingbatMap[(char) 0xA1] = (char) 0x26aa;
        dingbatMap[(char) 0xA4] = (char) 0x25c9;
        dingbatMap[(char) 0xA5] = (char) 0x25ce;
        dingbatMap[(char) 0xA7] = (char) 0x25AA;
        dingbatMap[(char) 0xA8] = (char) 0x25fb;
        dingbatMap[(char) 0xAA] = (char) 0x2726;
        dingbatMap[(char) 0xAB] = (char) 0x2605;
        dingbatMap[(char) 0xAC] = (char) 0x2736;
        dingbatMap[(char) 0xAD] = (char) 0x2734;
        dingbatMap[(char) 0xAE] = (char) 0x2739;
        dingbatMap[(char) 0xAF] = (char) 0x2735;
        dingbatMap[(char) 0xb0] = (char) 0x2BD0;
        dingbatMap[(char) 0xb1] = (char) 0x2316;
        dingbatMap[(char) 0xb2] = (char) 0x27e1;
        dingbatMap[(char) 0xb3] = (char) 0x2311;
        dingbatMap[(char) 0xb4] = (char) 0x2BD1;
        dingbatMap[(char) 0xb5] = (char) 0x272A;
        dingbatMap[(char) 0xb6] = (char) 0x2730;
        // 0xC3 to 0xCA map one for one onto 0x2BB0 to 0x2BB7.
        dingbatMap[(char) 0xc3] = (char) 0x2bb0;
        dingbatMap[(char) 0xc4] = (char) 0x2bb1;
        dingbatMap[(char) 0xc5] = (char) 0x2bb2;
        dingbatMap[(char) 0xc6] = (char) 0x2bb3;
        dingbatMap[(char) 0xc7] = (char) 0x2bb4;
        dingbatMap[(char) 0xc8] = (char) 0x2bb5;
        dingbatMap[(char) 0xc9] = (char) 0x2bb6;
        dingbatMap[(char) 0xca] = (char) 0x2bb7;
        dingbatMap[(char) 0xd5] = (char) 0x232b;
        dingbatMap[(char) 0xd6] = (char) 0x2326;
        // 0xD7 to 0xDA are not in target order: 0xD8 maps to 0x2B9A and 0xD9 to 0x2B99. 0xDC and
        // 0xDD swap in the same way in the next run.
        dingbatMap[(char) 0xd7] = (char) 0x2b98;
        dingbatMap[(char) 0xd8] = (char) 0x2b9a;
        dingbatMap[(char) 0xd9] = (char) 0x2b99;
        dingbatMap[(char) 0xda] = (char) 0x2b9b;
        dingbatMap[(char) 0xdb] = (char) 0x2b88;
        dingbatMap[(char) 0xdc] = (char) 0x2b8a;
        dingbatMap[(char) 0xdd] = (char) 0x2b89;
        dingbatMap[(char) 0xde] = (char) 0x2b8b;
        // 0xEF to 0xF2 are also out of order, with 0xF0 mapping to 0x21E8 and 0xF1 to 0x21E7. In
        // 0xF5 to 0xF8, the targets of 0xF7 and 0xF8 are swapped.
        dingbatMap[(char) 0xef] = (char) 0x21E6;
        dingbatMap[(char) 0xf0] = (char) 0x21E8;
        dingbatMap[(char) 0xf1] = (char) 0x21E7;
        dingbatMap[(char) 0xf2] = (char) 0x21E9;
        dingbatMap[(char) 0xf3] = (char) 0x2B04;
        dingbatMap[(char) 0xf4] = (char) 0x21F3;
        dingbatMap[(char) 0xf5] = (char) 0x2B00;
        dingbatMap[(char) 0xf6] = (char) 0x2B01;
        dingbatMap[(char) 0xf7] = (char) 0x2B03;
        dingbatMap[(char) 0xf8] = (char) 0x2B02;
        dingbatMap[(char) 0xfc] = (char) 0x2714;
    }

    /// <summary>
    /// Returns the shared registry itself, not a copy, so an entry a caller adds or changes is seen
    /// by every later caller. The static constructor has filled it before this runs.
    /// </summary>
    public static Dictionary<string, Dictionary<char, char>> CharMaps() {
        return charMaps;
    }

    /// <summary>
    /// ToLower() follows the current culture. Add throws ArgumentException if the lowercased name
    /// is already present, and inside the static constructor that surfaces as a
    /// TypeInitializationException.
    /// </summary>
    private static Dictionary<char, char> AddMap(string name) {
        Dictionary<char, char> map = new Dictionary<char, char>();
        charMaps.Add(name.ToLower(), map);
        return map;
    }

    /// <summary>
    /// Assigned only in the static constructor and never replaced afterwards.
    /// </summary>
    private static Dictionary<string, Dictionary<char, char>> charMaps;
}
