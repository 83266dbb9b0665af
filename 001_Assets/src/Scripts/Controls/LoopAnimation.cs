/*
 * Sets the first Animation found on this object or its children to loop at a random speed between
 * 0.35 and 0.65.
 */
using UnityEngine;

public class LoopAnimation : MonoBehaviour {
	Animation animation;
	
	// Use this for initialization
	void Start () {
		animation = gameObject.GetComponentInChildren<Animation>();
		animation.wrapMode = WrapMode.Loop;
		animation[animation.clip.name].speed = Random.Range (0.35f, 0.65f);
		animation.Play();
	}
}
