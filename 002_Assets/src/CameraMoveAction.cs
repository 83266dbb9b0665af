/*
 * Agent action that moves the camera, either instantly or by interpolating position, rotation and
 * field of view along a response curve over a set time. Init records the starting camera pose for
 * a morph. Execute then applies the interpolated pose on each call until the deadline passes.
 * storageData saves elapsed and remaining time, so a restored morph resumes at the same point.
 */
using UnityEngine;

public class CameraMoveAction : AgentAction
{
    public CameraMoveActionType type = CameraMoveActionType.CUT_TO;
    public ResponseCurve.ID curve = ResponseCurve.ID.EASE_IN_OUT;
    public Vector3 position = Vector3.zero;
    public Quaternion rotation = Quaternion.identity;
    public float fov = 47.0f;
    public float time = 0.0f;
    /// <summary>
    /// Init leaves this at -1 for CUT_TO, so Execute finishes on its first call.
    /// </summary>
    private float timeToPop = -1.0f;

    /// <summary>
    /// Morph start values, captured in Init from the live camera.
    /// </summary>
    private float startTime;
    private Vector3 startPosition = Vector3.zero;
    private Quaternion startRotation = Quaternion.identity;
    private float startFov = 47.0f;

    public CameraMoveAction(): this(CameraMoveActionType.CUT_TO, ResponseCurve.ID.EASE_IN_OUT, Vector3.zero, Quaternion.identity, 47, 0.0f)
    {
    }

    public CameraMoveAction(CameraMoveActionType type, ResponseCurve.ID curve, Vector3 position, Quaternion rotation, float fov, float time)
    {
        this.type = type;
        this.curve = curve;
        this.position = position;
        this.rotation = rotation;
        this.fov = fov;
        this.time = time;
    }

    override public void Init(Agent agent)
    {
        base.Init(agent);
        switch (type)
        {
            case CameraMoveActionType.CUT_TO:
                // Applies the target pose at once.
                CameraController.get.CutTo(position, rotation, fov);
                break;
            case CameraMoveActionType.MORPH_TO:
                startTime = Time.time;
                startPosition = CameraController.get.position;
                startRotation = CameraController.get.rotation;
                startFov = CameraController.get.fieldOfView;
                timeToPop = Time.time + time;
                break;
            default:
                Debug.LogWarning("CameraMoveActionType not handled: " + type);
                break;
        }
    }

    override public void Execute(Agent agent)
    {
        base.Execute(agent);
        switch (type)
        {
            case CameraMoveActionType.CUT_TO:
                break;
            case CameraMoveActionType.MORPH_TO:
                // The local curve is the looked-up ResponseCurve, while the field curve holds only
                // its ID; a missing curve falls back to linear timing.
                ResponseCurve curve = ResponseCurves.get[this.curve];

                // Unclamped fraction of the morph: 1.2 seconds into a 2-second move gives 0.6.
                // Past the end it exceeds 1, but the Lerp calls clamp t, so the final pose equals
                // the target.
                float t_norm = (Time.time - startTime) / time;
                float t_curve = curve != null ? curve[t_norm] : t_norm;

                CameraController.get.CutTo(Vector3.Lerp(startPosition, position, t_curve),
                                            Quaternion.Lerp(startRotation, rotation, t_curve),
                                            Mathf.Lerp(startFov, fov, t_curve));
                break;
            default:
                Debug.LogWarning("CameraMoveActionType not handled: " + type);
                break;
        }

        // Checked after the pose update, so the last call still writes the clamped end pose.
        if (Time.time >= timeToPop)
        {
            isDone = true;
        }
    }

    public float GetExecutionTimeRemaining()
    {
        // Never negative.
        return Mathf.Max(0, timeToPop - Time.time);
    }

    public override string ToString()
    {
        return string.Format("CameraMoveAction: type {0}, fov {1}, time {2}, position {3}, rotation {4}", type, fov, time, position, rotation);
    }

    public override string storageID
    {
        get
        {
            return GetType().ToString();
        }
    }

    public override System.Collections.Hashtable storageData
    {
        get
        {
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable["started"] = started;
            hashtable["type"] = type;
            hashtable["curve"] = curve;
            hashtable["position"] = position;
            hashtable["rotation"] = rotation;
            hashtable["fov"] = fov;
            hashtable["time"] = time;
            hashtable["waitTime"] = GetExecutionTimeRemaining();
            // Saves elapsed time instead of startTime, since a restored action must measure from
            // the clock current at that point.
            hashtable["executionTime"] = Time.time - startTime;
            hashtable["startPosition"] = startPosition;
            hashtable["startRotation"] = startRotation;
            hashtable["startFov"] = startFov;
            return hashtable;
        }
        set
        {
            started = (bool)value["started"];
            type = (CameraMoveActionType)(int)value["type"];
            curve = (ResponseCurve.ID)(int)value["curve"];
            position = (Vector3)value["position"];
            rotation = (Quaternion)value["rotation"];
            fov = (float)value["fov"];
            time = (float)value["time"];
            timeToPop = (float)value["waitTime"] + Time.time;
            // Backdates the start: 1.5 seconds elapsed, restored at Time.time 20, gives startTime
            // 18.5, so a 2-second move continues from 75 percent.
            startTime = Time.time - (float)value["executionTime"];
            startPosition = (Vector3)value["startPosition"];
            startRotation = (Quaternion)value["startRotation"];
            startFov = (float)value["startFov"];
        }
    }

    public override System.Collections.Hashtable storageDataDefaults
    {
        get
        {
            // Its started, type, curve, position, rotation, time and waitTime entries match the
            // parameterless constructor's values.
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable["started"] = false;
            hashtable["type"] = CameraMoveActionType.CUT_TO;
            hashtable["curve"] = ResponseCurve.ID.EASE_IN_OUT;
            hashtable["position"] = Vector3.zero;
            hashtable["rotation"] = Quaternion.identity;
            hashtable["fow"] = 60.0f;
            hashtable["time"] = 0.0f;
            hashtable["waitTime"] = 0.0f;
            hashtable["startTime"] = 0;
            hashtable["startPosition"] = Vector3.zero;
            hashtable["startRotation"] = Quaternion.identity;
            hashtable["startFov"] = 47;
            return hashtable;
        }
    }
}
