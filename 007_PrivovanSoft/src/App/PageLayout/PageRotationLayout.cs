/*
 * Applies three rotations in a fixed sequence (upright, then 90 and 270 degrees), each time
 * normalizing a region, arranging it into a rotation, registering and completing it, then
 * arranging it again. Afterwards it flushes the element lists, resets the session manager and
 * places the upright rotation in the current segment.
 */
namespace App.PageLayout {
    internal class PageRotationLayout : PageLayoutBase
    {
        static PageRotationLayout() { }

        public PageRotationLayout(DocumentModel document)
            : base(document) { }

        public override void ApplyPageRotations()
        {
            base.ApplyPageRotations();

            UprightRegion = NormalizeRegion(UprightRegion, 0f, 6f, false);

            // The upright pass is the only one arranged with true; the 90 and 270 passes use
            // false.
            PageRotation uprightRotation = ArrangeRotation(UprightRegion, true, 0);
            RegisterRotation(uprightRotation);

            uprightRotation.Complete();
            ArrangeRotation(uprightRotation, 0, float.MinValue);

            Rotated90Region = NormalizeRegion(Rotated90Region, 0f, 6f, false);

            PageRotation rotation90 = ArrangeRotation(Rotated90Region, false, 90);
            RegisterRotation(rotation90);

            rotation90.Complete();
            ArrangeRotation(rotation90, 90, float.MinValue);

            Rotated270Region = NormalizeRegion(Rotated270Region, 0f, 6f, false);

            PageRotation rotation270 = ArrangeRotation(Rotated270Region, false, 270);
            RegisterRotation(rotation270);

            rotation270.Complete();
            ArrangeRotation(rotation270, 270, float.MinValue);

            FlushElements(LeadingElements, false);
            FlushElements(TrailingElements, false);
            // Floating elements are the only list flushed with true.
            FlushElements(FloatingElements, true);

            SessionManager.Reset();

            RenderContext context = ServiceLocator.GetCurrent();
            SectionLayouts.PageSegment segment = ServiceLocator.GetCurrent().GetSegment();

            AttachContext(context);
            // Only the upright rotation is placed here; the 90 and 270 rotations are just
            // registered.
            PlaceRotation(segment, uprightRotation);
        }
    }
}
