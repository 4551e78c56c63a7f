/*
 * Builds one process-wide table of IdentifiedItem records when the type is first used, and lets
 * callers find a record by its numeric id or by its name. Each record gets an id, a name fetched
 * from EmbeddedStrings, a FieldKind2, an ItemScope and, in many entries, a trailing byte passed to
 * IdentifiedItem. The private constructor sends every entry through Register, which writes the
 * same object into an id-keyed table and a name-keyed table. Once every entry is registered, the
 * constructor copies each item's name into a list. No shown member changes the tables after the
 * constructor returns; readers only look entries up.
 */
using System;
using System.Xml.XPath;
using System.Text;
using System.Security;
using System.Collections;
using System.Resources;
using System.Security.Cryptography;
using SkiaSharp;
using System.Collections.Concurrent;

#pragma warning disable CS0162, CS0219, CS0414

/// <summary>
/// Sealed, with a private constructor and a single static instance, so the tables below are filled
/// exactly once per process and shared by every caller of GetInstance.
/// </summary>
internal sealed class ItemRegistry {
    /// <summary>
    /// Maps a boxed ushort id to its IdentifiedItem. The key is stored as a boxed ushort, and
    /// Hashtable compares keys with Equals, so a lookup only hits with a ushort key. A boxed int 20
    /// is not equal to a boxed ushort 20, which is why the indexer takes a ushort.
    /// </summary>
    private readonly System.Collections.Hashtable itemsById = new System.Collections.Hashtable();
    /// <summary>
    /// Maps the name string exactly as passed to Register onto the same IdentifiedItem object held
    /// in itemsById. Because Hashtable's default comparer is case-sensitive, the key is the
    /// registered spelling.
    /// </summary>
    private readonly System.Collections.Hashtable itemsByName = new System.Collections.Hashtable();
    /// <summary>
    /// Filled only at the end of the constructor, with one name per entry left in itemsById. Its
    /// order follows Hashtable enumeration, not the order of the Register calls.
    /// </summary>
    private readonly System.Collections.ArrayList names = new System.Collections.ArrayList();
    /// <summary>
    /// Runs once, from the static field initializer below. The instance field initializers above
    /// run before this body, so both Hashtables already exist when the first Register call writes
    /// to them. An exception thrown here, for instance by EmbeddedStrings.GetString, surfaces as a
    /// TypeInitializationException on first use of the type.
    /// </summary>
    private ItemRegistry() {
        // Each call constructs one item and adds it under both keys. The third argument is a
        // FieldKind2 cast from an integer, and every call in this constructor uses either 36 or
        // 68. The fourth is always ItemScope 1. Calls without a fifth argument use the
        // four-parameter overload, which builds the item without passing a flags byte.
        Register(0, EmbeddedStrings.GetString(-1351911528), (FieldKind2)36, (ItemScope)1);
        Register(1, EmbeddedStrings.GetString(-1351912230), (FieldKind2)68, (ItemScope)1);
        Register(2, EmbeddedStrings.GetString(-1351982313), (FieldKind2)68, (ItemScope)1, 1);
        Register(3, EmbeddedStrings.GetString(-1351911781), (FieldKind2)36, (ItemScope)1, 1);
        Register(4, EmbeddedStrings.GetString(-1351911630), (FieldKind2)36, (ItemScope)1);
        Register(5, EmbeddedStrings.GetString(-1351911476), (FieldKind2)36, (ItemScope)1);
        Register(6, EmbeddedStrings.GetString(-1351911466), (FieldKind2)36, (ItemScope)1);
        Register(7, EmbeddedStrings.GetString(-1351911520), (FieldKind2)36, (ItemScope)1);
        Register(8, EmbeddedStrings.GetString(-1351911730), (FieldKind2)36, (ItemScope)1);
        Register(9, EmbeddedStrings.GetString(-1351982326), (FieldKind2)36, (ItemScope)1, 1);
        // This entry passes an explicit 0 for the flags byte and so goes through the
        // five-parameter overload. Entries that omit the argument go through the four-parameter
        // overload instead. Whatever IdentifiedItem does with the missing byte is up to its own
        // constructor, so the two forms are not interchangeable just by reading this file.
        Register(10, EmbeddedStrings.GetString(-1351982273), (FieldKind2)68, (ItemScope)1, 0);
        Register(11, EmbeddedStrings.GetString(-1351982284), (FieldKind2)68, (ItemScope)1);
        Register(12, EmbeddedStrings.GetString(-1351982294), (FieldKind2)36, (ItemScope)1);
        Register(13, EmbeddedStrings.GetString(-1351982242), (FieldKind2)68, (ItemScope)1);
        // The ids are not contiguous. Id 14 is skipped here and registered much later, and gaps
        // such as 53 to 55 have no entry at all. A lookup for a skipped id returns null from the
        // indexer.
        Register(15, EmbeddedStrings.GetString(-1351982253), (FieldKind2)68, (ItemScope)1, 1);
        Register(16, EmbeddedStrings.GetString(-1351982263), (FieldKind2)68, (ItemScope)1, 1);
        Register(17, EmbeddedStrings.GetString(-1351982209), (FieldKind2)68, (ItemScope)1, 1);
        Register(18, EmbeddedStrings.GetString(-1351982219), (FieldKind2)68, (ItemScope)1, 1);
        Register(19, EmbeddedStrings.GetString(-1351982234), (FieldKind2)68, (ItemScope)1, 0);
        Register(20, EmbeddedStrings.GetString(-1351913447), (FieldKind2)68, (ItemScope)1, 1);
        Register(21, EmbeddedStrings.GetString(-1351913190), (FieldKind2)68, (ItemScope)1, 1);
        Register(22, EmbeddedStrings.GetString(-1351982177), (FieldKind2)68, (ItemScope)1, 1);
        Register(23, EmbeddedStrings.GetString(-1351982188), (FieldKind2)68, (ItemScope)1, 1);
        Register(24, EmbeddedStrings.GetString(-1351913378), (FieldKind2)68, (ItemScope)1, 1);
        Register(25, EmbeddedStrings.GetString(-1351982200), (FieldKind2)68, (ItemScope)1, 1);
        Register(26, EmbeddedStrings.GetString(-1351982146), (FieldKind2)68, (ItemScope)1, 1);
        Register(27, EmbeddedStrings.GetString(-1351911614), (FieldKind2)68, (ItemScope)1, 2);
        Register(28, EmbeddedStrings.GetString(-1351982155), (FieldKind2)68, (ItemScope)1);
        Register(29, EmbeddedStrings.GetString(-1351911540), (FieldKind2)36, (ItemScope)1);
        Register(30, EmbeddedStrings.GetString(-1351913472), (FieldKind2)68, (ItemScope)1, 2);
        Register(31, EmbeddedStrings.GetString(-1351911552), (FieldKind2)68, (ItemScope)1, 3);
        Register(32, EmbeddedStrings.GetString(-1351911863), (FieldKind2)68, (ItemScope)1, 1);
        Register(33, EmbeddedStrings.GetString(-1351911851), (FieldKind2)68, (ItemScope)1, 1);
        Register(34, EmbeddedStrings.GetString(-1351879533), (FieldKind2)68, (ItemScope)1, 0);
        Register(35, EmbeddedStrings.GetString(-1351913337), (FieldKind2)68, (ItemScope)1, 0);
        Register(36, EmbeddedStrings.GetString(-1351912218), (FieldKind2)36, (ItemScope)1);
        Register(37, EmbeddedStrings.GetString(-1351912250), (FieldKind2)36, (ItemScope)1);
        Register(38, EmbeddedStrings.GetString(-1351912193), (FieldKind2)68, (ItemScope)1, 1);
        Register(39, EmbeddedStrings.GetString(-1351982170), (FieldKind2)68, (ItemScope)1, 2);
        Register(40, EmbeddedStrings.GetString(-1351982116), (FieldKind2)36, (ItemScope)1, 3);
        Register(41, EmbeddedStrings.GetString(-1351982127), (FieldKind2)36, (ItemScope)1, 3);
        Register(42, EmbeddedStrings.GetString(-1351982140), (FieldKind2)36, (ItemScope)1, 3);
        Register(43, EmbeddedStrings.GetString(-1351982089), (FieldKind2)36, (ItemScope)1, 3);
        Register(44, EmbeddedStrings.GetString(-1351982102), (FieldKind2)36, (ItemScope)1, 3);
        Register(45, EmbeddedStrings.GetString(-1351982111), (FieldKind2)36, (ItemScope)1, 3);
        Register(46, EmbeddedStrings.GetString(-1351982574), (FieldKind2)36, (ItemScope)1);
        Register(47, EmbeddedStrings.GetString(-1351982584), (FieldKind2)36, (ItemScope)1);
        Register(48, EmbeddedStrings.GetString(-1351911822), (FieldKind2)68, (ItemScope)1, 2);
        Register(49, EmbeddedStrings.GetString(-1351982529), (FieldKind2)36, (ItemScope)1);
        Register(50, EmbeddedStrings.GetString(-1351982544), (FieldKind2)36, (ItemScope)1);
        Register(51, EmbeddedStrings.GetString(-1351982556), (FieldKind2)36, (ItemScope)1);
        Register(52, EmbeddedStrings.GetString(-1351982503), (FieldKind2)36, (ItemScope)1);
        Register(56, EmbeddedStrings.GetString(-1351911805), (FieldKind2)68, (ItemScope)1);
        Register(57, EmbeddedStrings.GetString(-1351911752), (FieldKind2)68, (ItemScope)1);
        Register(58, EmbeddedStrings.GetString(-1351982518), (FieldKind2)68, (ItemScope)1);
        Register(59, EmbeddedStrings.GetString(-1351911795), (FieldKind2)68, (ItemScope)1);
        Register(60, EmbeddedStrings.GetString(-1351982527), (FieldKind2)68, (ItemScope)1);
        Register(61, EmbeddedStrings.GetString(-1351982476), (FieldKind2)36, (ItemScope)1, 3);
        Register(62, EmbeddedStrings.GetString(-1351982485), (FieldKind2)36, (ItemScope)1);
        Register(63, EmbeddedStrings.GetString(-1351912237), (FieldKind2)68, (ItemScope)1, 0);
        Register(64, EmbeddedStrings.GetString(-1351913024), (FieldKind2)68, (ItemScope)1);
        Register(65, EmbeddedStrings.GetString(-1351911688), (FieldKind2)68, (ItemScope)1, 3);
        Register(66, EmbeddedStrings.GetString(-1351982495), (FieldKind2)68, (ItemScope)1, 3);
        Register(67, EmbeddedStrings.GetString(-1351913077), (FieldKind2)68, (ItemScope)1, 1);
        Register(68, EmbeddedStrings.GetString(-1351913065), (FieldKind2)68, (ItemScope)1, 1);
        Register(69, EmbeddedStrings.GetString(-1351913120), (FieldKind2)68, (ItemScope)1, 1);
        Register(71, EmbeddedStrings.GetString(-1351913087), (FieldKind2)68, (ItemScope)1, 1);
        Register(72, EmbeddedStrings.GetString(-1351982444), (FieldKind2)68, (ItemScope)1, 1);
        Register(73, EmbeddedStrings.GetString(-1351982455), (FieldKind2)68, (ItemScope)1, 1);
        Register(74, EmbeddedStrings.GetString(-1351913036), (FieldKind2)68, (ItemScope)1, 0);
        Register(75, EmbeddedStrings.GetString(-1351982406), (FieldKind2)36, (ItemScope)1, 1);
        Register(76, EmbeddedStrings.GetString(-1351911717), (FieldKind2)36, (ItemScope)1, 1);
        Register(77, EmbeddedStrings.GetString(-1351982418), (FieldKind2)36, (ItemScope)1, 1);
        Register(78, EmbeddedStrings.GetString(-1351912972), (FieldKind2)36, (ItemScope)1);
        Register(82, EmbeddedStrings.GetString(-1351911665), (FieldKind2)68, (ItemScope)1);
        Register(86, EmbeddedStrings.GetString(-1351911809), (FieldKind2)68, (ItemScope)1, 1);
        Register(97, EmbeddedStrings.GetString(-1351982432), (FieldKind2)68, (ItemScope)1, 2);
        Register(98, EmbeddedStrings.GetString(-1351982380), (FieldKind2)68, (ItemScope)1, 1);
        Register(99, EmbeddedStrings.GetString(-1351982389), (FieldKind2)68, (ItemScope)1, 1);
        Register(100, EmbeddedStrings.GetString(-1351982338), (FieldKind2)68, (ItemScope)1);
        Register(105, EmbeddedStrings.GetString(-1351982349), (FieldKind2)36, (ItemScope)1, 1);
        Register(109, EmbeddedStrings.GetString(-1351982361), (FieldKind2)68, (ItemScope)1);
        Register(111, EmbeddedStrings.GetString(-1351979747), (FieldKind2)68, (ItemScope)1, 1);
        Register(112, EmbeddedStrings.GetString(-1351913430), (FieldKind2)68, (ItemScope)1, 1);
        Register(113, EmbeddedStrings.GetString(-1351913096), (FieldKind2)68, (ItemScope)1, 1);
        Register(114, EmbeddedStrings.GetString(-1351979760), (FieldKind2)68, (ItemScope)1, 1);
        Register(115, EmbeddedStrings.GetString(-1351911894), (FieldKind2)68, (ItemScope)1);
        Register(116, EmbeddedStrings.GetString(-1351911903), (FieldKind2)68, (ItemScope)1);
        Register(117, EmbeddedStrings.GetString(-1351979771), (FieldKind2)68, (ItemScope)1, 2);
        Register(118, EmbeddedStrings.GetString(-1351911881), (FieldKind2)68, (ItemScope)1, 1);
        Register(119, EmbeddedStrings.GetString(-1351979719), (FieldKind2)68, (ItemScope)1, 4);
        Register(120, EmbeddedStrings.GetString(-1351913141), (FieldKind2)68, (ItemScope)1);
        Register(121, EmbeddedStrings.GetString(-1351979733), (FieldKind2)68, (ItemScope)1, 1);
        Register(124, EmbeddedStrings.GetString(-1351911507), (FieldKind2)68, (ItemScope)1);
        Register(126, EmbeddedStrings.GetString(-1351979682), (FieldKind2)68, (ItemScope)1, 1);
        Register(127, EmbeddedStrings.GetString(-1351912203), (FieldKind2)68, (ItemScope)1, 1);
        Register(128, EmbeddedStrings.GetString(-1351911652), (FieldKind2)68, (ItemScope)1, 1);
        Register(129, EmbeddedStrings.GetString(-1351979694), (FieldKind2)68, (ItemScope)1, 1);
        Register(130, EmbeddedStrings.GetString(-1352067171), (FieldKind2)36, (ItemScope)1, 1);
        Register(131, EmbeddedStrings.GetString(-1351923103), (FieldKind2)36, (ItemScope)1, 1);
        Register(140, EmbeddedStrings.GetString(-1351979708), (FieldKind2)68, (ItemScope)1, 1);
        Register(141, EmbeddedStrings.GetString(-1351979660), (FieldKind2)68, (ItemScope)1, 1);
        Register(142, EmbeddedStrings.GetString(-1351979676), (FieldKind2)68, (ItemScope)1, 3);
        Register(143, EmbeddedStrings.GetString(-1351979622), (FieldKind2)68, (ItemScope)1, 4);
        Register(144, EmbeddedStrings.GetString(-1351979632), (FieldKind2)68, (ItemScope)1);
        Register(148, EmbeddedStrings.GetString(-1351979642), (FieldKind2)68, (ItemScope)1);
        Register(162, EmbeddedStrings.GetString(-1351979591), (FieldKind2)68, (ItemScope)1, 1);
        Register(167, EmbeddedStrings.GetString(-1351911759), (FieldKind2)68, (ItemScope)1);
        Register(168, EmbeddedStrings.GetString(-1351911772), (FieldKind2)68, (ItemScope)1);
        Register(169, EmbeddedStrings.GetString(-1351911562), (FieldKind2)36, (ItemScope)1);
        Register(183, EmbeddedStrings.GetString(-1351979603), (FieldKind2)36, (ItemScope)1);
        Register(184, EmbeddedStrings.GetString(-1351979553), (FieldKind2)68, (ItemScope)1, 1);
        Register(191, EmbeddedStrings.GetString(-1351979566), (FieldKind2)36, (ItemScope)1, 3);
        Register(192, EmbeddedStrings.GetString(-1351979579), (FieldKind2)68, (ItemScope)1, 1);
        Register(193, EmbeddedStrings.GetString(-1351979531), (FieldKind2)36, (ItemScope)1);
        Register(194, EmbeddedStrings.GetString(-1351979546), (FieldKind2)36, (ItemScope)1);
        Register(195, EmbeddedStrings.GetString(-1351980003), (FieldKind2)36, (ItemScope)1, 3);
        Register(196, EmbeddedStrings.GetString(-1351980017), (FieldKind2)36, (ItemScope)1, 3);
        Register(198, EmbeddedStrings.GetString(-1351980029), (FieldKind2)68, (ItemScope)1, 1);
        Register(199, EmbeddedStrings.GetString(-1351979981), (FieldKind2)36, (ItemScope)1, 3);
        Register(204, EmbeddedStrings.GetString(-1351979995), (FieldKind2)68, (ItemScope)1);
        Register(205, EmbeddedStrings.GetString(-1351979948), (FieldKind2)68, (ItemScope)1);
        Register(206, EmbeddedStrings.GetString(-1351979960), (FieldKind2)68, (ItemScope)1);
        Register(207, EmbeddedStrings.GetString(-1351979910), (FieldKind2)68, (ItemScope)1, 4);
        Register(208, EmbeddedStrings.GetString(-1351979923), (FieldKind2)68, (ItemScope)1);
        Register(209, EmbeddedStrings.GetString(-1351979935), (FieldKind2)68, (ItemScope)1);
        Register(210, EmbeddedStrings.GetString(-1351979886), (FieldKind2)68, (ItemScope)1, 3);
        Register(211, EmbeddedStrings.GetString(-1351979895), (FieldKind2)68, (ItemScope)1, 1);
        Register(212, EmbeddedStrings.GetString(-1351911600), (FieldKind2)68, (ItemScope)1, 2);
        Register(213, EmbeddedStrings.GetString(-1351979844), (FieldKind2)68, (ItemScope)1, 2);
        Register(214, EmbeddedStrings.GetString(-1351979860), (FieldKind2)68, (ItemScope)1, 1);
        Register(215, EmbeddedStrings.GetString(-1351979870), (FieldKind2)68, (ItemScope)1, 1);
        // Id 197 is registered out of numeric order, after 215. Because both tables are
        // hash-keyed, registration order does not affect lookups. It matters only when two calls
        // share an id or a name, because the later call then replaces the earlier entry.
        Register(197, EmbeddedStrings.GetString(-1351979815), (FieldKind2)68, (ItemScope)1);
        Register(219, EmbeddedStrings.GetString(-1352031328), (FieldKind2)68, (ItemScope)1);
        Register(221, EmbeddedStrings.GetString(-1351913108), (FieldKind2)68, (ItemScope)1, 0);
        Register(222, EmbeddedStrings.GetString(-1351979827), (FieldKind2)68, (ItemScope)1);
        Register(227, EmbeddedStrings.GetString(-1351979837), (FieldKind2)36, (ItemScope)1);
        Register(229, EmbeddedStrings.GetString(-1351979788), (FieldKind2)68, (ItemScope)1, 1);
        Register(230, EmbeddedStrings.GetString(-1351979797), (FieldKind2)68, (ItemScope)1, 1);
        Register(231, EmbeddedStrings.GetString(-1351979234), (FieldKind2)68, (ItemScope)1, 1);
        Register(232, EmbeddedStrings.GetString(-1351979243), (FieldKind2)68, (ItemScope)1, 1);
        Register(233, EmbeddedStrings.GetString(-1351979255), (FieldKind2)68, (ItemScope)1, 1);
        Register(234, EmbeddedStrings.GetString(-1351979203), (FieldKind2)68, (ItemScope)1, 1);
        Register(235, EmbeddedStrings.GetString(-1351979215), (FieldKind2)36, (ItemScope)1, 3);
        Register(244, EmbeddedStrings.GetString(-1351979228), (FieldKind2)68, (ItemScope)1, 1);
        // Id 14 finally gets its entry here. Since no earlier call used 14, this adds a new key
        // rather than overwriting one.
        Register(14, EmbeddedStrings.GetString(-1351979173), (FieldKind2)68, (ItemScope)1, 2);
        Register(216, EmbeddedStrings.GetString(-1351913417), (FieldKind2)68, (ItemScope)1);
        Register(247, EmbeddedStrings.GetString(-1351979185), (FieldKind2)68, (ItemScope)1);
        Register(269, EmbeddedStrings.GetString(-1351979196), (FieldKind2)36, (ItemScope)1);
        Register(270, EmbeddedStrings.GetString(-1351979143), (FieldKind2)68, (ItemScope)1);
        Register(271, EmbeddedStrings.GetString(-1351979160), (FieldKind2)68, (ItemScope)1, 1);
        Register(272, EmbeddedStrings.GetString(-1351979110), (FieldKind2)68, (ItemScope)1);
        Register(273, EmbeddedStrings.GetString(-1351979124), (FieldKind2)68, (ItemScope)1, 4);
        Register(274, EmbeddedStrings.GetString(-1351979076), (FieldKind2)68, (ItemScope)1, 2);
        Register(275, EmbeddedStrings.GetString(-1351979087), (FieldKind2)68, (ItemScope)1, 2);
        Register(276, EmbeddedStrings.GetString(-1351979102), (FieldKind2)68, (ItemScope)1, 2);
        Register(277, EmbeddedStrings.GetString(-1351979049), (FieldKind2)68, (ItemScope)1, 3);
        Register(278, EmbeddedStrings.GetString(-1351979068), (FieldKind2)68, (ItemScope)1, 3);
        Register(279, EmbeddedStrings.GetString(-1351979020), (FieldKind2)68, (ItemScope)1, 1);
        Register(280, EmbeddedStrings.GetString(-1351979029), (FieldKind2)68, (ItemScope)1, 3);
        Register(281, EmbeddedStrings.GetString(-1351911924), (FieldKind2)68, (ItemScope)1, 3);
        Register(282, EmbeddedStrings.GetString(-1351911936), (FieldKind2)68, (ItemScope)1, 3);
        Register(283, EmbeddedStrings.GetString(-1351979493), (FieldKind2)68, (ItemScope)1, 1);
        Register(284, EmbeddedStrings.GetString(-1351979508), (FieldKind2)68, (ItemScope)1, 1);
        Register(285, EmbeddedStrings.GetString(-1351979460), (FieldKind2)68, (ItemScope)1, 2);
        Register(286, EmbeddedStrings.GetString(-1351979472), (FieldKind2)68, (ItemScope)1, 4);
        Register(287, EmbeddedStrings.GetString(-1351979488), (FieldKind2)68, (ItemScope)1, 3);
        Register(288, EmbeddedStrings.GetString(-1351979437), (FieldKind2)68, (ItemScope)1, 2);
        Register(289, EmbeddedStrings.GetString(-1351979451), (FieldKind2)68, (ItemScope)1, 4);
        Register(290, EmbeddedStrings.GetString(-1351979405), (FieldKind2)68, (ItemScope)1, 3);
        Register(291, EmbeddedStrings.GetString(-1351979420), (FieldKind2)68, (ItemScope)1, 3);
        Register(292, EmbeddedStrings.GetString(-1351979373), (FieldKind2)68, (ItemScope)1, 3);
        // This call and the next pass the same argument to EmbeddedStrings.GetString. If both
        // return the same name, itemsByName ends up pointing at the item for 294, because the
        // later assignment replaces the key. Both ids still keep their own entries in itemsById.
        Register(293, EmbeddedStrings.GetString(-1351979390), (FieldKind2)68, (ItemScope)1, 4);
        Register(294, EmbeddedStrings.GetString(-1351979390), (FieldKind2)68, (ItemScope)1, 1);
        Register(295, EmbeddedStrings.GetString(-1351979342), (FieldKind2)68, (ItemScope)1, 3);
        Register(296, EmbeddedStrings.GetString(-1351979356), (FieldKind2)68, (ItemScope)1, 1);
        Register(297, EmbeddedStrings.GetString(-1351979308), (FieldKind2)68, (ItemScope)1, 3);
        Register(298, EmbeddedStrings.GetString(-1351979326), (FieldKind2)68, (ItemScope)1, 1);
        Register(299, EmbeddedStrings.GetString(-1351979272), (FieldKind2)68, (ItemScope)1, 2);
        Register(300, EmbeddedStrings.GetString(-1351979283), (FieldKind2)68, (ItemScope)1, 3);
        Register(301, EmbeddedStrings.GetString(-1351980769), (FieldKind2)68, (ItemScope)1, 3);
        Register(302, EmbeddedStrings.GetString(-1351980781), (FieldKind2)68, (ItemScope)1, 4);
        Register(318, EmbeddedStrings.GetString(-1351980795), (FieldKind2)36, (ItemScope)1);
        Register(319, EmbeddedStrings.GetString(-1351980743), (FieldKind2)36, (ItemScope)1);
        Register(320, EmbeddedStrings.GetString(-1351980757), (FieldKind2)36, (ItemScope)1);
        Register(321, EmbeddedStrings.GetString(-1351911588), (FieldKind2)36, (ItemScope)1);
        Register(322, EmbeddedStrings.GetString(-1351980707), (FieldKind2)36, (ItemScope)1);
        Register(323, EmbeddedStrings.GetString(-1351980720), (FieldKind2)36, (ItemScope)1);
        Register(324, EmbeddedStrings.GetString(-1351980729), (FieldKind2)36, (ItemScope)1);
        Register(325, EmbeddedStrings.GetString(-1351980677), (FieldKind2)36, (ItemScope)1, 2);
        Register(326, EmbeddedStrings.GetString(-1351980689), (FieldKind2)36, (ItemScope)1, 2);
        Register(327, EmbeddedStrings.GetString(-1351980701), (FieldKind2)36, (ItemScope)1, 2);
        Register(328, EmbeddedStrings.GetString(-1351980654), (FieldKind2)36, (ItemScope)1, 2);
        Register(329, EmbeddedStrings.GetString(-1351980669), (FieldKind2)36, (ItemScope)1);
        Register(330, EmbeddedStrings.GetString(-1351980623), (FieldKind2)36, (ItemScope)1);
        Register(331, EmbeddedStrings.GetString(-1351980636), (FieldKind2)36, (ItemScope)1, 2);
        Register(332, EmbeddedStrings.GetString(-1351980585), (FieldKind2)68, (ItemScope)1, 2);
        // Ids 70, 101, 102 and 220 are registered late, like 14 and 197. Each is new to itemsById,
        // so none of them replaces an earlier item.
        Register(70, EmbeddedStrings.GetString(-1351980598), (FieldKind2)68, (ItemScope)1);
        Register(101, EmbeddedStrings.GetString(-1351913010), (FieldKind2)68, (ItemScope)1);
        Register(102, EmbeddedStrings.GetString(-1351913173), (FieldKind2)68, (ItemScope)1);
        Register(220, EmbeddedStrings.GetString(-1351980548), (FieldKind2)68, (ItemScope)1);
        Register(336, EmbeddedStrings.GetString(-1351913123), (FieldKind2)68, (ItemScope)1);
        Register(337, EmbeddedStrings.GetString(-1351913460), (FieldKind2)68, (ItemScope)1, 2);
        Register(342, EmbeddedStrings.GetString(-1351980562), (FieldKind2)68, (ItemScope)1, 1);
        Register(343, EmbeddedStrings.GetString(-1351980576), (FieldKind2)68, (ItemScope)1, 1);
        Register(344, EmbeddedStrings.GetString(-1351981038), (FieldKind2)68, (ItemScope)1);
        Register(345, EmbeddedStrings.GetString(-1351911640), (FieldKind2)36, (ItemScope)1);
        Register(346, EmbeddedStrings.GetString(-1351911680), (FieldKind2)36, (ItemScope)1, 2);
        Register(347, EmbeddedStrings.GetString(-1351911573), (FieldKind2)36, (ItemScope)1, 1);
        Register(350, EmbeddedStrings.GetString(-1351981051), (FieldKind2)68, (ItemScope)1, 4);
        Register(351, EmbeddedStrings.GetString(-1351913046), (FieldKind2)68, (ItemScope)1, 3);
        Register(352, EmbeddedStrings.GetString(-1351980999), (FieldKind2)68, (ItemScope)1, 1);
        Register(353, EmbeddedStrings.GetString(-1351981018), (FieldKind2)68, (ItemScope)1, 2);
        Register(354, EmbeddedStrings.GetString(-1351966810), (FieldKind2)68, (ItemScope)1);
        Register(359, EmbeddedStrings.GetString(-1351980971), (FieldKind2)68, (ItemScope)1);
        Register(360, EmbeddedStrings.GetString(-1351980987), (FieldKind2)36, (ItemScope)1, 1);
        // The name argument here repeats the one used for id 5. If both resolve to the same
        // string, FindByName for that name returns the id 361 item, while this[5] still returns
        // the id 5 item.
        Register(361, EmbeddedStrings.GetString(-1351911476), (FieldKind2)36, (ItemScope)1);
        Register(362, EmbeddedStrings.GetString(-1351980940), (FieldKind2)36, (ItemScope)1);
        Register(363, EmbeddedStrings.GetString(-1351980949), (FieldKind2)36, (ItemScope)1);
        Register(364, EmbeddedStrings.GetString(-1351980898), (FieldKind2)36, (ItemScope)1);
        Register(365, EmbeddedStrings.GetString(-1351980912), (FieldKind2)36, (ItemScope)1);
        Register(366, EmbeddedStrings.GetString(-1351980924), (FieldKind2)36, (ItemScope)1);
        Register(367, EmbeddedStrings.GetString(-1351980871), (FieldKind2)36, (ItemScope)1);
        // Runs after every Register call, so the list reflects the final contents of itemsById. An
        // id registered twice would contribute only its last item. Two ids sharing a name
        // contribute that name twice, because entries are counted per id, not per name.
        foreach (IdentifiedItem item in itemsById.Values) {
            names.Add(item.GetName());
        }
    }
    /// <summary>
    /// Initialized by a static field initializer, so the constructor runs when the type is first
    /// touched, before GetInstance can return. The field is never reassigned in the shown code.
    /// </summary>
    private static ItemRegistry instance = new ItemRegistry();
    /// <summary>
    /// Returns the same object on every call, so all callers share one pair of lookup tables.
    /// </summary>
    public static ItemRegistry GetInstance() {
        return instance;
    }
    /// <summary>
    /// Read-only lookup by numeric id. Constant int arguments in the ushort range convert
    /// implicitly, so this[20] searches for the boxed ushort 20 that Register stored.
    /// </summary>
    public IdentifiedItem this[ushort id] {
        get {
            // A missing key makes Hashtable return null, and the as cast also yields null for
            // anything that is not an IdentifiedItem. Callers therefore get null for unknown ids
            // such as 53 instead of an exception.
            return itemsById[id] as IdentifiedItem;
        }
    }
    /// <summary>
    /// Uppercases the query with String.ToUpper, which uses the current culture, and then does a
    /// case-sensitive Hashtable lookup against the names as registered. A call with "abc" searches
    /// for the key "ABC". A null name throws from ToUpper before any lookup happens, and an
    /// unmatched name returns null.
    /// </summary>
    public IdentifiedItem FindByName(string name) {
        return itemsByName[name.ToUpper()] as IdentifiedItem;
    }
    /// <summary>
    /// Returns true exactly when FindByName finds an entry, so it follows the same uppercasing rule
    /// and also throws on a null name.
    /// </summary>
    public bool ContainsName(string name) {
        return FindByName(name) != null;
    }
    /// <summary>
    /// Creates one IdentifiedItem and stores that same object under both its id and its name. The
    /// indexer assignments replace any existing key rather than throwing, as Hashtable.Add would.
    /// If an id or name repeats, the later call wins in that table while the other table may keep
    /// the earlier item.
    /// </summary>
    private void Register(ushort id, string name, FieldKind2 kind, ItemScope scope, byte flags) {
        IdentifiedItem item = new IdentifiedItem(id, name, kind, scope, flags);
        itemsById[id] = item;
        // The name goes in as given, without the uppercasing FindByName applies to its argument.
        // An item is reachable by name only when its registered name equals the uppercased form of
        // the query.
        itemsByName[name] = item;
    }
    /// <summary>
    /// Same as the five-parameter overload except that the flags byte is not passed to
    /// IdentifiedItem. Both tables get the new object, and existing keys are replaced just as in
    /// the other overload.
    /// </summary>
    private void Register(ushort id, string name, FieldKind2 kind, ItemScope scope) {
        IdentifiedItem item = new IdentifiedItem(id, name, kind, scope);
        itemsById[id] = item;
        itemsByName[name] = item;
    }
}
