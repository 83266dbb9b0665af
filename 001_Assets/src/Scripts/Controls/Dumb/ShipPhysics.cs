using UnityEngine;

public class ShipPhysics : MonoBehaviour {
    float instanceShift;
    public float xAmplitude = 0.4f;
    public float yAmplitude = 0.1f;
    public float zAmplitude = 0.1f;

    public float xFrequency = 1f;       // Multiplied with the time since the level loaded
    public float yFrequency = 0.1f;     // Multiplied with the time since the level loaded
    public float zFrequency = 0.3f;     // Multiplied with the time since the level loaded

	void Start () {
        // Integer overload, so the phase is a whole number from 0 to 359. It is added inside Sin,
        // so it counts as radians and keeps ships from bobbing in step.
        instanceShift = UnityEngine.Random.Range(0, 360);
    }
	
	void Update () {
        float toDegrees = 180/Mathf.PI;
        // Sin times 180/PI times amplitude gives degrees. An xAmplitude of 0.4 tilts up to about
        // 22.9 degrees either way.
        float xRot = Mathf.Sin((Time.timeSinceLevelLoad * xFrequency) + instanceShift) * toDegrees * xAmplitude;
        float yRot = Mathf.Sin((Time.timeSinceLevelLoad * yFrequency) + instanceShift) * toDegrees * yAmplitude;
        float zRot = Mathf.Sin((Time.timeSinceLevelLoad * zFrequency) + instanceShift) * toDegrees * zAmplitude;

        transform.localRotation = Quaternion.Euler(xRot, yRot, zRot);
    }
}
