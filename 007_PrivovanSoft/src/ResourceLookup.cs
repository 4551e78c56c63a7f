/*
 * Maps names to Color2 values through a fixed table built when the class is first used, comparing
 * keys case-insensitively by ordinal rules. TryGetColor and GetNames read the table by key, while
 * GetName searches it the other way, from value to name, with a linear scan.
 */
using System;
using System.Buffers;
using System.Collections.Generic;

static class ResourceLookup
{

    /// <summary>
    /// Returns the dictionary's own key collection, not a copy, so it reflects the table as it
    /// stands.
    /// </summary>
    public static IEnumerable<string> GetNames()
    {
        return _colorMap.Keys;
    }

    /// <summary>
    /// Lookup ignores case, and an unknown name gives null rather than an exception; a null name
    /// makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public static Color2? TryGetColor(string name)
    {
        if (_colorMap.TryGetValue(name, out var color))
        {
            return color;
        }

        return null;
    }

    /// <summary>
    /// Costs one Color2.Equals call per entry until a match is found. Several values appear under
    /// more than one key (0,0,0 and 255,255,255 many times; 0,255,255, 169,169,169 and 128,128,128
    /// twice each), so the result is the first matching key the enumeration reaches, not a unique
    /// one. A color absent from the table gives null.
    /// </summary>
    public static string? GetName(Color2 color)
    {

        foreach (var kvp in _colorMap)
        {
            if (kvp.Value.Equals(color))
            {
                return kvp.Key;
            }
        }

        return null;
    }
    /// <summary>
    /// Keys come from EmbeddedStrings. The collection initializer calls Add, which throws if two
    /// keys compare equal ignoring case, and that would abort initialization of the whole class.
    /// One entry passes four zero arguments to Color2; every other entry passes three.
    /// </summary>
    private static readonly Dictionary<string, Color2> _colorMap = new(StringComparer.OrdinalIgnoreCase)
{
    {EmbeddedStrings.GetString(-1352021482), new Color2(240, 248, 255)},
    {EmbeddedStrings.GetString(-1352021498), new Color2(250, 235, 215)},
    {EmbeddedStrings.GetString(-1352021451), new Color2(0, 255, 255)},
    {EmbeddedStrings.GetString(-1352021464), new Color2(127, 255, 212)},
    {EmbeddedStrings.GetString(-1352021415), new Color2(240, 255, 255)},
    {EmbeddedStrings.GetString(-1352021427), new Color2(245, 245, 220)},
    {EmbeddedStrings.GetString(-1352021439), new Color2(255, 228, 196)},
    {EmbeddedStrings.GetString(-1352021390), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352021402), new Color2(255, 235, 205)},
    {EmbeddedStrings.GetString(-1352021357), new Color2(0, 0, 255)},
    {EmbeddedStrings.GetString(-1352021370), new Color2(138, 43, 226)},
    {EmbeddedStrings.GetString(-1352021321), new Color2(165, 42, 42)},
    {EmbeddedStrings.GetString(-1352021333), new Color2(222, 184, 135)},
    {EmbeddedStrings.GetString(-1352021285), new Color2(95, 158, 160)},
    {EmbeddedStrings.GetString(-1352021301), new Color2(127, 255, 0)},
    {EmbeddedStrings.GetString(-1352021256), new Color2(210, 105, 30)},
    {EmbeddedStrings.GetString(-1352021272), new Color2(255, 127, 80)},
    {EmbeddedStrings.GetString(-1352026852), new Color2(100, 149, 237)},
    {EmbeddedStrings.GetString(-1352026871), new Color2(255, 248, 220)},
    {EmbeddedStrings.GetString(-1352026824), new Color2(220, 20, 60)},
    {EmbeddedStrings.GetString(-1352026838), new Color2(0, 255, 255)},
    {EmbeddedStrings.GetString(-1352026847), new Color2(0, 0, 139)},
    {EmbeddedStrings.GetString(-1352026800), new Color2(0, 139, 139)},
    {EmbeddedStrings.GetString(-1352026813), new Color2(184, 134, 11)},
    {EmbeddedStrings.GetString(-1352026769), new Color2(169, 169, 169)},
    {EmbeddedStrings.GetString(-1352026722), new Color2(0, 100, 0)},
    {EmbeddedStrings.GetString(-1352026738), new Color2(169, 169, 169)},
    {EmbeddedStrings.GetString(-1352026751), new Color2(189, 183, 107)},
    {EmbeddedStrings.GetString(-1352026703), new Color2(139, 0, 139)},
    {EmbeddedStrings.GetString(-1352026657), new Color2(85, 107, 47)},
    {EmbeddedStrings.GetString(-1352026680), new Color2(255, 140, 0)},
    {EmbeddedStrings.GetString(-1352026631), new Color2(153, 50, 204)},
    {EmbeddedStrings.GetString(-1352026650), new Color2(139, 0, 0)},
    {EmbeddedStrings.GetString(-1352027112), new Color2(233, 150, 122)},
    {EmbeddedStrings.GetString(-1352027127), new Color2(143, 188, 143)},
    {EmbeddedStrings.GetString(-1352027084), new Color2(72, 61, 139)},
    {EmbeddedStrings.GetString(-1352027104), new Color2(47, 79, 79)},
    {EmbeddedStrings.GetString(-1352027060), new Color2(47, 79, 79)},
    {EmbeddedStrings.GetString(-1352027016), new Color2(0, 206, 209)},
    {EmbeddedStrings.GetString(-1352027036), new Color2(148, 0, 211)},
    {EmbeddedStrings.GetString(-1352026987), new Color2(255, 20, 147)},
    {EmbeddedStrings.GetString(-1352027004), new Color2(0, 191, 255)},
    {EmbeddedStrings.GetString(-1352026958), new Color2(105, 105, 105)},
    {EmbeddedStrings.GetString(-1352026972), new Color2(105, 105, 105)},
    {EmbeddedStrings.GetString(-1352026922), new Color2(30, 144, 255)},
    {EmbeddedStrings.GetString(-1352026937), new Color2(178, 34, 34)},
    {EmbeddedStrings.GetString(-1352026889), new Color2(255, 250, 240)},
    {EmbeddedStrings.GetString(-1352026907), new Color2(34, 139, 34)},
    {EmbeddedStrings.GetString(-1352026349), new Color2(255, 0, 255)},
    {EmbeddedStrings.GetString(-1352026363), new Color2(220, 220, 220)},
    {EmbeddedStrings.GetString(-1352026315), new Color2(248, 248, 255)},
    {EmbeddedStrings.GetString(-1352026334), new Color2(255, 215, 0)},
    {EmbeddedStrings.GetString(-1352026279), new Color2(218, 165, 32)},
    {EmbeddedStrings.GetString(-1352018362), new Color2(128, 128, 128)},
    {EmbeddedStrings.GetString(-1352026295), new Color2(0, 128, 0)},
    {EmbeddedStrings.GetString(-1352026243), new Color2(173, 255, 47)},
    {EmbeddedStrings.GetString(-1352026261), new Color2(128, 128, 128)},
    {EmbeddedStrings.GetString(-1352026210), new Color2(240, 255, 240)},
    {EmbeddedStrings.GetString(-1352026223), new Color2(255, 105, 180)},
    {EmbeddedStrings.GetString(-1352026237), new Color2(205, 92, 92)},
    {EmbeddedStrings.GetString(-1352026189), new Color2(75, 0, 130)},
    {EmbeddedStrings.GetString(-1352026204), new Color2(255, 255, 240)},
    {EmbeddedStrings.GetString(-1352026152), new Color2(240, 230, 140)},
    {EmbeddedStrings.GetString(-1352026164), new Color2(230, 230, 250)},
    {EmbeddedStrings.GetString(-1352026113), new Color2(255, 240, 245)},
    {EmbeddedStrings.GetString(-1352026133), new Color2(124, 252, 0)},
    {EmbeddedStrings.GetString(-1352026597), new Color2(255, 250, 205)},
    {EmbeddedStrings.GetString(-1352026618), new Color2(173, 216, 230)},
    {EmbeddedStrings.GetString(-1352026570), new Color2(240, 128, 128)},
    {EmbeddedStrings.GetString(-1352026585), new Color2(224, 255, 255)},
    {EmbeddedStrings.GetString(-1352026537), new Color2(250, 250, 210)},
    {EmbeddedStrings.GetString(-1352026502), new Color2(211, 211, 211)},
    {EmbeddedStrings.GetString(-1352026518), new Color2(144, 238, 144)},
    {EmbeddedStrings.GetString(-1352026469), new Color2(211, 211, 211)},
    {EmbeddedStrings.GetString(-1352026485), new Color2(255, 182, 193)},
    {EmbeddedStrings.GetString(-1352026437), new Color2(255, 160, 122)},
    {EmbeddedStrings.GetString(-1352026455), new Color2(32, 178, 170)},
    {EmbeddedStrings.GetString(-1352026411), new Color2(135, 206, 250)},
    {EmbeddedStrings.GetString(-1352026432), new Color2(119, 136, 153)},
    {EmbeddedStrings.GetString(-1352026387), new Color2(119, 136, 153)},
    {EmbeddedStrings.GetString(-1352027882), new Color2(176, 196, 222)},
    {EmbeddedStrings.GetString(-1352027901), new Color2(255, 255, 224)},
    {EmbeddedStrings.GetString(-1352027855), new Color2(0, 255, 0)},
    {EmbeddedStrings.GetString(-1352027868), new Color2(50, 205, 50)},
    {EmbeddedStrings.GetString(-1352027820), new Color2(250, 240, 230)},
    {EmbeddedStrings.GetString(-1352027832), new Color2(255, 0, 255)},
    {EmbeddedStrings.GetString(-1352027782), new Color2(128, 0, 0)},
    {EmbeddedStrings.GetString(-1352027793), new Color2(102, 205, 170)},
    {EmbeddedStrings.GetString(-1352027754), new Color2(0, 0, 205)},
    {EmbeddedStrings.GetString(-1352027769), new Color2(186, 85, 211)},
    {EmbeddedStrings.GetString(-1352027726), new Color2(147, 112, 219)},
    {EmbeddedStrings.GetString(-1352027743), new Color2(60, 179, 113)},
    {EmbeddedStrings.GetString(-1352027702), new Color2(123, 104, 238)},
    {EmbeddedStrings.GetString(-1352027660), new Color2(0, 250, 154)},
    {EmbeddedStrings.GetString(-1352028132), new Color2(72, 209, 204)},
    {EmbeddedStrings.GetString(-1352028154), new Color2(199, 21, 133)},
    {EmbeddedStrings.GetString(-1352028112), new Color2(25, 25, 112)},
    {EmbeddedStrings.GetString(-1352028065), new Color2(245, 255, 250)},
    {EmbeddedStrings.GetString(-1352028081), new Color2(255, 228, 225)},
    {EmbeddedStrings.GetString(-1352028033), new Color2(255, 228, 181)},
    {EmbeddedStrings.GetString(-1352028050), new Color2(255, 222, 173)},
    {EmbeddedStrings.GetString(-1352028004), new Color2(0, 0, 128)},
    {EmbeddedStrings.GetString(-1352028013), new Color2(253, 245, 230)},
    {EmbeddedStrings.GetString(-1352028027), new Color2(128, 128, 0)},
    {EmbeddedStrings.GetString(-1352027975), new Color2(107, 142, 35)},
    {EmbeddedStrings.GetString(-1352027991), new Color2(255, 165, 0)},
    {EmbeddedStrings.GetString(-1352027942), new Color2(255, 69, 0)},
    {EmbeddedStrings.GetString(-1352027958), new Color2(218, 112, 214)},
    {EmbeddedStrings.GetString(-1352027905), new Color2(238, 232, 170)},
    {EmbeddedStrings.GetString(-1352027925), new Color2(152, 251, 152)},
    {EmbeddedStrings.GetString(-1352027365), new Color2(175, 238, 238)},
    {EmbeddedStrings.GetString(-1352027385), new Color2(219, 112, 147)},
    {EmbeddedStrings.GetString(-1352027341), new Color2(255, 239, 213)},
    {EmbeddedStrings.GetString(-1352027360), new Color2(255, 218, 185)},
    {EmbeddedStrings.GetString(-1352027312), new Color2(205, 133, 63)},
    {EmbeddedStrings.GetString(-1352027321), new Color2(255, 192, 203)},
    {EmbeddedStrings.GetString(-1352027270), new Color2(221, 160, 221)},
    {EmbeddedStrings.GetString(-1352027279), new Color2(176, 224, 230)},
    {EmbeddedStrings.GetString(-1352027234), new Color2(128, 0, 128)},
    {EmbeddedStrings.GetString(-1352027245), new Color2(102, 51, 153)},
    {EmbeddedStrings.GetString(-1352027201), new Color2(255, 0, 0)},
    {EmbeddedStrings.GetString(-1352027211), new Color2(188, 143, 143)},
    {EmbeddedStrings.GetString(-1352027227), new Color2(65, 105, 225)},
    {EmbeddedStrings.GetString(-1352027179), new Color2(139, 69, 19)},
    {EmbeddedStrings.GetString(-1352027197), new Color2(250, 128, 114)},
    {EmbeddedStrings.GetString(-1352027148), new Color2(244, 164, 96)},
    {EmbeddedStrings.GetString(-1352027163), new Color2(46, 139, 87)},
    {EmbeddedStrings.GetString(-1352027628), new Color2(255, 245, 238)},
    {EmbeddedStrings.GetString(-1352027641), new Color2(160, 82, 45)},
    {EmbeddedStrings.GetString(-1352027592), new Color2(192, 192, 192)},
    {EmbeddedStrings.GetString(-1352027603), new Color2(135, 206, 235)},
    {EmbeddedStrings.GetString(-1352027553), new Color2(106, 90, 205)},
    {EmbeddedStrings.GetString(-1352027569), new Color2(112, 128, 144)},
    {EmbeddedStrings.GetString(-1352027521), new Color2(112, 128, 144)},
    {EmbeddedStrings.GetString(-1352027537), new Color2(255, 250, 250)},
    {EmbeddedStrings.GetString(-1352027550), new Color2(0, 255, 127)},
    {EmbeddedStrings.GetString(-1352027504), new Color2(70, 130, 180)},
    {EmbeddedStrings.GetString(-1352027520), new Color2(210, 180, 140)},
    {EmbeddedStrings.GetString(-1352027466), new Color2(0, 128, 128)},
    {EmbeddedStrings.GetString(-1352027475), new Color2(216, 191, 216)},
    {EmbeddedStrings.GetString(-1352027425), new Color2(255, 99, 71)},
    {EmbeddedStrings.GetString(-1352027440), new Color2(64, 224, 208)},
    {EmbeddedStrings.GetString(-1352027456), new Color2(238, 130, 238)},
    {EmbeddedStrings.GetString(-1352027403), new Color2(245, 222, 179)},
    {EmbeddedStrings.GetString(-1352027415), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352024803), new Color2(245, 245, 245)},
    {EmbeddedStrings.GetString(-1352024822), new Color2(255, 255, 0)},
    {EmbeddedStrings.GetString(-1352024769), new Color2(154, 205, 50)},
    {EmbeddedStrings.GetString(-1352024787), new Color2(0, 0, 0, 0)},
    {EmbeddedStrings.GetString(-1352024741), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352024762), new Color2(204, 204, 204)},
    {EmbeddedStrings.GetString(-1352024718), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352019526), new Color2(99, 99, 206)},
    {EmbeddedStrings.GetString(-1352024735), new Color2(221, 221, 221)},
    {EmbeddedStrings.GetString(-1352024690), new Color2(221, 221, 221)},
    {EmbeddedStrings.GetString(-1352024648), new Color2(136, 136, 136)},
    {EmbeddedStrings.GetString(-1352018190), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352024665), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352024619), new Color2(128, 128, 128)},
    {EmbeddedStrings.GetString(-1352024636), new Color2(181, 213, 255)},
    {EmbeddedStrings.GetString(-1352024588), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352024608), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352025075), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352025033), new Color2(127, 127, 127)},
    {EmbeddedStrings.GetString(-1352024995), new Color2(251, 252, 197)},
    {EmbeddedStrings.GetString(-1352025018), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352014757), new Color2(247, 247, 247)},
    {EmbeddedStrings.GetString(-1352024967), new Color2(0, 0, 0)},
    {EmbeddedStrings.GetString(-1352018304), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352018256), new Color2(102, 102, 102)},
    {EmbeddedStrings.GetString(-1352018235), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352018213), new Color2(221, 221, 221)},
    {EmbeddedStrings.GetString(-1352024984), new Color2(192, 192, 192)},
    {EmbeddedStrings.GetString(-1352024944), new Color2(136, 136, 136)},
    {EmbeddedStrings.GetString(-1352024897), new Color2(255, 255, 255)},
    {EmbeddedStrings.GetString(-1352024912), new Color2(204, 204, 204)},
    {EmbeddedStrings.GetString(-1352024866), new Color2(0, 0, 0)},
};

}
