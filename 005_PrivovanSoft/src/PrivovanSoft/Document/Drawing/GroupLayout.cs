namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Place of a shape inside a group, in the group's child coordinate space.
    /// </summary>
    internal sealed class GroupLayout : Layout
    {
        private Point position;

        /// <summary>
        /// At the group's origin with no size; the reader sets both later.
        /// </summary>
        public GroupLayout()
            : this(new Point(0, 0), new Size(0, 0))
        {
        }

        public GroupLayout(Point position, Size size)
            : base(size)
        {
            this.position = position;
        }

        public Point Position
        {
            get { return this.position; }
            set { this.position = value; }
        }
    }
}
