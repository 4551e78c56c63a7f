/*
 * Builds the table of named worksheet functions that the formula code looks up. Each call to Add
 * supplies a name, an explicit index and four numeric settings, and sometimes a seventh int-array
 * argument. Nothing is cached, so every call to Build fills a brand-new FunctionList. Entries are
 * listed in ascending index order, but the indices have gaps, so an entry's index is never derived
 * from its place in the list.
 */
using System;

namespace cyvera.Formula
{
    /// <summary>
    /// Has no fields or instance members, and all of its work is done by the static Build.
    /// </summary>
    public class FunctionListFactory
    {
        /// <summary>
        /// Build function list
		/// </summary>
        public static FunctionList Build()
        {
            // A fresh list per call means callers never share or change each other's tables.
            // Changes made to one returned list are not seen by later Build results.
            FunctionList functions = new FunctionList();
            //*        Name         Index  MinArgs MaxArgs MaxState Batch?
            functions.Add("COUNT",       0,1,-1,0,0);
            // One of four entries that pass a seventh int array, together with HLOOKUP, VLOOKUP
            // and RANK. IF's array has three elements, while HLOOKUP and VLOOKUP use four
            // ({1,0,1,1}) and RANK uses three ({1,0,1}). What the elements mean is decided by
            // FunctionList.Add, not here.
            functions.Add("IF",          1,0,-1,1,0,new int[]{1,0,0});
            functions.Add("ISNA",        2,1,1,1,0);
            functions.Add("ISERROR",     3,1,1,1,0);
            // Names are stored in upper case exactly as they are written, including the dotted
            // names ERROR.TYPE and REGISTER.ID. Any lookup by name has to match these spellings.
            functions.Add("SUM",         4,1,-1,0,0);
            functions.Add("AVERAGE",     5,1,-1,0,0);
            functions.Add("MIN",         6,1,-1,0,0);
            functions.Add("MAX",         7,1,-1,0,0);
            functions.Add("ROW",         8,1,-1,0,0);
            functions.Add("COLUMN",      9,1,-1,0,0);
            functions.Add("NA",         10,1,0,0,0);
            functions.Add("NPV",        11,1,-1,1,0);
            functions.Add("STDEV",      12,1,-1,0,0);
            functions.Add("DOLLAR",     13,1,-1,1,0);
            functions.Add("FIXED",      14,1,-1,1,0);
            functions.Add("SIN",        15,1,1,1,0);
            functions.Add("COS",        16,1,1,1,0);
            functions.Add("TAN",        17,1,1,1,0);
            functions.Add("ATAN",       18,1,1,1,0);
            functions.Add("PI",         19,1,0,1,0);
            functions.Add("SQRT",       20,1,1,1,0);
            functions.Add("EXP",        21,1,1,1,0);
            functions.Add("LN",         22,1,1,1,0);
            functions.Add("LOG10",      23,1,1,1,0);
            functions.Add("ABS",        24,1,1,1,0);
            functions.Add("INT",        25,1,1,1,0);
            functions.Add("SIGN",       26,1,1,1,0);
            functions.Add("ROUND",      27,1,2,1,0);
            functions.Add("LOOKUP",     28,1,-1,0,0);
            // INDEX is one of eleven entries whose last column is 1; the others are RAND, NOW,
            // AREAS, ROWS, COLUMNS, OFFSET, CELL, INDIRECT, TODAY and INFO. Every other entry uses
            // 0 there.
            functions.Add("INDEX",      29,0,-1,0,1);
            functions.Add("REPT",       30,1,2,1,0);
            functions.Add("MID",        31,1,3,1,0);
            functions.Add("LEN",        32,1,1,1,0);
            functions.Add("VALUE",      33,1,1,1,0);
            functions.Add("TRUE",       34,1,0,1,0);
            functions.Add("FALSE",      35,1,0,1,0);
            functions.Add("AND",        36,1,-1,1,0);
            functions.Add("OR",         37,1,-1,1,0);
            functions.Add("NOT",        38,1,1,1,0);
            functions.Add("MOD",        39,1,2,1,0);
            // All twelve D-prefixed database entries (DCOUNT, DSUM, DAVERAGE, DMIN, DMAX, DSTDEV,
            // DVAR, DPRODUCT, DSTDEVP, DVARP, DCOUNTA, DGET) share the settings 1,3,0,0. A new
            // entry in this family would normally follow the same pattern.
            functions.Add("DCOUNT",     40,1,3,0,0);
            functions.Add("DSUM",       41,1,3,0,0);
            functions.Add("DAVERAGE",   42,1,3,0,0);
            functions.Add("DMIN",       43,1,3,0,0);
            functions.Add("DMAX",       44,1,3,0,0);
            functions.Add("DSTDEV",     45,1,3,0,0);
            functions.Add("VAR",        46,1,-1,0,0);
            functions.Add("DVAR",       47,1,3,0,0);
            functions.Add("TEXT",       48,1,2,1,0);
            // The third column is 2 only for LINEST, TREND, LOGEST, GROWTH, TRANSPOSE, MINVERSE,
            // MMULT and FREQUENCY. It is 0 for IF, INDEX, OFFSET, CHOOSE, RANK and INDIRECT, and 1
            // for every other entry.
            functions.Add("LINEST",     49,2,-1,0,0);
            functions.Add("TREND",      50,2,-1,0,0);
            functions.Add("LOGEST",     51,2,-1,0,0);
            functions.Add("GROWTH",     52,2,-1,0,0);
            // Indices 53 to 55 are skipped here. The same happens after OFFSET (79 to 81), after
            // TRANSPOSE, and in many later places. A new function must be given its own unused
            // index explicitly rather than the next number in the list.
            functions.Add("PV",         56,1,-1,1,0);
            functions.Add("FV",         57,1,-1,1,0);
            functions.Add("NPER",       58,1,-1,1,0);
            functions.Add("PMT",        59,1,-1,1,0);
            functions.Add("RATE",       60,1,-1,1,0);
            functions.Add("MIRR",       61,1,3,0,0);
            functions.Add("IRR",        62,1,-1,0,0);
            functions.Add("RAND",       63,1,0,1,1);
            functions.Add("MATCH",      64,1,-1,0,0);
            functions.Add("DATE",       65,1,3,1,0);
            functions.Add("TIME",       66,1,3,1,0);
            functions.Add("DAY",        67,1,1,1,0);
            functions.Add("MONTH",      68,1,1,1,0);
            functions.Add("YEAR",       69,1,1,1,0);
            functions.Add("WEEKDAY",    70,1,-1,1,0);
            functions.Add("HOUR",       71,1,1,1,0);
            functions.Add("MINUTE",     72,1,1,1,0);
            functions.Add("SECOND",     73,1,1,1,0);
            functions.Add("NOW",        74,1,0,1,1);
            functions.Add("AREAS",      75,1,1,0,1);
            functions.Add("ROWS",       76,1,1,0,1);
            functions.Add("COLUMNS",    77,1,1,0,1);
            functions.Add("OFFSET",     78,0,-1,0,1);
            // SEARCH jumps from 78 to 82. Because the index is passed in explicitly, keeping the
            // list in ascending order only helps reading and is not something the shown code
            // needs.
            functions.Add("SEARCH",     82,1,-1,1,0);
            functions.Add("TRANSPOSE",  83,2,1,1,0);
            functions.Add("TYPE",       86,1,1,1,0);
            functions.Add("ATAN2",      97,1,2,1,0);
            functions.Add("ASIN",       98,1,1,1,0);
            functions.Add("ACOS",       99,1,1,1,0);
            functions.Add("CHOOSE",     100,0,-1,1,0);
            // VLOOKUP repeats this exact array. If the two are meant to stay consistent, both
            // entries must be changed together.
            functions.Add("HLOOKUP",    101,1,-1,0,0,new int[]{1,0,1,1});
            functions.Add("VLOOKUP",    102,1,-1,0,0,new int[]{1,0,1,1});
            functions.Add("ISREF",      105,1,1,0,0);
            functions.Add("LOG",        109,1,-1,1,0);
            functions.Add("CHAR",       111,1,1,1,0);
            functions.Add("LOWER",      112,1,1,1,0);
            functions.Add("UPPER",      113,1,1,1,0);
            functions.Add("PROPER",     114,1,1,1,0);
            functions.Add("LEFT",       115,1,-1,1,0);
            functions.Add("RIGHT",      116,1,-1,1,0);
            functions.Add("EXACT",      117,1,2,1,0);
            functions.Add("TRIM",       118,1,1,1,0);
            functions.Add("REPLACE",    119,1,4,1,0);
            functions.Add("SUBSTITUTE", 120,1,-1,1,0);
            functions.Add("CODE",       121,1,1,1,0);
            functions.Add("FIND",       124,1,-1,1,0);
            functions.Add("CELL",       125,1,-1,0,1);
            functions.Add("ISERR",      126,1,1,1,0);
            functions.Add("ISTEXT",     127,1,1,1,0);
            functions.Add("ISNUMBER",   128,1,1,1,0);
            functions.Add("ISBLANK",    129,1,1,1,0);
            functions.Add("T",          130,1,1,0,0);
            functions.Add("N",          131,1,1,0,0);
            functions.Add("DATEVALUE",  140,1,1,1,0);
            functions.Add("TIMEVALUE",  141,1,1,1,0);
            functions.Add("SLN",        142,1,3,1,0);
            functions.Add("SYD",        143,1,4,1,0);
            functions.Add("DDB",        144,1,-1,1,0);
            functions.Add("INDIRECT",   148,0,-1,1,1);
            functions.Add("CALL",       150,1,-1,1,0);
            functions.Add("CLEAN",      162,1,1,1,0);
            // MDETERM starts the group whose fifth column is 2. The group is MDETERM, MINVERSE,
            // MMULT, SUMPRODUCT, the contiguous block from SUMXMY2 (303) to PROB (317), and MODE
            // (330). All other entries use 0 or 1 there.
            functions.Add("MDETERM",    163,1,1,2,0);
            functions.Add("MINVERSE",   164,2,1,2,0);
            functions.Add("MMULT",      165,2,2,2,0);
            functions.Add("IPMT",       167,1,-1,1,0);
            functions.Add("PPMT",       168,1,-1,1,0);
            functions.Add("COUNTA",     169,1,-1,0,0);
            functions.Add("PRODUCT",    183,1,-1,0,0);
            functions.Add("FACT",       184,1,1,1,0);
            functions.Add("DPRODUCT",   189,1,3,0,0);
            functions.Add("ISNONTEXT",  190,1,1,1,0);
            functions.Add("STDEVP",     193,1,-1,0,0);
            functions.Add("VARP",       194,1,-1,0,0);
            functions.Add("DSTDEVP",    195,1,3,0,0);
            functions.Add("DVARP",      196,1,3,0,0);
            functions.Add("TRUNC",      197,1,-1,1,0);
            functions.Add("ISLOGICAL",  198,1,1,1,0);
            functions.Add("DCOUNTA",    199,1,3,0,0);
            functions.Add("ROUNDUP",    212,1,2,1,0);
            functions.Add("ROUNDDOWN",  213,1,2,1,0);
            // RANK is the only entry with a third-column value of 0 that also passes an array.
            functions.Add("RANK",       216,0,-1,0,0,new int[]{1,0,1});
            functions.Add("ADDRESS",    219,1,-1,1,0);
            functions.Add("DAYS360",    220,1,-1,1,0);
            functions.Add("TODAY",      221,1,0,1,1);
            functions.Add("VDB",        222,1,-1,1,0);
            functions.Add("MEDIAN",     227,1,-1,0,0);
            functions.Add("SUMPRODUCT", 228,1,-1,2,0);
            functions.Add("SINH",       229,1,1,1,0);
            functions.Add("COSH",       230,1,1,1,0);
            functions.Add("TANH",       231,1,1,1,0);
            functions.Add("ASINH",      232,1,1,1,0);
            functions.Add("ACOSH",      233,1,1,1,0);
            functions.Add("ATANH",      234,1,1,1,0);
            functions.Add("DGET",       235,1,3,0,0);
            functions.Add("INFO",       244,1,1,1,1);
            functions.Add("DB",         247,1,-1,1,0);
            functions.Add("FREQUENCY",  252,2,2,0,0);
            functions.Add("ERROR.TYPE", 261,1,1,1,0);
            functions.Add("REGISTER.ID",267,1,-1,1,0);
            functions.Add("AVEDEV",     269,1,-1,0,0);
            functions.Add("BETADIST",   270,1,-1,1,0);
            functions.Add("GAMMALN",    271,1,1,1,0);
            functions.Add("BETAINV",    272,1,-1,1,0);
            functions.Add("BINOMDIST",  273,1,4,1,0);
            functions.Add("CHIDIST",    274,1,2,1,0);
            functions.Add("CHIINV",     275,1,2,1,0);
            functions.Add("COMBIN",     276,1,2,1,0);
            functions.Add("CONFIDENCE", 277,1,3,1,0);
            functions.Add("CRITBINOM",  278,1,3,1,0);
            functions.Add("EVEN",       279,1,1,1,0);
            functions.Add("EXPONDIST",  280,1,3,1,0);
            functions.Add("FDIST",      281,1,3,1,0);
            functions.Add("FINV",       282,1,3,1,0);
            functions.Add("FISHER",     283,1,1,1,0);
            functions.Add("FISHERINV",  284,1,1,1,0);
            functions.Add("FLOOR",      285,1,2,1,0);
            functions.Add("GAMMADIST",  286,1,4,1,0);
            functions.Add("GAMMAINV",   287,1,3,1,0);
            functions.Add("CEILING",    288,1,2,1,0);
            functions.Add("HYPGEOMDIST",289,1,4,1,0);
            functions.Add("LOGNORMDIST",290,1,3,1,0);
            functions.Add("LOGINV",     291,1,3,1,0);
            functions.Add("NEGBINOMDIST",292,1,3,1,0);
            functions.Add("NORMDIST",   293,1,4,1,0);
            functions.Add("NORMSDIST",  294,1,1,1,0);
            functions.Add("NORMINV",    295,1,3,1,0);
            functions.Add("NORMSINV",   296,1,1,1,0);
            functions.Add("STANDARDIZE",297,1,3,1,0);
            functions.Add("ODD",        298,1,1,1,0);
            functions.Add("PERMUT",     299,1,2,1,0);
            functions.Add("POISSON",    300,1,3,1,0);
            functions.Add("TDIST",      301,1,3,1,0);
            functions.Add("WEIBULL",    302,1,4,1,0);
            // Indices 303 to 317 are contiguous and all use 2 in the fifth column. Inserting an
            // entry inside this range would need an index that is not already taken.
            functions.Add("SUMXMY2",    303,1,2,2,0);
            functions.Add("SUMX2MY2",   304,1,2,2,0);
            functions.Add("SUMX2PY2",   305,1,2,2,0);
            functions.Add("CHITEST",    306,1,2,2,0);
            functions.Add("CORREL",     307,1,2,2,0);
            functions.Add("COVAR",      308,1,2,2,0);
            functions.Add("FORECAST",   309,1,3,2,0);
            functions.Add("FTEST",      310,1,2,2,0);
            functions.Add("INTERCEPT",  311,1,2,2,0);
            functions.Add("PEARSON",    312,1,2,2,0);
            functions.Add("RSQ",        313,1,2,2,0);
            functions.Add("STEYX",      314,1,2,2,0);
            functions.Add("SLOPE",      315,1,2,2,0);
            functions.Add("TTEST",      316,1,4,2,0);
            functions.Add("PROB",       317,1,-1,2,0);
            functions.Add("DEVSQ",      318,1,-1,0,0);
            functions.Add("GEOMEAN",    319,1,-1,0,0);
            functions.Add("HARMEAN",    320,1,-1,0,0);
            functions.Add("SUMSQ",      321,1,-1,0,0);
            functions.Add("KURT",       322,1,-1,0,0);
            functions.Add("SKEW",       323,1,-1,0,0);
            functions.Add("ZTEST",      324,1,-1,0,0);
            functions.Add("LARGE",      325,1,2,0,0);
            functions.Add("SMALL",      326,1,2,0,0);
            functions.Add("QUARTILE",   327,1,2,0,0);
            functions.Add("PERCENTILE", 328,1,2,0,0);
            functions.Add("PERCENTRANK",329,1,-1,0,0);
            functions.Add("MODE",       330,1,-1,2,0);
            functions.Add("TRIMMEAN",   331,1,2,0,0);
            functions.Add("TINV",       332,1,2,1,0);
            functions.Add("CONCATENATE",336,1,-1,1,0);
            functions.Add("POWER",      337,1,2,1,0);
            functions.Add("RADIANS",    342,1,1,1,0);
            functions.Add("DEGREES",    343,1,1,1,0);
            // SUBTOTAL through COUNTBLANK (344 to 347) and HYPERLINK through VARA (359 to 367) are
            // further contiguous runs, separated by ROMAN at 354.
            functions.Add("SUBTOTAL",   344,1,-1,0,0);
            functions.Add("SUMIF",      345,1,-1,0,0);
            functions.Add("COUNTIF",    346,1,2,0,0);
            functions.Add("COUNTBLANK", 347,1,1,0,0);
            functions.Add("ROMAN",      354,1,-1,1,0);
            functions.Add("HYPERLINK",  359,1,-1,1,0);
            functions.Add("PHONETIC",   360,1,-1,1,0);
            functions.Add("AVERAGEA",   361,1,-1,0,0);
            functions.Add("MAXA",       362,1,-1,0,0);
            functions.Add("MINA",       363,1,-1,0,0);
            functions.Add("STDEVPA",    364,1,-1,0,0);
            functions.Add("VARPA",      365,1,-1,0,0);
            functions.Add("STDEVA",     366,1,-1,0,0);
            functions.Add("VARA",       367,1,-1,0,0);
            // The list is returned fully populated. Adding, removing or renumbering a function
            // means editing the calls above, since there is no other data source.
            return functions;
        }
    }
}
