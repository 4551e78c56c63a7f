/*
 * Holds one stylesheet entry: its kind, number, name, optional priority and additive flag, plus a
 * full set of character, paragraph, row and section formats. Parsing fills the kind and number
 * through Dispatch, and Render writes the entry back as one RTF group. Only the format matching
 * the style kind is written, so the other three are carried but not rendered.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    //==================================================
    //! Describes a single stylesheet entry.
    //==================================================
    
    internal class RtfStyle : RtfRenderable
    {
        /// <summary>
        /// All four formats are created in the constructor. Only CharFormat can be replaced from
        /// outside, through its setter.
        /// </summary>
        private RtfCharFormat charFormat;
        private RtfParagraphFormat paragraphFormat;
        private RtfRowFormat rowFormat;
        private RtfSectionFormat sectionFormat;
        /// <summary>
        /// These fields are internal, so code elsewhere in the assembly can set them without going
        /// through Dispatch.
        /// </summary>
        internal int number;
        internal RtfStyleType styleType;
        internal string styleName;
        /// <summary>
        /// Null means no priority, and Render then omits the priority keyword.
        /// </summary>
        internal int? sPriority;
		private bool _additive;
		
		
        
		//==================================================		
		//! Gets a reference to character formatting.
		//==================================================		

        public RtfCharFormat CharFormat
        {
            get
            {
                return charFormat;
            }
            set
            {
                charFormat = value;
            }
        }

		//==================================================		
		//! Gets a reference to paragraph formatting.
		//==================================================		

        public RtfParagraphFormat ParagraphFormat
        {
            get
            {
                return paragraphFormat;
            }
        }

        public RtfRowFormat RowFormat
        {
            get
            {
                return rowFormat;
            }
        }

        public RtfSectionFormat SectionFormat
        {
            get
            {
                return sectionFormat;
            }
        }
        
        public int Number
        {
            get
            {
                return number;
            }
        }

		//==================================================		
		//! Gets a type of the style.
		//==================================================		

        public RtfStyleType StyleType
        {
            get
            {
                return styleType; 
            }
        }
                
		//==================================================		
		//! Gets the current style name.
		//==================================================		
		
        public string StyleName
        {
            get
            {
                return styleName;
            }
        }
		
		public bool Additive
		{
			get
			{
				return _additive;
			}
			set
			{
				_additive = value;
			}
		}

		internal RtfStyle()
		{
			charFormat = new RtfCharFormat();
			paragraphFormat = new RtfParagraphFormat();
			rowFormat = new RtfRowFormat();
			sectionFormat = new RtfSectionFormat();
			sPriority = null;
			_additive = false;
		}

        /// <summary>
        /// Chains to the parameterless constructor first, so the formats exist before the type,
        /// number and name are set.
        /// </summary>
        internal RtfStyle(RtfStyleType type, int number, string name) : this()
        {
            styleType = type;
            this.number = number;
            styleName = name;
        }
        
		//#####################################################
		//###################### PARSE END ####################
		//###################### R-E-N-D-E-R ##################
		//#####################################################
		
        internal void Dispatch(RtfKeyword keyword, int value)
        {
            // Each style-kind keyword sets both the kind and the number, so the last one seen
            // wins. Example: the cs keyword with value 5 makes a Character style numbered 5.
            // Keywords not listed here are ignored.
            if (Object.ReferenceEquals(keyword, RtfKeyword.kw_s))
            {
                styleType = RtfStyleType.Common;
                number = value;
                return;
            }
            if (Object.ReferenceEquals(keyword, RtfKeyword.kw_cs))
            {
                styleType = RtfStyleType.Character;
                number = value;
                return;
            }
            if (Object.ReferenceEquals(keyword, RtfKeyword.kw_ts))
            {
                styleType = RtfStyleType.Table;
                number = value;
                return;
            }
            if (Object.ReferenceEquals(keyword, RtfKeyword.kw_ds))
            {
                styleType = RtfStyleType.Section;
                number = value;
                return;
            }
			// The additive keyword only turns the flag on; nothing in Dispatch turns it off.
			if (Object.ReferenceEquals(keyword, RtfKeyword.kw_additive))
            {
                _additive = true;
                return;
            }            
        }
		
		//============================================================
		//! Renders the object
		//============================================================
		
		internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_groupbegin.Render(sb);
            // Formats write into the shared state while rendering. Saving first and restoring
            // before the group closes discards those changes, so later output is not affected.
            state.Save();
            // Example: a Common style numbered 3 writes the s keyword with 3, followed by its
            // paragraph properties; a Table style writes ts with its row properties instead.
            switch (StyleType)
            {
                case RtfStyleType.Common:
                    RtfKeyword.kw_s.Render(sb, Number, true);
                    ParagraphFormat.Render(state, sb);
                    break;
                case RtfStyleType.Character:
                    RtfKeyword.kw_cs.Render(sb, Number, true);
                    CharFormat.Render(state, sb);
                    break;
                case RtfStyleType.Section:
                    RtfKeyword.kw_ds.Render(sb, Number, true);
                    SectionFormat.Render(state, sb);
                    break;
                case RtfStyleType.Table:
                    RtfKeyword.kw_ts.Render(sb, Number, true);
                    RowFormat.Render(state, sb);
                    break;
            }
			
			RtfKeyword.kw_additive.Render(sb, _additive);    
			if(sPriority != null)
			{
				RtfKeyword.kw_spriority.Render(sb, sPriority.Value, true);    
			}
			
            // The name follows a space and ends with the semicolon that closes a stylesheet entry
            // in RTF. The name is appended as is, without the escaping RtfText applies.
            sb.Append(string.Format(" {0};", StyleName));
            
            state.Restore();            
            RtfKeyword.kw_groupend.Render(sb);
        }
    }
}
