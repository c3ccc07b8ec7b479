using UnityEngine;

/// <summary>
/// A narrow ledge: stepping onto it puts the player into the balance state, which reads this
/// trigger's forward as the way along the ledge.
/// </summary>
public class TriggerBalance : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == MainScript.Main.PlayerObject)
		{
			MainScript.Main.PlayerScript.Balance(this);
		}
	}
}
