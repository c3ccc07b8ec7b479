// Stand-in for Unity's UnityEngine.Renderer: keeps its materials and shadow settings; nothing is drawn. It counts
// as visible while its object's position is inside the view of an enabled camera.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] _sharedMaterials = new Material[0];
		/// <summary>The instance id of the renderer whose own copies the materials are (made by material/materials),
		/// so that a copy made by Instantiate makes copies of its own.</summary>
		private int _materialsOwnerId;

		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;

		public bool enabled { get; set; } = true;

		public bool castShadows
		{
			get { return shadowCastingMode != ShadowCastingMode.Off; }
			set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
		}

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				foreach (Camera camera in Camera.allCameras)
				{
					if (camera.Sees(transform.position))
						return true;
				}
				return false;
			}
		}

		public Material sharedMaterial
		{
			get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
			set
			{
				if (_sharedMaterials.Length == 0)
					_sharedMaterials = new Material[1];
				_sharedMaterials[0] = value;
				_materialsOwnerId = 0;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_sharedMaterials.Clone(); }
			set
			{
				_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
				_materialsOwnerId = 0;
			}
		}

		/// <summary>The first material, copied for this renderer alone the first time it is asked for.</summary>
		public Material material
		{
			get
			{
				MakeMaterialsOwn();
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				MakeMaterialsOwn();
				return sharedMaterials;
			}
		}

		private void MakeMaterialsOwn()
		{
			if (_materialsOwnerId == GetInstanceID())
				return;
			for (int i = 0; i < _sharedMaterials.Length; i++)
			{
				if (_sharedMaterials[i] != null)
				{
					_sharedMaterials[i] = new Material(_sharedMaterials[i]);
					_sharedMaterials[i].name += " (Instance)";
				}
			}
			_materialsOwnerId = GetInstanceID();
		}
	}
}
