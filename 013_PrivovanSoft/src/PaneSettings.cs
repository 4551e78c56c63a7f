/*
 * Holds a worksheet's pane layout: the pane state, horizontal and vertical split, top-left cell
 * and active pane, each exposed through a getter and setter. The copy constructor assigns all five
 * fields from the source instance. GetXSplit and SetXSplit work on horizontalSplit, and GetYSplit
 * and SetYSplit work on verticalSplit.
 */
using PrivovanSoft.Excel;

internal sealed class PaneSettings
{
	private PanesState state;
	private float horizontalSplit;
	private float verticalSplit;
	private string topLeftCell;
	private PanePosition activePane;

	public PaneSettings(PanesState state, float horizontalSplit, float verticalSplit, string topLeftCell, PanePosition activePane)
	{
		this.state = state;
		this.horizontalSplit = horizontalSplit;
		this.verticalSplit = verticalSplit;
		this.topLeftCell = topLeftCell;
		this.activePane = activePane;
	}

	/// <summary>
	/// Copy constructor
	/// </summary>
	public PaneSettings(PaneSettings panes)
	{
		this.state = panes.state;
		this.horizontalSplit = panes.horizontalSplit;
		this.verticalSplit = panes.verticalSplit;
		this.topLeftCell = panes.topLeftCell;
		this.activePane = panes.activePane;
	}

	public PanesState GetState()
	{
		return state;
	}

	public void SetState(PanesState value)
	{
		state = value;
	}

	public float GetXSplit()
	{
		return horizontalSplit;
	}

	public void SetXSplit(float value)
	{
		horizontalSplit = value;
	}

	public float GetYSplit()
	{
		return verticalSplit;
	}

	public void SetYSplit(float value)
	{
		verticalSplit = value;
	}

	public string GetTopLeftCell()
	{
		return topLeftCell;
	}

	public void SetTopLeftCell(string value)
	{
		topLeftCell = value;
	}

	public PanePosition GetActivePane()
	{
		return activePane;
	}

	public void SetActivePane(PanePosition value)
	{
		activePane = value;
	}
}
