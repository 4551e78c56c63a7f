/// <summary>
/// Base for objects backed by a CurveContext dictionary, which GetLazyValue exposes and the
/// accessors read or write by CurveProperties key. Points sit in an array under JR, bit flags in a
/// number under eT, an optional definition under fL, and the Bindings entries in an array under yA.
/// CreateFrom picks a subtype from the bw name, and CopyFrom carries selected entries into another
/// document.
/// </summary>
internal abstract class StyledObject : LazyNode
{
	private protected ElementBase ownerStyle;
	
	/// <summary>
	/// Registers this object with its context through IDataScope.Z before the Bindings collection
	/// is built.
	/// </summary>
	private protected StyledObject(CurveContext context)
	{
		this.ecm = context;
		((IDataScope)this.ecm).Z(this);
		// The collection gets delegates that read, create and remove the yA array instead of an
		// array instance.
		this.C = new DictionaryEntryCollection(() => this.GetEntryArray(), () => this.CreateEntryArray(), this.RemoveEntryArray);
	}
	
	internal override IDataScope GetLazyValue()
	{
		return this.ecm;
	}
	
	public ElementBase Style()
	{
		return this.ownerStyle;
	}
	
	public DictionaryEntryCollection Bindings()
	{
		return this.C;
	}
	
	public BoundsRect GetPoints()
	{
		return BoundsRect.Z((ItemKey)DictionaryAccess.C(this.ecm, CurveProperties.JR, new DataTag[]
		{
			DataTag.Array
		}));
	}
	
	public void SetPoints(BoundsRect points)
	{
		if (points == null)
		{
			throw new System.ArgumentNullException(StringTable.Z(-1806918541));
		}
		// The points' backing value goes through UK.Z with this object's document and LJFgZ(false)
		// before it is stored, then the owning style's jed is called.
		this.ecm[CurveProperties.JR] = UK.Z((ContextHost)((LazyNode)points).GetLazyValue(), ((ContextHost)((LazyNode)this).GetLazyValue()).LJFgZ()).LJFgZ(false);
		this.ownerStyle.jed();
	}
	
	public bool IsReadOnly()
	{
		// Tests bit 128 of the eT number, using EmphasisKind.u when eT is absent.
		return (DictionaryAccess.Z<EmphasisKind>(this.ecm, CurveProperties.eT, EmphasisKind.u).Z() & 128) != 0;
	}
	
	public void SetReadOnly(bool value)
	{
		int num = DictionaryAccess.Z<EmphasisKind>(this.ecm, CurveProperties.eT, EmphasisKind.u).Z();
		// Sets or clears bit 128 and writes eT back even when the result is 0; for example 133
		// with false becomes 133 & -129 = 5.
		this.ecm[CurveProperties.eT] = EmphasisKind.Z(value ? (num | 128) : (num & -129));
	}
	
	public PdfPage GetDefinition()
	{
		CurveContext definition = DictionaryAccess.Z(this.ecm, CurveProperties.fL, true, new DataTag[]
		{
			DataTag.Dictionary
		}) as CurveContext;
		if (definition == null)
		{
			return null;
		}
		return PdfPage.Z(definition);
	}
	
	internal bool HasFlags(int flags)
	{
		// True when any of the given bits is set, not all of them; a stored 4 tested with flags 6
		// gives 4 & 6 = 4, so true.
		return (DictionaryAccess.Z<EmphasisKind>(this.ecm, CurveProperties.eT, EmphasisKind.u).Z() & flags) != 0;
	}
	
	internal void SetFlags(bool value, int flags)
	{
		int num = DictionaryAccess.Z<EmphasisKind>(this.ecm, CurveProperties.eT, EmphasisKind.u).Z();
		num = (value ? (num | flags) : (num & ~flags));
		// Unlike SetReadOnly, a result of 0 removes eT instead of storing zero; a stored 4 with
		// SetFlags(false, 4) leaves no eT entry.
		if (num == 0)
		{
			this.ecm.Remove(CurveProperties.eT);
			return;
		}
		this.ecm[CurveProperties.eT] = EmphasisKind.Z(num);
	}
	
	internal virtual void OnUpdated()
	{
	}
	
