/*
 * Blurs every camera. On first apply it adds a `BlurEffect` component to each camera. Each apply
 * pushes the current iteration count and spread, and `Done` destroys the added components.
 * Defaults are 3 iterations and 0.65 spread.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BlurCamera : CameraEffect {
	public int iterations = 3;
	public float blurSpread = 0.65f;
	
	protected List<BlurEffect> blurs = new List<BlurEffect>();
	
	public static bool isSupported {
		get { return SystemInfo.supportsImageEffects; }
	}
	
	public BlurCamera() : this(3, 0.65f) { }
	public BlurCamera(int iterations, float blurSpread) {
		this.iterations = iterations;
		this.blurSpread = blurSpread;
	}
	
	protected override void Init(CameraController cameraController) {
		base.Init(cameraController);
		foreach (Camera camera in cameraController.allCameras) {
			// Added once, because `Init` runs only on the first `DoApply`.
			BlurEffect blur = camera.gameObject.AddComponent(typeof(BlurEffect)) as BlurEffect;
			blurs.Add(blur);
		}
	}
	
	public override void Apply(CameraController cameraController) {
		base.Apply(cameraController);
		foreach (BlurEffect blur in blurs) {
			blur.iterations = iterations; 
			blur.blurSpread = blurSpread;
		}
	}
	
	/// <summary>
	/// Destroys only the components this effect added.
	/// </summary>
	public override void Done(CameraController cameraController) {
		foreach (BlurEffect blur in blurs) {
			GameObject.Destroy(blur);
		}
	}
}
