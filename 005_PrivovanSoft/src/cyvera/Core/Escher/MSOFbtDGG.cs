/*
 * Keeps the drawing-group record's table of shape-id clusters, one item per drawing and cluster,
 * together with running counters, and writes them out as an 0xF006 record. RegisterDrawing issues
 * drawing ids by incrementing FCidcl. GetShapeId finds a cluster for the drawing that still has
 * room, or appends a new one, and derives the id from the cluster's position and its own counter.
 * FMaxSpid and FSpidCur are kept in step with every id handed out, and AddData serializes the
 * counters ahead of the list.
 */
using System;

namespace cyvera.Core.Escher
{
	public class MSOFbtDGG:MSOFbt
	{
		
		private MSOFbtDGGList FList;
		/// <summary>
		/// Updated in GetShapeId whenever a newly issued id exceeds it. AddData writes it plus one.
		/// </summary>
		private uint FMaxSpid;                               // the maximum shape id ever used throughout the document. 
		private uint FSpidCur;
		private uint FCidcl;
		
		public MSOFbtDGG()
		{
            FList = new MSOFbtDGGList();			
		}
		
		public override int GetSize()
		{
			int Result  = 0;
			if (Count > 0)
				Result = 24 + FList.Size;
			return Result;
		}
		
		public int Count
		{
            get
            {
                return FList.Count;
            }

		}
		
		internal void DeleteDrawing(UInt16 ADrawingId)
		{
			// Only the first matching item is removed. FCidcl is lowered only when the deleted id
			// is the most recently issued one.
			if ((Count > 0) && (ADrawingId != 0))
				for (int FIndex = 0; FIndex < (int)Count; FIndex ++)
					if ((FList[FIndex].DgId == ADrawingId))
					{
						FList.Delete(FIndex);
						if ((FCidcl > 0) && (ADrawingId == FCidcl))
							FCidcl -= 1;
						break;
					}
					
		}
		
		private int GetIndexByDrawing(UInt16 ADrawingId)
		{
			int Result  = - 1;
			int FCount  = (int)Count;
			for (int FIndex = 0; FIndex < FCount; FIndex ++)
				if ((FList[FIndex].DgId == ADrawingId) && (FList[FIndex].SpidCur < 1024))
				{
					Result = FIndex;
					break;
				}
			return Result;
		}
		
		public override int AddData(Blob data)
		{
            int Result = 0;
			int Size1  = Size;
			if (Size1 > 0)
			{
				MSOHeader.AddHeader(data, 0, 0, 0xF006, (uint)(Size1 - 8));
				data.AddLong((uint)((int)FMaxSpid + 1));
				data.AddLong((uint)((int)Count + 1));
				data.AddLong(FSpidCur);
				data.AddLong(FCidcl);
				FList.AddData(data);
			}
			Result = 1;
			return Result;
		}
		
		public override int Parse(MSOHeader header, BlobList datalist, uint offset, uint DataLength)
		{
            FHeader = new MSOHeader(header);
			// The 16 bytes of counters are skipped; only the list is parsed from what follows.
			return FList.Parse(datalist, offset + 16, DataLength - 16);
		}
		
		public int RegisterDrawing(ref UInt16 ADrawingId)
		{
			int Result  = 0;
			FCidcl += 1;
			ADrawingId = (UInt16)FCidcl;
			Result = 1;
			return Result;
		}
		
		public uint GetShapeId(UInt16 ADrawingId)
		{
			 uint Result;
            int idx;
            MSOFbtDGGItem Item;
           
            idx = GetIndexByDrawing(ADrawingId);

            if (idx < 0)
            {
                Item = new MSOFbtDGGItem(ADrawingId);
                idx = (int)Count;
                FList.Add(Item);
            }
            // The id is the 1024-block for position idx plus 1, offset by the item's counter. For
            // example, idx 0 with SpidCur 0 gives 1024, and idx 1 with SpidCur 5 gives 2053.
            Result = (uint)((idx + 1) * 1024) + FList[idx].SpidCur;
            FList[idx].SpidCur += 1;
			if (Result > FMaxSpid)
				FMaxSpid = Result;
			FSpidCur += 1;
			return Result;
		}
		
	}
}
