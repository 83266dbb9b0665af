/*
 * Agent action that starts a camera fade out to a colour, or a fade in, and stays running for the
 * fade's duration. Its state can be saved to and restored from a Hashtable.
 */
using UnityEngine;

public class CameraFadeAction : AgentAction
{
	public FadeType type = FadeType.FADE_OUT;
	public Color color = Color.black;
	public float time = 2.0f;
	private float timeToPop = -1.0f;
	
	public CameraFadeAction() : this(FadeType.FADE_OUT)
	{
	}
	
	public CameraFadeAction(FadeType type) : this(type, 2.0f)
	{
	}
	
	public CameraFadeAction(FadeType type, float time) : this(type, Color.black, time)
	{
	}
	
	public CameraFadeAction(FadeType type, Color color, float time)
	{
		this.type = type;
		this.color = color;
		this.time = time;
	}
	
	override public void Init (Agent agent)
	{
		switch(type)
		{
		case FadeType.FADE_OUT:
			CameraController.get.FadeOut(time, color);
			break;
		case FadeType.FADE_IN:
			// Fading in uses only the time; color is ignored.
			CameraController.get.FadeIn(time);
			break;
		default:
			Debug.LogWarning(string.Format("FadeType not handled: {0}", type));
			break;
		}
		// Deadline set before base.Init and counted from this frame.
		timeToPop = Time.time + time;
		
		base.Init (agent);
	}
	
	override public void Execute (Agent agent)
	{
		base.Execute (agent);
		if(Time.time >= timeToPop)
		{
			isDone = true;
		}
	}
	
	public override void Done (Agent agent)
	{
		base.Done (agent);
		
		timeToPop = -1.0f;
	}
	
	public float GetExecutionTimeRemaining()
	{
		return Mathf.Max(0, timeToPop - Time.time);
	}
	
	public override string ToString ()
	{
		return string.Format ("CameraFadeAction: type {0}, time {1}, color {2}", type, time, color);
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
            hashtable["color"] = color;
            hashtable["time"] = time;
            // Stores the time left rather than the absolute deadline, because Time.time will
            // differ when the data is restored.
            hashtable["waitTime"] = GetExecutionTimeRemaining();
            return hashtable;
        }
        set
        {
            started = (bool)value["started"];
            type = (FadeType)(int)value["type"];
            color = (Color)value["color"];
            time = (float)value["time"];
            // Rebuilds the deadline from the current clock: 0.5 seconds left, restored at
            // Time.time 100, gives 100.5.
            timeToPop = (float)value["waitTime"] + Time.time;
        }
    }

    public override System.Collections.Hashtable storageDataDefaults
    {
        get
        {
            // Matches the field defaults of the parameterless constructor, with no time left to
            // wait.
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable["started"] = false;
            hashtable["type"] = FadeType.FADE_OUT;
            hashtable["color"] = Color.black;
            hashtable["time"] = 2.0f;
            hashtable["waitTime"] = 0.0f;
            return hashtable;
        }
    }
}
