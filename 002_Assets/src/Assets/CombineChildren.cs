/*
 * At start, gathers the meshes of every enabled child renderer and merges them into one mesh per
 * material using MeshCombineUtility.Combine. Instances are grouped in a material-to-list table,
 * then each group is combined either onto this object, when only one material exists, or onto a
 * new child object. The source renderers are disabled.
 */
#pragma warning disable 0219
#pragma warning disable 0168
#pragma warning disable 0414

using System;
using System.Collections;
using UnityEngine;

/// This is a utility script to combine meshes of child objects.
/// You need to add a MeshCombineUtility.cs script to use this script.
[AddComponentMenu("Optimization Tools/Combine Children")]
public class CombineChildren : MonoBehaviour 
{
	void Start () 
	{
		Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable ();
		
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;

			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Maps the child's vertices into this object's local space, so the combined mesh
				// lines up when rendered under this transform.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Extra materials reuse the last submesh; three materials on a two-submesh
					// mesh use submeshes 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) 
					{
						objects.Add(instance);
					}
					else 
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
				
				// Hides the original so it is not drawn alongside the combined mesh.
				curRenderer.enabled = false;
			}
		}

		foreach (DictionaryEntry entry in materialToMesh) {
			ArrayList elements = (ArrayList)entry.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// With one material the result goes on this object, adding MeshFilter and MeshRenderer
			// if absent.
			if (materialToMesh.Count == 1) {
				if (GetComponent(typeof(MeshFilter)) == null)
				{
					gameObject.AddComponent(typeof(MeshFilter));
				}
				if (!GetComponent("MeshRenderer"))
				{
					gameObject.AddComponent("MeshRenderer");
				}
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances);
				renderer.material = (Material)entry.Key;
				renderer.enabled = true;
			}
			else {
				GameObject go = new GameObject("Combined mesh");
				// Identity local transform keeps the already-local vertices in place.
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)entry.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances);
			}
		}
	}
}
