using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// This class represents the different animation layers for a body.
/// </summary>
[System.Serializable]
public class FacialAnimation
{
    /// <summary>
    /// Only the head layer uses Blend. The other layers are Additive, and each of their group lists
    /// is a subset of the head's groups.
    /// </summary>
    public AnimationCollection headAnimations = new AnimationCollection(WrapMode.ClampForever, 0f, 1f, Layer.HEAD, AnimationBlendMode.Blend, new string[] { "Face_FaceGroup", "Face_L_EyeGroup", "Face_MouthGroup", "Face_R_EyeGroup" });
    public AnimationCollection eyesAnimations = new AnimationCollection(WrapMode.Once, 1f, 0f, Layer.EYES, AnimationBlendMode.Additive, new string[] { "Face_L_EyeGroup", "Face_R_EyeGroup" });
    public AnimationCollection eyelidAnimations = new AnimationCollection(WrapMode.Once, 1f, 0f, Layer.EYELIDS, AnimationBlendMode.Additive, new string[] { "Face_FaceGroup" });
    public AnimationCollection faceAnimations = new AnimationCollection(WrapMode.ClampForever, 1f, 0f, Layer.FACE, AnimationBlendMode.Additive, new string[] { "Face_FaceGroup", "Face_MouthGroup" });
    public AnimationCollection mouthAnimations = new AnimationCollection(WrapMode.ClampForever, 1f, 0f, Layer.MOUTH, AnimationBlendMode.Additive, new string[] { "Face_MouthGroup" });
}

/// <summary>
/// This class represents a collection of animations for bodies.
/// </summary>
[Serializable]
public class AnimationContainer
{
    /// <summary>
    /// Orders by name ignoring case under the current culture. Null entries and empty names sort
    /// after named ones and compare equal to each other.
    /// </summary>
    public class NameComparer : IComparer<AnimationContainer>
    {
        public int Compare(AnimationContainer x, AnimationContainer y)
        {
            if (x == null || x.name == string.Empty)
            {
                return (y == null || y.name == string.Empty) ? 0 : 1;
            }
        
            if (y == null || y.name == string.Empty)
            {
                return -1;
            }
     
            return new CaseInsensitiveComparer().Compare(x.name, y.name);
        }
    }

    // The animation container name.
    public string name = string.Empty;
    // The animation container animations.
    public AnimationValuePair[] animations = new AnimationValuePair[0];
    // The animation container blend time.
    public float blendTime = 1f;

    /// <summary>
    /// This method gets an animation name from this container.
    /// </summary>
    /// <returns>The animation name.</returns>
    public string GetRandomAnimationName()
    {
        // Weighted pick in which each entry wins with probability / sum. Example: weights 1 and 3
        // give sum 4, and a roll of 2.5 passes the first entry (running total 1) and returns the
        // second (running total 4).
        float sum = 0f;

        foreach (AnimationValuePair animation in animations)
        {
            sum += animation.probability;
        }

        float v = UnityEngine.Random.Range(0f, sum);
        float x = 0f;

        foreach (AnimationValuePair animation in animations)
        {
            x += animation.probability;

            // The running total ends at sum, and the float overload of Random.Range can return its
            // upper bound, so >= lets the last entry take it. With all weights zero the roll is 0
            // and the first entry is returned.
            if (x >= v)
            {
                return animation.animation;
            }
        }

        // An empty array leaves sum at 0 and skips the loop, so the caller gets "Idle".
        if (animations.Length == 0)
        {
            Debug.LogWarning(string.Format("No animations in container ({0})", name));
        }
        else
        {
            Debug.LogWarning(string.Format("Error in probability calculation in container({0}), this should not happen", name));
        }

        return "Idle";
    }
}

/// <summary>
/// This class takes a snapshoot of the in-focus game object.
/// </summary>
public class ScreenshotUtility : MonoBehaviour
{
    private Camera ScreenshotCamera;
    private GameObject ObjectInFocus;
    private Bounds ObjectInFocusBounds;
    private Transform ToolPosition;
    private Vector3 viewNormal;
    private RenderTexture ScreenshotRenderTexture;
    private float imageSize;
    private float depth;

    #region Singleton

