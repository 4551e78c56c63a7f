/*
 * A gradient brush that holds its settings as plain read/write properties: a map from int keys to
 * colors, a rotate-with-shape flag, a tile rectangle, a flip mode, a scaled flag, an angle and a
 * gradient path. No setter validates or links its value to another. The brush always reports
 * itself as non-empty. CreateCopy builds a new brush on the supplied context and carries every
 * setting across.
 */
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Drawing;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Drawing
{
    public sealed class GradientColorBrush : Brush
    {
        internal GradientColorBrush (BrushContext context) : base (context)
        {
        }

        public override bool IsEmpty
        {
            get
            {
                // The result is false even when Colors is null or has no entries.
                return false;
            }
        }

        /// <summary>
        /// Starts as null until a caller assigns a dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, Color> colors;

        public System.Collections.Generic.Dictionary<int, Color> Colors
        {
            get
            {
                return this.colors;
            }
            set
            {
                this.colors = value;
            }
        }

        private bool rotWithShape;

        public bool RotWithShape
        {
            get
            {
                return this.rotWithShape;
            }
            set
            {
                this.rotWithShape = value;
            }
        }

        private Rectangle tile;

        public Rectangle Tile
        {
            get
            {
                return this.tile;
            }
            set
            {
                this.tile = value;
            }
        }

        private FlipOrientation flip;

        public FlipOrientation Flip
        {
            get
            {
                return this.flip;
            }
            set
            {
                this.flip = value;
            }
        }

        private bool scaled;

        public bool Scaled
        {
            get
            {
                return this.scaled;
            }
            set
            {
                this.scaled = value;
            }
        }

        private int angle;

        public int Angle
        {
            get
            {
                return this.angle;
            }
            set
            {
                this.angle = value;
            }
        }

        private GradientPath path;

        public GradientPath Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }

        /// <summary>
        /// The copy is built on the context passed in, not on this brush's own context.
        /// </summary>
        internal override Brush CreateCopy
            (BrushContext context)
        {
            // Colors copies the dictionary reference, so edits to one brush's map show in the
            // other; Tile is a Rectangle struct and is copied by value.
            Brush copy = new GradientColorBrush(context)
            {
                Colors = this.Colors,
                RotWithShape = this.RotWithShape,
                Tile = this.Tile,
                Flip = this.Flip,
                Scaled = this.Scaled,
                Angle = this.Angle,
                Path = this.Path,
            };
            return copy;
        }
    }
}
