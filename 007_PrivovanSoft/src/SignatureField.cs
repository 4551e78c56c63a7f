/*
 * Wraps a dictionary as a form field of the signature kind. It exposes a list stored under
 * Symbol.Q0 and a signature value stored under Symbol.fU. The CreateArray overloads replace the Q0
 * entry with a fresh dictionary and fill it with fields or names. The Add* entry points each build
 * a CadesSigner and pass it to AddSignatureField. On first signing, AddSignatureField builds the
 * value and its reference entries and stores a SectionPatcher on the document. If a value already
 * exists, it patches at once instead.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Represents an Signature Field Dictionary.
/// </summary>
internal sealed class SignatureField : KeyNode
{
	private SignatureField(HashDictionary pdfObject) : base(pdfObject)
	{
		fre = new DateSlot(this);
	}

	public DateSlot GetNodeSet()
	{
		return (DateSlot)(object)fre;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FieldKind EnsureDefaults()
	{
		return FieldKind.Signature;
	}

	public TextItemList GetParent()
	{
		// Resolves Q0 with the kind restricted to dictionary, so a missing or non-dictionary entry
		// yields null rather than a list.
		HashDictionary val = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Q0, true, new ValueKind[1] { ValueKind.Dictionary }) as HashDictionary;
		if (val == null)
		{
			return null;
		}
		return TextItemList.Wrap(val);
	}

	public void ClearParent(TextItemList value)
	{
		// Only null is accepted, so this can only remove the Q0 entry and never assign one.
		if (value != null)
		{
			throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351757725));
		}
		ElementExtensions2.AsYhElement((DeferredBase)this).Remove(Symbol.Q0);
	}

	public bool IsHidden()
	{
		// Tests the flag bit with value 2; SetFlagTwo sets or clears that same bit.
		return HasFlags(2);
	}

	public void SetFlagTwo(bool value)
	{
		SetFlags(value, 2);
	}

	public ScriptArray GetContents()
	{
		return (ScriptArray)ReadAlternateValue();
	}

	public void SetContents(ScriptArray value)
	{
		WriteAlternateValue((object)value);
	}

	public TextItemList GetValue()
	{
		HashDictionary val = HashDictionary.CreateDefault();
		// Overwrites any existing Q0 entry with a new empty dictionary, which discards its earlier
		// contents.
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Q0] = val.WithReadOnly(true);
		TextItemList val2 = TextItemList.Wrap(val);
		val2.IsCollapsed(true);
		return val2;
	}

	public TextItemList CreateArray(KeyNode[] fields)
	{
		return CreateArray(false, (IEnumerable<KeyNode>)fields);
	}

	public TextItemList CreateArray(bool fl, KeyNode[] fields)
	{
		return CreateArray(fl, (IEnumerable<KeyNode>)fields);
	}

	public TextItemList CreateArray(bool fl, IEnumerable<KeyNode> fields)
	{
		// An empty sequence is rejected just like null, with ArgumentNullException.
		if (fields == null || !Enumerable.Any<KeyNode>(fields))
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351757610));
		}
		HashDictionary val = HashDictionary.CreateDefault();
		// As in GetValue, the old Q0 entry is replaced before any field is appended.
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Q0] = val.WithReadOnly(true);
		TextItemList val2 = TextItemList.Wrap(val);
		val2.IsExpanded(fl);
		foreach (KeyNode field in fields)
		{
			val2.AppendNode(field);
		}
		return val2;
	}

	public TextItemList CreateArray(bool fl, IEnumerable<string> fields)
	{
		if (fields == null || !Enumerable.Any<string>(fields))
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351757619));
		}
		HashDictionary val = HashDictionary.CreateDefault();
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Q0] = val.WithReadOnly(true);
		TextItemList val2 = TextItemList.Wrap(val);
		val2.IsExpanded(fl);
		foreach (string field in fields)
		{
			val2.Add(field);
		}
		return val2;
	}

	public TextItemList CreateNamedArray(bool fl, string[] fields)
	{
		return CreateArray(fl, (IEnumerable<string>)fields);
	}

	public TextItemList CreateArray(IEnumerable<KeyNode> aFields)
	{
		return CreateArray(false, aFields);
	}

	public TextItemList CreateArray(IEnumerable<string> aFields)
	{
		return CreateArray(false, aFields);
	}

	public TextItemList CreateNamedArray(string[] aFields)
	{
		return CreateArray(false, (IEnumerable<string>)aFields);
	}

	public ScriptArray AddSignatureFromHasher(System.Func<System.IO.Stream, byte[]> dataTL, DigestAlgorithm kF, int hashLength)
	{
		if (dataTL == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351757632));
		}
		// The callback receives a Stream and returns the hash bytes; the algorithm and length
		// travel with it in the CadesSigner.
		return this.AddSignatureField(new CadesSigner(dataTL, kF, hashLength));
	}

	/// <summary>Method to set the signature value dictionary settings</summary>
	public ScriptArray AddSignatureField(CadesSigner properties)
	{
		if (properties == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351757577));
		}
		ScriptArray val;
		Document4 val2 = ((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable();
		// A document with a pending after-save patcher cannot take another signature until that
		// patcher is cleared.
		if (val2.GetAfterSave() != null)
		{
			throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351757590));
		}
		// The field must already be in the document's annotation collection; a field not added
		// there cannot be signed.
		if (!val2.GetAnnotations().Z().Contains(this))
		{
			throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351757019));
		}
		// With no value yet, it builds the value and defers patching; otherwise the existing value
		// is patched immediately.
		if (GetContents() == null)
		{
			// When signature flags are requested, any other SignatureField in the annotations
			// blocks signing. IsOtherSignatureField skips this field itself.
			if (properties.SignatureFlags().HasValue && Enumerable.Any<KeyNode>((IEnumerable<KeyNode>)val2.GetAnnotations().Z(), (System.Func<KeyNode, bool>)IsOtherSignatureField))
			{
				throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351756909));
			}
			val = ScriptArray.Z(properties.SignatureStandard(), properties.GetEstimatedLength());
			// Links the new value under fU, which is where ReadAlternateValue and GetContents look
			// for it.
			frd[Symbol.fU] = ((DeferredBase)val).GetOrCreateResult().WithReadOnly(true);
			// WriteAlternateValue passes 0 to this same call when the value is cleared.
			val2.GetAnnotations().Z(3);
			HashDictionary val3 = HashDictionary.CreateDefault();
			if (!string.IsNullOrEmpty(properties.ContentType()))
			{
				val3[Symbol.T2] = Symbol.FromText(properties.ContentType());
			}
			if (!string.IsNullOrEmpty(properties.Reason()))
			{
				val3[Symbol.zR] = StringValue.Z(properties.Reason());
			}
			// The QA wrapper under bR is written only when ContentType or Reason supplied at least
			// one entry.
			if (val3.Count > 0)
			{
				ElementExtensions2.AsYhElement((DeferredBase)val)[Symbol.bR] = HashDictionary.FromEntries(new NamedValue3[1] { new NamedValue3(Symbol.QA, (VisitableNode)val3) });
			}
			val.Z(properties.Location());
			val.Z(properties.SigningTime());
			val.u(properties.Description());
			val.C(properties.Purpose());
			val.y(properties.CommitmentType());
			if (properties.SignatureFlags().HasValue)
			{
				ElementExtensions2.AsYhElement((DeferredBase)val)[Symbol.QR] = NodeList2.GetEmpty();
				HashDictionary pdfDictionary = HashDictionary.CreateDefault();
				pdfDictionary[Symbol.lw] = Symbol.ZB;
				HashDictionary val4 = HashDictionary.CreateDefault();
				pdfDictionary[Symbol.ow] = val4;
				val4[Symbol.fU] = Symbol.FromText(EmbeddedStrings.GetString(-1351757194));
				// Maps the three flag values to the integers 1, 2 and 3. Any other value leaves fL
				// unset.
				switch (properties.SignatureFlags().Value)
				{
				case SignatureFlags.NoChanges:
					val4[Symbol.fL] = IntegerValue.Create(1);
					break;
				case SignatureFlags.FormFilling:
					val4[Symbol.fL] = IntegerValue.Create(2);
					break;
				case SignatureFlags.FormFillingAndAnnotations:
					val4[Symbol.fL] = IntegerValue.Create(3);
					break;
				}
				// SHA1 selects Symbol.LS; every other algorithm selects Symbol.t2. The Q0 branch
				// below applies the same rule.
				pdfDictionary[Symbol.Sg] = ((properties.DigestAlgorithm() == HashAlgorithm.SHA1) ? Symbol.LS : Symbol.t2);
				val.oio().Add(DictionaryValueReader.Create(pdfDictionary));
				// The root's Ey dictionary is created if missing or cleared if present. Afterwards
				// it holds only the ZB entry, which points at this value.
				HashDictionary val5 = DictionaryChain.GetResolvedValue(val2.GetRootDictionary(), Symbol.Ey, true, new ValueKind[1] { ValueKind.Dictionary }) as HashDictionary;
				if (val5 == null)
				{
					val5 = HashDictionary.CreateDefault();
					val2.GetRootDictionary()[Symbol.Ey] = val5;
				}
				else
				{
					val5.Clear();
				}
				val5[Symbol.ZB] = ElementExtensions2.AsYhElement((DeferredBase)val).WithReadOnly(true);
			}
			// When a Q0 list exists, a second reference entry is added. The QR list is created
			// first if the flags branch did not already create it.
			if (GetParent() != null)
			{
				if (val.oio() == null)
				{
					ElementExtensions2.AsYhElement((DeferredBase)val)[Symbol.QR] = NodeList2.GetEmpty();
				}
				HashDictionary pdfDictionary2 = HashDictionary.CreateDefault();
				pdfDictionary2[Symbol.lw] = Symbol.pT;
				HashDictionary val6 = ElementExtensions2.AsYhElement((DeferredBase)GetParent()).SetLocked(true);
				val6[Symbol.fU] = Symbol.FromText(EmbeddedStrings.GetString(-1351757194));
				pdfDictionary2[Symbol.ow] = val6.WithReadOnly(true);
				pdfDictionary2[Symbol.Ig] = ((ClonableNode)val2.GetRootDictionary()).GetEmpty();
				pdfDictionary2[Symbol.Sg] = ((properties.DigestAlgorithm() == HashAlgorithm.SHA1) ? Symbol.LS : Symbol.t2);
				val.oio().Add(DictionaryValueReader.Create(pdfDictionary2));
			}
			// The reference list is locked once, after both possible entries have been added.
			if (val.oio() != null)
			{
				((ClonableNode)((DeferredBase)val.oio()).GetOrCreateResult()).SetLocked(true);
			}
			GetNodeSet().Apply(properties);
			// Patching is deferred: the patcher, built with false, is stored on the document.
			// While it stays set, further AddSignatureField calls on the document throw.
			val2.SetAfterSave(new SectionPatcher(properties, this, false));
			return val;
		}
		// An existing value is re-patched at once, with true, against the document's engine. The
		// same value is then returned.
		SectionPatcher val7 = new SectionPatcher(properties, this, true);
		val7.Patch(val2.GetEngine());
		return GetContents();
	}

	/// <summary>Method to set the signature external value</summary>
	public ScriptArray AddSignatureFromObject(object certificate)
	{
		return this.AddSignatureField(new CadesSigner(certificate));
	}

	public ScriptArray AddSignatureFromStrings(string pemKeyFile, string certFile)
	{
		return this.AddSignatureField(new CadesSigner(pemKeyFile, certFile));
	}

	/// <summary>Method to set the external timestamp server settings</summary>
	public ScriptArray AddTimestamp(TimeStampClient vC)
	{
		if (vC == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351757204));
		}
		// Timestamp signing uses the client's RequestTimeStamp as the hasher, RFC3161 as the
		// algorithm and the client's token estimate as the length.
		return this.AddSignatureField(new CadesSigner(vC.RequestTimeStamp, DigestAlgorithm.RFC3161, vC.EstimateTokenSize()));
	}

	private protected override object ReadAlternateValue()
	{
		// Returns null when fU is missing or does not resolve to a dictionary.
		HashDictionary val = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.fU, true, new ValueKind[1] { ValueKind.Dictionary }) as HashDictionary;
		if (val == null)
		{
			return null;
		}
		return ScriptArray.Z(val);
	}

	private protected override void WriteAlternateValue(object value)
	{
		// Only clearing is supported. It removes fU, passes 0 to the annotations' Z and releases
		// fre.
		if (value != null)
		{
			throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351757213));
		}
		frd.Remove(Symbol.fU);
		((ClonableNode)frd).ValidateWritable().GetAnnotations().Z(0);
		fre.Release();
	}

	internal override ClonedObject CreateCopy(Document4 document)
	{
		// fre is detached before the copy is built. The copy comes from CreateNew, so it has its
		// own generated w2 value before CopyFrom runs.
		fre.Detach();
		SignatureField val = CreateNew();
		((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)val)).GetEmpty().ApplyValue(document);
		val.CopyFrom((ClonedObject)this);
		return val;
	}

	internal override void GetKind()
	{
		this.GetNodeSet().Apply((CadesSigner)null);
	}

	internal static SignatureField Create(HashDictionary pdfObject)
	{
		// The constructor runs only through this factory, which GetOrCreate invokes for pdfObject.
		return ElementExtensions2.GetOrCreate((TreeNodeBase)pdfObject, (System.Func<SignatureField>)(() => new SignatureField(pdfObject)));
	}

	internal static SignatureField CreateNew()
	{
		HashDictionary val = HashDictionary.CreateDefault();
		val.GetFrameOrDefault();
		val[Symbol.bw] = Symbol.xd;
		val[Symbol.vn] = Symbol.aS;
		// Every new field gets a fresh GUID string under w2.
		val[Symbol.w2] = StringValue.Z(System.Guid.NewGuid().ToString());
		return Create(val);
	}

	private bool IsOtherSignatureField(KeyNode u)
	{
		if (u is SignatureField)
		{
			// Reference comparison, so only signature fields other than this instance count.
			return (object)this != u;
		}
		return false;
	}
}
