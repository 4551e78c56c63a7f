/*
 * Holds a cell comment, with its text, author, visibility and row and column. WriteTo turns it
 * into drawing records. It builds one container holding, in order, a shape record, an object
 * record, an anchor, a text box and a label record. Then it adds that container to the parent. The
 * label is a FormulaCell carrying a StreamRecord with the text length. When the text is not empty,
 * it also gets a record holding the text as UTF-16 and a run-information record. Finally a
 * CellReference with the row, column, visibility and drawing id is registered with RecordWriter.
 */
using System;
using System.Text;

using RecordData;

namespace Spreadsheet.Cells
{
    internal partial class NoteCell : BiffRecord
    {
        /// <summary>
        /// Passed to the shape as its instance value.
        /// </summary>
        private const int TextBoxShapeType = 202;

        private string name;
        private string author = "Author";
        private bool  isSelected;
        /// <summary>
        /// These back Row and Column. They also back Height and Width, where Height uses
        /// columnsCount and Width uses rowsCount.
        /// </summary>
        private int columnsCount, rowsCount;
        internal bool hidden;

        public NoteCell( Worksheet parent ) :
            base( parent )
        {
            // Empty text makes the label skip its text and run records.
            name =  string.Empty;
        }

        public NoteCell()
        {
            name =  string.Empty;
        }

        internal int Row
        {
            get 
            { 
                return rowsCount;
            }
            set 
            { 
                rowsCount = value;
            }
        }

        internal int Column
        {
            get 
            { 
                return columnsCount;
            }
            set 
            { 
                columnsCount = value;
            }
        }

        public string GetText()
        {
            return name;
        }

        public void SetText( string value )
        {
            name = value;
        }

        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        public bool GetVisible()
        {
            return isSelected;
        }

        public void SetVisible( bool value )
        {
            isSelected = value;
        }

        public override void WriteTo( RecordContainer parent, uint shapeId )
        {
            RecordContainer container = RecordFactory.CreateContainer( RecordCode.Root.ShapeContainer );
            BoundRecord shape = new BoundRecord();
            shape.Parent = parent;
            RichTextRecord textBox = new RichTextRecord();
            textBox.Parent = container;
            ShapeProperty property = new ShapeProperty();
            DrawingData drawing = new DrawingData();
            property.SetData( drawing );
            textBox.AddProperty( property );
            // The id is cut to 16 bits, and that truncated value is what RegisterNote later
            // receives.
            drawing.SetId( ( ushort )shapeId );
            shape.SetVersion( 2 );
            shape.SetInstance( TextBoxShapeType );
            container.Add( shape );

            ObjectRecord objectRecord = new ObjectRecord();
            objectRecord.Parent = container;
            AddObjectProperties( objectRecord );
            container.Add( objectRecord );

            // Column 2 gives a width of 192 and row 3 gives a height of 51. Row 0 gives a height
            // of 0.
            SetBoxWidth( ( columnsCount + 1 ) * 64 );
            SetBoxHeight( rowsCount * 17 );
            SetRight( GetLeft() + 100 );
            SetBottom( GetTop() + 100 );

            container.Add( CreateAnchor() );
            container.Add( textBox );
            container.Add( GetLabelRecord( container ) );
            parent.Add( container );

            RegisterNote( drawing.GetId() );
        }

        public override int Height
        {
            get { return columnsCount * 17; }
            // Integer division: setting 40 stores 2, which reads back as 34, and Column changes
            // with it.
            set { columnsCount = ( ushort )( value / 17 ); }
        }

        public override int Width
        {
            get { return rowsCount * 64; }
            // Setting 100 stores 1, which reads back as 64, and Row changes with it.
            set { rowsCount = ( ushort )( value / 64 ); }
        }

