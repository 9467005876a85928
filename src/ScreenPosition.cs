/// <summary>
/// Nine screen spots with values 0 to 8, listed top row first, each row left to right.
/// </summary>
public enum ScreenPosition
{
	UpperLeft,
	UpperMiddle,
	UpperRight,
	
	Left,
	Middle,
	Right,
	
	LowerLeft,
	LowerMiddle,
	LowerRight
}
