/// <summary>
/// Eight corner-and-side anchor positions, numbered from one in declaration order.
/// </summary>
internal enum AnchorPoint
{
	TOPLEFT = 1,
	TOPRIGHT,
	BOTRIGHT,
	BOTLEFT,
	LEFTTOP,
	RIGHTTOP,
	RIGHTBOT,
	LEFTBOT
}
