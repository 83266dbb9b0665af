using UnityEngine;

public class DrawPerspectiveInFront : CameraEffect {
	private float depthOffset = 0.0f;
	
	protected override void Init(CameraController cameraController) {
		base.Init(cameraController);

		// Draw all perspective cameras in front of the orthographic cameras, in preserved draw order
		if (cameraController.perspectiveCameras.Length > 0 && cameraController.orthographicCameras.Length > 0) {
			float maxPerspectiveDepth = float.PositiveInfinity;
			float minOrthographicDepth = float.NegativeInfinity;
			
			foreach (Camera perspectiveCamera in cameraController.perspectiveCameras) {
				maxPerspectiveDepth = Mathf.Min(maxPerspectiveDepth, perspectiveCamera.depth);
			}
			
			foreach (Camera orthographicCamera in cameraController.orthographicCameras) {
				minOrthographicDepth = Mathf.Max(minOrthographicDepth, orthographicCamera.depth);
			}
			
			depthOffset = minOrthographicDepth - maxPerspectiveDepth + 1;
			
			foreach (Camera camera in cameraController.perspectiveCameras) {
				camera.depth += depthOffset;
			}
		}
	}

	public override void Done(CameraController cameraController) {
		base.Done(cameraController);

		// Restore normal draw order
		foreach (Camera camera in cameraController.perspectiveCameras) {
			camera.depth -= depthOffset;
		}
	}
}