    // The screenshot utility instance.
    private static ScreenshotUtility _instance = null;
    // Returns the screenshot utility instance.
    private static ScreenshotUtility instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Screenshot Utility");
                _instance = go.AddComponent<ScreenshotUtility>();
            }

            return _instance;
        }
    }

    #endregion

    // Takes a snapshot image of the ObjectInFocus
    // @returns : Takes a 2D texture image of the given object
    //
    // ObjectInFocus : The object in the scene
    // imageSize : The size of the snapshot image. Is limited to the height of the screen.
    public static Texture2D TakePicture(GameObject ObjectInFocus, float imageSize = 512)
    {
        // The image is a square cut from the middle of a screen-sized render, so its side is
        // capped at the screen height.
        if (imageSize > Screen.height)
        {
            instance.imageSize = Screen.height;
        }
        else
        {
            instance.imageSize = imageSize;
        }
        instance.ObjectInFocus = ObjectInFocus;


        // Order matters. FindCenter moves the object and puts it on layer 24 before measuring, the
        // viewing axis comes from those bounds, zooming needs the camera placed and aimed, and
        // Disassemble must run last because it destroys the camera.
        instance.CreateCamera();
        instance.FindCenter();
        instance.DetermineViewingAngle();
        instance.FocusCamera();
        instance.ZoomCamera();
        Texture2D returnTexture = instance.TakeScreenshot();
        instance.Disassemble();

        return returnTexture;
    }

    /// <summary>
    /// Creates and configures a camera for screenshot.
    /// </summary>
    public void CreateCamera()
    {
        GameObject CameraObject = new GameObject("AAAAAAAAA Camera");
        ScreenshotCamera = CameraObject.AddComponent<Camera>();
        // Only layer 24 is rendered. FindCenter moves the whole object hierarchy onto that layer,
        // so other scene objects stay out of the picture.
        ScreenshotCamera.cullingMask = 1 << 24;
        ScreenshotCamera.clearFlags = CameraClearFlags.SolidColor;
        // StripBackground turns pixels close to this color transparent, so this color must match
        // targetColor there.
        ScreenshotCamera.backgroundColor = Color.magenta;
        ScreenshotCamera.nearClipPlane = 0.05f;
    }

    /// <summary>
    /// Resets the rotation of the in-focus game object.
    /// </summary>
    public void ResetRotation()
    {
        ObjectInFocus.transform.eulerAngles = Vector3.zero;
        // Requires a first child that has its own first child, since GetChild throws otherwise.
        ObjectInFocus.transform.GetChild(0).transform.eulerAngles = Vector3.zero;
        ObjectInFocus.transform.GetChild(0).GetChild(0).transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Finds the geometric center of the in-focus game object.
    /// </summary>
    public void FindCenter()
    {
        Debug.Log(ObjectInFocus);
        Transform[] children = ObjectInFocus.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            child.gameObject.layer = 24;
            // Renderer bounds are read after this move, so the bounds and the camera placement all
            // refer to this fixed position. Repeating it for each child has the same effect as
            // doing it once.
            ObjectInFocus.transform.position = new Vector3(20, 20, 20);
        }

        // Needs at least one Renderer under the object, since the centers are averaged by dividing
        // by the count.
        Renderer[] renders = ObjectInFocus.GetComponentsInChildren<Renderer>();
        Vector3 center = Vector3.zero;

        foreach (Renderer render in renders)
        {
            center += render.bounds.center;
        }
        center /= renders.Length;
        // The average of the centers lies inside the union of the boxes, so starting the bounds
        // there with zero size gives exactly the union of all renderer bounds.
        Bounds bounds = new Bounds(center, Vector3.zero);
        foreach (Renderer render in renders)
        {
            bounds.Encapsulate(render.bounds);
        }

        // The bounds around all renderers are used as the camera focus.
        ObjectInFocusBounds = bounds;
    }

    /// <summary>
    /// Determine viewing angle of the in-focus game object.
    /// </summary>
    public void DetermineViewingAngle()
    {
        float x = Mathf.Abs(ObjectInFocusBounds.max.x - ObjectInFocusBounds.min.x);
        float y = Mathf.Abs(ObjectInFocusBounds.max.y - ObjectInFocusBounds.min.y);
        float z = Mathf.Abs(ObjectInFocusBounds.max.z - ObjectInFocusBounds.min.z);

        // Looks along the thinnest axis so the widest face fills the image. Example: a 2 x 3 x 0.5
        // box is viewed along z with depth 0.25. Ties between the smallest sizes fall through to
        // the y axis.
        if (z < x && z < y)
        {
            // The 0.01 offset only gives LookAt a direction. ZoomCamera then backs the camera
            // away.
            viewNormal = new Vector3(0, 0, -0.01f);
            depth = ObjectInFocusBounds.extents.z;
        }
        else if (x < z && x < y)
        {
            viewNormal = new Vector3(-0.01f, 0, 0);
            depth = ObjectInFocusBounds.extents.x;
        }
        else
        {
            viewNormal = new Vector3(0, -0.01f, 0);
            depth = ObjectInFocusBounds.extents.y;
        }
    }

    /// <summary>
    /// Focus the camera on the center of the object bounds from the view normal given in DetermineViewingAngle.
    /// </summary>
    public void FocusCamera()
    {
        ScreenshotCamera.transform.position = ObjectInFocusBounds.center + viewNormal;
        ScreenshotCamera.transform.LookAt(ObjectInFocusBounds.center);
    }

    /// <summary>
    /// Zooms the camera out at a rate until the desired bounds fits in the image area.
    /// </summary>
    public void ZoomCamera()
    {
        // Integer division happens before the conversion, so an odd width of 1023 gives 511.
        float halfWidthScreenValue = Screen.width / 2;
        float halfHeightScreenValue = Screen.height / 2;
        float halfImgSizeScreenSizeRelative = (imageSize / 2);

        // Screen point of the minimum corner of the bounds
        Vector2 screenpointMin = ScreenshotCamera.WorldToScreenPoint(ObjectInFocusBounds.min);
        // Screen point of the maximum corner of the bounds
        Vector2 screenpointMax = ScreenshotCamera.WorldToScreenPoint(ObjectInFocusBounds.max);

        // Steps back 0.01 units per pass. Example: on a 1920 x 1080 screen with a 512 image, both
        // corners must project inside x 704..1216 and y 284..796. The camera must also be farther
        // from the center than the near plane plus half the depth along the view axis, so the near
        // face is not clipped. Only the min and max corners are tested, and the first test uses
        // the projection from before the first step.
        for (int i = 0; i < int.MaxValue; i++)
        {
            // Move the camera away from the object.
            ScreenshotCamera.transform.position += ScreenshotCamera.transform.forward * -0.01f;
            // If the bounds fit in the image area and the camera is far enough from the object, stop the zooming.
            if (screenpointMin.x > halfWidthScreenValue - halfImgSizeScreenSizeRelative &&
                screenpointMin.x < halfWidthScreenValue + halfImgSizeScreenSizeRelative &&
                screenpointMax.x < halfWidthScreenValue + halfImgSizeScreenSizeRelative &&
                screenpointMax.x > halfWidthScreenValue - halfImgSizeScreenSizeRelative &&
                screenpointMin.y < halfHeightScreenValue + halfImgSizeScreenSizeRelative &&
                screenpointMin.y > halfHeightScreenValue - halfImgSizeScreenSizeRelative &&
                screenpointMax.y < halfHeightScreenValue + halfImgSizeScreenSizeRelative &&
                screenpointMax.y > halfHeightScreenValue - halfImgSizeScreenSizeRelative &&
                Vector3.Distance(ScreenshotCamera.transform.position, ObjectInFocusBounds.center) > ScreenshotCamera.nearClipPlane + depth)
            {
                break;
            }

            screenpointMin = ScreenshotCamera.WorldToScreenPoint(ObjectInFocusBounds.min);
            screenpointMax = ScreenshotCamera.WorldToScreenPoint(ObjectInFocusBounds.max);
        }
    }

    /// <summary>
    /// Renders and take a screenshot of the image.
    /// </summary>
    /// <returns>The screenshot.</returns>
    public Texture2D TakeScreenshot()
    {
        ScreenshotRenderTexture = new RenderTexture(Screen.width, Screen.height, 6);
        ScreenshotCamera.targetTexture = ScreenshotRenderTexture;
        // ReadPixels below reads from RenderTexture.active, so the active target must be set
        // before it.
        RenderTexture.active = ScreenshotRenderTexture;

        SetToolCamera();
        ScreenshotCamera.depth = CameraController.main.depth + 1;

        ScreenshotCamera.Render();
        // ARGB32 provides the alpha channel that StripBackground writes into.
        Texture2D toReturn = new Texture2D((int)imageSize, (int)imageSize, TextureFormat.ARGB32, false);
        // Reads the centered square. For 1920 x 1080 and a 512 image the rect starts at 704, 284.
        toReturn.ReadPixels(new Rect(Screen.width / 2 - toReturn.width / 2, Screen.height / 2 - toReturn.height / 2, toReturn.width, toReturn.height), 0, 0);
        toReturn.Apply();

        toReturn = StripBackground(toReturn);

        return toReturn;
    }

    /// <summary>
    /// Removes the temporary camera and releases its render texture.
    /// </summary>
    public void Disassemble()
    {
        // The render texture is detached from the camera and from RenderTexture.active before
        // Release, so neither still points at it.
        ScreenshotCamera.targetTexture = null;
        RenderTexture.active = null;
        ScreenshotRenderTexture.Release();
        Destroy(ScreenshotCamera.gameObject);
    }

    /// <summary>
    /// Strips the background of a texture by making the magenta pixels transparent.
    /// </summary>
    /// <param name="InTexture">The texture to replace the magenta pixels.</param>
    /// <returns>The texture with a transparent background.</returns>
    public Texture2D StripBackground(Texture2D InTexture)
    {
        Vector4 targetColor = new Vector4(1.0f, 0.0f, 1.0f, 1); // Magenta
        
        for (int x = 0; x < InTexture.width; x++)
        {
            for (int y = 0; y < InTexture.height; y++)
            {
                Vector4 pixel = InTexture.GetPixel(x, y);
                
                // The distance is measured over RGBA, and opaque magenta within 0.05 is cleared.
                // Example: (0.97, 0.02, 0.97, 1) is about 0.047 away and turns transparent.
                float diff = Vector4.Distance(targetColor, pixel);

                if (diff <= 0.05f)
                {
                    pixel = new Vector4(pixel.x, pixel.y, pixel.z, 0);
                }
                else
                {
                    // Every other pixel is forced fully opaque.
                    pixel = new Vector4(pixel.x, pixel.y, pixel.z, 1);
                }
                
                InTexture.SetPixel(x, y, pixel);
            }
        }
        InTexture.Apply();
        
        // The texture is changed in place, so the return value is the same object.
        return InTexture;
    }

    /// <summary>
    /// Set the tool camera.
    /// </summary>
    public void SetToolCamera()
    {
        if (ScreenshotRenderTexture == null)
        {
            // Only creates a texture when none exists yet. When called from TakeScreenshot, one is
            // already assigned.
            ScreenshotRenderTexture = new RenderTexture(Screen.width, Screen.height, 6);
        }
        ScreenshotCamera.targetTexture = ScreenshotRenderTexture;
        RenderTexture.active = ScreenshotRenderTexture;

    }
}

