/*
 * Shows the intro title overlay on the s_Intro_Part1 signal and subscribes only when the loaded
 * scene has one specific name. The title fades in, and when that fade finishes a coroutine swaps
 * the tween's finish handler, waits 3.5 s and fades it back out. The title object is deactivated
 * once the fade-out ends.
 */
using System.Collections;
using UnityEngine;

public class OverlayEffectsController : MonoBehaviour
{
    public GameObject introTitel;
    public TweenAlpha introAlphaTween;

    void Awake()
    {
        if (Application.loadedLevelName == "Lindisfarne")
        {
            MainController.get.signalEvent += Signal;
        }
    }

    void Signal(string signal)
    {
        if (signal == "s_Intro_Part1")
        {
            ShowIntroTitle();
        }
    }

    private void ShowIntroTitle()
    {
        if (introTitel == null)
        {
            introTitel = GameObject.Find("PanelIntroTitel");
            introAlphaTween = introTitel.GetComponent<TweenAlpha>();
        }
        
        introTitel.SetActive(true);
        introAlphaTween.Reset();
        introAlphaTween.Play(true);
        
        introAlphaTween.onFinished = delegate(UITweener tween) {
            StartCoroutine(HideIntroTitle());
        };
    }

    private IEnumerator HideIntroTitle()
    {
        // The handler is swapped before playing in reverse, so the finish of the fade-out hides
        // the title instead of starting another wait.
        introAlphaTween.onFinished = delegate(UITweener tween) {
            introTitel.SetActive(false);
        };

        yield return new WaitForSeconds(3.5f);
        introAlphaTween.Play(false);
    }
}
