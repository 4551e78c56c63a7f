using System.Collections.Generic;


namespace PrivovanSoft.Document
{
internal static class TextCharsRemaping
{
    /// <summary>
    /// Keyed by lower-cased font name, so lookups must lower-case the name first; each value maps a
    /// character as stored in text to the Unicode character to draw.
    /// </summary>
    private static Dictionary<string, Dictionary<char, char>> maps;
    
    /// <summary>
    /// The maps dictionary is created before any CreateMap call, because CreateMap registers each
    /// new map in it.
    /// </summary>
    static TextCharsRemaping()
    {
        maps = new Dictionary<string, Dictionary<char, char>>();

        // Most glyphs are listed twice: once under the private-use code (0xF000 plus the byte) and
        // once under the plain byte, so text in either form resolves to the same Unicode
        // character.
        var symbol = CreateMap("Symbol");
        symbol['\xF020'] = ' ';
        symbol['\xF021'] = '!';
        symbol['\xF022'] = '∀';
        symbol['"'] = '∀';
        symbol['\xF023'] = '#';
        symbol['\xF024'] = '∃';
        symbol['$'] = '∃';
        symbol['\xF025'] = '%';
        symbol['\xF026'] = '&';
        symbol['\xF027'] = '∋';
        symbol['\''] = '∋';
        symbol['\xF028'] = '(';
        symbol['\xF029'] = ')';
        symbol['\xF02A'] = '∗';
        symbol['*'] = '∗';
        symbol['\xF02B'] = '+';
        symbol['\xF02C'] = ',';
        symbol['\xF02D'] = '−';
        symbol['-'] = '−';
        symbol['\xF02E'] = '.';
        symbol['\xF02F'] = '/';
        symbol['\xF030'] = '0';
        symbol['\xF031'] = '1';
        symbol['\xF032'] = '2';
        symbol['\xF033'] = '3';
        symbol['\xF034'] = '4';
        symbol['\xF035'] = '5';
        symbol['\xF036'] = '6';
        symbol['\xF037'] = '7';
        symbol['\xF038'] = '8';
        symbol['\xF039'] = '9';
        symbol['\xF03A'] = ':';
        symbol['\xF03B'] = ';';
        symbol['\xF03C'] = '<';
        symbol['\xF03D'] = '=';
        symbol['\xF03E'] = '>';
        symbol['\xF03F'] = '?';
        symbol['\xF040'] = '≅';
        symbol['@'] = '≅';
        symbol['\xF041'] = '\x391';
        symbol['A'] = '\x391';
        symbol['\xF042'] = '\x392';
        symbol['B'] = '\x392';
        symbol['\xF043'] = '\x3A7';
        symbol['C'] = '\x3A7';
        symbol['\xF044'] = 'Δ';
        symbol['D'] = 'Δ';
        symbol['\xF045'] = '\x395';
        symbol['E'] = '\x395';
        symbol['\xF046'] = 'Φ';
        symbol['F'] = 'Φ';
        symbol['\xF047'] = 'Γ';
        symbol['G'] = 'Γ';
        symbol['\xF048'] = '\x397';
        symbol['H'] = '\x397';
        symbol['\xF049'] = '\x399';
        symbol['I'] = '\x399';
        symbol['\xF04A'] = 'ϑ';
        symbol['J'] = 'ϑ';
        symbol['\xF04B'] = '\x39A';
        symbol['K'] = '\x39A';
        symbol['\xF04C'] = 'Λ';
        symbol['L'] = 'Λ';
        symbol['\xF04D'] = '\x39C';
        symbol['M'] = '\x39C';
        symbol['\xF04E'] = '\x39D';
        symbol['N'] = '\x39D';
        symbol['\xF04F'] = '\x243D';
        symbol['O'] = '\x39F';
        symbol['\xF050'] = 'Π';
        symbol['P'] = 'Π';
        symbol['\xF051'] = 'Θ';
        symbol['Q'] = 'Θ';
        symbol['\xF052'] = '\x3A1';
        symbol['R'] = '\x3A1';
        symbol['\xF053'] = 'Σ';
        symbol['S'] = 'Σ';
        symbol['\xF054'] = '\x3A4';
        symbol['T'] = '\x3A4';
        symbol['\xF055'] = '\x3A5';
        symbol['U'] = '\x3A5';
        // Some keys are Latin-1 characters ('·', 'Î') standing for the byte value in the symbol
        // font, not the letter itself.
        symbol['·'] = '•';
        symbol['p'] = 'π';
        symbol['\xF070'] = 'π';
        symbol['Î'] = '∈';
        symbol['\xF077'] = 'ω';
        symbol['w'] = 'ω';
        symbol['\xF0CE'] = '∈';

        // Keys are single-byte character codes; a code with no entry here has no mapping in this
        // table.
        var wingdings = CreateMap("Wingdings");
        wingdings[' '] = ' ';
        wingdings['"'] = '✂';
        wingdings['#'] = '✁';
        wingdings[')'] = '✆';
        wingdings['6'] = '⌛';
        wingdings['>'] = '✇';
        wingdings['?'] = '✍';
        wingdings['A'] = '✌';
        wingdings['E'] = '☜';
        wingdings['F'] = '☞';
        wingdings['G'] = '☝';
        wingdings['H'] = '☟';
        wingdings['J'] = '☺';
        wingdings['L'] = '☹';
        wingdings['N'] = '☠';
        wingdings['Q'] = '✈';
        wingdings['R'] = '☼';
        wingdings['T'] = '❄';
        wingdings['V'] = '✞';
        wingdings['X'] = '✠';
        wingdings['Y'] = '✡';
        wingdings['Z'] = '☪';
        wingdings['['] = '☯';
        wingdings['\\'] = 'ॐ';
        wingdings[']'] = '☸';
        wingdings['^'] = '♈';
        wingdings['_'] = '♉';
        wingdings['`'] = '♊';
        wingdings['a'] = '♋';
        wingdings['b'] = '♌';
        wingdings['c'] = '♍';
        wingdings['d'] = '♎';
        wingdings['e'] = '♏';
        wingdings['f'] = '♐';
        wingdings['g'] = '♑';
        wingdings['h'] = '♒';
        wingdings['i'] = '♓';
        wingdings['l'] = '●';
        wingdings['n'] = '■';
        wingdings['o'] = '□';
        wingdings['q'] = '❑';
        wingdings['r'] = '❒';
        wingdings['s'] = '⬧';
        wingdings['t'] = '⧫';
        wingdings['u'] = '◆';
        wingdings['v'] = '❖';
        wingdings['w'] = '⬥';
        wingdings['x'] = '⌧';
        wingdings['y'] = '⮹';
        wingdings['z'] = '⌘';
        // Codes 0x80 to 0x95 map in order to the circled digits, first open, then filled.
        wingdings['\x80'] = '⓪';
        wingdings['\x81'] = '①';
        wingdings['\x82'] = '②';
        wingdings['\x83'] = '③';
        wingdings['\x84'] = '④';
        wingdings['\x85'] = '⑤';
        wingdings['\x86'] = '⑥';
        wingdings['\x87'] = '⑦';
        wingdings['\x88'] = '⑧';
        wingdings['\x89'] = '⑨';
        wingdings['\x8A'] = '⑩';
        wingdings['\x8B'] = '⓿';
        wingdings['\x8C'] = '❶';
        wingdings['\x8D'] = '❷';
        wingdings['\x8E'] = '❸';
        wingdings['\x8F'] = '❹';
        wingdings['\x90'] = '❺';
        wingdings['\x91'] = '❻';
        wingdings['\x92'] = '❼';
        wingdings['\x93'] = '❽';
        wingdings['\x94'] = '❾';
        wingdings['\x95'] = '❿';
        wingdings['\x9E'] = '·';
        wingdings['\x9F'] = '•';
        wingdings['\xA0'] = '▪';
        wingdings['\xA1'] = '⚪';
        wingdings['\xA4'] = '◉';
        wingdings['\xA5'] = '◎';
        wingdings['\xA7'] = '▪';
        wingdings['\xA8'] = '◻';
        wingdings['\xAA'] = '✦';
        wingdings['\xAB'] = '★';
        wingdings['\xAC'] = '✶';
        wingdings['\xAD'] = '✴';
        wingdings['\xAE'] = '✹';
        wingdings['\xAF'] = '✵';
        wingdings['\xB0'] = '⯐';
        wingdings['\xB1'] = '⌖';
        wingdings['\xB2'] = '⟡';
        wingdings['\xB3'] = '⌑';
        wingdings['\xB4'] = '⯑';
        wingdings['\xB5'] = '✪';
        wingdings['\xB6'] = '✰';
        wingdings['Ã'] = '⮰';
        wingdings['Ä'] = '⮱';
        wingdings['Å'] = '⮲';
        wingdings['Æ'] = '⮳';
        wingdings['Ç'] = '⮴';
        wingdings['È'] = '⮵';
        wingdings['É'] = '⮶';
        wingdings['Ê'] = '⮷';
        wingdings['Õ'] = '⌫';
        wingdings['Ö'] = '⌦';
        wingdings['×'] = '⮘';
        wingdings['Ø'] = '⮚';
        wingdings['Ù'] = '⮙';
        wingdings['Ú'] = '⮛';
        wingdings['Û'] = '⮈';
        wingdings['Ü'] = '⮊';
        wingdings['Ý'] = '⮉';
        wingdings['Þ'] = '⮋';
        wingdings['ï'] = '⇦';
        wingdings['ð'] = '⇨';
        wingdings['ñ'] = '⇧';
        wingdings['ò'] = '⇩';
        wingdings['ó'] = '⬄';
        wingdings['ô'] = '⇳';
        wingdings['õ'] = '⬀';
        wingdings['ö'] = '⬁';
        wingdings['÷'] = '⬃';
        wingdings['ø'] = '⬂';
        wingdings['ü'] = '✔';
    }

    public static Dictionary<string, Dictionary<char, char>> Maps => maps;

    /// <summary>
    /// Dictionary.Add throws on a repeated name, so each font map can be created only once; a
    /// repeated key inside a map just overwrites the earlier entry.
    /// </summary>
    private static Dictionary<char, char> CreateMap(string name)
    {
        var map = new Dictionary<char, char>();
        maps.Add(name.ToLower(), map);
        return map;
    }
}
}
