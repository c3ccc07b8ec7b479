// Stand-in for Unity's UnityEngine.Mesh: vertex positions and triangle indices, which CombineMeshes merges.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			vertices = (Vector3[])source.vertices.Clone();
			triangles = (int[])source.triangles.Clone();
		}

		/// <summary>Replaces this mesh's data with the given meshes', each moved by its matrix when useMatrices
		/// is set. Submeshes are not kept apart, so mergeSubMeshes makes no difference.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var newVertices = new List<Vector3>();
			var newTriangles = new List<int>();
			foreach (CombineInstance instance in combine)
			{
				if (instance.mesh == null)
					continue;
				int offset = newVertices.Count;
				foreach (Vector3 vertex in instance.mesh.vertices)
					newVertices.Add(useMatrices ? instance.transform.MultiplyPoint3x4(vertex) : vertex);
				foreach (int index in instance.mesh.triangles)
					newTriangles.Add(index + offset);
			}
			vertices = newVertices.ToArray();
			triangles = newTriangles.ToArray();
		}
	}
}
