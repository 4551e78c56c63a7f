/*
 * Groups several small helper types. DigestConverter maps between digest identifiers, algorithm
 * names and BouncyCastle digest objects, and hashes streams or byte arrays. StringLiteralParser
 * reads quoted literals character by character. DequantizingLayer turns sign-magnitude integer
 * coefficients into scaled integer or float samples. The remaining types are a byte-coded name
 * table, async wrappers that pass no cancellation token, and small holders for index spans and
 * named references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class DigestConverter
{
    /// <summary>
    /// Resolves the identifier to the library's algorithm name, then compares it with six string
    /// table entries in turn. The first match picks MD5, SHA1, RIPEMD160, SHA256, SHA384 or SHA512;
    /// a name that matches none of them yields Unknown.
    /// </summary>
    public static DigestAlgorithm FromOid(Org.BouncyCastle.Asn1.DerObjectIdentifier oid)
    {
        string algorithmName = Org.BouncyCastle.Security.DigestUtilities.GetAlgorithmName(oid);
        string name = algorithmName;
        return (name == StringTable.Z(401963426)) ? DigestAlgorithm.MD5 : ((!(name == StringTable.Z(401972389))) ? ((!(name == StringTable.Z(401972401))) ? ((!(name == StringTable.Z(401972545))) ? ((!(name == StringTable.Z(401972563))) ? ((!(name == StringTable.Z(401972573))) ? DigestAlgorithm.Unknown : DigestAlgorithm.SHA512) : DigestAlgorithm.SHA384) : DigestAlgorithm.SHA256) : DigestAlgorithm.RIPEMD160) : DigestAlgorithm.SHA1);
    }

    /// <summary>
    /// The default branch covers both SHA1 and any other value, Unknown included, so every input
    /// gets an identifier and none throws.
    /// </summary>
    public static Org.BouncyCastle.Asn1.DerObjectIdentifier ToOid(DigestAlgorithm algorithm)
    {
        switch (algorithm)
        {
            case DigestAlgorithm.MD5:
                return Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.MD5;
            case DigestAlgorithm.RIPEMD160:
                return Org.BouncyCastle.Asn1.TeleTrust.TeleTrusTObjectIdentifiers.RipeMD160;
            case DigestAlgorithm.SHA256:
                return Org.BouncyCastle.Asn1.Nist.NistObjectIdentifiers.IdSha256;
            case DigestAlgorithm.SHA384:
                return Org.BouncyCastle.Asn1.Nist.NistObjectIdentifiers.IdSha384;
            case DigestAlgorithm.SHA512:
                return Org.BouncyCastle.Asn1.Nist.NistObjectIdentifiers.IdSha512;
            default:
                return Org.BouncyCastle.Asn1.Oiw.OiwObjectIdentifiers.IdSha1;
        }
    }

    /// <summary>
    /// Returns a fresh digest on each call. As in ToOid, SHA1 and every unlisted value fall through
    /// to the default SHA1 digest.
    /// </summary>
    public static Org.BouncyCastle.Crypto.IDigest CreateDigest(DigestAlgorithm algorithm)
    {
        switch (algorithm)
        {
            case DigestAlgorithm.RIPEMD160:
                return new Org.BouncyCastle.Crypto.Digests.RipeMD160Digest();
            case DigestAlgorithm.SHA256:
                return new Org.BouncyCastle.Crypto.Digests.Sha256Digest();
            case DigestAlgorithm.SHA384:
                return new Org.BouncyCastle.Crypto.Digests.Sha384Digest();
            case DigestAlgorithm.SHA512:
                return new Org.BouncyCastle.Crypto.Digests.Sha512Digest();
            case DigestAlgorithm.MD5:
                return new Org.BouncyCastle.Crypto.Digests.MD5Digest();
            default:
                return new Org.BouncyCastle.Crypto.Digests.Sha1Digest();
        }
    }

    /// <summary>
    /// Feeds the stream from its current position in 8192-byte chunks until Read returns 0. The
    /// digest comes back without being finalized, so the caller must still pass it to
    /// GetDigestBytes to get the hash.
    /// </summary>
    public static Org.BouncyCastle.Crypto.IDigest HashStream(System.IO.Stream stream, DigestAlgorithm algorithm)
    {
        Org.BouncyCastle.Crypto.IDigest iDigest = CreateDigest(algorithm);
        byte[] buffer = new byte[8192];
        int bytesRead = 0;
        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            iDigest.BlockUpdate(buffer, 0, bytesRead);
        }

        return iDigest;
    }

    /// <summary>
    /// Hashes the whole array in one update and, like HashStream, returns the digest before
    /// finalizing it.
    /// </summary>
    public static Org.BouncyCastle.Crypto.IDigest HashBytes(byte[] data, DigestAlgorithm algorithm)
    {
        Org.BouncyCastle.Crypto.IDigest iDigest = CreateDigest(algorithm);
        iDigest.BlockUpdate(data, 0, data.Length);
        return iDigest;
    }

    /// <summary>
    /// Sizes the output from the digest's own length, for example 32 bytes for SHA-256.
    /// BouncyCastle's DoFinal also resets the digest, so it can be reused afterwards.
    /// </summary>
    public static byte[] GetDigestBytes(Org.BouncyCastle.Crypto.IDigest digest)
    {
        byte[] result = new byte[digest.GetDigestSize()];
        digest.DoFinal(result, 0);
        return result;
    }
}

internal sealed class ColorScheme
{
    public string Name;

    public string Label;

    public SkiaSharp.SKColor[] Colors;

    public string Notes;
}

internal static class StringLiteralParser
{
    /// <summary>
    /// Branches on the character that reader.Z() returns. A double or single quote selects the
    /// matching reader; any other character yields null and nothing is read.
    /// </summary>
    public static string ReadLiteral(this CharReader reader)
    {
        switch ((char)reader.Z())
        {
            case '"':
                return ReadDoubleQuoted(reader);
            case '\'':
                return ReadSingleQuoted(reader);
            default:
                return null;
        }
    }

    private static string ReadDoubleQuoted(CharReader reader)
    {
        StringBuilder stringBuilder = TextBuilder.joh();
        while (true)
        {
            char c = reader.u();
            switch (c)
            {
                default:
                    stringBuilder.Append(c);
                    continue;
                case '"':
                case '\uffff':
                    reader.u();
                    return TextBuilder.Z(stringBuilder);
                case '\n':
                case '\f':
                    TextBuilder.Z(stringBuilder);
                    return null;
                case '\\':
                    if (CharClassifier.k(c = reader.u()))
                    {
                        stringBuilder.AppendLine();
                        continue;
                    }

                    if (c == '\uffff')
                    {
                        return TextBuilder.Z(stringBuilder);
                    }

                    reader.C();
                    stringBuilder.Append(EscapeDecoder.jqz(reader));
                    break;
            }
        }
    }

    /// <summary>
    /// Same steps as ReadDoubleQuoted, with the single quote as the only closing character.
    /// </summary>
    private static string ReadSingleQuoted(CharReader reader)
    {
        StringBuilder stringBuilder = TextBuilder.joh();
        while (true)
        {
            char c = reader.u();
            switch (c)
            {
                default:
                    stringBuilder.Append(c);
                    continue;
                case '\'':
                case '\uffff':
                    reader.u();
                    return TextBuilder.Z(stringBuilder);
                case '\n':
                case '\f':
                    TextBuilder.Z(stringBuilder);
                    return null;
                case '\\':
                    if (CharClassifier.k(c = reader.u()))
                    {
                        stringBuilder.AppendLine();
                        continue;
                    }

                    if (c == '\uffff')
                    {
                        return TextBuilder.Z(stringBuilder);
                    }

                    reader.C();
                    stringBuilder.Append(EscapeDecoder.jqz(reader));
                    break;
            }
        }
    }
}

internal sealed class DequantizingLayer : LayerBase
{
    private QuantizationInfo quantization;

    private CoefficientSource coefficients;

    private BiasSource biases;

    private OutputBuffer buffer;

    private int dataType;

    /// <summary>
    /// The shape array must have as many entries as the input's FoFgC() reports, or construction
    /// throws. The coefficient, quantization and bias sources come from the context and are shared
    /// by every region call.
    /// </summary>
    public DequantizingLayer(InputData input, int[] shape, LayerContext context)
        : base(input, shape, context)
    {
        if (shape.Length != ((Shape)input).FoFgC())
        {
            throw new System.ArgumentException(StringTable.Z(401822794));
        }

        coefficients = context.y;
        quantization = context.C;
        biases = context.U;
    }

    /// <summary>
    /// Returns 0 for every component.
    /// </summary>
    public override int GetZeroOffset(int component)
    {
        return 0;
    }

    /// <summary>
    /// Both entry points share one implementation.
    /// </summary>
    public override Tensor ProcessRegion(int component, int column, int row, Position position, Tensor result)
    {
        return ProcessRegionScaled(component, column, row, position, result);
    }

    /// <summary>
    /// Reads the per-component flags, step table and bias value, then fills result according to its
    /// data type code. Code 3 converts the integer array in place. Code 4 writes a float array from
    /// the strided source buffer. The reversible mode is only allowed with code 3.
    /// </summary>
    public override Tensor ProcessRegionScaled(int component, int column, int row, Position position, Tensor result)
    {
        bool isReversible = quantization.dMFgu(((LayerNode)this).Z, component);
        bool isDerived = quantization.dMFgZ(((LayerNode)this).Z, component);
        JaggedArrayHolder steps = (JaggedArrayHolder)((Accessor)coefficients).GoFgZ(((LayerNode)this).Z, component);
        int guardBits = (int)((Accessor)biases).GoFgZ(((LayerNode)this).Z, component);
        dataType = result.RzFgZ();
        if (isReversible && dataType != 3)
        {
            throw new System.ArgumentException(StringTable.Z(401822816));
        }

        int[] intData = null;
        float[] floatData = null;
        int[] sourceData = null;
        switch (dataType)
        {
            case 3:
                result = base.u.NzFgZ(component, column, row, position, result);
                intData = (int[])result.RzFgZ();
                break;
            // Copies the geometry from the source buffer, but sets offset U to 0 and stride b to
            // width C, so the float output is packed row after row. The float array is reallocated
            // only if it is missing or smaller than C*y.
            case 4:
                {
                    buffer = (OutputBuffer)base.u.NzFgu(component, column, row, position, buffer);
                    sourceData = buffer.VzFgZ();
                    if (result == null)
                    {
                        result = new TensorData();
                    }

                    result.djm = buffer.djm;
                    result.u = buffer.u;
                    result.C = buffer.C;
                    result.y = buffer.y;
                    result.U = 0;
                    result.b = result.C;
                    result.D = buffer.D;
                    floatData = (float[])result.RzFgZ();
                    if (floatData == null || floatData.Length < result.C * result.y)
                    {
                        floatData = (float[])(object)new float[result.C * result.y];
                        result.RzFgZ(floatData);
                    }
                    break;
                }
        }

        // Each coefficient is sign-magnitude: bit 31 is the sign and the lower 31 bits hold the
        // magnitude, aligned so magnitudeBits bits are used. Shifting right by 31-magnitudeBits
        // removes the unused bits.
        int magnitudeBits = position.t;
        int shift;
        int i;
        if (isReversible)
        {
            shift = 31 - magnitudeBits;
            for (i = intData.Length - 1; i >= 0; i--)
            {
                int value = intData[i];
                // For example, with magnitudeBits 10 the shift is 21, so 0x80200000 (sign set,
                // magnitude 2^21) becomes -1 and 0x00400000 becomes 2.
                intData[i] = ((value >= 0) ? (value >> shift) : (-((value & 0x7FFFFFFF) >> shift)));
            }
        }
        else
        {
            float step;
            if (isDerived)
            {
                // In C#, + binds tighter than <<, so the shift count is the whole sum C[component]
                // + b + levels - position.C. Only Weights[0][0] is used, scaled by the level count
                // taken from the lookup.
                int levels = ((Lookup)base.u).FoFgZ(FoFgy(), component).y;
                step = (float)steps.Weights[0][0] * (float)(1L << base.C[component] + ((Index2)position).b + levels - position.C);
            }
            else
            {
                // Otherwise the step is looked up per position, Weights[position.y][D], and scaled
                // by 2^(C[component] + b).
                step = steps.Weights[position.y][((Index2)position).D] * (float)(1L << base.C[component] + ((Index2)position).b);
            }

            shift = 31 - magnitudeBits;
            // Dividing the step by 2^shift folds the alignment into one multiply. For example,
            // with step 0.5 and shift 21, a magnitude of 8388608 gives 8388608 * 0.5 / 2097152 =
            // 2.0.
            step /= (float)(1 << shift);
            switch (dataType)
            {
                case 3:
                    {
                        for (i = intData.Length - 1; i >= 0; i--)
                        {
                            int value = intData[i];
                            intData[i] = (int)((float)((value >= 0) ? value : (-(value & 0x7FFFFFFF))) * step);
                        }

                        break;
                    }
                case 4:
                    {
                        // Walks both buffers backwards from the last sample. With width 4, height
                        // 2, stride 6 and offset 0, source index 9 starts the copy: outputs 7..4
                        // take sources 9..6, then the index drops by 6-4 to 3 and outputs 3..0
                        // take sources 3..0.
                        int width = result.C;
                        int height = result.y;
                        i = width * height - 1;
                        int sourceIndex = buffer.U + (height - 1) * buffer.b + width - 1;
                        int rowStart = width * (height - 1);
                        while (i >= 0)
                        {
                            while (i >= rowStart)
                            {
                                int value = sourceData[sourceIndex];
                                floatData[i] = (float)((value >= 0) ? value : (-(value & 0x7FFFFFFF))) * step;
                                sourceIndex--;
                                i--;
                            }

                            // Skips the stride padding between the end of one row and the last
                            // sample of the row above.
                            sourceIndex -= buffer.b - width;
                            rowStart -= width;
                        }

                        break;
                    }
            }
        }

        return result;
    }
}

internal sealed class NamedCodeTable : CodeBase
{
    /// <summary>
    /// Hashtable keys are boxed bytes. A boxed int never equals a boxed byte, so lookups must use
    /// byte keys, as the (byte) casts in the static constructor and the byte field do.
    /// </summary>
    public static readonly System.Collections.Hashtable codeToName;

    public static readonly System.Collections.Hashtable nameToCode;

    public static readonly System.Collections.ArrayList allNames;

    private byte code;

    /// <summary>
    /// Fills both maps and the name list with the same seven code-name pairs, so code, name and
    /// list stay consistent with one another.
    /// </summary>
    static NamedCodeTable()
    {
        codeToName = new System.Collections.Hashtable();
        nameToCode = new System.Collections.Hashtable();
        allNames = new System.Collections.ArrayList();
        codeToName[(byte)0] = StringTable.Z(401761241);
        codeToName[(byte)7] = StringTable.Z(401761258);
        codeToName[(byte)15] = StringTable.Z(401761268);
        codeToName[(byte)23] = StringTable.Z(401761158);
        codeToName[(byte)29] = StringTable.Z(401761170);
        codeToName[(byte)36] = StringTable.Z(401761183);
        codeToName[(byte)42] = StringTable.Z(401761195);
        nameToCode[StringTable.Z(401761241)] = (byte)0;
        nameToCode[StringTable.Z(401761258)] = (byte)7;
        nameToCode[StringTable.Z(401761268)] = (byte)15;
        nameToCode[StringTable.Z(401761158)] = (byte)23;
        nameToCode[StringTable.Z(401761170)] = (byte)29;
        nameToCode[StringTable.Z(401761183)] = (byte)36;
        nameToCode[StringTable.Z(401761195)] = (byte)42;
        allNames.AddRange((System.Collections.ICollection)new string[7]
        {
            StringTable.Z(401761241),
            StringTable.Z(401761258),
            StringTable.Z(401761268),
            StringTable.Z(401761158),
            StringTable.Z(401761170),
            StringTable.Z(401761183),
            StringTable.Z(401761195)
        });
    }

    public NamedCodeTable()
        : base((CodeType)(byte)28, 2, (CodeFlags)3)
    {
    }

    /// <summary>
    /// values[0] must be one of the seven names. For any other name the Hashtable returns null, and
    /// unboxing that null to byte throws NullReferenceException.
    /// </summary>
    public override void LoadValues(object[] values)
    {
        code = (byte)nameToCode[(string)values[0]];
    }

    public override void LoadBytes(byte[] data, int offset)
    {
        code = data[offset];
    }

    /// <summary>
    /// Writes the code into byte 1 of the array built by the base class.
    /// </summary>
    public override byte[] SaveBytes()
    {
        byte[] array = base.SaveBytes();
        array[1] = code;
        return array;
    }

    /// <summary>
    /// Returns null, through the as cast, for any code outside the seven listed.
    /// </summary>
    public override string ToString()
    {
        return codeToName[code] as string;
    }
}

/// <summary>
/// Each wrapper forwards to the matching NPFgZ overload with CancellationToken.None, so these calls
/// cannot be cancelled.
/// </summary>
internal static class ParserAsyncExtensions
{
    public static System.Threading.Tasks.Task<Response> ParseAsync(this ClientBase client, string source)
    {
        return client.NPFgZ(source, System.Threading.CancellationToken.None);
    }

    public static System.Threading.Tasks.Task<Response> ParseStreamAsync(this ClientBase client, System.IO.Stream source)
    {
        return client.NPFgZ(source, System.Threading.CancellationToken.None);
    }

    public static System.Threading.Tasks.Task<RenderTask> ParseRequestAsync(this ClientBase client, RenderTask task)
    {
        return client.NPFgZ(task, System.Threading.CancellationToken.None);
    }
}

internal readonly struct IndexSpan
{
    private readonly int[] indices;

    private readonly GlyphEntry[] items;

    private readonly Marker source;

    private readonly bool exact;

    /// <summary>
    /// Stores the array references as given, so later changes to the caller's arrays show through
    /// this struct.
    /// </summary>
    public IndexSpan(int[] indices, GlyphEntry[] items, Marker source, bool exact)
    {
        this.indices = indices;
        this.items = items;
        this.source = source;
        this.exact = exact;
    }

    public int[] Indices()
    {
        return indices;
    }

    /// <summary>
    /// Returns -1 unless exactly one index is held. That keeps -1 apart from the real index 0.
    /// </summary>
    public int GetSingleIndex()
    {
        if (Indices().Length != 1)
        {
            return -1;
        }

        return Indices()[0];
    }

    public GlyphEntry[] GetItems()
    {
        return items;
    }

    public Marker GetSource()
    {
        return source;
    }

    public bool GetExactFlag()
    {
        return exact;
    }

    /// <summary>
    /// Maps each index to a character through CharClassifier2.Z and joins the characters into one
    /// string.
    /// </summary>
    public override string ToString()
    {
        return new string(CharClassifier2.Z((System.Collections.Generic.IEnumerable<int>)Indices()).ToArray());
    }
}

internal sealed class NamedReference : NamedBase, IKey
{
    private readonly string name;

    private readonly string scope;

    public NamedReference(string name, string scope = null)
    {
        this.name = name;
        this.scope = scope;
    }

    public string Identifier
    {
        get
        {
            return Constants.O;
        }
    }

    /// <summary>
    /// Always starts with the name segment. A scope segment is added whenever scope is non-null,
    /// including an empty string.
    /// </summary>
    public IKey[] Segments
    {
        get
        {
            System.Collections.Generic.List<IKey> list = new System.Collections.Generic.List<IKey>
            {
                (IKey)new NameSegment(name)
            };
            if (scope != null)
            {
                list.Add((IKey)new ScopeSegment(scope));
            }

            return list.ToArray();
        }
    }

    public string GetName()
    {
        return name;
    }

    public string GetScope()
    {
        return scope;
    }

    /// <summary>
    /// Unlike Segments, leaves out a scope that is null or empty. The name and any scope are joined
    /// with a separator from the string table and passed with Constants.O to PathJoiner.ipp.
    /// </summary>
    public string DisplayName
    {
        get
        {
            string text = Constants.O;
            List<string> list = new List<string>
            {
                name
            };
            if (!string.IsNullOrEmpty(scope))
            {
                list.Add(scope);
            }

            return PathJoiner.ipp(text, string.Join(StringTable.Z(401671646), (System.Collections.Generic.IEnumerable<string>)list));
        }
    }
}
