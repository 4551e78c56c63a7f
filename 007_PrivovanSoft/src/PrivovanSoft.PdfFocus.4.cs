/*
 * Gathers several independent internal helpers. A BouncyCastle signature factory buffers every
 * byte written to its stream and passes the buffer to a certificate source when the result is
 * requested, reporting an algorithm identifier chosen from the signer's key type and digest. A
 * collection of named entries parses, merges, combines and renders those entries against a host
 * and raises a guarded change event. A writer streams size-limited chunks framed by fixed marker
 * bytes and a rolling counter. The rest are small option holders, dash tables, a versioned name
 * key, a threshold check and a 256-bit symmetric algorithm base, and none of these types calls
 * another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.TeleTrust;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

/// <summary>
/// Adapts a CertificateSource and a CadesSigner to BouncyCastle's ISignatureFactory. The
/// constructor builds one calculator, and CreateCalculator returns that same instance on every
/// call.
/// </summary>
internal sealed class DigestSignatureFactory : ISignatureFactory
{
    /// <summary>
    /// Holds the signing inputs and collects the data to be signed in memory. Signing happens only
    /// when GetResult is called.
    /// </summary>
    private sealed class SignatureCalculator : IStreamCalculator
    {
        public CadesSigner DigestSpec;
        public CertificateSource Signer;
        public bool HashTwice;
        /// <summary>
        /// Created once with the calculator and never reset or replaced, so bytes from every use of
        /// this calculator accumulate here.
        /// </summary>
        public MemoryStream Buffer = new MemoryStream();
        Stream IStreamCalculator.Stream
        {
            get
            {
                return this.Buffer;
            }
        }
        /// <summary>
        /// With HashTwice set, the buffer goes through DigestHelper.Z with the spec's digest
        /// algorithm, then through the one-argument DigestHelper.Z, and that output is signed.
        /// Otherwise the raw buffered bytes go to Signer.Z.
        /// </summary>
        object IStreamCalculator.GetResult()
        {
            if (this.HashTwice)
            {
                byte[] array = DigestHelper.Z(DigestHelper.Z(this.Buffer.ToArray(), DigestSpec.DigestAlgorithm));
                return new SimpleBlockResult(this.Signer.Z(array, DigestSpec));
            }
            return new SimpleBlockResult(this.Signer.Z(this.Buffer.ToArray(), DigestSpec));
        }
    }
    private SignatureCalculator calculator;
    object ISignatureFactory.AlgorithmDetails
    {
        get
        {
            // The key algorithm OID comes from the signer's public key info, and it alone selects
            // which family of identifiers is returned below.
            AlgorithmIdentifier algorithm = calculator.Signer.Z().msq().AlgorithmID;
            HashAlgorithm lF;
            // For EC keys, SHA-256, SHA-384 and SHA-512 map to their ECDSA OIDs. Every other
            // digest falls through to ECDSA with SHA-1.
            if (X9ObjectIdentifiers.IdECPublicKey.Equals((object)algorithm.Algorithm))
            {
                lF = calculator.DigestSpec.DigestAlgorithm;
                switch (lF)
                {
                    case HashAlgorithm.SHA256:
                        return new AlgorithmIdentifier(X9ObjectIdentifiers.ECDsaWithSha256, (Asn1Encodable)DerNull.Instance);
                    case HashAlgorithm.SHA384:
                        return new AlgorithmIdentifier(X9ObjectIdentifiers.ECDsaWithSha384, (Asn1Encodable)DerNull.Instance);
                    case HashAlgorithm.SHA512:
                        return new AlgorithmIdentifier(X9ObjectIdentifiers.ECDsaWithSha512, (Asn1Encodable)DerNull.Instance);
                    default:
                        return new AlgorithmIdentifier(X9ObjectIdentifiers.ECDsaWithSha1, (Asn1Encodable)DerNull.Instance);
                }
            }
            // DSA keys always report DSA with SHA-1, whatever DigestAlgorithm holds.
            if (X9ObjectIdentifiers.IdDsa.Equals((object)algorithm.Algorithm))
            {
                return new AlgorithmIdentifier(X9ObjectIdentifiers.IdDsaWithSha1, (Asn1Encodable)DerNull.Instance);
            }
            if (PkcsObjectIdentifiers.RsaEncryption.Equals((object)algorithm.Algorithm))
            {
                // When the spec's SigningKey equals the value from PrivateKeyParameters.u(), an
                // RSASSA-PSS identifier is produced instead of a PKCS#1 one.
                if (PrivateKeyParameters.u().Equals(calculator.DigestSpec.SigningKey))
                {
                    lF = calculator.DigestSpec.DigestAlgorithm;
                    // The enum name is passed to DigestUtilities as text, so the HashAlgorithm
                    // member names must match names DigestUtilities recognises.
                    AlgorithmIdentifier algorithmIdentifier = new AlgorithmIdentifier(DigestUtilities.GetObjectIdentifier(lF.ToString()), (Asn1Encodable)DerNull.Instance);
                    // The PSS parameters use the same hash for the message digest and for MGF1.
                    // The salt length equals the digest size, so SHA-256 gives 32 and SHA-512
                    // gives 64, and the trailer field is 1.
                    RsassaPssParameters obj = new RsassaPssParameters(algorithmIdentifier, new AlgorithmIdentifier(PkcsObjectIdentifiers.IdMgf1, (Asn1Encodable)algorithmIdentifier), new DerInteger(DigestUtilities.GetDigest(algorithmIdentifier.Algorithm).GetDigestSize()), new DerInteger(1));
                    return new AlgorithmIdentifier(PkcsObjectIdentifiers.IdRsassaPss, (Asn1Encodable)obj);
                }
                lF = calculator.DigestSpec.DigestAlgorithm;
                // RIPEMD-160 uses the TeleTrusT OID and SHA-256/384/512 the PKCS#1 OIDs. Any other
                // digest falls back to SHA-1 with RSA.
                switch (lF)
                {
                    case HashAlgorithm.RIPEMD160:
                        return new AlgorithmIdentifier(TeleTrusTObjectIdentifiers.RsaSignatureWithRipeMD160, (Asn1Encodable)DerNull.Instance);
                    case HashAlgorithm.SHA256:
                        return new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha256WithRsaEncryption, (Asn1Encodable)DerNull.Instance);
                    case HashAlgorithm.SHA384:
                        return new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha384WithRsaEncryption, (Asn1Encodable)DerNull.Instance);
                    case HashAlgorithm.SHA512:
                        return new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha512WithRsaEncryption, (Asn1Encodable)DerNull.Instance);
                    default:
                        return new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha1WithRsaEncryption, (Asn1Encodable)DerNull.Instance);
                }
            }
            // Reached for any key algorithm other than EC, DSA or RSA. Callers then receive a null
            // identifier.
            return null;
        }
    }
    /// <summary>
    /// Stores the three inputs in the single calculator that CreateCalculator later hands out.
    /// </summary>
    public DigestSignatureFactory(CertificateSource signer, CadesSigner digestSpec, bool hashTwice)
    {
        this.calculator = new SignatureCalculator
        {
            Signer = signer,
            DigestSpec = digestSpec,
            HashTwice = hashTwice
        };
    }
    IStreamCalculator ISignatureFactory.CreateCalculator()
    {
        return calculator;
    }
}
/// <summary>
/// Holds one enabled flag, one strict flag and five strings, and reports a format name and an
/// XmlExporter serializer.
/// </summary>
internal sealed class ClientOptions : FileHandler
{
    private bool enabled;
    private bool strict;
    private string firstOption;
    private string secondOption;
    private string thirdOption;
    private string fourthOption;
    private string fifthOption;
    public override string GetFormatName()
    {
        return EmbeddedStrings.GetString(-1352089584);
    }
    internal override IStreamSerializer GetFormatInfo()
    {
        return new XmlExporter();
    }
    /// <summary>
    /// Defaults are enabled off and strict on. The five strings start from embedded-string lookups.
    /// </summary>
    public ClientOptions()
    {
        enabled = false;
        strict = true;
        firstOption = EmbeddedStrings.GetString(-1351942672);
        secondOption = EmbeddedStrings.GetString(-1352009558);
        thirdOption = EmbeddedStrings.GetString(-1352009076);
        this.fourthOption = EmbeddedStrings.GetString(-1352009485);
        this.fifthOption = EmbeddedStrings.GetString(-1352015446);
    }
    /// <summary>
    /// Returns the enabled flag written by SetEnabled.
    /// </summary>
    public bool GetSourcePath()
    {
        return enabled;
    }
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public string GetFirstOption()
    {
        return firstOption;
    }
    /// <summary>
    /// Writes firstOption, the value GetFirstOption returns.
    /// </summary>
    public void CreateForPath(string value)
    {
        firstOption = value;
    }
    public string GetSecondOption()
    {
        return secondOption;
    }
    public void SetSecondOption(string value)
    {
        secondOption = value;
    }
    public string GetThirdOption()
    {
        return thirdOption;
    }
    public void SetThirdOption(string value)
    {
        thirdOption = value;
    }
    public string GetFourthOption()
    {
        return this.fourthOption;
    }
    public void SetFourthOption(string value)
    {
        this.fourthOption = value;
    }
    public string GetFifthOption()
    {
        return this.fifthOption;
    }
    public void SetFifthOption(string value)
    {
        this.fifthOption = value;
    }
    public bool GetStrict()
    {
        return strict;
    }
    public void SetStrict(bool value)
    {
        strict = value;
    }
}
/// <summary>
/// Shared WeightedSet instances, each built from 0.0 and, except Solid, an array of values. The
/// fields are readonly, but the arrays they hold are ordinary arrays.
/// </summary>
internal static class DashPatterns
{
    public static readonly WeightedSet Solid = new WeightedSet(0.0);
    public static readonly WeightedSet ShortDash = new WeightedSet(0.0, new double[2]
    {
    4.0,
    4.0
    });
    public static readonly WeightedSet DotDash = new WeightedSet(0.0, new double[2]
    {
    4.0,
    1.0
    });
    public static readonly WeightedSet DashDotDash = new WeightedSet(0.0, new double[4]
    {
    4.0,
    3.0,
    1.0,
    3.0
    });
    public static readonly WeightedSet DashDotDotDash = new WeightedSet(0.0, new double[6]
    {
    4.0,
    3.0,
    1.0,
    3.0,
    1.0,
    3.0
    });
    public static readonly WeightedSet Dot = new WeightedSet(0.0, new double[1]
    {
    1.0
    });
}
/// <summary>
/// A node created with key KeyNames.H and the flags Special and ImpliedEnd. The prefix is optional
/// and defaults to null.
/// </summary>
internal sealed class NamedRecord : NodeBase3
{
    public NamedRecord(DocumentContext context, string prefix = null)
        : base(context, KeyNames.H, prefix, ElementFlags2.Special | ElementFlags2.ImpliedEnd)
    {
    }
}
/// <summary>
/// A binary record that writes either raw bytes held by the base class or a fixed-layout body built
/// from typeCode and flags.
/// </summary>
internal sealed class RecordBlock3 : BinaryBlob
{
    /// <summary>
    /// Looked up by name once when the type initialises and shared by every instance as the base
    /// descriptor.
    /// </summary>
    private static ErrorRecord descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351983105));
    private ushort flags;
    private ushort typeCode;
    private byte[] data;
    private ArrayList items = new ArrayList();
    /// <summary>
    /// Clearing the raw bytes makes Description and WriteBody fall back to the generated body.
    /// </summary>
    public RecordBlock3()
        : base(descriptor)
    {
        SetBytes((byte[])null);
    }
    /// <summary>
    /// Reading is done entirely by the base constructor. The record and binding arguments are not
    /// used here.
    /// </summary>
    public RecordBlock3(int length, BinaryReader reader, BiffRecord record, Binding2 binding)
        : base(descriptor, length, reader)
    {
    }
    public void SetFlags(ushort value)
    {
        this.flags = value;
    }
    public void SetTypeCode(ushort value)
    {
        this.typeCode = value;
    }
    /// <summary>
    /// Returns the index unchanged, so this record consumes no arguments.
    /// </summary>
    protected override int MatchArguments(object[] source, object[] target, int index)
    {
        return index;
    }
    /// <summary>
    /// Reports the body size. With no raw bytes this is the generated body, which is 18 bytes: 10
    /// zero bytes, typeCode, flags and 4 zero bytes.
    /// </summary>
    protected override int Description()
    {
        if (Bytes() == null)
        {
            BuildData();
            return this.data.Length;
        }
        return Bytes().Length;
    }
    /// <summary>
    /// Raw bytes take priority. Only when none are set is the generated body built and written.
    /// </summary>
    protected override void WriteBody(BinaryWriter writer)
    {
        if (Bytes() != null)
        {
            writer.Write(Bytes());
            return;
        }
        BuildData();
        writer.Write(this.data);
    }
    /// <summary>
    /// The body is built once and cached, so calling SetFlags or SetTypeCode after the first
    /// Description or WriteBody no longer changes the output. typeCode sits at offset 10 and flags
    /// at offset 12.
    /// </summary>
    private void BuildData()
    {
        if (this.data == null)
        {
            BufferWriter writer = new BufferWriter();
            writer.WriteBytes(new byte[10], 0);
            writer.WriteUInt16(typeCode, 10);
            writer.WriteUInt16(flags, 12);
            writer.WriteBytes(new byte[4], 14);
            this.data = writer.ToByteArray();
        }
    }
}
/// <summary>
/// Every overload accepts its arguments and does nothing.
/// </summary>
internal sealed class NullLogger
{
    public NullLogger()
    {
    }
    public void Trace(BufferedStreamReader reader, string category, string message, object[] args)
    {
    }
    public void Trace(BufferedStreamReader reader, object source, string category, string message, object[] args)
    {
    }
    public void Debug(BufferedStreamReader reader, string category, string message, object[] args)
    {
    }
    public void Debug(BufferedStreamReader reader, object source, string category, string message, object[] args)
    {
    }
}
/// <summary>
/// Keeps an ordered list of NodeBase2 entries tied to a host. A missing host makes the collection
/// detached, and every mutator then throws NoModificationAllowed. Text loads through the host's
/// IDocumentLoader. Lookups can synthesise combined entries from registry sub-names, and rendering
/// collapses groups of entries into combined ones where possible.
/// </summary>
internal sealed class EntryCollection : ElementKind2, ElementWrapper2, IEnumerable<NodeBase2>, IEnumerable, IWritable, eA
{
    private readonly List<NodeBase2> entries;
    private readonly Host host;
    private ElementState parent;
    private bool updating;
    /// <summary>
    /// Change handlers, each called with the collection's current text after every mutation, except
    /// while a notification is already running.
    /// </summary>
    private Action<string> changed;
    public EntryCollection(Host host)
    {
        entries = new List<NodeBase2>();
        this.host = host;
    }
    /// <summary>
    /// The host is taken from the owner's y value when present. Otherwise it is null, and the
    /// collection is detached.
    /// </summary>
    public EntryCollection(ElementState owner)
        : this(((ElementFlags3)owner.y)?.MxFgZ())
    {
        parent = owner;
    }
    public string GetIdentifier()
    {
        return DocumentTextExtensions.ToDocumentText(this);
    }
    public void SetIdentifier(string value)
    {
        LoadEntries(value);
        RaiseChanged();
    }
    /// <summary>
    /// A lock-free add: the combined delegate is published with CompareExchange, and the loop
    /// retries whenever another thread changed the field in between.
    /// </summary>
    public void AddChangedHandler(Action<string> handler)
    {
        Action<string> action = changed;
        Action<string> action2;
        do
        {
            action2 = action;
            Action<string> value2 = (Action<string>)Delegate.Combine(action2, handler);
            action = Interlocked.CompareExchange<Action<string>>(ref changed, value2, action2);
        }
        while (action != action2);
    }
    /// <summary>
    /// Same compare-and-swap retry as AddChangedHandler, using Delegate.Remove.
    /// </summary>
    public void RemoveChangedHandler(Action<string> handler)
    {
        Action<string> action = changed;
        Action<string> action2;
        do
        {
            action2 = action;
            Action<string> value2 = (Action<string>)Delegate.Remove(action2, handler);
            action = Interlocked.CompareExchange<Action<string>>(ref changed, value2, action2);
        }
        while (action != action2);
    }
    /// <summary>
    /// Returns the Z value of the entry at that list position. An index out of range throws, as
    /// List does.
    /// </summary>
    public string this[int index]
    {
        get
        {
            return entries[index]?.Z;
        }
    }
    public bool IsDetached()
    {
        return host == null;
    }
    public string GetEntryValue(string name)
    {
        return ReadEntryValue(name);
    }
    public int GetCount()
    {
        return Enumerable.Count<NodeBase2>(this.GetEntries());
    }
    public ElementState GetParent()
    {
        return parent;
    }
    /// <summary>
    /// Searches the list linearly with StringUtil.u. If no entry matches, it tries to build a
    /// combined entry with force set, so the result can be a synthesised node that is not in the
    /// list.
    /// </summary>
    public NodeBase2 FindEntry(string name)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            NodeBase2 entry = entries[i];
            if (StringUtil.u(entry.Z, name))
            {
                return entry;
            }
        }
        return this.CreateCombined(name);
    }
    public IEnumerable<NodeBase2> GetEntries()
    {
        return entries;
    }
    public void SetParent(ElementState value)
    {
        parent = value;
    }
    /// <summary>
    /// The updating check makes a handler that writes text back during RaiseChanged leave the
    /// entries untouched. Null or empty text simply clears the list.
    /// </summary>
    public void LoadEntries(string text)
    {
        if (IsDetached())
        {
            throw new DomException(ErrorCode2.NoModificationAllowed);
        }
        if (!updating)
        {
            entries.Clear();
            if (!string.IsNullOrEmpty(text))
            {
                // With no loader registered on the host, or no parse result, the list stays empty
                // after the clear.
                ElementKind2 parsed = host.UAFgZ<IDocumentLoader>()?.z2FgZ(text);
                if (parsed != null)
                {
                    entries.AddRange((IEnumerable<NodeBase2>)parsed);
                }
            }
        }
    }
    /// <summary>
    /// Expands name into registry sub-names. If there are none, the host's FindInfo result is
    /// returned directly. Otherwise each sub-name is resolved, either recursively or from
    /// non-excluded entries. The parts are combined only when all of them were found and their C
    /// flags agree, unless force is set.
    /// </summary>
    private NodeBase2 CreateCombined(string name, IEnumerable<string> excluded, List<string> used, bool force)
    {
        Registry2 registry = HostExtensions.GetEncoding<Registry2>(host);
        string[] array = registry.HTFgZ(name).u();
        if (array.Length == 0)
        {
            return ProviderExtensions.FindInfo(host, name);
        }
        ExclusionFilter filter = new ExclusionFilter();
        filter.Excluded = excluded;
        // Filtered once up front. Recursive calls receive the same excluded set, not this list.
        List<NodeBase2> list = Enumerable.ToList<NodeBase2>(Enumerable.Where<NodeBase2>(this.GetEntries(), new Func<NodeBase2, bool>(filter.IsNotExcluded)));
        INode[] array2 = new INode[array.Length];
        int important = 0;
        int found = 0;
        for (int j = 0; j < array2.Length; j++)
        {
            NameMatcher matcher = new NameMatcher();
            matcher.ExpectedName = array[j];
            // Recurses when TextHelpers.Z holds for the sub-name's own expansion. Otherwise it
            // takes the first filtered entry whose Z equals the sub-name exactly.
            NodeBase2 part = TextHelpers.Z<string>(registry.HTFgZ(matcher.ExpectedName).u()) ? this.CreateCombined(matcher.ExpectedName, filter.Excluded, used, force) : Enumerable.FirstOrDefault<NodeBase2>(Enumerable.Where<NodeBase2>(list, new Func<NodeBase2, bool>(matcher.MatchesName)));
            if (part != null)
            {
                // Sub-names are recorded in used as soon as they are found, even if the
                // combination later fails. RenderEntries ignores used whenever null comes back.
                used.Add(matcher.ExpectedName);
                found++;
                important += part.C ? 1 : 0;
                array2[j] = part.anFgZ();
            }
        }
        // With 4 sub-names and 3 found, complete is false. With all 4 found it is true only if
        // none or all 4 have C set, so a mix of 2 and 2 fails.
        bool complete = found == array2.Length && (important == 0 || important == found);
        NodeBase2 combined = (force || complete) ? ProviderExtensions.CreateEntry(host, name, array2, important != 0) : null;
        // Without force, a combination whose anFgZ() is null is rejected as well. With force, the
        // result is returned even when it is null.
        if (!force)
        {
            if ((combined != null ? combined.anFgZ() : null) == null)
            {
                return null;
            }
        }
        return combined;
    }
    /// <summary>
    /// Walks the entries in order. For each unhandled name, it tries the shorthand names that
    /// include it, starting with those that have the most sub-names, so a 4-part group is tried
    /// before a 2-part one. The first shorthand that combines completely replaces its parts, and
    /// every part name is marked handled. An entry that no shorthand covers is emitted as itself.
    /// </summary>
    public string RenderEntries(WriteContext context)
    {
        ResolverContext resolverContext = new ResolverContext();
        resolverContext.Resolver = HostExtensions.GetEncoding<Registry2>(host);
        List<NodeBase2> rendered = new List<NodeBase2>();
        List<string> handled = new List<string>();
        foreach (NodeBase2 item in this.GetEntries())
        {
            OrderKeyComputer computer = new OrderKeyComputer();
            computer.Context = resolverContext;
            computer.EntryName = item.Z;
            if (!handled.Contains(computer.EntryName))
            {
                string[] array = computer.Context.Resolver.HTFgZ(computer.EntryName).klj();
                if (TextHelpers.Z<string>(array))
                {
                    foreach (string shorthand in Enumerable.OrderByDescending<string, int>(array, new Func<string, int>(computer.ComputeOrderKey)))
                    {
                        List<string> used = new List<string>();
                        NodeBase2 combined = this.CreateCombined(shorthand, handled, used, false);
                        if (combined != null)
                        {
                            rendered.Add(combined);
                            foreach (string name in used)
                            {
                                handled.Add(name);
                            }
                            // Stops after the first shorthand that combines, so smaller shorthands
                            // are never tried for this entry.
                            break;
                        }
                    }
                }
                // Skipped when the successful shorthand already consumed this entry's name, which
                // keeps the entry from appearing twice.
                if (!handled.Contains(computer.EntryName))
                {
                    handled.Add(computer.EntryName);
                    rendered.Add(item);
                }
            }
        }
        return context.RAFgu(rendered);
    }
    public void WriteEntries(TextWriter writer, WriteContext context)
    {
        // Trim strips any run of spaces, tabs, line breaks and braces from both ends, so "{ a: b
        // }" is written as "a: b".
        writer.Write(this.RenderEntries(context).Trim(new char[6]
        {
        ' ',
        '\t',
        '\r',
        '\n',
        '{',
        '}'
        }));
    }
    /// <summary>
    /// Reads the value before removal so that it can be returned. It then removes the entry along
    /// with its registry sub-names and notifies handlers.
    /// </summary>
    public string RemoveEntryValue(string name)
    {
        if (!IsDetached())
        {
            string result = ReadEntryValue(name);
            RemoveWithChildren(name);
            RaiseChanged();
            return result;
        }
        throw new DomException(ErrorCode2.NoModificationAllowed);
    }
    /// <summary>
    /// Returns EasingNames.G when the entry exists with C set. Otherwise the registry sub-names are
    /// checked recursively, and G is returned only if every one yields G. No sub-names, or any
    /// sub-name that does not yield G, gives an empty string.
    /// </summary>
    public string EvaluateEntry(string name)
    {
        NodeBase2 entry = FindEntry(name);
        if (entry == null || !entry.C)
        {
            string[] array = ProviderExtensions.FindEntry(host, name).u();
            if (array.Length == 0)
            {
                return string.Empty;
            }
            string[] array2 = array;
            foreach (string part in array2)
            {
                if (!StringUtil.u(EvaluateEntry(part), EasingNames.G))
                {
                    return string.Empty;
                }
            }
        }
        return EasingNames.G;
    }
    /// <summary>
    /// Returns an empty string when neither a stored nor a combined entry exists, or when that
    /// entry's value is null.
    /// </summary>
    public string ReadEntryValue(string name)
    {
        return FindEntry(name)?.u ?? string.Empty;
    }
    public void SetEntry(string name, string value)
    {
        AssignEntry(name, value, null);
    }
    /// <summary>
    /// Only an empty value or EasingNames.G has an effect: G sets C to true and empty sets it to
    /// false, on every existing entry named by the registry entry. Other values are ignored, and no
    /// change is raised.
    /// </summary>
    public void SetEntryState(string name, string value)
    {
        if (IsDetached())
        {
            throw new DomException(ErrorCode2.NoModificationAllowed);
        }
        if (string.IsNullOrEmpty(value) || StringUtil.u(value, EasingNames.G))
        {
            RegistryEntry registryEntry = ProviderExtensions.FindEntry(host, name);
            bool flag = !string.IsNullOrEmpty(value);
            string[] array = NodeExtensions.GetNames(registryEntry);
            foreach (string text in array)
            {
                NodeBase2 entry = FindEntry(text);
                if (entry != null)
                {
                    entry.C = flag;
                }
            }
        }
    }
    /// <summary>
    /// An empty value removes the entry. A non-empty value is applied only when priority is null or
    /// equals G. C then records whether a priority was given, and the entry is expanded or
    /// replaced. The value is written to the found node before the anFgZ() check, so a node that
    /// fails that check keeps the new value, and no change is raised for it.
    /// </summary>
    public void AssignEntry(string name, string value, string priority = null)
    {
        if (IsDetached())
        {
            throw new DomException(ErrorCode2.NoModificationAllowed);
        }
        if (!string.IsNullOrEmpty(value))
        {
            if (priority == null || StringUtil.u(priority, EasingNames.G))
            {
                NodeBase2 val = this.FindOrCreate(name);
                if (val != null)
                {
                    val.u = value;
                    if (val.anFgZ() != null)
                    {
                        val.C = priority != null;
                        this.Apply(val);
                        RaiseChanged();
                        return;
                    }
                }
            }
        }
        else
        {
            RemoveEntryValue(name);
        }
    }
    /// <summary>
    /// Merges with no incoming entry skipped. An existing entry with the same name is replaced
    /// unless it has C set and the incoming one does not. The delegates are created on first use
    /// and cached in static fields.
    /// </summary>
    internal void MergeEntries(IEnumerable<NodeBase2> source)
    {
        this.Merge(source, EntryFilters.NeverPredicate ?? (EntryFilters.NeverPredicate = new Predicate<NodeBase2>(EntryFilters.Instance.Never)), EntryFilters.CanReplaceFunc ?? (EntryFilters.CanReplaceFunc = new Func<NodeBase2, NodeBase2, bool>(EntryFilters.Instance.CanReplace)));
    }
    /// <summary>
    /// Skips incoming entries for which anFgU() is false. An existing entry with the same name is
    /// replaced when its anFgu() is true, and otherwise the incoming one is dropped.
    /// </summary>
    internal void UpdateEntries(IEnumerable<NodeBase2> source)
    {
        this.Merge(source, EntryFilters.RemovablePredicate ?? (EntryFilters.RemovablePredicate = new Predicate<NodeBase2>(EntryFilters.Instance.IsRemovable)), EntryFilters.PersistentFunc ?? (EntryFilters.PersistentFunc = new Func<NodeBase2, NodeBase2, bool>(EntryFilters.Instance.IsPersistent)));
    }
    private NodeBase2 CreateCombined(string name)
    {
        return this.CreateCombined(name, Enumerable.Empty<string>(), new List<string>(), force: true);
    }
    private NodeBase2 FindOrCreate(string name)
    {
        return FindEntry(name) ?? ProviderExtensions.FindInfo(host, name);
    }
    private void Apply(NodeBase2 entry)
    {
        if (entry.anFgb())
        {
            Expand(entry);
        }
        else
        {
            Replace(entry);
        }
    }
    /// <summary>
    /// Removes only the first entry whose name matches, then recurses into each registry sub-name,
    /// so a shorthand clears its parts as well.
    /// </summary>
    private void RemoveWithChildren(string name)
    {
        string[] array = ProviderExtensions.FindEntry(host, name).u();
        for (int i = 0; i < entries.Count; i++)
        {
            if (StringUtil.Z(entries[i].Z, name))
            {
                entries.RemoveAt(i);
                break;
            }
        }
        string[] array2 = array;
        foreach (string part in array2)
        {
            RemoveWithChildren(part);
        }
    }
    /// <summary>
    /// New and replacing entries are collected and appended after the scan, so a replaced entry
    /// moves to the end of the list. Incoming entries are not compared with each other, so
    /// duplicate names in source are all added.
    /// </summary>
    private void Merge(IEnumerable<NodeBase2> source, Predicate<NodeBase2> skip, Func<NodeBase2, NodeBase2, bool> canReplace)
    {
        List<NodeBase2> list = new List<NodeBase2>();
        foreach (NodeBase2 item in source)
        {
            bool flag = skip(item);
            for (int i = 0; i < entries.Count; i++)
            {
                NodeBase2 existing = entries[i];
                if (StringUtil.Z(existing.Z, item.Z))
                {
                    if (canReplace(existing, item))
                    {
                        entries.RemoveAt(i);
                        break;
                    }
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                list.Add(item);
            }
        }
        entries.AddRange(list);
    }
    /// <summary>
    /// Keeps the position of an existing entry with the same name. Otherwise the entry is appended.
    /// </summary>
    private void Replace(NodeBase2 entry)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            if (StringUtil.Z(entries[i].Z, entry.Z))
            {
                entries[i] = entry;
                return;
            }
        }
        entries.Add(entry);
    }
    /// <summary>
    /// Splits a shorthand into the parts the host provides and applies each one in turn, so nested
    /// shorthands expand recursively. A null result adds nothing.
    /// </summary>
    private void Expand(NodeBase2 entry)
    {
        NodeBase2[] array = ProviderExtensions.CreateEntries(host, entry);
        if (array != null)
        {
            NodeBase2[] array2 = array;
            foreach (NodeBase2 part in array2)
            {
                Apply(part);
            }
        }
    }
    /// <summary>
    /// The updating flag stops nested notifications and also makes LoadEntries a no-op while
    /// handlers run.
    /// </summary>
    private void RaiseChanged()
    {
        if (!updating)
        {
            updating = true;
            Action<string> action = changed;
            action?.Invoke(GetIdentifier());
            updating = false;
        }
    }
    public IEnumerator<NodeBase2> GetEnumerator()
    {
        return GetEntries().GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    private sealed class NameMatcher
    {
        public string ExpectedName;
        internal bool MatchesName(NodeBase2 entry)
        {
            return entry.Z == ExpectedName;
        }
    }
    /// <summary>
    /// Gives the ordering key used in RenderEntries: the number of registry sub-names a shorthand
    /// has.
    /// </summary>
    private sealed class OrderKeyComputer
    {
        public string EntryName;
        public ResolverContext Context;
        internal int ComputeOrderKey(string name)
        {
            return this.Context.Resolver.HTFgZ(name).u().Length;
        }
    }
    /// <summary>
    /// Stateless predicates used by MergeEntries and UpdateEntries. The static delegate fields
    /// cache them after first use.
    /// </summary>
    [Serializable]
    private sealed class EntryFilters
    {
        public static readonly EntryFilters Instance = new EntryFilters();
        public static Predicate<NodeBase2> NeverPredicate;
        public static Func<NodeBase2, NodeBase2, bool> CanReplaceFunc;
        public static Predicate<NodeBase2> RemovablePredicate;
        public static Func<NodeBase2, NodeBase2, bool> PersistentFunc;
        internal bool Never(NodeBase2 entry)
        {
            return false;
        }
        internal bool CanReplace(NodeBase2 existing, NodeBase2 incoming)
        {
            return !existing.C || incoming.C;
        }
        internal bool IsRemovable(NodeBase2 entry)
        {
            return !entry.anFgU();
        }
        internal bool IsPersistent(NodeBase2 existing, NodeBase2 incoming)
        {
            return existing.anFgu();
        }
    }
    private sealed class ExclusionFilter
    {
        public IEnumerable<string> Excluded;
        internal bool IsNotExcluded(NodeBase2 entry)
        {
            return !Enumerable.Contains<string>(Excluded, entry.Z);
        }
    }
    private sealed class ResolverContext
    {
        public Registry2 Resolver;
    }
}
/// <summary>
/// A value key made of name, version and qualifier. Equality compares all three with StringUtil.Z,
/// while the hash code comes from the lookup key.
/// </summary>
internal struct VersionedName : IColorKey, INode, IEquatable<VersionedName>
{
    private readonly string name;
    private readonly string version;
    private readonly string qualifier;
    public VersionedName(string name, string version, string qualifier)
    {
        this.name = name;
        this.version = version;
        this.qualifier = qualifier;
    }
    /// <summary>
    /// Adds the qualifier after an embedded separator only when it is non-null, then appends the
    /// version. The result goes to StringUtil.mol with CharSets.H when a qualifier is present and
    /// CharSets.N otherwise.
    /// </summary>
    public string GetLookupKey()
    {
        if (qualifier != null)
        {
            return StringUtil.mol(CharSets.H, this.AppendVersion(name + EmbeddedStrings.GetString(-1352011435) + qualifier));
        }
        return StringUtil.mol(CharSets.N, this.AppendVersion(name));
    }
    public string GetName()
    {
        return name;
    }
    public string GetVersion()
    {
        return version;
    }
    public string GetQualifier()
    {
        return qualifier;
    }
    public bool Equals(VersionedName other)
    {
        return StringUtil.Z(this.GetName(), other.GetName()) && StringUtil.Z(this.GetVersion(), other.GetVersion()) && StringUtil.Z(this.GetQualifier(), other.GetQualifier());
    }
    public override bool Equals(object obj)
    {
        VersionedName other;
        if (obj is VersionedName)
        {
            other = (VersionedName)obj;
        }
        else
        {
            return false;
        }
        return Equals(other);
    }
    public override int GetHashCode()
    {
        return GetLookupKey().GetHashCode();
    }
    /// <summary>
    /// The version is appended after a separator unless it equals EasingNames.eg, in which case the
    /// value is returned unchanged.
    /// </summary>
    private string AppendVersion(string value)
    {
        if (!(version != EasingNames.eg))
        {
            return value;
        }
        return value + EmbeddedStrings.GetString(-1352013694) + version;
    }
}
/// <summary>
/// Writes byte chunks to a stream and counts them in Written against the base's u value. It also
/// tracks a 16-bit sequence counter, an offset and a pending byte count that grow as chunks and
/// segments are written.
/// </summary>
internal sealed class ChunkedWriter : Uz
{
    /// <summary>
    /// Static and writable, so a change affects only writers constructed afterwards.
    /// </summary>
    public static int BufferSize = 1024;
    private Stream stream;
    internal int Written;
    internal byte[] header;
    internal byte[] trailer;
    internal int sequence;
    private int offset;
    private int pending;
    /// <summary>
    /// Can go negative once Written passes base.u, which GetLimit relies on.
    /// </summary>
    public override int GetRemaining()
    {
        return base.u - this.Written;
    }
    /// <summary>
    /// Returns Written while the total is within base.u, and base.u once it has been exceeded.
    /// </summary>
    public override int GetLimit()
    {
        if (GetRemaining() >= 0)
        {
            return this.Written;
        }
        return base.u;
    }
    public override int GetOffset()
    {
        return this.offset;
    }
    /// <summary>
    /// Size is the payload plus 6 header bytes and 2 trailer bytes, so 100 bytes with both gives
    /// 108. With skip set, nothing is written and the size alone is returned. Otherwise the size is
    /// clamped to the remaining space.
    /// </summary>
    public override int WriteChunk(byte[] data, int length, bool skip, bool addHeader, bool addTrailer)
    {
        int num = length + (addHeader ? 6 : 0) + (addTrailer ? 2 : 0);
        if (!skip)
        {
            if (GetRemaining() < num)
            {
                num = GetRemaining();
            }
            if (num > 0)
            {
                if (addHeader)
                {
                    // The sequence goes into header bytes 4 and 5 high byte first, so 300 is
                    // written as 1 then 44. It wraps to 0 after 65535.
                    this.header[4] = (byte)(this.sequence >> 8);
                    this.header[5] = (byte)this.sequence;
                    stream.Write(this.header, 0, 6);
                    this.sequence++;
                    if (this.sequence > 65535)
                    {
                        this.sequence = 0;
                    }
                }
                stream.Write(data, 0, length);
                this.Written += num;
                if (addTrailer)
                {
                    stream.Write(this.trailer, 0, 2);
                }
                this.pending += num;
            }
        }
        return num;
    }
    /// <summary>
    /// Clamps the count to the remaining space. A new segment moves offset past the pending bytes
    /// plus headerLength and starts pending at the count less headerLength. With pending 50,
    /// headerLength 10 and count 30, offset grows by 60 and pending becomes 20.
    /// </summary>
    public override int WriteSegment(byte[] data, int length, bool skip, bool newSegment, int headerLength)
    {
        int num = length;
        if (!skip)
        {
            num = length;
            if (GetRemaining() < num)
            {
                num = GetRemaining();
            }
            if (length > 0)
            {
                stream.Write(data, 0, num);
            }
            this.Written += num;
            if (newSegment)
            {
                this.offset += this.pending + headerLength;
                this.pending = num - headerLength;
            }
            else
            {
                this.pending += num;
            }
        }
        return num;
    }
    /// <summary>
    /// Writes the two closing bytes, counts them, and disposes the stream, including one that a
    /// caller passed to the stream constructor.
    /// </summary>
    public override void Finish()
    {
        stream.WriteByte(byte.MaxValue);
        stream.WriteByte(217);
        this.Written += 2;
        stream.Dispose();
    }
    /// <summary>
    /// The block's size is counted and the block written. The sequence counter restarts at 0 for
    /// the chunks that follow.
    /// </summary>
    public override void AppendBlock(Dz block)
    {
        this.Written += block.DzFgZ();
        block.DzFgZ(stream);
        this.sequence = 0;
        this.pending += block.DzFgZ();
    }
    /// <summary>
    /// FileMode.Create overwrites an existing file. Output is buffered using the current
    /// BufferSize.
    /// </summary>
    public ChunkedWriter(FileInfo file, int limit)
        : base(limit)
    {
        stream = new BufferedStream(new FileStream(file.FullName, FileMode.Create), BufferSize);
        this.InitMarkers();
    }
    public ChunkedWriter(string path, int limit)
        : base(limit)
    {
        stream = new BufferedStream(new FileStream(path, FileMode.Create), BufferSize);
        this.InitMarkers();
    }
    public ChunkedWriter(Stream output, int limit)
        : base(limit)
    {
        stream = output;
        this.InitMarkers();
    }
    /// <summary>
    /// The header is 6 bytes: four fixed bytes, then two sequence bytes that WriteChunk fills in
    /// each time. The trailer is 2 fixed bytes.
    /// </summary>
    private void InitMarkers()
    {
        this.header = new byte[6];
        this.header[0] = byte.MaxValue;
        this.header[1] = 145;
        this.header[2] = 0;
        this.header[3] = 4;
        this.trailer = new byte[2];
        this.trailer[0] = byte.MaxValue;
        this.trailer[1] = 146;
    }
}
/// <summary>
/// Attaches a single string to a class or struct, readable through GetValue.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
internal sealed class MetadataAttribute : System.Attribute
{
    private string value;
    public MetadataAttribute(string value)
    {
        this.SetValue(value);
    }
    public string GetValue()
    {
        return value;
    }
    private void SetValue(string value)
    {
        this.value = value;
    }
}
/// <summary>
/// Looks up WidthRuleA for the request's feature and converts the result to a number using the
/// metrics. It then compares that number with the measured value rTFgu(). A missing rule fails the
/// check.
/// </summary>
internal sealed class ThresholdEvaluator : BaseMatcher
{
    public bool Validate(AccessRequest request, IBoxMetrics metrics)
    {
        INode limit = QueryExtensions.ExecuteQuery(RuleSets.WidthRuleA, request.GetFeatureName());
        if (limit != null)
        {
            double threshold = ValueExtensions.ToDoubleAt(limit, (IRenderOptions)metrics, AggregateKind.Vertical);
            double actual = metrics.rTFgu();
            // axFgu selects at most, axFgZ at least, and neither selects exact equality. A
            // threshold of 600 against 600 passes all three, while 601 passes only the at-least
            // form.
            if (request.axFgu())
            {
                return actual <= threshold;
            }
            if (request.axFgZ())
            {
                return actual >= threshold;
            }
            return threshold == actual;
        }
        return false;
    }
}
/// <summary>
/// Three strings resolved once, when the type initialises.
/// </summary>
internal static class Labels
{
    public static readonly string FirstLabel = EmbeddedStrings.GetString(-1352035421);
    public static readonly string SecondLabel = EmbeddedStrings.GetString(-1352035367);
    public static readonly string ThirdLabel = EmbeddedStrings.GetString(-1352035095);
}
/// <summary>
/// Base for a symmetric cipher with a 256-bit key and a 64-bit block. Instances are created through
/// CryptoConfig by name.
/// </summary>
[ComVisible(true)]
internal abstract class Symmetric256Algorithm : System.Security.Cryptography.SymmetricAlgorithm
{
    public static Symmetric256Algorithm Create()
    {
        return CreateFromName(EmbeddedStrings.GetString(-1351797236));
    }
    /// <summary>
    /// The cast throws InvalidCastException when the configured name maps to a type that does not
    /// derive from this class.
    /// </summary>
    public static Symmetric256Algorithm CreateFromName(string name)
    {
        return (Symmetric256Algorithm)System.Security.Cryptography.CryptoConfig.CreateFromName(name);
    }
    public override byte[] Key
    {
        get
        {
            // A key is generated on first read. A copy is returned, so changing the returned array
            // leaves the stored key unchanged.
            if (KeyValue == null)
            {
                GenerateKey();
            }
            return (byte[])KeyValue.Clone();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775920));
            }
            // The length is checked in bits, so only 32 bytes, which is 256 bits, pass. A 16-byte
            // key fails with CryptographicException.
            if (!ValidKeySize(value.Length * 8))
            {
                throw new System.Security.Cryptography.CryptographicException(EmbeddedStrings.GetString(-1351797205));
            }
            KeyValue = (byte[])value.Clone();
        }
    }
    /// <summary>
    /// The legal sizes allow exactly 256-bit keys and 64-bit blocks, with an 8-bit feedback size.
    /// </summary>
    protected Symmetric256Algorithm()
    {
        KeySizeValue = 256;
        BlockSizeValue = 64;
        FeedbackSizeValue = 8;
        LegalKeySizesValue = new System.Security.Cryptography.KeySizes[1]
        {
        new System.Security.Cryptography.KeySizes(256, 256, 0)
        };
        LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[1]
        {
        new System.Security.Cryptography.KeySizes(64, 64, 0)
        };
    }
}
