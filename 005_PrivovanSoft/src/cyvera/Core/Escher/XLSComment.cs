/*
 * Exposes a cell comment backed by an MSOShapeTextBox. Row, column, text and visibility read and
 * write straight through to that text box. Shape returns an XLSShape wrapped around the same text
 * box.
 */
namespace cyvera.Core.Escher 
{    
    public class XLSComment : IComment
    {    
        private MSOShapeTextBox m_TextBox;
        private XLSShape _shape;

        internal XLSComment( MSOShapeTextBox a_interface )
        {        
            m_TextBox = a_interface;
            // Built once here, so every Shape read returns the same wrapper over the text box.
            _shape = new XLSShape( a_interface, null );
        }

        /// <summary>
        /// <see cref="IComment.Row"/>
        /// </summary>
        public int Row
        {  
            get{ return m_TextBox.Row; }
        }
        
        /// <summary>
        /// <see cref="IComment.Column"/>
        /// </summary>
        public int Column
        {  
            get{ return m_TextBox.Col; }
        }
        /// <summary>
        /// Gives internal code the text box this comment edits, so changes made through either one
        /// show in the other.
        /// </summary>
        internal MSOShapeTextBox Get_interface(){return m_TextBox;}
		/// <summary>
		/// In an unchecked context the ushort cast keeps only the low 16 bits, so -1 becomes 65535.
		/// </summary>
		internal void SetRow( int val ){ m_TextBox.Row = (ushort)val; }
		internal void SetColumn( int val ){ m_TextBox.Col = (ushort)val; }
        /// <summary>
        /// <see cref="IComment.Text"/>
        /// </summary>
        public string Text
        {  
            get{ return m_TextBox.Text; }
			set{ m_TextBox.Text = value; }
        }
        /// <summary>
        /// <see cref="IShape.Visible"/>
        /// </summary>
        public bool Visible
        {  
            get{ return m_TextBox.Visible; }
			set{ m_TextBox.Visible = value; }
        }    
		/// <summary>
		/// <see cref="IComment.Shape"/>
		/// </summary>
		public IShape Shape
		{
			get	{ return _shape;
            }
		}
    }
}
