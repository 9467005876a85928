/// <summary>
/// Nine anchor spots with values 0 to 8, listed bottom row first, each row left to right.
/// </summary>
public	enum	BMP_Text_Anchor
{
	Lower_Left,
	Lower_Center,
	Lower_Right,
	
	Middle_Left,
	Middle_Center,
	Middle_Right,
	
	Upper_Left,
	Upper_Center,
	Upper_Right
}