/// <summary>
/// This class scrolls a texture on an object via script
/// </summary>
public class ScrollingTexture : MonoBehaviour
{
    public class MaterialData
    {
        public Material material;
        public Vector2 initialOffset;
        public Vector2 initialTiling;

        public MaterialData(Material material, Vector2 initialOffset, Vector2 initialTiling)
        {
            this.material = material;
            this.initialOffset = initialOffset;
            this.initialTiling = initialTiling;
        }
    }

    /// <summary>
    /// The game object whose material should be scrolled.  By default
    /// it's the material on "this" object, but by setting a "target"
    /// you can apply the scrolling behavior to another object.
    /// </summary>
    public Transform target;
    /// <summary>
    /// The name of the shader property to scroll.
    /// With a Standard/Unlit/Transparent Colored shader this is "_MainTex".
    /// </summary>
    public string textureName = "_MainTex";
    /// <summary>
    /// The X and Y scroll speed
    /// </summary>
    public Vector2 scrollSpeed = Vector2.zero;
    /// <summary>
    /// The base amplitude of a sinus wave that is added to the scroll speed of the texture in X and Y-direction.
    /// </summary>
    public Vector2 sinusRange = Vector2.zero;
    /// <summary>
    /// The time the sinus-wave for the two axes need to complete one oscilation
    /// </summary>
    public Vector2 waveTime = new Vector2(10, 10);
    /// <summary>
    /// Amplitude as tiling for X and Y axis
    /// </summary>
    public Vector2 tilingSinusRange = Vector2.zero;
    /// <summary>
    /// The time for the tiling-vector sinus wave
    /// </summary>
    public Vector2 tilingWaveTime = new Vector2(10, 10);

