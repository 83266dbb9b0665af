/*
 * Drives the sailing mini-game's modal panel, which shows either a map view with one of three
 * routes or a message view with one of three button sets. The route shown and the QuestState value
 * written both depend on whether the FirstSailingGameDone and SecondSailingGameDone variables are
 * set. Showing and hiding play a short slide-and-fade tween. A hide that finishes while
 * gameStarted is false fires onStart, so dismissing the opening map is what starts the game.
 * gameStarted is cleared again when a RetryProceed message is shown or the failure retry button is
 * pressed, so the next dismissal starts a new run.
 */
using System;
using UnityEngine;

public class SailingGameModalController : MonoBehaviour
{

	public delegate void ButtonClick();
	/// <summary>
	/// Holds the last tween created by ToggleTween; ToggleMap ignores calls while this tween is not
	/// yet complete.
	/// </summary>
	private TweenState tween;
	private UIPanel panel;
	public Vector3 panelRestPosition;
	private GameObject maps, seelandToJutland, jutlandToEngland, englandToSeeland;
	private GameObject messageModal, buttonConfigB, buttonConfigA, buttonConfigFailure;
	/// <summary>
	/// Keeps onStart to one call per run: the first hide that completes sets it, and it stays set
	/// until a retry path clears it.
	/// </summary>
	private bool gameStarted = false;

	/// <summary>
	/// Empty delegates let these callbacks be invoked without null checks when no listener has been
	/// attached.
	/// </summary>
	public ButtonClick onStart = delegate {};
	public ButtonClick onRetry = delegate {};
	public ButtonClick onProceed = delegate {};

	/// <summary>
	/// Stays true for the whole hide tween, because the two views are only deactivated when that
	/// tween completes.
	/// </summary>
	public bool modalIsActive {
		get {
			return messageModal.activeSelf || maps.activeSelf;
		}
	}
	
    public enum ButtonConfig {
		Start,
		RetryProceed,
		Failure
	};

