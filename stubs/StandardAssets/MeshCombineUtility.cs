// Stand-in for MeshCombineUtility from Unity's Standard Assets (not available here): combines the
// sub-meshes of several meshes, each moved by its matrix, into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
				continue;
			Mesh m = combine.mesh;
			int offset = vertices.Count;
			foreach (Vector3 v in m.vertices)
				vertices.Add(combine.transform.MultiplyPoint(v));
			for (int i = 0; i < m.vertices.Length; i++)
			{
				normals.Add(i < m.normals.Length ? combine.transform.MultiplyVector(m.normals[i]).normalized : Vector3.up);
				uv.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
			}
			foreach (int index in m.GetTriangles(combine.subMeshIndex))
				triangles.Add(index + offset);
		}
		Mesh mesh = new Mesh { name = "Combined Mesh" };
		// Unlike the Standard Assets version, no tangents, colours or second UVs are copied: only
		// positions, normals and the first UVs.
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
