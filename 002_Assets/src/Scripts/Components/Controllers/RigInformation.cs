/*
 * Holds a rig's animation data: the body clip collection, the facial animation sets and named
 * containers that callers query by name, falling back to a default when no name matches. Validate,
 * run from the inspector context menu, removes spaces from container names and makes them unique.
 * It also clears entries that name no body clip and sorts the clips, the entries and the
 * containers. Copy Rig adds a second component on the same object carrying copies of the body and
 * facial collections.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Controllers/Rig Information %r")]
public class RigInformation : MonoBehaviour
{
    /// <summary>
    /// Orders clips by name ignoring case. Null clips and clips with empty names sort after all
    /// named ones and tie with each other; comparing null with a clip named Walk returns 1, placing
    /// null later.
    /// </summary>
    public class AnimationClipNameComparer : IComparer<AnimationClip>
    {
        public int Compare(AnimationClip x, AnimationClip y)
        {
            if (x == null || x.name == string.Empty)
                return (y == null || y.name == string.Empty) ? 0 : 1;
            else if (y == null || y.name == string.Empty)
                return -1;
            else
                return (new CaseInsensitiveComparer()).Compare(x.name, y.name);
        }
    }

    public RigID rigID;
    public bool hasFacial;
    /// <summary>
    /// Body clips clamp at their last frame and play at speed 1 from time 0 on the body layer with
    /// blending and no mixing transforms until edited.
    /// </summary>
    public AnimationCollection bodyAnimations = new AnimationCollection(WrapMode.ClampForever, 1f, 0, Layer.BODY, AnimationBlendMode.Blend, new string[] { });
    public FacialAnimation facialAnimations = new FacialAnimation();
    public AnimationContainer[] animationContainers = new AnimationContainer[0];


    /// <summary>
    /// Returns a random animation from a animation container.
    /// </summary>
    /// <returns>Name of animation. If none found returns "Idle".</returns>
    /// <param name="containerName">Name of the container.</param>
    public string GetRandomAnimationNameFromContainer(string containerName) {
        // The first container whose name matches exactly wins; after Validate the names are
        // unique, so at most one can match.
        foreach (AnimationContainer container in animationContainers) {
            if (container.name == containerName) {
                return container.GetRandomAnimationName();
            }
        }
        return "Idle";
    }

    /// <summary>
    /// Gets the animation blend time for a maen container.
    /// </summary>
    /// <returns>The animation container blend time.</returns>
    /// <param name="containerName">Name of the container.</param>
    public float GetAnimationBlendTimeForContainer(string containerName) {
        foreach (AnimationContainer container in animationContainers) {
            if (container.name == containerName) {
                return container.blendTime;
            }
        }
        // Unlike the lookup above, a miss is logged before falling back to a blend time of 1.
        Debug.Log(string.Format("No animation container with name \"{0}\" found", containerName));
        return 1.0f;
    }



    void OnValidate()
    {
        TemplateController.refresh = true; //it's immediate mode GUI, so none of UI initiation-related stuff is important to us
    }

    [ContextMenu("Run validate")]
    protected void Validate() {
        TemplateController.refresh = true;
        if (!this.bodyAnimations.animations.IsSorted(new AnimationClipNameComparer())) {
            Array.Sort(bodyAnimations.animations, new AnimationClipNameComparer());
        }

        // Renaming runs in array order, so an earlier container keeps its space-free name and each
        // later duplicate is passed through IncrementName until it differs from every name already
        // taken.
        List<string> names = new List<string>(); //for adding new temp name
        foreach (AnimationContainer container in this.animationContainers) {
            container.name = container.name.Replace(" ", string.Empty);
            while (names.Contains(container.name))
                container.name = container.name.IncrementName();
            names.Add(container.name);

            for (int i = 0; i < container.animations.Length; ++i) {
                AnimationValuePair avp = container.animations[i];
                // Entries with an empty name are left alone; any other name must equal,
                // case-sensitively, the name of a non-null body clip, or it is set to empty.
                if (avp.animation != string.Empty) {
                    bool found = false;
                    foreach (AnimationClip clip in this.bodyAnimations.animations) {
                        if (clip && avp.animation == clip.name) {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        avp.animation = string.Empty;
                }
            }

            if (!container.animations.IsSorted(new AnimationValuePair.AnimationNameComparer())) {
                Array.Sort(container.animations, new AnimationValuePair.AnimationNameComparer());
            }
        }

        // Containers are sorted last, after renaming, so their order follows the final names.
        if (!this.animationContainers.IsSorted(new AnimationContainer.NameComparer()))
            Array.Sort(animationContainers, new AnimationContainer.NameComparer());
    }	

    //Creates a NEW rig with the SAME animations only
    [ContextMenu("Copy Rig")]
    private void CopyRigComponent() {
        // The new component starts from its field initialisers, so hasFacial stays false and
        // animationContainers empty. Only the body collection and the five facial sets are copied,
        // and rigID is set to None.
        RigInformation newRig = gameObject.AddComponent(typeof(RigInformation)) as RigInformation;
        newRig.rigID = RigID.None;
        newRig.bodyAnimations = this.bodyAnimations.Clone();

        newRig.facialAnimations.headAnimations = this.facialAnimations.headAnimations.Clone();
        newRig.facialAnimations.eyesAnimations = this.facialAnimations.eyesAnimations.Clone();
        newRig.facialAnimations.eyelidAnimations = this.facialAnimations.eyelidAnimations.Clone();
        newRig.facialAnimations.faceAnimations = this.facialAnimations.faceAnimations.Clone();
        newRig.facialAnimations.mouthAnimations = this.facialAnimations.mouthAnimations.Clone();
    }
}

[System.Serializable]
public class AnimationCollection
{
    public AnimationClip[] animations = new AnimationClip[0];
    public WrapMode wrapMode = WrapMode.ClampForever;
    public float speed = 1;
    public float normalizedTime = 0;
    public Layer layer;
    public AnimationBlendMode blendMode;
    public string[] mixingTransforms;

    public AnimationCollection(WrapMode wrapMode, float speed, float normalizedTime, Layer layer,
                               AnimationBlendMode blendMode, params string[] mixingTransforms)
    {
        this.wrapMode = wrapMode;
        this.speed = speed;
        this.normalizedTime = normalizedTime;
        this.layer = layer;
        this.blendMode = blendMode;
        this.mixingTransforms = mixingTransforms;
    }

    public AnimationCollection Clone()
    {
        AnimationCollection newAnimCollection = new AnimationCollection(this.wrapMode,
                                                                        this.speed,
                                                                        this.normalizedTime,
                                                                        this.layer,
                                                                        this.blendMode,
                                                                        this.mixingTransforms);
        // Array.Clone makes a new array holding the same clip references. mixingTransforms is
        // passed as an existing array to the params parameter, so the clone shares that array with
        // the original.
        newAnimCollection.animations = this.animations.Clone() as AnimationClip[];
        return newAnimCollection;
    }
}
