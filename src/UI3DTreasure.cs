/*
 * Shows only the treasure object at index id and hides all others. An id outside the array hides
 * every one.
 */
using UnityEngine;

public class UI3DTreasure : MonoBehaviour
{
	public GameObject[] Treasures;

	public void SetTreasure(int id)
	{
		for (int i = 0; i < Treasures.Length; i++)
		{
			Treasures[i].SetActive(i == id);
		}
	}
}
