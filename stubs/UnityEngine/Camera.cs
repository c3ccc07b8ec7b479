// Stand-in for Unity's UnityEngine.Camera: nothing is rendered; it keeps its settings and projects points with a
// perspective or orthographic projection from its transform onto a view of Screen.width x Screen.height pixels.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public int eventMask = -1;

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				foreach (Camera camera in cameras)
				{
					if (camera.gameObject.CompareTag("MainCamera"))
						return camera;
				}
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		/// <summary>The enabled cameras on active objects.</summary>
		internal static Camera[] allCameras
		{
			get
			{
				var cameras = new List<Camera>();
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.activeInHierarchy)
						cameras.Add(camera);
				}
				return cameras.ToArray();
			}
		}

		private float Aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		/// <summary>Half the height of the view at distance depth in front of the camera.</summary>
		private float HalfHeight(float depth)
		{
			return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			if (halfHeight == 0f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * halfHeight * Aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		/// <summary>x and y in pixels from the bottom left, z the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}

		/// <summary>The world point at viewport x, y and distance z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			var local = new Vector3((position.x - 0.5f) * 2f * halfHeight * Aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Whether the point is inside the view, between the near and far planes.</summary>
		internal bool Sees(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return viewport.z >= nearClipPlane && viewport.z <= farClipPlane
				&& viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
		}
	}
}
