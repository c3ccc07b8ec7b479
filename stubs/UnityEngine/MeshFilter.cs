// Stand-in for Unity's UnityEngine.MeshFilter: holds the mesh a renderer on the same object shows.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh _sharedMesh;
		/// <summary>The instance id of the filter whose own copy the mesh is, so that a copy made by Instantiate
		/// makes a copy of its own.</summary>
		private int _meshOwnerId;

		public Mesh sharedMesh
		{
			get { return _sharedMesh; }
			set
			{
				_sharedMesh = value;
				_meshOwnerId = 0;
			}
		}

		/// <summary>The mesh, copied for this filter alone the first time it is asked for (a new empty one if
		/// there is none).</summary>
		public Mesh mesh
		{
			get
			{
				if (_meshOwnerId != GetInstanceID())
				{
					_sharedMesh = _sharedMesh != null ? new Mesh(_sharedMesh) : new Mesh();
					_meshOwnerId = GetInstanceID();
				}
				return _sharedMesh;
			}
			set
			{
				_sharedMesh = value;
				_meshOwnerId = GetInstanceID();
			}
		}
	}
}