	/// <summary>
	/// Copies eight entries from the source's dictionary: name, string and number values are
	/// assigned as they are, while array and dictionary values go through UK.Z with this document
	/// and LJFgZ(false). A key the source lacks leaves this object's entry untouched.
	/// </summary>
	private protected virtual void CopyFrom(StyledObject source)
	{
		DocumentModel document = ((ContextHost)NodeResolver.Z(this)).LJFgZ();
		CurveProperties nameValue = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.bw, true, new DataTag[]
		{
			DataTag.Name
		}) as CurveProperties;
		if (nameValue != null)
		{
			NodeResolver.Z(this)[CurveProperties.bw] = nameValue;
		}
		ItemKey arrayValue = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.JR, true, new DataTag[]
		{
			DataTag.Array
		}) as ItemKey;
		if (arrayValue != null)
		{
			NodeResolver.Z(this)[CurveProperties.JR] = UK.Z((ContextHost)arrayValue, document).LJFgZ(false);
		}
		ObjectNode stringValue = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.z9, true, new DataTag[]
		{
			DataTag.String
		}) as ObjectNode;
		if (stringValue != null)
		{
			NodeResolver.Z(this)[CurveProperties.z9] = stringValue;
		}
		EmphasisKind numberValue = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.eT, true, new DataTag[]
		{
			DataTag.Number
		}) as EmphasisKind;
		if (numberValue != null)
		{
			NodeResolver.Z(this)[CurveProperties.eT] = numberValue;
		}
		CurveContext dictionaryValue = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.nA, true, new DataTag[]
		{
			DataTag.Dictionary
		}) as CurveContext;
		if (dictionaryValue != null)
		{
			NodeResolver.Z(this)[CurveProperties.nA] = UK.Z((ContextHost)dictionaryValue, document).LJFgZ(false);
		}
		CurveProperties nameValue2 = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.RA, true, new DataTag[]
		{
			DataTag.Name
		}) as CurveProperties;
		if (nameValue2 != null)
		{
			NodeResolver.Z(this)[CurveProperties.RA] = nameValue2;
		}
		ItemKey arrayValue2 = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.Jh, true, new DataTag[]
		{
			DataTag.Array
		}) as ItemKey;
		if (arrayValue2 != null)
		{
			NodeResolver.Z(this)[CurveProperties.Jh] = UK.Z((ContextHost)arrayValue2, document).LJFgZ(false);
		}
		ItemKey arrayValue3 = DictionaryAccess.C(NodeResolver.Z(source), CurveProperties.Rh, true, new DataTag[]
		{
			DataTag.Array
		}) as ItemKey;
		if (arrayValue3 != null)
		{
			NodeResolver.Z(this)[CurveProperties.Rh] = UK.Z((ContextHost)arrayValue3, document).LJFgZ(false);
		}
	}
	
	internal virtual StyledObject CreateWith(DocumentModel document)
	{
		// The base returns null, so a caller reaching this implementation gets no object.
		return null;
	}
	
	public void SetLocation(double x, double y)
	{
		// SetLocation and SetBounds both go through SetPoints, so they share its conversion and
		// the jed call.
		this.SetPoints(BoundsRect.Z(new Bounds(x, y)));
	}
	
	public void SetBounds(double x1, double y1, double x2, double y2)
	{
		this.SetPoints(BoundsRect.Z(x1, y1, x2, y2));
	}
	
	internal static StyledObject CreateFrom(CurveContext context)
	{
		// Matches the bw name against three kinds first; otherwise zj.Z is tried, and Bj.Z is used
		// when it returns null.
		CurveProperties kind = (CurveProperties)DictionaryAccess.C(context, CurveProperties.bw, new DataTag[]
		{
			DataTag.Name
		});
		if (CurveProperties.xd.Equals(kind))
		{
			return iV.Z(context);
		}
		if (CurveProperties.X0.Equals(kind))
		{
			return Cq.Z(context);
		}
		if (CurveProperties.xT.Equals(kind))
		{
			return lj.Z(context);
		}
		zj zj = zj.Z(context);
		if (zj != null)
		{
			return zj;
		}
		return Bj.Z(context);
	}
	
	private ItemKey GetEntryArray()
	{
		return (ItemKey)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.yA, true, new DataTag[]
		{
			DataTag.Array
		});
	}
	
	private IDataScope CreateEntryArray()
	{
		// Stores a new ItemKey from ItemKey.Z under yA and returns it to the Bindings collection.
		ItemKey entries = ItemKey.Z();
		NodeResolver.Z(this)[CurveProperties.yA] = entries;
		return entries;
	}
	
	private void RemoveEntryArray()
	{
		NodeResolver.Z(this).Remove(CurveProperties.yA);
	}
}
