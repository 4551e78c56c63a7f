/*
 * Gathers several small parts of a document library. ImageReference remaps its name once per
 * resolver when copied into another document. Grammar and AllOfMatcher combine IResolver rules
 * into ArrayDefinition results, and NodeOps adds tree editing and query helpers over
 * CompletionOption. DvComparer and RangePair order tokens and position ranges. CertificateSource
 * loads a private key from an X509Certificate2 or a PKCS#12 file and signs precomputed hashes
 * through .NET or BouncyCastle. The rest are a percentage-like number, a cached boolean, an
 * annotation icon stored in a dictionary and a reader for a small text record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;

internal sealed class ImageElement2 : DocumentNode
{
	public ImageElement2(DocumentContext context, string name = null)
		: base(context, KeyNames.ah, name, (ElementFlags2)131138u)
	{
	}
}
internal sealed class ImageReference : NodeAxis
{
	private readonly string name;

	public ImageReference(DocumentModel document, string name)
		: base(document)
	{
		// Null, empty or whitespace-only names are refused with ArgumentException, so every
		// instance holds a usable name.
		if (string.IsNullOrWhiteSpace(name))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912562));
		}
		this.name = name;
	}

	public string GetName()
	{
		return name;
	}

	[SpecialName]
	public override NodeKind CreateRange()
	{
		return (NodeKind)8;
	}

	protected override TreeNode2 CreateCopy(bool deep)
	{
		ImageReference copy = new ImageReference(Context2(), GetName());
		copy.Z(jtv()?.kkm());
		return copy;
	}

	public ImageReference CloneTyped()
	{
		return (ImageReference)CreateCopy(true);
	}

	[SpecialName]
	internal override bool IsCollapsible()
	{
		return false;
	}

	/// <summary>
	/// Each distinct name is mapped through the target's settings once per resolver and cached in
	/// StringMappings, so repeated references to one name share the mapped value. The new reference
	/// belongs to the target document.
	/// </summary>
	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		if (!resolver.StringMappings().TryGetValue(GetName(), out var value))
		{
			value = resolver.GetTarget().GetSettings().msm(GetName());
			resolver.StringMappings()[GetName()] = value;
		}
		return new ImageReference(resolver.GetTarget(), value);
	}
}
internal static class PatternSets
{
	public static string DefaultSymbol = StringTable.Ch;

	public static string[] Symbols = new string[3]
	{
		StringTable.Dh,
		StringTable.th,
		StringTable.yh
	};

	public static IResolver Rule = new Grammar();

	public static INode Cache = null;

	public static DisplayMode2 Flags = (DisplayMode2)16;

	private sealed class Grammar : IItemConverter, IResolver
	{
		private static readonly IResolver Pattern = RuleSets.Sequence(new IResolver[2]
		{
			RuleSets.AnyValueMatcher,
			RuleSets.Intersection(new IResolver[3]
			{
				DefaultValues7.Category,
				Defaults9.DefaultMode,
				j9.C
			})
		});

		public INode Match(TokenReader2 reader)
		{
			return Pattern.Match(reader);
		}

		/// <summary>
		/// Expects at least three items. It returns null only when all three are null, so one
		/// filled slot is enough to build a definition.
		/// </summary>
		public INode ConvertFromArray(INode[] items)
		{
			INode first = items[0];
			INode second = items[1];
			INode third = items[2];
			if (first != null || second != null || third != null)
			{
				return new ArrayDefinition(new INode[3] { first, second, third }, null);
			}
			return null;
		}

		/// <summary>
		/// Reverses ConvertFromArray for ArrayDefinition nodes by reading the first three entries
		/// of Z(). Any other node gives null.
		/// </summary>
		public INode[] ConvertToArray(INode item)
		{
			if (item is ArrayDefinition definition)
			{
				return new INode[3]
				{
					definition.Z()[0],
					definition.Z()[1],
					definition.Z()[2]
				};
			}
			return null;
		}
	}
}
internal sealed class AllOfMatcher : IResolver
{
	private readonly IResolver[] matchers;

	public AllOfMatcher(params IResolver[] matchers)
	{
		this.matchers = matchers;
	}

	/// <summary>
	/// Tries each unmatched rule in turn. After each success it starts over from index 0, so rules
	/// that failed earlier get another try at the reader's new state. It stops after a full pass
	/// finds no new match, after at most n restarts for n rules. With rules A, B, C and input
	/// suited to C then A: A and B fail, C matches, then A matches, and a last pass finds nothing.
	/// Unmatched slots stay null, and a result is returned even when nothing matched.
	/// </summary>
	public INode Match(TokenReader2 reader)
	{
		INode[] results = new INode[matchers.Length];
		int i = 0;
		while (i < matchers.Length)
		{
			if (results[i] == null)
			{
				INode result = matchers[i].Match(reader);
				if (result != null)
				{
					CharReader.PeekSignificantChar(reader);
					results[i] = result;
					i = 0;
					continue;
				}
			}
			i++;
		}
		return new ArrayDefinition(results, null);
	}
}
internal static class DefaultSettings28
{
	public static string DefaultName = StringTable.tg;

	public static IResolver DefaultRule = RuleSets.HeightRuleA;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault142;

	public static DisplayMode2 DefaultFlags = (DisplayMode2)8;
}
internal static class NodeOps
{
	internal static CompletionOption CombineChildren(this CompletionOption node, CompletionOption[] nodes)
	{
		// A single node is used directly. Several nodes go, in order, to a fragment created
		// through node.y.DSFgZ(). An empty array would fail at nodes[0], so the callers below
		// check the length first.
		if (nodes.Length > 1)
		{
			DocumentFragment2 fragment = node.y.DSFgZ();
			for (int i = 0; i < nodes.Length; i++)
			{
				fragment.c0FgZ(nodes[i]);
			}
			return fragment;
		}
		return nodes[0];
	}

	/// <summary>
	/// These helpers differ only in the parent node and the reference passed to
	/// TreeExtensions.ReplaceChild. ReplaceWith passes node with node.D, PrependChildren passes
	/// null, InsertBefore passes the parent with node itself, and InsertAfter passes the parent
	/// with node.M. Empty arrays, and nodes without a parent where one is needed, leave the tree
	/// unchanged.
	/// </summary>
	public static void ReplaceWith(this CompletionOption node, CompletionOption[] nodes)
	{
		if (nodes.Length != 0)
		{
			CompletionOption combined = CombineChildren(node, nodes);
			TreeExtensions.ReplaceChild(node, combined, node.D);
		}
	}

	public static void PrependChildren(this CompletionOption node, CompletionOption[] nodes)
	{
		if (nodes.Length != 0)
		{
			CompletionOption combined = CombineChildren(node, nodes);
			TreeExtensions.ReplaceChild(node, combined, null);
		}
	}

	public static void InsertBefore(this CompletionOption node, CompletionOption[] nodes)
	{
		CompletionOption parent = node.b;
		if (parent != null && nodes.Length != 0)
		{
			CompletionOption combined = CombineChildren(parent, nodes);
			TreeExtensions.ReplaceChild(parent, combined, node);
		}
	}

	public static void InsertAfter(this CompletionOption node, CompletionOption[] nodes)
	{
		CompletionOption parent = node.b;
		if (parent != null && nodes.Length != 0)
		{
			CompletionOption combined = CombineChildren(parent, nodes);
			TreeExtensions.ReplaceChild(parent, combined, node.M);
		}
	}

	/// <summary>
	/// Without a parent nothing happens. With an empty array, node is passed to parent.c0Fgu
	/// instead of being replaced.
	/// </summary>
	public static void WrapWith(this CompletionOption node, CompletionOption[] nodes)
	{
		CompletionOption parent = node.b;
		if (parent != null)
		{
			if (nodes.Length != 0)
			{
				CompletionOption combined = CombineChildren(parent, nodes);
				parent.ReplaceChild(combined, node);
			}
			else
			{
				parent.c0Fgu(node);
			}
		}
	}

	public static void Remove(this CompletionOption node)
	{
		CompletionOption parent = node.b;
		if (parent != null)
		{
			TreeExtensions.RemoveChild(parent, node);
		}
	}

	/// <summary>
	/// Each of these three helpers rejects a null node and requires the child to be a
	/// CompletionOption at runtime, or the cast throws. The inserted result comes back as TElement,
	/// or null if it is another type.
	/// </summary>
	public static TElement AppendAs<TElement>(this CompletionOption node, TElement child) where TElement : class, IMeasurable
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029673));
		}
		return node.c0FgZ((CompletionOption)(object)child) as TElement;
	}

	public static TElement InsertAs<TElement>(this CompletionOption node, TElement child, CompletionOption before) where TElement : class, IMeasurable
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029686));
		}
		return node.InsertBefore((CompletionOption)(object)child, before) as TElement;
	}

	public static TElement PrependAs<TElement>(this CompletionOption node, TElement child) where TElement : class, IMeasurable
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029695));
		}
		return node.c0Fgu((CompletionOption)(object)child) as TElement;
	}

	/// <summary>
	/// The result of A0FgZ is cast with as, so anything that is not a TElement comes back as null.
	/// </summary>
	public static TElement SelectFirst<TElement>(this IParentNode parent, string selector) where TElement : class, IMeasurable
	{
		if (parent == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029644));
		}
		if (selector == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029653));
		}
		return parent.A0FgZ(selector) as TElement;
	}

	public static IEnumerable<TElement> SelectAll<TElement>(this IParentNode parent, string selector) where TElement : IMeasurable
	{
		if (parent == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029602));
		}
		if (selector == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029611));
		}
		return Enumerable.OfType<TElement>(parent.A0FgZ(selector));
	}

	public static IEnumerable<TNode> ChildrenAs<TNode>(this CompletionOption node)
	{
		return Enumerable.OfType<TNode>(Children(node));
	}

	/// <summary>
	/// Yields what TreeExtensions.Ancestors returns for the node. Descendants forwards to
	/// AncestorsAndSelf and Siblings to DescendantNodes. The null checks run on the call itself,
	/// since none of these is an iterator.
	/// </summary>
	public static IEnumerable<CompletionOption> Children(this CompletionOption node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029624));
		}
		return TreeExtensions.Ancestors(node);
	}

	public static IEnumerable<TNode> DescendantsAs<TNode>(this CompletionOption node)
	{
		return Enumerable.OfType<TNode>(Descendants(node));
	}

	public static IEnumerable<CompletionOption> Descendants(this CompletionOption node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029569));
		}
		return TreeExtensions.AncestorsAndSelf(node);
	}

	public static IEnumerable<TNode> SiblingsAs<TNode>(this CompletionOption node)
	{
		return Enumerable.OfType<TNode>(Siblings(node));
	}

	public static IEnumerable<CompletionOption> Siblings(this CompletionOption node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029582));
		}
		return TreeExtensions.DescendantNodes(node);
	}
}
internal sealed class DvComparer : IComparer
{
	/// <summary>
	/// Both arguments must be SourceToken instances, or the as casts give null and GetToken throws.
	/// Tokens sort by ascending numeric value. For equal tokens with a nonzero owner on x, owners
	/// sort descending: owners 2 and 5 give 5 - 2 = 3, so x goes after y. When x's owner is 0, the
	/// pair counts as equal whatever y's owner is.
	/// </summary>
	int IComparer.Compare(object x, object y)
	{
		SourceToken first = x as SourceToken;
		SourceToken second = y as SourceToken;
		if (first.GetToken() != second.GetToken())
		{
			return (int)first.GetToken() - (int)second.GetToken();
		}
		if ((short)first.GetOwner() != 0)
		{
			return (short)second.GetOwner() - (short)first.GetOwner();
		}
		return 0;
	}
}
/// <summary>
/// Ranges are ordered only when they are disjoint: a &gt; b when a starts after b ends, and a &lt;
/// b when a ends before b starts. CompareTo gives 0 for overlapping ranges, so (1,5) and (3,8)
/// compare equal while Equals says they differ. (6,9) against (1,5) gives 1 because 6 &gt; 5.
/// </summary>
[DebuggerStepThrough]
internal struct RangePair : IEquatable<RangePair>, IComparable<RangePair>
{
	private readonly SourcePosition first;

	private readonly SourcePosition second;

	public RangePair(SourcePosition first, SourcePosition second)
	{
		this.first = first;
		this.second = second;
	}

	public SourcePosition GetFirst()
	{
		return first;
	}

	public SourcePosition GetSecond()
	{
		return second;
	}

	public override string ToString()
	{
		return $"{EmbeddedStrings.GetString(-1352013637)}{first}{EmbeddedStrings.GetString(-1352093222)}{second}{EmbeddedStrings.GetString(-1352013645)}";
	}

	public override int GetHashCode()
	{
		// XOR of both hashes gives (a, b) and (b, a) the same code; Equals still tells them apart.
		return second.GetHashCode() ^ first.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		RangePair? other = obj as RangePair?;
		if (!other.HasValue)
		{
			return false;
		}
		return Equals(other.Value);
	}

	public bool Equals(RangePair other)
	{
		if (first.Equals(other.first))
		{
			return second.Equals(other.second);
		}
		return false;
	}

	public static bool operator >(RangePair left, RangePair right)
	{
		return left.first > right.second;
	}

	public static bool operator <(RangePair left, RangePair right)
	{
		return left.second < right.first;
	}

	public int CompareTo(RangePair other)
	{
		if (this > other)
		{
			return 1;
		}
		if (other > this)
		{
			return -1;
		}
		return 0;
	}
}
internal class CertificateSource
{
	private readonly object privateKey;

	private Certificate certificate;

	protected CertificateSource(Certificate certificate)
	{
		this.certificate = certificate;
	}

	/// <summary>
	/// An X509Certificate2 must carry a private key, which is kept in the form PrivateKey returns.
	/// CspParameters is refused with NotSupportedException, and any other object, null included,
	/// with ArgumentException.
	/// </summary>
	public CertificateSource(object signer)
	{
		X509Certificate2 x509Certificate = signer as X509Certificate2;
		if (x509Certificate != null)
		{
			if (!x509Certificate.HasPrivateKey)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351782013));
			}
			privateKey = x509Certificate.PrivateKey;
			certificate = new Certificate(x509Certificate);
			return;
		}
		if (signer is CspParameters)
		{
			throw new NotSupportedException();
		}
		throw new ArgumentException(EmbeddedStrings.GetString(-1351781932));
	}

	/// <summary>
	/// Opens the PKCS#12 file read-only, treating a null password as empty, and takes the first
	/// alias holding a private key entry; its BouncyCastle key and certificate are kept. Without
	/// such an alias it throws the same message as a keyless certificate. The using declaration
	/// closes the stream either way.
	/// </summary>
	public CertificateSource(string path, string password)
	{
		using FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		Pkcs12Store store = new Pkcs12Store(fileStream, (password ?? string.Empty).ToCharArray());
		string alias = Enumerable.FirstOrDefault(Enumerable.Cast<string>(store.Aliases), (string name) => store.IsKeyEntry(name) && store.GetKey(name).Key.IsPrivate);
		if (string.IsNullOrEmpty(alias))
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351782013));
		}
		privateKey = store.GetKey(alias).Key;
		certificate = new Certificate(store.GetCertificate(alias).Certificate);
	}

	public Certificate GetCertificate()
	{
		return certificate;
	}

	/// <summary>
	/// Allowed only while no certificate is set, which among the shown constructors only the
	/// protected one can leave so. AssignCertificate refuses null.
	/// </summary>
	public void SetCertificate(Certificate value)
	{
		if (certificate != null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351782285));
		}
		AssignCertificate(value);
	}

	protected void AssignCertificate(Certificate value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351782259));
		}
		certificate = value;
	}

	/// <summary>
	/// Chooses the signing path from the runtime type of the stored key. .NET RSA keys get PSS
	/// padding when keyParameters equals PrivateKeyParameters.u() and PKCS#1 otherwise, with the
	/// hash name taken from algorithm.ToString(). .NET ECDsa and DSA keys sign the hash directly.
	/// </summary>
	protected virtual byte[] SignHash(byte[] hash, HashAlgorithm algorithm, PrivateKeyParameters keyParameters)
	{
		if (privateKey is RSA rsa)
		{
			return rsa.SignHash(hash, new HashAlgorithmName(algorithm.ToString()), PrivateKeyParameters.u().Equals(keyParameters) ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1);
		}
		if (privateKey is ECDsa ecdsa)
		{
			return ecdsa.SignHash(hash);
		}
		if (privateKey is DSACryptoServiceProvider dsaProvider)
		{
			return dsaProvider.SignHash(hash, null);
		}
		// BouncyCastle keys are signed through NullDigest, which passes the already computed hash
		// through unchanged. RSA keys must be RsaPrivateCrtKeyParameters; other RSA forms and
		// unknown key types leave signer null and end in NotSupportedException.
		if (privateKey is ICipherParameters cipherParameters)
		{
			ISigner signer = null;
			if (cipherParameters is RsaPrivateCrtKeyParameters)
			{
				if (PrivateKeyParameters.u().Equals(keyParameters))
				{
					signer = PssSigner.CreateRawSigner(new RsaBlindedEngine(), DigestHelper.lvt(algorithm));
				}
				else
				{
					signer = new RsaDigestSigner(new NullDigest(), DigestHelper.Z(algorithm));
				}
			}
			else if (cipherParameters is ECPrivateKeyParameters)
			{
				// DsaDigestSigner returns r and s DER-encoded, while ECDsa.SignHash above returns
				// them concatenated, so the two EC paths give different signature formats.
				signer = new DsaDigestSigner(new ECDsaSigner(), new NullDigest());
			}
			else if (cipherParameters is DsaPrivateKeyParameters)
			{
				signer = new DsaDigestSigner(new DsaSigner(), new NullDigest());
			}
			if (signer != null)
			{
				signer.Init(true, cipherParameters);
				signer.BlockUpdate(hash, 0, hash.Length);
				return signer.GenerateSignature();
			}
		}
		throw new NotSupportedException();
	}

	internal byte[] Sign(byte[] hash, CadesSigner signer)
	{
		return SignHash(hash, signer.DigestAlgorithm(), signer.SigningKey());
	}

	public override string ToString()
	{
		if (GetCertificate() != null)
		{
			return GetCertificate().GetSubjectDn();
		}
		return string.Empty;
	}
}
internal struct Identifier
{
	private double value;

	public Identifier(double value)
	{
		this.value = value;
	}

	public static implicit operator double(Identifier identifier)
	{
		return identifier.value;
	}

	/// <summary>
	/// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
	/// </summary>
	public static implicit operator int(Identifier identifier)
	{
		return (int)identifier.value;
	}

	public static implicit operator string(Identifier identifier)
	{
		return identifier.ToString();
	}

	public static implicit operator Identifier(double value)
	{
		return new Identifier(value);
	}

	public static implicit operator Identifier(int value)
	{
		return new Identifier(value);
	}

	/// <summary>
	/// Spaces are trimmed first. Text ending with the suffix that ToString appends has '%'
	/// characters trimmed from both ends before parsing. Other text has 'f' characters trimmed and
	/// the parsed number divided by 1000, so "250" gives 0.25. Null, empty or unparsable text gives
	/// 0. Parsing and ToString both follow the current culture.
	/// </summary>
	public static implicit operator Identifier(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			text = text.Trim(' ');
			if (text.EndsWith(EmbeddedStrings.GetString(-1352019626)))
			{
				text = text.Trim('%');
				if (double.TryParse(text, out var result))
				{
					return new Identifier(result);
				}
			}
			else
			{
				text = text.Trim('f');
				if (double.TryParse(text, out var result2))
				{
					return new Identifier(result2 / 1000.0);
				}
			}
		}
		return new Identifier(0.0);
	}

	public override string ToString()
	{
		return value.ToString() + EmbeddedStrings.GetString(-1352019626);
	}
}
internal sealed class BooleanValue : ReferenceBase
{
	private readonly bool value;

	/// <summary>
	/// These two are the only instances, since the constructor is private, and Get always returns
	/// one of them.
	/// </summary>
	private static readonly BooleanValue FalseValue = new BooleanValue(false);

	private static readonly BooleanValue TrueValue = new BooleanValue(true);

	private BooleanValue(bool value)
	{
		this.value = value;
	}

	[SpecialName]
	public override ValueKind GetKind()
	{
		return ValueKind.Boolean;
	}

	public static BooleanValue GetFalse()
	{
		return FalseValue;
	}

	public static BooleanValue GetTrue()
	{
		return TrueValue;
	}

	public bool GetValue()
	{
		return value;
	}

	[SpecialName]
	internal override bool CanMerge()
	{
		return false;
	}

	[SpecialName]
	internal override bool CanSplit()
	{
		return false;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is BooleanValue))
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		return ((BooleanValue)obj).GetValue() == GetValue();
	}

	public override int GetHashCode()
	{
		return GetValue().GetHashCode();
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}

	/// <summary>
	/// Writes by calling Visit on Symbol.tt for true and on Symbol.Mt for false.
	/// </summary>
	internal override void Visit(BitPacker writer)
	{
		if (GetValue())
		{
			Symbol.tt.Visit(writer);
		}
		else
		{
			Symbol.Mt.Visit(writer);
		}
	}

	internal static BooleanValue Get(bool value)
	{
		if (!value)
		{
			return GetFalse();
		}
		return GetTrue();
	}
}
internal sealed class AnnotationIcon : AnnotationBase
{
	internal AnnotationIcon(ClonedObject source)
		: base(source)
	{
	}

	public WI GetStore()
	{
		// A missing name under Symbol.T2 reads as Attachment, the same as Symbol.mR. Names outside
		// the four known ones give Unknown.
		Symbol name = (Symbol)DictionaryChain.GetResolvedValue(GetDictionary(), Symbol.T2, true, new ValueKind[1] { ValueKind.Name });
		if (name == null || Symbol.mR.Equals(name))
		{
			return WI.Attachment;
		}
		if (Symbol.rn.Equals(name))
		{
			return WI.Graph;
		}
		if (Symbol.Dy.Equals(name))
		{
			return WI.Paperclip;
		}
		if (Symbol.Ow.Equals(name))
		{
			return WI.Tag;
		}
		return WI.Unknown;
	}

	public void SetIconType(WI iconType)
	{
		switch (iconType)
		{
		case WI.Graph:
			GetDictionary()[Symbol.T2] = Symbol.rn;
			break;
		case WI.Paperclip:
			GetDictionary()[Symbol.T2] = Symbol.Dy;
			break;
		case WI.Tag:
			GetDictionary()[Symbol.T2] = Symbol.Ow;
			break;
		// Attachment removes the key instead of writing mR, which GetStore reads back as
		// Attachment. Unknown and any other value throw before anything changes.
		case WI.Attachment:
			GetDictionary().Remove(Symbol.T2);
			break;
		default:
			throw ExceptionFactory.NotSupportedFormatted(new object[2]
			{
				iconType,
				EmbeddedStrings.GetString(-1351749582)
			});
		}
		base.GetStore().Z().jum();
	}

	public ColorValue? GetStyle()
	{
		return GetColor();
	}

	public void SetStyle(ColorValue? color)
	{
		SetColor(color);
	}

	public double GetOpacity()
	{
		return DictionaryChain.GetValueOrDefault<NumericValue>(GetDictionary(), Symbol.fh, NumericValue.FromDouble(1.0)).Z();
	}

	/// <summary>
	/// Writes the same Symbol.fh entry that GetOpacity reads, after rejecting values outside 0 to
	/// 1: 0.5 is stored, 1.5 throws.
	/// </summary>
	public void SetBorderWidth(double opacity)
	{
		if (opacity < 0.0 || opacity > 1.0)
		{
			throw ExceptionFactory.OutOfRangeIndexed(new object[4]
			{
				EmbeddedStrings.GetString(-1352025634),
				opacity,
				0,
				1
			});
		}
		GetDictionary()[Symbol.fh] = NumericValue.FromDouble(opacity);
		base.GetStore().Z().jum();
	}
}
/// <summary>
/// ReadFrom reads the fields in declaration order: each count and alignment as a 32-bit unsigned
/// integer, and the position as two floats.
/// </summary>
[RecordAttribute(y = RecordType.EMR_SMALLTEXTOUT, b = true)]
internal sealed class SmallTextRecord : RecordBase5
{
	private uint length;

	private uint byteSize;

	private uint charCount;

	private Tq fontAlign;

	private hq textAlign;

	private float x;

	private float y;

	private BoundsRecord2 reference;

	private string text;

	public SmallTextRecord()
	{
		SetReference(new BoundsRecord2());
	}

	public uint Length()
	{
		return length;
	}

	public void Length(uint value)
	{
		length = value;
	}

	public uint ByteSize()
	{
		return byteSize;
	}

	public void ByteSize(uint value)
	{
		byteSize = value;
	}

	public uint GetCharCount()
	{
		return charCount;
	}

	public void SetCharCount(uint value)
	{
		charCount = value;
	}

	public Tq GetFontAlign()
	{
		return fontAlign;
	}

	public void SetFontAlign(Tq value)
	{
		fontAlign = value;
	}

	public hq GetTextAlign()
	{
		return textAlign;
	}

	public void SetTextAlign(hq value)
	{
		textAlign = value;
	}

	public float GetX()
	{
		return x;
	}

	public void SetX(float value)
	{
		x = value;
	}

	public float GetY()
	{
		return y;
	}

	public void SetY(float value)
	{
		y = value;
	}

	public BoundsRecord2 GetReference()
	{
		return reference;
	}

	public void SetReference(BoundsRecord2 value)
	{
		reference = value;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		Length(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		SetCharCount(reader.ReadUInt32());
		SetFontAlign((Tq)reader.ReadUInt32());
		SetTextAlign((hq)reader.ReadUInt32());
		SetX(reader.ReadSingle());
		SetY(reader.ReadSingle());
		// When bit 0x100 of GetFontAlign() is set, no bounds block is read and the text follows
		// the position directly, so this test must come before the text read.
		if (((int)GetFontAlign() & 0x100) == 0)
		{
			GetReference().ReadFrom(reader);
		}
		// With the small-characters option the text takes GetCharCount() bytes as ASCII, otherwise
		// twice that as UTF-16. At end of stream ReadBytes returns fewer bytes and the text is
		// shorter. A count above int.MaxValue turns negative and makes ReadBytes throw.
		if (((int)GetFontAlign() & 0x200) != 0)
		{
			SetText(Encoding.ASCII.GetString(reader.ReadBytes((int)GetCharCount())));
		}
		else
		{
			SetText(Encoding.Unicode.GetString(reader.ReadBytes((int)(GetCharCount() * 2))));
		}
	}
}
