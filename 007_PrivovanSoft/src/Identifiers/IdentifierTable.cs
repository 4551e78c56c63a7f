/*
 * Holds twenty-three object identifiers as shared static values that the rest of the program reads
 * by field name. A static constructor builds each one by passing an encoded literal through
 * Strings.Decode and wrapping the result in a Primitives.ObjectId. All the identifiers therefore
 * exist as soon as any field of the table is first touched. The table has no instance state and no
 * methods beyond its initializer, so reads after initialization need no ordering or locking.
 */
namespace Identifiers {
	/// <summary>
	/// Declared abstract and given only static members, so it serves purely as a container: code
	/// reaches the identifiers through the type name and never creates an instance.
	/// </summary>
	internal abstract class IdentifierTable
	{
		/// <summary>
		/// Every field here is static readonly, so only the static constructor below can assign it.
		/// After type initialization each field keeps the same ObjectId reference for the life of
		/// the application domain.
		/// </summary>
		public static readonly Primitives.ObjectId Identifier01;

		public static readonly Primitives.ObjectId Identifier02;

		public static readonly Primitives.ObjectId Identifier03;

		public static readonly Primitives.ObjectId Identifier04;

		public static readonly Primitives.ObjectId Identifier05;

		public static readonly Primitives.ObjectId Identifier06;

		public static readonly Primitives.ObjectId Identifier07;

		public static readonly Primitives.ObjectId Identifier08;

		public static readonly Primitives.ObjectId Identifier09;

		public static readonly Primitives.ObjectId Identifier10;

		public static readonly Primitives.ObjectId Identifier11;

		public static readonly Primitives.ObjectId Identifier12;

		public static readonly Primitives.ObjectId Identifier13;

		public static readonly Primitives.ObjectId Identifier14;

		public static readonly Primitives.ObjectId Identifier15;

		public static readonly Primitives.ObjectId Identifier16;

		public static readonly Primitives.ObjectId Identifier17;

		public static readonly Primitives.ObjectId Identifier18;

		public static readonly Primitives.ObjectId Identifier19;

		public static readonly Primitives.ObjectId Identifier20;

		public static readonly Primitives.ObjectId Identifier21;

		public static readonly Primitives.ObjectId Identifier22;

		public static readonly Primitives.ObjectId Identifier23;

		/// <summary>
		/// The runtime runs this constructor exactly once, before the first access to any field of
		/// the class, and blocks other threads until it finishes. If Strings.Decode or the ObjectId
		/// constructor throws for any entry, the whole type fails to initialize. Every later access
		/// to any field then raises TypeInitializationException, not only access to the field whose
		/// value failed.
		/// </summary>
		static IdentifierTable()
		{
			// Each assignment is independent of the others: the literal is decoded first, and the
			// resulting string is handed to the ObjectId constructor, which produces the stored
			// value.
			IdentifierTable.Identifier01 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQA="));
			IdentifierTable.Identifier02 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMgA="));
			IdentifierTable.Identifier03 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMgAuADEA"));
			IdentifierTable.Identifier04 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMgAuADEALgAxAA=="));
			IdentifierTable.Identifier05 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMwA="));
			IdentifierTable.Identifier06 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAyAA=="));
			IdentifierTable.Identifier07 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAyAC4AMgA="));
			IdentifierTable.Identifier08 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAA=="));
			IdentifierTable.Identifier09 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgA="));
			IdentifierTable.Identifier10 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADEA"));
			IdentifierTable.Identifier11 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADIA"));
			IdentifierTable.Identifier12 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADMA"));
			IdentifierTable.Identifier13 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADQA"));
			IdentifierTable.Identifier14 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADIAMQA="));
			IdentifierTable.Identifier15 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADIAMgA="));
			IdentifierTable.Identifier16 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADIAMwA="));
			IdentifierTable.Identifier17 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADIANAA="));
			IdentifierTable.Identifier18 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADQAMQA="));
			IdentifierTable.Identifier19 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADQAMgA="));
			IdentifierTable.Identifier20 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADQAMwA="));
			IdentifierTable.Identifier21 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQAzAC4AMgAuADQANAA="));
			IdentifierTable.Identifier22 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQA0AA=="));
			IdentifierTable.Identifier23 = new Primitives.ObjectId(Strings.Decode("MQAuADMALgA2AC4AMQAuADQALgAxAC4AMQAxADUAOQAxAC4AMQA0AC4AMQA="));
		}
	}
}
