/// <summary>
/// Bits of cWB_GM.Cash_Unlock set by in-app purchases; bit 1 is the "copy_machine" product.
/// </summary>
public enum eCash_Unlock
{
	Regular_Ore_Extra = 1
}
