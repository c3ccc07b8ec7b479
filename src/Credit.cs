using UnityEngine;

/// <summary>
/// One entry in the credits list. Title is a localisation key; Name is shown as written unless
/// LocaliseName is set. CustomPrefab, when set, is used instead of the screen's PrefabCredit.
/// </summary>
[System.Serializable]
public class Credit
{
	public string Title;
	public string Name;
	public bool LocaliseName;
	public bool Omit;
	public GameObject CustomPrefab;

	/// <summary>
	/// An unfilled slot in the list: no title, no name and no prefab of its own.
	/// </summary>
	public bool IsNull
	{
		get { return string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(Name) && CustomPrefab == null; }
	}
}
