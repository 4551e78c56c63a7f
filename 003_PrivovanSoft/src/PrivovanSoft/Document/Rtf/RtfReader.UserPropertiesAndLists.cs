/*
 * Turns the RTF custom document property groups, the list and list-override tables, and the
 * old-style paragraph numbering keywords into document model objects, through destination classes
 * nested in the RTF reader. Each destination takes keywords in HandleKeyword, receives each
 * finished child destination in HandleDestination, and may finish its own work in BeforeRelease
 * before its parent reads its public fields. List definitions go into the reader's _listTable
 * under their \listid and into the document styles. Overrides look those up by \listid and land in
 * _listOverrideTable under their \ls number, so the list table has to be read first. Level formats
 * built by dest_listlevel are copied into either dest_list or dest_lfolevel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PrivovanSoft.Document.Rtf;

namespace PrivovanSoft.Document.Rtf
{
    /// <summary>
    /// Reads a RTF file.
    /// </summary>
    internal partial class RtfReader : IDocumentReader
    {
        #region Document properties

        private partial class dest_userprops : DestinationBase
        {
            /// <summary>
            /// The type starts as 30, the text case below, and the name starts empty. A value that
            /// arrives before any \proptype is therefore stored as text, and one that arrives
            /// before any \propname is dropped.
            /// </summary>
            public dest_userprops(RtfReader reader)
                : base(reader)
            {
                _proptype = 30; // text
                _propname = "";
            }

            /// <summary>
            /// \proptype without a parameter sets the type to 0. No case in HandleDestination
            /// matches 0, so the following value is discarded. The type is never reset, so a later
            /// property in the same group with no \proptype of its own reuses the previous type.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case RtfCode.proptype:
                        _proptype = parameter ?? 0;
                        return true;
                }
                return base.HandleKeyword(keyword, parameter);
            }

            /// <summary>
            /// The name and the value come from separate child groups, so order matters. A
            /// \propname group only remembers the name, and each \staticval group stores a value
            /// under whichever name was read last.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_propname)
                {
                    _propname = (dest as TextCollector).GetText();
                }
                else if (dest is dest_staticval)
                {
                    // A value with no usable name is skipped entirely, for example one whose
                    // \propname was empty or missing.
                    if (String.IsNullOrWhiteSpace(_propname))
                        return;
                    string staticval = (dest as TextCollector).GetText();
                    // Each branch writes the value through the Custom indexer under the current
                    // name only if parsing succeeds. A value that fails to parse, or an unlisted
                    // type code, leaves Custom untouched.
                    switch (_proptype)
                    {
                        case 3: // integer
                            
                            // int.TryParse uses the current culture, so "42" becomes 42 and "4.2"
                            // fails and is skipped.
                            if (int.TryParse(staticval, out int iVal))
                            {
                                Document.Properties.Custom[_propname] = iVal;
                            }
                            break;

                        case 5: // real number

                            // Double.TryParse uses the current culture's decimal separator, so the
                            // same text can parse differently on different machines.
                            if (Double.TryParse(staticval, out var dVal))
                            {
                                Document.Properties.Custom[_propname] = dVal;
                            }
                            break;

                        case 64: // date and time
                            
                            // DateTime.TryParse is also culture dependent. Text it cannot read is
                            // skipped, not stored as a string.
                            if (DateTime.TryParse(staticval, out DateTime date))
                            {
                                Document.Properties.Custom[_propname] = date;
                            }
                            break;

                        case 11: // boolean

                            // The boolean is expected as integer text: "0" gives false and any
                            // other integer such as "1" or "-1" gives true. Non-numeric text such
                            // as "true" fails the parse and is skipped.
                            if (int.TryParse(staticval, out int bi))
                            {
                                bool b = (bi != 0);
                                Document.Properties.Custom[_propname] = b;
                            }
                            break;

                        case 30: // text

                            // Empty or whitespace-only text is not stored, unlike the numeric
                            // types, where any parsed value is stored.
                            if (!String.IsNullOrWhiteSpace(staticval))
                                Document.Properties.Custom[_propname] = staticval;

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the text of a property name group. dest_userprops reads it with GetText once
        /// the group is finished.
        /// </summary>
        private class dest_propname : TextCollector
        {
            public dest_propname(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects the text of a property value group, which dest_userprops parses according to
        /// the current property type.
        /// </summary>
        private class dest_staticval : TextCollector
        {
            public dest_staticval(RtfReader reader)
                : base(reader)
            {
            }
        }

        #endregion Document properties

        #region List fixes

        /// <summary>
        /// Handles the list table group. Each finished \list child has its ListStyle added to the
        /// document styles and recorded in the reader's _listTable under the list's Id, which list
        /// overrides use later to find it.
        /// </summary>
        private class dest_listtable : DestinationBase
        {
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_list)
                {
                    dest_list list = dest as dest_list;
                    Reader._document.Styles.AddInternal(list.ListStyle, true);
                    Reader._listTable[list.Id] = list.ListStyle;
                }
            }

            /// <summary>
            /// Overridden with an empty body so that nothing runs after this destination is
            /// released.
            /// </summary>
            public override void AfterRelease() { }

            public dest_listtable(RtfReader reader) : base(reader) { }
        }

        /// <summary>
        /// Builds one ListStyle from a \list group. Its \listlevel children fill the style's level
        /// slots in the order they arrive.
        /// </summary>
        private class dest_list : DestinationBase
        {
            public dest_list(RtfReader reader)
                : base(reader)
            {
                _level = 0;
                Id = 0;
                // The placeholder name "List Style" stays in place unless a \listname group
                // supplies non-blank text.
                ListStyle = new ListStyle("List Style");
            }

            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case RtfCode.listid:
                        // A \listid without a parameter gives Id 0, which then becomes the key in
                        // _listTable.
                        Id = parameter ?? 0;
                        return true;
                }
                return base.HandleKeyword(keyword, parameter);
            }

            /// <summary>
            /// Level slots are chosen by arrival order, not by any number in the group. The first
            /// \listlevel fills slot 0, the second slot 1, and so on.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_listlevel)
                {
                    dest_listlevel listlevel = dest as dest_listlevel;

                    ListLevelFormat levelFormat = listlevel.LevelFormat;
                    ListLevelFormat ownerLevelFormat = ListStyle.ListLevelFormats[_level];
                    // The direct data and the character and paragraph formats are cloned, so the
                    // list style does not share format objects with the child's LevelFormat.
                    ownerLevelFormat.SetDirectData(levelFormat.GetDirectData().Clone());
                    
                    // A true restart flag becomes the index of the current slot, a false one
                    // becomes 0, and no flag leaves the slot unchanged. For example, the third
                    // \listlevel with a true flag gets RestartAfterLevel 2.
                    if (listlevel.RestartAfterLevel.HasValue)
                        ownerLevelFormat.RestartAfterLevel = (listlevel.RestartAfterLevel.Value ? _level : 0);

                    ownerLevelFormat.CharacterFormat = levelFormat.CharacterFormat.Clone();
                    ownerLevelFormat.ParagraphFormat = levelFormat.ParagraphFormat.Clone();

                    // When the level named a paragraph style with \s, that style is mapped to this
                    // slot's format in _numberingInParagraphStyles. A later level naming the same
                    // style replaces the entry.
                    if (listlevel.AssociatedStyle != null)
                        Reader._numberingInParagraphStyles[listlevel.AssociatedStyle] = ownerLevelFormat;

                    // RTF files do not provide a property that specifies the maximum number of levels.
                    // Assume the maximum number of levels is 9.
                    if (_level < 8)
                        _level++;
                }
                else if (dest is dest_listname)
                {
                    // Semicolons and spaces are trimmed from both ends, so "Outline; " becomes
                    // "Outline". A name that is blank after trimming keeps the current name.
                    string name = (dest as dest_listname).GetText().Trim(new char[] { ';', ' ' });
                    if (!String.IsNullOrWhiteSpace(name))
                        ListStyle.Name = name;
                }
            }

            /// <summary>
            /// The style being filled. dest_listtable reads it after this group is released.
            /// </summary>
            public ListStyle ListStyle;
            /// <summary>
            /// The list number from \listid. It is 0 if the keyword is missing.
            /// </summary>
            public int Id;
            /// <summary>
            /// Index of the next level slot to fill, from 0 to 8. It stops rising at 8, so any
            /// levels after the ninth keep overwriting slot 8.
            /// </summary>
            private int _level;
        }

        /// <summary>
        /// Gathers one list level's formatting from keywords, nested text groups and the group's
        /// character and paragraph state. Its LevelFormat and RestartAfterLevel are then copied by
        /// dest_list or dest_lfolevel.
        /// </summary>
        private class dest_listlevel : DestinationBase
        {
            public dest_listlevel(RtfReader reader)
                : base(reader)
            {
                // RestartAfterLevel and AssociatedStyle stay null unless \levelnorestart or a
                // matching \s keyword appears.
                LevelFormat = new ListLevelFormat(0);
                RestartAfterLevel = null;
                AssociatedStyle = null;
            }

            /// <summary>
            /// Declared inside the class, so within dest_listlevel this name hides System.Action.
            /// </summary>
            delegate void Action(dest_listlevel d, int? p);

            /// <summary>
            /// One static dispatch table is shared by every instance. Paired keywords such as
            /// \levelnfc and \levelnfcn, or \leveljc and \leveljcn, point to the same handler.
            /// </summary>
            private static Dictionary<string, Action> _actions = new Dictionary<string, Action>()
            {
                { RtfCode.levelstartat, kw_levelstartat },
                { RtfCode.levelnfc, kw_levelnfc },
                { RtfCode.levelnfcn, kw_levelnfc },
                { RtfCode.leveljc, kw_leveljc },
                { RtfCode.leveljcn, kw_leveljc },
                { RtfCode.levellegal, kw_levellegal },
                { RtfCode.levelnorestart, kw_levelnorestart },
                { RtfCode.levelfollow, kw_levelfollow },
                { RtfCode.levelindent, kw_levelindent },
                { RtfCode.levelspace, kw_levelspace },
                { RtfCode.levelold, kw_levelold },
                { RtfCode.s, kw_s },
            };

            /// <summary>
            /// Keywords found in the table are consumed here. Any other keyword falls through to
            /// the base destination.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                Action action;
                if (_actions.TryGetValue(keyword, out action))
                {
                    action(this, parameter);
                    return true;
                }
                return base.HandleKeyword(keyword, parameter);
            }

            private static void kw_levelstartat(dest_listlevel d, int? p)
            {
                // A missing parameter gives a start value of 0.
                d.LevelFormat.StartAt = p ?? 0;
            }

            private static void kw_levelnfc(dest_listlevel d, int? p)
            {
                // A missing parameter counts as 0, that is decimal. Every code not listed below
                // gives NumberStyle.None.
                switch (p ?? 0)
                {
                    case 0: // \levelnfc0 \levelnfcn0: decimal numbering
                    case 5: // \levelnfc5: Chinese numbering
                        d.LevelFormat.NumberStyle = NumberStyle.Decimal;
                        break;
                    case 1: // uppercase roman numbering
                        d.LevelFormat.NumberStyle = NumberStyle.UpperRoman;
                        break;
                    case 2: // \levelnfc2: lowercase roman numbering
                        d.LevelFormat.NumberStyle = NumberStyle.LowerRoman;
                        break;
                    case 3: // uppercase letter numbering
                        d.LevelFormat.NumberStyle = NumberStyle.UpperLetter;
                        break;
                    case 4: // lowercase letter numbering
                        d.LevelFormat.NumberStyle = NumberStyle.LowerLetter;
                        break;
                    case 23: // \levelnfc23: bullet
                        d.LevelFormat.NumberStyle = NumberStyle.Bullet;
                        break;
                    default: // other numbering format
                        d.LevelFormat.NumberStyle = NumberStyle.None;
                        break;
                }
            }

            private static void kw_leveljc(dest_listlevel d, int? p)
            {
                // The default covers 0, a missing parameter and any value other than 1 or 2.
                switch (p ?? 0)
                {
                    case 1: // centered: this corresponds to HorizontalAlignment.Center
                        d.LevelFormat.Alignment = HorizontalAlignment.Center;
                        break;
                    case 2: // right justified: this corresponds to HorizontalAlignment.Right
                        d.LevelFormat.Alignment = HorizontalAlignment.Right;
                        break;
                    default: // left justified: this corresponds to HorizontalAlignment.Left
                        d.LevelFormat.Alignment = HorizontalAlignment.Left;
                        break;
                }
            }

            private static void kw_levellegal(dest_listlevel d, int? p)
            {
                // Only an explicit parameter of 1 sets IsLegal. A bare \levellegal, whose missing
                // parameter counts as 0, leaves it false.
                d.LevelFormat.IsLegal = (p ?? 0) == 1 ? true : false;
            }

            // Note that this keyword is marked deprecated in the RTF specification.
            private static void kw_levelnorestart(dest_listlevel d, int? p)
            {
                // A parameter of 0 or a missing parameter gives true, and any other value gives
                // false. The parent turns true into its current level index and false into 0.
                d.RestartAfterLevel = ((p ?? 0) == 0 ? true : false);
            }

            private static void kw_levelfollow(dest_listlevel d, int? p)
            {
                // Tab is used for 0, a missing parameter and any unknown value.
                switch (p ?? 0)
                {
                    case 1: // space: this corresponds to ListTrailingCharacter.Space
                        d.LevelFormat.TrailingCharacter = ListTrailingCharacter.Space;
                        break;
                    case 2: // nothing: this corresponds to ListTrailingCharacter.Nothing
                        d.LevelFormat.TrailingCharacter = ListTrailingCharacter.Nothing;
                        break;
                    default: // tab: this corresponds to ListTrailingCharacter.Tab
                        d.LevelFormat.TrailingCharacter = ListTrailingCharacter.Tab;
                        break;
                }
            }

            private static void kw_levelindent(dest_listlevel d, int? p)
            {
                // The parameter is in twips and is stored in points. For example, 720 twips
                // becomes 36 points, at 20 twips per point.
                d.LevelFormat.TextPosition = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_levelspace(dest_listlevel d, int? p)
            {
                // Converted from twips to points the same way as \levelindent, for example 360
                // twips becomes 18 points.
                d.LevelFormat.NumberPosition = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_levelold(dest_listlevel d, int? p)
            {
                // The flag is set whatever the parameter is, so even a parameter of 0 turns it on.
                d.LevelFormat.IsOld = true;
            }

            // In Word files, this keyword appears after \listlevel
            // to specify the paragraph style that uses the current list level number formatting.
            private static void kw_s(dest_listlevel d, int? p)
            {
                // The style number is looked up in the reader's _styles, with a missing parameter
                // counting as 0. An unknown number, or a style that is not a ParagraphStyle,
                // leaves AssociatedStyle unchanged.
                Style style;
                if (d.Reader._styles.TryGetValue(p ?? 0, out style) && style is ParagraphStyle)
                    d.AssociatedStyle = (ParagraphStyle)style;
            }

            public override void HandleDestination(DestinationBase dest)
            {
                // For both groups, trailing spaces are trimmed first and then trailing semicolons.
                // So "x; " ends as "x", but "x ;" ends as "x " because the space is no longer at
                // the end when the spaces are trimmed.
                if (dest is dest_leveltext)
                    // levelatext: for "\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;\\'00(\\'01.;", we will get "\0(\1.;\0(\1.;\0(\1.;\0(\1.;\0(\1.;\0(\1.;\0(\1.;\0(\1.;\0(\1."
                    _levelText = (dest as dest_leveltext).GetText().TrimEnd(new char[] { ' ' }).TrimEnd(new char[] { ';' });
                else if (dest is dest_levelnumbers)
                    _levelNumbers = (dest as dest_levelnumbers).GetText().TrimEnd(new char[] { ' ' }).TrimEnd(new char[] { ';' });
            }

            // According to RTF specifications 9.1.6, the "\levelnumbers" keyword must also be present when "\leveltext" is present,
            // but it may be missing.
            //   1. For \leveltext, the character at position 0 gives the number of characters that follow. Characters below space
            //      are placeholders for the level numbers.
            //   2. For \levelnumbers, every character gives the position of a placeholder in \leveltext.
            // If all positions from \levelnumbers are placeholders in \leveltext, we consider the list format valid and write the \leveltext data into
            // ListLevelFormat.NumberFormat. Otherwise we will consider the list format invalid and left ListLevelFormat.NumberFormat empty.
            public override void BeforeRelease()
            {
                // The character and paragraph formats are taken from the group state at release
                // time, so formatting keywords inside \listlevel apply to the number. This happens
                // before the validity checks below, so even an invalid level keeps these formats.
                LevelFormat.CharacterFormat = Reader.GS.GetCharacterFormat(true);
                // Background colour and border are cleared, so the number does not take on shading
                // or a border from the surrounding state.
                LevelFormat.CharacterFormat.BackgroundColor = Color.Empty;
                LevelFormat.CharacterFormat.Border = SingleBorder.None;
                LevelFormat.ParagraphFormat = Reader.GS.GetParagraphFormat(true);

                // See the comment before BeforeRelease method for more details.
                char[] chrs = (_levelText ?? String.Empty).ToCharArray();
                // No \leveltext, or empty text, leaves NumberFormat at its default.
                if (chrs.Length == 0)
                    return; // This list format is invalid.
                // The count byte is capped by the characters actually present. For example,
                // "\x04\x00.\x01." has count 4 and length 5, so positions 1 to 4 are read; a count
                // byte of 9 with only 4 following characters reads just those 4.
                int textLevelCount = Math.Min((int)chrs[0], chrs.Length - 1); // The character at position 0 determines the length of the list text.
                HashSet<int> leveltextCodes = new HashSet<int>();
                StringBuilder sb = new StringBuilder();
                for (int i = 1; i <= textLevelCount; i++)
                {
                    char t = chrs[i];
                    // A character below space is placeholder code c and becomes "%" followed by
                    // c+1, and its position is recorded. Tracing "\x04\x00.\x01.": position 1
                    // gives "%1", position 2 gives ".", position 3 gives "%2", position 4 gives
                    // "." and the result is "%1.%2." with recorded positions {1, 3}.
                    if (t < '\x0020') // If the current character is less than space, it's considered a placeholder for the list text (from 1 to 9).
                    {
                        sb.Append("%" + ((int)t + 1).ToString());
                        leveltextCodes.Add(i);
                    }
                    else
                        sb.Append(t);
                }

                // When \levelnumbers is missing or empty, the check is skipped and the built
                // format is accepted.
                if (!String.IsNullOrEmpty(_levelNumbers))
                {
                    char[] chrs1 = _levelNumbers.ToCharArray();
                    for (int i = 0; i < chrs1.Length; i++)
                    {
                        // Each character's numeric value must be one of the recorded placeholder
                        // positions. With positions {1, 3}, "\x01\x03" passes, while "\x02"
                        // returns early and leaves NumberFormat unset.
                        if (!leveltextCodes.Contains((int)chrs1[i])) // If a position in \levelnumbers is not a placeholder in \leveltext, we consider the list format invalid.
                            return;
                    }
                }

                // An empty result, such as a count byte of 0, leaves NumberFormat unchanged rather
                // than setting an empty string.
                if (sb.Length > 0)
                    LevelFormat.NumberFormat = sb.ToString();
            }

            /// <summary>
            /// The level formatting built by the keyword handlers and finished in BeforeRelease.
            /// </summary>
            public ListLevelFormat LevelFormat;
            /// <summary>
            /// Null when \levelnorestart never appeared. Otherwise it holds the flag as decoded by
            /// kw_levelnorestart.
            /// </summary>
            public bool? RestartAfterLevel;
            /// <summary>
            /// The paragraph style named by \s inside this group, or null.
            /// </summary>
            public ParagraphStyle AssociatedStyle;
            /// <summary>
            /// Trimmed text of the \leveltext group, used by BeforeRelease to build NumberFormat.
            /// </summary>
            private string _levelText;
            /// <summary>
            /// Trimmed text of the \levelnumbers group, used to check that the placeholder
            /// positions are valid.
            /// </summary>
            private string _levelNumbers;
        }

        /// <summary>
        /// Collects the \leveltext content as text for dest_listlevel.
        /// </summary>
        private class dest_leveltext : TextCollector
        {
            public dest_leveltext(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects the \levelnumbers content as text for dest_listlevel.
        /// </summary>
        private class dest_levelnumbers : TextCollector
        {
            public dest_levelnumbers(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects the list name text that dest_list trims and applies.
        /// </summary>
        private class dest_listname : TextCollector
        {
            public dest_listname(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Handles the list override table. Each finished override is stored in the reader's
        /// _listOverrideTable under its \ls number.
        /// </summary>
        private class dest_listoverridetable : DestinationBase
        {
            public dest_listoverridetable(RtfReader reader)
                : base(reader)
            {
            }

            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_listoverride)
                {
                    dest_listoverride listoverride = dest as dest_listoverride;
                    // An override is kept only if it had an \ls keyword and its ListFormat reports
                    // being a list. Otherwise it is dropped without an entry.
                    if (listoverride.Id.HasValue && listoverride.ListFormat.IsList)
                        Reader._listOverrideTable[listoverride.Id.Value] = listoverride.ListFormat;
                }
            }
        }

        /// <summary>
        /// Builds one list override: a ListFormat bound to a ListStyle from _listTable, with up to
        /// nine level formats taken from \lfolevel children.
        /// </summary>
        private class dest_listoverride : DestinationBase
        {
            public dest_listoverride(RtfReader reader)
                : base(reader)
            {
                _listoverridecount = 0;
                _currentListLevel = 0;
                // Nine slots, matching the nine list levels. The slots stay null until \lfolevel
                // groups fill them.
                _levels = new ListLevelFormat[9];
                ListFormat = new ListFormat();
            }

            /// <summary>
            /// \listid binds the override to a list that was already read into _listTable. An
            /// unknown id leaves the style unassigned, and the override can then fail the IsList
            /// check.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                ListStyle Style;
                switch (keyword)
                {
                    case RtfCode.listid:
                        if (Reader._listTable.TryGetValue((parameter ?? 0), out Style))
                            ListFormat.Style = Style;
                        return true;
                    case RtfCode.ls:
                        // A bare \ls gives Id 0. Id stays null only when the keyword is absent.
                        Id = parameter ?? 0;
                        return true;
                    case RtfCode.listoverridecount:
                        // The count is clamped to 0..9, so 12 becomes 9 and a negative value
                        // becomes 0. It limits how many slots BeforeRelease copies.
                        _listoverridecount = Math.Max(0, Math.Min(9, parameter ?? 0));
                        return true;
                }
                return base.HandleKeyword(keyword, parameter);
            }

            /// <summary>
            /// Each \lfolevel fills the next slot in arrival order. Groups after the ninth are
            /// ignored.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_lfolevel && _currentListLevel < _levels.Length)
                {
                    dest_lfolevel lfolevel = dest as dest_lfolevel;
                    ListLevelFormat listLevelFormat = lfolevel.ListLevelFormat;
                    if (lfolevel.RestartAfterLevel.HasValue)
                        listLevelFormat.RestartAfterLevel = (lfolevel.RestartAfterLevel.Value ? _currentListLevel : 0);
                    _levels[_currentListLevel] = listLevelFormat;
                    _currentListLevel++;
                }
            }

            /// <summary>
            /// The list format that dest_listoverridetable stores when the override is valid.
            /// </summary>
            public ListFormat ListFormat;

            /// <summary>
            /// The number from \ls, or null when the keyword did not appear.
            /// </summary>
            public int? Id;

            /// <summary>
            /// How many leading slots to copy into ListFormat. Set by \listoverridecount and
            /// clamped to 0..9.
            /// </summary>
            private int _listoverridecount;
            /// <summary>
            /// Index of the next slot for an \lfolevel group.
            /// </summary>
            private int _currentListLevel;
            private ListLevelFormat[] _levels;

            /// <summary>
            /// Copies the collected slots into ListFormat's levels, cloning their data and formats.
            /// </summary>
            public override void BeforeRelease()
            {
                if (!ListFormat.IsList)
                    return;

                // Copying stops at the count or at the first empty slot, whichever comes first.
                // With a count of 3 but only two \lfolevel groups, levels 0 and 1 are copied and
                // level 2 keeps the list style's own formatting.
                for (int i = 0; i < _listoverridecount; i++)
                {
                    ListLevelFormat sourceLevelFormat = _levels[i];
                    if (sourceLevelFormat == null)
                        break;

                    ListLevelFormat targetLevelFormat = ListFormat.ListLevelFormats[i];
                    targetLevelFormat.SetDirectData(sourceLevelFormat.GetDirectData().Clone());
                    targetLevelFormat.CharacterFormat = sourceLevelFormat.CharacterFormat.Clone();
                    targetLevelFormat.ParagraphFormat = sourceLevelFormat.ParagraphFormat.Clone();
                }
            }
        }

        /// <summary>
        /// Collects one override level: optionally a full \listlevel replacement and optionally a
        /// new start value.
        /// </summary>
        private class dest_lfolevel : DestinationBase
        {
            public dest_lfolevel(RtfReader reader)
                : base(reader)
            {
                // 0 here means no \listoverrideformat has been seen, so any nested \listlevel is
                // ignored.
                _listoverrideformat = 0;
                _listoverridestartat = false;
                _levelstartat = null;
                RestartAfterLevel = null;
                ListLevelFormat = null;
            }

            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case RtfCode.listoverrideformat:
                        // The value is clamped to 1..9, so any occurrence, even
                        // \listoverrideformat0, sets it above 0 and enables the nested \listlevel.
                        _listoverrideformat = Math.Max(1, Math.Min(9, parameter ?? 0));
                        return true;
                    case RtfCode.listoverridestartat:
                        // The flag is set regardless of the parameter. It only takes effect
                        // together with \levelstartat in BeforeRelease.
                        _listoverridestartat = true;
                        return true;
                    case RtfCode.levelstartat:
                        _levelstartat = parameter ?? 0;
                        return true;
                }
                return base.HandleKeyword(keyword, parameter);
            }

            public override void HandleDestination(DestinationBase dest)
            {
                // The nested level is accepted only if \listoverrideformat was handled before that
                // group finished.
                if (dest is dest_listlevel && _listoverrideformat > 0)
                {
                    dest_listlevel listlevel = (dest as dest_listlevel);
                    ListLevelFormat = listlevel.LevelFormat;
                    RestartAfterLevel = listlevel.RestartAfterLevel;
                }
            }

            public ListLevelFormat ListLevelFormat;
            public bool? RestartAfterLevel;
            private int _listoverrideformat;
            private bool _listoverridestartat;
            private int? _levelstartat;

            public override void BeforeRelease()
            {
                // An override level with no accepted \listlevel still yields a fresh
                // ListLevelFormat, so dest_listoverride always receives a non-null format.
                if (ListLevelFormat == null)
                    ListLevelFormat = new ListLevelFormat(0);
                // The start value is applied only when both \listoverridestartat and \levelstartat
                // appeared. It is set after any nested \listlevel, so it takes precedence over a
                // start value from that group. For example, \listoverridestartat\levelstartat3
                // gives StartAt 3.
                if (_listoverridestartat && _levelstartat.HasValue)
                    ListLevelFormat.StartAt = _levelstartat.Value;
            }
        }

        /// <summary>
        /// Gathers the content of a \listtext group as a block.
        /// </summary>
        private class dest_listtext : BlockCollector
        {
            public dest_listtext(RtfReader reader)
                : base(reader)
            {
            }
        }
        #endregion List fixes

        #region Old-style listing keywords

        /// <summary>
        /// Gathers the content of a \pntext group as a block.
        /// </summary>
        private class dest_pntext : BlockCollector
        {
            public dest_pntext(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects text that dest_pn stores in _pntxta.
        /// </summary>
        private class dest_pntxta : TextCollector
        {
            public dest_pntxta(RtfReader reader)
                : base(reader)
            {
            }
        }

        /// <summary>
        /// Collects text that dest_pn stores in _pntxtb.
        /// </summary>
        private class dest_pntxtb : TextCollector
        {
            public dest_pntxtb(RtfReader reader)
                : base(reader)
            {
            }
        }

        private partial class dest_pn : DestinationBase
        {
            /// <summary>
            /// Reads old-style \pn numbering keywords into three pieces of data: level format data,
            /// character format data and paragraph format data. Keywords this method does not list
            /// are passed to the base destination.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                int n;
                switch (keyword)
                {
                    case RtfCode.pnlvl:
                        // A bare \pnlvl counts as 1. The value is clamped to 1..9, so \pnlvl0
                        // becomes 1 and \pnlvl12 becomes 9, and the group is marked as not simple.
                        n = parameter ?? 1;
                        _pnlvl = Math.Max(1, Math.Min(n, 9));
                        _simple = false;
                        return true;
                    case RtfCode.pnlvlblt:
                        // \pnlvlblt and \pnlvlbody both fix the level at 1 and mark the group as
                        // simple. Only \pnlvlblt also sets the bullet style.
                        _levelFormat.NumberStyle = NumberStyle.Bullet;
                        _simple = true;
                        _pnlvl = 1;
                        return true;
                    case RtfCode.pnlvlbody:
                        _simple = true;
                        _pnlvl = 1;
                        return true;
                    case RtfCode.pnlvlcont:
                        _pnlvlcont = true;
                        return true;
                    case RtfCode.pncard:
                        _levelFormat.NumberStyle = NumberStyle.CardinalText;
                        return true;
                    case RtfCode.pndec:
                    case RtfCode.pncnum:
                        _levelFormat.NumberStyle = NumberStyle.Decimal;
                        return true;
                    case RtfCode.pnucltr:
                        _levelFormat.NumberStyle = NumberStyle.UpperLetter;
                        return true;
                    case RtfCode.pnucrm:
                        _levelFormat.NumberStyle = NumberStyle.UpperRoman;
                        return true;
                    case RtfCode.pnlcltr:
                        _levelFormat.NumberStyle = NumberStyle.LowerLetter;
                        return true;
                    case RtfCode.pnlcrm:
                        _levelFormat.NumberStyle = NumberStyle.LowerRoman;
                        return true;
                    case RtfCode.pnord:
                        _levelFormat.NumberStyle = NumberStyle.Ordinal;
                        return true;
                    case RtfCode.pnordt:
                        _levelFormat.NumberStyle = NumberStyle.OrdinalText;
                        return true;

                    case RtfCode.pnb:
                        // These four toggles are on when the parameter is missing or exactly 1.
                        // Any other value, such as 0 or 2, turns them off.
                        _characterFormat.Bold = (parameter ?? 1) == 1;
                        return true;
                    case RtfCode.pni:
                        _characterFormat.Italic = (parameter ?? 1) == 1;
                        return true;
                    case RtfCode.pncaps:
                        _characterFormat.AllCaps = (parameter ?? 1) == 1;
                        return true;
                    case RtfCode.pnscaps:
                        _characterFormat.SmallCaps = (parameter ?? 1) == 1;
                        return true;
                    case RtfCode.pnul:
                        _characterFormat.UnderlineStyle = UnderlineType.Single;
                        return true;
                    case RtfCode.pnuld:
                        _characterFormat.UnderlineStyle = UnderlineType.Dotted;
                        return true;
                    case RtfCode.pnuldash:
                        _characterFormat.UnderlineStyle = UnderlineType.Dashed;
                        return true;
                    case RtfCode.pnuldashd:
                        _characterFormat.UnderlineStyle = UnderlineType.DotDash;
                        return true;
                    case RtfCode.pnuldashdd:
                        _characterFormat.UnderlineStyle = UnderlineType.DotDotDash;
                        return true;
                    case RtfCode.pnulwave:
                        _characterFormat.UnderlineStyle = UnderlineType.Wave;
                        return true;
                    case RtfCode.pnuldb:
                        _characterFormat.UnderlineStyle = UnderlineType.Double;
                        return true;
                    case RtfCode.pnulnone:
                        _characterFormat.UnderlineStyle = UnderlineType.None;
                        return true;
                    case RtfCode.pnulw:
                        _characterFormat.UnderlineStyle = UnderlineType.UnderlineNonSpaceCharactersOnly;
                        return true;
                    case RtfCode.pnstrike:
                        // Strikethrough is set on whatever the parameter is.
                        _characterFormat.Strikethrough = true;
                        return true;
                    case RtfCode.pncf:
                        // The parameter is passed to the reader's GetColor as an index, with a
                        // missing parameter counting as 0.
                        _characterFormat.FontColor = Reader.GetColor(parameter ?? 0);
                        return true;
                    case RtfCode.pnf:
                        var gs = Reader.GS;
                        Font font;
                        Font cfont;
                        // An unknown font number falls back to the reader's default ASCII and
                        // complex script fonts. A known font is used for complex script text too.
                        if (!Reader._fontTable.TryGetValue(parameter ?? 0, out font))
                        {
                            // example {\pnlvl0\fs20\pnf2\pnindent0 \pnstart1\pndec.}{\pntxta.}{\pntxtb )}\f1\fs24... }
                            font = Reader._defaultASCIIFont;
                            cfont = Reader._defaultComplexScriptFont;
                        }
                        else {
                            cfont = font;
                        }
                        // The current character state decides which font slots change. Values 1, 2
                        // and 3 set only the ASCII, high ANSI or East Asian name; anything else,
                        // including an unset state, sets all four.
                        switch (gs.CharacterState._chrun ?? 0)
                        {
                            case 1:
                                _characterFormat.FontNameASCII = font.Name;
                                break;

                            case 2:
                                _characterFormat.FontNameHighANSI = font.Name;
                                break;

                            case 3:
                                _characterFormat.FontNameEastAsian = font.Name;
                                break;

                            default:
                                _characterFormat.FontNameASCII = font.Name;
                                _characterFormat.FontNameHighANSI = font.Name;
                                _characterFormat.FontNameComplexScript = cfont.Name;
                                _characterFormat.FontNameEastAsian = font.Name;
                                break;
                        }

                        return true;
                    case RtfCode.pnfs:
                        // The size is given in half-points. So \pnfs20 gives 10 points, and a
                        // missing parameter, 0 or 1 gives the 1-point minimum.
                        _characterFormat.Size = Math.Max(1.0, (parameter ?? 0) / 2.0);
                        return true;
                    case RtfCode.pnindent:
                        // Twips converted to points go to the paragraph's left indentation. For
                        // example, \pnindent360 gives 18 points.
                        _paragraphFormat.LeftIndentation = LengthUnitConverter.ToPoint(parameter ?? 0, LengthUnit.Twip);
                        return true;
                    case RtfCode.pnsp:
                        // \pnsp sets the level's number position, converted from twips to points.
                        _levelFormat.NumberPosition = LengthUnitConverter.ToPoint(parameter ?? 0, LengthUnit.Twip);
                        return true;
                    case RtfCode.pnql:
                        _levelFormat.Alignment = HorizontalAlignment.Left;
                        return true;
                    case RtfCode.pnqc:
                        _levelFormat.Alignment = HorizontalAlignment.Center;
                        return true;
                    case RtfCode.pnqr:
                        _levelFormat.Alignment = HorizontalAlignment.Right;
                        return true;
                    case RtfCode.pnstart:
                        // A missing parameter gives a start value of 0.
                        _levelFormat.StartAt = (parameter ?? 0);
                        return true;

                    default:
                        return base.HandleKeyword(keyword, parameter);
                }
            }

            /// <summary>
            /// Each child group's text replaces any earlier text of the same kind.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_pntxta)
                {
                    _pntxta = (dest as dest_pntxta).GetText();
                }
                else if (dest is dest_pntxtb)
                {
                    _pntxtb = (dest as dest_pntxtb).GetText();
                }
            }

            /// <summary>
            /// Builds a new nine-level style on each call. Levels use roman, letter and decimal
            /// numbering with formats from "%1." to "(%9)", and every level hangs 36 points. The
            /// left indentation grows by 36 points per level, from 36 at level 0 to 324 at level 8.
            /// </summary>
            private static ListStyle Word95MultilevelNumbering()
            {
                ListStyle ListStyle = new ListStyle("Word95 Multilevel Numbering");

                ListStyle.ListLevelFormats[0].NumberStyle = NumberStyle.UpperRoman;
                ListStyle.ListLevelFormats[0].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[0].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[0].StartAt = 1;
                ListStyle.ListLevelFormats[0].NumberPosition = 0;
                ListStyle.ListLevelFormats[0].TextPosition = 0;
                ListStyle.ListLevelFormats[0].NumberFormat = "%1.";
                ListStyle.ListLevelFormats[0].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[0].ParagraphFormat.LeftIndentation = 36;

                ListStyle.ListLevelFormats[1].NumberStyle = NumberStyle.UpperLetter;
                ListStyle.ListLevelFormats[1].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[1].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[1].StartAt = 1;
                ListStyle.ListLevelFormats[1].NumberPosition = 0;
                ListStyle.ListLevelFormats[1].TextPosition = 0;
                ListStyle.ListLevelFormats[1].NumberFormat = "%2.";
                ListStyle.ListLevelFormats[1].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[1].ParagraphFormat.LeftIndentation = 72;

                ListStyle.ListLevelFormats[2].NumberStyle = NumberStyle.Decimal;
                ListStyle.ListLevelFormats[2].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[2].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[2].StartAt = 1;
                ListStyle.ListLevelFormats[2].NumberPosition = 0;
                ListStyle.ListLevelFormats[2].TextPosition = 0;
                ListStyle.ListLevelFormats[2].NumberFormat = "%3.";
                ListStyle.ListLevelFormats[2].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[2].ParagraphFormat.LeftIndentation = 108;

                ListStyle.ListLevelFormats[3].NumberStyle = NumberStyle.LowerLetter;
                ListStyle.ListLevelFormats[3].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[3].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[3].StartAt = 1;
                ListStyle.ListLevelFormats[3].NumberPosition = 0;
                ListStyle.ListLevelFormats[3].TextPosition = 0;
                ListStyle.ListLevelFormats[3].NumberFormat = "%4)";
                ListStyle.ListLevelFormats[3].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[3].ParagraphFormat.LeftIndentation = 144;

                ListStyle.ListLevelFormats[4].NumberStyle = NumberStyle.Decimal;
                ListStyle.ListLevelFormats[4].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[4].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[4].StartAt = 1;
                ListStyle.ListLevelFormats[4].NumberPosition = 0;
                ListStyle.ListLevelFormats[4].TextPosition = 0;
                ListStyle.ListLevelFormats[4].NumberFormat = "(%5)";
                ListStyle.ListLevelFormats[4].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[4].ParagraphFormat.LeftIndentation = 180;

                ListStyle.ListLevelFormats[5].NumberStyle = NumberStyle.LowerLetter;
                ListStyle.ListLevelFormats[5].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[5].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[5].StartAt = 1;
                ListStyle.ListLevelFormats[5].NumberPosition = 0;
                ListStyle.ListLevelFormats[5].TextPosition = 0;
                ListStyle.ListLevelFormats[5].NumberFormat = "(%6)";
                ListStyle.ListLevelFormats[5].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[5].ParagraphFormat.LeftIndentation = 216;

                ListStyle.ListLevelFormats[6].NumberStyle = NumberStyle.LowerRoman;
                ListStyle.ListLevelFormats[6].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[6].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[6].StartAt = 1;
                ListStyle.ListLevelFormats[6].NumberPosition = 0;
                ListStyle.ListLevelFormats[6].TextPosition = 0;
                ListStyle.ListLevelFormats[6].NumberFormat = "(%7)";
                ListStyle.ListLevelFormats[6].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[6].ParagraphFormat.LeftIndentation = 252;

                ListStyle.ListLevelFormats[7].NumberStyle = NumberStyle.LowerLetter;
                ListStyle.ListLevelFormats[7].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[7].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[7].StartAt = 1;
                ListStyle.ListLevelFormats[7].NumberPosition = 0;
                ListStyle.ListLevelFormats[7].TextPosition = 0;
                ListStyle.ListLevelFormats[7].NumberFormat = "(%8)";
                ListStyle.ListLevelFormats[7].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[7].ParagraphFormat.LeftIndentation = 288;

                ListStyle.ListLevelFormats[8].NumberStyle = NumberStyle.LowerRoman;
                ListStyle.ListLevelFormats[8].Alignment = HorizontalAlignment.Left;
                ListStyle.ListLevelFormats[8].TrailingCharacter = ListTrailingCharacter.Tab;
                ListStyle.ListLevelFormats[8].StartAt = 1;
                ListStyle.ListLevelFormats[8].NumberPosition = 0;
                ListStyle.ListLevelFormats[8].TextPosition = 0;
                ListStyle.ListLevelFormats[8].NumberFormat = "(%9)";
                ListStyle.ListLevelFormats[8].ParagraphFormat.SpecialIndentation = -36;
                ListStyle.ListLevelFormats[8].ParagraphFormat.LeftIndentation = 324;

                return ListStyle;
            }

            /// <summary>
            /// Null until \pnlvl sets it or \pnlvlblt or \pnlvlbody fix it at 1. The values it is
            /// given are always within 1..9.
            /// </summary>
            private int? _pnlvl;
            /// <summary>
            /// True after \pnlvlblt or \pnlvlbody and false after \pnlvl. The last of these
            /// keywords decides the value.
            /// </summary>
            private bool _simple;
            /// <summary>
            /// Text from the last \pntxta group, or null if none was seen.
            /// </summary>
            private string _pntxta;
            /// <summary>
            /// Text from the last \pntxtb group, or null if none was seen.
            /// </summary>
            private string _pntxtb;
            /// <summary>
            /// Set by \pnlvlcont and never cleared within this group.
            /// </summary>
            private bool _pnlvlcont;
            /// <summary>
            /// Number style, alignment, position and start value gathered from the \pn keywords.
            /// </summary>
            private ListLevelFormatData _levelFormat;
            /// <summary>
            /// Bold, italic, caps, underline, colour, font and size gathered for the number text.
            /// </summary>
            private CharacterFormatData _characterFormat;
            /// <summary>
            /// Receives the left indentation from \pnindent.
            /// </summary>
            private ParagraphFormatData _paragraphFormat;
        }
        #endregion Old-style listing keywords
    }
}
