using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the facial groups of a rig (the bones named Face_*Group) at their rest pose under the
/// body's animation: the face layers add to that pose.
/// </summary>
public class CopyFacialGroups : MonoBehaviour
{
	private readonly List<Transform> groups = new List<Transform>();
	private readonly List<Vector3> positions = new List<Vector3>();
	private readonly List<Quaternion> rotations = new List<Quaternion>();

	public void Init()
	{
		groups.Clear();
		positions.Clear();
		rotations.Clear();
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name.StartsWith("Face_") && t.name.EndsWith("Group"))
			{
				groups.Add(t);
				positions.Add(t.localPosition);
				rotations.Add(t.localRotation);
			}
		}
	}

	void LateUpdate()
	{
		for (int i = 0; i < groups.Count; i++)
		{
			if (groups[i] != null)
			{
				groups[i].localPosition = positions[i];
				groups[i].localRotation = rotations[i];
			}
		}
	}
}
