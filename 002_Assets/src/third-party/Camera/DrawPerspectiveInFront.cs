/*
 * Moves every perspective camera in front of all orthographic cameras and keeps their order. For
 * example, ortho depths 0 and 2 and perspective depths 1 and 3 give an offset of 2-1+1=2, so
 * perspective becomes 3 and 5. `Done` subtracts the same offset. If either list is empty, the
 * offset stays 0.
 */
using UnityEngine;

public class DrawPerspectiveInFront : CameraEffect {
	private float depthOffset = 0.0f;
	
	protected override void Init(CameraController cameraController) {
		base.Init(cameraController);

		// Draw all perspective cameras in front of the orthographic cameras, in preserved draw order
		if (cameraController.perspectiveCameras.Length > 0 && cameraController.orthographicCameras.Length > 0) {
			float minPerspectiveDepth = float.PositiveInfinity;
			float maxOrthographicDepth = float.NegativeInfinity;
			
			foreach (Camera perspectiveCamera in cameraController.perspectiveCameras) {
				minPerspectiveDepth = Mathf.Min(minPerspectiveDepth, perspectiveCamera.depth);
			}
			
			foreach (Camera orthographicCamera in cameraController.orthographicCameras) {
				maxOrthographicDepth = Mathf.Max(maxOrthographicDepth, orthographicCamera.depth);
			}
			
			depthOffset = maxOrthographicDepth - minPerspectiveDepth + 1;
			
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
