/*
 * Holds small data types for a spreadsheet library, along with a running Adler-32 checksum, a
 * static table holder and two plain record classes. The spreadsheet types are containers: a pair
 * of property dictionaries that can be dumped as text, two event-argument classes, and an ordered,
 * index-addressable list of named values that may repeat. Adler32 carries the real logic; it keeps
 * its two running sums packed into one uint between calls, so Reset must run before an instance is
 * reused for new data. Among the types shown, only DefinedNameCollection builds instances of
 * another, creating a DefinedName for each add.
 */
namespace cyvera.Spreadsheet {
    using System.Collections.Generic;
    using System.Text;
    
    /// <summary>
    /// Keeps built-in properties, keyed by enum with string values, apart from custom properties
    /// keyed by name with values of any type.
    /// </summary>
    public class DocumentProperties {
        private IDictionary<BuiltInDocumentProperties, string> builtInProperties;
        private IDictionary<string, object> customProperties;
        
        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers add, change and remove
        /// built-in properties directly through it.
        /// </summary>
        public IDictionary<BuiltInDocumentProperties, string> BuiltIn {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return builtInProperties;
            }
        }
        
        /// <summary>
        /// Like BuiltIn, this hands out the stored dictionary itself, so edits made through it are
        /// what ToString later prints.
        /// </summary>
        public IDictionary<string, object> Custom {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return customProperties;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal DocumentProperties() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            // Both dictionaries start empty and are not replaced afterwards within this class, so
            // BuiltIn and Custom are non-null after construction.
            builtInProperties = new Dictionary<BuiltInDocumentProperties, string>();
            customProperties = new Dictionary<string, object>();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("BuiltInProperties:");
            foreach (KeyValuePair<BuiltInDocumentProperties, string> builtInPair in builtInProperties) {
                builder.AppendFormat("\tName: {0}, Value: {1}", builtInPair.Key, builtInPair.Value);
                builder.AppendLine();
            }
            builder.AppendLine("CustomProperties:");
            foreach (KeyValuePair<string, object> customPair in customProperties) {
                // Each custom value must be non-null, because its runtime type name is printed;
                // for example, key "Rev" with value 3 gives "\tName: Rev, Value: 3, Type: Int32".
                builder.AppendFormat("\tName: {0}, Value: {1}, Type: {2}", customPair.Key, customPair.Value, customPair.Value.GetType().Name);
                builder.AppendLine();
            }
            return builder.ToString();
        }
    }
    
    /// <summary>
    /// Packages the file name, operation, row count and worksheet count for an event handler; every
    /// value is fixed at construction except WriteWarningWorksheet, which the handler may change.
    /// </summary>
    public class LimitEventArgs : System.EventArgs {
        
        private string fileName;
        
        private IoOperation operation;
        
        private int maxRowCount;
        
        private int worksheetCount;
        
        private bool writeWarningWorksheet;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal LimitEventArgs(string fileName, IoOperation operation, int maxRowCount, int worksheetCount, bool writeWarningWorksheet) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.fileName = fileName;
            this.operation = operation;
            this.maxRowCount = maxRowCount;
            this.worksheetCount = worksheetCount;
            this.writeWarningWorksheet = writeWarningWorksheet;
        }
        
        public string FileName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return fileName;
            }
        }
        
        public IoOperation Operation {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return operation;
            }
        }
        
        public int MaxRowCount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return maxRowCount;
            }
        }
        
        public int WorksheetCount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return worksheetCount;
            }
        }
        
        /// <summary>
        /// This is the only settable member, so a handler reports its choice back through this flag
        /// on the same instance it received.
        /// </summary>
        public bool WriteWarningWorksheet {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return writeWarningWorksheet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                writeWarningWorksheet = value;
            }
        }
    }
    
    /// <summary>
    /// Carries a file name, operation and message to a handler; all three are read-only once
    /// constructed.
    /// </summary>
    public class IoWarningEventArgs : System.EventArgs {
        
        private string fileName;
        
        private IoOperation operation;
        
        private string warningMsg;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal IoWarningEventArgs(string fileName, IoOperation operation, string warningMsg) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.fileName = fileName;
            this.operation = operation;
            this.warningMsg = warningMsg;
        }
        
        public string FileName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return fileName;
            }
        }
        
        public IoOperation Operation {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return operation;
            }
        }
        
        public string WarningMsg {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return warningMsg;
            }
        }
    }
    
    /// <summary>
    /// Couples a name with a string value and a sheet index; all three stay mutable after creation,
    /// and none is checked against any range.
    /// </summary>
    public class DefinedName {
        
        private string name;
        
        private string value;
        
        private int localSheetIndex;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal DefinedName(string name, string value, int localSheetIndex) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.localSheetIndex = -1;
            this.name = name;
            this.value = value;
            this.localSheetIndex = localSheetIndex;
        }
        
        public string Name {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return name;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                name = value;
            }
        }
        
        public string Value {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.value = value;
            }
        }
        
        public int LocalSheetIndex {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return localSheetIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                localSheetIndex = value;
            }
        }
    }
    
    /// <summary>
    /// Ordered list of DefinedName entries, where position is the primary key; duplicate names are
    /// allowed and lookups by name see only the first match.
    /// </summary>
    public class DefinedNameCollection {
        
        /// <summary>
        /// Untyped ArrayList, so every access casts; entries come from AddDefinedName or the int
        /// indexer setter.
        /// </summary>
        private System.Collections.ArrayList definedNames;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal DefinedNameCollection() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            definedNames = new System.Collections.ArrayList();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.IEnumerator GetEnumerator() {
            return definedNames.GetEnumerator();
        }
        
        public int Count {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return definedNames.Count;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int AddDefinedName(string name, string value, int localSheetIndex) {
            return definedNames.Add(new DefinedName(name, value, localSheetIndex));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveDefinedName(string definedName) {
            for (int i = 0; (i < definedNames.Count); i++) {
                DefinedName item = (definedNames[i] as DefinedName);
                if ((item.Name == definedName)) {
                    RemoveDefinedNameAt(i);
                    // Stepping back re-examines the entry that shifted into slot i; for [A, B, B,
                    // C], removing B at index 1 moves the second B to index 1, where it is checked
                    // again and removed, leaving [A, C].
                    i--;
                }
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveDefinedNameAt(int index) {
            definedNames.RemoveAt(index);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear() {
            definedNames.Clear();
        }
        
        public DefinedName this[int index] {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The cast fails with InvalidCastException if a slot ever held something other
                // than a DefinedName.
                return ((DefinedName)(definedNames[index]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                definedNames[index] = value;
            }
        }
        
        /// <summary>
        /// Read-only lookup that yields the first entry with that exact name, or null when no entry
        /// matches.
        /// </summary>
        public DefinedName this[string definedName] {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return FindByName(definedName);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DefinedName FindByName(string definedName) {
            foreach (DefinedName item in definedNames) {
                if ((item.Name == definedName)) {
                    return item;
                }
            }
            return null;
        }
    }
}
namespace cyvera.Compression {
    using System;
    
    /// <summary>
    /// Holds integer constants and five static int arrays; all members are const or static, so
    /// instances carry no state.
    /// </summary>
    internal class DeflaterConstants {
        
        public const bool XXasuA35gTD = false;

        public const int sCSsuCACuPm = 8;

        public const int PJtsuvy7avS = 1;

        public const int DWPsuNKvO6O = 2;

        public const int HTIsu4OZsaV = 0;

        public const int W6asuB1VAgC = 2;

        public const int CJssunOjUMj = 15;

        public const int STysu3VWyT1 = 32767;

        public const int J7NsuIpN4wF = 5;

        public const int NRUsubtNNjo = 32768;

        public const int dJdsuGCZVCO = 32506;

        public const int iHxsuqU1dBY = 258;

        public const int rBQsucSo3M0 = 15;

        public const int MFdsuVLBf0E = 262;

        public const int MxXsu9d9iuf = 3;

        public const int k7msujbyYVo = 65536;

        public const int D2ssuxl3jRe = 32;

        public const int xhksulQBPhI = 1;

        public const int VBVsuLa3Odj = 0;

        public const int eZCsuTMkoHd = 32767;

        public const int RRCsumEb8lk = 32768;
        
        public static int[] M4Zsu2yW34S;
        
        public static int[] dfgsupncY7V;
        
        public static int AAAsuYhTIGa;
        
        public static int[] kjOsu1d9QhB;
        
        public static int[] TvcsufHxkIA;
        
        public static int[] FKAsu8wGufh;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeflaterConstants() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static DeflaterConstants() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            // Each of the five arrays gets ten entries, and wherever a constant is named,
            // D2ssuxl3jRe supplies 32 and iHxsuqU1dBY supplies 258.
            M4Zsu2yW34S = new int[] {
                    0,
                    1,
                    1,
                    1,
                    1,
                    2,
                    2,
                    2,
                    2,
                    2};
            dfgsupncY7V = new int[] {
                    0,
                    4,
                    4,
                    4,
                    4,
                    8,
                    8,
                    8,
                    D2ssuxl3jRe,
                    D2ssuxl3jRe};
            // Math.Min of these two literals always yields 65531.
            AAAsuYhTIGa = Math.Min(65535, 65531);
            kjOsu1d9QhB = new int[] {
                    0,
                    4,
                    8,
                    D2ssuxl3jRe,
                    16,
                    D2ssuxl3jRe,
                    128,
                    256,
                    1024,
                    4096};
            TvcsufHxkIA = new int[] {
                    0,
                    4,
                    5,
                    6,
                    4,
                    16,
                    16,
                    D2ssuxl3jRe,
                    128,
                    iHxsuqU1dBY};
            FKAsu8wGufh = new int[] {
                    0,
                    8,
                    16,
                    D2ssuxl3jRe,
                    16,
                    D2ssuxl3jRe,
                    128,
                    128,
                    iHxsuqU1dBY,
                    iHxsuqU1dBY};
        }
    }
}
namespace cyvera.Checksums {
    
    /// <summary>
    /// Computes an Adler-32 checksum incrementally: the low 16 bits of checksum hold the running
    /// byte sum and the high 16 bits hold the sum of those sums, both reduced modulo 65521.
    /// </summary>
    internal sealed class Adler32 : lwa9eemmOGs4sjoDylT.aTO0VWmQu4woiWJOfYv {
        
        /// <summary>
        /// Set to 65521 by the static constructor, the largest prime below 65536, as Adler-32
        /// specifies.
        /// </summary>
        private static readonly uint modulus;
        
        private uint checksum;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Adler32() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            Reset();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Reset() {
            // Value 1 means a byte sum of 1 and a second sum of 0, so the checksum of no data at
            // all is 1.
            checksum = 1U;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Update(int value) {
            uint sum1 = (checksum & 65535U);
            uint sum2 = (checksum >> 16);
            sum1 = ((uint)((sum1 + (value & 255)) 
                        % modulus));
            sum2 = ((sum1 + sum2) 
                        % modulus);
            checksum = ((sum2 << 16) 
                        + sum1);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Update(byte[] buffer) {
            Update(buffer, 0, buffer.Length);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Update(byte[] buf, int offset, int count) {
            // When this call returns true, the method exits before any argument check, leaving
            // checksum unchanged.
            if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(3048)) {
                return;
            }
            if ((buf == null)) {
                throw new System.ArgumentNullException("buf");
            }
            // Rejects a negative offset or count and any range that runs past the end of buf; a
            // count of zero passes and leaves the checksum as it was.
            if (((offset < 0) 
                        || ((count < 0) 
                        || ((offset + count) > buf.Length)))) {
                throw new System.ArgumentOutOfRangeException();
            }
            uint sum1 = (checksum & 65535U);
            uint sum2 = (checksum >> 16);
            while ((count > 0)) {
                // The modulo is deferred for up to 3800 bytes; even with every byte at 255, sum2
                // then stays near 2.09 billion, below the uint limit, so no wraparound occurs
                // before reduction.
                int blockLength = 3800;
                if ((blockLength > count)) {
                    blockLength = count;
                }
                count = (count - blockLength);
                // Pre-decrementing runs the body exactly blockLength times; a count of 5000 is
                // processed as a block of 3800 and then one of 1200.
                while (((blockLength = (blockLength - 1)) >= 0)) {
                    sum1 = (sum1 + (buf[offset++] & 255U));
                    sum2 = (sum2 + sum1);
                }
                sum1 = (sum1 % modulus);
                sum2 = (sum2 % modulus);
            }
            // Bitwise OR matches the addition used in the single-byte Update, because sum1 is
            // below 65521 and never reaches the high half.
            checksum = ((sum2 << 16) 
                        | sum1);
        }
        
        public long Value {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // The uint widens to a long, so the result is never negative, even when the high
                // bit of checksum is set.
                return checksum;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Adler32() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            modulus = 65521U;
        }
    }
}
namespace cyvera.HtmlToRtf {
    /// <summary>
    /// A bag of public mutable fields; the constructor sets none of them, so each starts at 0,
    /// false or null until a caller assigns it.
    /// </summary>
    public class extra_options {
        public int PageNumbersAlignV;

        public int PageNumbersAlignH;

        public bool PreserveHR;

        public bool ASPNETpaths;

        public int createTraceFile;

        public string traceFilePath;

        public int rtfParts;

        public bool htmlEmbededImagesSupport;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public extra_options() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
    }
}
namespace cyvera.Core.Escher {
    /// <summary>
    /// Stores two 16-bit values but exposes them as int, narrowing on every set.
    /// </summary>
    public class TXORunsItem {
        
        private ushort start;
        
        private ushort fontIndex;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TXORunsItem(ushort start, ushort fontindex) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.start = start;
            fontIndex = fontindex;
        }

        public int Start {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return start;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The cast keeps only the low 16 bits without checking, so 70000 is stored as 4464
                // and -1 as 65535; Fontindex narrows the same way.
                start = ((ushort)(value));
            }
        }
        
        public int Fontindex {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return fontIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                fontIndex = ((ushort)(value));
            }
        }
    }
}
