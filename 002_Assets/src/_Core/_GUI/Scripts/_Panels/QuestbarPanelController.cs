using UnityEngine;

/// <summary>
/// Show quest-information.
/// </summary>
public class QuestbarPanelController : MonoBehaviour
{
    private TweenScale scaleTween;
    private UILabel label;

    public UIImageButton speechButton;

    /// <summary>
    /// Show the quest description immediately, doesn't fade out/in. 
    /// </summary>
    /// <param name="val">Description of the quest.</param>
    public void ShowInstant(string val) {
        // Leaves the tween alone, so the panel keeps its current scale.
        label.text = val;
    }
    
	/// <summary>
	/// Show the quest description, animates.
	/// </summary>
	/// <param name="val">Description of the quest.</param>
    public void Show(string val)
    {
        var callback = new Callback(()=>{
            label.text = val;
            scaleTween.Play(true);
        });

        // With no text yet there is nothing to hide. Otherwise the text changes only after the
        // hide animation ends.
        if (label.text == null)
            callback();
        else
            Hide(callback);
    }

	/// <summary>
	/// Hide the quest description, animates.
	/// </summary>
	/// <param name="callback">Callback to call when the animation is done.</param>
    public void Hide(Callback callback = null){
        // The handler clears itself before calling back. Without that, the forward play the
        // callback starts would fire it again when it finishes.
        scaleTween.onFinished = delegate(UITweener tween) { scaleTween.onFinished = null; if (callback != null) { callback(); } };

        scaleTween.Play(false);
    }

    private void Awake()
    {
        label = GetComponentInChildren<UILabel>();
        scaleTween = GetComponentInChildren<TweenScale>();

        Transform t = transform.FindChild("TextToSpeech");
        if (t != null)
        {
            speechButton = t.GetComponent<UIImageButton>();

            // QID is read at press time. A press stops the quest's audio if it is already playing,
            // and starts it otherwise.
            speechButton.onPress = () => 
            {
                string id = InfoController.get.GetVariable<string>("QID");
                if (VoiceController.get.IsAlreadyPlayingOneOfAudioIds(true, id))
                {
                    VoiceController.get.Stop();
                }
                else
                {
                    VoiceController.get.PlaySequence(true, id);
                }
            };
        }

        // Runs after the button is wired, so the button is removed even when it was assigned in
        // the inspector and has no TextToSpeech child.
        if ((Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) 
            || LocalizationController.currentLanguage != "Danish")
        {
            // Text to speech is only kept in the web player with danish language selected
            if (speechButton != null)
                GameObject.Destroy(speechButton.gameObject);
        }
    }
}
