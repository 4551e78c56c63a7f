/*
 * Element node whose string and flag settings live in PropertyStore under PropertyKey entries,
 * with child nodes kept in a lazily created collection. Submit first checks a document flag and,
 * when called with a context, a validity step. It then builds a RenderRequest and picks a
 * RenderMode from GetKind. Dispatch chooses a handler by the request's scheme and that mode. Each
 * handler serialises data gathered by BuildFormData into a query, body or payload, and every path
 * ends in a RenderResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PrivovanSoft.Excel;

internal sealed partial class DocumentNode : ElementBase2, IFormElement, IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, A0, X0, P0, IDisposableNode
{
	/// <summary>
	/// Null until first use; always reach it through GetChildren, which creates it.
	/// </summary>
	private ChildCollection2 children;

	public DocumentNode(IDocumentContext document, string prefix = null)
		: base(document, Zw.MA, prefix, JC.Container)
	{
	}

	public IChildNode this[int index] => GetChildren()[index];

	public IChildNode FindChild(string name)
	{
		return GetChildren().Z(name);
	}

	public string GetBaseUri()
	{
		return PropertyStore.Z((IPropertyHost)this, PropertyKey.Z);
	}

	public void SetBaseUri(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.Z, value, false);
	}

	public int GetCount()
	{
		return GetChildren().FSFgZ();
	}

	public ChildCollection2 GetChildren()
	{
		return children ?? (children = new ChildCollection2(this, null));
	}

	SS IFormElement.Elements => GetChildren();

	public string GetCharset()
	{
		return PropertyStore.Z((IPropertyHost)this, PropertyKey.XA);
	}

	public void SetCharset(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.XA, value, false);
	}

	/// <summary>
	/// When no label is stored, this falls back to lai().DSFgC(), the same value used when building
	/// an unlabelled request.
	/// </summary>
	public string GetLabel()
	{
		return PropertyStore.Z((IPropertyHost)this, PropertyKey.t) ?? lai().DSFgC();
	}

	public void SetLabel(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.t, value, false);
	}

	public string GetCaption()
	{
		return PropertyStore.Z((IPropertyHost)this, PropertyKey.GA);
	}

	public void SetCaption(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.GA, value, false);
	}

	public string GetFormat()
	{
		// The stored value goes through PathJoiner.t, and m7.O is used when that yields null.
		return PathJoiner.t(PropertyStore.Z((IPropertyHost)this, PropertyKey.PA)) ?? m7.O;
	}

	public void SetFormat(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.PA, value, false);
	}

	/// <summary>
	/// Title is an alias of Format, so setting one changes the other.
	/// </summary>
	public string GetTitle()
	{
		return GetFormat();
	}

	public void SetTitle(string value)
	{
		SetFormat(value);
	}

	public string GetKind()
	{
		// q3.Z is the value used when the stored kind maps to null.
		return PathJoiner.M(PropertyStore.Z((IPropertyHost)this, PropertyKey.KA)) ?? q3.Z;
	}

	public void SetKind(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.KA, value, false);
	}

	public bool GetEnabled()
	{
		return PropertyStore.kxk((IPropertyHost)this, PropertyKey.TA);
	}

	public void SetEnabled(bool value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.TA, value);
	}

	public string GetTag()
	{
		// Never returns null, because an unset tag becomes an empty string.
		return PropertyStore.Z((IPropertyHost)this, PropertyKey.c) ?? string.Empty;
	}

	public void SetTag(string value)
	{
		PropertyStore.Z((IPropertyHost)this, PropertyKey.c, value, false);
	}

	/// <summary>
	/// Runs Submit synchronously, then hands its result, which may be null, to DA.u without
	/// cancellation.
	/// </summary>
	public Task<RenderTask> SubmitAsync()
	{
		RenderResult result = Submit();
		return DA.u(DA.iej(((IPropertyHost)this).Z(), GetTag()), result, default(CancellationToken));
	}

	public Task<RenderTask> SubmitAsync(IRenderContext context)
	{
		RenderResult result = Submit(context);
		return DA.u(DA.iej(((IPropertyHost)this).Z(), GetTag()), result, default(CancellationToken));
	}

	/// <summary>
	/// Passes direct = true, so BuildRequest skips the validation gate.
	/// </summary>
	public RenderResult Submit()
	{
		return BuildRequest(this, true);
	}

	public RenderResult Submit(IRenderContext context)
	{
		// A null context means this node is used as the context.
		return BuildRequest(context ?? this, false);
	}

	/// <summary>
	/// Calls DUFgZ() on every child item in enumeration order.
	/// </summary>
	public void Reset()
	{
		using (IEnumerator<IItemNode> enumerator = GetChildren().Z())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.DUFgZ();
			}
		}
	}

	/// <summary>
	/// Evaluates every submittable element without stopping at the first failure, so each one is
	/// evaluated. An empty set yields true.
	/// </summary>
	public bool CheckValidity()
	{
		IEnumerable<IItemNode> enumerable = GetSubmittableElements();
		bool result = true;
		foreach (IItemNode item in enumerable)
		{
			if (!RuleEvaluator.Z((IEventTarget)item, ValidationRule.Z, false, true))
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Same check as CheckValidity, but nwFgu is called only on the first failing item.
	/// </summary>
	public bool ReportValidity()
	{
		IEnumerable<IItemNode> enumerable = GetSubmittableElements();
		bool result = true;
		bool flag = false;
		foreach (IItemNode item in enumerable)
		{
			if (!RuleEvaluator.Z((IEventTarget)item, ValidationRule.Z, false, true))
			{
				if (!flag)
				{
					((ElementBase2)item).nwFgu();
					flag = true;
				}
				result = false;
			}
		}
		return result;
	}

	public void RequestAutocomplete()
	{
	}

	private RenderResult BuildRequest(IRenderContext context, bool direct)
	{
		IDocumentContext document = lai();
		// When the document's flags include uA.FormsBlocked, nothing is built and null is
		// returned.
		if ((document.lyn() & uA.FormsBlocked) == uA.FormsBlocked)
		{
			return null;
		}
		// Conditions short-circuit, so CheckValidity runs only for a non-direct call where the
		// context lacks PropertyKey.n and GetEnabled is false. The context must also be an
		// IChildNode or the cast throws.
		if (!direct && !((IChildNode)context).G0FgZ(PropertyKey.n) && !GetEnabled() && !CheckValidity())
		{
			RuleEvaluator.Z((IEventTarget)this, ValidationRule.Z, false, false);
			return null;
		}
		// An empty label means the request is built from the document's DSFgC value; otherwise
		// KC.Z resolves the label against this node.
		RenderRequest request = (string.IsNullOrEmpty(GetLabel()) ? new RenderRequest(document.DSFgC()) : KC.Z((IRenderTarget)this, GetLabel()));
		string scheme = request.m();
		// RenderMode.Pre is the fallback handed to the parse of GetKind.
		RenderMode mode = PathJoiner.Z<RenderMode>(GetKind(), RenderMode.Pre);
		return Dispatch(mode, scheme, request, context);
	}

	/// <summary>
	/// Scheme A7.bay or A7.baz maps Pre to AppendQuery and Post to PostBody. A7.U maps Pre to
	/// Navigate and Post to EmbedPayload, and A7.b maps them to SetMailQuery and SetMailBody. A7.C
	/// and A7.y always navigate. Any other scheme, or another mode under a matching scheme, falls
	/// through to AppendQuery.
	/// </summary>
	private RenderResult Dispatch(RenderMode mode, string scheme, RenderRequest request, IRenderContext context)
	{
		if (PathJoiner.ipm(scheme, A7.bay, A7.baz))
		{
			if (mode == RenderMode.Pre)
			{
				return AppendQuery(request, context);
			}
			if (mode == RenderMode.Post)
			{
				return PostBody(request, context);
			}
		}
		else if (PathJoiner.Z(scheme, A7.U))
		{
			if (mode == RenderMode.Pre)
			{
				return Navigate(request);
			}
			if (mode == RenderMode.Post)
			{
				return EmbedPayload(request, context);
			}
		}
		else if (PathJoiner.Z(scheme, A7.b))
		{
			if (mode == RenderMode.Pre)
			{
				return SetMailQuery(request, context);
			}
			if (mode == RenderMode.Post)
			{
				return SetMailBody(request, context);
			}
		}
		else if (PathJoiner.ipm(scheme, A7.C, A7.y))
		{
			return Navigate(request);
		}
		return AppendQuery(request, context);
	}

	private RenderResult EmbedPayload(RenderRequest request, IRenderContext context)
	{
		// An empty charset falls back to the document's DSFgy value.
		string value = (string.IsNullOrEmpty(GetCharset()) ? lai().DSFgy() : GetCharset());
		ResourceContext formData = BuildFormData(context);
		string format = GetFormat();
		StreamReader streamReader = new StreamReader(ResourceStreamFactory.Z(formData, format, value));
		try
		{
			string text = streamReader.ReadToEnd();
			// Only the first marker found is replaced. Each marker uses its own encoding before
			// PathJoiner.Z turns the bytes into text, and with neither marker present the request
			// is unchanged.
			if (request.t().Contains(StringTable.Z(401702496)))
			{
				text = PathJoiner.Z(TextEncodings.c.GetBytes(text));
				request.b(PathJoiner.Z(request.t(), StringTable.Z(401702496), text));
			}
			else if (request.t().Contains(StringTable.Z(401702511)))
			{
				text = PathJoiner.Z(((Encoding)TextEncodings.gxb).GetBytes(text));
				request.b(PathJoiner.Z(request.t(), StringTable.Z(401702511), text));
			}
		}
		finally
		{
			((IDisposable)streamReader)?.Dispose();
		}
		return Navigate(request);
	}

	private RenderResult SetMailQuery(RenderRequest request, IRenderContext context)
	{
		Stream stream = BuildFormData(context).u(TextEncodings.c);
		string text = string.Empty;
		StreamReader streamReader = new StreamReader(stream);
		try
		{
			text = streamReader.ReadToEnd();
		}
		finally
		{
			((IDisposable)streamReader)?.Dispose();
		}
		// Every occurrence of one string-table value in the serialised data is replaced by another
		// before it becomes the request's query.
		request.e(text.Replace(StringTable.Z(401677313), StringTable.Z(401702516)));
		return Navigate(request);
	}

	private RenderResult SetMailBody(RenderRequest request, IRenderContext context)
	{
		ResourceContext formData = BuildFormData(context);
		string format = GetFormat();
		Encoding c = TextEncodings.c;
		Stream stream = ResourceStreamFactory.Z(formData, format, c);
		string text = string.Empty;
		StreamReader streamReader = new StreamReader(stream);
		try
		{
			text = streamReader.ReadToEnd();
		}
		finally
		{
			((IDisposable)streamReader)?.Dispose();
		}
		// The body is a fixed prefix followed by PathJoiner.Z applied to the serialised bytes in
		// TextEncodings.c.
		request.e(StringTable.Z(401702402) + PathJoiner.Z(c.GetBytes(text)));
		return Navigate(request);
	}

	private RenderResult Navigate(RenderRequest request)
	{
		return RenderResult.Z(request, (IRenderTarget)this, lai().DSFgC());
	}

	private RenderResult PostBody(RenderRequest request, IRenderContext context)
	{
		string arg = (string.IsNullOrEmpty(GetCharset()) ? lai().DSFgy() : GetCharset());
		ResourceContext formData = BuildFormData(context);
		string text = GetFormat();
		// The stream is not read here; it is passed to RenderResult.Z as the request body.
		Stream inputStream = ResourceStreamFactory.Z(formData, text, arg);
		// When PathJoiner.u matches the format against m7.I, the content type sent becomes m7.I
		// plus a separator and formData.Z().
		if (PathJoiner.u(text, m7.I))
		{
			text = m7.I + StringTable.Z(401702414) + formData.Z();
		}
		return RenderResult.Z(request, inputStream, text, (IRenderTarget)this, lai().DSFgC());
	}

	private RenderResult AppendQuery(RenderRequest request, IRenderContext context)
	{
		string arg = (string.IsNullOrEmpty(GetCharset()) ? lai().DSFgy() : GetCharset());
		ResourceContext formData = BuildFormData(context);
		// The resolved charset is turned into an Encoding before the data is read back as the
		// query string.
		Encoding enc = TextEncodings.u(arg);
		StreamReader streamReader = new StreamReader(formData.u(enc));
		try
		{
			request.e(streamReader.ReadToEnd());
		}
		finally
		{
			((IDisposable)streamReader)?.Dispose();
		}
		return Navigate(request);
	}

	private ResourceContext BuildFormData(IRenderContext context)
	{
		ResourceContext result = new ResourceContext();
		foreach (IItemNode item in LR.Z<IItemNode>((IRenderTarget)this, true, null))
		{
			// An item is skipped when LtFgu is true, when its c0FgZ value is an IU, or when LtFgZ
			// is not this very node. The last check compares by reference.
			if (!item.LtFgu() && !(((iR)item).c0FgZ() is IU) && (object)item.LtFgZ() == this)
			{
				item.DUFgZ(result, context);
			}
		}
		return result;
	}
}
