/*
 * Shows a modal with a header, body text and, optionally, a 3D preview of a given GameObject. The
 * preview is cloned at a pivot, parented to the modal and swayed around its Y axis by a coroutine.
 * Show fires onShow, fills the labels and can pause the game. Hide and InstantHide fire onHide,
 * unpause only if that Show paused, and destroy the preview. The pause flag from the last Show is
 * what decides whether hiding unpauses.
 */
using UnityEngine;
using System.Collections;

public class LookAtModalController : MonoBehaviour, IUIModal
{
    public UILabel header, content;
    public UIButton okButton;
	public GameObject objectPivot;
	private GameObject previewObject;
	private bool pause = false;
	private float angle = 210;

    private UIPanel _panel;

    private bool _showing = false;

    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }

    public bool showing
    {
        get
        {
            return _showing;
        }
        set
        {
            _showing = value;
        }
    }

    private void Awake()
    {
        _panel = GetComponent<UIPanel>();
		// Hide is called whatever the pressed value is.
		okButton.onPress = delegate(bool pressed)
		{
			Hide();
		};
    }

	public void Show(string headline, string content, GameObject o)
	{
		Show(headline, content, o, false);
	}

	public void Show(string headline, string content, GameObject o, bool pause)
    {
		// onShow comes first, because the ModalController activates this GameObject there, and
		// StartCoroutine below needs an active object.
		onShow(this);

		_panel.enabled = true;

		this.pause = pause;
        this.content.text = content;
        this.header.text = headline;
		showing = true;

		if(o != null)
		{
			// The clone is parented to this modal so it moves and hides with it, and it copies the
			// pivot's scale.
			previewObject = Instantiate(o, objectPivot.transform.position, objectPivot.transform.rotation) as GameObject;
			previewObject.transform.parent = this.gameObject.transform;
			previewObject.transform.localScale = objectPivot.transform.localScale;
			// The predicate always returns true, so the preview and all its children move to layer
			// 18.
			Utilities.SetLayerRecursively(previewObject.transform, 18, delegate(int layer)
			                               {
				return true;
			});

			// The coroutine is started by name so that StopCoroutine("DoPingPong") in Hide can
			// stop it.
			StartCoroutine("DoPingPong");
		}

		if(pause)
		{
			MainController.get.PauseGame();
		}
    }

	/// <summary>
	/// The Y angle is 210 minus PingPong(5 × elapsed, 60), so it swings between 210 and 150
	/// degrees. At 6 s the offset is 30, giving 180. At 12 s it reaches 150 and then swings back.
	/// This runs every frame until it is stopped.
	/// </summary>
	IEnumerator DoPingPong ()
	{
		float pingPongSpeed = 5.0f;
		angle = 210;
		float start = Time.time;
		float adjustment = 0.0f;
		while(true)
		{
			float elapsed = Time.time - start;
			adjustment = Mathf.PingPong(pingPongSpeed * elapsed, 60);
			angle = 210 - adjustment;
			// Hide destroys the preview, so this check covers frames after that.
			if(previewObject != null)
			{
				previewObject.transform.localEulerAngles = new Vector3(previewObject.transform.localEulerAngles.x, angle, previewObject.transform.localEulerAngles.z);
			}

			yield return 0;
		}
	}

    public void Hide()
    {
		onHide(this);
		
		// The panel stays enabled; it is the ModalController's fade that actually hides the modal.
		_panel.enabled = true;

		StopCoroutine("DoPingPong");
		showing = false;
		if(pause)
		{
			MainController.get.UnpauseGame();
		}

		if(previewObject != null)
		{
			Destroy(previewObject);
		}
    }
    
    /// <summary>
    /// Does the same as Hide, but leaves the panel and the sway coroutine alone. The null check in
    /// DoPingPong covers the destroyed preview.
    /// </summary>
    public void InstantHide()
    {
		onHide(this);

		showing = false;
		if(pause)
		{
			MainController.get.UnpauseGame();
		}
		
		if(previewObject != null)
		{
			Destroy(previewObject);
		}
    }

	/// <summary>
	/// With these no-op defaults, Show and Hide work even when no ModalController has subscribed.
	/// </summary>
	public ModalController.Transition onShow = delegate(IUIModal sender)
	{
		return;
	};
	public ModalController.Transition onHide = delegate(IUIModal sender)
	{
		return;
	};

    GameObject IUIModal.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
