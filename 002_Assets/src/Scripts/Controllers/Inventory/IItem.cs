/// <summary>
/// An item that can be used with another one.
/// </summary>
public interface IItem
{
	string name { get; }
	void DestroyItem();
}
