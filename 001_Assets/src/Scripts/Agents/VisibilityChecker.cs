/*
 * Mirrors whether any camera renders this object, using Unity's became-visible and
 * became-invisible callbacks.
 */
using UnityEngine;

public class VisibilityChecker : MonoBehaviour
{
	
	private bool _isVisible;
	public bool isVisible { get { return _isVisible; } set { _isVisible = value; } }
	
	void OnBecameVisible() 
	{
		isVisible = true;
	}
	
	void OnBecameInvisible() 
	{
		isVisible = false;
	}
}
