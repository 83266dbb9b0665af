/// <summary>
/// Something in the scene the mouse can click (on the clickable layer).
/// </summary>
public interface IClickable
{
	bool enabled { get; set; }
	BRASANOMouseCursor cursor { get; }
	bool Click();
}
