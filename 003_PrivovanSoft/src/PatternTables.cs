/*
 * Static table for a shorthand value made of comma-separated layers plus one color, with its
 * marker, eight property names and a priority of 24. The nested parser turns text into an Iy node
 * holding a sequence of py layers and a color value. Build assembles the same node from eight
 * separate part values, and Unpack splits one back into eight parts. Build and Unpack use the same
 * positions: seven per-layer sequences followed by the color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;

internal static class PatternTables
{
    public static string marker = ResourceKeys.G;

    public static Binding parser = new PatternParser();

    public static INode fallback = null;

    public static ElementKind3 priority = (ElementKind3)24;

    public static string[] names = new string[] { ResourceKeys.N, ResourceKeys.H, ResourceKeys.v, ResourceKeys.A, ResourceKeys.I, ResourceKeys.E, ResourceKeys.x, ResourceKeys.d };

    private sealed class PatternParser : CombinerBase, Binding
    {
        public PatternParser()
        {
        }

        /// <summary>
        /// Parses layers until the input ends or a color value has been read, so a color ends the
        /// list and can belong only to the last layer. Every layer after the first must be preceded
        /// by a comma, otherwise the whole parse returns null.
        /// </summary>
        public INode Parse(CharCursor cursor)
        {
            List<py> layers = new List<py>();
            INode color = null;
            int position;
            char ch = CharReader.u(cursor);
            while (!cursor.IsAtEnd() && color == null)
            {
                if (layers.Count > 0)
                {
                    if (ch != ',')
                    {
                        return null;
                    }
                    ch = CharReader.C(cursor);
                }

                Ry image = null;
                ValuePair? place = null;
                Oy size = null;
                CompositeKey repeat = null;
                INode attachment = null;
                INode origin = null;
                INode clip = null;
                // Each pass tries every component not yet found, in a fixed order, and passes
                // repeat until one consumes no input, so components may appear in any order within
                // a layer. For example, a color written before an image is read on the first pass
                // and the image on the second.
                do
                {
                    position = cursor.GetPosition();
                    if (image == null)
                    {
                        Ry parsed = ParseHelpers.icl(cursor);
                        // When no image is parsed but FlagOptions.n matches, an oy node is used as
                        // the image so that slot counts as filled.
                        if (parsed == null && ParseMatch.u(cursor, FlagOptions.n))
                        {
                            parsed = new oy();
                        }
                        image = parsed;
                        ch = CharReader.u(cursor);
                    }
                    if (!place.HasValue)
                    {
                        place = vL.lji(cursor);
                        ch = CharReader.u(cursor);
                        // A size is recognised only directly after a place and a slash; a slash
                        // anywhere else is not consumed here.
                        if (ch == '/' && size == null)
                        {
                            ch = CharReader.C(cursor);
                            size = vL.ljj(cursor);
                            ch = CharReader.u(cursor);
                        }
                    }
                    if (repeat == null)
                    {
                        repeat = ParseHelpers.ick(cursor);
                        ch = CharReader.u(cursor);
                    }
                    if (attachment == null)
                    {
                        attachment = ParseMatch.Z<Zn>(cursor, GrammarTable.P);
                        ch = CharReader.u(cursor);
                    }
                    if (origin == null)
                    {
                        // Origin and clip use the same grammar: the first match fills origin and a
                        // second match in the same layer fills clip.
                        origin = ParseMatch.Z<bn>(cursor, GrammarTable.e);
                        ch = CharReader.u(cursor);
                    }
                    if (clip == null)
                    {
                        clip = ParseMatch.Z<bn>(cursor, GrammarTable.e);
                        ch = CharReader.u(cursor);
                    }
                    if (color == null)
                    {
                        color = (INode)R2.Z(cursor);
                        ch = CharReader.u(cursor);
                    }
                }
                while (position != cursor.GetPosition());
                // A layer is added even when no component matched, with all its slots null.
                layers.Add(new py(image, place, size, repeat, attachment, origin, clip));
            }
            // Without a parsed color value, the default wy node for Catalog.u is used.
            return new Iy(new ValueSequence(layers.OfType<INode>().ToArray()), color ?? new wy(Catalog.u));
        }

        public INode Build(INode[] parts)
        {
            ValueSequence images = AsSequence(parts[0]);
            ValueSequence places = AsSequence(parts[1]);
            ValueSequence sizes = AsSequence(parts[2]);
            ValueSequence repeats = AsSequence(parts[3]);
            ValueSequence attachments = AsSequence(parts[4]);
            ValueSequence origins = AsSequence(parts[5]);
            ValueSequence clips = AsSequence(parts[6]);
            INode color = parts[7];
            INode layers = BuildLayers(images, attachments, clips, places, origins, repeats, sizes);
            // Returns null only when there is neither a color nor any layer.
            if (color != null || layers != null)
            {
                return new Iy(layers, color);
            }
            return null;
        }

        /// <summary>
        /// A sequence passes through unchanged, a default wy node becomes an empty sequence, and
        /// anything else, including null, becomes null, which ItemAt treats as having no items.
        /// </summary>
        private static ValueSequence AsSequence(INode node)
        {
            ValueSequence sequence = node as ValueSequence;
            if (sequence != null)
            {
                return sequence;
            }
            if (node is wy)
            {
                return new ValueSequence(null);
            }
            return null;
        }

        public INode[] Unpack(INode node)
        {
            Iy shorthand = node as Iy;
            if (shorthand != null)
            {
                return new INode[]
                {
                    Collect(shorthand, layer => layer.Z(), Catalog.C),
                    Collect(shorthand, layer => layer.u(), Catalog.M),
                    Collect(shorthand, layer => layer.C(), Catalog.e),
                    Collect(shorthand, layer => layer.y(), Catalog.b),
                    Collect(shorthand, layer => layer.U(), Catalog.p),
                    Collect(shorthand, layer => layer.b(), Catalog.m),
                    Collect(shorthand, layer => layer.D(), Catalog.k),
                    shorthand.Z()
                };
            }
            return null;
        }

        /// <summary>
        /// The layer count is the length of the longest input sequence; shorter ones contribute
        /// null at missing indexes. For example, two images and one place give two layers, the
        /// second with a null place. When every sequence is empty or null it returns null.
        /// </summary>
        private static INode BuildLayers(ValueSequence images, ValueSequence attachments, ValueSequence clips, ValueSequence places, ValueSequence origins, ValueSequence repeats, ValueSequence sizes)
        {
            int count = MaxLength(new ValueSequence[] { images, attachments, clips, places, sizes, repeats, origins });
            if (count > 0)
            {
                INode[] layers = new INode[count];
                for (int i = 0; i < count; i++)
                {
                    layers[i] = new py(ItemAt(images, i), ItemAt(places, i), ItemAt(sizes, i), ItemAt(repeats, i), ItemAt(attachments, i), ItemAt(origins, i), ItemAt(clips, i));
                }
                return new ValueSequence(layers);
            }
            return null;
        }

        private static int MaxLength(ValueSequence[] sequences)
        {
            int max = 0;
            foreach (ValueSequence sequence in sequences)
            {
                max = Math.Max(max, sequence?.fyFgZ() ?? 0);
            }
            return max;
        }

        private static INode ItemAt(ValueSequence sequence, int index)
        {
            if (sequence != null && index < sequence.Z().Length)
            {
                return sequence.Z()[index];
            }
            return null;
        }

        /// <summary>
        /// Gathers one component from every py layer; if the layer list is missing or every
        /// gathered value is null, returns the default wy node for defaultValue instead of a
        /// sequence.
        /// </summary>
        private static INode Collect(Iy shorthand, Func<py, INode> selector, INode defaultValue)
        {
            ValueSequence layers = shorthand.u() as ValueSequence;
            if (layers != null)
            {
                IEnumerable<INode> values = layers.Z().OfType<py>().Select(selector);
                if (values.Any(value => value != null))
                {
                    return new ValueSequence(values.ToArray());
                }
            }
            return new wy(defaultValue);
        }
    }
}
