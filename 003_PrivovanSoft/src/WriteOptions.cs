/// <summary>
/// Mutable writer settings whose flags default to visible, enabled, editable and resizable true and
/// locked false. ResolveTheme picks a scheme from the category and stores it, and the serializer
/// reads the visible and locked flags to choose extra steps after writing. GetDefaultInstance
/// returns one shared static instance, so setters called on it affect every caller that uses it.
/// </summary>
internal sealed class WriteOptions : IWriteOptions
{
	private bool locked;

	private CryptoHandlerBase scheme;

	private LineUnit? category;

	private string label;

	private bool visible = true;

	private AK mode = AK.Z;

	private bool enabled = true;

	private bool editable = true;

	private bool resizable = true;

	private static readonly WriteOptions defaultInstance = new WriteOptions();

	public WriteOptions()
	{
	}

	public static WriteOptions GetDefaultInstance()
	{
		return defaultInstance;
	}

	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool GetLocked()
	{
		return this.locked;
	}

	public void SetLocked(bool value)
	{
		this.locked = value;
	}

	public AK GetMode()
	{
		return this.mode;
	}

	public void SetMode(AK value)
	{
		this.mode = value;
	}

	public CryptoHandlerBase GetScheme()
	{
		return this.scheme;
	}

	public void SetScheme(CryptoHandlerBase value)
	{
		this.scheme = value;
	}

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public bool GetEditable()
	{
		return this.editable;
	}

	public void SetEditable(bool value)
	{
		this.editable = value;
	}

	public bool GetResizable()
	{
		return this.resizable;
	}

	public void SetResizable(bool value)
	{
		this.resizable = value;
	}

	public LineUnit? GetCategory()
	{
		return this.category;
	}

	public void SetCategory(LineUnit? value)
	{
		this.category = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	public ki ResolveTheme()
	{
		// Tests run in order, so null or Un wins before the numeric test; a value of 2 picks Di.y,
		// lT or VT pick Di.C, anything else Di.u.
		if (!GetCategory().HasValue || GetCategory() == LineUnit.Un)
		{
			SetScheme((CryptoHandlerBase)ki.kqo(Di.bhu));
		}
		else if ((int)GetCategory().Value <= 3)
		{
			SetScheme((CryptoHandlerBase)ki.kqo(Di.y));
		}
		else if (GetCategory() == LineUnit.lT || GetCategory() == LineUnit.VT)
		{
			SetScheme((CryptoHandlerBase)ki.kqo(Di.C));
		}
		else
		{
			SetScheme((CryptoHandlerBase)ki.kqo(Di.u));
		}
		return (ki)GetScheme();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Action<DocumentModel, System.IO.Stream, IWriteOptions> GetSerializer()
	{
		return (document, stream, options) =>
		{
			// Options of any other type throw InvalidCastException here.
			WriteOptions writeOptions = (WriteOptions)options;
			QJ package = new QJ();
			package.Z(stream);
			nJ writer = new nJ(document, package, writeOptions);
			if (document.idi() != null)
			{
				hJ signature = document.idi();
				// When ilf reports true, one local time is stamped into three signature parts
				// before writing, then an IJ reference is cleared.
				if (signature.Z().ilf())
				{
					System.DateTime now = System.DateTime.Now;
					IJ signatureInfo = signature.Z();
					yJ properties = signature.kkl().hzi();
					UJ details = signature.kkl().Z();
					System.DateTimeOffset? timestamp = new System.DateTimeOffset(now);
					details.Z(timestamp);
					properties.Z(timestamp);
					signatureInfo.Z(timestamp);
					signature.kkl().Z().Z((IJ)null);
				}
			}
			writer.D();
			if (writeOptions.GetVisible())
			{
				document.C();
			}
			package.jas();
			if (document.idi() != null)
			{
				try
				{
					// The signature is applied after jas; the finally clears the document's
					// signature even if that throws, so it serves one save only.
					document.idi().Z(package);
				}
				finally
				{
					document.Z((hJ)null);
				}
			}
			// Locked disposes the package and drops the document's reference; otherwise the
			// document keeps the open package.
			if (writeOptions.GetLocked())
			{
				try
				{
					package.Dispose();
				}
				finally
				{
					document.Z((QJ)null);
				}
			}
			else
			{
				document.Z(package);
			}
		};
	}
}
