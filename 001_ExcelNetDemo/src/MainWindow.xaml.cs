/*
 * Loads a spreadsheet chosen in a file dialog into an ExcelDocument, shows one tab per worksheet,
 * and draws the active worksheet as a WPF Grid of Border cells, with row and column headers, cell
 * borders, fills and merged spans, and places its pictures over the grid inside Shield. The load
 * path is OpenSourceFile, then FillWorksheets, then FillGrid, which uses GetDimention for the area
 * to draw and GetPictureRect for picture placement. The drawing state is _excelDocument,
 * _curWorksheet and the _cells map from each drawn Border back to its ExcelCell. SelectCell and
 * StyleChange read that map to show the clicked cell's address, content and style toggles. The
 * remaining handlers save the document, zoom the Shield with a slider or Ctrl plus the mouse
 * wheel, and move, resize or close the borderless window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using PrivovanSoft.Excel;

namespace Excel.Net_Demo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until a file has loaded, and both Save and FillWorksheets return early in that
        /// case.
        /// </summary>
        private ExcelDocument _excelDocument;
        /// <summary>
        /// Index of the shown worksheet, and also the index of its tab in Worksheets.Children,
        /// because FillWorksheets adds tab i at position i. A value of -1 makes FillGrid stop after
        /// clearing the grid.
        /// </summary>
        private int _curWorksheet = -1;
        /// <summary>
        /// The selected cell's Border, plus its original brush and thickness, which are restored
        /// when another cell is selected.
        /// </summary>
        private Border SelectedCell;
        private SolidColorBrush SelectedColor = new SolidColorBrush(Color.FromRgb(0, 128, 0));
        private Thickness SelectedThikness = new Thickness(2);
        private LinearGradientBrush OriginColor;
        private Thickness OriginThikness;
        /// <summary>
        /// Links each drawn cell Border to the ExcelCell behind it, so a click handler can reach
        /// the cell data.
        /// </summary>
        Dictionary<Border, ExcelCell> _cells = new Dictionary<Border, ExcelCell>();
        public MainWindow()
        {
            // Registers the library license before the window is built or any document is loaded.
            ExcelDocument.SetLicense("YOUR-LICENSE-KEY");
            InitializeComponent();
        }

        /// <summary>
        /// A failed load is reported in Status and returns before FillWorksheets, so the tabs and
        /// grid already shown stay in place.
        /// </summary>
        private void Open_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
           
            dlg.FileName = "";
            dlg.DefaultExt = ".xlsx";
            dlg.Filter = "Excel files|*.xlsx;*.xls;*.csv";
            dlg.Multiselect = false;

            // ShowDialog returns a nullable bool, so comparing with true treats a cancelled or
            // closed dialog as no choice.
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    OpenSourceFile(dlg.FileName);
                }
                catch
                {
                    Status.Text = "Loading error!";
                    return;
                }
                FillWorksheets();
            }

        }
        /// <summary>
        /// Writes the loaded document to the path picked in the dialog. The filter offers many
        /// target extensions, and the full file name, extension included, goes to Save.
        /// </summary>
        private void Save_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_excelDocument == null)
                return;

            Status.Text = "Saving...";
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.FileName = "Sample";
            dlg.DefaultExt = ".pdf";
            dlg.Filter = "All files|*.pdf;*.docx;*.doc;*.rtf;*.html;*.txt;*.jpg;*.png;*.tif;*.tiff;*.bmp|" + 
            "PDF|*.pdf|Word|*.docx;*.doc;*.rtf|HTML|*.html|Text|*.txt|Images|*.jpg;*.png;*.tif;*.tiff;*.bmp|Excel files|*.xlsx;*.xls;*.csv";

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // Any exception from Save is caught and shown as a status message, so a failed
                    // write does not leave the window.
                    _excelDocument.Save(dlg.FileName);
                    Status.Text = "Done";
                }
                catch
                {
                    Status.Text = "Saving error!";
                }
            }
        }

        /// <summary>
        /// Rebuilds the tab strip with one 150-unit column per worksheet, each holding a Border
        /// with the sheet name. Clicking a tab calls SetActivePage. The tab whose worksheet is the
        /// same object as ActiveWorksheet sets _curWorksheet, triggers FillGrid and is drawn white
        /// with no top margin, so it stands 3 units taller than the grey tabs.
        /// </summary>
        private void FillWorksheets()
        {
            if (_excelDocument == null)
                return;

            // Clears both children and column definitions, so tabs from an earlier file do not
            // remain beside the new ones.
            Worksheets.Children.Clear();
            Worksheets.ColumnDefinitions.Clear();

            for (int i = 0; i < _excelDocument.Worksheets.Count; i++)
            {
                Worksheets.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });

                Border tab = new Border();
                tab.BorderThickness = new Thickness(0.5, 0, 0.5, 0);
                tab.BorderBrush = new SolidColorBrush(Colors.Gray);
                tab.Background = new SolidColorBrush(Colors.LightGray);
                tab.Margin = new Thickness(0 , 3, 0, 3);
                tab.Child = new TextBlock();
                (tab.Child as TextBlock).Text = _excelDocument.Worksheets[i].Name;
                (tab.Child as TextBlock).HorizontalAlignment = HorizontalAlignment.Center;
                (tab.Child as TextBlock).VerticalAlignment = VerticalAlignment.Center;
                tab.MouseLeftButtonDown += SetActivePage;
                Worksheets.Children.Add(tab);
                Grid.SetColumn(tab, i);

                // This is a reference comparison, so the grid is only filled here when some
                // worksheet in the collection is the active one.
                if (_excelDocument.Worksheets.ActiveWorksheet == _excelDocument.Worksheets[i])
                {
                    _curWorksheet = i;
                    FillGrid();
                    tab.Background = new SolidColorBrush(Colors.White);
                    tab.Margin = new Thickness(0, 0, 0, 3);
                }

            }

        }
        /// <summary>
        /// Finds the clicked worksheet by comparing the tab's text with each sheet name, so the
        /// first sheet with a matching name wins. Clicking the current tab does nothing. Otherwise
        /// the old tab is restyled grey using _curWorksheet as a child index, the new tab is styled
        /// white, and the grid is redrawn.
        /// </summary>
        private void SetActivePage(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < _excelDocument.Worksheets.Count; i++)
            {
                if (((sender as Border).Child as TextBlock).Text == _excelDocument.Worksheets[i].Name)
                {
                    if (_curWorksheet == i)
                        break;
                    (Worksheets.Children[_curWorksheet] as Border).Margin = new Thickness(0, 3, 0, 3);
                    (Worksheets.Children[_curWorksheet] as Border).Background = new SolidColorBrush(Colors.LightGray);
                    // _curWorksheet must change before FillGrid, which reads it to pick the sheet
                    // to draw.
                    _curWorksheet = i;
                    (Worksheets.Children[_curWorksheet] as Border).Background = new SolidColorBrush(Colors.White);
                    (Worksheets.Children[_curWorksheet] as Border).Margin = new Thickness(0, 0, 0, 3);
                    FillGrid();
                    break;
                }
            }
        }
        /// <summary>
        /// Builds the cell range to draw: from the used range's last row and column, grown to cover
        /// every picture's anchors. The first indexes start at 0 and are clamped at 0 at the end,
        /// so the range always begins at row 0, column 0. For example, used cells ending at row 9,
        /// column 3 and a picture anchored down to row 14, column 5 give rows 0 to 14 and columns 0
        /// to 5.
        /// </summary>
        private CellRange GetDimention(ExcelWorksheet sheet)
        {
            int columnFirst = 0, columnLast = 0, rowFirst = 0, rowLast = 0;
            // When the sheet has no used range, both last indexes stay 0, so the range is a single
            // cell unless pictures extend it.
            var dim = sheet.GetUsedCellRange(true);

            if (dim != null)
            {
                columnLast = dim.LastColumnIndex;
                rowLast = dim.LastRowIndex;
            }
            try
            {
                foreach (ExcelPicture pict in sheet.Pictures)
                {
                    if (pict.TopLeftCell.Column.Index < columnFirst)
                        columnFirst = pict.TopLeftCell.Column.Index;
                    if (pict.TopLeftCell.Column.Index > columnLast)
                        columnLast = pict.TopLeftCell.Column.Index;
                    if (pict.TopLeftCell.Row.Index < rowFirst)
                        rowFirst = pict.TopLeftCell.Row.Index;
                    if (pict.TopLeftCell.Row.Index > rowLast)
                        rowLast = pict.TopLeftCell.Row.Index;
                    // A picture with a bottom-right anchor extends the range directly to that
                    // cell.
                    if (pict.BottomRightCell != null)
                    {
                        if (pict.BottomRightCell.Column.Index < columnFirst)
                            columnFirst = pict.BottomRightCell.Column.Index;
                        if (pict.BottomRightCell.Column.Index > columnLast)
                            columnLast = pict.BottomRightCell.Column.Index;
                        if (pict.BottomRightCell.Row.Index < rowFirst)
                            rowFirst = pict.BottomRightCell.Row.Index;
                        if (pict.BottomRightCell.Row.Index > rowLast)
                            rowLast = pict.BottomRightCell.Row.Index;
                    }
                    else
                    {
                        // For a picture with no end anchor, the widths of the cells it covers are
                        // added up. The sum starts negative by the picture's offset into its first
                        // cell, so only the part of that cell after the picture's edge counts.
                        double width = -pict.TopLeftCell.ColumnOffset / 360000;
                        double height = -pict.TopLeftCell.RowOffset / 360000;
                        int i = pict.TopLeftCell.Column.Index;

                        // Adds column widths divided by 50 until the sum passes the picture's
                        // bounding width. With columns of width 2560 (51.2 each) and a picture 120
                        // wide, the loop adds three columns, and i - 1 is the last column the
                        // picture reaches.
                        while (width < pict.BoundingRectangle.Width)
                        {
                            width += sheet.Columns[i].Width / 50.0;
                            i++;
                        }
                        if (i - 1 > columnLast)
                            columnLast = i - 1;

                        // Does the same walk down the rows, using the picture's bounding height.
                        i = pict.TopLeftCell.Row.Index;
                        while (height < pict.BoundingRectangle.Height)
                        {
                            // Row heights use the same units as FillGrid, twentieths of a point,
                            // with 255 or -1 counted as 15.
                            height += (sheet.Rows[i].Height == 255 || sheet.Rows[i].Height == -1) ? 15 : sheet.Rows[i].Height / 20.0;
                            i++;
                        }
                        if (i - 1 > rowLast)
                            rowLast = i - 1;
                    }
                }
            }
            catch (InvalidCastException) { }

            if (columnFirst < 0)
                columnFirst = 0;
            if (rowFirst < 0)
                rowFirst = 0;

            // The arguments are first row, first column, last row, last column.
            return sheet.Cells.GetSubrange(rowFirst, columnFirst, rowLast, columnLast);
        }
        /// <summary>
        /// Redraws the current worksheet. Grid row 0 and column 0 hold the headers, so sheet cell
        /// (r, c) sits at grid position (r + 1, c + 1). Pictures are added last, because
        /// GetPictureRect measures the row and column definitions built here.
        /// </summary>
        private void FillGrid()
        {
            ExcelGrid.Children.Clear();
            ExcelGrid.ColumnDefinitions.Clear();
            ExcelGrid.RowDefinitions.Clear();
            // The grid's own scale is reset to 1, because zoom is applied to Shield, which holds
            // both the grid and the pictures.
            ExcelGrid.LayoutTransform = new ScaleTransform(1, 1);
            // Clearing Shield removes the previous sheet's pictures, and ExcelGrid is then put
            // back as its first child.
            Shield.Children.Clear();
            Shield.Children.Add(ExcelGrid);

            if (_curWorksheet == -1)
                return;

            Status.Text = "Loading " + _excelDocument.Worksheets[_curWorksheet].Name;
            // Shows the document's default font until a cell is selected.
            Font_Name.Text = _excelDocument.DefaultFontName;
            Font_Size.Text = _excelDocument.DefaultFontSize.ToString();
            ExcelWorksheet sheet = _excelDocument.Worksheets[_curWorksheet];
            CellRange dimensions = GetDimention(sheet);

            if (dimensions == null)
            {
                Status.Text = "Done";
                return;
            }
            
            // Builds LastRowIndex + 3 rows: a header row plus sheet rows 0 through LastRowIndex +
            // 1. The extra sheet row gives room for the bottom borders of the last drawn row.
            for (int i = 0; i <= dimensions.LastRowIndex + 2; i++)
            {
                RowDefinition row = new RowDefinition();
                double rowHeight = 0;

                // The corner cell above the row numbers and left of the column letters.
                if (i == 0)
                {
                    row.Height = new GridLength(15);
                    Border empty = new Border();
                    empty.Background = new SolidColorBrush(Colors.LightGray);
                    ExcelGrid.Children.Add(empty);
                    Grid.SetColumn(empty, 0);
                    Grid.SetRow(empty, i);
                }
                else 
                {
                    // Heights are in twentieths of a point, so 300 becomes 15. Hidden rows get 0,
                    // and a height of -1 or 255 uses 12.5.
                    if (sheet.Rows[i - 1].Hidden)
                        rowHeight = 0;
                    else if (sheet.Rows[i - 1].Height != -1 && sheet.Rows[i - 1].Height != 255 )
                        rowHeight = sheet.Rows[i - 1].Height / 20.0;
                    else
                        rowHeight = 12.5;


                    row.Height = new GridLength(rowHeight);
                    Border tab = new Border();
                    tab.Background = new SolidColorBrush(Colors.LightGray);
                    tab.BorderThickness = new Thickness(0, 1, 1, 0);
                    tab.BorderBrush = new SolidColorBrush(Colors.Gray);
                    tab.Child = new TextBlock();
                    (tab.Child as TextBlock).VerticalAlignment = VerticalAlignment.Bottom;
                    (tab.Child as TextBlock).HorizontalAlignment = HorizontalAlignment.Center;
                    (tab.Child as TextBlock).Text = i.ToString();
                    (tab.Child as TextBlock).FontSize = 10;
                    (tab.Child as TextBlock).FontWeight = FontWeights.Bold;
                    ExcelGrid.Children.Add(tab);
                    Grid.SetColumn(tab, 0);
                    Grid.SetRow(tab, i);
                }
                ExcelGrid.RowDefinitions.Add(row);
            }
            // Builds LastColumnIndex + 3 columns: a 20-wide header column plus sheet columns 0
            // through LastColumnIndex + 1.
            for (int i = 0; i <= dimensions.LastColumnIndex + 2; i++)
            {
                ColumnDefinition col = new ColumnDefinition();
                if (i == 0)
                {
                    col.Width = new GridLength(20);
                }
                else
                {

                    if (sheet.Columns[i - 1].Hidden)
                    {
                        col.Width = new GridLength(0);
                    }
                    else
                    {
                        // Math.Truncate(12.8) is 12. A width of 2560 gives Truncate(2572 / 256) =
                        // 10, and 10 * 8 * 0.75 = 60. Any width below 244 truncates to a 0-wide
                        // column.
                        col.Width = new GridLength(Math.Truncate((sheet.Columns[i - 1].Width + Math.Truncate(12.8)) / 256 ) * 8 * 0.75);
                    }

                    Border tab = new Border();
                    tab.Background = new SolidColorBrush(Colors.LightGray);
                    tab.BorderThickness = new Thickness(1, 0, 0, 1);
                    tab.BorderBrush = new SolidColorBrush(Colors.Gray);
                    tab.Child = new TextBlock();
                    (tab.Child as TextBlock).VerticalAlignment = VerticalAlignment.Bottom;
                    (tab.Child as TextBlock).HorizontalAlignment = HorizontalAlignment.Center;
                    // Removing the last character of the row 0 position leaves the column letters,
                    // so "B1" becomes "B".
                    string t = CellRange.RowColumnToPosition(0, i - 1);
                    (tab.Child as TextBlock).Text = t.Substring(0, t.Length - 1);
                    (tab.Child as TextBlock).FontSize = 10;
                    (tab.Child as TextBlock).FontWeight = FontWeights.Bold;
                    ExcelGrid.Children.Add(tab);
                    Grid.SetColumn(tab, i);
                    Grid.SetRow(tab, 0);
                }
                ExcelGrid.ColumnDefinitions.Add(col);
            }
            // Goes one row and one column past the range. The extra cells draw the top and left
            // lines that form the bottom and right edges of the last real cells.
            for (int i = 0; i <= dimensions.LastRowIndex + 1; i++)
            {
                for (int j = 0; j <= dimensions.LastColumnIndex + 1; j++)
                {

                    ExcelCell cell = sheet.Cells[i, j];

                        // A merged cell is drawn only at the merge's top-left cell, where the
                        // first indexes equal i and j. The other cells of the merge are skipped,
                        // because the drawn Border spans over them.
                        if (cell.MergedRange == null || (cell.MergedRange != null && cell.MergedRange.FirstRowIndex >= i && cell.MergedRange.FirstColumnIndex >= j))
                    {
                        Border border = new Border();
                        border.BorderBrush = new LinearGradientBrush();
                        double cellTop = 0;
                        double cellLeft = 0;

                        // Each Border draws only its left and top lines. A shared edge is decided
                        // by ConflictBorder, which compares this cell's top with the bottom of the
                        // cell above, and this cell's left with the right of the cell to its left.
                        var cellDown = (i > 0) ? ConflictBorder(cell.Style.Borders[SingleBorder.Top], sheet.Cells[i - 1, j].Style.Borders[SingleBorder.Bottom]) : cell.Style.Borders[SingleBorder.Top];
                        var cellRight = (j > 0) ? ConflictBorder(cell.Style.Borders[SingleBorder.Left], sheet.Cells[i, j - 1].Style.Borders[SingleBorder.Right]) : cell.Style.Borders[SingleBorder.Left];
                        // The column and row limits stop the extra row from drawing left lines and
                        // the extra column from drawing top lines beyond the range.
                        if (cellDown.LineStyle != LineStyle.None && j <= dimensions.LastColumnIndex)
                        {
                            cellTop = GetThickness(cellDown.LineStyle);
                        }
                        if (cellRight.LineStyle != LineStyle.None && i <= dimensions.LastRowIndex)
                        {
                            cellLeft = GetThickness(cellRight.LineStyle);
                        }

                        border.BorderThickness = new Thickness(cellLeft, cellTop, 0, 0);
                        (border.BorderBrush as LinearGradientBrush).EndPoint = new Point(1, 0);
                        (border.BorderBrush as LinearGradientBrush).GradientStops.Add(new GradientStop(Color.FromRgb(cellRight.LineColor.Red, cellRight.LineColor.Green,
                            cellRight.LineColor.Blue), 0));
                        (border.BorderBrush as LinearGradientBrush).GradientStops.Add(new GradientStop(Color.FromRgb(cellRight.LineColor.Red, cellRight.LineColor.Green,
                            cellRight.LineColor.Blue), cellLeft / ExcelGrid.ColumnDefinitions[j + 1].Width.Value));
                        (border.BorderBrush as LinearGradientBrush).GradientStops.Add(new GradientStop(Color.FromRgb(cellDown.LineColor.Red, cellDown.LineColor.Green,
                            cellDown.LineColor.Blue), cellLeft / ExcelGrid.ColumnDefinitions[j + 1].Width.Value));
                        (border.BorderBrush as LinearGradientBrush).GradientStops.Add(new GradientStop(Color.FromRgb(cellDown.LineColor.Red, cellDown.LineColor.Green,
                            cellDown.LineColor.Blue), 1));


                        // A filled cell uses its fill's foreground colour as a solid background,
                        // whatever the pattern.
                        if (cell.Style.Fill.FillStyle != FillPattern.None)
                        {
                            border.Background = new SolidColorBrush(Color.FromRgb(cell.Style.Fill.ForegroundColor.Red, cell.Style.Fill.ForegroundColor.Green,
                            cell.Style.Fill.ForegroundColor.Blue));

                        }

                        // Every cell gets a TextBlock child, but only cells with a value are
                        // filled in by FillTextBlock.
                        if (cell.Value != null)
                        {
                            border.Child = new TextBlock();
                            FillTextBlock(border.Child as TextBlock, cell);
                        }
                        else
                        {
                            border.Child = new TextBlock();
                        }

                        // A new Border is created on each redraw, so map keys never repeat within
                        // one draw.
                        _cells.Add(border, cell);

                        border.MouseLeftButtonDown += SelectCell;

                        // Spans are counts of rows or columns: a merge over rows 2 to 4 gives a
                        // row span of 3.
                        if (cell.MergedRange != null)
                        {
                            if (cell.MergedRange.FirstRowIndex != cell.MergedRange.LastRowIndex)
                            {
                                Grid.SetRowSpan(border, cell.MergedRange.LastRowIndex - cell.MergedRange.FirstRowIndex + 1);
                            }
                            if (cell.MergedRange.FirstColumnIndex != cell.MergedRange.LastColumnIndex)
                            {
                                Grid.SetColumnSpan(border, cell.MergedRange.LastColumnIndex - cell.MergedRange.FirstColumnIndex + 1);
                            }
                        }
                        Grid.SetRow(border, i + 1);
                        Grid.SetColumn(border, j + 1);
                        ExcelGrid.Children.Add(border);
                    }
                }
            }
            // Each picture is decoded with BitmapCacheOption.OnLoad, so the pixels are read during
            // Create and the MemoryStream can be disposed straight away. The image is placed at
            // row 0, column 0 of Shield and moved to its position through its top-left margin.
            if (sheet.Pictures != null)
            {
                foreach (ExcelPicture pict in sheet.Pictures)
                {
                    Image image = new Image();
                    using (MemoryStream strm = new MemoryStream(pict.ImageBytes))
                    {
                        image.Source = BitmapFrame.Create(strm, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    }
                    GetPictureSettings(image, pict);
                    Shield.Children.Add(image);
                    Grid.SetColumn(image, 0);
                    Grid.SetRow(image, 0);
                }
            }

            
            Status.Text = "Done";
        }
        /// <summary>
        /// Sizes the image and anchors it top-left, so the margin from GetPictureRect acts as an
        /// absolute offset from the grid's corner.
        /// </summary>
        private void GetPictureSettings(Image image, ExcelPicture pict)
        {

            var rect = GetPictureRect(pict);
            image.Height = rect.Height;
            image.Width = rect.Width;
            image.Margin = new Thickness(rect.Left, rect.Top, 0, 0);
            image.VerticalAlignment = VerticalAlignment.Top;
            image.HorizontalAlignment = HorizontalAlignment.Left;
        }
        /// <summary>
        /// Turns a picture's anchors into a rectangle in grid units. The left edge is the header
        /// width plus the widths of grid columns 1 to cStart, which are sheet columns before the
        /// start column, plus the anchor offset. For example, a header of 20, columns of 60 and
        /// cStart of 2 give 140.
        /// </summary>
        private Rect GetPictureRect(ExcelPicture pict)
        {
            double Xstart, Ystart, Xend, Yend;
            double width = 0d, height = 0d;
            int cStart = pict.TopLeftCell.Column.Index;
            int rStart = pict.TopLeftCell.Row.Index;

            if (cStart == 0)
            {
                Xstart = ExcelGrid.ColumnDefinitions[0].Width.Value;
            }
            else
            {
                Xstart = ExcelGrid.ColumnDefinitions[0].Width.Value;
                for (int c = 1; c <= cStart; c++)
                {
                    Xstart += ExcelGrid.ColumnDefinitions[c].Width.Value;
                }
            }
            if (rStart == 0)
            {
                Ystart = ExcelGrid.RowDefinitions[0].Height.Value;
            }
            else
            {
                Ystart = ExcelGrid.RowDefinitions[0].Height.Value;
                for (int r = 1; r <= rStart; r++)
                {
                    Ystart += ExcelGrid.RowDefinitions[r].Height.Value;
                }
            }

            // The offset divided by 360000 is treated as centimetres, and dividing by 2.54 and
            // multiplying by 72 turns it into points, so 360000 adds about 28.35.
            Xstart += pict.TopLeftCell.ColumnOffset / 360000.0 / 2.54 * 72;
            Ystart += pict.TopLeftCell.RowOffset / 360000.0 / 2.54 * 72;
            // With an end anchor, the size is the distance between the two anchor points, measured
            // the same way. Without one, the picture's bounding rectangle supplies the size.
            if (pict.BottomRightCell != null)
            {
                int cEnd = pict.BottomRightCell.Column.Index;
                int rEnd = pict.BottomRightCell.Row.Index;

                if (cEnd == 0)
                {
                    Xend = ExcelGrid.ColumnDefinitions[0].Width.Value;
                }
                else
                {
                    Xend = ExcelGrid.ColumnDefinitions[0].Width.Value;
                    for (int c = 1; c <= cEnd; c++)
                    {
                        Xend += ExcelGrid.ColumnDefinitions[c].Width.Value;
                    }
                }
                if (rEnd == 0)
                {
                    Yend = ExcelGrid.RowDefinitions[0].Height.Value;
                }
                else
                {
                    Yend = ExcelGrid.RowDefinitions[0].Height.Value;
                    for (int r = 1; r <= rEnd; r++)
                    {
                        Yend += ExcelGrid.RowDefinitions[r].Height.Value;
                    }
                }

                Xend += pict.BottomRightCell.ColumnOffset / 360000.0 / 2.54 * 72;
                Yend += pict.BottomRightCell.RowOffset / 360000.0 / 2.54 * 72;
                width = Xend - Xstart;
                height = Yend - Ystart;
            }
            else
            {
                width = pict.BoundingRectangle.Width;
                height = pict.BoundingRectangle.Height;
            }

                return new Rect(Xstart, Ystart, width, height);
        }
        /// <summary>
        /// Restores the previously selected Border's saved brush and thickness, saves the new
        /// one's, and outlines it with a 2-unit green border. It then shows the cell's address, or
        /// the merge's start and end as "A1:B2", and its formula if any, else its value, else empty
        /// text.
        /// </summary>
        private void SelectCell(object sender, RoutedEventArgs e)
        {
            if (SelectedCell != null)
            {
                SelectedCell.BorderBrush = OriginColor;
                SelectedCell.BorderThickness = OriginThikness;
            }
            SelectedCell = sender as Border;
            // Cell Borders are always given a LinearGradientBrush in FillGrid, so this cast keeps
            // their border brush.
            OriginColor = SelectedCell.BorderBrush as LinearGradientBrush;
            OriginThikness = SelectedCell.BorderThickness;
            SelectedCell.BorderBrush = SelectedColor;
            SelectedCell.BorderThickness = SelectedThikness;

            ExcelCell cell = _cells[SelectedCell];

            CellIndex.Text = cell.MergedRange == null ? cell.Position : cell.MergedRange.StartPosition + ":" + cell.MergedRange.EndPosition;
            CellValue.Text = cell.Formula != null ? cell.Formula : (cell.Value != null) ? cell.Value.ToString() : "";
            StyleChange(cell);

        }
        /// <summary>
        /// Sets the toolbar from the cell's style, giving a light grey background to each active
        /// toggle. A default style shows the document's default font with only bottom alignment
        /// marked. Bold counts as a font weight of 600 or more, so 400 is plain and 700 is bold.
        /// </summary>
        private void StyleChange(ExcelCell cell)
        {
            if (cell.Style.IsDefault)
            {
                Font_Name.Text = _excelDocument.DefaultFontName;
                Font_Size.Text = _excelDocument.DefaultFontSize.ToString();

                Font_Bold.Background = null;
                Font_Italic.Background = null;
                Font_Underline.Background = null;
                V_B.Background = new SolidColorBrush(Colors.LightGray);
                V_C.Background = null;
                V_T.Background = null;
                H_C.Background = null;
                H_L.Background = null;
                H_R.Background = null;
                Wrap_Text.Background = null;

                return;
            }

            Font_Name.Text = cell.Style.Font.Name;
            Font_Size.Text = cell.Style.Font.Size.ToString();
            Font_Bold.Background = cell.Style.Font.Weight < 600 ? null : new SolidColorBrush(Colors.LightGray);
            Font_Italic.Background = cell.Style.Font.Italic ? new SolidColorBrush(Colors.LightGray) : null;
            Font_Underline.Background = cell.Style.Font.UnderlineStyle != UnderlineStyle.None ? new SolidColorBrush(Colors.LightGray) : null;
            V_B.Background = cell.Style.VerticalAlignment != VerticalAlignmentStyle.Bottom ? null : new SolidColorBrush(Colors.LightGray);
            V_C.Background = cell.Style.VerticalAlignment != VerticalAlignmentStyle.Center ? null : new SolidColorBrush(Colors.LightGray);
            V_T.Background = cell.Style.VerticalAlignment != VerticalAlignmentStyle.Top ? null : new SolidColorBrush(Colors.LightGray);
            H_C.Background = cell.Style.HorizontalAlignment != HorizontalAlignmentStyle.Center ? null : new SolidColorBrush(Colors.LightGray);
            H_L.Background = cell.Style.HorizontalAlignment != HorizontalAlignmentStyle.Left ? null : new SolidColorBrush(Colors.LightGray);
            H_R.Background = cell.Style.HorizontalAlignment != HorizontalAlignmentStyle.Right ? null : new SolidColorBrush(Colors.LightGray);
            Wrap_Text.Background = cell.Style.WrapText ? new SolidColorBrush(Colors.LightGray) : null;
        }
        /// <summary>
        /// Picks which of two touching borders is drawn. Any line beats None, and then the higher
        /// LineStyle value wins. If those tie, the darker colour wins by the sum R + B + 2G, so
        /// black (0) beats grey 128,128,128 (512). After that, more red wins, then less blue, and
        /// b1 if all are equal.
        /// </summary>
        private static CellBorder ConflictBorder(CellBorder b1, CellBorder b2)
        {
            if (b1.LineStyle == LineStyle.None)
                return b2;
            if (b2.LineStyle == LineStyle.None)
                return b1;
            if (b1.LineStyle > b2.LineStyle)
                return b1;
            if (b1.LineStyle < b2.LineStyle)
                return b2;


            var s1 = b1.LineColor.Red + b1.LineColor.Blue + 2 * b1.LineColor.Green;
            var s2 = b2.LineColor.Red + b2.LineColor.Blue + 2 * b2.LineColor.Green;

            if (s1 < s2)
                return b1;

            if (s1 > s2)
                return b2;

            if (b1.LineColor.Red > b2.LineColor.Red)
                return b1;
            else
                if (b1.LineColor.Red < b2.LineColor.Red)
                return b2;
            else
                    if (b1.LineColor.Blue < b2.LineColor.Blue)
                return b1;
            else
                        if (b1.LineColor.Blue > b2.LineColor.Blue)
                return b2;
                else
                return b1;

        }
        /// <summary>
        /// Maps a line style to a drawn width: 1 for Thin and any style not listed, 1.5 for the
        /// medium styles, and 2 for Thick. The scale only applies when it is below 1, so Thick at
        /// 0.5 gives 1, while a scale of 2 leaves it at 2.
        /// </summary>
        private static double GetThickness(LineStyle style, double scale = 1.0)
        {
            double result = 1.0;

            switch (style)
            {
                case LineStyle.Medium:
                    result = 1.5;
                    break;
                case LineStyle.MediumDashed:
                    result = 1.5;
                    break;
                case LineStyle.MediumDashDot:
                    result = 1.5;
                    break;
                case LineStyle.MediumDashDotDot:
                    result = 1.5;
                    break;
                case LineStyle.Thick:
                    result = 2;
                    break;
                case LineStyle.Thin:
                    break;
            }

            if (scale < 1.0)
                return result * scale;

            return result;
        }
        private void OpenSourceFile(string path)
        {
            // The field is assigned only after Load returns, so a failed load keeps the previous
            // document.
            _excelDocument = ExcelDocument.Load(path);
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {

        }
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Acts only when Ctrl alone is held, because the whole modifier set is compared. Each
        /// wheel notch moves the slider 20 units, clamped to its minimum and maximum, and the
        /// slider's change then rescales the view.
        /// </summary>
        private void ExcelGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Control)
                return;
            if (e.Delta > 0)
            {
                if (Zoom.Value < Zoom.Maximum)
                {
                    Zoom.Value = Zoom.Value + 20.0 < Zoom.Maximum ? Zoom.Value + 20.0 : Zoom.Maximum;
                }
            }
            if (e.Delta < 0)
            {
                if (Zoom.Value > Zoom.Minimum)
                {
                    Zoom.Value = Zoom.Value - 20.0 > Zoom.Minimum ? Zoom.Value - 20.0 : Zoom.Minimum;
                }
            }
        }
        /// <summary>
        /// Scales Shield, so the grid and pictures zoom together, with a slider value of 150 giving
        /// a factor of 1.5. The null check guards against ZoomValue not yet being assigned.
        /// </summary>
        private void Zoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Shield.LayoutTransform = new ScaleTransform((sender as Slider).Value / 100.0, (sender as Slider).Value / 100.0);
            if (ZoomValue != null)
                ZoomValue.Text = ((int)(sender as Slider).Value).ToString() + " %";
        }
        private void Exit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ends the process at once with exit code 0.
            System.Environment.Exit(0);
        }
        /// <summary>
        /// While maximised, resizing is switched off. Clicking again restores the normal state and
        /// allows resizing.
        /// </summary>
        private void Full_Screen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowState != WindowState.Maximized)
            {
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Maximized;
            }
            else
            {
                ResizeMode = ResizeMode.CanResize;
                WindowState = WindowState.Normal;
            }
        }
        /// <summary>
        /// DragMove is only valid while the left button is pressed, hence the button check.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
        private void Minimize_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// The hover highlight is white with alpha 64 of 255, so it tints the existing background.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = new SolidColorBrush(Color.FromArgb(64, 255, 255, 255));
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = null;
        }
        private void Button2_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Border).BorderBrush = new SolidColorBrush(Colors.Gray);
            (sender as Border).BorderThickness = new Thickness(1);
        }

        /// <summary>
        /// H_R, V_B and Font_Underline keep a 1-unit right edge after the hover border is removed.
        /// Other buttons lose their border entirely.
        /// </summary>
        private void Button2_MouseLeave(object sender, MouseEventArgs e)
        {
            if ((sender as Border).Name == "H_R" || (sender as Border).Name == "V_B" || (sender as Border).Name == "Font_Underline")
                (sender as Border).BorderThickness = new Thickness(0, 0, 1, 0);
            else
                (sender as Border).BorderThickness = new Thickness(0);
        }
    }
}
