/*
 * Collects a PDF page's rendered content into text, picture, polygon and word-art blocks, and
 * turns the collected text into a page layout. Chunks enter through AddCharInfo3, which can fold
 * overprinted copies of a glyph into one chunk flagged bold or shadow. MakeRoughPartition then
 * cuts a block into rows with MakePartitions (vertical gaps) and each row into columns with
 * MakeTextColumns (horizontal gaps), and can re-join rows with MakeTextFromPictures.
 * MakePageLayout turns that tree into Page, Partition and Column blocks by calling MakeTextLines,
 * and CorrectPartitionsBounds then stretches the columns of each partition to the edges of the
 * enclosing block. The block containers and the clipping and path objects are fields created in
 * the constructors and shared across these calls.
 */
using SkiaSharp;
using PrivovanSoft.Document.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Pdf.Reader;
using PrivovanSoft.Document;
using Microsoft.IO;
using Color = SkiaSharp.SKColor;
using Point = SkiaSharp.SKPoint;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        protected const float spacefactor = 0.7826f;     // адаптивный фактор ширины пробела

        protected const float recttolinerange = 2.5f;   // допустимая погрешность границ блока, которую можно использовать при слиянии блоков
        protected const float underlinemaxdist = 5f;    // макс. расстояние от подчеркнутой строки до линии 
        protected const float regiongroupingdist = 2f;  // допустимое расстояние между линиями для объединения их в одну область

        protected const float ortholineroundrange = 3.5f; //допустимое отклонение толщины линии таблицы от округленного значения
        protected const float ortholinesmoothing = 0.02f; // допустимое отклонение от горизонтали (вертикали) для сглаживания линий

        protected const float tablelinewidthconstraint = 2.5f;  // максимальная толщина линии таблицы
        protected const float dbllineminwhitespace = 0.4f;   // доля межстрочного расстояния между линиями двойной линии 
        protected const float tabletextarearatio = 0.1f; // допустимая доля перекрытия таблицы текстом 

        protected const float cpxfigureminside = 5f;    // min сторона блока сложной фигуры
        protected const float cpxfiguremaxside = 150f;  // max сторона блока сложной фигуры
        protected const float cpxfigureareaunit = 400f; // 20*20
        protected const int cpxfigureavgln = 5;  // разумное количество линий для выбора пути
        protected const int cpxfigureminln = 50;  // минимальное количество линий для выбора пути
        protected const int cpxfiguredpi = 300;  // эвристический масштаб

        protected const float slicedpictlocdiff = 1.5f;
        protected const float slicedpictsizesdiff = 1f;

        protected const float charoverlap_linerule = 0.2f;
        /// <summary>
        /// Share of the earlier glyph's height that the vertical overlap must reach in
        /// AddCharInfo3; for a height of 12 the overlap must be at least 8.
        /// </summary>
        protected const float CharOverlapMinThresholdV = (2 / 3f);
        /// <summary>
        /// Share of the earlier glyph's width that the horizontal overlap must reach in
        /// AddCharInfo3; for a width of 8 the overlap must be at least 6.
        /// </summary>
        protected const float CharOverlapMinThresholdH = (3 / 4f);
        protected const float vmergenotexactdist = 10;    // расстояние при котором следует склонять к влитию 

        protected const float parextraindent = 3f;
        protected const float CurveFlatness = 0.025f;
        protected const float ParHorizJustDiff = 1.5f;
        protected const float CharAutoSpacingPercent = 20f;
        protected const float MinLinespacing = 0.85f;
        protected const float MaxLinespacing = 1.5f;
        protected const float MultLinespacingLimit = 0.005f;
        protected const float MultLinespacingDiff = 0.15f;
        protected const float ExactLineHeightDiff = 0.1f;

        /// <summary>
        /// Separate text containers, each created empty by both constructors and filled under its
        /// own name.
        /// </summary>
        protected CTextBlock text0, text90, text270;
        protected CBlock polygons, pictures, wordarts;
        protected Color _pageBackground; // цвет страницы

        /// <summary>
        /// Curve path, clip point list, clip polygon list and clipper are created once per
        /// converter and kept for its lifetime.
        /// </summary>
        private SKPath curvepath;        // path для дополнительной обработки кривых
        private List<IntPoint> cliprect;   // данные для обрезания фигур прямоугольником (отладка)
        private List<ExPolygon> clippolys;
        private Clipper CLPR;

        private SKPoint oldPos = new SKPoint();   // позиция конца пути
        private SKPoint startPos = new SKPoint(); // позиция начала пути
        private uint traceMode;                 // режим построения растровых фигур

        protected DocumentCore _document;
        protected PdfLoadOptions _options;
        protected PageSetup _defaultPageSetup;

        protected SKCanvas graphics;
        internal SKRect mediaBox;
        internal SKRect cropBox;
        internal SKSize pageSize;
        internal int pageRotation;
        internal URIAction[] uriActions;
        internal String PageAnchor;
        protected CBlock _shapeItems;

        private SKPath shapePath;
        private bool shapeMode;

        /// <summary>
        /// Takes the options as given; AddCharInfo3 reads _options.DetectShadowChar, so a null
        /// options object fails on the first added chunk.
        /// </summary>
        public PdfPageConverter(DocumentCore document, PdfLoadOptions options)
        {
            InstalledFonts = new InstalledFonts();

            _options = options;
            _document = document;

            // Initializing various variables in the constructor, which can then be used in the code.
            var bitmap = new SKBitmap(1, 1, false);
            graphics = new SKCanvas(bitmap);
            curvepath = new SKPath();
            cliprect = new List<IntPoint>();
            clippolys = new List<ExPolygon>();
            CLPR = new Clipper();
            text0 = new CTextBlock();
            text90 = new CTextBlock();
            text270 = new CTextBlock();
            wordarts = new CBlock();
            polygons = new CBlock();
            pictures = new CBlock();
            shapePath = new SKPath();
            _shapeItems = new CBlock();
        }

        /// <summary>
        /// Leaves _document unset and uses default PdfLoadOptions, so code that reads _document
        /// needs the other constructor.
        /// </summary>
        public PdfPageConverter()
        {
            InstalledFonts = new InstalledFonts();


            // Initializing various variables in the constructor, which can then be used in the code.
            var bitmap = new SKBitmap(1, 1, false);
            graphics = new SKCanvas(bitmap);
            curvepath = new SKPath();
            cliprect = new List<IntPoint>();
            clippolys = new List<ExPolygon>();
            CLPR = new Clipper();
            text0 = new CTextBlock();
            text90 = new CTextBlock();
            text270 = new CTextBlock();
            wordarts = new CBlock();
            polygons = new CBlock();
            pictures = new CBlock();
            shapePath = new SKPath();
            _options = new PdfLoadOptions();
        }

        // добавить данные о символе 
        private void AddCharInfo3(CTextBlock text, CChunk chunk)
        {
            // With detection switched off, every chunk is appended as it is, and no earlier item
            // is ever changed.
            if (_options.DetectShadowChar == PropertyState.False)
            {
                text.AddItem(chunk);
                return;
            }

            // добавляемый символ может быть частью непрерывного слоя теней, 
            // поэтому ищем последний предыдущий непрерывный слой
            // 11/16/2015: shadow symbol look through 10 preceeding symbols only for Auto state
            for (Int32 n = text.ItemsCount - 1; n >= 0; n--)
            {
                if (_options.DetectShadowChar == PropertyState.Auto && text.ItemsCount - 1 - n > 10)
                    break;

                // Items that are not chunks are skipped but still count toward the Auto limit.
                if ((object)text[n] is CChunk)
                {
                    CChunk symbol = (CChunk)(object)text[n];

                    // для перекрытых символов необходимо, чтобы
                    // - оба являлись непрерывными
                    // - содержали одинаковый символ
                    // - с одинаковым размером шрифа
                    // - имели непустое пересечение

                    if (symbol.chunk == chunk.chunk && symbol.FontSize == chunk.FontSize &&
                        chunk.Left < symbol.Right && chunk.Right > symbol.Left &&
                        chunk.Top > symbol.Bottom && chunk.Bottom < symbol.Top &&
                        !(Math.Abs(Math.Max(chunk.Left, symbol.Left) - Math.Min(chunk.Right, symbol.Right)) / symbol.Width < CharOverlapMinThresholdH) &&
                        !(Math.Abs(Math.Min(chunk.Top, symbol.Top) - Math.Max(chunk.Bottom, symbol.Bottom)) / symbol.Height < CharOverlapMinThresholdV)
                       )
                    {
                        // An overlaid copy in the same colour is dropped and only marks the
                        // earlier glyph bold, so later copies keep matching that glyph.
                        if (chunk.ForeColor == symbol.ForeColor)
                        {
                            symbol.ForceBold = true;
                            return;
                        }

                        // In a different colour the new chunk is kept as a shadow that inherits
                        // the bold flag and takes the earlier glyph's slot, so only one of the
                        // pair stays in the list.
                        chunk.Shadow = true;
                        chunk.ForceBold = symbol.ForceBold;

                        text.ReplaceItem(chunk, n);

                        return;
                    }
                }
            }

            text.AddItem(chunk);
        }

        /// <summary>
        /// Works only on a stack of rows; it joins a multi-column row with a compatible
        /// neighbouring row, re-splits the joined content into columns, and returns true if any
        /// join happened. Every child is cast to CTextBlock.
        /// </summary>
        private bool MakeTextFromPictures(CTextBlock tblock, float globalpara)
        {
            if (tblock.order != EOrder.Vertical)
                return false;

            bool result = false;

            int i = 0;
            // Forward pass: a Horizontal row at i absorbs the row at i + 1.
            while (i < tblock.ItemsCount - 1)
            {
                var column = (object)tblock[i] as CTextBlock;
                if (column.order == EOrder.Horizontal)
                {
                    var pict = (object)tblock[i + 1] as CTextBlock;
                    float dist = column.Bottom - pict.Top;
                    if (column.VCompatibilityWith(pict, globalpara, dist))
                    {
                        List<CFrame> listtemp = new List<CFrame>(); // temporary list for merging

                        // Children are flattened one level, so a Vertical column contributes its
                        // own children rather than itself.
                        foreach (CTextBlock item in column.list)
                        {
                            if (item.order == EOrder.Vertical)
                                listtemp.AddRange(((CTextBlock)item).list);
                            else
                                listtemp.Add(item);
                        }

                        if (pict.order == EOrder.Horizontal)
                            listtemp.Add(pict);
                        else
                        {
                            foreach (CTextBlock item in pict.list)
                            {
                                if (item.order == EOrder.Vertical)
                                    listtemp.AddRange(((CTextBlock)item).list);
                                else
                                    listtemp.Add(item);
                            }
                        }
                        column.list = listtemp;


                        // Re-splits the flattened items using globalpara as the column gap; if no
                        // split happens, column.list stays flat and its items are still set
                        // Vertical below.
                        MakeTextColumns(column, globalpara); // standard vertical partition
                        foreach (CFrame item in column.list)
                        {
                            ((CTextBlock)item).order = EOrder.Vertical;
                        }

                        tblock.RemoveItem(i + 1);
                        result = true;
                        // i is not advanced, so the grown row is tried again against its new
                        // neighbour.
                        continue;
                    }
                }
                i++;
            }

            // смещмаемся с конца в начало
            i = tblock.ItemsCount - 1;
            // Backward pass: a Horizontal row at i absorbs the row at i - 1; after RemoveItem the
            // grown row sits at i - 1, which the i-- below moves onto.
            while (i > 0)
            {
                var column = (object)tblock[i] as CTextBlock;
                if (column.order == EOrder.Horizontal)
                {
                    var mathDB = (object)tblock[i - 1] as CTextBlock;
                    float dist = mathDB.Bottom - column.Top;
                    if (column.VCompatibilityWith(mathDB, globalpara, dist))
                    {
                        List<CFrame> listtemp = new List<CFrame>(); // temporary list for merging

                        foreach (CTextBlock item in column.list)
                        {
                            if (item.order == EOrder.Vertical)
                                listtemp.AddRange(((CTextBlock)item).list);
                            else
                                listtemp.Add(item);
                        }

                        if (mathDB.order == EOrder.Horizontal)
                            listtemp.Add(mathDB);
                        else
                        {
                            foreach (CTextBlock item in mathDB.list)
                            {
                                if (item.order == EOrder.Vertical)
                                    listtemp.AddRange(((CTextBlock)item).list);
                                else
                                    listtemp.Add(item);
                            }
                        }
                        column.list = listtemp;


                        MakeTextColumns(column, globalpara); // standard vertical partition
                        foreach (CFrame item in column.list)
                        {
                            ((CTextBlock)item).order = EOrder.Vertical;
                        }

                        tblock.RemoveItem(i - 1);
                        result = true;
                    }
                }
                i--;
            }

            return result;
        }

        // обработка некорректных текстовых блоков 
        private void ProcIrregularText(CTextBlock tblock)
        {
            // Stops once the block has a single child, so a lone child is never merged away.
            int i = 0;
            while (i < tblock.ItemsCount && tblock.ItemsCount > 1)
            {
                var item = (object)tblock.list[i] as CTextBlock;

                // A child qualifies for merging when it has exactly one text line or all of its
                // text lines hold at most 6 characters; nolines stays true only while one line has
                // been counted. Frames that are not lines do not count.
                bool nolines = true;
                bool shortlines = true;
                int linescnt = 0;
                foreach (CFrame frame in item.list)
                {
                    if ((object)frame is CTextLine)
                    {
                        var line = (object)frame as CTextLine;
                        shortlines &= line.CharNumber <= 6;
                        linescnt++;
                        nolines = (linescnt == 1);
                    }

                    if (!(nolines | shortlines)) break;
                }

                // Children with no text lines at all are left alone.
                if (!(nolines | shortlines) || linescnt == 0)
                {
                    i++;
                    continue;
                }

                // поиск ближайшего смежного текстового блока
                CTextBlock compatible = null;
                // Edge children have one neighbour to try; a middle child tries the one with the
                // smaller horizontal gap first, then the other.
                if (i == 0)
                {
                    CTextBlock next = ((object)tblock.list[i + 1] as CTextBlock);
                    if (item.HCompatibilityWith(next))
                        compatible = next;
                }
                else if (i == tblock.ItemsCount - 1)
                {
                    CTextBlock prev = ((object)tblock.list[i - 1] as CTextBlock);
                    if (item.HCompatibilityWith(prev))
                    {
                        compatible = prev;
                        // Moving i onto prev makes the removal and the final store below hit
                        // prev's slot.
                        i--;
                    }
                }
                else
                {
                    var prev = ((object)tblock.list[i - 1] as CTextBlock);
                    var next = ((object)tblock.list[i + 1] as CTextBlock);
                    if (next.Left - item.Right < item.Left - prev.Right)
                    {
                        if (item.HCompatibilityWith(next))
                            compatible = next;
                        else if (item.HCompatibilityWith(prev))
                        {
                            compatible = prev;
                            i--;
                        }
                    }
                    else
                    {
                        if (item.HCompatibilityWith(prev))
                        {
                            compatible = prev;
                            i--;
                        }
                        else if (item.HCompatibilityWith(next))
                            compatible = next;
                    }
                }

                if (compatible == null)
                {
                    i++;
                    continue;
                }

                // слияние
                tblock.list.RemoveAt(i);
                var temp = new CTextBlock(null, EBlockType.Unknown);

                temp.list.AddRange(item.list);
                temp.list.AddRange(compatible.list);

                item.list.Clear();

                // A gap threshold of 0 turns every vertical gap into a row cut, and InnerBottom is
                // used instead of Bottom.
                if (MakePartitions(temp, 0, false)) // блок состоит из линий
                {
                    foreach (CTextBlock textblock in temp.list)
                    {
                        if (textblock.list[0] is CTextLine)
                        {
                            // аппенд в последнюю линию
                            CTextLine laststr = new CTextLine(item);
                            item.list.Add(laststr);

                            foreach (CTextLine textline in textblock.list)
                            {
                                laststr.list.AddRange(textline.list);
                                textline.list.Clear();
                            }

                            laststr.SortByHorizontally(true);
                            laststr.ComputeBounds();
                            laststr.ComputeStats();
                        }
                        else  // блок состоит из текстовых фрагментов
                        {
                            item.list.AddRange(textblock.list);
                        }

                        textblock.list.Clear();
                    }
                }
                else // в блоке нет линий - содержит только текстовые фрагменты
                {
                    CTextLine newline = new CTextLine(item);
                    item.list.Add(newline);

                    foreach (CTextBlock textblock in temp.list)
                    {
                        newline.list.AddRange(textblock.list);
                        textblock.list.Clear();
                    }

                    newline.SortByHorizontally(true);
                    newline.ComputeBounds();
                    newline.ComputeStats();
                }
                temp.list.Clear();

                // The loop does not advance i, so the merged child is checked again and can absorb
                // another neighbour.
                item.SortByVertically();
                item.ComputeBounds();

                tblock.list[i] = item;
            }
        }

        // сегментирование областей
        // make min cuts
        private bool MakePartitions(CTextBlock cblock, float globalpara, bool withvcuts)
        {
            if (cblock.ItemsCount == 0) return false;

            CFrame item;
            float pos;
            CBlock textblocks = new CBlock();

            cblock.SortByVertically();

            // pos holds the lowest bottom of the current band; MaxValue makes the first item open
            // a new row.
            pos = float.MaxValue;
            CTextBlock textblock = null;
            for (int i = 0; i < cblock.ItemsCount; i++)
            {
                item = cblock[i];

                float itemtop = item.Top;
                float itembottom = withvcuts ? item.Bottom : item.InnerBottom;

                // An item whose Top is not below pos overlaps the band and stays in the current
                // row.
                if (itemtop >= pos)
                {
                    pos = Math.Min(pos, itembottom);
                }
                else
                {
                    if ((object)item is CTable)
                    {
                        // A table that is last, or whose next item starts below its Bottom, gets a
                        // row of its own, and the reset pos forces the next item into a new row.
                        if (i == cblock.ItemsCount - 1 || cblock[i + 1].Top < item.Bottom)
                        {
                            textblocks.AddItem(new CTextBlock(cblock, EBlockType.Unknown));
                            (textblocks.LastChild as CBlock).AddItem(item);
                            pos = float.MaxValue;
                            continue; // skip this item
                        }
                    }

                    // Gap example: band at pos 700, item Top 690 gives 10; with globalpara 12 the
                    // item joins the current row, with 8 it opens a new one.
                    if (pos - itemtop >= globalpara)
                    {
                        textblock = new CTextBlock(cblock, EBlockType.Unknown);
                        textblocks.AddItem(textblock);
                    }

                    // pos is reset to this item's bottom rather than the band minimum, so the gap
                    // to the next item is measured from this item.
                    pos = itembottom;
                }

                textblock.AddItem(item);
            }

            // A single row is discarded and false is returned, so callers get only real splits.
            if (textblocks.ItemsCount > 1)
            {
                cblock.Clear();
                cblock.AddItems(textblocks);

                foreach (CFrame textblock2 in cblock.list)
                {
                    textblock2.ComputeBounds();
                }

                cblock.order = EOrder.Vertical;
                cblock.SortByVertically();
                cblock.ComputeBounds();

                return true;
            }

            return false;
        }

        // сегментирование областей
        // make min cuts
        private bool MakeTextColumns(CTextBlock cblock, float paraspaceadaptive)
        {
            if (cblock.ItemsCount == 0) return false;

            CFrame item;
            float pos;
            CBlock textblocks = new CBlock();

            cblock.SortByHorizontally(true);

            // pos holds the rightmost edge of the current column; MinValue makes the first item
            // open a new column.
            pos = float.MinValue;
            CTextBlock textblock = null;
            for (int i = 0; i < cblock.ItemsCount; i++)
            {
                item = cblock[i];

                if (item.Left <= pos)
                {
                    pos = Math.Max(pos, item.Right);
                }
                else
                {
                    if ((object)item is CTable)
                    {
                        // A table is isolated when it is last or the next item begins to the right
                        // of it, and the reset pos then forces a new column.
                        if (i == cblock.ItemsCount - 1 || cblock[i + 1].Left > item.Right)
                        {
                            textblocks.AddItem(new CTextBlock(cblock, EBlockType.Unknown));
                            (textblocks.LastChild as CBlock).AddItem(item);
                            pos = float.MinValue;
                            continue; // skip this item
                        }
                    }

                    if (item.Left - pos >= paraspaceadaptive)
                    {
                        textblock = new CTextBlock(cblock, EBlockType.Unknown);
                        textblocks.AddItem(textblock);
                    }

                    pos = item.Right;
                }

                textblock.AddItem(item);
            }

            if (textblocks.ItemsCount > 1)
            {
                cblock.Clear();
                cblock.AddItems(textblocks);

                foreach (CFrame textblock2 in cblock.list)
                {
                    textblock2.ComputeBounds();
                }
                cblock.order = EOrder.Horizontal;
                cblock.SortByHorizontally(true);
                cblock.ComputeBounds();
                cblock.ComputeGaps();
                return true;
            }

            return false;
        }

        // рекурсивная функция слияния одинаковых блоков 
        private void MergeTextColumns(CBlock tmpblocks, int blocksBegin, int blocksLimit, CTextBlock curblock, EOrder order, float globalpara, float paraspaceadaptive)
        {
            // Row cuts are tried only when the order is not Horizontal, and they use Bottom for
            // the band edge.
            if (order != EOrder.Horizontal && MakePartitions(curblock, globalpara, true))
            {
                if (blocksBegin < blocksLimit)
                {
                    foreach (CTextBlock rblock in curblock.list)
                    {
                        MergeTextColumns(tmpblocks, blocksBegin + 1,
                            blocksLimit, rblock, EOrder.Horizontal, globalpara, paraspaceadaptive);
                    }
                }
                else
                {
                    // At the depth limit the rows are added in place of further recursion.
                    tmpblocks.AddItems(curblock);
                }

                return;
            }

            // A Vertical request that found no rows is kept whole; a column cut is not tried.
            if (order == EOrder.Vertical)
            {
                tmpblocks.AddItem(curblock);
                return;
            }

            if (MakeTextColumns(curblock, paraspaceadaptive))
            {
                if (order == EOrder.Horizontal)
                {
                    // A Horizontal step uses up one extra depth level in addition to the +1 passed
                    // to the recursion.
                    blocksBegin++;
                }

                if (blocksBegin < blocksLimit)
                {
                    foreach (CTextBlock rblock in curblock.list)
                    {
                        MergeTextColumns(tmpblocks, blocksBegin + 1,
                            blocksLimit, rblock, EOrder.Vertical, globalpara, paraspaceadaptive);
                    }
                }
                else
                {
                    tmpblocks.AddItems(curblock);
                }
            }
            else
            {
                tmpblocks.AddItem(curblock);
            }
        }

        // сегментация
        protected CTextBlock MakeRoughPartition(CTextBlock rblock, float globalpara, float paraspaceadaptive, bool withmaxcuts)
        {
            rblock.ComputeBounds();
            // Row cuts use Bottom; each resulting row is then cut into columns, and blockparwidth
            // records whether any row split.
            if (MakePartitions(rblock, globalpara, true))
            {
                bool blockparwidth = false;
                foreach (CTextBlock nblock in rblock.list)
                {
                    blockparwidth |= MakeTextColumns(nblock, paraspaceadaptive);
                }

                if (withmaxcuts && blockparwidth)
                    MakeTextFromPictures(rblock, paraspaceadaptive);
            }
            else
            {
                // Without row cuts the block becomes the only row of a new Vertical root, so
                // callers see the same shape in both cases.
                CTextBlock cblock = rblock;
                rblock = new CTextBlock(null, EBlockType.Unknown);
                rblock.order = EOrder.Vertical;
                rblock.list.Add(cblock);
                MakeTextColumns(cblock, paraspaceadaptive);
            }

            return rblock;
        }

        // полная структура страницы
        protected CTextBlock MakePageLayout(CTextBlock rblock, bool pagehastable, int calllayer)
        {
            CTextBlock nblock;
            CTextBlock pblock = new CTextBlock(null, EBlockType.Page);

            foreach (CTextBlock block in rblock.list)
            {
                if (block.order == EOrder.Horizontal)
                {
                    nblock = new CTextBlock(pblock, EBlockType.Partition);

                    foreach (CTextBlock textline in block.list)
                    {
                        CTextBlock tcolumn = new CTextBlock(nblock, EBlockType.Column);
                        nblock.list.Add(tcolumn);

                        // A Vertical column holds paragraphs, and each one is turned into lines
                        // separately; any other column is turned into lines as a whole.
                        if (textline.order == EOrder.Vertical)
                        {
                            foreach (CTextBlock paragraph in textline.list)
                            {
                                MakeTextLines(tcolumn, paragraph, calllayer);
                            }
                        }
                        else
                        {
                            MakeTextLines(tcolumn, textline, calllayer);
                        }

                        tcolumn.SortByVertically();
                        tcolumn.ComputeBounds();
                    }

                    // Short or one-line columns are merged into a neighbour only when the page has
                    // a table.
                    if (pagehastable)
                        ProcIrregularText(nblock);

                    // A partition that ends with one column is flattened, and that column's
                    // content goes directly into the page.
                    if (nblock.ItemsCount == 1)
                    {
                        CTextBlock cblock = (object)nblock.list[0] as CTextBlock;
                        pblock.list.AddRange(cblock.list);
                        cblock.list.Clear();
                        nblock.list.Clear();
                    }
                    else
                    {
                        nblock.ComputeBounds();
                        pblock.list.Add(nblock);
                    }
                }
                else
                {
                    MakeTextLines(pblock, block, calllayer);
                }
            }

            pblock.SortByVertically();
            pblock.ComputeBounds();

            return pblock;
        }

        // выравниваем границы прямоугольников внутри блока с границами блока
        protected void CorrectPartitionsBounds(CTextBlock cblock)
        {
            // Partition children are the only ones changed; in each one the first column's Left
            // and the last column's Right are set to the outer block's edges, and a single column
            // gets both.
            int i;
            CTextBlock nblock, lblock;

            foreach (CFrame frame in cblock.list)
            {
                if ((object)frame is CTextBlock && ((object)frame as CTextBlock).type == EBlockType.Partition)
                {
                    nblock = (object)frame as CTextBlock;
                    for (i = 0; i < nblock.list.Count; i++)
                    {
                        lblock = (object)nblock[i] as CTextBlock;

                        if (i == 0)
                        {
                            lblock.Left = cblock.Left;
                        }

                        if (i == nblock.list.Count - 1)
                        {
                            lblock.Right = cblock.Right;
                        }
                        else
                        {
                            // Inner columns keep their Right plus 0.05, e.g. 300 becomes 300.05,
                            // rather than being snapped to a neighbour.
                            lblock.Right += 0.05f;
                        }

                        // All columns take the partition's Top and Bottom, so columns in the same
                        // partition share one height.
                        lblock.Top = nblock.Top;
                        lblock.Bottom = nblock.Bottom;
                    }
                }
            }
        }

    }

}
