using UnityEngine;

public class testScript : MonoBehaviour {
	/// <summary>
	/// Editor popup attribute; the arguments are an asset folder and a name pattern, kept as given.
	/// </summary>
	[popupEx("Assets/art_actors", "prefab_*")]
	public string someString;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
