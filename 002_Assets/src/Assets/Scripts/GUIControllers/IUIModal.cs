using UnityEngine;

/// <summary>
/// A modal panel of the HUD that ModalController shows and hides.
/// </summary>
public interface IUIModal
{
	/// <summary>
	/// A MonoBehaviour already has this property, so a component implements it without extra code.
	/// </summary>
	GameObject gameObject { get; }
}
