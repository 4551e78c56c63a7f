/*
 * Parses a value made of optional style, variant, weight and stretch parts, a required size, an
 * optional '/' line height and a required value list. TokenParser reads the optional parts by
 * repeating passes, then the rest in fixed order. CompositeResolver runs TokenParser in sequence
 * with NodeRuleAO and converts between ry nodes and a seven-slot array. The static fields expose
 * this resolver with a name, a null fallback, the Font priority and seven names.
 */
using System.Linq;

internal static class ResolverDefaults
{
    private sealed class CompositeResolver : IItemConverter, IResolver
    {
        public CompositeResolver()
        {
        }

        private static readonly IResolver resolver = RuleSets.Sequence(new IResolver[] { new TokenParser(), RuleSets.NodeRuleAO });

        public INode Resolve(TokenReader2 reader)
        {
            return CompositeResolver.resolver.Resolve(reader);
        }

        /// <summary>
        /// Slot order is family, size, variant, weight, stretch, style, line height. Because
        /// &amp;&amp; binds tighter than ||, a KeyedHandler&lt;B0&gt; family builds a node even
        /// when size is null; any other family needs a non-null size.
        /// </summary>
        public INode ConvertFromArray(INode[] nodes)
        {
            INode family = nodes[0];
            INode size = nodes[1];
            INode variant = nodes[2];
            INode weight = nodes[3];
            INode stretch = nodes[4];
            INode style = nodes[5];
            INode lineHeight = nodes[6];
            if (family != null && size != null || family is KeyedHandler<B0>)
            {
                return new ry(style, variant, weight, stretch, size, lineHeight, family);
            }
            return null;
        }

        /// <summary>
        /// The inverse of ConvertFromArray: a lone KeyedHandler&lt;B0&gt; fills slot 0 with the
        /// other six slots null, and any node that is neither that nor ry gives null.
        /// </summary>
        public INode[] ConvertToArray(INode node)
        {
            ry ry = node as ry;
            if (ry == null)
            {
                KeyedHandler<B0> handler;
                if (node is KeyedHandler<B0>)
                {
                    handler = (KeyedHandler<B0>)node;
                }
                else
                {
                    return null;
                }
                return new INode[]
                {
                handler, null, null, null, null, null, null
                };
            }
            return new INode[]
            {
            ry.Suffix(), ry.Modifier(), ry.Second(), ry.Third(), ry.Element(), ry.First(), ry.Prefix()
            };
        }
    }

    private sealed class TokenParser : IResolver
    {
        public TokenParser()
        {
        }

        INode IResolver.Resolve(TokenReader2 reader)
        {
            return this.Parse(reader);
        }

        public INode Parse(TokenReader2 reader)
        {
            INode style = null;
            INode variant = null;
            INode weight = null;
            INode stretch = null;
            INode lineHeight = null;
            INode[] array = null;
            int position = 0;
            CharReader.u(reader);
            // Each pass tries every part still missing, so each part is filled at most once.
            // Passes repeat while reader.njz() changes, letting parts that appear in a different
            // order than the checks be read on a later pass.
            do
            {
                position = reader.njz();
                if (style == null)
                {
                    style = CssValueParser.ReadKeywordValue<TextToken2>(reader, ColorTable.G);
                    CharReader.u(reader);
                }
                if (variant == null)
                {
                    variant = CssValueParser.ReadKeywordValue<FontToken>(reader, ColorTable.d);
                    CharReader.u(reader);
                }
                if (weight == null)
                {
                    weight = ProfileDefaults2.Rules.Resolve(reader);
                    CharReader.u(reader);
                }
                if (stretch == null)
                {
                    stretch = CssValueParser.ReadKeywordValue<FillToken>(reader, ColorTable.K);
                    CharReader.u(reader);
                }
            }
            while (position != reader.njz());
            // Size is required, and a '/' after it commits to a line height: a missing line height
            // fails the whole parse.
            INode size = ValueParser2.ReadNamedValue(reader);
            if (size != null)
            {
                if (CharReader.u(reader) == '/')
                {
                    CharReader.C(reader);
                    lineHeight = ValueParser2.ReadNumberOrKeyword(reader);
                    CharReader.u(reader);
                    if (lineHeight == null)
                    {
                        return null;
                    }
                }
                // A null value list also fails the parse; otherwise the list is wrapped in a
                // SequenceCollection as the family.
                array = CssValueParser.ReadValueList(reader);
                if (array != null)
                {
                    return new ry(style, variant, weight, stretch, size, lineHeight, new SequenceCollection(array));
                }
            }
            return null;
        }
    }

    public static string DefaultName = StringTable.vh;

    public static IResolver DefaultResolver = new ResolverDefaults.CompositeResolver();

    public static INode Fallback = null;

    public static DisplayMode2 Priority = DisplayMode2.Font;

    public static string[] Names = new string[]
    {
    StringTable.mh,
    StringTable.ph,
    StringTable.xh,
    StringTable.Eh,
    StringTable.dh,
    StringTable.Ih,
    StringTable.Bh
    };
}