    private MaterialData[] materialData;
    private MeshRenderer meshRenderer;

    void Start()
    {

        meshRenderer = (target ? target : transform).GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        if (meshRenderer)
        {
            // Necessary for material to be instancd
            // so we don't modify the shared version
            meshRenderer.materials = meshRenderer.materials;

            var materialDataList = new System.Collections.ArrayList();
            // After the assignment above, sharedMaterials returns this renderer's own material
            // instances, so the offsets set in Update leave other objects that use the same
            // material untouched.
            foreach (var material in meshRenderer.sharedMaterials)
            {
                if (material.HasProperty(textureName))
                {
                    var texture = material.GetTexture(textureName);
                    if (texture != null)
                    {
                        // This changes the texture itself, for every material that uses it. Repeat
                        // keeps offsets that grow without bound from clamping at the edge.
                        texture.wrapMode = TextureWrapMode.Repeat;
                    }
                    materialDataList.Add(new MaterialData(material, material.GetTextureOffset(textureName), material.GetTextureScale(textureName)));
                }
            }
            if (materialDataList.Count > 0)
            {
                materialData = new MaterialData[materialDataList.Count];
                for (var i = 0; i < materialDataList.Count; i++)
                {
                    materialData[i] = materialDataList[i] as MaterialData;
                }

            }
            else
            {
                Debug.LogWarning("No materials with property " + textureName + " found", this);
            }
        }
        else
        {
            Debug.LogError("No MeshRenderer attached", this);
        }
        // Also reached when a MeshRenderer exists but no material has the property. Disabling
        // keeps Update from iterating a null array.
        if (materialData == null)
        {
            // nothing to do, disable yourself
            enabled = false;
        }
    }

