/*
 * Holds one 6-byte property option: a 16-bit word packing a 14-bit id with two flag bits, followed
 * by a 32-bit value. The stream constructor splits the word into id and flags, and ToBytes packs
 * them back in the same layout.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace cyvera
{
	internal class OptionEntry
	{
		private ushort FId;

		private bool FBlipId;

		private bool FComplex;

		private uint FValue;

		public PropertyId Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (PropertyId)FId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FId = (ushort)value;
			}
		}

		public bool IsBlipId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FBlipId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FBlipId = value;
			}
		}

		public bool IsComplex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FComplex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FComplex = value;
			}
		}

		public uint Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FValue = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OptionEntry()
		{
			RuntimeInitializer.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OptionEntry(BinaryReader AStream)
		{
			RuntimeInitializer.Initialize();
			ushort num = AStream.ReadUInt16();
			// Example: word 0xC005 gives id 5 with both flags set.
			FId = (ushort)(num & 0x3FFF);
			FBlipId = (num & 0x4000) != 0;
			FComplex = (num & 0x8000) != 0;
			FValue = AStream.ReadUInt32();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ToBytes()
		{
			byte[] array = new byte[6];
			// The id is masked to 14 bits so adding the flag bits cannot carry into each other,
			// e.g. id 5 with both flags gives 5 + 16384 + 32768 = 0xC005.
			ushort val = (ushort)((ushort)Id & 0x3FFF);
			if (IsBlipId)
			{
				val += 16384;
			}
			if (IsComplex)
			{
				val += 32768;
			}
			// BitConverter uses the machine's byte order, while BinaryReader always reads
			// little-endian, so the two layouts agree on little-endian machines.
			BitConverter.GetBytes(val).CopyTo(array, 0);
			BitConverter.GetBytes(Value).CopyTo(array, 2);
			return array;
		}
	}
}
