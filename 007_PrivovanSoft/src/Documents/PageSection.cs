/*
 * Models a page-level document element holding page size, four margins, a font table and column
 * settings, and owning a list of section-node children. Values start from fixed defaults. They can
 * be changed through the setters or by a reader through SetSettingValue, and BuildSection copies
 * them into each new child. All output goes through RenderTo, which writes header markers, the
 * font table, the column settings, the size and margin values, and then every child section in
 * order. BuildText and WriteText wrap that call, and ReadFromFile and SaveToFile wrap the stream
 * methods with a file they close in a finally block.
 */
namespace Documents {
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The value of base QnRgYGaoH() serves as the number of children, and LastChild and RenderTo
    /// index children against it.
    /// </summary>
    internal class PageSection
        : U9hANT2V32wDaDyqOAr.ElementBase
    {
        /// <summary>
        /// Page size and margins are plain ints with no range checks; SetDefaults, the setters and
        /// SetSettingValue all write them directly.
        /// </summary>
        private int pageWidth;
        private int pageHeight;
        private int marginTop;
        private int marginBottom;
        private int marginLeft;
        private int marginRight;
        /// <summary>
        /// Written out by RenderTo through GetPageProperties, before the column settings.
        /// </summary>
        private Fonts.FontTable fontTable;
        private qBWuio2by7pSs3DH32y.ColumnSettings columnSettings;

        #region Constructors
        /// <summary>Creates a page section with the default page size and margins.</summary>
        public PageSection()
        {
            this.blp = Configuration.DefaultValues.ijqL0uTL3;
            this.fontTable = new Fonts.FontTable();
            this.columnSettings = new qBWuio2by7pSs3DH32y.ColumnSettings();
            // SetDefaults runs after the font table and column settings exist, and it touches only
            // the six integer fields.
            this.SetDefaults();
        }
        #endregion
        #region Accessors

        /// <summary>Returns the last child section.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public wTO0cVabjDRsSnjj1fF.SectionNode LastChild()
        {
            // Reads the child at index QnRgYGaoH() minus one and casts it to SectionNode; with one
            // child that is index 0.
            return (wTO0cVabjDRsSnjj1fF.SectionNode)ZsQ4pqy6t(base.QnRgYGaoH()-1);
        }

        /// <summary>Returns the page width.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetPageWidth()
        {
            return this.pageWidth;
        }

        /// <summary>Sets the page width.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageWidth(int a)
        {
            this.pageWidth = a;
        }

        /// <summary>Returns the page height.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetPageHeight()
        {
            return this.pageHeight;
        }

        /// <summary>Sets the page height.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetPageHeight(int a)
        {
            this.pageHeight = a;
        }

        /// <summary>Returns the top margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMarginTop()
        {
            return this.marginTop;
        }

        /// <summary>Sets the top margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMarginTop(int a)
        {
            this.marginTop = a;
        }

        /// <summary>Returns the bottom margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMarginBottom()
        {
            return this.marginBottom;
        }

        /// <summary>Sets the bottom margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMarginBottom(int a)
        {
            this.marginBottom = a;
        }

        /// <summary>Returns the left margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMarginLeft()
        {
            return this.marginLeft;
        }

        /// <summary>Sets the left margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMarginLeft(int a)
        {
            this.marginLeft = a;
        }

        /// <summary>Returns the right margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMarginRight()
        {
            return this.marginRight;
        }

        /// <summary>Sets the right margin.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMarginRight(int a)
        {
            this.marginRight = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Fonts.FontTable GetPageProperties()
        {
            return this.fontTable;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public qBWuio2by7pSs3DH32y.ColumnSettings GetColumnSettings()
        {
            return this.columnSettings;
        }
        #endregion 
        #region Mutators

        private void SetDefaults()
        {
            // Defaults are width 12240 and height 15840, top and bottom margins 1800, and left and
            // right margins 1440.
            this.SetPageWidth(12240);
            this.SetPageHeight(15840);
            int horizontalMargin;
            // The chained assignment stores 1800 in the local for the bottom margin and reuses the
            // same value for the top margin.
            this.SetMarginBottom(horizontalMargin = 1800);
            this.SetMarginTop(horizontalMargin);
            int verticalMargin;

            this.SetMarginRight(verticalMargin = 1440);
            this.SetMarginLeft(verticalMargin);
        }
        /// <summary>Reads the section content from the stream.</summary>
        public void ReadFromStream(Stream p0) 
        {
            // The reader receives this section object itself, and the stream stays with the
            // caller; it is not closed in this method.
            al.SectionReader dStream = new al.SectionReader(p0);
            dStream.bLOhO6MLB(this);
        }

        public void ReadFromFile(string p0) 
        {
            // FileMode.Open throws if the path does not exist, and the finally block closes the
            // stream even when reading throws.
            FileStream outFile = new FileStream(p0, FileMode.Open,
                FileAccess.Read);
            try 
            {
                this.ReadFromStream(outFile);
            } 
            finally 
            {
                outFile.Close();
            }
        }

        public StringBuilder BuildText() 
        {
            // A fresh WriteContext bound to this section is primed with the same chunk type that
            // RenderTo writes right after its opening marker. The whole section is then rendered
            // into a new builder.
            Rendering.WriteContext gs = new Rendering.WriteContext(this);
            gs.ZWvkXbqpb(Markers.ChunkType.K49SY2vxfP);               
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            this.RenderTo(gs, sb);
            return sb;
        }
        
        /// <summary> Saves the content of the page to an output stream.
        /// </summary>
        /// <param name="p0">the byte stream</param>
        public void WriteText(Stream p0) 
        {
            // Repeats the BuildText steps before writing, so both methods produce the same text
            // for the same state.
            Rendering.WriteContext gs = new Rendering.WriteContext(this);
            gs.ZWvkXbqpb(Markers.ChunkType.K49SY2vxfP);                
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            this.RenderTo(gs, sb);
            // The builder is copied into a char array and written one byte per char, so the stream
            // receives exactly sb.Length bytes.
            char[] c = new char[sb.Length];
            sb.CopyTo(0, c, 0, sb.Length);
            for (int i = 0; i < c.Length; i++)
                p0.WriteByte((byte)c[i]);
        }

        public void SaveToFile(string p0) 
        {
            // FileMode.Create replaces any existing file, and the finally block closes the file
            // even if writing throws.
            FileStream outFile = new FileStream(p0, FileMode.Create,
                FileAccess.Write);
            try 
            {
                this.WriteText(outFile);
            } 
            finally 
            {
                outFile.Close();
            }
        }
        #endregion
        #region Public Methods

        /// <summary> Creates a section node with this page's size and margins
        /// and adds it as a child.
        /// </summary>
        public wTO0cVabjDRsSnjj1fF.SectionNode BuildSection() 
        {
            // Each of the six values is read once through the getters and passed by value to the
            // node's ecn() object, so later changes to this page do not reach nodes already built.
            wTO0cVabjDRsSnjj1fF.SectionNode np = new wTO0cVabjDRsSnjj1fF.SectionNode();

            np.ecn().EtF4NwCou(this.GetPageWidth());
            np.ecn().NtEm0WyrZ(this.GetPageHeight());
            np.ecn().RsItaB1YM(this.GetMarginTop());
            np.ecn().bLOhO6MLB(this.GetMarginBottom());
            np.ecn().FhH7rSwlE(this.GetMarginLeft());
            np.ecn().dhj(this.GetMarginRight());

            // Attaching the node makes it one of the children that RenderTo writes and that
            // LastChild can return.
            this.UweMo0A1x(np);

            return np;
        }

        #endregion
        #region Internal Methods
        internal void SetSettingValue(Markers.ChunkType p0, int p1)
        {
            // Maps a chunk type read from input to one field, bypassing the setters; any other
            // chunk type is ignored without error.
            if (p0 == Markers.ChunkType.OknSMAltWU)
            {
                this.pageWidth = p1;
            }
            else if (p0 == Markers.ChunkType.PG1SkPqepd)
            {
                this.pageHeight = p1;
            }
            else if (p0 == Markers.ChunkType.WAZSSRdv1a)
            {
                this.marginTop = p1;
            }
            else if (p0 == Markers.ChunkType.p4hSrUsvKf)
            {
                this.marginBottom = p1;
            }
            else if (p0 == Markers.ChunkType.chw)
            {
                this.marginLeft = p1;
            }
            else if (p0 == Markers.ChunkType.qiyS4dY7H1)
            {
                this.marginRight = p1;
            }
        }
        #endregion
        #region Overrides from Member
        internal override void RenderTo(Rendering.WriteContext p0, StringBuilder p1)
        {
            // Writes the opening marker, then two chunk types with the values 1 and 0, then a
            // newline before the font table.
            Markers.ChunkType.cia.xSnrL0YEm(p1);
            Markers.ChunkType.K49SY2vxfP.jW2YBYxKv(p1, 1, true);
            Markers.ChunkType.jdqSsAX8WI.jW2YBYxKv(p1, 0, true);            
            p1.Append('\n');
            // The font table is written before the column settings, and both come before the size
            // and margin values.
            this.GetPageProperties().WriteRtf(p0, p1);
            this.GetColumnSettings().EJ8nEvuoio(p0, p1);
            Markers.ChunkType.bHnS23m2un.xSnrL0YEm(p1);
            Markers.ChunkType.oEkSg14sXK.jW2YBYxKv(p1, 1, true);
            // Size and margins use the same chunk types that SetSettingValue recognises, written
            // in width, height, top, bottom, left, right order.
            Markers.ChunkType.OknSMAltWU.rcbkpAqnm(p1, this.GetPageWidth());
            Markers.ChunkType.PG1SkPqepd.rcbkpAqnm(p1, this.GetPageHeight());
            Markers.ChunkType.WAZSSRdv1a.rcbkpAqnm(p1, this.GetMarginTop());
            Markers.ChunkType.p4hSrUsvKf.rcbkpAqnm(p1, this.GetMarginBottom());
            Markers.ChunkType.chw.rcbkpAqnm(p1, this.GetMarginLeft());
            Markers.ChunkType.qiyS4dY7H1.rcbkpAqnm(p1, this.GetMarginRight());
            for (int i = 0; i < base.QnRgYGaoH(); i++)
            {
                wTO0cVabjDRsSnjj1fF.SectionNode section = (wTO0cVabjDRsSnjj1fF.SectionNode)this.jW2YBYxKv(i);
                section.RenderTo(p0, p1);
                // A separator goes only between children: with three children the loop writes two
                // separators and none after the last.
                if (i < base.QnRgYGaoH() - 1)
                {
                    p1.Append(Markers.ChunkType.mt4Sx5DrsG);
                }
            }
            // The closing marker is written even when there are no children.
            p1.Append(Markers.ChunkType.NIhSWJns70);
        }
        #endregion
    }

}
