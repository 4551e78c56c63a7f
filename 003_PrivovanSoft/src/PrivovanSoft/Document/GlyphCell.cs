/*
 * Readonly struct pairing an integer code and kind with a qQ payload; ToString renders either a
 * fixed string or the code and payload, depending on the kind.
 */
using PrivovanSoft.Document;

namespace PrivovanSoft.Document
{
    internal readonly partial struct GlyphCell
    {
        public GlyphCell(int code, qQ payload)
        {
            // The chained assignment sets code first and copies it into kind, so GlyphCell(65, p)
            // gets code 65 and kind 65.
            this.kind = (this.code = code);
            this.payload = payload;
        }

        public GlyphCell(int code, int kind, qQ payload)
        {
            this.code = code;
            this.kind = kind;
            this.payload = payload;
        }

        public int Kind()
        {
            return this.kind;
        }

        public int Code()
        {
            return this.code;
        }

        public qQ Payload()
        {
            return this.payload;
        }

        public override string ToString()
        {
            if (J1.u(this.Kind()))
            {
                return QJ.Z(1788456634);
            }

            // When J1.Z accepts the code, it is rendered as the string built from J1.hgs;
            // otherwise it is cast to one char.
            return string.Format(QJ.Z(1788456628),
                J1.Z((long)Code()) ? new string(J1.hgs((long)Code())) : (object)(char)Code(),
                Payload());
        }
    }
}
