/*
 * Two JBIG2 enumerations: the reference corners a placed bitmap is measured from, and the
 * operators for combining one bitmap into another.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.LibJBIG2
{
    internal enum Jbig2RefCorner
    {
        JBIG2_CORNER_BOTTOMLEFT = 0,
        JBIG2_CORNER_TOPLEFT = 1,
        JBIG2_CORNER_BOTTOMRIGHT = 2,
        JBIG2_CORNER_TOPRIGHT = 3
    };

    /// <summary>
    /// Values 0 to 4 follow the JBIG2 combination operators; REPLACE overwrites the target instead
    /// of combining with it.
    /// </summary>
    internal enum Jbig2ComposeOp
    {
        JBIG2_COMPOSE_OR = 0,
        JBIG2_COMPOSE_AND = 1,
        JBIG2_COMPOSE_XOR = 2,
        JBIG2_COMPOSE_XNOR = 3,
        JBIG2_COMPOSE_REPLACE = 4
    };
}
