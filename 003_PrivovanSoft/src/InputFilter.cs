/// <summary>
/// Records the bytes passed to Filter as its input and returns the output set earlier through
/// SetOutput, or an empty array when none was set; GetInput and GetOutput expose both afterwards.
/// </summary>
internal sealed class InputFilter : SignerBase
{
    private byte[] input;
    private byte[] output;

    public InputFilter(SessionContext context)
        : base(context)
    { }

    public byte[] GetInput()
    {
        return input;
    }

    public byte[] GetOutput()
    {
        return output;
    }

    public void SetOutput(byte[] data)
    {
        output = data;
    }

    protected override byte[] Filter(byte[] data, HashAlgorithm algorithm, NamedConstant constant)
    {
        input = data;

        if (GetOutput() == null)
            return new byte[0];

        return GetOutput();
    }
}
