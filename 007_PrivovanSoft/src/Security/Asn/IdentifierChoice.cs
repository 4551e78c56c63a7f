/*
 * Wraps one ASN.1 value that may be tagged or plain, and converts loose objects into this wrapper.
 * Encoding is delegated to the wrapped value.
 */
using System;
using bx;
using F77OeGCfTdWGhFNQTGm;
using Gvb4iL7WQj3NZNJZ3pD;
using l0bgABcV3LPNlIkTnBL;
using O5waXBCzYBBORWgE9MW;
using sPuBPQiXcwAIgKjTb5w;
using wte6GdCssOX5FmJwkbL;

namespace Security.Asn
{
	internal class IdentifierChoice : AsnEncodable, IAsnConvertible
	{
		
		public IdentifierChoice(TaggedValue id)
		{
			this.identifier = id;
		}

		
		public IdentifierChoice(SequenceValue id)
		{
			// A SequenceValue is not stored directly; it is wrapped in a TaggedObjectWrapper built
			// with false and 0.
			this.identifier = new TaggedObjectWrapper(false, 0, id);
		}

		
		public IdentifierChoice(AsnValue id)
		{
			this.identifier = id;
		}

		
		public static IdentifierChoice GetInstance(object a)
		{
			// A null input returns null, and an existing instance is returned unchanged. The other
			// types are tried in order, so an object matching several types gets the first
			// matching constructor.
			if (a == null || a is IdentifierChoice)
			{
				return (IdentifierChoice)a;
			}
			if (a is TaggedValue)
			{
				return new IdentifierChoice((TaggedValue)a);
			}
			if (a is SequenceValue)
			{
				return new IdentifierChoice((SequenceValue)a);
			}
			if (a is AsnValue)
			{
				return new IdentifierChoice((AsnValue)a);
			}
			throw new System.ArgumentException(Messages.agp("ABQHCCcQAxEMETkRFgwOQ0cACBUSBg==") + a.GetType().Name);
		}

		
        [System.Runtime.CompilerServices.SpecialName]
		public bool IsTagged()
		{
			return this.identifier is TaggedNode;
		}

		
        [System.Runtime.CompilerServices.SpecialName]
		public AsnEncodable GetTaggedObject()
		{
			// Tagged content is read back through SequenceValue with false; anything else goes
			// through TaggedValue.
			if (this.identifier is TaggedNode)
			{
				return SequenceValue.TuQX2vU7a((TaggedNode)this.identifier, false);
			}
			return TaggedValue.TuQX2vU7a(this.identifier);
		}

		
		public override AsnValue ToAsn1Object()
		{
			return this.identifier.ToAsn1Object();
		}

		private AsnEncodable identifier;
	}
}
