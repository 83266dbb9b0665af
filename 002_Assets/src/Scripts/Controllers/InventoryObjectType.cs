/// <summary>
/// The kinds of things the character sheet's inventory lists.
/// </summary>
public enum InventoryObjectType
{
	Item,
	Coin,
	Hammer
}
