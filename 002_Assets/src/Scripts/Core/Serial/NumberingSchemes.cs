/// <summary>
/// The digits a number is written with: ZeroToZ is 0-9 then A-Z.
/// </summary>
public enum NumberingSchemes
{
	ZeroToZ
}
