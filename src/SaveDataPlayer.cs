/*
 * Serializable player save data: the avatar to display, the player's own stats, upgrade flags and
 * the crew records.
 */
using UnityEngine;

[System.Serializable]
public class SaveDataPlayer
{
    public eAvatar AvatarToDisplay;			
	public SaveDataCrew Stats;
    public bool[] Upgrades;
    public SaveDataCrew[] Crew;
}
