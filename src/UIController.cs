/*
 * Fills each control label with the localised text of the matching ControlKeys entry by index.
 * ControlKeys has 14 entries, so ControlLabelList must have no more than 14. The enum lists the
 * same order, with END in the last slot.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
	public dfLabel[] ControlLabelList;
	public readonly string[] ControlKeys = new string[]
	{
		"CONTROL_USE_ITEM",
		"CONTROL_MOVE",
		"CONTROL_ROTATE_CAMERA",
		"CONTROL_INTERACT",
		"CONTROL_ROLL",
		"CONTROL_CREW_GET_TABLET",
		"CONTROL_ATTACK",
		"CONTROL_MANAGE_CREW",
		"CONTROL_SPRINT",
		"CONTROL_PAUSE",
		"CONTROL_MAP",
		"CONTROL_NO_USE_1",
		"CONTROL_NO_USE_2",
		"CONTROL_BREADCRUMBS"
	};

	public enum eControlOrder
	{
		UseItem,
		Move,
		RotateCamera,
		Interact,
		Roll,
		CrewGetTablet,
		Attack,
		ManageCrew,
		Sprint,
		Pause,
		Map,
		NoUse1,
		NoUse2,
		END
	}

	public void Awake()
	{
		for (int i = 0; i < ControlLabelList.Length; i++)
		{
			ControlLabelList[i].Text = Localisation.Get(ControlKeys[i]);
		}
	}
}
