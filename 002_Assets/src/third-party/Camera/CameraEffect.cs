/*
 * Base for timed camera effects. Expiry is an absolute `Time.time` value, and `DoApply` runs
 * `Init` exactly once before the first `Apply`.
 */
using UnityEngine;

public abstract class CameraEffect {
	private float _expirationDate = 0.0f;
	private bool _initialized = false;
	
	public float expirationDate {
		get { return _expirationDate; }
		set { _expirationDate = value; }
	}
	
	public float time {
		get { return expirationDate - Time.time; }
		// Setting 2 at time 10 stores 12, so the effect expires after 12. The initial 0 counts as
		// expired once time is above 0.
		set { _expirationDate = Time.time + value; }
	}
	
	public bool initialized {
		get { return _initialized; }
		private set { _initialized = value; }
	}
	
	public bool isExpired {
		get {
			return time < 0.0f;
		}
	}

	protected void DoInit(CameraController camera) {
		initialized = true;
		Init(camera);
	}
	
	protected virtual void Init(CameraController camera) { }
	
	public void DoApply(CameraController camera) {
		if (!initialized) DoInit(camera);
		Apply(camera);
	}
	
	public virtual void Apply(CameraController camera) { }
	public virtual void Done(CameraController camera) { }
}
