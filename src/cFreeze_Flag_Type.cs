/// <summary>
/// Freeze masks: 1 is the system freeze, 2 the ability freeze, so a boss answers both.
/// </summary>
public enum cFreeze_Flag_Type
{
	Normal = 1,
	Boss = 3
}