    void Update()
    {
        foreach (var material in materialData)
        {
            // Tiling is computed first because each offset is multiplied by the current tiling on
            // its axis.
            var tilingX = material.initialTiling.x + ComputePlacement(0, tilingSinusRange.x, tilingWaveTime.x, 1);
            var tilingY = material.initialTiling.y + ComputePlacement(0, tilingSinusRange.y, tilingWaveTime.y, 1);
            var x = material.initialOffset.x + ComputePlacement(scrollSpeed.x, sinusRange.x, waveTime.x, tilingX);
            var y = material.initialOffset.y + ComputePlacement(scrollSpeed.y, sinusRange.y, waveTime.y, tilingY);
            material.material.SetTextureOffset(textureName, new Vector2(x, y));
            material.material.SetTextureScale(textureName, new Vector2(tilingX, tilingY));
        }
    }

    /// <summary>
    /// Returns (speed * t + amplitude * sin(2πt / period)) * scale using the absolute Time.time, so
    /// changing a speed at runtime makes the texture jump rather than accelerate. period must be
    /// nonzero: with zero the sine term is NaN even when the amplitude is zero. Example: speed 0.1,
    /// amplitude 0, t 5 and scale 2 give 1.0.
    /// </summary>
    float ComputePlacement(float scrollSpeed, float sinusRange, float waveTime, float scale)
    {
        var scroll = scrollSpeed * Time.time;
        var sinus = sinusRange * Mathf.Sin(2 * Mathf.PI * Time.time / waveTime);
        return (scroll + sinus) * scale;
    }
}

/// <summary>
/// This class selects the game language.
/// </summary>
public class SelectLanguage : MonoBehaviour
{
    public Texture2D background;
    public GUIStyle textLanguageStyle = new GUIStyle();
    public GUIStyle voiceLanguageStyle = new GUIStyle();
    public GUIStyle continueButtonStyle = new GUIStyle();

    public List<string> languagesWithoutVoice = new List<string>();

    protected string selectedTextLanguage = "Danish";
    protected string selectedVoiceLanguage = "Danish";

