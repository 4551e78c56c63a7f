/*
 * Holds the settings of one box: four optional spacing borders, row and column counts, span,
 * order, scale, a style kept in the base class and an optional frame. ComputeBounds turns the base
 * position and whichever borders are set into a rectangle.
 */
using System;
using System.Linq;
internal sealed class BoxLayout : LayoutItem {
	private Border leftSpacing;
	private Border rightSpacing;
	private Border topSpacing;
	private Border bottomSpacing;
	private int rows;
	private int columns;
	private int span;
	private int order;
	private double scale;
	private SegmentChain frame;
	/// <summary>
	/// A new box starts with order 1, span 1, style ColorValue.dih and scale 1.0, while rows,
	/// columns, borders and frame keep their zero or null defaults.
	/// </summary>
	public BoxLayout() {
		this.Order(1);
		this.Span(1);
		this.Style(ColorValue.dih);
		this.Scale(1.0);
	}
	public Border LeftSpacing() {
		return this.leftSpacing;
	}
	public void LeftSpacing(Border value) {
		this.leftSpacing = value;
	}
	public Border RightSpacing() {
		return this.rightSpacing;
	}
	public void RightSpacing(Border value) {
		this.rightSpacing = value;
	}
	public Border TopSpacing() {
		return this.topSpacing;
	}
	public void TopSpacing(Border value) {
		this.topSpacing = value;
	}
	public Border BottomSpacing() {
		return this.bottomSpacing;
	}
	public void BottomSpacing(Border value) {
		this.bottomSpacing = value;
	}
	public int Rows() {
		return this.rows;
	}
	public void Rows(int value) {
		this.rows = value;
	}
	public int Columns() {
		return this.columns;
	}
	public void Columns(int value) {
		this.columns = value;
	}
	public int Span() {
		return this.span;
	}
	public void Span(int value) {
		this.span = value;
	}
	public int Order() {
		return this.order;
	}
	public void Order(int value) {
		this.order = value;
	}
	public ColorValue Style() {
		return base.M;
	}
	public void Style(ColorValue value) {
		base.M = value;
	}
	public double Scale() {
		return this.scale;
	}
	public void Scale(double value) {
		this.scale = value;
	}
	public SegmentChain Frame() {
		return this.frame;
	}
	public void Frame(SegmentChain value) {
		this.frame = value;
	}
	/// <summary>
	/// Returns true when a frame is set.
	/// </summary>
	public bool HasFrame() {
		return this.Frame() != null;
	}
	/// <summary>
	/// A null border leaves its edge where it is. Left moves out by half of the left border's u,
	/// right by half of the top border's u, and bottom by the full bottom border's u. With base Z
	/// 10, C 50, a left u of 4 and a top u of 6, left is 8, right is 53 and the width is 45.
	/// </summary>
	public Rectangle ComputeBounds() {
		double left = (this.LeftSpacing() == null) ? base.Z() : (base.Z() - this.LeftSpacing().u() / 2.0);
		double right = (this.TopSpacing() == null) ? base.C() : (base.C() + this.TopSpacing().u() / 2.0);
		double bottom = (this.BottomSpacing() == null) ? base.y() : (base.y() - this.BottomSpacing().u());
		return Rectangle.Z(left, base.u(), right - left, bottom - base.u());
	}
}
