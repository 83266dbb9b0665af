/*
 * Action that sets the scene's render settings (fog, ambient light, halo, flare and skybox) in one
 * step. Init writes every field to RenderSettings and marks the action done at once, so it
 * completes without waiting for Execute. The constructors chain down to the full one, and
 * storageDataDefaults repeats the same default values, so a restored default action matches a
 * freshly built one.
 */
using System.Collections;
using UnityEngine;

public class FogAction : AgentAction
{
	public bool       fog;
	public Color      fogColor       = Color.white;
	public FogMode    fogMode        = FogMode.Linear;
	public float      fogDensity     = 0.01f;
	public Color      ambientLight   = Color.grey;
	public float      haloStrength   = 0.5f;
	public float      flareStrength  = 0.5f;
	public Material   skybox;
	
	public FogAction() : this(false)
	{
	}
	
	/// <summary>
	/// These values match the field initialisers and the storage defaults.
	/// </summary>
	public FogAction(bool fog) : this(fog, Color.white, FogMode.Linear, 0.01f, Color.grey, 0.5f, 0.5f, null)
	{
	}
	
	public FogAction(bool fog, Color fogColor, FogMode fogMode, float fogDensity, Color ambientLight, float haloStrength, float flareStrength, Material skybox)
	{
		this.fog = fog;
		this.fogColor = fogColor;
		this.fogMode = fogMode;
		this.fogDensity = fogDensity;
		this.ambientLight = ambientLight;
		this.haloStrength = haloStrength;
		this.flareStrength = flareStrength;
		this.skybox = skybox;
	}
	
	public override void Init (Agent agent)
	{
		base.Init(agent);
		
		// RenderSettings is global, so the change outlasts the action; Done restores nothing.
		RenderSettings.fog				= fog;
		RenderSettings.fogColor			= fogColor;
		RenderSettings.fogMode			= fogMode;
		RenderSettings.fogDensity		= fogDensity;
		RenderSettings.ambientLight		= ambientLight;
		RenderSettings.haloStrength		= haloStrength;
		RenderSettings.flareStrength	= flareStrength;
		RenderSettings.skybox			= skybox;
		
		isDone = true;
	}
	
	public override void Done (Agent agent)
	{
		base.Done(agent);
	}

    public override string ToString()
    {
        return string.Format("FogAction: Density: {0}",fogDensity);
    }

    public override string storageID
    {
        get { return this.GetType().ToString(); }
    }

    public override Hashtable storageData
    {
        get {
            // Adds one entry per field to the base table, keyed by the field's name.
            Hashtable table = base.storageData;
            table["fog"] = fog;
            table["fogColor"] = fogColor;
            table["fogMode"] = fogMode;
            table["fogDensity"] = fogDensity;
            table["ambientLight"] = ambientLight;
            table["haloStrength"] = haloStrength;
            table["flareStrength"] = flareStrength;
            table["skybox"] = skybox;
            return table;
        }
        set {
            // Each value is unboxed to its exact field type, so every value-type key must be
            // present with the matching type; a missing bool, float, Color or FogMode entry throws
            // on unboxing null. skybox may be null.
            base.storageData = value;
            fog = (bool)value["fog"];
            fogColor = (Color)value["fogColor"];
            fogMode = (FogMode)value["fogMode"];
            fogDensity = (float)value["fogDensity"];
            ambientLight = (Color)value["ambientLight"];
            haloStrength = (float)value["haloStrength"];
            flareStrength = (float)value["flareStrength"];
            skybox = (Material)value["skybox"];
        }
    }

    public override Hashtable storageDataDefaults
    {
        get {
            Hashtable table = base.storageDataDefaults;
            table["fog"] = false;
            table["fogColor"] = Color.white;
            table["fogMode"] = FogMode.Linear;
            table["fogDensity"] = 0.01f;
            table["ambientLight"] = Color.grey;
            table["haloStrength"] = 0.5f;
            table["flareStrength"] = 0.5f;
            table["skybox"] = null;
            return table;
        }
    }

}
