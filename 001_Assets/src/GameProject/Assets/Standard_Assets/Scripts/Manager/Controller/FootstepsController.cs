/*
 * Maps surface types to footstep sounds and particle effects, using an asset loaded from Resources
 * on the first use of get. Both public getters share one linear lookup that returns the first
 * SurfaceData whose type matches.
 */
using UnityEngine;


public class FootstepsController : MonoBehaviour
{
    private static FootstepsController instance = null;


    public SurfaceData[] surfaces = new SurfaceData[0];
	


    public static FootstepsController get
    {
        get
        {
            if(instance == null)
            {
                instance = (FootstepsController)Resources.Load ("Game Specific/EditMode/FootstepsController", typeof(FootstepsController));
            }

            return instance;
        }
    }


    public AudioClip GetAudioClipForSurface(SurfaceType type)
    {
        SurfaceData data = GetSurfaceData(type);

        return data != null ? data.sound : null;
    }


    public GameObject GetParticlesForSurface(SurfaceType type)
    {
        SurfaceData data = GetSurfaceData(type);

        return data != null ? data.particleEffect : null;
    }


    /// <summary>
    /// A missing type logs an error and returns null, which both getters pass on as a null clip or
    /// particle object.
    /// </summary>
    SurfaceData GetSurfaceData(SurfaceType type)
    {
        for(int i = 0; i < surfaces.Length; ++i)
        {
            if(surfaces[i].type == type)
            {
                return surfaces[i];
            }
        }

        Debug.LogError("Couldn't find surface type "+type);

        return null;
    }
}

[System.Serializable]
public class SurfaceData
{
    public string name = string.Empty; //Can be used for naming the triggerboxes correctly

    public SurfaceType type = SurfaceType.Snow;
    public GameObject particleEffect;
    public AudioClip sound;
}