    private void OnGUI()
    {
        Rect screen = CameraController.get.screenRect;

        // Background
        if (background != null)
        {
            GUI.DrawTexture(screen, background);
        }

        GUI.BeginGroup(screen);
        GUILayout.BeginArea(new Rect(0, 0, screen.width, screen.height));
        GUILayout.FlexibleSpace();

        // Selection
        GUILayout.BeginHorizontal();
        // Leaves 128-pixel margins on both sides of the selection column, and the flexible spaces
        // center it vertically.
        GUILayout.Space(128);
        GUILayout.BeginVertical();
        
        DrawTextLanguageSelection(screen);
        
        GUILayout.EndVertical();
        GUILayout.Space(128);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();

        GUILayout.EndArea();
        GUI.EndGroup();
    }

    private Vector2 textLanguageScroll = Vector2.zero;

    private void DrawTextLanguageSelection(Rect screen)
    {
        GUIStyle buttonStyle = new GUIStyle(Styles.get.languageButton);
        GUIStyle selectedStyle = GUIStyle.none;

        GUILayout.BeginHorizontal();

        textLanguageScroll = GUILayout.BeginScrollView(textLanguageScroll);

        GUILayout.BeginHorizontal();

        foreach (string language in LocalizationController.get.languages)
        {
            GUILayout.Space(32);

            buttonStyle.normal.background = LocalizationController.get.GetTexture2DByName("flagNormal", language);
            buttonStyle.active.background = LocalizationController.get.GetTexture2DByName("flagActive", language);
            buttonStyle.hover.background = LocalizationController.get.GetTexture2DByName("flagHover", language);
            
            // Copied from buttonStyle so only the backgrounds differ. Each button is drawn before
            // the shared buttonStyle is overwritten for the next language.
            selectedStyle = new GUIStyle(buttonStyle);
            selectedStyle.normal.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);
            selectedStyle.active.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);
            selectedStyle.hover.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);

            if (GUILayout.Button(string.Empty, language == selectedTextLanguage ? selectedStyle : buttonStyle))
            {
                selectedTextLanguage = language;
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();

        // The continue button sits inside the outer horizontal group, to the right of the flag
        // strip.
        if (GUILayout.Button(string.Empty, continueButtonStyle))
        {
            // Voice always follows the text choice here. Until a flag is clicked, both stay
            // Danish.
            selectedVoiceLanguage = selectedTextLanguage;

            LocalizationController.get.ChangeLanguage(selectedTextLanguage, selectedVoiceLanguage);
            Debug.Log(selectedTextLanguage + " " + selectedVoiceLanguage);
            // Advances to the next scene by build index, so this scene must not be the last one in
            // the build.
            LevelLoader.get.Load(Application.loadedLevel + 1);
        }

        GUILayout.EndHorizontal();
    }

    private Vector2 voiceLanguageScroll = Vector2.zero;

    private void DrawVoiceLanguageSelection(Rect screen)
    {
        GUIStyle buttonStyle = new GUIStyle(Styles.get.languageButton);
        GUIStyle selectedStyle = GUIStyle.none;

        GUILayout.BeginHorizontal();

        GUILayout.Box(string.Empty, voiceLanguageStyle);

        voiceLanguageScroll = GUILayout.BeginScrollView(voiceLanguageScroll);

        GUILayout.BeginHorizontal();

        foreach (string language in LocalizationController.get.languages)
        {
            // Languages listed in languagesWithoutVoice get no voice button.
            if (!languagesWithoutVoice.Contains(language))
            {
                GUILayout.Space(32);

                // Texture names come from the base style's backgrounds, so all three states of
                // languageButton need a background assigned.
                buttonStyle.normal.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.normal.background.name, language);
                buttonStyle.active.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.active.background.name, language);
                buttonStyle.hover.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.hover.background.name, language);
            
                selectedStyle = new GUIStyle(buttonStyle);
                selectedStyle.normal.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);
                selectedStyle.active.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);
                selectedStyle.hover.background = LocalizationController.get.GetTexture2DByName("flagSelected", language);

                if (GUILayout.Button(string.Empty, language == selectedVoiceLanguage ? selectedStyle : buttonStyle))
                {
                    selectedVoiceLanguage = language;
                }
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();

        GUILayout.EndHorizontal();
    }
}

