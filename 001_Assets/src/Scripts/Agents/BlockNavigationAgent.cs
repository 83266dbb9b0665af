/*
 * An empty component that declares no members or behaviour.
 */
using UnityEngine;

public class BlockNavigationAgent : MonoBehaviour
{
	
}
