/*
 * Drives a set of perspective and orthographic cameras as one rig: it letterboxes them to a chosen
 * aspect ratio, runs a stack of camera behaviours and a list of timed effects, draws fades and
 * saves its state. Each LateUpdate, the top behaviour moves the rig unless a cutscene is active.
 * The transform and field of view are then saved and every effect is applied, and
 * CamerasDoneRendering puts the saved values back, so effects only offset the frame being drawn. A
 * lazy static accessor finds and initializes the scene's instance. Init must run first, because it
 * sets cachedTransform and creates the behaviour stack that most members use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake and LateUpdate also run in the editor, so aspect enforcement works there too; the
/// Application.isPlaying check keeps behaviours and effects from running outside play mode.
/// </summary>
[ExecuteInEditMode]
public class CameraController : MonoBehaviour, IStorable {
	
	#region public fields
	public AspectMode aspectMode = AspectMode.FREE;
	public Camera blackCamera;
	
	/// <summary>
	/// Slots may hold null or destroyed cameras; the public perspectiveCameras and
	/// orthographicCameras properties filter them out.
	/// </summary>
	public Camera[] _perspectiveCameras = new Camera[0];
	public Camera[] _orthographicCameras = new Camera[0];
	
	/// <summary>
	/// Inspector values that OnValidate pushes onto every camera of the matching kind.
	/// </summary>
	public float _fieldOfView = 47f;
	public float _orthographicSize = 0.6f;

	// spherical tracking parameters
	public float distance = 20;
	public float minDistance = 10;
	public float maxDistance = 30;
	public float zenith;
	public float maxZenith = Mathf.PI;
	public float minZenith;
	public float azimuth;
	public float minAzimuth = -Mathf.PI;
	public float maxAzimuth = Mathf.PI;
	#endregion
	#region private fields
	List<CameraEffect> effects = new List<CameraEffect>();
	
	/// <summary>
	/// Vector2.zero converts implicitly to a zero Vector3.
	/// </summary>
	Vector3 positionBeforeEffects = Vector2.zero;
	Quaternion rotationBeforeEffects = Quaternion.identity;
	float fieldOfViewBeforeEffects = 47f;

	/// <summary>
	/// Alpha starts at 0. FadeOut writes only the RGB channels, and the fade coroutines own the
	/// alpha.
	/// </summary>
	Color _fadeColor = new Color(0f, 0f, 0f, 0f);
	
	/// <summary>
	/// Inspector values captured by Init, so that ResetSpherical can return to them.
	/// </summary>
	float startDistance;
	float startZenith;
	float startAzimuth;
	#endregion
	

	#region static properties

	static CameraController instance = null;
	/// <summary>
	/// Searches the scene only while no instance is cached; if none exists it logs an error and
	/// returns null, so callers must handle null.
	/// </summary>
	public static CameraController get {
		get {
			if (instance == null) {
				instance = GameObject.FindObjectOfType(typeof(CameraController)) as CameraController;
				if (instance == null) {
					Debug.LogError(string.Format("No camera controller found in scene"));
				}
				else {
					instance.Init();
				}
			}
			return instance;
		}
	}
	
	public static Camera sceneCamera {
		get {
			Camera scene = null;
			// Looks the object up by name on every access and returns null if it is absent or has
			// no Camera.
			GameObject sceneCam = GameObject.Find("SceneCamera");
			if (sceneCam) {
				scene = sceneCam.GetComponent(typeof(Camera)) as Camera;
			}
			return scene;
		}
	}
	
	public static Camera current {
		get {
			// this line shouldn't be necessary, but it appears that Camera.current was introduced in Unity 2.5, so in previous versions
			// and during the upgrade to this (maybe?) it is still null. For now, we wil fall back on Camera.main
			if (Camera.current != null) {
				return Camera.current;
			}
			if (Application.isEditor) {
				Debug.LogWarning("Camera.current was null. Probably due to the upgrade to 2.5. Returning Camera.main instead");
			}
			return Camera.main;
		}
	}
	
	public static Camera main {
		get {
			return Camera.main;
		}
	}
	
	#endregion

	#region properties
	public Camera[] perspectiveCameras {
		get {
				// Builds a new array on each access; Unity's overloaded null check also drops
				// cameras that were destroyed.
				return Array.FindAll<Camera>(_perspectiveCameras, camera => camera != null);
		}
	}
	public Camera[] orthographicCameras {
		get {
				return Array.FindAll<Camera>(_orthographicCameras, camera => camera != null);
		}
	}
	public Camera[] allCameras {
		get {
			// Calls the filtering properties several times, so each access allocates several
			// arrays.
			Camera[] cameras = new Camera[perspectiveCameras.Length + orthographicCameras.Length];
			perspectiveCameras.CopyTo(cameras, 0);
			orthographicCameras.CopyTo(cameras, perspectiveCameras.Length);
			// Sorted by descending depth: cameras with depths 0, 2 and 1 come out as 2, 1, 0.
			Array.Sort<Camera>(cameras, new CameraDepthComparer());
			return cameras;
		}
	}
	
	public Camera lastCamera {
		get {
			// Index 0 is the highest-depth camera; with no cameras this throws
			// IndexOutOfRangeException.
			return allCameras[0];
		}
	}

	public bool cutscene {
		get { return _cutscene; }
		set {
			_cutscene = value;
			// Mirrors the flag into the InfoController variable "CutsceneActive", writing 1 or 0
			// only when IsVariableSet reports the other state.
			if (value && !InfoController.get.IsVariableSet("CutsceneActive")) {
				InfoController.get.SetVariable("CutsceneActive", 1);
			} else if (!value && InfoController.get.IsVariableSet("CutsceneActive")) {
				InfoController.get.SetVariable("CutsceneActive", 0);
			}
		}
	}
	
	public Transform cachedTransform {
		get { return _cachedTransform; }
		// Assigned only by Init, so it is null until Init has run.
		private set {
			_cachedTransform = value;
		}
	}
	
	// transform properties
	public Vector3 position {
		get { return cachedTransform.position; }
		set { cachedTransform.position = value; }
	}
	public Quaternion rotation {
		get { return cachedTransform.rotation; }
		set { cachedTransform.rotation = value; }
	}
	public float fieldOfView {
		get {
			// Reads the first perspective camera and falls back to 47 when there is none; the
			// setter writes every perspective camera.
			return perspectiveCameras.Length > 0 ? perspectiveCameras[0].fieldOfView : 47f;
		}
		set {
			foreach (Camera camera in perspectiveCameras) {
				camera.fieldOfView = value;
			}
		}
	}
	public float orthographicSize {
		get {
			return orthographicCameras.Length > 0 ? orthographicCameras[0].orthographicSize : 47f;
		}
		set {
			foreach (Camera camera in orthographicCameras) {
				camera.orthographicSize = value;
			}
		}
	}
	
	public float screenWidth {
		get { return screenRect.width; }
	}
	public float screenHeight {
		get { return screenRect.height; }
	}
	public Rect screenRect {
		get {
			// Converts the normalized viewport of the highest-depth camera to pixels, flooring the
			// minimum and ceiling the maximum so partly covered pixels are included. Example: x
			// from 0.125 to 0.875 on a 1024-pixel-wide screen gives 128 to 896.
			Rect area = rect;
			area.xMin = Mathf.Floor(area.xMin * Screen.width);
			area.xMax = Mathf.Ceil(area.xMax * Screen.width);
			area.yMin = Mathf.Floor(area.yMin * Screen.height);
			area.yMax = Mathf.Ceil(area.yMax * Screen.height);
			return area;
		}
	}
	public Rect normalizedScreenRect {
		get {
			Rect area = screenRect;
			// Unity's Rect x and y setters keep the width and height, so only the origin moves to
			// zero.
			area.x = 0;
			area.y = 0;
			return area;
		}
	}
	public AudioListener audioListener {
		get { return cachedAudioListener; }
	}
	public float aspect {
		get { return allCameras.Length > 0 ? allCameras[0].aspect : 4/3f; }
		set {
			foreach (Camera camera in allCameras) {
				camera.aspect = value;
			}
		}
	}
	public Rect rect {
		get { return allCameras.Length > 0 ? allCameras[0].rect : new Rect(0f, 0f, 1f, 1f); }
		// The setter is private; EnforceAspect, ResetAspect and the preview methods use it to
		// change every camera's viewport at once.
		private set {
			foreach (Camera camera in allCameras) {
				camera.rect = value;
			}
		}
	}
	
	public Vector3 forward { get { return cachedTransform.forward; } }

	#endregion

	#region public methods
	public void Clear() {
		// Clearing the cutscene flag first lets LateUpdate run behaviours again. Every popped
		// behaviour and every initialized effect then receives Done.
		cutscene = false;
		ClearEffects();
		while (PeekBehaviour() != null) {
			ClearBehaviour();
		}
	}
	
	public CameraBehaviour PeekBehaviour() {
		if (cameraBehaviours.Count > 0) {
			return cameraBehaviours.Peek();
		}
		return null;
	}
	
	public void LookAt(Vector3 position) {
		cachedTransform.LookAt(position);
	}
	
	private void Reset() {
		// Unity calls Reset in the editor when the component is added or reset.
		fieldOfView = 47f;
	}
	
	private void ResetAspect() {
		// Restores the full-screen viewport and lets each camera derive its aspect from that
		// viewport again, which is the FREE mode result.
		rect = new Rect(0f, 0f, 1f, 1f);
		foreach (Camera camera in allCameras) {
			camera.ResetAspect();
		}
	}
	#endregion
	
	#region private and indirectly accessed methods
	private void LateUpdate() {
		if (Application.isEditor) {
			// In the editor the letterbox is recomputed every frame, so resizing the game view
			// updates it at once; in web players it is recomputed only when fullscreen toggles.
			EnforceAspect();
		}
		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
			if (lastFullscreen != Screen.fullScreen) {
				EnforceAspect();
				lastFullscreen = Screen.fullScreen;
			}
		}
		
		if (Application.isPlaying) {
			if (!cutscene && cameraBehaviours.Count > 0) {
				CameraBehaviour topBehaviour = cameraBehaviours.Peek();
				// Only the top of the stack runs; the behaviours below it wait until it is popped.
				topBehaviour.DoExecute(this);
			}

			// first, save the current transform so we can return the camera to it
			positionBeforeEffects = position;
			rotationBeforeEffects = rotation;
			fieldOfViewBeforeEffects = fieldOfView;
			
			// then, apply all effects
			List<CameraEffect> doneEffects = new List<CameraEffect>();
			foreach (CameraEffect effect in effects) {
				effect.DoApply(this);
				if (effect.isExpired) {
					doneEffects.Add(effect);
				}
			}
			foreach (CameraEffect doneEffect in doneEffects) {
				doneEffect.Done(this);
				effects.Remove(doneEffect);
			}
		}
	}
	
	/// <summary>
	/// Restores the values saved in LateUpdate before the effects were applied.
	/// </summary>
	protected void CamerasDoneRendering() {
		position = positionBeforeEffects;
		rotation = rotationBeforeEffects;
		fieldOfView = fieldOfViewBeforeEffects;
	}
	
	public void SetResolution(Resolution r)
	{
		SetResolution(r, Screen.fullScreen);
	}
	
	public void SetResolution(Resolution r, bool fullscreen)
	{
		Screen.SetResolution(r.width, r.height, fullscreen, r.refreshRate);
		// Recomputes the letterbox for the requested size.
		EnforceAspect();
	}
	
	public Resolution[] GetResolutions()
	{
		return Screen.resolutions;
	}

	[ContextMenu("Enfore Aspect")]
	private void EnforceAspect()
	{
		// Resets first so that every mode starts from a full viewport.
		ResetAspect();
		switch (aspectMode) {
			case AspectMode.FREE:
				break;
			case AspectMode.NORMAL:
				aspect = 4/3f;
				// Multiplying by 1f makes the division floating point, and the 0.001 margin avoids
				// bars when the ratios nearly match. Example on 1920x1080: 1.78 > 4/3, so
				// screenWidth = 1440, rectWidth = 480/1920 = 0.25, and the rect is (0.125, 0,
				// 0.75, 1).
				if (Screen.width/(Screen.height*1f) > aspect + 0.001f) {
					// side bars on the left/right
					float screenWidth = Screen.height * aspect;
					float rectWidth = (Screen.width-screenWidth) / Screen.width;
					rect = new Rect(rectWidth/2, 0, 1-rectWidth, 1);
				}
				else if (Screen.width/(Screen.height*1f) < aspect - 0.001f) {
					// upper/lower bars
					float screenHeight = Screen.width / aspect;
					float rectHeight = (Screen.height-screenHeight) / Screen.height;
					rect = new Rect(0, rectHeight/2, 1, 1-rectHeight);
				}
				break;
			case AspectMode.WIDE:
				aspect = 16/9f;
				if (Screen.width/(Screen.height*1f) > aspect + 0.001f) {
					// side bars on the left/right
					float screenWidth = Screen.height * aspect;
					float rectWidth = (Screen.width-screenWidth) / Screen.width;
					rect = new Rect(rectWidth/2, 0, 1-rectWidth, 1);
				}
				else if (Screen.width/(Screen.height*1f) < aspect - 0.001f) {
					// upper/lower bars
					float screenHeight = Screen.width / aspect;
					float rectHeight = (Screen.height-screenHeight) / Screen.height;
					rect = new Rect(0, rectHeight/2, 1, 1-rectHeight);
				}
				break;
			case AspectMode.THREE_TWO:
				aspect = 3/2f;
				if (Screen.width/(Screen.height*1f) > aspect + 0.001f) {
					// side bars on the left/right
					float screenWidth = Screen.height * aspect;
					float rectWidth = (Screen.width-screenWidth) / Screen.width;
					rect = new Rect(rectWidth/2, 0, 1-rectWidth, 1);
				}
				else if (Screen.width/(Screen.height*1f) < aspect - 0.001f) {
					// upper/lower bars
					float screenHeight = Screen.width / aspect;
					float rectHeight = (Screen.height-screenHeight) / Screen.height;
					rect = new Rect(0, rectHeight/2, 1, 1-rectHeight);
				}
				break;
			default:
				Debug.LogWarning(string.Format("Aspect mode not supported ({0})", aspectMode));
				break;
		}
	}
	
	[Obsolete("use the screenRect property instead")]
	public Rect GetScreenArea() {
		// Same computation as screenRect.
		Rect area = rect;
		area.xMin = Mathf.Floor(area.xMin * Screen.width);
		area.xMax = Mathf.Ceil(area.xMax * Screen.width);
		area.yMin = Mathf.Floor(area.yMin * Screen.height);
		area.yMax = Mathf.Ceil(area.yMax * Screen.height);
		return area;
	}



	public void CutTo(Vector3 position, float fov) {
		CutTo(position, rotation, fov);
	}
	
	public void CutTo(Vector3 position, Quaternion rotation) {
		CutTo(position, rotation, fieldOfView);
	}
	
	/// <summary>
	/// Moves the rig at once; the shorter overloads fill in the current rotation or field of view.
	/// </summary>
	public void CutTo(Vector3 position, Quaternion rotation, float fov) {
		cachedTransform.position = position;
		cachedTransform.rotation = rotation;
		fieldOfView = fov;
	}

	public void CutToSpherical(Vector3 target) {
		// Clamps and stores the spherical fields before use, so limits set in the inspector take
		// effect here.
		ClampSpherical();
		cachedTransform.position = target + Utilities.SphericalToVector3(distance, zenith, azimuth);
		cachedTransform.LookAt(target);
	}
	
	/// <summary>
	/// Unlike the overload above, it neither clamps nor stores the given values, and it places the
	/// camera at the target minus the converted offset.
	/// </summary>
	public void CutToSpherical(Vector3 target, float distance, float zenith, float azimuth) {
		Vector3 position = new Vector3();
		Utilities.SphericalToCartesian(distance, azimuth, zenith, out position);
		cachedTransform.position = target - position;
		cachedTransform.LookAt(target);
	}
	
	public void CutToSpherical(Vector3 position, Vector3 target) {
		cachedTransform.position = position;
		cachedTransform.LookAt(target);
	}
	
	private void ClampSpherical() {
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		zenith = Mathf.Clamp(zenith, minZenith, maxZenith);
		azimuth = Mathf.Clamp(azimuth, minAzimuth, maxAzimuth);
		// Runs after the clamp. With the default ±π limits it does nothing; with wider limits an
		// azimuth of 4 becomes 4 − 2π ≈ −2.28.
		while (azimuth > Mathf.PI) {
			azimuth -= 2*Mathf.PI;
		}
		while (azimuth < -Mathf.PI) {
			azimuth += 2*Mathf.PI;
		}
	}

	public void ResetSpherical() {
		distance = startDistance;
		zenith = startZenith;
		azimuth = startAzimuth;
	}

	public void Preview(Vector3 position, Quaternion rotation, float fov) {
		// Default inset: 20 pixels from the corner and 200 pixels wide.
		Preview(position, rotation, fov, new Vector2(20, 20), 200);
	}

	/// <summary>
	/// Temporarily moves the rig into a small viewport, renders every camera by hand and then
	/// restores position, rotation, field of view and viewport. The height follows the current
	/// aspect: 200 pixels at 4/3 gives 150.
	/// </summary>
	public void Preview(Vector3 position, Quaternion rotation, float fov, Vector2 screenPosition, float width) {
		Vector3 prevPos = transform.position;
		Quaternion prevRot = transform.rotation;
		float prevFov = fieldOfView;
		Rect prevRect = rect;
		
		transform.position = position;
		transform.rotation = rotation;
		fieldOfView = fov;
		rect = new Rect(screenPosition.x / Screen.width, 
						screenPosition.y / Screen.height, 
						width / Screen.width, 
						(width / aspect) / Screen.height);
		
		Camera[] cameras = allCameras;
		// Reversing the descending sort renders the lowest depth first, so higher-depth cameras
		// draw on top, as in normal rendering.
		Array.Reverse(cameras);
		foreach (Camera camera in cameras) {
			camera.Render();
		}
	
		transform.position = prevPos;
		transform.rotation = prevRot;
		fieldOfView = prevFov;
		rect = prevRect;
	}
	
	/// <summary>
	/// Same save, render and restore sequence as Preview, but with a fixed viewport at the origin,
	/// half the screen wide, whose height is 0.5 divided by the aspect (0.375 at 4/3).
	/// </summary>
	public void InspectorPreview(Vector3 position, Quaternion rotation, float fov) {
		Vector3 prevPos = transform.position;
		Quaternion prevRot = transform.rotation;
		float prevFov = fieldOfView;
		Rect prevRect = rect;
		
		transform.position = position;
		transform.rotation = rotation;
		fieldOfView = fov;
		float width = 0.5f;
		float height = width / aspect;
		rect = new Rect(0, 0, width, height);
		
		Camera[] cameras = allCameras;
		Array.Reverse(cameras);
		foreach (Camera camera in cameras) {
			camera.Render();
		}
	
		transform.position = prevPos;
		transform.rotation = prevRot;
		fieldOfView = prevFov;
		rect = prevRect;
	}
	
	
	
	//behaviour
	public void SetBehaviour(CameraBehaviour behaviour) {
		// A new behaviour takes over from the current one, which stays on the stack and resumes
		// when this one is popped.
		cameraBehaviours.Push(behaviour);
	}
	
	public void ClearBehaviour() {
		// Does nothing when the stack is empty; otherwise the popped behaviour receives Done.
		if (cameraBehaviours.Count > 0) {
			CameraBehaviour prevBehaviour = cameraBehaviours.Pop();
			prevBehaviour.Done(this);
		}
	}
	
	public CameraBehaviour BehaviourPeek() {
		return cameraBehaviours.Count > 0 ? cameraBehaviours.Peek() : null;
	}

	public int behaviourCount {
		get { return cameraBehaviours.Count; }
	}
	
	// effects
	public void AddEffect(CameraEffect effect, float time) {
		// The duration is stored on the effect, which is first applied in the next LateUpdate, in
		// insertion order.
		effect.time = time;
		effects.Add(effect);
	}

	public void RemoveEffect(CameraEffect effect) {
		if (effects.Contains(effect)) {
			// Done is called only for initialized effects.
			if (effect.initialized) {
				effect.Done(this);
			}
			effects.Remove(effect);
		}
	}
	
	public void RemoveEffect(Type effectType) {
		// Matches the exact runtime type, not subclasses. The effects are taken out of the list
		// before their Done runs.
		List<CameraEffect> removedEffects = effects.FindAll(effect => effect.GetType() == effectType);
		effects.RemoveAll(effect => effect.GetType() == effectType);
		foreach (CameraEffect effect in removedEffects) {
			if (effect.initialized) {
				effect.Done(this);
			}
		}
	}
	
	public void ClearEffects() {
		foreach (CameraEffect effect in effects) {
			if (effect.initialized) {
				effect.Done(this);
			}
		}
		effects.Clear();
	}
	
	// fade
	public bool drawFade {
		// Both fade coroutines set this flag, but only a completed fade-in clears it, so after a
		// fade-out it stays set with alpha at 1.
		get { return _drawFade; }
		set { _drawFade = value; }
	}
	public Color fadeColor {
		get { return _fadeColor; }
	}
		
	public void FadeOut() {
		FadeOut(2f, new Color(0, 0, 0, 0));
	}
	public void FadeOut(float fadeTime) {
		FadeOut(fadeTime, new Color(0, 0, 0, 0));
	}
	
	public void FadeOut(Color fadeColor) {
		FadeOut(2f, fadeColor);
	}
	/// <summary>
	/// Both coroutines are stopped by name first, so only one fade runs at a time; stopping by name
	/// works only because they are started by name. The alpha of the given colour is ignored.
	/// </summary>
	public void FadeOut(float fadeTime, Color fadeColor) {
		_fadeColor.r = fadeColor.r;
		_fadeColor.g = fadeColor.g;
		_fadeColor.b = fadeColor.b;
		StopCoroutine("AUXFadeIn");
		StopCoroutine("AUXFadeOut");
		StartCoroutine("AUXFadeOut", fadeTime);
	}
	
	private IEnumerator AUXFadeOut(float fadeTime) {
		_drawFade = true;
		// Real time since startup keeps the fade running while Time.timeScale is 0. Example with
		// fadeTime 2: after 0.5 s the alpha is 0.25.
		float startTime = Time.realtimeSinceStartup;
		_fadeColor.a = 0;
		while (_fadeColor.a < 1) {
			// A zero or negative fadeTime jumps straight to full alpha on the first step.
			_fadeColor.a = fadeTime > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / fadeTime) : 1;
			yield return 0;
		}
	}
	
	public void FadeIn() {
		FadeIn(2);
	}
	
	public void FadeIn(float fadeTime) {
		StopCoroutine("AUXFadeIn");
		StopCoroutine("AUXFadeOut");
		StartCoroutine("AUXFadeIn", fadeTime);
	}
	
	private IEnumerator AUXFadeIn(float fadeTime) {
		_drawFade = true;
		float startTime = Time.realtimeSinceStartup;
		_fadeColor.a = 1;
		while (_fadeColor.a > 0) {
			// Mirror of the fade-out: with fadeTime 2, after 0.5 s the alpha is 0.75.
			_fadeColor.a = fadeTime > 0 ? Mathf.Clamp01(1 - (Time.realtimeSinceStartup - startTime) / fadeTime) : 0;
			yield return 0;
		}
		_drawFade = false;
	}

	// debug functions
	
	public void SetFade(Color color) {
		// Replaces the alpha too, but a running fade coroutine overwrites the alpha on its next
		// step.
		_fadeColor = color;
	}
	
	#endregion
	
	#region unity methods
	private void Awake() {
		// A second controller destroys its own object and disables itself, so the first stays the
		// only active one.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			(GetComponent(typeof(AudioListener)) as AudioListener).enabled = false;
			enabled = false;
		}
		else {
			instance = this;
			instance.Init();
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// On iOS and Android, sends EnableYourself with false to this object and its children.
			gameObject.BroadcastMessage("EnableYourself", false);
		}
	}
	
	private void Init() {
		// Must come first, because the position, rotation and LookAt members all go through
		// cachedTransform.
		cachedTransform = transform;
		cachedAudioListener = GetComponentInChildren(typeof(AudioListener)) as AudioListener;
		if (!Application.isEditor) {
			blackCamera.backgroundColor = Color.black;
		}
		EnforceAspect();
		startDistance = distance;
		startZenith = zenith;
		startAzimuth = azimuth;
		// A new stack discards any behaviours pushed before Init runs again.
		cameraBehaviours = new Stack<CameraBehaviour>();
	}
	
    /// <summary>
    /// Unity calls this in the editor when inspector values change.
    /// </summary>
    void OnValidate() {
    	fieldOfView = _fieldOfView;
    	orthographicSize = _orthographicSize;
    	ClampSpherical();
    }
    
	/// <summary>
	/// Writing the field directly skips the InfoController update done by the cutscene property.
	/// </summary>
	public bool _cutscene = false;
	
	protected Stack<CameraBehaviour> cameraBehaviours;
	
	private AudioListener cachedAudioListener;
	private Transform _cachedTransform;
	/// <summary>
	/// Static, so it is shared by all instances; it starts as false.
	/// </summary>
	private static bool lastFullscreen;
	private bool _drawFade;
	#endregion

	#region context menus
	[ContextMenu("TrackPlayer")]
	private void TrackPlayer() {
		SetBehaviour(new FreeTracking(fieldOfView));
	}
	
	[ContextMenu("Follow Mouse")]
	private void FollowMouse() {
		// A very long duration, so the effect effectively stays until it is removed.
		AddEffect(new FollowMouse(45, 45), 1000000);
	}
	#endregion

	#region IStorable implementation
	
	System.DateTime lastCall;
	
	public string storageID {
		// The type name, so every controller shares the same storage key.
		get { return this.GetType().ToString(); }
	}
	
	public Hashtable storageData {
		get {
			Hashtable data = new Hashtable();
			
			if (CameraArea.lastAreaEntered != null) {
				data["CameraArea.lastAreaEntered"] = CameraArea.lastAreaEntered.name;
			}
			data["CameraArea.enteredAreas.Count"] = CameraArea.enteredAreas.Count;
			for (int i = 0; i < CameraArea.enteredAreas.Count; i++) {
				data["CameraArea.enteredAreas[" + i + "]"] = CameraArea.enteredAreas[i].gameObject.name;
			}
						
			// which behaviours are we executing in which order
			Stack<CameraBehaviour> clone = new Stack<CameraBehaviour>(cameraBehaviours);
			data["CameraController.cameraBehaviours.Count"] = cameraBehaviours.Count;
			for (int i = 0; i < cameraBehaviours.Count; i++) {
				CameraBehaviour behaviour = clone.Pop();
				SaveBehaviour(behaviour, "CameraBehaviour " + i, ref data);
			}
			return data;
		}
		set {
			if (value.ContainsKey("CameraArea.lastAreaEntered")) {
				CameraArea.lastAreaEntered = Utilities.FindComponentByName<CameraArea>((string) value["CameraArea.lastAreaEntered"]);
			} else {
				CameraArea.lastAreaEntered = null;
			}
			// The entries are looked up by object name, so areas with duplicate names resolve to
			// whatever FindComponentByName returns.
			CameraArea.enteredAreas = new List<CameraArea>();
			// The count keys must exist: unboxing the null returned for a missing key throws.
			int areasCount = (int) value["CameraArea.enteredAreas.Count"];
			for (int i = 0; i < areasCount; i++) {
				CameraArea.enteredAreas.Add(Utilities.FindComponentByName<CameraArea>((string) value["CameraArea.enteredAreas[" + i + "]"]));
			}
						
			int behavioursCount = (int) value["CameraController.cameraBehaviours.Count"];
			// Pushing in index order puts entry 0 at the bottom, restoring the saved order.
			// Restored behaviours are pushed on top of any already in the stack.
			for (int i = 0; i < behavioursCount; i++) {
				CameraBehaviour behaviour = LoadBehaviour("CameraBehaviour " + i, value);
				if (behaviour != null) {
					cameraBehaviours.Push(behaviour);
				}
			}
		}
	}

	public Hashtable storageDataDefaults {
		get {
			Hashtable defaults = new Hashtable();
			// Only the area count has a default; there is none for the behaviour count.
			defaults["CameraArea.enteredAreas.Count"] = 0;
			return defaults;
		}
	}
	
	protected void SaveBehaviour(CameraBehaviour behaviour, string behaviourName, ref Hashtable data) {
		if (behaviour != null) {
			// The type name is stored so LoadBehaviour can create the type again, and a null
			// behaviour writes no keys.
			data[behaviourName + ".type"] = behaviour.GetType().ToString();
			data[behaviourName + ".data"] = behaviour.storageData;
		}
	}
	
	protected CameraBehaviour LoadBehaviour(string behaviourName, Hashtable value) {
		// /!\ camera behaviours are NOT serialisable instances, so we cannot create new instances of them either; thus,
		// this method will attempt to instantiate a behaviour (just to read and set storable data), but it will not be cached
		// and instead be "stolen" by the callee, which retains the behaviours in a stack for further use.
		// this is an ugly fix, and should be changed once these scripts are restructured/fixed to be serialisable
		
		// we will not restore behaviours that didn't have a type saved, since we have no way of non-forcefully setting
		// the type of the behaviour; the below restores a playback experience, so failure to set the camera behaviour will be
		// temporary and only until the start of the next cutscene
		
		CameraBehaviour behaviour = null;
		if (value.ContainsKey(behaviourName + ".type")) {
			string behaviourType = (string) value[behaviourName + ".type"];
			try {
				// A name that is not assembly-qualified is only resolved in the calling assembly
				// or mscorlib, and the type needs a public parameterless constructor. Any failure
				// is logged and gives null.
				Type t = Type.GetType(behaviourType);
				behaviour = (CameraBehaviour) Activator.CreateInstance(t);
			} catch(Exception e) {
				Debug.LogWarning("Could not instantiate camera behaviour " + behaviourType + ". Exception:\n" + e);
			}
			if (behaviour != null) {
				behaviour.storageData = (Hashtable) value[behaviourName + ".data"];
			}
		}
		
		return behaviour;
	}
	
	#endregion
	
	
	private class CameraDepthComparer : IComparer<Camera> {
		public int Compare(Camera x, Camera y) {
			// Sign of y minus x gives a descending order, so higher depth sorts first.
			return (int)Mathf.Sign(y.depth - x.depth);
		}
	}
	
}
