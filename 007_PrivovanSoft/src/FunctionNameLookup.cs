/// <summary>
/// Utility methods to identify a known name.
/// </summary>
internal static class FunctionNameLookup
{
    /// <summary>
    /// Returns the matching name constant.
    /// </summary>
    /// <param name="name">Text to process</param>
    /// <returns>
    /// The matching name constant, or null if there is none.
    /// </returns>
    public static string Resolve(System.Text.StringBuilder name)
    {
        // The builder's length picks the first switch, and each length has its own set of
        // candidate constants. Lengths 0, 11 and 12, and any length above 14, have no case and
        // reach the final default, which returns null. A null builder throws
        // NullReferenceException when its Length is read here, before any lookup starts.
        int @add = name.Length;
        // Holds a second character that a branch reads when one character position cannot pick a
        // single candidate. Each branch assigns it before reading it, so no value carries over
        // from one branch to another.
        char @for;

        // Switching on length first keeps every character read in the nested switches in range:
        // for example, the four-character branch reads name[3] and the eight-character branch
        // reads name[2]. Each EqualsText call below also sees only builders of the one length its
        // branch belongs to.
        switch (@add)
        {
            // A one-character builder is decided by that character alone, without any EqualsText
            // call. A builder holding "s" returns KeyNames.PA directly, and one holding "a"
            // returns KeyNames.Ch.
            case 1:
                // Matching a char in a switch is exact and case-sensitive, so "P" or any unlisted
                // character such as "z" reaches the default and gets null, even if it differs from
                // a listed letter only in case.
                switch (name[0])
                {
                    // Every case here ends in a return, so no branch can fall through into the
                    // next one. The value returned is the KeyNames field itself rather than a new
                    // string built from the builder.
                    case 'p':
                        return KeyNames.uA;
                    case 'b':
                        return KeyNames.NA;
                    case 'i':
                        return KeyNames.XA;
                    case 's':
                        return KeyNames.PA;
                    case 'u':
                        return KeyNames.TA;
                    case 'q':
                        return KeyNames.oA;
                    case 'a':
                        return KeyNames.Ch;
                    // Seven characters are listed above, so a one-character builder yields either
                    // one of those seven constants or null.
                    default:
                        return null;
                }

            // For two-character builders the second character, name[1], is tested first. Where
            // several candidates share that character, the first character is then checked before
            // the full comparison.
            case 2:
                switch (name[1])
                {
                    case 'p':
                        // EqualsText compares every character of the candidate with the same
                        // position in the builder. A two-character builder ending in 'p' returns
                        // KeyNames.H only if its first character also agrees; otherwise it gets
                        // null.
                        if (EqualsText(name, KeyNames.H))
                        {
                            return KeyNames.H;
                        }
                        else
                        {
                            // There is no second candidate to try after a failed comparison, so a
                            // mismatch in any single-candidate branch ends the lookup with null.
                            return null;
                        }

                    case 't':
                        // Three candidates end in 't', so the first character chooses among them.
                        // A builder such as "xt" reaches the inner default and gets null without
                        // any string comparison.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'r':
                                // The character tests only route the builder to a candidate;
                                // EqualsText makes the decision. A builder that reaches this
                                // branch returns KeyNames.q on a full match and null otherwise.
                                if (EqualsText(name, KeyNames.q))
                                {
                                    return KeyNames.q;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'd':
                                if (EqualsText(name, KeyNames.vA))
                                {
                                    return KeyNames.vA;
                                }
                                else
                                {
                                    return null;
                                }

                            // Here the first character tested is the same letter as the second
                            // one, so a builder such as "tt" is routed to the comparison with
                            // KeyNames.JA.
                            case 't':
                                if (EqualsText(name, KeyNames.JA))
                                {
                                    return KeyNames.JA;
                                }
                                else
                                {
                                    return null;
                                }


                            // A first character other than 'r', 'd' or 't' has no candidate ending
                            // in 't', so null is returned before any comparison is made.
                            default:
                                return null;
                        }

                    case 'b':
                        if (EqualsText(name, KeyNames.c))
                        {
                            return KeyNames.c;
                        }
                        else
                        {
                            return null;
                        }

                    case 'h':
                        if (EqualsText(name, KeyNames.L))
                        {
                            return KeyNames.L;
                        }
                        else
                        {
                            return null;
                        }

                    // When the second character is 'd', the first character is tested with an
                    // if/else chain instead of a switch. 'd' and 't' each lead to one candidate,
                    // and any other first character passes both tests.
                    case 'd':
                        @for = name[0];
                        if (@for == 'd')
                        {
                            if (EqualsText(name, KeyNames.EA))
                            {
                                return KeyNames.EA;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // Reached only when the first character is not 'd'. This inner if has
                            // no else branch, so a first character other than 't' leaves the chain
                            // and falls to the return below.
                            if (@for == 't')
                            {
                                if (EqualsText(name, KeyNames.a))
                                {
                                    return KeyNames.a;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches two-character builders ending in 'd' whose first character is
                        // neither 'd' nor 't', such as "ad", because the if chain above has no
                        // final else.
                        return null;
                    case 'r':
                        @for = name[0];
                        // This inner switch has no default. A first character other than 'b' or
                        // 'h' leaves the switch and goes to the 't' test below, so the three
                        // candidates are still each reached by exactly one first character.
                        switch (@for)
                        {
                            case 'b':
                                if (EqualsText(name, KeyNames.eh))
                                {
                                    return KeyNames.eh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'h':
                                if (EqualsText(name, KeyNames.kh))
                                {
                                    return KeyNames.kh;
                                }
                                else
                                {
                                    return null;
                                }


                        }

                        // Reached when the first character is neither 'b' nor 'h'. A builder such
                        // as "tr" goes on to the comparison with KeyNames.z, while "ar" takes the
                        // else branch and gets null.
                        if (@for == 't')
                        {
                            if (EqualsText(name, KeyNames.z))
                            {
                                return KeyNames.z;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }

                    case 'l':
                        @for = name[0];
                        // Three candidates end in 'l' and are told apart by their first character,
                        // 'o', 'u' or 'd'. Any other first character, such as 'a' in "al", reaches
                        // the default.
                        switch (@for)
                        {
                            case 'o':
                                if (EqualsText(name, KeyNames.OA))
                                {
                                    return KeyNames.OA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'u':
                                if (EqualsText(name, KeyNames.IA))
                                {
                                    return KeyNames.IA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'd':
                                if (EqualsText(name, KeyNames.dA))
                                {
                                    return KeyNames.dA;
                                }
                                else
                                {
                                    return null;
                                }

                            default:
                                return null;
                        }

                    case 'i':
                        // Two candidates end in 'i', separated by a first character of 'l' or 'm'.
                        // For example, "ki" finds no case and returns null.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'l':
                                if (EqualsText(name, KeyNames.xA))
                                {
                                    return KeyNames.xA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'm':
                                if (EqualsText(name, KeyNames.Vh))
                                {
                                    return KeyNames.Vh;
                                }
                                else
                                {
                                    return null;
                                }

                            default:
                                return null;
                        }

                    // From this case down to 's', each listed second character ('m', the digits
                    // '1' to '6', 'o', 'n' and 's') has a single candidate. No first-character
                    // test is made, and EqualsText alone decides.
                    case 'm':
                        if (EqualsText(name, KeyNames.AA))
                        {
                            return KeyNames.AA;
                        }
                        else
                        {
                            return null;
                        }

                    // Digits are matched like letters. A builder such as "x1" is compared in full
                    // against KeyNames.FA and returns null unless every character agrees.
                    case '1':
                        if (EqualsText(name, KeyNames.FA))
                        {
                            return KeyNames.FA;
                        }
                        else
                        {
                            return null;
                        }

                    case '2':
                        if (EqualsText(name, KeyNames.VA))
                        {
                            return KeyNames.VA;
                        }
                        else
                        {
                            return null;
                        }

                    case '3':
                        if (EqualsText(name, KeyNames.fA))
                        {
                            return KeyNames.fA;
                        }
                        else
                        {
                            return null;
                        }

                    // The digit cases form a run from '1' to '6', each with its own constant. A
                    // '0' or '7' in the second position has no case and falls to this switch's
                    // default.
                    case '4':
                        if (EqualsText(name, KeyNames.LA))
                        {
                            return KeyNames.LA;
                        }
                        else
                        {
                            return null;
                        }

                    case '5':
                        if (EqualsText(name, KeyNames.SA))
                        {
                            return KeyNames.SA;
                        }
                        else
                        {
                            return null;
                        }

                    case '6':
                        if (EqualsText(name, KeyNames.aA))
                        {
                            return KeyNames.aA;
                        }
                        else
                        {
                            return null;
                        }

                    // Same single-candidate pattern as the digit cases. A builder ending in 'o' is
                    // returned as KeyNames.fh only on a full EqualsText match.
                    case 'o':
                        if (EqualsText(name, KeyNames.fh))
                        {
                            return KeyNames.fh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'n':
                        if (EqualsText(name, KeyNames.Lh))
                        {
                            return KeyNames.Lh;
                        }
                        else
                        {
                            return null;
                        }

                    case 's':
                        if (EqualsText(name, KeyNames.Sh))
                        {
                            return KeyNames.Sh;
                        }
                        else
                        {
                            return null;
                        }


                    // Any unlisted second character, including uppercase letters and digits
                    // outside '1' to '6', ends the two-character lookup with null.
                    default:
                        return null;
                }

            // Three-character builders are split on the first character. The third or the second
            // character is read only in branches where several candidates share that first
            // character.
            case 3:
                switch (name[0])
                {
                    case 'v':
                        if (EqualsText(name, KeyNames.x))
                        {
                            return KeyNames.x;
                        }
                        else
                        {
                            return null;
                        }

                    case 's':
                        // Candidates starting with 's' differ in their last character, so name[2]
                        // is read. Index 2 is in range because this branch is reached only when
                        // the length is exactly 3.
                        @for = name[2];
                        switch (@for)
                        {
                            case 'b':
                                if (EqualsText(name, KeyNames.v))
                                {
                                    return KeyNames.v;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'p':
                                if (EqualsText(name, KeyNames.N))
                                {
                                    return KeyNames.N;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'g':
                                if (EqualsText(name, KeyNames.Bh))
                                {
                                    return KeyNames.Bh;
                                }
                                else
                                {
                                    return null;
                                }


                            // With 's' first, a third character other than 'b', 'p' or 'g' has no
                            // candidate. For example, "sax" returns null here.
                            default:
                                return null;
                        }

                    case 'r':
                        if (EqualsText(name, KeyNames.X))
                        {
                            return KeyNames.X;
                        }
                        else
                        {
                            return null;
                        }

                    // Candidates starting with 'i' are separated by their middle character
                    // instead, 'm' or 'n'. Any other middle character passes through the if chain
                    // to the return below.
                    case 'i':
                        @for = name[1];
                        if (@for == 'm')
                        {
                            if (EqualsText(name, KeyNames.dh))
                            {
                                return KeyNames.dh;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 'n')
                            {
                                if (EqualsText(name, KeyNames.h))
                                {
                                    return KeyNames.h;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // A builder such as "ixy", whose middle character is 'x', matches neither
                        // test above and returns null here.
                        return null;
                    case 'd':
                        // Four candidates start with 'd'. They are told apart by the third
                        // character, 'l', 'v', 'r' or 'n', and each path still ends in a full
                        // comparison.
                        @for = name[2];
                        switch (@for)
                        {
                            case 'l':
                                if (EqualsText(name, KeyNames.j))
                                {
                                    return KeyNames.j;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'v':
                                if (EqualsText(name, KeyNames.zA))
                                {
                                    return KeyNames.zA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'r':
                                if (EqualsText(name, KeyNames.ph))
                                {
                                    return KeyNames.ph;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'n':
                                if (EqualsText(name, KeyNames.ih))
                                {
                                    return KeyNames.ih;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'c':
                        if (EqualsText(name, KeyNames.s))
                        {
                            return KeyNames.s;
                        }
                        else
                        {
                            return null;
                        }

                    case 'p':
                        if (EqualsText(name, KeyNames.mA))
                        {
                            return KeyNames.mA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'b':
                        // Candidates starting with 'b' are also split on the third character, here
                        // 'g', 'i' or 'o'. A builder such as "bat" finds no case and gets null.
                        @for = name[2];
                        switch (@for)
                        {
                            case 'g':
                                if (EqualsText(name, KeyNames.HA))
                                {
                                    return KeyNames.HA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'i':
                                if (EqualsText(name, KeyNames.wh))
                                {
                                    return KeyNames.wh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'o':
                                if (EqualsText(name, KeyNames.Rh))
                                {
                                    return KeyNames.Rh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'x':
                        // With 'x' first, the third character is tested by an if chain for 'l' or
                        // 'p'. The chain has no final else, so other characters fall to the return
                        // below it.
                        @for = name[2];
                        if (@for == 'l')
                        {
                            if (EqualsText(name, KeyNames.u9))
                            {
                                return KeyNames.u9;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 'p')
                            {
                                if (EqualsText(name, KeyNames.Mh))
                                {
                                    return KeyNames.Mh;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches three-character builders starting with 'x' whose third character
                        // is neither 'l' nor 'p'.
                        return null;
                    // The remaining first letters, 'w', 'n', 'm' and 'k', each have a single
                    // candidate and go straight to EqualsText.
                    case 'w':
                        if (EqualsText(name, KeyNames.mh))
                        {
                            return KeyNames.mh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'n':
                        if (EqualsText(name, KeyNames.Eh))
                        {
                            return KeyNames.Eh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'm':
                        if (EqualsText(name, KeyNames.rh))
                        {
                            return KeyNames.rh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'k':
                        if (EqualsText(name, KeyNames.Wh))
                        {
                            return KeyNames.Wh;
                        }
                        else
                        {
                            return null;
                        }


                    // A first character with no case returns null. For example, "abc" starts with
                    // 'a', which is not listed for length 3, even though 'a' is listed for other
                    // lengths.
                    default:
                        return null;
                }

            // Four-character builders switch on the last character, name[3], which is in range
            // because the length here is exactly 4.
            case 4:
                switch (name[3])
                {
                    case 'l':
                        if (EqualsText(name, KeyNames.u))
                        {
                            return KeyNames.u;
                        }
                        else
                        {
                            return null;
                        }

                    case 'y':
                        // Two candidates end in 'y', distinguished by a first character of 'b' or
                        // 'r'.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'b':
                                if (EqualsText(name, KeyNames.C))
                                {
                                    return KeyNames.C;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'r':
                                if (EqualsText(name, KeyNames.E))
                                {
                                    return KeyNames.E;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'd':
                        if (EqualsText(name, KeyNames.y))
                        {
                            return KeyNames.y;
                        }
                        else
                        {
                            return null;
                        }

                    case 'a':
                        @for = name[0];
                        // This switch on the first character has no default. Any character other
                        // than 'd' or 'a' leaves it and goes to the 'm' test below, so a builder
                        // ending in 'a' is checked against up to three first letters.
                        switch (@for)
                        {
                            case 'd':
                                if (EqualsText(name, KeyNames.kA))
                                {
                                    return KeyNames.kA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'a':
                                if (EqualsText(name, KeyNames.yh))
                                {
                                    return KeyNames.yh;
                                }
                                else
                                {
                                    return null;
                                }
                        }

                        // Reached when the first character is neither 'd' nor 'a'. A builder such
                        // as "zxya" fails this test as well and returns null through the else
                        // branch.
                        if (@for == 'm')
                        {
                            if (EqualsText(name, KeyNames.b))
                            {
                                return KeyNames.b;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }

                    case 'u':
                        if (EqualsText(name, KeyNames.O))
                        {
                            return KeyNames.O;
                        }
                        else
                        {
                            return null;
                        }

                    case 't':
                        // A 't' at the end is split by the first character, 'f' or 's'. Any other
                        // first character gives null without a string comparison.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'f':
                                if (EqualsText(name, KeyNames.r))
                                {
                                    return KeyNames.r;
                                }
                                else
                                {
                                    return null;
                                }

                            case 's':
                                if (EqualsText(name, KeyNames.W))
                                {
                                    return KeyNames.W;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'n':
                        // An 'n' at the end is split by the first character with an if chain for
                        // 'm' or 's'. Other first characters fall out of the chain to the return
                        // after it.
                        @for = name[0];
                        if (@for == 'm')
                        {
                            if (EqualsText(name, KeyNames.Dh))
                            {
                                return KeyNames.Dh;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 's')
                            {
                                if (EqualsText(name, KeyNames.CA))
                                {
                                    return KeyNames.CA;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches four-character builders ending in 'n' whose first character is
                        // neither 'm' nor 's', such as "main".
                        return null;
                    case 'm':
                        if (EqualsText(name, KeyNames.MA))
                        {
                            return KeyNames.MA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'e':
                        // An 'e' at the end is the only four-character group split on the third
                        // character, name[2]. Four candidates are separated by 'd', 's', 't' or
                        // 'm'.
                        @for = name[2];
                        switch (@for)
                        {
                            case 'd':
                                if (EqualsText(name, KeyNames.cA))
                                {
                                    return KeyNames.cA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 's':
                                if (EqualsText(name, KeyNames.Zh))
                                {
                                    return KeyNames.Zh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 't':
                                if (EqualsText(name, KeyNames.bh))
                                {
                                    return KeyNames.bh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'm':
                                if (EqualsText(name, KeyNames.Jh))
                                {
                                    return KeyNames.Jh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                // A builder such as "axxe" has 'x' at index 2, matches no case
                                // above and returns null.
                                return null;
                        }

                    case 'r':
                        // An 'r' at the end is split by the first character, 'a' or 'n', again
                        // with an if chain and no final else.
                        @for = name[0];
                        if (@for == 'a')
                        {
                            if (EqualsText(name, KeyNames.sh))
                            {
                                return KeyNames.sh;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 'n')
                            {
                                if (EqualsText(name, KeyNames.gA))
                                {
                                    return KeyNames.gA;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches four-character builders ending in 'r' whose first character is
                        // neither 'a' nor 'n'.
                        return null;
                    case 'k':
                        // A 'k' at the end is split by the first character, 'l' or 'm'. Any other
                        // first character reaches the default.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'l':
                                if (EqualsText(name, KeyNames.hA))
                                {
                                    return KeyNames.hA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'm':
                                if (EqualsText(name, KeyNames.jh))
                                {
                                    return KeyNames.jh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    // The last characters 'p', 'h' and 'c' each have one candidate, so they go
                    // straight to EqualsText.
                    case 'p':
                        if (EqualsText(name, KeyNames.Yh))
                        {
                            return KeyNames.Yh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'h':
                        if (EqualsText(name, KeyNames.Fh))
                        {
                            return KeyNames.Fh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'c':
                        if (EqualsText(name, KeyNames.oh))
                        {
                            return KeyNames.oh;
                        }
                        else
                        {
                            return null;
                        }


                    // Any other last character ends the four-character lookup with null. That
                    // includes uppercase letters and the letters used only in other lengths.
                    default:
                        return null;
                }

            // Five-character builders switch on the second character, name[1]. The first character
            // settles ties.
            case 5:
                switch (name[1])
                {
                    case 'i':
                        @for = name[0];
                        // An 'i' second is split by the first character, 't' or 'v'. For example,
                        // "bikes" has 'b' first and gets null.
                        switch (@for)
                        {
                            case 't':
                                if (EqualsText(name, KeyNames.D))
                                {
                                    return KeyNames.D;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'v':
                                if (EqualsText(name, KeyNames.sA))
                                {
                                    return KeyNames.sA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 't':
                        // A 't' second is split by an if chain on the first character, 'm' or 's'.
                        // Any other first character reaches the return below.
                        @for = name[0];
                        if (@for == 'm')
                        {
                            if (EqualsText(name, KeyNames.ah))
                            {
                                return KeyNames.ah;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 's')
                            {
                                if (EqualsText(name, KeyNames.e))
                                {
                                    return KeyNames.e;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // A builder such as "xtabc" has 't' second but 'x' first, matches neither
                        // test and returns null here.
                        return null;
                    case 'm':
                        @for = name[0];
                        // An 'm' second is split three ways by the first character, 'e', 's' or
                        // 'i'.
                        switch (@for)
                        {
                            case 'e':
                                if (EqualsText(name, KeyNames.K))
                                {
                                    return KeyNames.K;
                                }
                                else
                                {
                                    return null;
                                }

                            case 's':
                                if (EqualsText(name, KeyNames.GA))
                                {
                                    return KeyNames.GA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'i':
                                if (EqualsText(name, KeyNames.xh))
                                {
                                    return KeyNames.xh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'a':
                        @for = name[0];
                        // An 'a' second is also split three ways by the first character, here 'p',
                        // 't' or 'l'.
                        switch (@for)
                        {
                            case 'p':
                                if (EqualsText(name, KeyNames.J))
                                {
                                    return KeyNames.J;
                                }
                                else
                                {
                                    return null;
                                }

                            case 't':
                                if (EqualsText(name, KeyNames.R))
                                {
                                    return KeyNames.R;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'l':
                                if (EqualsText(name, KeyNames.DA))
                                {
                                    return KeyNames.DA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    // The second characters 'h', 'b', 'f' and 'n' each have a single candidate,
                    // and EqualsText decides directly.
                    case 'h':
                        if (EqualsText(name, KeyNames.F))
                        {
                            return KeyNames.F;
                        }
                        else
                        {
                            return null;
                        }

                    case 'b':
                        if (EqualsText(name, KeyNames.V))
                        {
                            return KeyNames.V;
                        }
                        else
                        {
                            return null;
                        }

                    case 'f':
                        if (EqualsText(name, KeyNames.f))
                        {
                            return KeyNames.f;
                        }
                        else
                        {
                            return null;
                        }

                    case 'n':
                        if (EqualsText(name, KeyNames.l))
                        {
                            return KeyNames.l;
                        }
                        else
                        {
                            return null;
                        }

                    case 'r':
                        // An 'r' second is split by the first character, 'f' or 't'. Other first
                        // characters reach the default.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'f':
                                if (EqualsText(name, KeyNames.iA))
                                {
                                    return KeyNames.iA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 't':
                                if (EqualsText(name, KeyNames.RA))
                                {
                                    return KeyNames.RA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'u':
                        @for = name[0];
                        // A 'u' second is split by the first character, 'a' or 'q'.
                        switch (@for)
                        {
                            case 'a':
                                if (EqualsText(name, KeyNames.YA))
                                {
                                    return KeyNames.YA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'q':
                                if (EqualsText(name, KeyNames.BA))
                                {
                                    return KeyNames.BA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 's':
                        if (EqualsText(name, KeyNames.Hh))
                        {
                            return KeyNames.Hh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'e':
                        if (EqualsText(name, KeyNames.nh))
                        {
                            return KeyNames.nh;
                        }
                        else
                        {
                            return null;
                        }


                    // Any unlisted second character ends the five-character lookup with null.
                    default:
                        return null;
                }

            // Six-character builders switch on the fourth character, name[3]. The first or second
            // character then breaks ties.
            case 6:
                switch (name[3])
                {
                    case 'i':
                        // This group is the only six-character group where the tie-break reads
                        // name[1] rather than name[0]. Its three candidates differ in the second
                        // character, 'c', 't' or 'p'.
                        @for = name[1];
                        switch (@for)
                        {
                            case 'c':
                                if (EqualsText(name, KeyNames.M))
                                {
                                    return KeyNames.M;
                                }
                                else
                                {
                                    return null;
                                }

                            case 't':
                                if (EqualsText(name, KeyNames.qA))
                                {
                                    return KeyNames.qA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'p':
                                if (EqualsText(name, KeyNames.QA))
                                {
                                    return KeyNames.QA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'l':
                        // An 'l' at index 3 is split by the first character, 'a' or 'd'.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'a':
                                if (EqualsText(name, KeyNames.G))
                                {
                                    return KeyNames.G;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'd':
                                if (EqualsText(name, KeyNames.yA))
                                {
                                    return KeyNames.yA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'e':
                        @for = name[0];
                        // An 'e' at index 3 is split three ways by the first character, 'o', 'l'
                        // or 's'.
                        switch (@for)
                        {
                            case 'o':
                                if (EqualsText(name, KeyNames.g))
                                {
                                    return KeyNames.g;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'l':
                                if (EqualsText(name, KeyNames.bA))
                                {
                                    return KeyNames.bA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 's':
                                if (EqualsText(name, KeyNames.nA))
                                {
                                    return KeyNames.nA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'v':
                        if (EqualsText(name, KeyNames.n))
                        {
                            return KeyNames.n;
                        }
                        else
                        {
                            return null;
                        }

                    case 'g':
                        if (EqualsText(name, KeyNames.o))
                        {
                            return KeyNames.o;
                        }
                        else
                        {
                            return null;
                        }

                    case 'o':
                        // An 'o' at index 3 is split by an if chain on the first character, 'h' or
                        // 's'. Other first characters reach the return below.
                        @for = name[0];
                        if (@for == 'h')
                        {
                            if (EqualsText(name, KeyNames.Gh))
                            {
                                return KeyNames.Gh;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 's')
                            {
                                if (EqualsText(name, KeyNames.KA))
                                {
                                    return KeyNames.KA;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches six-character builders with 'o' at index 3 whose first character
                        // is neither 'h' nor 's'.
                        return null;
                    case 'a':
                        if (EqualsText(name, KeyNames.WA))
                        {
                            return KeyNames.WA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'r':
                        if (EqualsText(name, KeyNames.wA))
                        {
                            return KeyNames.wA;
                        }
                        else
                        {
                            return null;
                        }

                    case 't':
                        @for = name[0];
                        // A 't' at index 3 is split three ways by the first character, 'b', 'c' or
                        // 'f'.
                        switch (@for)
                        {
                            case 'b':
                                if (EqualsText(name, KeyNames.Uh))
                                {
                                    return KeyNames.Uh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'c':
                                if (EqualsText(name, KeyNames.Oh))
                                {
                                    return KeyNames.Oh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'f':
                                if (EqualsText(name, KeyNames.Xh))
                                {
                                    return KeyNames.Xh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'u':
                        if (EqualsText(name, KeyNames.ch))
                        {
                            return KeyNames.ch;
                        }
                        else
                        {
                            return null;
                        }

                    case 'd':
                        if (EqualsText(name, KeyNames.Ph))
                        {
                            return KeyNames.Ph;
                        }
                        else
                        {
                            return null;
                        }

                    case 'p':
                        if (EqualsText(name, KeyNames.Qh))
                        {
                            return KeyNames.Qh;
                        }
                        else
                        {
                            return null;
                        }

                    case 'c':
                        if (EqualsText(name, KeyNames.Z9))
                        {
                            return KeyNames.Z9;
                        }
                        else
                        {
                            return null;
                        }


                    // Any unlisted character at index 3 ends the six-character lookup with null.
                    default:
                        return null;
                }

            // Seven-character builders switch on the first character, name[0], and read name[1]
            // only for 's' and 'a'.
            case 7:
                switch (name[0])
                {
                    // This is the one case in the whole lookup that tests an uppercase letter. A
                    // seven-character builder starting with 'D' is compared with KeyNames.Z, while
                    // one starting with lowercase 'd' goes to a separate branch further down.
                    case 'D':
                        if (EqualsText(name, KeyNames.Z))
                        {
                            return KeyNames.Z;
                        }
                        else
                        {
                            return null;
                        }

                    case 'b':
                        if (EqualsText(name, KeyNames.t))
                        {
                            return KeyNames.t;
                        }
                        else
                        {
                            return null;
                        }

                    case 'n':
                        if (EqualsText(name, KeyNames.m))
                        {
                            return KeyNames.m;
                        }
                        else
                        {
                            return null;
                        }

                    case 'm':
                        if (EqualsText(name, KeyNames.T))
                        {
                            return KeyNames.T;
                        }
                        else
                        {
                            return null;
                        }

                    case 'c':
                        if (EqualsText(name, KeyNames.Y))
                        {
                            return KeyNames.Y;
                        }
                        else
                        {
                            return null;
                        }

                    case 'd':
                        if (EqualsText(name, KeyNames.tA))
                        {
                            return KeyNames.tA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'i':
                        if (EqualsText(name, KeyNames.eA))
                        {
                            return KeyNames.eA;
                        }
                        else
                        {
                            return null;
                        }

                    case 's':
                        // An 's' first is split by the second character with an if chain for 'e'
                        // or 'u'. Other second characters fall to the return below.
                        @for = name[1];
                        if (@for == 'e')
                        {
                            if (EqualsText(name, KeyNames.Ah))
                            {
                                return KeyNames.Ah;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 'u')
                            {
                                if (EqualsText(name, KeyNames.th))
                                {
                                    return KeyNames.th;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches seven-character builders starting with 's' whose second
                        // character is neither 'e' nor 'u'.
                        return null;
                    case 'l':
                        if (EqualsText(name, KeyNames.Ih))
                        {
                            return KeyNames.Ih;
                        }
                        else
                        {
                            return null;
                        }

                    case 'a':
                        @for = name[1];
                        // An 'a' first is split by the second character, 'd' or 'r'. Any other
                        // second character reaches the default.
                        switch (@for)
                        {
                            case 'd':
                                if (EqualsText(name, KeyNames.vh))
                                {
                                    return KeyNames.vh;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'r':
                                if (EqualsText(name, KeyNames.Nh))
                                {
                                    return KeyNames.Nh;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'p':
                        if (EqualsText(name, KeyNames.hh))
                        {
                            return KeyNames.hh;
                        }
                        else
                        {
                            return null;
                        }


                    // Any unlisted first character ends the seven-character lookup with null. That
                    // includes uppercase letters other than 'D'.
                    default:
                        return null;
                }

            // Eight-character builders switch on the third character, name[2]. The first character
            // breaks ties where needed.
            case 8:
                switch (name[2])
                {
                    case 's':
                        // An 's' at index 2 is split by an if chain on the first character, 'b' or
                        // 'n'. Other first characters reach the return below.
                        @for = name[0];
                        if (@for == 'b')
                        {
                            if (EqualsText(name, KeyNames.uh))
                            {
                                return KeyNames.uh;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            if (@for == 'n')
                            {
                                if (EqualsText(name, KeyNames.k))
                                {
                                    return KeyNames.k;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }

                        // Catches eight-character builders with 's' at index 2 whose first
                        // character is neither 'b' nor 'n'.
                        return null;
                    case 'f':
                        if (EqualsText(name, KeyNames.p))
                        {
                            return KeyNames.p;
                        }
                        else
                        {
                            return null;
                        }

                    case 'n':
                        if (EqualsText(name, KeyNames.d))
                        {
                            return KeyNames.d;
                        }
                        else
                        {
                            return null;
                        }

                    case 'm':
                        if (EqualsText(name, KeyNames.i))
                        {
                            return KeyNames.i;
                        }
                        else
                        {
                            return null;
                        }

                    case 'l':
                        if (EqualsText(name, KeyNames.w))
                        {
                            return KeyNames.w;
                        }
                        else
                        {
                            return null;
                        }

                    case 'x':
                        if (EqualsText(name, KeyNames.ZA))
                        {
                            return KeyNames.ZA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'e':
                        if (EqualsText(name, KeyNames.UA))
                        {
                            return KeyNames.UA;
                        }
                        else
                        {
                            return null;
                        }

                    case 't':
                        // A 't' at index 2 is split by the first character, 'd' or 'o'.
                        @for = name[0];
                        switch (@for)
                        {
                            case 'd':
                                if (EqualsText(name, KeyNames.pA))
                                {
                                    return KeyNames.pA;
                                }
                                else
                                {
                                    return null;
                                }

                            case 'o':
                                if (EqualsText(name, KeyNames.rA))
                                {
                                    return KeyNames.rA;
                                }
                                else
                                {
                                    return null;
                                }


                            default:
                                return null;
                        }

                    case 'a':
                        if (EqualsText(name, KeyNames.jA))
                        {
                            return KeyNames.jA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'o':
                        if (EqualsText(name, KeyNames.gh))
                        {
                            return KeyNames.gh;
                        }
                        else
                        {
                            return null;
                        }


                    // Any unlisted character at index 2 ends the eight-character lookup with null.
                    default:
                        return null;
                }

            // A nine-character builder has a single candidate and no character pre-check, so
            // EqualsText alone decides between KeyNames.Kh and null.
            case 9:
                if (EqualsText(name, KeyNames.Kh))
                {
                    return KeyNames.Kh;
                }
                else
                {
                    return null;
                }

            case 10:
                // Ten-character builders are split by the first character, 'b' or 'f'. Any other
                // first character gets null.
                switch (name[0])
                {
                    case 'b':
                        if (EqualsText(name, KeyNames.lA))
                        {
                            return KeyNames.lA;
                        }
                        else
                        {
                            return null;
                        }

                    case 'f':
                        if (EqualsText(name, KeyNames.qh))
                        {
                            return KeyNames.qh;
                        }
                        else
                        {
                            return null;
                        }


                    default:
                        return null;
                }

            // The 13- and 14-character lengths each have a single candidate, tested directly with
            // EqualsText.
            case 13:
                if (EqualsText(name, KeyNames.lh))
                {
                    return KeyNames.lh;
                }
                else
                {
                    return null;
                }

            case 14:
                if (EqualsText(name, KeyNames.zh))
                {
                    return KeyNames.zh;
                }
                else
                {
                    return null;
                }


            // Reached for lengths with no case: 0, 11, 12 and anything above 14. An empty builder
            // therefore returns null without being compared to anything.
            default:
                return null;
        }
    }

    /// <summary>
    /// Checks if StringBuilder equals another string.
    /// </summary>
    /// <param name="name">StringBuilder to check</param>
    /// <param name="value">Compared string</param>
    private static bool EqualsText(System.Text.StringBuilder name, string value)
    {
        // The loop runs over the candidate's length, not the builder's. The method does not
        // compare the two lengths itself; within Resolve, the builder's length has already been
        // fixed by the outer switch.
        for (int @add = 0; @add < value.Length; @add++)
        {
            // Each pair of chars is compared exactly, with no case folding or culture rules, so
            // 'D' and 'd' count as different characters.
            if (value[@add] != name[@add])
            {
                // Returns at the first differing position, so most mismatches are rejected after
                // reading only a few characters.
                return false;
            }
        }

        // Reached when every character of value matched. For an empty value the loop body never
        // runs, and true is returned.
        return true;
    }
}
