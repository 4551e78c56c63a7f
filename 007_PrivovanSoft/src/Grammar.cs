/*
 * Holds grammar defaults and a parser for one composite value. CompositeParser runs
 * RuleSets.AnyValueMatcher and then ExpressionParser in sequence, and converts between a
 * SelectorChain and a five-slot array of nodes. ExpressionParser reads up to six optional pieces
 * in any order. It repeats passes over the reader until a pass consumes nothing, then builds one
 * SelectorChain from whatever it found.
 */
using System;

internal static class Grammar
{
    public static string DefaultName = StringTable.L;

    public static IResolver DefaultParser = new Grammar.CompositeParser();

    public static INode Fallback = null;

    public static DisplayMode2 Limit = DisplayMode2.D;

    public static string[] Keywords = new string[]
    {
        StringTable.S,
        StringTable.a,
        StringTable.B,
        StringTable.z,
        StringTable.l
    };

    private sealed class CompositeParser : IItemConverter, IResolver
    {
        public CompositeParser()
        {
        }

        /// <summary>
        /// Built once and shared by every CompositeParser instance, because the field is static.
        /// </summary>
        private static readonly IResolver Inner = RuleSets.Sequence(new IResolver[]
        {
            RuleSets.AnyValueMatcher,
            new Grammar.ExpressionParser()
        });

        public INode Parse(TokenReader2 reader)
        {
            return Grammar.CompositeParser.Inner.Parse(reader);
        }

        /// <summary>
        /// Expects at least five entries. Slot 3 becomes the chain's first constructor argument,
        /// slot 2 the second, slot 4 the third, slot 0 the fourth and slot 1 the fifth. If all five
        /// slots are null, the result is null.
        /// </summary>
        public INode ConvertFromArray(INode[] parts)
        {
            INode first = parts[0];
            INode second = parts[1];
            INode third = parts[2];
            INode fourth = parts[3];
            INode fifth = parts[4];
            if (first != null || second != null || third != null || fourth != null || fifth != null)
            {
                return new SelectorChain(fourth, third, fifth, first, second);
            }
            return null;
        }

        /// <summary>
        /// A SelectorChain is spread over the five slots. A KeyedHandler&lt;object&gt; goes alone
        /// into slot 3, the slot ConvertFromArray passes first. Any other node gives null.
        /// </summary>
        public INode[] ConvertToArray(INode node)
        {
            SelectorChain chain = node as SelectorChain;
            if (chain != null)
            {
                return new INode[]
                {
                    chain.GetThirdPart(),
                    chain.GetFourthPart(),
                    chain.GetSecondPart(),
                    chain.GetFirstPart(),
                    chain.GetCombinator()
                };
            }
            KeyedHandler<object> handler = node as KeyedHandler<object>;
            if (handler != null)
            {
                return new INode[]
                {
                    null,
                    null,
                    null,
                    (INode)handler,
                    null
                };
            }
            return null;
        }
    }

    private sealed class ExpressionParser : IResolver
    {
        public ExpressionParser()
        {
        }

        /// <summary>
        /// Each slot is filled at most once. A later pass tries only the slots that are still
        /// empty, so the pieces may appear in any order.
        /// </summary>
        public INode Parse(TokenReader2 reader)
        {
            INode first = null;
            INode second = null;
            INode third = null;
            INode fourth = null;
            INode keywordA = null;
            INode keywordB = null;
            int position;
            do
            {
                // Saves the reader position. If a whole pass leaves it unchanged, nothing more can
                // be read and the loop ends.
                position = reader.njz();
                if (first == null)
                {
                    first = F2.jrm(reader);
                    CharReader.u(reader);
                }
                if (second == null)
                {
                    second = F2.jrk(reader);
                    char c = CharReader.u(reader);
                    // Third is tried only after second and a '/', and fourth only after third and
                    // another '/'. For example "a / b / c" fills second, third and fourth in
                    // order.
                    if (second != null && c == '/')
                    {
                        CharReader.C(reader);
                        third = F2.Z<INode>(reader, ParserCache.ValueParser ?? (ParserCache.ValueParser = new Func<TokenReader2, INode>(ValueParser2.ReadValueOrKeyword)));
                        c = CharReader.u(reader);
                        if (third != null && c == '/')
                        {
                            CharReader.C(reader);
                            fourth = F2.Z<INode>(reader, ParserCache.SuffixParser ?? (ParserCache.SuffixParser = new Func<TokenReader2, INode>(ValueParser2.ReadStrictValueOrKeyword)));
                            // A second '/' with nothing valid after it fails the whole parse.
                            if (fourth == null)
                            {
                                return null;
                            }
                            CharReader.u(reader);
                        }
                    }
                }
                if (keywordA == null)
                {
                    keywordA = CssValueParser.ReadKeywordValue<ShadowToken>(reader, ColorTable.c);
                    CharReader.u(reader);
                }
                if (keywordB == null)
                {
                    keywordB = CssValueParser.ReadKeywordValue<ShadowToken>(reader, ColorTable.c);
                    CharReader.u(reader);
                }
            }
            while (position != reader.njz());
            return new SelectorChain(first, second, third, fourth, Grammar.ExpressionParser.Combine(keywordA, keywordB));
        }

        /// <summary>
        /// If head is null, the result is null. If only tail is null, head is returned alone. If
        /// both are set, they are wrapped in a two-element ArrayDefinition.
        /// </summary>
        private static INode Combine(INode head, INode tail)
        {
            if (head == null)
            {
                return null;
            }
            if (tail == null)
            {
                return head;
            }
            return new ArrayDefinition(new INode[]
            {
                head,
                tail
            }, null);
        }

        /// <summary>
        /// Delegates are created on first use and stored here. Later parses reuse them instead of
        /// allocating new ones.
        /// </summary>
        private static class ParserCache
        {
            public static Func<TokenReader2, INode> ValueParser;

            public static Func<TokenReader2, INode> SuffixParser;
        }
    }
}
