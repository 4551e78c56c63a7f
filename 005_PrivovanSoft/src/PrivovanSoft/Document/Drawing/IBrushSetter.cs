namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Implemented if object can set brush it is only element which use different brushes in same time.
    /// </summary>
    internal interface IBrushSetter
    {
        /// <summary>
        /// Set new brush.
        /// </summary>
        /// <param name="brush"></param>
        void SetBrush(Brush brush);
    }
}
