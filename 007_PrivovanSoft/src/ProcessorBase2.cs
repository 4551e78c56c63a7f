/*
 * Base for processors that hold an lm context and a ChangeTracker2 output, track an activation
 * state, and send numbered codes with arguments through the context. It also offers static helpers
 * for the assembly version, the product name, and paged buffers that take one of the allocators
 * here. Activate picks the state from IsEnabled, which each subclass supplies.
 */
using System;
using System.Reflection;

internal abstract partial class ProcessorBase2
{
    internal lm ContextValue;

    internal ChangeTracker2 OutputValue;

    internal alh State;

    public abstract bool IsEnabled();

    protected ProcessorBase2()
        : this(new lm())
    {
    }

    protected ProcessorBase2(lm context)
    {
        Context(context);
    }

    public ChangeTracker2 Output()
    {
        return OutputValue;
    }

    public void Output(ChangeTracker2 value)
    {
        // Null is rejected; the exception's parameter name is an embedded string, as in the
        // context setter.
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352093625));
        }

        OutputValue = value;
    }

    public lm Context()
    {
        return ContextValue;
    }

    public void Context(lm value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352093574));
        }

        ContextValue = value;
    }

    public static string GetVersionString()
    {
        // Reads the version from the executing assembly's full name and joins major, minor, build
        // and revision with one separator string, each number formatted with the invariant
        // culture.
        AssemblyName assemblyName = new AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);
        Version version = assemblyName.Version;
        return version.Major.ToString(System.Globalization.CultureInfo.InvariantCulture) + EmbeddedStrings.GetString(-1352013666) + version.Minor.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) + EmbeddedStrings.GetString(-1352013666) + version.Build.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) + EmbeddedStrings.GetString(-1352013666) + version.Revision.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string GetProductName()
    {
        return EmbeddedStrings.GetString(-1352093583);
    }

    /// <summary>
    /// Both buffer helpers pair a PagedArray with the matching allocator below.
    /// </summary>
    public static PagedArray<byte> RentByteBuffer(int blockSize, int blockCount)
    {
        return new PagedArray<byte>(blockSize, blockCount, AllocateByteBlocks);
    }

    public static PagedArray<ShortTable> RentObjectBuffer(int blockSize, int blockCount)
    {
        return new PagedArray<ShortTable>(blockSize, blockCount, AllocateTableBlocks);
    }

    /// <summary>
    /// Returns blockCount zeroed arrays of blockSize bytes; blockSize 4096 and blockCount 3 give
    /// 12,288 bytes.
    /// </summary>
    public static byte[][] AllocateByteBlocks(int blockSize, int blockCount)
    {
        byte[][] array = new byte[blockCount][];
        for (int i = 0; i < blockCount; i++)
        {
            array[i] = new byte[blockSize];
        }

        return array;
    }

    /// <summary>
    /// Unlike the byte version, every slot gets a new ShortTable, so no entry is null; blockSize 4
    /// and blockCount 3 create 12 instances.
    /// </summary>
    private static ShortTable[][] AllocateTableBlocks(int blockSize, int blockCount)
    {
        ShortTable[][] array = new ShortTable[blockCount][];
        for (int i = 0; i < blockCount; i++)
        {
            array[i] = new ShortTable[blockSize];
            for (int j = 0; j < blockSize; j++)
            {
                array[i][j] = new ShortTable();
            }
        }

        return array;
    }

    public void Activate()
    {
        // Enabled processors get state 200 and, when this is a DeviceContext, its yA is cleared;
        // disabled ones get 100, and Deactivate sets 0.
        if (IsEnabled())
        {
            State = (alh)200;
            DeviceContext deviceContext = this as DeviceContext;
            if (deviceContext != null)
            {
                deviceContext.yA = null;
            }
        }
        else
        {
            State = (alh)100;
        }
    }

    public void Deactivate()
    {
        State = (alh)0;
    }

    /// <summary>
    /// The Send, Post and SendTo families differ only in the final context call: Send calls lmFgZ,
    /// Post calls lmFgu with -1 and SendTo passes the given target. Overloads without arguments
    /// pass an empty array rather than null.
    /// </summary>
    public void Send(ErrorCode code)
    {
        SendCode((int)code, Array.Empty<object>());
    }

    public void Send(ErrorCode code, object[] args)
    {
        SendCode((int)code, args);
    }

    public void SendCode(int code, object[] args)
    {
        // Code and arguments are stored on the context first, since the dispatch call takes
        // neither.
        ContextValue.gzo = code;
        ContextValue.gzp = args;
        ContextValue.lmFgZ();
    }

    public void Post(ErrorCode code)
    {
        PostCode((int)code, Array.Empty<object>());
    }

    public void Post(ErrorCode code, object[] args)
    {
        PostCode((int)code, args);
    }

    public void PostCode(int code, object[] args)
    {
        ContextValue.gzo = code;
        ContextValue.gzp = args;
        ContextValue.lmFgu(-1);
    }

    public void SendTo(int target, ErrorCode code)
    {
        SendToWithCode(target, (int)code, Array.Empty<object>());
    }

    public void SendTo(int target, ErrorCode code, object[] args)
    {
        SendToWithCode(target, (int)code, args);
    }

    public void SendToWithCode(int target, int code, object[] args)
    {
        ContextValue.gzo = code;
        ContextValue.gzp = args;
        ContextValue.lmFgu(target);
    }
}
