/// <summary>
/// Reports a three-dimensional shape's sizes and layout values, plus a bounds check for a row,
/// column and depth index.
/// </summary>
internal interface IDimensions
{
	int Rows();

	int Columns();

	int Depth();

	int Stride();

	int Offset();

	int Padding();

	int Length();

	int Capacity();

	int Limit();

	bool IsValid(int row, int column, int depth);
}
