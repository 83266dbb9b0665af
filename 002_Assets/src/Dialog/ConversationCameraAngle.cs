/*
 * A serializable set of named camera placement values: field of view, center, height, distance,
 * zenith, azimuth, a mirror flag and a use flag. The constructor overwrites the field defaults
 * with every argument.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConversationCameraAngle {
	public float height;
	public float zenith;
	public float azimuth;
	public bool mirror;
	public bool use;
	
	public string name="CameraAngle";
	public float fov=47;
	public float center=0.5f;
	public float distance=2.0f;
	
	public ConversationCameraAngle(string name, float fov, float center, float height, float distance, float zenith, float azimuth, bool mirror, bool use) {
		this.name=name;
		this.fov=fov;
		this.center=center;
		this.height=height;
		this.distance=distance;
		this.zenith=zenith;
		this.azimuth=azimuth;
		this.mirror=mirror;
		this.use=use;
	}		


}