        protected void AddObjectProperties( ObjectRecord objectRecord )
        {
            ObjectProperties properties = new ObjectProperties();
            properties.Id = ObjectKind.GroupShapeFlags;
            properties.SetValue( 131074u );
            // Adds one property with the complex and blip-id flags both turned off.
            properties.SetComplex( false );
            properties.SetBlipId( false );
            objectRecord.AddProperty( properties );
        }

        private void RegisterNote( ushort id )
        {
            CellReference sel = new CellReference();
            // Row and column are cut to 16 bits here.
            sel.Row = (ushort )Row;
            sel.Column = (ushort)Column;
            sel.SetVisible( GetVisible() );
            sel.Id = id;
            RecordWriter.Register( sel );
        }

        private FormulaCell GetLabelRecord( SheetBase parent )
        {
            FormulaCell label = new FormulaCell();
            label.Parent = parent;
            StreamRecord subrecord = new StreamRecord();
            // The length counts UTF-16 characters, not bytes.
            subrecord.SetTextLength( ( ushort )( name.Length ) );
            // 16 is the starting value, and the text path replaces it with the length of the run
            // data.
            subrecord.SetFlags( 16 );
            label.AddRecord( subrecord );

            return GetLabelRecord( label, subrecord );
        }

        private FormulaCell GetLabelRecord( FormulaCell label, StreamRecord subrecord )
        {
            // With empty text the label carries only the StreamRecord.
            if ( name.Length == 0 )
                return label;
            label.SetTextRecord( GetMultyByteInfo() );
            // The 8-byte title becomes 16 bytes here, so the flags are set to 16 again.
            byte[] subRecordRawData = ConvertToRaw(GetRawSubrecTitle() );
            label.SetRunsRecord( GetRawInfoRecord(subRecordRawData) );
            subrecord.SetFlags( ( ushort )( subRecordRawData.Length ) );
            return label;
        }

        private byte[] ConvertToRaw( byte[] rawSubTitle )
        {
            if ( rawSubTitle == null )
                return null;
            // Each 4-byte group is copied into the first half of an 8-byte slot, and the second
            // half stays zero. Leftover bytes beyond a multiple of 4 are dropped.
            int length = rawSubTitle.Length / 4;
            byte[] result = new byte[ length * 8 ];
            
            for ( int  i = 0; i < length; i ++ )
            {
                System.Array.Copy( rawSubTitle, i * 4, result, i * 8, 4 );
            }
            return result;
        }

        private  byte[] GetRawSubrecTitle()
        {
            // Builds four UInt16 values (0, 0, text length, 0) in BitConverter byte order, 8 bytes
            // in all.
            System.Collections.ArrayList outArray = new System.Collections.ArrayList( );
            outArray.AddRange( BitConverter.GetBytes( ( ushort )0 ) );
            outArray.AddRange( BitConverter.GetBytes( ( ushort )0 ) );
            outArray.AddRange( BitConverter.GetBytes( ( ushort )( name.Length ) ) );
            outArray.AddRange( BitConverter.GetBytes( ( ushort )0 )  );

            return ( byte[] )( outArray.ToArray( typeof( byte ) ) );
        }

        private RecordReader GetRawInfoRecord( byte[] rawInfo )
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            ms.Write( rawInfo, 0, rawInfo.Length );

            ms.Position = 0;
            System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
            // The record is built with code 60, and its length is the size of the run data.
            RecordReader rawSubRecord = new RecordReader( 60, rawInfo.Length, br );
            ms.Close();
            return rawSubRecord;
        }

        private RecordReader GetMultyByteInfo()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // A leading flag byte comes before the text. For "Hi" the total is 1 + 4 = 5 bytes,
            // which matches the length given below.
            byte[] b = {1};
            ms.Write( b, 0, 1);

            // encode in Unicode Little endian
            byte[] name = Encoding.Unicode.GetBytes(this.name);

            ms.Write( name, 0, name.Length);
            
            ms.Position = 0;

            System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
            RecordReader record = new RecordReader( 60, ( this.name.Length * 2 + 1 ), br );

            ms.Close();

            return record;
        }
    }

}
