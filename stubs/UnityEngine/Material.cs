// Stand-in for Unity's UnityEngine.Material: keeps the colours set on it by property and its texture tiling;
// nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private static readonly int s_ColorId = Shader.PropertyToID("_Color");

		private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();

		public Vector2 mainTextureScale = Vector2.one;

		public Material()
		{
		}

		/// <summary>A copy of the source's name and properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<int, Color> pair in source._colors)
				_colors[pair.Key] = pair.Value;
		}

		public Color color
		{
			get { return GetColor(s_ColorId); }
			set { SetColor(s_ColorId, value); }
		}

		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

		public Color GetColor(int nameID)
		{
			Color value;
			return _colors.TryGetValue(nameID, out value) ? value : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

		public void SetColor(int nameID, Color value) { _colors[nameID] = value; }
	}
}
