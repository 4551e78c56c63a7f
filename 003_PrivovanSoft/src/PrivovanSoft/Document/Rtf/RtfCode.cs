namespace PrivovanSoft.Document.Rtf
{
    /// <summary>
    /// RTF control words the list, list override and paragraph numbering destinations compare
    /// keywords against; each constant is the control word as written after the backslash.
    /// </summary>
    internal static class RtfCode
    {
        public const string levelfollow = "levelfollow";
        public const string levelindent = "levelindent";
        public const string leveljc = "leveljc";
        public const string leveljcn = "leveljcn";
        public const string levellegal = "levellegal";
        public const string levelnfc = "levelnfc";
        public const string levelnfcn = "levelnfcn";
        public const string levelnorestart = "levelnorestart";
        public const string levelold = "levelold";
        public const string levelspace = "levelspace";
        public const string levelstartat = "levelstartat";
        public const string listid = "listid";
        public const string listoverridecount = "listoverridecount";
        public const string listoverrideformat = "listoverrideformat";
        public const string listoverridestartat = "listoverridestartat";
        public const string ls = "ls";
        public const string pnb = "pnb";
        public const string pncaps = "pncaps";
        public const string pncard = "pncard";
        public const string pncf = "pncf";
        public const string pncnum = "pncnum";
        public const string pndec = "pndec";
        public const string pnf = "pnf";
        public const string pnfs = "pnfs";
        public const string pni = "pni";
        public const string pnindent = "pnindent";
        public const string pnlcltr = "pnlcltr";
        public const string pnlcrm = "pnlcrm";
        public const string pnlvl = "pnlvl";
        public const string pnlvlblt = "pnlvlblt";
        public const string pnlvlbody = "pnlvlbody";
        public const string pnlvlcont = "pnlvlcont";
        public const string pnord = "pnord";
        public const string pnordt = "pnordt";
        public const string pnqc = "pnqc";
        public const string pnql = "pnql";
        public const string pnqr = "pnqr";
        public const string pnscaps = "pnscaps";
        public const string pnsp = "pnsp";
        public const string pnstart = "pnstart";
        public const string pnstrike = "pnstrike";
        public const string pnucltr = "pnucltr";
        public const string pnucrm = "pnucrm";
        public const string pnul = "pnul";
        public const string pnuld = "pnuld";
        public const string pnuldash = "pnuldash";
        public const string pnuldashd = "pnuldashd";
        public const string pnuldashdd = "pnuldashdd";
        public const string pnuldb = "pnuldb";
        public const string pnulnone = "pnulnone";
        public const string pnulw = "pnulw";
        public const string pnulwave = "pnulwave";
        public const string proptype = "proptype";
        public const string s = "s";
    }
}
