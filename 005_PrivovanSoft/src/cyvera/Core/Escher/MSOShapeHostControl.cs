/*
 * A shape container type with no state or behaviour of its own; each constructor hands its
 * arguments to the matching base constructor.
 */
using System.Runtime.CompilerServices;

namespace cyvera.Core.Escher
{
    public class MSOShapeHostControl: MSOShapeContainer
    {
        /// <summary>
        /// Leaves every part unset, so Sp has to be supplied, for example through SpParse, before
        /// sizing or storing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapeHostControl() 
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        /// <summary>
        /// Takes over all parts of shapecontainer through the base MoveFrom, leaving it without
        /// parts, id or drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapeHostControl(MSOShapeContainer shapecontainer)
            : base(shapecontainer)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapeHostControl(MSODrawing adrawing, MSOHeader header, Blob shapedata)
			: base(adrawing, header, shapedata)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MSOShapeHostControl(MSODrawing adrawing, byte aver, ushort ashapetype, uint apersistent)
			: base(adrawing, aver, ashapetype, apersistent)
        {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
    }
}
