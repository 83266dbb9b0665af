/*
 * Adds a `GlowEffect` to the first perspective camera only and pushes intensity, blur and tint to
 * it on each apply. `Done` destroys it. Defaults are intensity 1.5, 3 blur iterations, 0.7 spread
 * and a white tint with zero alpha.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class GlowCamera : CameraEffect {
	public float glowIntensity;
	public int blurIterations;
	public float blurSpread;
	public Color glowTint;
	
	private GlowEffect glow;
	
	public static bool isSupported {
		get { return SystemInfo.supportsImageEffects; }
	}
	
	public GlowCamera() : this(new Color(1,1,1, 0)) {}
	public GlowCamera(Color color) : this(1.5f, 3, 0.7f, color) {}
	
	public GlowCamera(float glowIntensity, int blurIterations, float blurSpread, Color glowTint) {
		this.glowIntensity = glowIntensity;
		this.blurIterations = blurIterations;
		this.blurSpread = blurSpread;
		this.glowTint = glowTint;
	}
		
	protected List<Component> effects = new List<Component>();
	
	protected override void Init(CameraController cameraController) {
		base.Init(cameraController);
		bool added = false;
		
		foreach (Camera camera in cameraController.allCameras) {
			if (!added) {
				// Orthographic cameras are skipped, and once one glow is added, later cameras are
				// ignored.
				if (!camera.orthographic) {
					glow = camera.gameObject.AddComponent(typeof(GlowEffect)) as GlowEffect;
					glow.downsampleShader = Shader.Find("Hidden/Glow Downsample");
					effects.Add(glow);
					added = true;
				}
			} else {
				// Only applying to the background as the rest of the scene 
				// will look weird et tint effects.
			}
		}
	}
	
	public override void Apply(CameraController cameraController) {
		base.Apply(cameraController);
		// With no perspective camera, no glow exists and `Apply` changes nothing.
		if (glow == null) return;
		glow.glowIntensity = glowIntensity;
		glow.blurIterations = blurIterations;
		glow.blurSpread = blurSpread;
		glow.glowTint = glowTint;
	}
	
	public override void Done(CameraController cameraController) {
		foreach (Component effect in effects) {
			GameObject.Destroy(effect);
		}
	}
}
