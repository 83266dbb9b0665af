/*
 * Settings for a context menu at a screen position: which of four options to show and the callback
 * for each, built through Factory with every option on by default.
 */
using UnityEngine;

public class ContextMenuConfig {
	public delegate void Click();
	public UIButton.SimpleClick onGrab = () => {};
	public UIButton.SimpleClick onTalk = () => {};
	public UIButton.SimpleClick onAnachronism = () => {};
	public UIButton.SimpleClick onLookAt = () => {};
	public bool grab;
	public bool talk;
	public bool anachronism;
	public bool lookAt;
	public Vector2 screenPosition;

	public static ContextMenuConfig Factory(Vector2 screenPosition, bool grab = true, bool talk = true, bool anachronism = true, bool lookAt = true) =>
		new ContextMenuConfig {
			grab = grab,
			talk = talk,
			anachronism = anachronism,
			lookAt = lookAt,
			screenPosition = screenPosition
		};
}
