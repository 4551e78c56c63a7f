/*
 * Holds a numeric code and formats it as "code: text". Only code 0 gets text ("Ok"); any other
 * code gives just the number and a colon.
 */
using System.Runtime.CompilerServices;

namespace cyvera {
    public class Errors {
        public int Code;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Errors() {
            Code = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ByteClass ErrorString() {
            var output = new ByteClass();
            output.Add(Code.ToString());
            output.Add(": ");
            switch (Code) {
                case 0: output.Add("Ok"); break;
            }
            return output;
        }
    }
}
