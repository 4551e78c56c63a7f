/*
 * Stores where a table floats relative to the text: a distance-from-text padding and optional
 * horizontal and vertical positions. The table counts as floating once either position has been
 * set. ClearPositioning restores the default distance and unsets both positions, and the
 * constructor calls it.
 */
namespace PrivovanSoft.Document.Tables
{
    using PrivovanSoft.Document;

    internal sealed class FloatingTablePositioning
    {
        private PrivovanSoft.Document.Padding distanceFromText;
        private PrivovanSoft.Document.HorizontalPosition? horizontalPos;
        private PrivovanSoft.Document.VerticalPosition? verticalPos;

        internal FloatingTablePositioning()
        {
            this.ClearPositioning();
        }

        public PrivovanSoft.Document.Padding DistanceFromText
        {
            get => 
                this.distanceFromText;
            set => 
                this.distanceFromText = value;
        }

        /// <summary>
        /// Returns the default value while unset; setting any value, even the default one, makes
        /// IsFloating true.
        /// </summary>
        public PrivovanSoft.Document.HorizontalPosition HorizontalPosition
        {
            get => 
                this.horizontalPos.GetValueOrDefault();
            set => 
                this.horizontalPos = new PrivovanSoft.Document.HorizontalPosition?(value);
        }

        public PrivovanSoft.Document.VerticalPosition VerticalPosition
        {
            get => 
                this.verticalPos.GetValueOrDefault();
            set => 
                this.verticalPos = new PrivovanSoft.Document.VerticalPosition?(value);
        }

        public bool IsFloating =>
            (this.horizontalPos != null) || (this.verticalPos != null);

        /// <summary>
        /// Shallow copy of all three fields.
        /// </summary>
        internal FloatingTablePositioning Clone() =>
            (FloatingTablePositioning)this.MemberwiseClone();

        /// <summary>
        /// After this call IsFloating is false and DistanceFromText holds its default padding.
        /// </summary>
        public void ClearPositioning()
        {
            this.distanceFromText = new PrivovanSoft.Document.Padding(9.0, 0.0, LengthUnit.Point);
            this.horizontalPos = null;
            this.verticalPos = null;
        }
    }
}