public class ChangeMainColor : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Renderer r;
		Component[] renderers = this.GetComponentsInChildren(typeof(Renderer));
		{
			for (int i=0;i<renderers.Length;i++) {
				r = (Renderer)renderers[i];
				foreach(var mat in r.materials) {
					// r.materials hands back this renderer's own material instances, which key
					// both dictionaries. targetColor is read only here, so later edits to it have
					// no effect.
					materialStartColor[mat] = mat.color;
					materialTargetColor[mat] = targetColor;
				}
				
			}
	   	} // go through all of my renderers.
		StartCoroutine(ChangeColor());
	} // on start.

	public float time;
	public bool changeBack;
	public float pauseBeforeChangeBack;
	protected Dictionary<Material,Color> materialStartColor = new Dictionary<Material,Color>();
	protected Dictionary<Material,Color> materialTargetColor = new Dictionary<Material,Color>();
	public Color targetColor = Color.white;
	
	IEnumerator ChangeColor() {
		yield return StartCoroutine(DoChangeColor(materialTargetColor, materialStartColor));

		if (changeBack) {
			yield return new WaitForSeconds(pauseBeforeChangeBack);
			yield return StartCoroutine(DoChangeColor(materialStartColor, materialTargetColor));
		}
		this.enabled = false;
	}
	
	IEnumerator DoChangeColor(Dictionary<Material, Color> targetColor, Dictionary<Material, Color> startColor) {
		float startTime = Time.time;
		float elapsedTime = 0;
		float factor = 0;
		
		// Runs for at least one frame and stops only once factor reaches 0, so the last write is
		// exactly the target colors. With time 0 the switch happens in that first frame.
		do {
			elapsedTime = Time.time - startTime;
			factor = time != 0 ? Mathf.Max((time - elapsedTime),0) / time : 0;
			
			foreach(var material in materialStartColor.Keys) {
				// factor runs from 1 to 0, blending from the startColor parameter toward the
				// targetColor parameter. Example: time 2 and 0.5 s elapsed give a factor of 0.75,
				// which means 75% start and 25% target.
				material.color = (startColor[material] * factor) + (targetColor[material] * (1 - factor));
			}
			yield return 0;
		} while (factor>0);
		
	}
	
	/// <summary>
	/// Keeps time non-negative so the blend factor stays within 0..1.
	/// </summary>
	void OnValidate () {
		// Insure some restrictions on our variables
		time =  Mathf.Max(time,0);
	}
}

public class PreventFullscreen : MonoBehaviour
{
#region unity
	
	/// <summary>
	/// Runs every frame, so a switch to fullscreen outside the standalone case is undone on the
	/// next frame.
	/// </summary>
	void Update()
	{
		//allow time for the window to be put in non-fullscreen mode (normal mode) then force windowed mode
		if( Screen.fullScreen && !Utilities.isStandalone )
			Screen.fullScreen = false;
	}
	
#endregion
}
/// <summary>
/// This class abstracts way the saving/loading from local or cloud storage device.
/// </summary>
public abstract class BaseStorageAdapter
{
    /// <summary>
    /// Saves the specified data into the specified file.
    /// </summary>
    /// <param name="name">File name.</param>
    /// <param name="data">Data.</param>
    public abstract void Save(string name, string data);

    /// <summary>
    /// Loads data from the specified file.
    /// </summary>
    /// <param name="name">File name.</param>
    public abstract string Load(string name);

    /// <summary>
    /// Deletes the specified file.
    /// </summary>
    public abstract void Delete(string name);

    /// <summary>
    /// Check to see whether the specified save file name exist.
    /// </summary>
    /// <returns>Returns true if the specified save file exist, otherwise false.</returns>
    /// <param name="name">Save file name.</param>
    public abstract bool DoesExist(string name);
}
/// <summary>
/// This class abstracts way the saving/loading from iPhone PlayerPrefs.
/// </summary>
public class IPhoneStorageAdapter : BaseStorageAdapter
{

    public override void Save(string name, string data)
    {
        PlayerPrefs.SetString(name, data);
    }

    public override string Load(string name)
    {
        // Returns null for a missing key instead of the empty string PlayerPrefs gives by default,
        // so callers can tell a missing entry from an empty one.
        if(!PlayerPrefs.HasKey(name))
            return null;
        return PlayerPrefs.GetString(name);
    }

    public override void Delete(string name)
    {
        PlayerPrefs.DeleteKey(name);
    }

    public override bool DoesExist(string name)
    {
        return PlayerPrefs.HasKey(name);
    }

}