	void Awake ()
	{
		// The position captured here is the end point that every show tween slides to.
		panelRestPosition = transform.localPosition;
		panel = GetComponent<UIPanel> ();
		maps = transform.FindChild ("Maps").gameObject;
		transform.Find ("Maps/CloseButton").GetComponent <UIImageButton> ().onPress = () => {
			Hide ();
		};

		seelandToJutland = transform.FindChild ("Maps/SeelandToJutland").gameObject;
		jutlandToEngland = transform.FindChild ("Maps/JutlandToEngland").gameObject;
		englandToSeeland = transform.FindChild ("Maps/EnglandToSeeland").gameObject;

		messageModal = transform.FindChild ("Message").gameObject;
		buttonConfigA = messageModal.transform.FindChild ("ButtonConfigA").gameObject;
		buttonConfigB = messageModal.transform.FindChild ("ButtonConfigB").gameObject;
		buttonConfigFailure = messageModal.transform.FindChild ("Failure").gameObject;
		Transform startButton = buttonConfigB.transform.FindChild ("BtnStart");
		
		// Reacts only on press down. It writes the QuestState value for whichever stage the two
		// done flags indicate, then opens the map for that same stage.
		startButton.GetComponent<UIButton>().onPress = (down) => {
			if (!down) {
				return;
			}
			if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
				InfoController.get.SetVariable("QuestState", 71);
			} else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
				InfoController.get.SetVariable("QuestState", 75);
			} else {
				InfoController.get.SetVariable("QuestState", 79);
			}
			ToggleMap ();
		};
		
		
		startButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_SailingGame_Start"];
		
		Transform retryButton = buttonConfigA.transform.FindChild ("BtnRetry");
		retryButton.GetComponent<UIButton>().onPress = (down) => {
			if (down) {
				onRetry ();
			}
		};
		retryButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_SailingGame_Retry"];
		
		Transform proceedButton = buttonConfigA.transform.FindChild ("BtnProceed");
		proceedButton.GetComponent<UIButton>().onPress = (down) => {
			if (down) {
				onProceed ();
			}
		};
		proceedButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_SailingGame_Proceed"];
		
		// Unlike the RetryProceed retry button, this one clears gameStarted itself, because
		// showing a Failure message does not clear it.
		Transform failure = buttonConfigFailure.transform.FindChild ("BtnRetry");
		failure.GetComponent<UIButton>().onPress = (down) => {
			if (down) {
				gameStarted = false;
				onRetry ();
			}
		};
		failure.GetComponentInChildren<UILabel>().text = Local.STR["GUI_SailingGame_FailureRetry"];
		
		// Only seelandToJutland among the three routes is deactivated here; ShowMap turns all
		// three off before enabling one, so the other two are hidden on first use.
		messageModal.SetActive (false);
		seelandToJutland.SetActive (false);
		maps.SetActive (false);
	}

	public void ToggleMap ()
	{
		// A press that arrives during a running show or hide tween is dropped instead of
		// restarting the animation.
		if (tween != null && !tween.Complete ()) {
			return;
		}

		if (maps.activeSelf) {
			Hide ();
		} else {
			if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
				ShowMap (Config.Map.SeelandToJutland);
			} else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
				ShowMap (Config.Map.JutlandToEngland);
			} else {
				ShowMap (Config.Map.EnglandToSeeland);
			}
		}
	}

	public void ShowMap (Config.Map map)
	{
		maps.SetActive (true);
		messageModal.SetActive (false);
		seelandToJutland.SetActive (false);
		jutlandToEngland.SetActive (false);
		englandToSeeland.SetActive (false);

		// A map value outside these three leaves every route hidden but still shows the panel.
		if (map == Config.Map.SeelandToJutland) {
			seelandToJutland.SetActive (true);
		} else if (map == Config.Map.JutlandToEngland) {
			jutlandToEngland.SetActive (true);
		} else if (map == Config.Map.EnglandToSeeland) {
			englandToSeeland.SetActive (true);
		}

		Show ();
	}

	public void ShowMessage (string message, ButtonConfig config)
	{
		maps.SetActive (false);
		messageModal.SetActive (true);
		
		bool configA = config == ButtonConfig.RetryProceed;
		bool configB = config == ButtonConfig.Start;
		bool configFailure = config == ButtonConfig.Failure;
		
		if (configB) {
			buttonConfigA.SetActive (false);
			buttonConfigB.SetActive (true);
			buttonConfigFailure.SetActive (false);
		} else if (configA) {
			buttonConfigA.SetActive (true);
			buttonConfigB.SetActive (false);
			buttonConfigFailure.SetActive (false);
		} else if (configFailure) {
			buttonConfigA.SetActive (false);
			buttonConfigB.SetActive (false);
			buttonConfigFailure.SetActive (true);
		}
		
		// Only RetryProceed writes QuestState and clears gameStarted. The else branch hides
		// buttonConfigA again, so after both blocks exactly one button set is active for each of
		// the three configs.
		if (configA) {
			if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
				InfoController.get.SetVariable("QuestState", 73);
			} else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
				InfoController.get.SetVariable("QuestState", 77);
			} else {
				InfoController.get.SetVariable("QuestState", 81);
			}
			buttonConfigA.SetActive (true);
			gameStarted = false;
		} else {
			buttonConfigA.SetActive (false);
		}
		
		messageModal.transform.FindChild ("Label").GetComponent <UILabel>().text = message;

		Show ();
	}
			

	void Show ()
	{
		ToggleTween (false);
	}

	public void Hide ()
	{
		ToggleTween (true);
	}

	void ToggleTween (bool reversed)
	{
		// The panel moves from 20 units above its rest position down to rest while its alpha goes
		// from 0 to 1; for hiding, the reversed flag is passed to the tween config.
		Vector3 start = panelRestPosition;
		start.y += 20;
		panel.enabled = true;

		tween = Tweening.Tween(
			this, 0.2f,
			Tweening.Type.BackEaseOut,
			(TweenState t) => {
				transform.localPosition = t.FromTo(start, panelRestPosition);
				panel.alpha = t.FromTo(0, 1);
			},
			new TweenConfig() { 
				reversed = reversed,
				onComplete = () => {
					// Leaves the panel enabled after a show and disabled after a hide.
					panel.enabled = !reversed;
					if (reversed) {
						// The first completed hide after gameStarted was cleared starts the game
						// and writes that stage's QuestState before the views are deactivated.
						if (!gameStarted) {
							onStart ();
							gameStarted = true;
							if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
								InfoController.get.SetVariable("QuestState", 72);
							} else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
								InfoController.get.SetVariable("QuestState", 76);
							} else {
								InfoController.get.SetVariable("QuestState", 80);
							}
						}
						maps.SetActive (false);
						messageModal.SetActive (false);
					}

				}
			}
		);
	}
}
