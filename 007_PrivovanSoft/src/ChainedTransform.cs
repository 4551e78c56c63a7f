/// <summary>
/// Replaces signing with capture: SignHash stores the data it receives, which GetCertificate later
/// returns. SignHash returns the bytes given to SetOutput, or an empty array if none were set.
/// </summary>
internal sealed class ChainedTransform : CertificateSource
{
    private byte[] signedData;

    
    private byte[] output;

    
    public ChainedTransform(Certificate certificate)
        : base(certificate)
    {
    }

    
    protected override byte[] SignHash(byte[] data, HashAlgorithm algorithm, PrivateKeyParameters key)
    {
        this.signedData = data;
        if (this.GetOutput() == null)
        {
            return new byte[0];
        }
        return this.GetOutput();
    }

    
    public new byte[] GetCertificate()
    {
        return this.signedData;
    }

    
    public byte[] GetOutput()
    {
        return this.output;
    }

    
    public void SetOutput(byte[] value)
    {
        this.output = value;
    }
}
