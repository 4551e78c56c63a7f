/*
 * Builds a request from a RequestContext. It fills an ItemSource with the context's iqx() value,
 * an empty stream and no part kind, adds one header from the context, adds a second header when
 * WPFgZ returns text, then hands everything to the base WPFgZ.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class RequestBuilder : RequestHandlerBase, IRequestSource, IRequestPolicy
{
	public RequestBuilder(ElementOwner owner, Predicate<ItemSource> filter = null)
		: base(owner, filter)
	{
	}

	public C7 BuildRequest(RequestContext context)
	{
		ItemSource obj = new ItemSource();
		obj.Z(context.iqx());
		obj.Z(Stream.Null);
		obj.Z(PartKind.None);
		obj.Z((IDictionary<string, string>)new Dictionary<string, string>
		{
			// If context or the whole chain yields null, the header gets an empty string.
			[HeaderNames.T] = (context?.Z().y.b ?? string.Empty)
		});
		string text = WPFgZ(context.iqx());
		if (text != null)
		{
			obj.izk()[HeaderNames.d] = text;
		}
		return WPFgZ(obj, (IElement)context.Z());
	}
}
