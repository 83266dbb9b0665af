/// <summary>
/// Something RandomPicker can pick, with its weight.
/// </summary>
public interface IRandomPickerItem
{
	/// <summary>
	/// This item's weight, which RandomPicker uses when it picks.
	/// </summary>
	float GetProbability();
}
