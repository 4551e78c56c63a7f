using System;
using System.Collections;

namespace cyvera
{
	public class Table
	{
		public int flag
		{
			get{ return m_flag; }
			set{ m_flag = value; }
		}							//flag of that raw - it's to merge cells.
        public int intbl
        {
            get { return m_intbl; }
            set { m_intbl = value; }
        }
        public int view12 = 0;
		// flag of that raw - last symbol, end of a table. Need it, because a cells of table controls attribute "in table", but it's last cell out of table	

		private int m_flag;
        private int m_intbl;

		public ArrayList arTrow;
		public Cell tmpCell;
		public Cell rowParameters;

		public float bx;
		public float by;
		

		public int rn;		//Row number(count)
		public int cn;		//Cell number(count)

		public int r;		//Row now
		public int c;		//Cell now
		
		public double[] pad = new double[4];

		public int rh;		//Row height
		
		public int posStartTbl;	//position for table start

		public int posEndRow;	//position for row start
	    		

		
		public Table()
		{	
			arTrow = new ArrayList();
			tmpCell = new Cell();
			rowParameters = new Cell();		
			Clear();
		}


		public void Clear()
		{
            arTrow.Clear();
            rowParameters.Clear();
            tmpCell.Clear();

            rn				= 0;	//Row number(count)	
            cn				= 0;	//Cell number(count)
		
            r				= -1;	//Row now
            c				= -1;	//Cell now
		
            rh				= 0;	//Row height
		
            flag			= -1;
            intbl			= 0;
		
            for (int i = 0; i < 4; i++)
                pad[i] = 0;

            posStartTbl		= -1;
            posEndRow		= 0;
		}
		

        /// <summary>
        /// Copy one table to another without direct reference
        /// </summary>
        /// <param name="tbl">DEstination table</param>
        public void TableCopy(Table tbl)
		{
            tbl.bx = this.bx;
            tbl.by = this.by;

            tbl.rn = this.rn;
            tbl.cn = this.cn;

            tbl.r = this.r;
            tbl.c = this.c;

            tbl.rh = this.rh;

            tbl.flag = this.flag;
            tbl.view12 = this.view12;
            tbl.intbl = this.intbl;

            for (int i = 0; i < 4; i++)
                tbl.pad[i] = this.pad[i];

            tbl.posStartTbl = this.posStartTbl;
            tbl.posEndRow = this.posEndRow;

            //Clean table
            tbl.arTrow.Clear();

            //club the parameters
            for (int R = 0; R < this.arTrow.Count; R++)
            {
                tbl.arTrow.Add(new ArrayList());
                for (int C = 0; C < ((ArrayList)this.arTrow[R]).Count; C++)
                {
                    ((ArrayList)tbl.arTrow[R]).Add(new Cell());

                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).x1 = ((Cell)((ArrayList)this.arTrow[R])[C]).x1;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).x2 = ((Cell)((ArrayList)this.arTrow[R])[C]).x2;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).y1 = ((Cell)((ArrayList)this.arTrow[R])[C]).y1;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).y2 = ((Cell)((ArrayList)this.arTrow[R])[C]).y2;

                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).brdr = ((Cell)((ArrayList)this.arTrow[R])[C]).brdr;

                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).mrg = ((Cell)((ArrayList)this.arTrow[R])[C]).mrg;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).mrg2 = ((Cell)((ArrayList)this.arTrow[R])[C]).mrg2;


                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).mrgv = ((Cell)((ArrayList)this.arTrow[R])[C]).mrgv;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).btext = ((Cell)((ArrayList)this.arTrow[R])[C]).btext;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).etext = ((Cell)((ArrayList)this.arTrow[R])[C]).etext;

                    for (int i = 0; i < 4; i++)
                    {
                        ((Cell)((ArrayList)tbl.arTrow[R])[C]).color[i] = ((Cell)((ArrayList)this.arTrow[R])[C]).color[i];
                        ((Cell)((ArrayList)tbl.arTrow[R])[C]).width[i] = ((Cell)((ArrayList)this.arTrow[R])[C]).width[i];
                    }
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).bkcolor = ((Cell)((ArrayList)this.arTrow[R])[C]).bkcolor;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).shdng = ((Cell)((ArrayList)this.arTrow[R])[C]).shdng;
                    ((Cell)((ArrayList)tbl.arTrow[R])[C]).tf_cell = ((Cell)((ArrayList)this.arTrow[R])[C]).tf_cell;

                    if (((Cell)((ArrayList)this.arTrow[R])[C]).nested_table_in_next_page != null)
                    {
                        ((Cell)((ArrayList)tbl.arTrow[R])[C]).nested_table_in_next_page = new Table();
                        ((Cell)((ArrayList)this.arTrow[R])[C]).nested_table_in_next_page.TableCopy(((Cell)((ArrayList)tbl.arTrow[R])[C]).nested_table_in_next_page);
                    }
                }
            }
		}
		
		//Add row to table
		public void AddRow()
		{
			arTrow.Add(new ArrayList());
		}
		
		//Add cell to row
		public Cell AddCell()
		{
			Cell t = new Cell();
			((ArrayList)arTrow[r]).Add(t);
			return t;
		}

		//Return EXISTED cell
        public Cell GetCell(int rr, int cc)
        {
            if (rr < 0)
                return tmpCell;
            if ((rr >= 0) && (arTrow.Count <= rr))
                return tmpCell;
            if ((cc >= 0) && (((ArrayList)arTrow[rr]).Count <= 0))
                return tmpCell;

            #region For nested tables, general information about table, is located in the
            // first column of the first cell
            if (rr < arTrow.Count)
                if (cc < ((ArrayList)arTrow[rr]).Count)
                {
                    if (cc >= 0)
                        return (Cell)((ArrayList)arTrow[rr])[cc];
                }
                else if (rr + 1 < arTrow.Count && cc < ((ArrayList)arTrow[rr + 1]).Count)
                    if (((Cell)((ArrayList)arTrow[rr + 1])[cc]).y2 == 0)
                        {
                            ((Cell)((ArrayList)arTrow[(rr + 1)])[cc]).y2
                                    = ((Cell)((ArrayList)arTrow[(rr + 1)])[cc]).y1;
                            return (Cell)((ArrayList)arTrow[rr + 1])[cc];
                        }
                        else return (Cell)((ArrayList)arTrow[rr + 1])[cc];
            #endregion

            return tmpCell;
		}
    }
}
