// The document model measures in the units of 013's PrivovanSoft.Excel.LengthUnit (Point, Pixel,
// Inch, Millimeter, Centimeter, Pica, Twip, Emu): one enum for both.
global using LengthUnit = PrivovanSoft.Excel.LengthUnit;
