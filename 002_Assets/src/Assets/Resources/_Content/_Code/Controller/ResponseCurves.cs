/*
 * Holds five ResponseCurve references assigned on a prefab loaded lazily from Resources, and maps
 * a ResponseCurve.ID to one of them through the indexer.
 */
using UnityEngine;
using System;

/// <summary>
/// A collection of ResponseCurves for easy lookup.
/// </summary>
public class ResponseCurves : MonoBehaviour {
	
	
	private static ResponseCurves instance;
	public static ResponseCurves get {
		get {
			if(instance == null) {
				// Loaded on first access and cached; if the asset is missing, instance stays null
				// and the next access tries the load again.
				instance = Resources.Load("Standard/EditMode/ResponseCurves", typeof(ResponseCurves)) as ResponseCurves;
			}
			return instance;
		}
	}
	
	public ResponseCurve easeIn;
	public ResponseCurve easeOut;
	public ResponseCurve easeInOut;
	public ResponseCurve oscillateOut;
	public ResponseCurve gritty;

		
	/// <summary>
	/// NONE yields null silently, while an ID matched by no case logs a warning and also yields
	/// null, so callers must handle null either way.
	/// </summary>
	public ResponseCurve this[ResponseCurve.ID id] {
		get {
			switch(id) {
			case ResponseCurve.ID.NONE: return null;
			case ResponseCurve.ID.EASE_IN: return easeIn;
			case ResponseCurve.ID.EASE_OUT: return easeOut;
			case ResponseCurve.ID.EASE_IN_OUT: return easeInOut;
			case ResponseCurve.ID.OSCILLATE_OUT: return oscillateOut;
			case ResponseCurve.ID.GRITTY: return gritty;
			}
			Debug.LogWarning(String.Format("No curve found for ID {0}", id));
			return null;
		}
	}
}
