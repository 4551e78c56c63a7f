/// <summary>
/// Drives Engine against the archive reader's buffer, with StreamState recording setup.
/// PrepareWrite sets bit 1 after Engine.Z() returns 0, and PrepareRead sets bit 2 after
/// Engine.C(FlushMode) returns 0; each first ends the other mode, and CloseEngine ends whichever
/// mode is set. WriteCore points the engine's input at the caller's bytes and calls u(1) until that
/// input is used up or u returns 1, reporting failures through ArchiveReader.Z. ReadCore calls y(0)
/// until the caller's span is filled, refilling input from readBuffer whenever it runs out.
/// DrainOutput calls y(4) until it returns 1. Reset restores FlushMode -1 and StreamState 0.
/// </summary>
internal sealed class ZipDeflateStream(ArchiveReader reader, SourceInfo source, string name): vD(reader, source, name) {
    public int FlushMode;
    public int StreamState;
    private BitReader qualityHandler = new ZipQualityHandler();
    public F6 Engine = new F6();
    private static readonly Segment[] Options = [
        new Segment(OptionKey.ZIPQUALITY, 0, 0, kv.NOTYPE, 0, true, false, string.Empty)
    ];

    public override bool Reset() {
        this.bzg.u(Options, Options.Length);
        this.FlushMode = -1;
        this.StreamState = 0;
        this.Z(this.qualityHandler);
        return true;
    }

    public override bool CanRead => true;
    

    public override bool CanWrite => true;
    

    public override bool Compress(short mode) => this.StartCompress(mode);

    public override bool Decompress(short mode) => this.StartDecompress(mode);

    public override bool FinishDecompress() => this.DrainOutput();

    public override void IDFgu() => this.CloseEngine();

    public override bool FlushWrite() => this.PrepareWrite();

    public override bool WriteDeflated(byte[] buffer, int offset, int count, short mode) => this.WriteCore(buffer, offset, count, mode);
    

    public override bool WriteDeflatedSync(byte[] buffer, int offset, int count, short mode) => this.WriteCore(buffer, offset, count, mode);

    public override bool WriteDeflatedBlock(byte[] buffer, int offset, int count, short mode) => this.WriteCore(buffer, offset, count, mode);

    public override bool FlushRead() => this.PrepareRead();

    public override bool ReadInflated(byte[] buffer, int offset, int count, short mode) => this.ReadCore(buffer, offset, count, mode);

    public override bool ReadInflatedSync(byte[] buffer, int offset, int count, short mode) => this.ReadCore(buffer, offset, count, mode);

    public override bool ReadInflatedBlock(byte[] buffer, int offset, int count, short mode) => this.ReadCore(buffer, offset, count, mode);
    

    private void CloseEngine() {
        base.Z();
        if ((this.StreamState & 2) != 0) {
            this.Engine.U();
            this.StreamState = 0;
        }
        else {
            if ((this.StreamState & 1) == 0)
                return;
            this.Engine.C();
            this.StreamState = 0;
        }
    }

    private bool WriteCore(byte[] buffer, int offset, int count, short mode) {
        this.Engine.bnd = buffer;
        this.Engine.b = offset;
        this.Engine.D = count;
        do {
            int num = this.Engine.u(1);
            if (num == 1)
                break;
            if (num == -3) {
                ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809099),
                    StringTable.Z(-1806809115), new object[] { this.bzg.fileName, this.bzg.blockCount, 
                    this.Engine.M });
                if (this.Engine.y() != 0)
                    return false;
            }
            else if (num != 0) {
                ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809099), 
                    StringTable.Z(-1806809290), new object[] { this.bzg.fileName, this.Engine.M });
                return false;
            }
        } while (this.Engine.D > 0);
        
        if (this.Engine.D == 0)
            return true;
        ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809099), 
            StringTable.Z(-1806809317), new object[] { this.bzg.fileName, this.bzg.blockCount, 
            this.Engine.D });
        return false;
    }

    private bool ReadCore(byte[] buffer, int offset, int count, short mode) {
        this.Engine.bmz = buffer;
        this.Engine.bna = offset;
        this.Engine.bnb = count;
        do {
            if (this.Engine.y(0) != 0) {
                ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809250), 
                    StringTable.Z(-1806809266), new object[] { this.bzg.fileName, this.Engine.M });
                return false;
            }
            if (this.Engine.D == 0) {
                this.bzg.headerSize = this.bzg.position;
                this.bzg.jqz();
                this.Engine.bnd = this.bzg.readBuffer;
                this.Engine.b = 0;
                this.Engine.D = this.bzg.position;
            }
        } while (this.Engine.bnb > 0);
        return true;
    }

    private bool DrainOutput() {
        this.Engine.bnb = 0;
        int num;
        do {
            num = this.Engine.y(4);
            if ((uint)num > 1U) {
                ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809424), 
                    StringTable.Z(-1806809290), new object[] { this.bzg.fileName, this.Engine.M });
                return false;
            }

            if (this.Engine.D == this.bzg.position)
                continue;
            this.bzg.headerSize = this.bzg.position - this.Engine.D;
            this.bzg.jqz();
            this.Engine.bnd = this.bzg.readBuffer;
            this.Engine.b = 0;
            this.Engine.D = this.bzg.position;
        } while (num != 1);
        
        return true;
    }

    private bool StartCompress(short mode) {
        if ((this.StreamState & 1) == 0)
            this.FlushWrite();
        this.Engine.bmz = this.bzg.readBuffer;
        this.Engine.bna = 0;
        this.Engine.bnb = this.bzg.headerSize;
        return this.Engine.Z() == 0;
    }

    private bool StartDecompress(short mode) {
        if (this.StreamState != 2)
            this.FlushRead();
        this.Engine.bnd = this.bzg.readBuffer;
        this.Engine.b = 0;
        this.Engine.D = this.bzg.position;
        return this.Engine.C(this.FlushMode) == 0;
    }

    private bool PrepareWrite() {
        if ((this.StreamState & 2) != 0) {
            this.Engine.U();
            this.StreamState = 0;
        }
        if (this.Engine.Z() != 0) {
            ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809444), 
                StringTable.Z(-1806809465), new object[] { this.bzg.fileName, this.Engine.M });
            return false;
        }
        this.StreamState |= 1;
        return true;
    }

    private bool PrepareRead() {
        if ((this.StreamState & 1) != 0) {
            this.Engine.C();
            this.StreamState = 0;
        }
        if (this.Engine.C(this.FlushMode) != 0) {
            ArchiveReader.Z(this.bzg, this.bzg.context, StringTable.Z(-1806809352), 
                StringTable.Z(-1806809465), new object[] { this.bzg.fileName, this.Engine.M });
            return false;
        }
        this.StreamState |= 2;
        return true;
    }
}
