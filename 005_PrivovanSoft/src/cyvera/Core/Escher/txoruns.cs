namespace cyvera.Core.Escher
{ 
    using System;
    using System.Collections;

	/// <summary>
	///<para>Holds the text and the formatting runs of a TXO (text object) Escher record.</para>
	///</summary>
	public class TXORuns
	{
		private string guessText		= string.Empty;  //text value of TXO
		private MSODrawing owner;                           //pointer to the parent class MSODrawing (we use it for font-indexes control).
		private ArrayList  runs;
		private UInt16 xHeight;
		private UInt16 xOrient;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="adrawing">Parent class of MSODrawing.</param>
		public TXORuns(MSODrawing adrawing)
		{
			owner		=adrawing;
			runs		=new ArrayList();
			xHeight		=0x0012;
			xOrient		=0;
		}

		/// <summary>
		/// Return the datasize of this class.
		/// </summary>
		/// <returns>Datasize of this class</returns>
		public int GetDataSize()
		{
			if(guessText==null)	guessText=string.Empty;

			// Empty text writes no run data, matching Store, which returns before the CONTINUE
			// records.
			if(guessText.Length==0)	return 0;

			int count	=runs.Count;
			// At least two runs are always written, because Store pads the list to two; 8 bytes
			// each, e.g. 3 runs give 24.
			if(count<2) count=2;
			return count*8;
		}

		private void Clear()
		{
			runs		=new ArrayList();
		}

		private void Add(UInt16 astart, UInt16 afontindex)
		{
			// Indexes 5 and above shift down by one, so stored index 5 and 4 both map to 4; Store
			// converts back through the owner.
			if(afontindex>=5) afontindex-=1;
			runs.Add(new TXORunsItem(astart,afontindex ));
			owner.RegisterFont(afontindex);
		}
		
		/// <summary>
		/// Reads 8-byte run entries (start, font index, 4 unused bytes); a trailing fragment
		/// shorter than 8 bytes is ignored.
		/// </summary>
		private void Parse(Blob data)
		{
			Clear();
			for(int i=0;data.DataLength-i>=8;i+=8)
			{
				Add(data.GetWord(i),data.GetWord(i+2));
			}
		}

		/// <summary>
		///<para>Parses the class data.</para>
		///</summary>
		/// <param name="datalist">List of all Escher's Blobs for this record.</param>
		/// <param name="ADecrypt">Indication of whether the data must be decrypted.</param>
		public int Parse(BlobList datalist,bool ADecrypt)
		{
			int result=-1;
			if(datalist==null)	return result;
			// Needs at least the header blob and the text blob; the run blob is optional.
			if(datalist.Count<=1)	return result;

			Blob data;
			data		=((Blob)datalist[0]);
			xHeight	=data.GetWord(0);
			xOrient	=data.GetWord(2);
			
			data		=((Blob)datalist[1]);
			if(ADecrypt) EscherTools.DataDecrypt(data);
			// Bit 0 of the first byte marks UTF-16 text; otherwise the bytes are single-byte
			// characters.
			if((data.GetByte(0) & 1) == 1)
			{
				guessText		=data.GetWideString(1,data.DataLength-1);
			}
			else
				guessText			=data.GetAnsiString(1,data.DataLength-1);
			
			if(datalist.Count>=3) Parse((Blob)datalist[2]);

			result	=1;
			return result;
		}

		/// <summary>
		/// Flush Blob.
		/// </summary>
		/// <param name="data">Current Blob.</param>
		/// <param name="datalist">The destination list of Blobs.</param>
		protected void Flush(Blob data,BlobList datalist)
		{
			if(data.DataLength>0)
			{
				// Patches the length word at offset 2 with the body size, excluding the 4-byte
				// type and length header.
				data.SetWord((UInt16)(data.DataLength-4),2);
				datalist.Append(data);
				data.Reset();
			}
		}
		
		/// <summary>
		/// Stores the class data for writing in an Excel file.
		/// </summary>
		/// <param name="data">Current Blob.</param>
		/// <param name="datalist">List of all Escher's Blobs for this record.</param>
		/// <param name="AEncrypt">Indication of whether the data must be encrypted.</param>
		public int Store(Blob data,BlobList datalist,bool AEncrypt)
		{
			//escher header of TXO is 18 byte
			int xRecLen	=18;
			int xTextLen	=guessText.Length;
			//sub record
			data.AddWord(0x01B6);		//TXO escher type
			data.AddWord(xRecLen);		//escher record length
			data.AddWord(xHeight);	//0x0012
			data.AddWord(xOrient);		//0x0000
			data.AddWord(0);				//must be zeros
			data.AddLong(0);				//must be zeros
			data.AddWord(xTextLen);		//length of the text
			data.AddWord(GetDataSize());		//data length of the runlist
			data.AddLong(0);				//must be zeros
			Flush(data,datalist);

			//store sub-record of one CONTINUE record
			//the CONTINUE record is mandatory if the text is not empty
			if(xTextLen<=0) return 1;

			// Text is always written as UTF-16: 1 flag byte plus 2 bytes per char, plus the 4-byte
			// header, e.g. "abc" gives 11 and a body length of 7.
			xRecLen	=5+xTextLen*2;			//this is the data length !
			data.AddWord(0x003C);		//CONTINUE record type
			data.AddWord(xRecLen - 4);		//this is the header length

			data.AddByte(0x1);			//this is the Unicode indication byte
			data.AddWideString(guessText);		//text with UTF16 enconding
			if(AEncrypt) EscherTools.DataEncrypt(data);
			Flush(data,datalist);

			//store sub-record of CONTINUE record
			xRecLen	= GetDataSize() + 4; // this is the data and header
			data.AddWord(0x003C);		//CONTINUE record type
			data.AddWord(xRecLen - 4);		//this is the header length

			TXORunsItem item;
			int n=runs.Count;
			// Pads to a first run at 0 and a closing run at the text length, which also registers
			// font 0 with the owner.
			if(n<1)
			{
				Add(0,0);++n;
			}
			if(n<2)
			{
				Add((UInt16)xTextLen,0);++n;
			}
			for(int i=0;i<n;++i)
			{
				item=(TXORunsItem)runs[i];
				data.AddWord(item.Start);
				data.AddWord(owner.FontIndexToFormattingRun(item.Fontindex));
				data.AddLong(0);
			}
			Flush(data,datalist);
			
			return 1;
		}
		
		/// <summary>
		/// Overwrites the Text property and adjusts the formatting runs to the new text.
		/// </summary>
		/// <param name="astr">New value of the Text.</param>
		private void SetText(string astr)
		{
			int n	=runs.Count;
			if(astr==null)	astr=string.Empty;
			if(n<2)
			{
				guessText=astr;
				return;
			}
			TXORunsItem item=(TXORunsItem)runs[n-1];
			// Appended text keeps the runs; only the closing run moves to the new end.
			if(astr.StartsWith(guessText))
			{
				item	  .Start=(ushort)astr.Length;
				guessText=astr;
				return;
			}
			if(guessText.StartsWith(astr))
			{
				int newstart=astr.Length;
				int idx=0;
				// Finds the last run starting before the cut; later runs are dropped except one,
				// which becomes the closing run at the new length.
				for(int i=0;i<n;++i)
				{
					item=(TXORunsItem)runs[i];
					if(item.Start>=newstart) break;
					idx=i;
				}
				for(int i=n-1;i>idx+1;--i)
				{
					runs.RemoveAt(i);
				}
				n=runs.Count;
				item=(TXORunsItem)runs[n-1];
				item.Start=(ushort)newstart;
				guessText=astr;
				return;
			}

			// Unrelated text resets formatting to font 0 over the whole string.
			int l=astr.Length;
			Clear();
			Add(0,0);++n;
			Add((ushort)l,0);++n;
			guessText=astr;
		}
		public string Text	{get {if(guessText!=null) return guessText; return string.Empty;} set{ SetText(value); } }
    }
}
