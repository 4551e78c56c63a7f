/*
 * Holds a bundle of style values that can be copied and compared by value. The constructor gives
 * Margin, Padding, Spacing, Offsets, Layout and Core fresh values and leaves the other fields at
 * their type defaults. Default sets a preset for every field. Clone, Equals and GetHashCode each
 * list the fields explicitly, so a new field takes part in copying or comparison only once it is
 * added to each of them.
 */
using System;
using System.Runtime.InteropServices;

namespace PrivovanSoft.Excel
{
    [StructLayout(LayoutKind.Sequential)]
    internal sealed class GraphicsState : IEquatable<GraphicsState>
    {
        public Ib Core;
        public Vector? Background;
        public Vector? Foreground;
        public Ku Left;
        public Ku Top;
        public Ku Right;
        public Ku Bottom;
        public Tu Pattern;
        public Ku Width;
        public Nu Margin;
        public Nu Padding;
        public Nu Spacing;
        public Nu Offsets;
        public Vb Layout;
        /// <summary>
        /// Background and Foreground are not assigned here, so a new instance has null colors,
        /// unlike Default.
        /// </summary>
        public GraphicsState()
        {
            Margin = PrivovanSoft.Excel.Nu.Z();
            Padding = PrivovanSoft.Excel.Nu.Z();
            Spacing = PrivovanSoft.Excel.Nu.Z();
            Offsets = Nu.Z();
            Layout = Vb.Z();
            Core = new Ib();
        }
        /// <summary>
        /// Right uses Ku.isn(1), while Left, Top, Bottom and Width share Ku.clp. Both colors start
        /// at PresetVectors.Zero rather than null.
        /// </summary>
        public static readonly GraphicsState Default = new GraphicsState
        {
            Core = Ib.ccj,
            Background = PresetVectors.Zero,
            Foreground = PresetVectors.Zero,
            Margin = PrivovanSoft.Excel.Nu.Z(),
            Padding = PrivovanSoft.Excel.Nu.Z(),
            Spacing = PrivovanSoft.Excel.Nu.Z(),
            Offsets = Nu.Z(),
            Left = Ku.clp,
            Top = PrivovanSoft.Excel.Ku.clp,
            Right = PrivovanSoft.Excel.Ku.isn(1),
            Bottom = PrivovanSoft.Excel.Ku.clp,
            Pattern = PrivovanSoft.Excel.Tu.u,
            Width = PrivovanSoft.Excel.Ku.clp,
            Layout = Vb.Z()
        };
        public GraphicsState Clone()
        {
            // Core is replaced by the result of Core.Z(). Every other field is assigned directly
            // from this instance.
            return new GraphicsState
            {
                Core = Core.Z(),
                Background = Background,
                Foreground = Foreground,
                Margin = Margin,
                Padding = Padding,
                Spacing = Spacing,
                Offsets = Offsets,
                Left = Left,
                Top = Top,
                Right = Right,
                Bottom = Bottom,
                Pattern = Pattern,
                Width = Width,
                Layout = Layout
            };
        }
        public bool Equals(GraphicsState other)
        {
            // Layout is left out of the comparison, as in GetHashCode, so states that differ only
            // in Layout count as equal. A null other throws when other.Core is read, and the
            // object overload checks for null before calling here.
            return Core.Equals(other.Core) && object.Equals(Background, other.Background) && object.Equals(Foreground, other.Foreground) && object.Equals(Margin, other.Margin) && object.Equals(Padding, other.Padding) && object.Equals(Spacing, other.Spacing) && object.Equals(Offsets, other.Offsets) && object.Equals(Left, other.Left) && object.Equals(Top, other.Top) && object.Equals(Right, other.Right) && object.Equals(Bottom, other.Bottom) && object.Equals(Pattern, other.Pattern) && object.Equals(Width, other.Width);
        }
        public override bool Equals(object obj)
        {
            GraphicsState other = obj as GraphicsState;
            return other != null && Equals(other);
        }
        public override int GetHashCode()
        {
            // Combines the same thirteen fields that Equals compares, so equal states hash alike.
            // H maps null fields, including colors without a value, to 0.
            return HashCombiner.Combine(
                H(Core),
                H(Background),
                H(Foreground),
                H(Margin),
                H(Padding),
                H(Spacing),
                H(Offsets),
                H(Left),
                H(Top),
                H(Right),
                H(Bottom),
                H(Pattern),
                H(Width));
        }
        private static int H(object o)
        {
            return o == null ? 0 : o.GetHashCode();
        }
    }
}
