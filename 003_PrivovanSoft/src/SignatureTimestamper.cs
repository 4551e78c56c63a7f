/*
 * Manages an element of kind Signature: the fields it covers (ilm), a flag bit, and its value
 * dictionary under jaw. Sign and CreateSignature each replace ilm with a new dictionary, while
 * SetSignature accepts only null and then removes it. The first Timestamp call checks the context,
 * builds the value, records lock and field references under itc, queues the request and registers
 * a new eep with the context; later calls reuse the stored value. RejectContentWrite and
 * ResetTimestamp clear parts of that state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

#nullable enable

internal sealed partial class SignatureTimestamper : ChartElement
{
	private SignatureTimestamper(ChainedHashMap map) : base(map) => timestampQueue = new bdi(this);

	public bdi GetTimestampQueue() => (bdi)timestampQueue;

	public override ElementKind __nda0a3d9a89a0df668adc160a() => ElementKind.Signature;

	public StringList? GetSignature()
	{
		// Null when ilm is missing or not a dictionary.
		if (!(PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.ilm, true, ValueKind.Dictionary) is ChainedHashMap map))
		{
			return null;
		}

		return StringList.agau(map);
	}

	public void SetSignature(StringList? signature)
	{
		// Only null is accepted, so the field list can be built only through Sign or
		// CreateSignature.
		if (signature != null)
		{
			throw new InvalidOperationException(Messages.qrh(-835453512));
		}

		PropertyAccess.mfh(this).Remove(PropertyKey.ilm);
	}

	/// <summary>
	/// Reads and writes the flag bit with mask 2.
	/// </summary>
	public bool GetPolicyFlag() => HasFlagBits(2);

	public void SetPolicyFlag(bool value) => SetFlagBits(value, 2);

	public ChildItemSource GetResponse() => (ChildItemSource)FindContent();

	/// <summary>
	/// Only null is accepted, and RejectContentWrite then clears the stored value.
	/// </summary>
	public void SetResponse(ChildItemSource response)
	{ RejectContentWrite(response); }

	public StringList CreateSignature()
	{
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		// Each call discards any previous ilm dictionary.
		PropertyAccess.mfh(this)[PropertyKey.ilm] = map.__nf4d0480e335075e9089aa0a7(true);
		StringList list = StringList.agau(map);
		list.SetAlignment(true);
		return list;
	}

	/// <summary>
	/// The overloads funnel into the two IEnumerable versions, with enabled defaulting to false.
	/// </summary>
	public StringList Sign(params ChartElement[]? elements) => Sign(false, elements);

	public StringList Sign(bool enabled, params ChartElement[]? elements) => Sign(enabled, (IEnumerable<ChartElement>)elements);

	public StringList Sign(bool enabled, IEnumerable<ChartElement>? elements)
	{
		// A null or empty sequence throws ArgumentNullException; Any() starts one pass and foreach
		// makes another.
		if (elements == null || !elements.Any())
		{
			throw new ArgumentNullException(Messages.qrh(-835453467));
		}

		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		PropertyAccess.mfh(this)[PropertyKey.ilm] = map.__nf4d0480e335075e9089aa0a7(true);
		StringList list = StringList.agau(map);
		list.SetEnabled(enabled);
		foreach (ChartElement item in elements)
		{
			list.AddItem(item);
		}

		return list;
	}

	public StringList Sign(bool enabled, IEnumerable<string>? names)
	{
		if (names == null || !names.Any())
		{
			throw new ArgumentNullException(Messages.qrh(-835453458));
		}

		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		PropertyAccess.mfh(this)[PropertyKey.ilm] = map.__nf4d0480e335075e9089aa0a7(true);
		StringList list = StringList.agau(map);
		list.SetEnabled(enabled);
		foreach (string item in names)
		{
			list.Add(item);
		}

		return list;
	}

	public StringList Sign(bool enabled, params string[]? names) => Sign(enabled, (IEnumerable<string>)names);

	public StringList Sign(IEnumerable<ChartElement>? elements) => Sign(false, elements);

	public StringList Sign(IEnumerable<string>? names) => Sign(false, names);

	public StringList Sign(params string[]? names) => Sign(false, (IEnumerable<string>)names);

	/// <summary>
	/// Wraps the caller's function so that a null result throws CryptographicException when it is
	/// invoked, instead of passing null on.
	/// </summary>
	public ChildItemSource Timestamp(Func<Stream, byte[]?>? signer, czx format, int size)
	{
		if (signer == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835453925));
		}

		return Timestamp
		(
			new ry
			(
				delegate (Stream stream)
				{
					byte[]? data = signer(stream);
					if (data == null)
					{
						throw new CryptographicException(Messages.qrh(-835453928));
					}

					return data;
				},
				format,
				size));
	}

	public ChildItemSource Timestamp(ry? request)
	{
		if (request == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835453948));
		}

		// Both checks run on every call: alwy must be unset and this element must be in
		// context.alxj().ackg().
		ChartContext context = ((PdfNode)((ChartNode)this).__n1758cd16148759d64e129660()).__nf4d0480e335075e9089aa0a7();
		if (context.alwy() != null)
		{
			throw new InvalidOperationException(Messages.qrh(-835453903));
		}

		if (!context.alxj().ackg().Contains(this))
		{
			throw new InvalidOperationException(Messages.qrh(-835453834));
		}

		// Only the first call builds the value; later calls reach the else branch.
		if (GetResponse() == null)
		{
			// A lock request is refused if any other Signature element is in the same collection.
			if (request.ajwj().HasValue && ((IEnumerable<ChartElement>)context.alxj().ackg()).Any(IsOtherSignature))
			{
				throw new InvalidOperationException(Messages.qrh(-835453784));
			}

			ChildItemSource response = ChildItemSource.tsg(request.ajwo(), request.__nac62b7105a0242d4b123d292());
			tyr[PropertyKey.jaw] = ((ChartNode)response).__n1758cd16148759d64e129660().__nf4d0480e335075e9089aa0a7(true);

			// The collection gets ackg(3) here; RejectContentWrite resets it to 0.
			context.alxj().ackg(3);

			ChainedHashMap properties = ChainedHashMap.CreateEmpty();

			// ini and its entries are added only for non-empty strings, and isd is written under
			// hvw only when at least one was set.
			if (!String.IsNullOrEmpty(request.jqg()))
			{
				properties[PropertyKey.ini] = PropertyKey.jhc(request.jqg());
			}

			if (!String.IsNullOrEmpty(request.jqh()))
			{
				properties[PropertyKey.its] = StringValue.pjm(request.jqh());
			}

			if (properties.Count > 0)
			{
				PropertyAccess
				.mfh(response)
				[PropertyKey.isd] = ChainedHashMap.FromEntryArray(
					new MapEntry[] { new MapEntry(PropertyKey.hvw, properties) }
				);
			}

			response.tsg(request.jqi());

			response.tsg(request.ajwk());

			response.tsh(request.jqk());
			response.tsi(request.jql());

			response.tsj(request.jqm());

			// lock fields
			if (request.ajwj().HasValue)
			{
				// itc starts as a fresh array holding this lock reference, and the context's iqq
				// dictionary is created or emptied so it points only at this value.
				PropertyAccess.mfh(response)[PropertyKey.itc] = TokenArray.CreateEmpty();
				ChainedHashMap reference = ChainedHashMap.CreateEmpty();
				reference[PropertyKey.izd] = PropertyKey.icp;
				var transform = ChainedHashMap.CreateEmpty();
				reference[PropertyKey.ize] = transform;
				transform[PropertyKey.jaw] = PropertyKey.jhc(Messages.qrh(-835460219));
				// The three Alignment values map to ips codes 1, 2 and 3; any other value leaves
				// ips unset.
				switch (request.ajwj().Value)
				{
					case Alignment.NoChanges:
						transform[PropertyKey.ips] = AlignmentCode.pmw(1);
						break;
					case Alignment.FormFilling:
						transform[PropertyKey.ips] = AlignmentCode.pmw(2);
						break;
					case Alignment.Annotations:
						transform[PropertyKey.ips] = AlignmentCode.pmw(3);
						break;
				}

				// SHA1 selects ivh; every other hash choice selects imo.
				reference[PropertyKey.ici] = request.ajwl() == dbd.SHA1 ? PropertyKey.ivh : PropertyKey.imo;
				response.alnb().Add(akx.mps(reference));
				ChainedHashMap? permissions = PropertyLookup.acds(context.alww(), PropertyKey.iqq, true, ValueKind.Dictionary) as ChainedHashMap;
				if (permissions == null)
				{
					permissions = ChainedHashMap.CreateEmpty();
					context.alww()[PropertyKey.iqq] = permissions;
				}
				else
				{
					permissions.Clear();
				}

				permissions[PropertyKey.icp] = PropertyAccess.mfh(response).__nf4d0480e335075e9089aa0a7(true);
			}

			if (GetSignature() != null)
			{
				// itc is created here only if the lock branch did not make it, so the field
				// reference follows any lock reference.
				if (response.alnb() == null)
				{
					PropertyAccess.mfh(response)[PropertyKey.itc] = TokenArray.CreateEmpty();
				}

				ChainedHashMap fieldReference = ChainedHashMap.CreateEmpty();
				fieldReference[PropertyKey.izd] = PropertyKey.iez;
				var fieldTransform =
				(
					PropertyAccess
					.mfh(GetSignature())
					.CopyWithFlag(true)
				);
				fieldTransform[PropertyKey.jaw] = PropertyKey.jhc(Messages.qrh(-835460219));
				fieldReference[PropertyKey.ize] = fieldTransform.__nf4d0480e335075e9089aa0a7(true);
				fieldReference[PropertyKey.ibd] = context.alww().pqd();
				fieldReference[PropertyKey.ici] = request.ajwl() == dbd.SHA1 ? PropertyKey.ivh : PropertyKey.imo;
				response.alnb().Add(akx.mps(fieldReference));
			}

			if (response.alnb() != null)
			{
				((ChartNode)(ListBase<akx>)response.alnb()).__n1758cd16148759d64e129660().pqd(true);
			}

			// The request is queued and a new eep with false is handed to the context; repeat
			// calls instead build one with true and pass it context.alwx().
			GetTimestampQueue().pwm(request);
			context.xxl(new eep(request, this, false));
			return response;
		}
		else
		{
			eep dy = new eep(request, this, true);
			dy.afur(context.alwx());
			return GetResponse();
		}
	}

	public ChildItemSource Timestamp(object? value) => Timestamp(new ry(value));

	public ChildItemSource Timestamp(string first, string second) => Timestamp(new ry(first, second));

	// Trusted Time Stamp
	public ChildItemSource TimestampRfc3161(ccc? authority)
	{
		if (authority == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835460209));
		}

		// The authority's acik member is called on the stream, in RFC3161 format, with alqh as the
		// size.
		return Timestamp(new ry(
				new Func<Stream, byte[]?>(stream => authority.acik.__nad4862445d3859b433a9a9bd(stream)),
				czx.RFC3161,
				authority.alqh())
		);
	}

	private protected override object? FindContent()
	{
		// Null when jaw is missing or not a dictionary.
		if (!(PropertyLookup.acds(PropertyAccess.mfh(this), PropertyKey.jaw, true, ValueKind.Dictionary) is ChainedHashMap map))
		{
			return null;
		}

		return ChildItemSource.tsg(map);
	}

	private protected override void RejectContentWrite(object? value)
	{
		if (value != null)
		{
			throw new InvalidOperationException(Messages.qrh(-835460168));
		}

		// Removes the jaw link and resets ackg to 0, both of which Timestamp sets, then calls addk
		// on the queue.
		tyr.Remove(PropertyKey.jaw);
		((PdfNode)tyr).__nf4d0480e335075e9089aa0a7().alxj().ackg(0);
		timestampQueue.addk();
	}

	internal override ChartLayer CreateCopy(ChartContext context)
	{
		// addj runs on this queue first; the copy comes from Create with a fresh GUID, is attached
		// to context, then filled by CopyFrom.
		timestampQueue.addj();
		SignatureTimestamper copy = Create();
		PropertyAccess.mfh(copy).pqd().__nf4d0480e335075e9089aa0a7(context);
		copy.CopyFrom(this);
		return copy;
	}

	internal override void ResetTimestamp() => GetTimestampQueue().pwm(null);

	internal static SignatureTimestamper Create()
	{
		ChainedHashMap map = ChainedHashMap.CreateEmpty();
		map.__n1018aae38f822837bed0cb59();
		map[PropertyKey.ixk] = PropertyKey.jbu;
		map[PropertyKey.iha] = PropertyKey.ivj;
		// Each new instance gets its own inu from a new GUID string.
		map[PropertyKey.inu] = StringValue.pjm(Guid.NewGuid().ToString());
		return acnj(map);
	}

	private bool IsOtherSignature(ChartElement element)
	{
		// Matches only Signature elements other than this one.
		if (element is SignatureTimestamper)
		{
			return this != element;
		}

		return false;
	}
}
