using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The renderer's stand-in for the start's screen command: prints, as text, what the game has set
/// for the screen to show. It reads the visible DFGUI labels (marking with &gt; those in the focus
/// colour MainScript sets), the HUD's bars, the texts of the 3D text meshes, the labels and boxes of
/// the last OnGUI pass (with their style's text colour when one is given), the clips playing, and the
/// hero's position with the scene objects nearest to him. It draws and computes nothing of its own.
/// </summary>
public static class ScreenPrint
{
	const int NearestCount = 8;
	const float NearestRange = 12f;

	public static void Print()
	{
		Console.WriteLine("[screen]");
		MainScript main = MainScript.Main;
		bool hasFocus = main != null && !Same(main.ButtonLabelFocus, main.ButtonLabelDefault);
		foreach (dfControl control in Object.FindObjectsOfType<dfControl>())
		{
			string text = control is dfLabel ? ((dfLabel)control).Text : control is dfRichTextLabel ? ((dfRichTextLabel)control).Text : null;
			if (string.IsNullOrEmpty(text) || !Shown(control))
			{
				continue;
			}
			bool focused = hasFocus && Same(control.Color, main.ButtonLabelFocus);
			Console.WriteLine((focused ? "> " : "  ") + control.name + ": " + text.Replace("\n", " / "));
		}
		foreach (Pipbar bar in Object.FindObjectsOfType<Pipbar>())
		{
			if (bar.Control == null || Shown(bar.Control))
			{
				Console.WriteLine("  " + bar.name + ": " + F(bar.Percentage01 * 100f) + "% pips " + bar.Pips);
			}
		}
		foreach (TextMesh mesh in Object.FindObjectsOfType<TextMesh>())
		{
			if (!string.IsNullOrEmpty(mesh.text))
			{
				Console.WriteLine("  " + mesh.name + ": " + mesh.text.TrimEnd('\n').Replace("\n", " / "));
			}
		}
		foreach (GUI.ShownText shown in GUI.Shown)
		{
			if (!string.IsNullOrEmpty(shown.Text))
			{
				Console.WriteLine("  GUI " + shown.Text + (shown.Style != null ? " " + shown.Style.normal.textColor : ""));
			}
		}

		// What is heard: the clips of the sources playing.
		string heard = string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
		if (heard.Length > 0)
		{
			Console.WriteLine("  sound: " + heard);
		}

		PlayerScript hero = main != null ? main.PlayerScript : null;
		if (hero == null || !hero.gameObject.activeInHierarchy)
		{
			return;
		}
		Vector3 at = hero.transform.position;
		Console.WriteLine("  hero at " + F(at));
		Transform heroRoot = hero.transform;
		var near = Object.FindObjectsOfType<GameObject>()
			.Where(go => go != hero.gameObject && !go.transform.IsChildOf(heroRoot) && IsThing(go))
			.Select(go => new { name = (go.transform.parent != null ? go.transform.parent.name + "/" : "") + go.name, offset = go.transform.position - at })
			.Where(o => o.offset.magnitude <= NearestRange)
			.OrderBy(o => o.offset.magnitude)
			.Take(NearestCount);
		foreach (var o in near)
		{
			Console.WriteLine("    " + o.name + " " + F(o.offset));
		}
	}

	/// <summary>
	/// Visible, and so are the controls above it; and drawn with some alpha: DFGUI multiplies its
	/// colour's alpha by the opacities down the hierarchy and draws with the product as a colour byte
	/// (255 steps).
	/// </summary>
	static bool Shown(dfControl control)
	{
		float opacity = control.Color.a / 255f;
		for (Transform t = control.transform; t != null; t = t.parent)
		{
			dfControl c = t.GetComponent<dfControl>();
			if (c != null && !c.IsVisible)
			{
				return false;
			}
			opacity *= c != null ? c.Opacity : 1f;
		}
		return opacity * 255f >= 1f;
	}

	/// <summary>An object of the world: it holds a collider, a renderer or a creature's brain.</summary>
	static bool IsThing(GameObject go)
	{
		return go.GetComponent<Collider>() != null || go.GetComponent<Renderer>() != null || go.GetComponent<Brain>() != null;
	}

	static bool Same(Color32 a, Color32 b)
	{
		return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
	}

	static string F(float v)
	{
		return v.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string F(Vector3 v)
	{
		return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
	}
}
