/*
 * Maps typed values of the document model to and from the string attributes and elements of a DocX
 * document's XML, using LINQ to XML. A static constructor fills four dictionaries keyed by
 * System.Type. Simple readers and writers turn a single attribute string into a value and back.
 * Complex readers and writers turn the attributes of a whole element into a composite value and
 * back. The generic helpers (GetAttr, GetValAttr, SetAttr, AddProperty and the rest) look up the
 * converter for exactly typeof(T), cast it to the matching delegate type and invoke it, throwing
 * NotImplementedException when nothing is registered for that type. Most readers map unknown text
 * to a fallback value or to null instead of throwing, and several collapse many spellings onto one
 * value, so a read followed by a write does not always reproduce the original text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Data;
using System.Xml.Linq;
using System.Drawing;
using PrivovanSoft.Document.Tables;


namespace PrivovanSoft.Document.DocX
{
	#region DocXProperty
	/// <summary>
	/// Static converter registry. Every member is static, and because the class is internal only
	/// this assembly can use the XElement extension methods it declares.
	/// </summary>
	internal static class DocXProperty
	{
		#region Nested Types

		/// <summary>
		/// Simple reader: parses one attribute string into a T. Instances are stored in
		/// SimpleReaders under typeof(T).
		/// </summary>
		private delegate T StringToXValue<T>(string value);

		/// <summary>
		/// Complex reader: builds a T from several attributes of one element, using ns to qualify
		/// those attribute names.
		/// </summary>
		private delegate T XElementToXValue<T>(XElement element, XNamespace ns);

		/// <summary>
		/// Simple writer: formats a T as the text of one attribute. Instances are stored in
		/// SimpleWriters under typeof(T).
		/// </summary>
		private delegate string XValueToString<T>(T value);

		/// <summary>
		/// Complex writer: writes the attributes of a composite value onto an element that already
		/// exists, using ns for the attribute names.
		/// </summary>
		private delegate void XValueToXElement<T>(XElement element, XNamespace ns, T value);

		#endregion

		#region Private Fields

		/// <summary>
		/// Each entry maps a type to a StringToXValue&lt;T&gt; for that same T. RegisterSimpleType
		/// only accepts typed delegates, so the cast in the lookup methods cannot fail for a
		/// registered entry.
		/// </summary>
		private static Dictionary<Type, Delegate> SimpleReaders;

		/// <summary>
		/// Holds XValueToString&lt;T&gt; instances keyed by typeof(T). Types registered with a null
		/// writer have no entry here, so writing them throws.
		/// </summary>
		private static Dictionary<Type, Delegate> SimpleWriters;

		/// <summary>
		/// Holds XElementToXValue&lt;T&gt; instances keyed by typeof(T). SingleBorder is absent
		/// because it was registered without a reader.
		/// </summary>
		private static Dictionary<Type, Delegate> ComplexReaders;

		/// <summary>
		/// Holds XValueToXElement&lt;T&gt; instances keyed by typeof(T), used by SetComplexAttr and
		/// AddComplexProperty.
		/// </summary>
		private static Dictionary<Type, Delegate> ComplexWriters;

		#endregion



		/// <summary>
		/// Parses a length with an optional two-letter unit suffix and returns points. Suffixes are
		/// checked only when the string is longer than two characters, so a bare "pt" falls through
		/// to the plain parse and yields 0. Each branch strips the suffix and parses the rest with
		/// invariant culture. A failed TryParse leaves d at 0, so "xxpt" returns 0 instead of
		/// failing. Examples: "12pt" gives 12, and "10" with no suffix gives 10.
		/// </summary>
		public static double ST_UniversalMeasure_R(string value)
		{
			// Null, empty or all-whitespace input is treated as 0, not as an error.
			if (string.IsNullOrWhiteSpace(value))
				return 0;

			double d = 0;
			if (value.Length > 2)
			{
				if (value.EndsWith("pt"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return d;
				}

				if (value.EndsWith("cm"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					// Units other than points go through LengthUnitConverter.ToPoint, so the ratio
					// for each unit is kept in that converter and not in this method.
					return LengthUnitConverter.ToPoint(d, LengthUnit.Centimeter);
				}
				if (value.EndsWith("mm"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Millimeter);
				}
				if (value.EndsWith("in"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Inch);
				}

				// "pc" and "pi" both map to LengthUnit.Pica, so the two spellings give the same
				// result.
				if (value.EndsWith("pc"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Pica);
				}

				if (value.EndsWith("pi"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Pica);
				}

				if (value.EndsWith("px"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Pixel);
				}

				if (value.EndsWith("tw"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return LengthUnitConverter.ToPoint(d, LengthUnit.Twip);
				}

				// The "fd" form is the only suffixed branch that skips the converter. The parsed
				// number is divided by 2^16, so "131072fd" gives 2 and "98304fd" gives 1.5.
				if (value.EndsWith("fd"))
				{
					double.TryParse(value.Substring(0, value.Length - 2), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
					return d / 65536d;
				}
			}

			// Reached when no known suffix matched or the text has two characters or fewer. The
			// whole string is parsed as a number and returned unchanged. Anything that cannot be
			// parsed, such as "5em" or "px", falls through to 0.
			if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
				return d;

			return 0;
		}

		/// <summary>
		/// Parses bare hexadecimal digits, so "FF" gives 255. NumberStyles.HexNumber does not
		/// accept a "0x" prefix, so "0xFF" returns 0. Eight digits with the top bit set come back
		/// negative; for example "FFFFFFFF" gives -1. Empty or unparsable input returns 0.
		/// </summary>
		public static int ST_HexNumber_R(string value)
		{
			if (string.IsNullOrEmpty(value))
				return 0;

			int result;
			if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
				return result;
			return 0;
		}



		#region Read
		/// <summary>
		/// Runs once, before the class is first used. The four dictionaries must be created before
		/// the Register calls add to them, or those calls would hit null. An exception thrown here,
		/// such as Dictionary.Add rejecting a type registered twice, surfaces as
		/// TypeInitializationException and leaves the whole class unusable.
		/// </summary>
		static DocXProperty()
		{
			SimpleWriters = new Dictionary<Type, Delegate>();
			SimpleReaders = new Dictionary<Type, Delegate>();
			ComplexWriters = new Dictionary<Type, Delegate>();
			ComplexReaders = new Dictionary<Type, Delegate>();

			// The order of the two calls does not matter. Complex converters look up the simple
			// converters only when they are invoked, not when they are registered.
			RegisterSimpleTypes();
			RegisterComplexTypes();
		}

		/// <summary>
		/// Runs a raw string through the simple reader for exactly typeof(T). int and int? are
		/// separate keys with different failure results (0 versus null). Unlike GetAttr, a null
		/// string reaches the reader, and a switch on a null string takes its default branch. An
		/// unregistered T throws NotImplementedException.
		/// </summary>
		public static T StringAsT<T>(string value)
		{
			Delegate method;
			if (!SimpleReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((StringToXValue<T>)method)(value);
		}

		/// <summary>
		/// Inverse of StringAsT. Reader-only types such as ST_ThemeColor? and ST_Theme? have no
		/// writer, so they throw NotImplementedException here.
		/// </summary>
		public static string TAsString<T>(T value)
		{
			Delegate method;
			if (!SimpleWriters.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((XValueToString<T>)method)(value);
		}

		/// <summary>
		/// Reads an attribute in namespace ns as a T. A missing attribute returns default(T)
		/// without calling the reader, so reader fallbacks only ever see attributes that exist. For
		/// a non-nullable T, a missing attribute and an unparsable one can look the same (both give
		/// 0 for int). The attribute is looked up before the converter, so an unregistered T only
		/// throws when the attribute is present.
		/// </summary>
		public static T GetAttr<T>(this XElement element, XNamespace ns, string attribute)
		{
			Delegate method;
			// XName.Get with a namespace name builds the expanded name {ns}attribute, which
			// matches a prefixed attribute in that namespace.
			XAttribute xAttribute = element.Attribute(XName.Get(attribute, ns.NamespaceName));
			if (xAttribute == null)
				return default(T);

			if (!SimpleReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((StringToXValue<T>)method)(xAttribute.Value);
		}

		/// <summary>
		/// Same as the overload above, but for an attribute with no namespace. In XML an unprefixed
		/// attribute has no namespace even when its element has one, so the two overloads never
		/// find each other's attributes.
		/// </summary>
		public static T GetAttr<T>(this XElement element, string attribute)
		{
			Delegate method;
			XAttribute xAttribute = element.Attribute(XName.Get(attribute));
			if (xAttribute == null)
				return default(T);

			if (!SimpleReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((StringToXValue<T>)method)(xAttribute.Value);
		}

		/// <summary>
		/// GetAttr fixed to the local name "val", the name that SetValAttr and AddValProperty
		/// write. It has the same missing-attribute and unregistered-type behaviour.
		/// </summary>
		public static T GetValAttr<T>(this XElement element, XNamespace ns)
		{
			Delegate method;
			XAttribute xAttribute = element.Attribute(XName.Get("val", ns.NamespaceName));
			if (xAttribute == null)
				return default(T);

			if (!SimpleReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((StringToXValue<T>)method)(xAttribute.Value);
		}

		/// <summary>
		/// Variant for an unqualified "val" attribute. It pairs with the namespace-free SetValAttr
		/// and AddValProperty overloads.
		/// </summary>
		public static T GetValAttr<T>(this XElement element)
		{
			Delegate method;
			XAttribute xAttribute = element.Attribute(XName.Get("val"));
			if (xAttribute == null)
				return default(T);

			if (!SimpleReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((StringToXValue<T>)method)(xAttribute.Value);
		}

		/// <summary>
		/// Not an extension method. The caller passes the property element itself, not its parent,
		/// and the complex reader pulls its values from that element's attributes. SingleBorder has
		/// only a writer, so reading it throws NotImplementedException.
		/// </summary>
		public static T GetComplexProperty<T>(XElement element, XNamespace ns)
		{
			Delegate method;
			if (!ComplexReaders.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			return ((XElementToXValue<T>)method)(element, ns);
		}
		#endregion

		#region Write
		/// <summary>
		/// Formats through the simple writer, then stores the text with SetAttributeValue, which
		/// replaces an existing attribute of the same name instead of adding a duplicate. A null
		/// string from a writer would remove the attribute, but the string writer maps null to
		/// empty, so a null string leaves an empty attribute.
		/// </summary>
		public static void SetAttr<T>(XElement element, XNamespace ns, string attribute, T value)
		{
			Delegate method;
			if (!SimpleWriters.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			string attributeValue = ((XValueToString<T>)method)(value);
			element.SetAttributeValue(XName.Get(attribute, ns.NamespaceName), attributeValue);
		}

		/// <summary>
		/// Unqualified-name counterpart of the overload above, with the same replace-in-place
		/// behaviour.
		/// </summary>
		public static void SetAttr<T>(XElement element, string attribute, T value)
		{
			Delegate method;
			if (!SimpleWriters.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			string attributeValue = ((XValueToString<T>)method)(value);
			element.SetAttributeValue(XName.Get(attribute), attributeValue);
		}

		/// <summary>
		/// Shorthand that writes the value into the "val" attribute in namespace ns.
		/// </summary>
		public static void SetValAttr<T>(XElement element, XNamespace ns, T value)
		{
			SetAttr<T>(element, ns, "val", value);
		}

		/// <summary>
		/// Shorthand that writes the value into an unqualified "val" attribute.
		/// </summary>
		public static void SetValAttr<T>(XElement element, T value)
		{
			SetAttr<T>(element, "val", value);
		}

		/// <summary>
		/// Writes the attributes of a composite value onto an existing element. It neither creates
		/// the element nor adds children. A type without a registered complex writer throws
		/// NotImplementedException.
		/// </summary>
		public static void SetComplexAttr<T>(XElement element, XNamespace ns, T value)
		{
			Delegate method;
			if (!ComplexWriters.TryGetValue(typeof(T), out method))
				throw new NotImplementedException();

			((XValueToXElement<T>)method)(element, ns, value);
		}

		/// <summary>
		/// Creates a child named name in ns, writes one attribute, appends it as the last child of
		/// node, and returns it so the caller can add more attributes. The attribute is set before
		/// node.Add, so if the writer throws, nothing is appended to node.
		/// </summary>
		public static XElement AddProperty<T>(XElement node, XNamespace ns, string name, string attribute, T value)
		{
			XElement element = new XElement(XName.Get(name, ns.NamespaceName));
			SetAttr<T>(element, ns, attribute, value);
			node.Add(element);
			return element;
		}

		/// <summary>
		/// Same pattern, but both the element name and the attribute name are unqualified.
		/// </summary>
		public static XElement AddProperty<T>(XElement node, string name, string attribute, T value)
		{
			XElement element = new XElement(XName.Get(name));
			SetAttr<T>(element, attribute, value);
			node.Add(element);
			return element;
		}

		/// <summary>
		/// Same as AddProperty with the attribute fixed to "val". Calling it twice with the same
		/// name appends two sibling elements; it does not replace the first.
		/// </summary>
		public static XElement AddValProperty<T>(XElement node, XNamespace ns, string name, T value)
		{
			XElement element = new XElement(XName.Get(name, ns.NamespaceName));
			SetAttr<T>(element, ns, "val", value);
			node.Add(element);
			return element;
		}

		/// <summary>
		/// Unqualified variant: the element and the "val" attribute get no namespace.
		/// </summary>
		public static XElement AddValProperty<T>(XElement node, string name, T value)
		{
			XElement element = new XElement(XName.Get(name));
			SetAttr<T>(element, "val", value);
			node.Add(element);
			return element;
		}
		/// <summary>
		/// Creates the element, lets the complex writer fill its attributes, then appends it. For
		/// example, a TabStop becomes one element carrying val, leader and pos in namespace ns.
		/// </summary>
		public static XElement AddComplexProperty<T>(XElement node, XNamespace ns, string name, T value)
		{
			XElement element = new XElement(XName.Get(name, ns.NamespaceName));
			SetComplexAttr<T>(element, ns, value);
			node.Add(element);
			return element;
		}
		#endregion

		/// <summary>
		/// Either delegate may be null to register only one direction. Dictionary.Add throws on a
		/// repeated key, so each type can be registered once; a second call for the same T would
		/// fail during static construction.
		/// </summary>
		private static void RegisterSimpleType<T>(StringToXValue<T> read, XValueToString<T> write)
		{
			if (read != null)
				SimpleReaders.Add(typeof(T), read);

			if (write != null)
				SimpleWriters.Add(typeof(T), write);
		}

		/// <summary>
		/// Same one-registration-per-type rule as RegisterSimpleType, applied to the complex
		/// dictionaries.
		/// </summary>
		private static void RegisterComplexType<T>(XElementToXValue<T> read, XValueToXElement<T> write)
		{
			if (read != null)
				ComplexReaders.Add(typeof(T), read);

			if (write != null)
				ComplexWriters.Add(typeof(T), write);
		}

		#region  ST_xxx
		/// <summary>
		/// Identity reader. Through GetAttr it never sees null; through StringAsT a null input is
		/// returned as null.
		/// </summary>
		private static string ST_String_R(string value)
		{
			return value;
		}

		/// <summary>
		/// Never returns null, so SetAttr always leaves an attribute behind. A null string is
		/// written as an empty value.
		/// </summary>
		private static string ST_String_W(string value)
		{
			if (value != null)
				return value;

			return string.Empty;
		}

		/// <summary>
		/// Only "1", "true" and "on" read as true. The comparison is case-sensitive, so "True",
		/// "0", "off", unknown text and null all read as false.
		/// </summary>
		private static bool ST_Bool_R(string value)
		{
			return value == "1" || value == "true" || value == "on";
		}

		/// <summary>
		/// Always writes the digit form, so "true" or "on" read in come back out as "1".
		/// </summary>
		private static string ST_Bool_W(bool value)
		{
			return value ? "1" : "0";
		}

		/// <summary>
		/// Three-way reading: the three true spellings give true, "0", "false" and "off" give
		/// false, and anything else gives null. This lets callers tell unrecognised text from
		/// false. It is internal rather than private, so other classes in the assembly can call it
		/// directly.
		/// </summary>
		internal static bool? ST_NullableBool_R(string value)
		{
			if (value == "1" || value == "true" || value == "on")
				return true;

			if (value == "0" || value == "false" || value == "off")
				return false;

			return null;
		}

		/// <summary>
		/// Null is written as "0", so a null value read back becomes false rather than null.
		/// </summary>
		private static string ST_NullableBool_W(bool? value)
		{
			return value.GetValueOrDefault() ? "1" : "0";
		}

		/// <summary>
		/// int.TryParse without a culture argument uses the current culture, unlike the invariant
		/// parsing in ST_UniversalMeasure_R. Unparsable or out-of-range text reads as 0.
		/// </summary>
		private static int ST_Int_R(string value)
		{
			int result;
			return int.TryParse(value, out result) ? result : 0;
		}

		/// <summary>
		/// Formats with the current culture, which is the same culture ST_Int_R parses with.
		/// </summary>
		private static string ST_Int_W(int value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Same parsing as ST_Int_R, but a failure gives null instead of 0.
		/// </summary>
		private static int? ST_NullableInt_R(string value)
		{
			int result;
			return int.TryParse(value, out result) ? result : (int?)null;
		}

		/// <summary>
		/// Null is written as "0", so it comes back as 0 rather than null.
		/// </summary>
		private static string ST_NullableInt_W(int? value)
		{
			return value.HasValue ? value.ToString() : "0";
		}

		/// <summary>
		/// 64-bit counterpart of ST_Int_R: current-culture parsing, 0 on failure.
		/// </summary>
		private static long ST_Long_R(string value)
		{
			long result;
			return long.TryParse(value, out result) ? result : 0;
		}

		private static string ST_Long_W(long value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Null on failure instead of 0.
		/// </summary>
		private static long? ST_NullableLong_R(string value)
		{
			long result;
			return long.TryParse(value, out result) ? result : (long?)null;
		}

		/// <summary>
		/// Null is written as "0", so it reads back as 0.
		/// </summary>
		private static string ST_NullableLong_W(long? value)
		{
			return value.HasValue ? value.ToString() : "0";
		}

		/// <summary>
		/// Relies on an explicit string conversion defined on ST_Percentage; how bad input is
		/// handled is decided inside that conversion.
		/// </summary>
		private static ST_Percentage? ST_Percentage_R(string value)
		{
			return (ST_Percentage)value;
		}

		/// <summary>
		/// Null is replaced by an ST_Percentage built from 0d before the conversion back to string.
		/// </summary>
		private static string ST_Percentage_W(ST_Percentage? value)
		{
			return (string)value.GetValueOrDefault(new ST_Percentage(0d));
		}

		/// <summary>
		/// Relies on ST_TextScale's explicit conversion from string for parsing and error handling.
		/// </summary>
		private static ST_TextScale? ST_TextScale_R(string value)
		{
			return (ST_TextScale)value;
		}

		/// <summary>
		/// Null is written as the text of an ST_TextScale built from 0d.
		/// </summary>
		private static string ST_TextScale_W(ST_TextScale? value)
		{
			return (string)value.GetValueOrDefault(new ST_TextScale(0d));
		}

		/// <summary>
		/// "both" and "distribute" both become Justify, and "end" and "right" both become Right.
		/// Everything else, including "left", "start", unknown text and null, becomes Left.
		/// </summary>
		private static HorizontalAlignment ST_HorizontalAlignment_R(string value)
		{
			switch (value)
			{
				default:
					return HorizontalAlignment.Left;
				case "both":
				case "distribute":
					return HorizontalAlignment.Justify;
				case "center":
					return HorizontalAlignment.Center;
				case "end":
				case "right":
					return HorizontalAlignment.Right;
			}
		}

		/// <summary>
		/// Writes one spelling per value, so "distribute" and "end" come back as "both" and "right"
		/// after a round trip. Any value outside the four cases is written as "left".
		/// </summary>
		private static string ST_HorizontalAlignment_W(HorizontalAlignment value)
		{
			switch (value)
			{
				case HorizontalAlignment.Left:
					return "left";
				case HorizontalAlignment.Justify:
					return "both";
				case HorizontalAlignment.Center:
					return "center";
				case HorizontalAlignment.Right:
					return "right";
				default:
					return "left";
			}
		}

		/// <summary>
		/// The cast uses a user-defined explicit conversion from string on HighlightColor, so
		/// unknown names are handled there.
		/// </summary>
		private static HighlightColor ST_HighlightColor_R(string value)
		{
			return (HighlightColor)value;
		}

		/// <summary>
		/// Uses the type's ToString. For a round trip, that text must be accepted by the explicit
		/// string conversion used in ST_HighlightColor_R.
		/// </summary>
		private static string ST_HighlightColor_W(HighlightColor value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Unlike most readers here, unlisted strings give null instead of a fallback value. "none"
		/// and "nil" produce two distinct results.
		/// </summary>
		private static BorderStyle? ST_BorderStyle_R(string value)
		{
			switch (value)
			{
				case "none":
					return BorderStyle.None;
				case "single":
					return BorderStyle.Single;
				case "double":
					return BorderStyle.Double;
				case "triple":
					return BorderStyle.Triple;
				case "dotted":
					return BorderStyle.Dotted;
				case "dashed":
					return BorderStyle.Dashed;
				case "dotDash":
					return BorderStyle.DotDash;
				case "dotDotDash":
					return BorderStyle.DotDotDash;
				case "wave":
					return BorderStyle.Wave;
				case "doubleWave":
					return BorderStyle.DoubleWave;
				case "dashDotStroked":
					return BorderStyle.DashDotStroked;
				case "dashSmallGap":
					return BorderStyle.DashSmallGap;
				case "inset":
					return BorderStyle.Inset;
				case "outset":
					return BorderStyle.Outset;
				case "thick":
					return BorderStyle.Thick;
				case "thickThinLargeGap":
					return BorderStyle.ThickThinLargeGap;
				case "thickThinMediumGap":
					return BorderStyle.ThickThinMediumGap;
				case "thickThinSmallGap":
					return BorderStyle.ThickThinSmallGap;
				case "thinThickLargeGap":
					return BorderStyle.ThinThickLargeGap;
				case "thinThickMediumGap":
					return BorderStyle.ThinThickMediumGap;
				case "thinThickSmallGap":
					return BorderStyle.ThinThickSmallGap;
				case "thinThickThinLargeGap":
					return BorderStyle.ThinThickThinLargeGap;
				case "thinThickThinMediumGap":
					return BorderStyle.ThinThickThinMediumGap;
				case "thinThickThinSmallGap":
					return BorderStyle.ThinThickThinSmallGap;
				case "threeDEmboss":
					return BorderStyle.Emboss3D;
				case "threeDEngrave":
					return BorderStyle.Engrave3D;
				case "nil":
					return BorderStyle.Nil;
				default:
					return null;
			}
		}

		/// <summary>
		/// Null and any unlisted value are written as "nil", the same text as BorderStyle.Nil, so a
		/// null style reads back as Nil.
		/// </summary>
		private static string ST_BorderStyle_W(BorderStyle? value)
		{
			switch (value)
			{
				case BorderStyle.None:
					return "none";
				case BorderStyle.Single:
					return "single";
				case BorderStyle.Double:
					return "double";
				case BorderStyle.Triple:
					return "triple";
				case BorderStyle.Dotted:
					return "dotted";
				case BorderStyle.Dashed:
					return "dashed";
				case BorderStyle.DotDash:
					return "dotDash";
				case BorderStyle.DotDotDash:
					return "dotDotDash";
				case BorderStyle.Wave:
					return "wave";
				case BorderStyle.DoubleWave:
					return "doubleWave";
				case BorderStyle.DashDotStroked:
					return "dashDotStroked";
				case BorderStyle.DashSmallGap:
					return "dashSmallGap";
				case BorderStyle.Inset:
					return "inset";
				case BorderStyle.Outset:
					return "outset";
				case BorderStyle.Thick:
					return "thick";
				case BorderStyle.ThickThinLargeGap:
					return "thickThinLargeGap";
				case BorderStyle.ThickThinMediumGap:
					return "thickThinMediumGap";
				case BorderStyle.ThickThinSmallGap:
					return "thickThinSmallGap";
				case BorderStyle.ThinThickLargeGap:
					return "thinThickLargeGap";
				case BorderStyle.ThinThickMediumGap:
					return "thinThickMediumGap";
				case BorderStyle.ThinThickSmallGap:
					return "thinThickSmallGap";
				case BorderStyle.ThinThickThinLargeGap:
					return "thinThickThinLargeGap";
				case BorderStyle.ThinThickThinMediumGap:
					return "thinThickThinMediumGap";
				case BorderStyle.ThinThickThinSmallGap:
					return "thinThickThinSmallGap";
				case BorderStyle.Emboss3D:
					return "threeDEmboss";
				case BorderStyle.Engrave3D:
					return "threeDEngrave";
				case BorderStyle.Nil:
					return "nil";
				default:
					return "nil";
			}
		}

		/// <summary>
		/// Two-way reader: anything other than exactly "subscript", including "baseline", gives
		/// Superscript.
		/// </summary>
		private static SubSuperScript ST_SubSuperScript_R(string value)
		{
			return value == "subscript" ? SubSuperScript.Subscript : SubSuperScript.Superscript;
		}

		/// <summary>
		/// Any value other than Subscript is written as "superscript".
		/// </summary>
		private static string ST_SubSuperScript_W(SubSuperScript value)
		{
			return value == SubSuperScript.Subscript ? "subscript" : "superscript";
		}

		/// <summary>
		/// Only the two exact spellings produce a value; "baseline" and unknown text give null.
		/// </summary>
		private static SubSuperScript? ST_NullableSubSuperScript_R(string value)
		{
			switch (value)
			{
				case "subscript":
					return SubSuperScript.Subscript;
				case "superscript":
					return SubSuperScript.Superscript;
				default:
					return null;
			}
		}

		/// <summary>
		/// Null is compared as default(SubSuperScript), so the text written for null depends on
		/// which member of that enum is zero.
		/// </summary>
		private static string ST_NullableSubSuperScript_W(SubSuperScript? value)
		{
			return value.GetValueOrDefault() == SubSuperScript.Subscript ? "subscript" : "superscript";
		}

		/// <summary>
		/// Only "atLeast" and "exact" are told apart. "auto", null and unknown text all give
		/// Multiple, so this reader never returns null despite its nullable type.
		/// </summary>
		private static LineSpacingRule? ST_LineSpacingRule_R(string value)
		{
			switch (value)
			{
				case "atLeast":
					return LineSpacingRule.AtLeast;
				case "exact":
					return LineSpacingRule.Exactly;
				default:
					return LineSpacingRule.Multiple;
			}
		}

		/// <summary>
		/// Multiple, null and any other value are written as "auto", the spelling the reader maps
		/// back to Multiple.
		/// </summary>
		private static string ST_LineSpacingRule_W(LineSpacingRule? value)
		{
			switch (value)
			{
				case LineSpacingRule.AtLeast:
					return "atLeast";
				case LineSpacingRule.Exactly:
					return "exact";
				default:
					return "auto";
			}
		}

		/// <summary>
		/// Matches the rotated V forms plus "rl" and "tb". "lr", null and unknown text all fall to
		/// LeftToRight.
		/// </summary>
		private static ST_TextDirection? ST_TextDirection_R(string value)
		{
			switch (value)
			{
				default:
					return ST_TextDirection.LeftToRight;
				case "lrV":
					return ST_TextDirection.LeftToRightRotated;
				case "rl":
					return ST_TextDirection.RightToLeft;
				case "rlV":
					return ST_TextDirection.RightToLeftRotated;
				case "tb":
					return ST_TextDirection.TopToBottom;
				case "tbV":
					return ST_TextDirection.TopToBottomRotated;
			}
		}

		/// <summary>
		/// LeftToRight, null and unlisted values all write "lr".
		/// </summary>
		private static string ST_TextDirection_W(ST_TextDirection? value)
		{
			switch (value)
			{
				default:
					return "lr";
				case ST_TextDirection.LeftToRightRotated:
					return "lrV";
				case ST_TextDirection.RightToLeft:
					return "rl";
				case ST_TextDirection.RightToLeftRotated:
					return "rlV";
				case ST_TextDirection.TopToBottom:
					return "tb";
				case ST_TextDirection.TopToBottomRotated:
					return "tbV";
			}
		}

		/// <summary>
		/// "top", null and unknown text all give Top.
		/// </summary>
		private static ST_VerticalJc ST_VerticalJc_R(string value)
		{
			switch (value)
			{
				default:
					return ST_VerticalJc.Top;
				case "both":
					return ST_VerticalJc.Both;
				case "bottom":
					return ST_VerticalJc.Bottom;
				case "center":
					return ST_VerticalJc.Center;
			}
		}

		/// <summary>
		/// Top and any unlisted value write "top".
		/// </summary>
		private static string ST_VerticalJc_W(ST_VerticalJc value)
		{
			switch (value)
			{
				default:
					return "top";
				case ST_VerticalJc.Both:
					return "both";
				case ST_VerticalJc.Bottom:
					return "bottom";
				case ST_VerticalJc.Center:
					return "center";
			}
		}

		/// <summary>
		/// "start" and "end" are aliases of left and right. Unknown text, including "clear",
		/// becomes None, so this reader never returns null.
		/// </summary>
		private static TabStopAlignment? ST_TabStopAlignment_R(string value)
		{
			switch (value)
			{
				default:
					return TabStopAlignment.None;
				case "left":
				case "start":
					return TabStopAlignment.Left;
				case "center":
					return TabStopAlignment.Center;
				case "right":
				case "end":
					return TabStopAlignment.Right;
				case "decimal":
					return TabStopAlignment.Decimal;
				case "bar":
					return TabStopAlignment.Bar;
				case "num":
					return TabStopAlignment.List;
			}
		}

		/// <summary>
		/// None and null are written as "clear", which the reader turns back into None.
		/// </summary>
		private static string ST_TabStopAlignment_W(TabStopAlignment? value)
		{
			switch (value)
			{
				default:
					return "clear";
				case TabStopAlignment.Left:
					return "left";
				case TabStopAlignment.Center:
					return "center";
				case TabStopAlignment.Right:
					return "right";
				case TabStopAlignment.Decimal:
					return "decimal";
				case TabStopAlignment.Bar:
					return "bar";
				case TabStopAlignment.List:
					return "num";
			}
		}

		/// <summary>
		/// Unknown leader text gives null; CT_TabStop_R then substitutes None.
		/// </summary>
		private static TabCharacterLeader? ST_TabStopLeader_R(string value)
		{
			switch (value)
			{
				case "none":
					return TabCharacterLeader.None;
				case "dot":
					return TabCharacterLeader.Dot;
				case "hyphen":
					return TabCharacterLeader.Hyphen;
				case "underscore":
					return TabCharacterLeader.Underscore;
				default:
					return null;
			}
		}

		/// <summary>
		/// Null and None both write "none".
		/// </summary>
		private static string ST_TabStopLeader_W(TabCharacterLeader? value)
		{
			switch (value)
			{
				default:
					return "none";
				case TabCharacterLeader.Dot:
					return "dot";
				case TabCharacterLeader.Hyphen:
					return "hyphen";
				case TabCharacterLeader.Underscore:
					return "underscore";
			}
		}

		/// <summary>
		/// Tries three forms in order: the literal "auto", then hexadecimal digits, then a name
		/// lookup in ColorMap; anything else gives null. Because hex is tried first, a string made
		/// only of hex digits is never looked up by name. A parsed hex number has 0xFF000000 added
		/// to set its top byte. For example, "FF0000" becomes 0x00FF0000 + 0xFF000000 = 0xFFFF0000.
		/// </summary>
		private static Color? ST_Color_R(string value)
		{
			if (value == "auto")
				return Color.Auto;

			int result;
			if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
				return new Color(unchecked((int)0xFF000000) + result);

			if (ColorMap.Contains(value))
				return ColorMap.GetColor(value);

			return null;
		}

		/// <summary>
		/// Null becomes Color.Empty, and both Empty and Auto write "auto". Any other colour is
		/// written as six hex digits of red, green and blue; alpha is dropped.
		/// </summary>
		private static string ST_Color_W(Color? value)
		{
			var c = value.GetValueOrDefault(Color.Empty);
			if (c.IsEmpty || c.IsAuto)
				return "auto";

			// Packs the bytes into 24 bits: R=255, G=128, B=0 gives 0xFF8000, written "FF8000". X6
			// pads with zeros, so R=0, G=0, B=15 gives "00000F".
			int val = (c.R << 16) + (c.G << 8) + c.B;
			return val.ToString("X6", NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// "dxa" maps to Point; CT_TableWidth_R divides such widths by 20 to get points. Anything
		/// else, such as "nil" or unknown text, becomes Auto.
		/// </summary>
		private static TableWidthUnit? ST_TableWidthUnit_R(string value)
		{
			switch (value)
			{
				case "pct":
					return TableWidthUnit.Percentage;
				case "dxa":
					return TableWidthUnit.Point;
				default:
					return TableWidthUnit.Auto;
			}
		}

		/// <summary>
		/// Auto, null and unlisted values write "auto".
		/// </summary>
		private static string ST_TableWidthUnit_W(TableWidthUnit? value)
		{
			switch (value)
			{
				default:
					return "auto";
				case TableWidthUnit.Percentage:
					return "pct";
				case TableWidthUnit.Point:
					return "dxa";
			}
		}

		/// <summary>
		/// Only "tbRl" and "btLr" are recognised. "lrTb", null and unknown text give LeftToRight.
		/// </summary>
		private static TextDirection? ST_TableCellTextDirection_R(string value)
		{
			switch (value)
			{
				default:
					return TextDirection.LeftToRight;
				case "tbRl":
					return TextDirection.TopToBottom;
				case "btLr":
					return TextDirection.BottomToTop;
			}
		}

		/// <summary>
		/// LeftToRight and any unlisted value write "lrTb", which the reader maps back to
		/// LeftToRight.
		/// </summary>
		private static string ST_TableCellTextDirection_W(TextDirection? value)
		{
			switch (value)
			{
				default:
					return "lrTb";
				case TextDirection.TopToBottom:
					return "tbRl";
				case TextDirection.BottomToTop:
					return "btLr";
			}
		}

		/// <summary>
		/// Reuses ST_VerticalJc_R. "both" becomes ST_VerticalJc.Both, which has no case below, so
		/// it ends up as Top together with unknown text.
		/// </summary>
		private static VerticalAlignment ST_VerticalAlignment_R(string value)
		{
			switch (ST_VerticalJc_R(value))
			{
				default:
					return VerticalAlignment.Top;
				case ST_VerticalJc.Bottom:
					return VerticalAlignment.Bottom;
				case ST_VerticalJc.Center:
					return VerticalAlignment.Center;
			}
		}

		/// <summary>
		/// Delegates to ST_VerticalJc_W so both types use the same spellings; values other than
		/// Bottom and Center write "top".
		/// </summary>
		private static string ST_VerticalAlignment_W(VerticalAlignment value)
		{
			switch (value)
			{
				case VerticalAlignment.Bottom:
					return ST_VerticalJc_W(ST_VerticalJc.Bottom);
				case VerticalAlignment.Center:
					return ST_VerticalJc_W(ST_VerticalJc.Center);
				default:
					return ST_VerticalJc_W(ST_VerticalJc.Top);
			}
		}

		/// <summary>
		/// Unknown text gives null. CT_TableRowHeight_R then treats null as AtLeast.
		/// </summary>
		private static HeightRule? ST_HeightRule_R(string value)
		{
			switch (value)
			{
				case "atLeast":
					return HeightRule.AtLeast;
				case "exact":
					return HeightRule.Exact;
				case "auto":
					return HeightRule.Auto;
				default:
					return null;
			}
		}

		/// <summary>
		/// Null and Auto write "auto".
		/// </summary>
		private static string ST_HeightRule_W(HeightRule? value)
		{
			switch (value)
			{
				default:
					return "auto";
				case HeightRule.AtLeast:
					return "atLeast";
				case HeightRule.Exact:
					return "exact";
			}
		}

		/// <summary>
		/// Only "fixed" is Fixed; every other string gives Autofit.
		/// </summary>
		private static ST_TblLayoutType ST_TblLayoutType_R(string value)
		{
			return value == "fixed" ? ST_TblLayoutType.Fixed : ST_TblLayoutType.Autofit;
		}

		/// <summary>
		/// Any value other than Fixed is written as "autofit".
		/// </summary>
		private static string ST_TblLayoutType_W(ST_TblLayoutType value)
		{
			return value == ST_TblLayoutType.Fixed ? "fixed" : "autofit";
		}

		/// <summary>
		/// "margin" and "page" are matched; everything else, including "text", gives Text.
		/// </summary>
		private static ST_HAnchor? ST_HAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return ST_HAnchor.Text;
				case "margin":
					return ST_HAnchor.Margin;
				case "page":
					return ST_HAnchor.Page;
			}
		}

		/// <summary>
		/// Text, null and unlisted values write "text".
		/// </summary>
		private static string ST_HAnchor_W(ST_HAnchor? value)
		{
			switch (value)
			{
				default:
					return "text";
				case ST_HAnchor.Margin:
					return "margin";
				case ST_HAnchor.Page:
					return "page";
			}
		}

		/// <summary>
		/// Unknown text gives Page, the same result as "page", so this reader never returns null.
		/// </summary>
		private static HorizontalPositionAnchor? ST_HorizontalPositionAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return HorizontalPositionAnchor.Page;
				case "margin":
					return HorizontalPositionAnchor.Margin;
				case "page":
					return HorizontalPositionAnchor.Page;
				case "column":
					return HorizontalPositionAnchor.Column;
				case "character":
					return HorizontalPositionAnchor.Character;
				case "leftMargin":
					return HorizontalPositionAnchor.LeftMargin;
				case "rightMargin":
					return HorizontalPositionAnchor.RightMargin;
				case "insideMargin":
					return HorizontalPositionAnchor.InsideMargin;
				case "outsideMargin":
					return HorizontalPositionAnchor.OutsideMargin;
			}
		}

		/// <summary>
		/// Null and unlisted values are written as "page".
		/// </summary>
		private static string ST_HorizontalPositionAnchor_W(HorizontalPositionAnchor? value)
		{
			switch (value)
			{
				default:
					return "page";
				case HorizontalPositionAnchor.Margin:
					return "margin";
				case HorizontalPositionAnchor.Page:
					return "page";
				case HorizontalPositionAnchor.Column:
					return "column";
				case HorizontalPositionAnchor.Character:
					return "character";
				case HorizontalPositionAnchor.LeftMargin:
					return "leftMargin";
				case HorizontalPositionAnchor.RightMargin:
					return "rightMargin";
				case HorizontalPositionAnchor.InsideMargin:
					return "insideMargin";
				case HorizontalPositionAnchor.OutsideMargin:
					return "outsideMargin";
			}
		}

		/// <summary>
		/// Unlike the horizontal anchor, the fallback is Margin; "page" and "text" are the only
		/// other results.
		/// </summary>
		private static ST_VAnchor? ST_VAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return ST_VAnchor.Margin;
				case "page":
					return ST_VAnchor.Page;
				case "text":
					return ST_VAnchor.Text;
			}
		}

		/// <summary>
		/// Margin, null and unlisted values write "margin".
		/// </summary>
		private static string ST_VAnchor_W(ST_VAnchor? value)
		{
			switch (value)
			{
				default:
					return "margin";
				case ST_VAnchor.Page:
					return "page";
				case ST_VAnchor.Text:
					return "text";
			}
		}

		/// <summary>
		/// Unknown text gives Page, the same as "page".
		/// </summary>
		private static VerticalPositionAnchor? ST_VerticalPositionAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return VerticalPositionAnchor.Page;
				case "margin":
					return VerticalPositionAnchor.Margin;
				case "page":
					return VerticalPositionAnchor.Page;
				case "paragraph":
					return VerticalPositionAnchor.Paragraph;
				case "line":
					return VerticalPositionAnchor.Line;
				case "topMargin":
					return VerticalPositionAnchor.TopMargin;
				case "bottomMargin":
					return VerticalPositionAnchor.BottomMargin;
				case "insideMargin":
					return VerticalPositionAnchor.InsideMargin;
				case "outsideMargin":
					return VerticalPositionAnchor.OutsideMargin;
			}
		}

		/// <summary>
		/// Null and unlisted values are written as "page".
		/// </summary>
		private static string ST_VerticalPositionAnchor_W(VerticalPositionAnchor? value)
		{
			switch (value)
			{
				default:
					return "page";
				case VerticalPositionAnchor.Margin:
					return "margin";
				case VerticalPositionAnchor.Page:
					return "page";
				case VerticalPositionAnchor.Paragraph:
					return "paragraph";
				case VerticalPositionAnchor.Line:
					return "line";
				case VerticalPositionAnchor.TopMargin:
					return "topMargin";
				case VerticalPositionAnchor.BottomMargin:
					return "bottomMargin";
				case VerticalPositionAnchor.InsideMargin:
					return "insideMargin";
				case VerticalPositionAnchor.OutsideMargin:
					return "outsideMargin";
			}
		}

		/// <summary>
		/// "left", unknown text and null all give Left.
		/// </summary>
		private static HorizontalPositionType? ST_HorizontalPositionType_R(string value)
		{
			switch (value)
			{
				default:
					return HorizontalPositionType.Left;
				case "center":
					return HorizontalPositionType.Center;
				case "inside":
					return HorizontalPositionType.Inside;
				case "outside":
					return HorizontalPositionType.Outside;
				case "right":
					return HorizontalPositionType.Right;
			}
		}

		/// <summary>
		/// Left, null and unlisted values write "left".
		/// </summary>
		private static string ST_HorizontalPositionType_W(HorizontalPositionType? value)
		{
			switch (value)
			{
				default:
					return "left";
				case HorizontalPositionType.Center:
					return "center";
				case HorizontalPositionType.Inside:
					return "inside";
				case HorizontalPositionType.Outside:
					return "outside";
				case HorizontalPositionType.Right:
					return "right";
			}
		}

		/// <summary>
		/// "top", unknown text and null all give Top.
		/// </summary>
		private static VerticalPositionType? ST_VerticalPositionType_R(string value)
		{
			switch (value)
			{
				default:
					return VerticalPositionType.Top;
				case "bottom":
					return VerticalPositionType.Bottom;
				case "center":
					return VerticalPositionType.Center;
				case "inside":
					return VerticalPositionType.Inside;
				case "outside":
					return VerticalPositionType.Outside;
			}
		}

		/// <summary>
		/// Top, null and unlisted values write "top".
		/// </summary>
		private static string ST_VerticalPositionType_W(VerticalPositionType? value)
		{
			switch (value)
			{
				default:
					return "top";
				case VerticalPositionType.Bottom:
					return "bottom";
				case VerticalPositionType.Center:
					return "center";
				case VerticalPositionType.Inside:
					return "inside";
				case VerticalPositionType.Outside:
					return "outside";
			}
		}

		/// <summary>
		/// "newSection", unknown text and null all give NewSection.
		/// </summary>
		private static LineNumberRestartSetting ST_LineNumberRestartSetting_R(string value)
		{
			switch (value)
			{
				default:
					return LineNumberRestartSetting.NewSection;
				case "continuous":
					return LineNumberRestartSetting.Continuous;
				case "newPage":
					return LineNumberRestartSetting.NewPage;
			}
		}

		/// <summary>
		/// NewSection and unlisted values write "newSection".
		/// </summary>
		private static string ST_LineNumberRestartSetting_W(LineNumberRestartSetting value)
		{
			switch (value)
			{
				default:
					return "newSection";
				case LineNumberRestartSetting.Continuous:
					return "continuous";
				case LineNumberRestartSetting.NewPage:
					return "newPage";
			}
		}

		/// <summary>
		/// Only "landscape" is Landscape; anything else is Portrait.
		/// </summary>
		private static Orientation ST_Orientation_R(string value)
		{
			return value == "landscape" ? Orientation.Landscape : Orientation.Portrait;
		}

		/// <summary>
		/// Any value other than Landscape is written as "portrait".
		/// </summary>
		private static string ST_Orientation_W(Orientation value)
		{
			return value == Orientation.Landscape ? "landscape" : "portrait";
		}

		/// <summary>
		/// Unknown text, including "none", gives NumberStyle.None.
		/// </summary>
		private static NumberStyle ST_NumberStyle_R(string value)
		{
			switch (value)
			{
				default:
					return NumberStyle.None;
				case "decimal":
					return NumberStyle.Decimal;
				case "bullet":
					return NumberStyle.Bullet;
				case "upperRoman":
					return NumberStyle.UpperRoman;
				case "upperLetter":
					return NumberStyle.UpperLetter;
				case "lowerRoman":
					return NumberStyle.LowerRoman;
				case "lowerLetter":
					return NumberStyle.LowerLetter;
				case "ordinal":
					return NumberStyle.Ordinal;
				case "cardinalText":
					return NumberStyle.CardinalText;
				case "ordinalText":
					return NumberStyle.OrdinalText;
				case "decimalZero":
					return NumberStyle.DecimalZero;
				case "chicago":
					return NumberStyle.Chicago;
			}
		}

		/// <summary>
		/// None and unlisted values write "none".
		/// </summary>
		private static string ST_NumberStyle_W(NumberStyle value)
		{
			switch (value)
			{
				default:
					return "none";
				case NumberStyle.Decimal:
					return "decimal";
				case NumberStyle.Bullet:
					return "bullet";
				case NumberStyle.UpperRoman:
					return "upperRoman";
				case NumberStyle.UpperLetter:
					return "upperLetter";
				case NumberStyle.LowerRoman:
					return "lowerRoman";
				case NumberStyle.LowerLetter:
					return "lowerLetter";
				case NumberStyle.Ordinal:
					return "ordinal";
				case NumberStyle.CardinalText:
					return "cardinalText";
				case NumberStyle.OrdinalText:
					return "ordinalText";
				case NumberStyle.DecimalZero:
					return "decimalZero";
				case NumberStyle.Chicago:
					return "chicago";
			}
		}

		/// <summary>
		/// Same table as ST_NumberStyle_R, but "none" and unknown text give null instead of None.
		/// Callers pick the behaviour by asking for NumberStyle or NumberStyle? as T.
		/// </summary>
		private static NumberStyle? ST_NullableNumberStyle_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "decimal":
					return NumberStyle.Decimal;
				case "bullet":
					return NumberStyle.Bullet;
				case "upperRoman":
					return NumberStyle.UpperRoman;
				case "upperLetter":
					return NumberStyle.UpperLetter;
				case "lowerRoman":
					return NumberStyle.LowerRoman;
				case "lowerLetter":
					return NumberStyle.LowerLetter;
				case "ordinal":
					return NumberStyle.Ordinal;
				case "cardinalText":
					return NumberStyle.CardinalText;
				case "ordinalText":
					return NumberStyle.OrdinalText;
				case "decimalZero":
					return NumberStyle.DecimalZero;
				case "chicago":
					return NumberStyle.Chicago;
			}
		}

		/// <summary>
		/// Null and unlisted values write "none", which this reader turns back into null.
		/// </summary>
		private static string ST_NullableNumberStyle_W(NumberStyle? value)
		{
			switch (value)
			{
				default:
					return "none";
				case NumberStyle.Decimal:
					return "decimal";
				case NumberStyle.Bullet:
					return "bullet";
				case NumberStyle.UpperRoman:
					return "upperRoman";
				case NumberStyle.UpperLetter:
					return "upperLetter";
				case NumberStyle.LowerRoman:
					return "lowerRoman";
				case NumberStyle.LowerLetter:
					return "lowerLetter";
				case NumberStyle.Ordinal:
					return "ordinal";
				case NumberStyle.CardinalText:
					return "cardinalText";
				case NumberStyle.OrdinalText:
					return "ordinalText";
				case NumberStyle.DecimalZero:
					return "decimalZero";
				case NumberStyle.Chicago:
					return "chicago";
			}
		}

		/// <summary>
		/// "numbering" maps to StyleType.List. Unknown text gives null.
		/// </summary>
		private static StyleType? ST_StyleType_R(string value)
		{
			switch (value)
			{
				case "character":
					return StyleType.Character;
				case "paragraph":
					return StyleType.Paragraph;
				case "numbering":
					return StyleType.List;
				case "table":
					return StyleType.Table;
				default:
					return null;
			}
		}

		/// <summary>
		/// Null and Table both write "table", so a null style type reads back as Table.
		/// </summary>
		private static string ST_StyleType_W(StyleType? value)
		{
			switch (value)
			{
				default:
					return "table";
				case StyleType.Character:
					return "character";
				case StyleType.Paragraph:
					return "paragraph";
				case StyleType.List:
					return "numbering";
			}
		}

		/// <summary>
		/// "wholeTable", unknown text and null all give WholeTable. The band entries map 1 to odd
		/// bands and 2 to even bands.
		/// </summary>
		private static TableStyleFormatType ST_TableStyleFormatType_R(string value)
		{
			switch (value)
			{
				default:
					return TableStyleFormatType.WholeTable;
				case "band1Horz":
					return TableStyleFormatType.OddBandedRows;
				case "band1Vert":
					return TableStyleFormatType.OddBandedColumns;
				case "band2Horz":
					return TableStyleFormatType.EvenBandedRows;
				case "band2Vert":
					return TableStyleFormatType.EvenBandedColumns;
				case "firstCol":
					return TableStyleFormatType.FirstColumn;
				case "firstRow":
					return TableStyleFormatType.FirstRow;
				case "lastCol":
					return TableStyleFormatType.LastColumn;
				case "lastRow":
					return TableStyleFormatType.LastRow;
				case "neCell":
					return TableStyleFormatType.TopRightCell;
				case "nwCell":
					return TableStyleFormatType.TopLeftCell;
				case "seCell":
					return TableStyleFormatType.BottomRightCell;
				case "swCell":
					return TableStyleFormatType.BottomLeftCell;
			}
		}

		/// <summary>
		/// WholeTable and unlisted values write "wholeTable".
		/// </summary>
		private static string ST_TableStyleFormatType_W(TableStyleFormatType value)
		{
			switch (value)
			{
				default:
					return "wholeTable";
				case TableStyleFormatType.OddBandedRows:
					return "band1Horz";
				case TableStyleFormatType.OddBandedColumns:
					return "band1Vert";
				case TableStyleFormatType.EvenBandedRows:
					return "band2Horz";
				case TableStyleFormatType.EvenBandedColumns:
					return "band2Vert";
				case TableStyleFormatType.FirstColumn:
					return "firstCol";
				case TableStyleFormatType.FirstRow:
					return "firstRow";
				case TableStyleFormatType.LastColumn:
					return "lastCol";
				case TableStyleFormatType.LastRow:
					return "lastRow";
				case TableStyleFormatType.TopRightCell:
					return "neCell";
				case TableStyleFormatType.TopLeftCell:
					return "nwCell";
				case TableStyleFormatType.BottomRightCell:
					return "seCell";
				case TableStyleFormatType.BottomLeftCell:
					return "swCell";
			}
		}

		/// <summary>
		/// Name-to-figure lookup is left entirely to Figures.GetFigure, so its handling of unknown
		/// names decides the result.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.Figure? ST_Figure_R(string value)
		{
			return Figures.GetFigure(value);
		}

		/// <summary>
		/// Null is treated as Rectangle. If Figures has no name for the value, Rectangle's name is
		/// written instead, so the result is never taken as empty here.
		/// </summary>
		private static string ST_Figure_W(PrivovanSoft.Document.Drawing.Figure? value)
		{
			string figureName = Figures.GetName(value.GetValueOrDefault(PrivovanSoft.Document.Drawing.Figure.Rectangle));
			if (string.IsNullOrEmpty(figureName))
				figureName = Figures.GetName(PrivovanSoft.Document.Drawing.Figure.Rectangle);

			return figureName;
		}

		/// <summary>
		/// Several preset names collapse onto one style, for example "dash", "lgDash" and "sysDash"
		/// all give Dash. "solid", unknown text and null give Solid.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.LineDashStyle? ST_LineDashStyle_R(string value)
		{
			switch (value)
			{
				default:
					return PrivovanSoft.Document.Drawing.LineDashStyle.Solid;
				case "dot":
				case "sysDot":
					return PrivovanSoft.Document.Drawing.LineDashStyle.Dot;
				case "dash":
				case "lgDash":
				case "sysDash":
					return PrivovanSoft.Document.Drawing.LineDashStyle.Dash;
				case "dashDot":
				case "lgDashDot":
				case "sysDashDot":
					return PrivovanSoft.Document.Drawing.LineDashStyle.DashDot;
				case "lgDashDotDot":
				case "sysDashDotDot":
					return PrivovanSoft.Document.Drawing.LineDashStyle.DashDotDot;
			}
		}

		/// <summary>
		/// Writes one representative name per style: Dash as "dash" and DashDotDot as
		/// "lgDashDotDot". So "sysDash" read in is written back as "dash".
		/// </summary>
		private static string ST_LineDashStyle_W(PrivovanSoft.Document.Drawing.LineDashStyle? value)
		{
			switch (value)
			{
				default:
					return "solid";
				case PrivovanSoft.Document.Drawing.LineDashStyle.Dot:
					return "dot";
				case PrivovanSoft.Document.Drawing.LineDashStyle.Dash:
					return "dash";
				case PrivovanSoft.Document.Drawing.LineDashStyle.DashDot:
					return "dashDot";
				case PrivovanSoft.Document.Drawing.LineDashStyle.DashDotDot:
					return "lgDashDotDot";
			}
		}

		/// <summary>
		/// "rnd" and "sq" are the only matches; everything else, including "flat", gives Flat.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.LineCapStyle? ST_LineCapStyle_R(string value)
		{
			switch (value)
			{
				default:
					return PrivovanSoft.Document.Drawing.LineCapStyle.Flat;
				case "rnd":
					return PrivovanSoft.Document.Drawing.LineCapStyle.Round;
				case "sq":
					return PrivovanSoft.Document.Drawing.LineCapStyle.Square;
			}
		}

		/// <summary>
		/// Flat, null and unlisted values write "flat".
		/// </summary>
		private static string ST_LineCapStyle_W(PrivovanSoft.Document.Drawing.LineCapStyle? value)
		{
			switch (value)
			{
				default:
					return "flat";
				case PrivovanSoft.Document.Drawing.LineCapStyle.Round:
					return "rnd";
				case PrivovanSoft.Document.Drawing.LineCapStyle.Square:
					return "sq";
			}
		}

		/// <summary>
		/// Short codes: "b", "ctr", "dist" and "just"; "t", unknown text and null all give Top.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.TextAnchoringType? ST_TextAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return PrivovanSoft.Document.Drawing.TextAnchoringType.Top;
				case "b":
					return PrivovanSoft.Document.Drawing.TextAnchoringType.Bottom;
				case "ctr":
					return PrivovanSoft.Document.Drawing.TextAnchoringType.Center;
				case "dist":
					return PrivovanSoft.Document.Drawing.TextAnchoringType.Distributed;
				case "just":
					return PrivovanSoft.Document.Drawing.TextAnchoringType.Justified;
			}
		}

		/// <summary>
		/// Top, null and unlisted values write "t".
		/// </summary>
		private static string ST_TextAnchor_W(PrivovanSoft.Document.Drawing.TextAnchoringType? value)
		{
			switch (value)
			{
				default:
					return "t";
				case PrivovanSoft.Document.Drawing.TextAnchoringType.Bottom:
					return "b";
				case PrivovanSoft.Document.Drawing.TextAnchoringType.Center:
					return "ctr";
				case PrivovanSoft.Document.Drawing.TextAnchoringType.Distributed:
					return "dist";
				case PrivovanSoft.Document.Drawing.TextAnchoringType.Justified:
					return "just";
			}
		}

		/// <summary>
		/// Only "clip" is Clip; anything else gives Overflow.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.TextHorizontalOverflowType? ST_TextHorizontalOverflowType_R(string value)
		{
			return value == "clip" ? PrivovanSoft.Document.Drawing.TextHorizontalOverflowType.Clip : PrivovanSoft.Document.Drawing.TextHorizontalOverflowType.Overflow;
		}

		/// <summary>
		/// Null and every value other than Clip write "overflow".
		/// </summary>
		private static string ST_TextHorizontalOverflowType_W(PrivovanSoft.Document.Drawing.TextHorizontalOverflowType? value)
		{
			return value == PrivovanSoft.Document.Drawing.TextHorizontalOverflowType.Clip ? "clip" : "overflow";
		}

		/// <summary>
		/// "clip" and "ellipsis" are matched; everything else gives Overflow.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.TextVerticalOverflowType? ST_TextVerticalOverflowType_R(string value)
		{
			switch (value)
			{
				default:
					return PrivovanSoft.Document.Drawing.TextVerticalOverflowType.Overflow;
				case "clip":
					return PrivovanSoft.Document.Drawing.TextVerticalOverflowType.Clip;
				case "ellipsis":
					return PrivovanSoft.Document.Drawing.TextVerticalOverflowType.Ellipsis;
			}
		}

		/// <summary>
		/// Overflow, null and unlisted values write "overflow".
		/// </summary>
		private static string ST_TextVerticalOverflowType_W(PrivovanSoft.Document.Drawing.TextVerticalOverflowType? value)
		{
			switch (value)
			{
				default:
					return "overflow";
				case PrivovanSoft.Document.Drawing.TextVerticalOverflowType.Clip:
					return "clip";
				case PrivovanSoft.Document.Drawing.TextVerticalOverflowType.Ellipsis:
					return "ellipsis";
			}
		}

		/// <summary>
		/// "tab" and "space" are matched; "nothing", unknown text and null give Nothing.
		/// </summary>
		private static ListTrailingCharacter ST_ListTrailingCharacter_R(string value)
		{
			switch (value)
			{
				default:
					return ListTrailingCharacter.Nothing;
				case "tab":
					return ListTrailingCharacter.Tab;
				case "space":
					return ListTrailingCharacter.Space;
			}
		}

		/// <summary>
		/// Nothing and unlisted values write "nothing".
		/// </summary>
		private static string ST_ListTrailingCharacter_W(ListTrailingCharacter value)
		{
			switch (value)
			{
				default:
					return "nothing";
				case ListTrailingCharacter.Tab:
					return "tab";
				case ListTrailingCharacter.Space:
					return "space";
			}
		}

		/// <summary>
		/// "begin", unknown text and null all give Begin.
		/// </summary>
		private static ST_FldCharType? ST_FldCharType_R(string value)
		{
			switch (value)
			{
				default:
					return ST_FldCharType.Begin;
				case "end":
					return ST_FldCharType.End;
				case "separate":
					return ST_FldCharType.Separate;
			}
		}

		/// <summary>
		/// Begin, null and unlisted values write "begin".
		/// </summary>
		private static string ST_FldCharType_W(ST_FldCharType? value)
		{
			switch (value)
			{
				default:
					return "begin";
				case ST_FldCharType.End:
					return "end";
				case ST_FldCharType.Separate:
					return "separate";
			}
		}

		/// <summary>
		/// "calculated" maps to Calculation. "regular" is not listed but falls to the default,
		/// RegularText, like unknown text.
		/// </summary>
		private static FormTextType ST_FormTextType_R(string value)
		{
			switch (value)
			{
				default:
					return FormTextType.RegularText;
				case "number":
					return FormTextType.Number;
				case "date":
					return FormTextType.Date;
				case "currentTime":
					return FormTextType.CurrentTime;
				case "currentDate":
					return FormTextType.CurrentDate;
				case "calculated":
					return FormTextType.Calculation;
			}
		}

		/// <summary>
		/// RegularText and unlisted values write "regular".
		/// </summary>
		private static string ST_FormTextType_W(FormTextType value)
		{
			switch (value)
			{
				default:
					return "regular";
				case FormTextType.Number:
					return "number";
				case FormTextType.Date:
					return "date";
				case FormTextType.CurrentTime:
					return "currentTime";
				case FormTextType.CurrentDate:
					return "currentDate";
				case FormTextType.Calculation:
					return "calculated";
			}
		}

		/// <summary>
		/// "default", unknown text and null give Default.
		/// </summary>
		private static ST_HdrFtr ST_HdrFtr_R(string value)
		{
			switch (value)
			{
				default:
					return ST_HdrFtr.Default;
				case "even":
					return ST_HdrFtr.Even;
				case "first":
					return ST_HdrFtr.First;
			}
		}

		/// <summary>
		/// Default and unlisted values write "default".
		/// </summary>
		private static string ST_HdrFtr_W(ST_HdrFtr value)
		{
			switch (value)
			{
				default:
					return "default";
				case ST_HdrFtr.Even:
					return "even";
				case ST_HdrFtr.First:
					return "first";
			}
		}

		/// <summary>
		/// Heavy and long variants collapse onto the plain style, for example "dashLongHeavy" gives
		/// Dashed. Unknown text gives None, so this reader never returns null.
		/// </summary>
		private static UnderlineType? ST_UnderlineType_R(string value)
		{
			switch (value)
			{
				default:
					return UnderlineType.None;
				case "single":
					return UnderlineType.Single;
				case "double":
					return UnderlineType.Double;
				case "dotted":
				case "dottedHeavy":
					return UnderlineType.Dotted;
				case "dash":
				case "dashedHeavy":
				case "dashLong":
				case "dashLongHeavy":
					return UnderlineType.Dashed;
				case "dotDash":
				case "dashDotHeavy":
					return UnderlineType.DotDash;
				case "dotDotDash":
				case "dashDotDotHeavy":
					return UnderlineType.DotDotDash;
				case "wave":
				case "wavyHeavy":
					return UnderlineType.Wave;
				case "wavyDouble":
					return UnderlineType.DoubleWave;
				case "words":
					return UnderlineType.UnderlineNonSpaceCharactersOnly;
			}
		}

		/// <summary>
		/// One spelling per value, so "dashLong" or "wavyHeavy" read in come back as "dash" or
		/// "wave".
		/// </summary>
		private static string ST_UnderlineType_W(UnderlineType? value)
		{
			switch (value)
			{
				default:
					return "none";
				case UnderlineType.Single:
					return "single";
				case UnderlineType.Double:
					return "double";
				case UnderlineType.Dotted:
					return "dotted";
				case UnderlineType.Dashed:
					return "dash";
				case UnderlineType.DotDash:
					return "dotDash";
				case UnderlineType.DotDotDash:
					return "dotDotDash";
				case UnderlineType.Wave:
					return "wave";
				case UnderlineType.DoubleWave:
					return "wavyDouble";
				case UnderlineType.UnderlineNonSpaceCharactersOnly:
					return "words";
			}
		}

		/// <summary>
		/// Only "restart" gives Restart; any other text, including "continue", gives Continue. A
		/// missing attribute read through GetAttr&lt;ST_Merge?&gt; is null, because the reader is
		/// not called.
		/// </summary>
		private static ST_Merge? ST_Merge_R(string value)
		{
			return value == "restart" ? ST_Merge.Restart : ST_Merge.Continue;
		}

		/// <summary>
		/// Null is treated as Continue and written as "continue".
		/// </summary>
		private static string ST_Merge_W(ST_Merge? value)
		{
			return value.GetValueOrDefault(ST_Merge.Continue) == ST_Merge.Restart ? "restart" : "continue";
		}

		/// <summary>
		/// "column" and "page" are matched; "textWrapping", unknown text and null give LineBreak.
		/// </summary>
		private static SpecialCharacterType? ST_SpecialCharacterType_R(string value)
		{
			switch (value)
			{
				default:
					return SpecialCharacterType.LineBreak;
				case "column":
					return SpecialCharacterType.ColumnBreak;
				case "page":
					return SpecialCharacterType.PageBreak;
			}
		}

		/// <summary>
		/// LineBreak, null and unlisted values write "textWrapping".
		/// </summary>
		private static string ST_SpecialCharacterType_W(SpecialCharacterType? value)
		{
			switch (value)
			{
				default:
					return "textWrapping";
				case SpecialCharacterType.PageBreak:
					return "page";
				case SpecialCharacterType.ColumnBreak:
					return "column";
			}
		}

		/// <summary>
		/// Unknown text gives null. This type is registered without a writer, so it can only be
		/// read.
		/// </summary>
		private static ST_Theme? ST_Theme_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "majorAscii":
					return ST_Theme.MajorAscii;
				case "majorBidi":
					return ST_Theme.MajorBidi;
				case "majorEastAsia":
					return ST_Theme.MajorEastAsia;
				case "majorHAnsi":
					return ST_Theme.MajorHAnsi;
				case "minorAscii":
					return ST_Theme.MinorAscii;
				case "minorBidi":
					return ST_Theme.MinorBidi;
				case "minorEastAsia":
					return ST_Theme.MinorEastAsia;
				case "minorHAnsi":
					return ST_Theme.MinorHAnsi;
			}
		}

		/// <summary>
		/// Several aliases map to one colour; for example "dark1", "dk1", "text1" and "tx1" all
		/// give Dark1. Unknown text gives None, not null. Reader only: writing this type throws
		/// NotImplementedException.
		/// </summary>
		private static ST_ThemeColor? ST_ThemeColor_R(string value)
		{
			switch (value)
			{
				default:
					return ST_ThemeColor.None;
				case "accent1":
					return ST_ThemeColor.Accent1;
				case "accent2":
					return ST_ThemeColor.Accent2;
				case "accent3":
					return ST_ThemeColor.Accent3;
				case "accent4":
					return ST_ThemeColor.Accent4;
				case "accent5":
					return ST_ThemeColor.Accent5;
				case "accent6":
					return ST_ThemeColor.Accent6;
				case "dark1":
				case "dk1":
				case "text1":
				case "tx1":
					return ST_ThemeColor.Dark1;
				case "dark2":
				case "dk2":
				case "text2":
				case "tx2":
					return ST_ThemeColor.Dark2;
				case "light1":
				case "lt1":
				case "background1":
				case "bg1":
					return ST_ThemeColor.Light1;
				case "light2":
				case "lt2":
				case "background2":
				case "bg2":
					return ST_ThemeColor.Light2;
				case "followedHyperlink":
				case "folHlink":
					return ST_ThemeColor.FollowedHyperlink;
				case "hyperlink":
				case "hlink":
					return ST_ThemeColor.Hyperlink;
			}
		}

		/// <summary>
		/// "none" gives ZoomType.None, while unknown text gives null.
		/// </summary>
		private static ZoomType? ST_ZoomType_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "bestFit":
					return ZoomType.BestFit;
				case "fullPage":
					return ZoomType.FullPage;
				case "textFit":
					return ZoomType.TextFit;
				case "none":
					return ZoomType.None;
			}
		}

		/// <summary>
		/// Null and None both write "none".
		/// </summary>
		private static string ST_ZoomType_W(ZoomType? value)
		{
			switch (value)
			{
				default:
					return "none";
				case ZoomType.BestFit:
					return "bestFit";
				case ZoomType.FullPage:
					return "fullPage";
				case ZoomType.TextFit:
					return "textFit";
			}
		}

		/// <summary>
		/// Unknown text gives null.
		/// </summary>
		private static CharacterSpacingControl? ST_CharacterSpacingControl_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "compressPunctuation":
					return CharacterSpacingControl.CompressPunctuation;
				case "compressPunctuationAndJapaneseKana":
					return CharacterSpacingControl.CompressPunctuationAndJapaneseKana;
				case "doNotCompress":
					return CharacterSpacingControl.DoNotCompress;
			}
		}

		/// <summary>
		/// Null and DoNotCompress write "doNotCompress".
		/// </summary>
		private static string ST_CharacterSpacingControl_W(CharacterSpacingControl? value)
		{
			switch (value)
			{
				default:
					return "doNotCompress";
				case CharacterSpacingControl.CompressPunctuation:
					return "compressPunctuation";
				case CharacterSpacingControl.CompressPunctuationAndJapaneseKana:
					return "compressPunctuationAndJapaneseKana";
			}
		}

		/// <summary>
		/// "indent" and "margin" are matched; anything else gives null.
		/// </summary>
		private static AbsolutePositionTabAnchor? ST_AbsolutePositionTabAnchor_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "indent":
					return AbsolutePositionTabAnchor.Indent;
				case "margin":
					return AbsolutePositionTabAnchor.Margin;
			}
		}

		/// <summary>
		/// Everything except Indent, including null, writes "margin".
		/// </summary>
		private static string ST_AbsolutePositionTabAnchor_W(AbsolutePositionTabAnchor? value)
		{
			return value == AbsolutePositionTabAnchor.Indent ? "indent" : "margin";
		}

		/// <summary>
		/// "center", "left" and "right" are matched; anything else gives null.
		/// </summary>
		private static AbsolutePositionTabAlignment? ST_AbsolutePositionTabAlignment_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "center":
					return AbsolutePositionTabAlignment.Center;
				case "left":
					return AbsolutePositionTabAlignment.Left;
				case "right":
					return AbsolutePositionTabAlignment.Right;
			}
		}

		/// <summary>
		/// Left, null and unlisted values write "left".
		/// </summary>
		private static string ST_AbsolutePositionTabAlignment_W(AbsolutePositionTabAlignment? value)
		{
			switch (value)
			{
				default:
					return "left";
				case AbsolutePositionTabAlignment.Center:
					return "center";
				case AbsolutePositionTabAlignment.Right:
					return "right";
			}
		}

		/// <summary>
		/// "bothSides" maps to Both. Unknown text gives null.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.WrapSide? ST_WrapTextType_R(string value)
		{
			switch (value)
			{
				case "bothSides":
					return PrivovanSoft.Document.Drawing.WrapSide.Both;
				case "largest":
					return PrivovanSoft.Document.Drawing.WrapSide.Largest;
				case "left":
					return PrivovanSoft.Document.Drawing.WrapSide.Left;
				case "right":
					return PrivovanSoft.Document.Drawing.WrapSide.Right;
				default:
					return null;
			}
		}

		/// <summary>
		/// Both, null and unlisted values write "bothSides".
		/// </summary>
		private static string ST_WrapTextType_W(PrivovanSoft.Document.Drawing.WrapSide? value)
		{
			switch (value)
			{
				default:
					return "bothSides";
				case PrivovanSoft.Document.Drawing.WrapSide.Largest:
					return "largest";
				case PrivovanSoft.Document.Drawing.WrapSide.Left:
					return "left";
				case PrivovanSoft.Document.Drawing.WrapSide.Right:
					return "right";
			}
		}

		/// <summary>
		/// "nextPage" maps to NewPage and "nextColumn" to NewColumn. Unknown text gives null.
		/// </summary>
		private static SectionStart? ST_SectionStart_R(string value)
		{
			switch (value)
			{
				case "nextPage":
					return SectionStart.NewPage;
				case "nextColumn":
					return SectionStart.NewColumn;
				case "continuous":
					return SectionStart.Continuous;
				case "evenPage":
					return SectionStart.EvenPage;
				case "oddPage":
					return SectionStart.OddPage;
				default:
					return null;
			}
		}

		/// <summary>
		/// NewPage, null and unlisted values write "nextPage".
		/// </summary>
		private static string ST_SectionStart_W(SectionStart? value)
		{
			switch (value)
			{
				default:
					return "nextPage";
				case SectionStart.Continuous:
					return "continuous";
				case SectionStart.EvenPage:
					return "evenPage";
				case SectionStart.OddPage:
					return "oddPage";
				case SectionStart.NewColumn:
					return "nextColumn";
			}
		}

		/// <summary>
		/// "forms" maps to FillingForms and "readOnly" to NoChanges. "none" and unknown text give
		/// null.
		/// </summary>
		private static EditingRestrictionType? ST_EditingRestrictionType_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "comments":
					return EditingRestrictionType.Comments;
				case "forms":
					return EditingRestrictionType.FillingForms;
				case "readOnly":
					return EditingRestrictionType.NoChanges;
				case "trackedChanges":
					return EditingRestrictionType.TrackedChanges;
			}
		}

		/// <summary>
		/// Null writes "none", which the reader turns back into null.
		/// </summary>
		private static string ST_EditingRestrictionType_W(EditingRestrictionType? value)
		{
			switch (value)
			{
				default:
					return "none";
				case EditingRestrictionType.Comments:
					return "comments";
				case EditingRestrictionType.FillingForms:
					return "forms";
				case EditingRestrictionType.NoChanges:
					return "readOnly";
				case EditingRestrictionType.TrackedChanges:
					return "trackedChanges";
			}
		}

		/// <summary>
		/// Four fixed spellings; anything else gives null.
		/// </summary>
		private static NoteLocation? ST_NoteLocation_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "pageBottom":
					return NoteLocation.BottomOfPage;
				case "beneathText":
					return NoteLocation.BelowText;
				case "sectEnd":
					return NoteLocation.EndOfSection;
				case "docEnd":
					return NoteLocation.EndOfDocument;
			}
		}

		/// <summary>
		/// BottomOfPage, null and unlisted values write "pageBottom".
		/// </summary>
		private static string ST_NoteLocation_W(NoteLocation? value)
		{
			switch (value)
			{
				default:
					return "pageBottom";
				case NoteLocation.BelowText:
					return "beneathText";
				case NoteLocation.EndOfSection:
					return "sectEnd";
				case NoteLocation.EndOfDocument:
					return "docEnd";
			}
		}

		/// <summary>
		/// "eachPage" and "eachSect" map to the restart settings. Unknown text gives null.
		/// </summary>
		private static NoteNumbering? ST_NoteNumbering_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "continuous":
					return NoteNumbering.Continuous;
				case "eachPage":
					return NoteNumbering.RestartEachPage;
				case "eachSect":
					return NoteNumbering.RestartEachSection;
			}
		}

		/// <summary>
		/// Continuous, null and unlisted values write "continuous".
		/// </summary>
		private static string ST_NoteNumbering_W(NoteNumbering? value)
		{
			switch (value)
			{
				default:
					return "continuous";
				case NoteNumbering.RestartEachPage:
					return "eachPage";
				case NoteNumbering.RestartEachSection:
					return "eachSect";
			}
		}

		/// <summary>
		/// "drop" maps to Normal. "none" and unknown text give null.
		/// </summary>
		private static DropCapPosition? ST_DropCapPosition_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "drop":
					return DropCapPosition.Normal;
				case "margin":
					return DropCapPosition.Margin;
			}
		}

		/// <summary>
		/// Null writes "none", which reads back as null.
		/// </summary>
		private static string ST_DropCapPosition_W(DropCapPosition? value)
		{
			switch (value)
			{
				default:
					return "none";
				case DropCapPosition.Normal:
					return "drop";
				case DropCapPosition.Margin:
					return "margin";
			}
		}

		/// <summary>
		/// Only "cs" and "eastAsia" are matched. "default" and unknown text give null.
		/// </summary>
		private static FontHint? ST_FontHint_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "cs":
					return FontHint.ComplexScript;
				case "eastAsia":
					return FontHint.EastAsian;
			}
		}

		/// <summary>
		/// Null writes "default", which reads back as null.
		/// </summary>
		private static string ST_FontHint_W(FontHint? value)
		{
			switch (value)
			{
				default:
					return "default";
				case FontHint.ComplexScript:
					return "cs";
				case FontHint.EastAsian:
					return "eastAsia";
			}
		}

		/// <summary>
		/// Five spellings are recognised. Any other text, including "norm", gives null.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.PathFillMode? ST_PathFillMode_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "none":
					return PrivovanSoft.Document.Drawing.PathFillMode.None;
				case "darken":
					return PrivovanSoft.Document.Drawing.PathFillMode.Darken;
				case "darkenLess":
					return PrivovanSoft.Document.Drawing.PathFillMode.DarkenLess;
				case "lighten":
					return PrivovanSoft.Document.Drawing.PathFillMode.Lighten;
				case "lightenLess":
					return PrivovanSoft.Document.Drawing.PathFillMode.LightenLess;
			}
		}

		/// <summary>
		/// Null is mapped to None first, so it writes "none". "norm" is written only for values
		/// outside the five listed cases, and the reader gives null for "norm".
		/// </summary>
		private static string ST_PathFillMode_W(PrivovanSoft.Document.Drawing.PathFillMode? value)
		{
			switch (value.GetValueOrDefault(PrivovanSoft.Document.Drawing.PathFillMode.None))
			{
				default:
					return "norm";
				case PrivovanSoft.Document.Drawing.PathFillMode.None:
					return "none";
				case PrivovanSoft.Document.Drawing.PathFillMode.Darken:
					return "darken";
				case PrivovanSoft.Document.Drawing.PathFillMode.DarkenLess:
					return "darkenLess";
				case PrivovanSoft.Document.Drawing.PathFillMode.Lighten:
					return "lighten";
				case PrivovanSoft.Document.Drawing.PathFillMode.LightenLess:
					return "lightenLess";
			}
		}

		/// <summary>
		/// Six spellings are recognised. Unknown text gives null.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.LineEndType? ST_LineEndType_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "none":
					return PrivovanSoft.Document.Drawing.LineEndType.None;
				case "arrow":
					return PrivovanSoft.Document.Drawing.LineEndType.Arrow;
				case "diamond":
					return PrivovanSoft.Document.Drawing.LineEndType.Diamond;
				case "oval":
					return PrivovanSoft.Document.Drawing.LineEndType.Oval;
				case "stealth":
					return PrivovanSoft.Document.Drawing.LineEndType.StealthArrow;
				case "triangle":
					return PrivovanSoft.Document.Drawing.LineEndType.TriangleArrow;
			}
		}

		/// <summary>
		/// None, null and unlisted values write "none".
		/// </summary>
		private static string ST_LineEndType_W(PrivovanSoft.Document.Drawing.LineEndType? value)
		{
			switch (value)
			{
				default:
					return "none";
				case PrivovanSoft.Document.Drawing.LineEndType.Arrow:
					return "arrow";
				case PrivovanSoft.Document.Drawing.LineEndType.Diamond:
					return "diamond";
				case PrivovanSoft.Document.Drawing.LineEndType.Oval:
					return "oval";
				case PrivovanSoft.Document.Drawing.LineEndType.StealthArrow:
					return "stealth";
				case PrivovanSoft.Document.Drawing.LineEndType.TriangleArrow:
					return "triangle";
			}
		}

		/// <summary>
		/// "lg", "med" and "sm" are matched. Unknown text gives null.
		/// </summary>
		private static PrivovanSoft.Document.Drawing.LineEndLength? ST_LineEndLength_R(string value)
		{
			switch (value)
			{
				default:
					return null;
				case "lg":
					return PrivovanSoft.Document.Drawing.LineEndLength.Large;
				case "med":
					return PrivovanSoft.Document.Drawing.LineEndLength.Medium;
				case "sm":
					return PrivovanSoft.Document.Drawing.LineEndLength.Small;
			}
		}

		/// <summary>
		/// Medium, null and unlisted values write "med".
		/// </summary>
		private static string ST_LineEndLength_W(PrivovanSoft.Document.Drawing.LineEndLength? value)
		{
			switch (value)
			{
				default:
					return "med";
				case PrivovanSoft.Document.Drawing.LineEndLength.Large:
					return "lg";
				case PrivovanSoft.Document.Drawing.LineEndLength.Small:
					return "sm";
			}
		}

		#endregion

		#region CT_xxx
		/// <summary>
		/// Always writes val. Writes sz, space and color only when the style's integer value is
		/// non-negative. For styles with integer values 0 to 25, the width is multiplied by 8 and
		/// truncated (0.5 gives sz 4, 1.5 gives 12). Higher values are truncated without scaling.
		/// Spacing is truncated to int. Only a writer is registered, so SingleBorder cannot be read
		/// through GetComplexProperty.
		/// </summary>
		private static void CT_SingleBorder_W(XElement element, XNamespace ns, SingleBorder value)
		{
			SetAttr<BorderStyle?>(element, ns, "val", value.Style);
			if ((int)value.Style > -1)
			{
				// Because of the enclosing check, the first half of this condition always holds
				// here, so only the upper limit of 25 decides whether the width is scaled by 8.
				int width = ((int)value.Style >= 0 && (int)value.Style <= 25) ? (int)(value.Width * 8) : (int)value.Width;
				SetAttr<int>(element, ns, "sz", width);
				SetAttr<int>(element, ns, "space", (int)value.Spacing);
				SetAttr<Color?>(element, ns, "color", value.Color);
			}
		}

		/// <summary>
		/// A missing or unknown val and leader both fall back to None. pos is read as an integer
		/// and divided by 20, so pos 720 gives a position of 36. A missing pos reads as 0.
		/// </summary>
		private static TabStop CT_TabStop_R(XElement element, XNamespace ns)
		{
			TabStopAlignment alignment = GetValAttr<TabStopAlignment?>(element, ns).GetValueOrDefault(TabStopAlignment.None);
			TabCharacterLeader leader = GetAttr<TabCharacterLeader?>(element, ns, "leader").GetValueOrDefault(TabCharacterLeader.None);
			return new TabStop(GetAttr<int>(element, ns, "pos") / 20.0D, alignment, leader);
		}

		private static void CT_TabStop_W(XElement element, XNamespace ns, TabStop value)
		{
			SetAttr<TabStopAlignment?>(element, ns, "val", value.Alignment);
			SetAttr<TabCharacterLeader?>(element, ns, "leader", value.Leader);
			// The position goes through LengthUnitConverter to twips and is truncated by the int
			// cast, so fractional twips are dropped.
			SetAttr<int>(element, ns, "pos", (int)LengthUnitConverter.FromPoint(value.Position, LengthUnit.Twip));
		}

		private static TableWidth CT_TableWidth_R(XElement element, XNamespace ns)
		{
			// A missing type attribute gives null, which becomes Auto; "nil" and unknown text are
			// also Auto through the unit reader.
			TableWidthUnit unit = GetAttr<TableWidthUnit?>(element, ns, "type").GetValueOrDefault(TableWidthUnit.Auto);
			double value = 0;
			switch (unit)
			{
				case TableWidthUnit.Point:
					// Twentieths to points: w="1440" gives 72.
					value = GetAttr<int>(element, ns, "w") / 20.0D;
					break;
				case TableWidthUnit.Percentage:
					{
						// Read as a string because a percentage may carry a trailing '%'.
						string widthText = GetAttr<string>(element, ns, "w");
						if (!string.IsNullOrEmpty(widthText))
						{
							double divider = 1d;
							// With '%' the number is used as is, so "50%" gives 50. Without it the
							// number is in fiftieths of a percent, so "2500" gives 2500 / 50 = 50.
							// A non-integer such as "50.5%" fails int.TryParse and leaves 0.
							if (widthText.EndsWith("%"))
								widthText = widthText.TrimEnd('%');
							else
								divider = 50;

							int tmp;
							if (int.TryParse(widthText, out tmp))
								value = tmp / divider;
						}
					}
					break;
			}

			// For Auto the w attribute is never read, so the width is 0 whatever w holds.
			return new TableWidth(value, unit);
		}

		/// <summary>
		/// Writes type, then w in the unit's own scale. Percentages are always written in
		/// fiftieths, never with '%': 50 becomes 2500, and 33.33 becomes 1666 after truncation.
		/// Auto and any other unit write w="0".
		/// </summary>
		private static void CT_TableWidth_W(XElement element, XNamespace ns, TableWidth value)
		{
			SetAttr<TableWidthUnit?>(element, ns, "type", value.Unit);
			switch (value.Unit)
			{
				case TableWidthUnit.Point:
					SetAttr<int>(element, ns, "w", (int)LengthUnitConverter.FromPoint(value.Value, LengthUnit.Twip));
					break;
				case TableWidthUnit.Percentage:
					SetAttr<int?>(element, ns, "w", (int)(value.Value * 50));
					break;
				default:
					SetAttr<int>(element, ns, "w", 0);
					break;
			}
		}

		/// <summary>
		/// A missing hRule, or one the HeightRule reader does not know, becomes AtLeast; only
		/// "auto" gives Auto. val is in twentieths of a point, so 400 gives 20.
		/// </summary>
		private static TableRowHeight СT_TableRowHeight_R(XElement element, XNamespace ns)
		{
			HeightRule rule = GetAttr<HeightRule?>(element, ns, "hRule").GetValueOrDefault(HeightRule.AtLeast);
			return new TableRowHeight(GetValAttr<int>(element, ns) / 20.0D, rule);
		}

		/// <summary>
		/// hRule is always written. val is written only when the rule is not Auto; for Auto, a val
		/// attribute already on the element is left in place.
		/// </summary>
		private static void СT_TableRowHeight_W(XElement element, XNamespace ns, TableRowHeight value)
		{
			SetAttr<HeightRule?>(element, ns, "hRule", value.Rule);
			if (value.Rule != HeightRule.Auto)
			{
				SetValAttr(element, ns, (int)LengthUnitConverter.FromPoint(value.Value, LengthUnit.Twip));
			}
		}

		/// <summary>
		/// Accepts two encodings. If val holds hex digits, that number alone decides the result and
		/// the named boolean attributes are ignored. Otherwise each named attribute sets one flag.
		/// An empty or non-hex val falls through to the named path.
		/// </summary>
		private static TableStyleOptions CT_TableStyleOptions_R(XElement element, XNamespace ns)
		{
			TableStyleOptions options = TableStyleOptions.None;

			string hex = GetValAttr<string>(element, ns);
			int val;
			if (!string.IsNullOrWhiteSpace(hex) && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val))
			{
				// Shifts right by 5, keeps eight bits, keeps the low four and inverts the two bits
				// at 0x30. Example: "0060" is 0x60; 0x60 >> 5 = 3; the low nibble is 3; the bits
				// at 0x30 are 0 and invert to 0x30; the result is 0x33.
				val = (val >> 5) & 0xFF;
				return (TableStyleOptions)((val & 0x0F) | (~val & 0x30));
			}

			// A missing or unrecognised value counts as false (null ?? false), so the flag stays
			// clear.
			if (GetAttr<bool?>(element, ns, "firstColumn") ?? false)
				options |= TableStyleOptions.FirstColumn;

			if (GetAttr<bool?>(element, ns, "firstRow") ?? false)
				options |= TableStyleOptions.FirstRow;

			if (GetAttr<bool?>(element, ns, "lastColumn") ?? false)
				options |= TableStyleOptions.LastColumn;

			if (GetAttr<bool?>(element, ns, "lastRow") ?? false)
				options |= TableStyleOptions.LastRow;

			// The no-band attributes are negated, so when they are missing the banded flags are
			// set. An element with no attributes at all gives BandedRows | BandedColumns.
			if (!(GetAttr<bool?>(element, ns, "noHBand") ?? false))
				options |= TableStyleOptions.BandedRows;

			if (!(GetAttr<bool?>(element, ns, "noVBand") ?? false))
				options |= TableStyleOptions.BandedColumns;

			return options;
		}

		/// <summary>
		/// Writes all six named flags as "1" or "0" and never writes the hex val. A val already on
		/// the element is left in place, and CT_TableStyleOptions_R will still prefer it when the
		/// element is read again.
		/// </summary>
		private static void CT_TableStyleOptions_W(XElement element, XNamespace ns, TableStyleOptions value)
		{
			SetAttr<bool>(element, ns, "firstColumn", value.HasFlag(TableStyleOptions.FirstColumn));
			SetAttr<bool>(element, ns, "firstRow", value.HasFlag(TableStyleOptions.FirstRow));
			SetAttr<bool>(element, ns, "lastColumn", value.HasFlag(TableStyleOptions.LastColumn));
			SetAttr<bool>(element, ns, "lastRow", value.HasFlag(TableStyleOptions.LastRow));
			SetAttr<bool>(element, ns, "noHBand", !value.HasFlag(TableStyleOptions.BandedRows));
			SetAttr<bool>(element, ns, "noVBand", !value.HasFlag(TableStyleOptions.BandedColumns));
		}

		/// <summary>
		/// The w attribute is looked up in xmlns.w, not in the ns argument, so the namespace the
		/// caller passes has no effect on reading. A missing w gives 0; w="2880" gives 144.
		/// </summary>
		private static TableColumn СT_TableColumn_R(XElement element, XNamespace ns)
		{
			return new TableColumn((GetAttr<int?>(element, xmlns.w, "w") ?? 0) / 20.0D);
		}

		/// <summary>
		/// Writes w in the ns argument's namespace, converted to twips and truncated by the int
		/// cast.
		/// </summary>
		private static void СT_TableColumn_W(XElement element, XNamespace ns, TableColumn value)
		{
			SetAttr<int?>(element, ns, "w", (int)LengthUnitConverter.FromPoint(value.PreferredWidth, LengthUnit.Twip));
		}

		#endregion

		/// <summary>
		/// Each line binds one exact type. A type and its nullable form are separate keys with
		/// their own readers, so callers choose the behaviour by choosing T, as with NumberStyle
		/// versus NumberStyle? for "none". A second registration of any type here would make
		/// Dictionary.Add throw during static construction.
		/// </summary>
		private static void RegisterSimpleTypes()
		{
			RegisterSimpleType<bool>(ST_Bool_R, ST_Bool_W);
			RegisterSimpleType<bool?>(ST_NullableBool_R, ST_NullableBool_W);
			RegisterSimpleType<int>(ST_Int_R, ST_Int_W);
			RegisterSimpleType<int?>(ST_NullableInt_R, ST_NullableInt_W);
			RegisterSimpleType<long>(ST_Long_R, ST_Long_W);
			RegisterSimpleType<long?>(ST_NullableLong_R, ST_NullableLong_W);
			RegisterSimpleType<ST_Percentage?>(ST_Percentage_R, ST_Percentage_W);
			RegisterSimpleType<ST_TextScale?>(ST_TextScale_R, ST_TextScale_W);
			RegisterSimpleType<string>(ST_String_R, ST_String_W);
			RegisterSimpleType<HorizontalAlignment>(ST_HorizontalAlignment_R, ST_HorizontalAlignment_W);
			RegisterSimpleType<BorderStyle?>(ST_BorderStyle_R, ST_BorderStyle_W);
			RegisterSimpleType<HighlightColor>(ST_HighlightColor_R, ST_HighlightColor_W);
			RegisterSimpleType<SubSuperScript>(ST_SubSuperScript_R, ST_SubSuperScript_W);
			RegisterSimpleType<SubSuperScript?>(ST_NullableSubSuperScript_R, ST_NullableSubSuperScript_W);
			RegisterSimpleType<LineSpacingRule?>(ST_LineSpacingRule_R, ST_LineSpacingRule_W);
			RegisterSimpleType<ST_TextDirection?>(ST_TextDirection_R, ST_TextDirection_W);
			RegisterSimpleType<ST_VerticalJc>(ST_VerticalJc_R, ST_VerticalJc_W);
			RegisterSimpleType<TabStopAlignment?>(ST_TabStopAlignment_R, ST_TabStopAlignment_W);
			RegisterSimpleType<TabCharacterLeader?>(ST_TabStopLeader_R, ST_TabStopLeader_W);
			RegisterSimpleType<Color?>(ST_Color_R, ST_Color_W);
			RegisterSimpleType<TableWidthUnit?>(ST_TableWidthUnit_R, ST_TableWidthUnit_W);
			RegisterSimpleType<TextDirection?>(ST_TableCellTextDirection_R, ST_TableCellTextDirection_W);
			RegisterSimpleType<VerticalAlignment>(ST_VerticalAlignment_R, ST_VerticalAlignment_W);
			RegisterSimpleType<HeightRule?>(ST_HeightRule_R, ST_HeightRule_W);
			RegisterSimpleType<ST_TblLayoutType>(ST_TblLayoutType_R, ST_TblLayoutType_W);
			RegisterSimpleType<ST_HAnchor?>(ST_HAnchor_R, ST_HAnchor_W);
			RegisterSimpleType<HorizontalPositionAnchor?>(ST_HorizontalPositionAnchor_R, ST_HorizontalPositionAnchor_W);
			RegisterSimpleType<ST_VAnchor?>(ST_VAnchor_R, ST_VAnchor_W);
			RegisterSimpleType<VerticalPositionAnchor?>(ST_VerticalPositionAnchor_R, ST_VerticalPositionAnchor_W);
			RegisterSimpleType<HorizontalPositionType?>(ST_HorizontalPositionType_R, ST_HorizontalPositionType_W);
			RegisterSimpleType<VerticalPositionType?>(ST_VerticalPositionType_R, ST_VerticalPositionType_W);
			RegisterSimpleType<LineNumberRestartSetting>(ST_LineNumberRestartSetting_R, ST_LineNumberRestartSetting_W);
			RegisterSimpleType<Orientation>(ST_Orientation_R, ST_Orientation_W);
			RegisterSimpleType<NumberStyle>(ST_NumberStyle_R, ST_NumberStyle_W);
			RegisterSimpleType<NumberStyle?>(ST_NullableNumberStyle_R, ST_NullableNumberStyle_W);
			RegisterSimpleType<StyleType?>(ST_StyleType_R, ST_StyleType_W);
			RegisterSimpleType<TableStyleFormatType>(ST_TableStyleFormatType_R, ST_TableStyleFormatType_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.Figure?>(ST_Figure_R, ST_Figure_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.LineDashStyle?>(ST_LineDashStyle_R, ST_LineDashStyle_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.LineCapStyle?>(ST_LineCapStyle_R, ST_LineCapStyle_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.TextAnchoringType?>(ST_TextAnchor_R, ST_TextAnchor_W);
			RegisterSimpleType<Drawing.TextHorizontalOverflowType?>(ST_TextHorizontalOverflowType_R, ST_TextHorizontalOverflowType_W);
			RegisterSimpleType<Drawing.TextVerticalOverflowType?>(ST_TextVerticalOverflowType_R, ST_TextVerticalOverflowType_W);
			RegisterSimpleType<ListTrailingCharacter>(ST_ListTrailingCharacter_R, ST_ListTrailingCharacter_W);
			RegisterSimpleType<ST_FldCharType?>(ST_FldCharType_R, ST_FldCharType_W);
			RegisterSimpleType<FormTextType>(ST_FormTextType_R, ST_FormTextType_W);
			RegisterSimpleType<ST_HdrFtr>(ST_HdrFtr_R, ST_HdrFtr_W);
			RegisterSimpleType<UnderlineType?>(ST_UnderlineType_R, ST_UnderlineType_W);
			RegisterSimpleType<ST_Merge?>(ST_Merge_R, ST_Merge_W);
			RegisterSimpleType<SpecialCharacterType?>(ST_SpecialCharacterType_R, ST_SpecialCharacterType_W);
			// These two types are registered with a null writer. Reading works, but TAsString,
			// SetAttr and AddValProperty with these types throw NotImplementedException.
			RegisterSimpleType<ST_ThemeColor?>(ST_ThemeColor_R, null);
			RegisterSimpleType<ST_Theme?>(ST_Theme_R, null);
			RegisterSimpleType<ZoomType?>(ST_ZoomType_R, ST_ZoomType_W);
			RegisterSimpleType<CharacterSpacingControl?>(ST_CharacterSpacingControl_R, ST_CharacterSpacingControl_W);
			RegisterSimpleType <AbsolutePositionTabAlignment?>(ST_AbsolutePositionTabAlignment_R, ST_AbsolutePositionTabAlignment_W);
			RegisterSimpleType <AbsolutePositionTabAnchor?>(ST_AbsolutePositionTabAnchor_R, ST_AbsolutePositionTabAnchor_W);
			RegisterSimpleType <Drawing.WrapSide?>(ST_WrapTextType_R, ST_WrapTextType_W);
			RegisterSimpleType<SectionStart?>(ST_SectionStart_R, ST_SectionStart_W);
			RegisterSimpleType<EditingRestrictionType?>(ST_EditingRestrictionType_R, ST_EditingRestrictionType_W);
			RegisterSimpleType<NoteLocation?>(ST_NoteLocation_R, ST_NoteLocation_W);
			RegisterSimpleType<NoteNumbering?>(ST_NoteNumbering_R, ST_NoteNumbering_W);
			RegisterSimpleType<DropCapPosition?>(ST_DropCapPosition_R, ST_DropCapPosition_W);
			RegisterSimpleType <FontHint?>(ST_FontHint_R, ST_FontHint_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.PathFillMode?>(ST_PathFillMode_R, ST_PathFillMode_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.LineEndType?>(ST_LineEndType_R, ST_LineEndType_W);
			RegisterSimpleType<PrivovanSoft.Document.Drawing.LineEndLength?>(ST_LineEndLength_R, ST_LineEndLength_W);
		}

		/// <summary>
		/// Registers the composite types used with GetComplexProperty and AddComplexProperty.
		/// </summary>
		private static void RegisterComplexTypes()
		{
			// Write only: SingleBorder gets no reader, so GetComplexProperty<SingleBorder> throws
			// NotImplementedException.
			RegisterComplexType<SingleBorder>(null, CT_SingleBorder_W);
			RegisterComplexType<TabStop>(CT_TabStop_R, CT_TabStop_W);
			RegisterComplexType<TableWidth>(CT_TableWidth_R, CT_TableWidth_W);
			RegisterComplexType<TableRowHeight>(СT_TableRowHeight_R, СT_TableRowHeight_W);
			RegisterComplexType<TableStyleOptions>(CT_TableStyleOptions_R, CT_TableStyleOptions_W);
			RegisterComplexType<TableColumn>(СT_TableColumn_R, СT_TableColumn_W);
		}
	}
	#endregion
}
