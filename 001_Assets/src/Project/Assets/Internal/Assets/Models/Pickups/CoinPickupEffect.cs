/*
 * Animates a coin pickup: one repeating tween spins the coin and two glows a full turn around Y,
 * while a second repeating yoyo tween pulses the glows' scale and the "_Strength" shader value.
 * Start finds the children by fixed paths. StartTweens reads its start values from the current
 * transforms, so it must run while they are at their rest pose. Before each render the glow and
 * coin parents are yawed to face the camera. In the editor, setting restart aborts the running
 * tweens, restores every child's saved local rotation and scale, and starts the tweens again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CoinPickupEffect : MonoBehaviour {
    public float coinRotationSpeed;         // The speed of rotation. Larger is faster

    float _speed;
    public Vector2 glowAScaleSpan;
    public Vector2 glowBScaleSpan;
    public float glowARotation;
    public float glowBRotation;
    GameObject coin;
    GameObject glowA;
    GameObject glowB;
    GameObject glowParent;
    GameObject coinParent;
    public Vector2 glowStrengthMinMax;

    // Editmode variables
    List<TweenState> activeTweens;
    /// <summary>
    /// Inspector toggle that EditorOnUpdate reads on the next Update and then clears.
    /// </summary>
    public bool restart;
    Dictionary<GameObject, Quaternion> initialRotations;
    Dictionary<GameObject, Vector3> initialScales;
    List<Transform> children;

    void Awake () {
    }

    // Use this for initialization
	void Start () {
        // Get all nessessary variables
        coin = transform.FindChild("CoinParent/Coin_model").gameObject;
        // The paths are fixed, so a missing child makes FindChild return null and the .gameObject
        // access throws.
        glowA = transform.FindChild("GlowsParent/GlowA").gameObject;
        glowB = transform.FindChild("GlowsParent/GlowB").gameObject;
        glowParent = transform.FindChild("GlowsParent").gameObject;
        coinParent = transform.FindChild("CoinParent").gameObject;
        // Must exist before StartTweens adds the new tweens to it.
        activeTweens = new List<TweenState>();

        // Lets run some editor shizzle
        if(Application.isEditor) {
            // Runs before StartTweens so the saved rotations and scales are the rest values,
            // before any tween has changed them.
            EditorStart();
        }

        StartTweens();
    }

    void StartTweens() {
        // Both durations shrink as coinRotationSpeed grows: at 0.3, _speed is 2, so a full coin
        // turn takes 4 s and each half of a glow pulse takes 1 s.
        _speed = 0.6f / coinRotationSpeed;

        // Coin rotation tween
        TweenState rotTween;
        Quaternion startRot = coin.transform.localRotation;
        Vector3 start = startRot.eulerAngles;
        Vector3 target = start + new Vector3(0f, 360f, 0f);

        Quaternion glowStartRot = glowA.transform.rotation;
        Vector3 glowStartRotationA = glowStartRot.eulerAngles;
        Vector3 glowTargetRotationA = glowStartRotationA + new Vector3(0f, 360f, 0f);

        Quaternion glowStartRotB = glowB.transform.rotation;
        Vector3 glowStartRotationB = glowStartRotB.eulerAngles;
        Vector3 glowTargetRotationB = glowStartRotationB + new Vector3(0f, 360f, 0f);
        rotTween = Tweening.Tween(this, 2f * _speed, Tweening.Type.CubicEaseInOut, t => {
            coin.transform.localRotation = t.FromToRotation(start, target);

            glowA.transform.localRotation = t.FromToRotation(glowStartRotationA, glowTargetRotationA);
            // Adds Time.time * glowARotation degrees on top of the tweened rotation, so the glow
            // also drifts steadily rather than only repeating the same turn.
            glowA.transform.Rotate(0, Time.time * glowARotation, 0);

            glowB.transform.localRotation = t.FromToRotation(glowStartRotationB, glowTargetRotationB);
            glowB.transform.Rotate(0, Time.time * glowBRotation, 0);
        }, new TweenConfig { repeatForever = true });

        TweenState glowTween;
        // Scale targets are multiples of the scale when StartTweens runs; a scale of 1 with a span
        // of (0.8, 1.2) pulses between 1.2 and 0.8. Re-running without EditorResetRotations would
        // multiply a scale the tween had already changed.
        Vector3 targetGlowScale = glowA.transform.localScale * glowAScaleSpan.x;
        Vector3 startGlowScale = glowA.transform.localScale * glowAScaleSpan.y;
        Vector3 targetGlowScaleB = glowB.transform.localScale * glowBScaleSpan.x;
        Vector3 startGlowScaleB = glowB.transform.localScale * glowBScaleSpan.y;

        // Glow tweens
        glowTween = Tweening.Tween(this, 0.5f * _speed, Tweening.Type.CubicEaseInOut, t => {
            glowA.transform.localScale = t.FromTo(startGlowScale, targetGlowScale);
            glowB.transform.localScale = t.FromTo(startGlowScaleB, targetGlowScaleB);
            // The tween value between glowStrengthMinMax.y and .x is cubed, so 0.5 becomes 0.125
            // and the glow dims faster toward the low end.
            float strength = Mathf.Pow(t.FromTo(glowStrengthMinMax.y, glowStrengthMinMax.x), 3);
            glowA.renderer.material.SetFloat("_Strength", strength);
            glowB.renderer.material.SetFloat("_Strength", strength);
        }, new TweenConfig { repeatForever = true, yoyo = true });

        // Add to state list
        activeTweens.Add(rotTween);
        // Kept so EditorOnUpdate can abort both tweens on restart.
        activeTweens.Add(glowTween);
    }

    void OnRenderObject() {
        Vector3 direction = Camera.main.transform.position - transform.position;
        // Dropping the height difference leaves a yaw-only rotation, so the coin and glows stay
        // upright even when the camera looks down on them.
        direction.y = 0f;
        Quaternion fixedRotation = Quaternion.LookRotation(direction, Vector3.up);

        glowParent.transform.rotation = fixedRotation;
        coinParent.transform.rotation = fixedRotation;
    }

    // Update is called once per frame
	void Update () {
        if(Application.isEditor) {
            EditorOnUpdate();
        }
    }

    #region Editor shizzle
        void EditorStart() {
            restart = false;
            initialRotations = new Dictionary<GameObject, Quaternion>();
            initialScales = new Dictionary<GameObject, Vector3>();
            // GetComponentsInChildren also returns this object's own Transform, so the root is
            // restored too.
            children = new List<Transform>(GetComponentsInChildren<Transform>());
            children.ForEach(c => {
                initialRotations[c.gameObject] = c.transform.localRotation;
                initialScales[c.gameObject] = c.transform.localScale;
            });
        }

        void EditorOnUpdate() {
            if(restart) {
                // Aborted first so the old tweens stop writing transforms before the reset and the
                // new tweens start.
                activeTweens.ForEach(t => { t.Abort(); });
                activeTweens.Clear();
                EditorResetRotations();
                StartTweens();
                restart = false;
            }
        }

        void EditorResetRotations() {
            children.ForEach(c => {
                c.transform.localRotation = initialRotations[c.gameObject];
                c.transform.localScale = initialScales[c.gameObject];
            });
        }
    #endregion
}
