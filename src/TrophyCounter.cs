/*
 * Serializable set of target values, mostly counts with one duration in hours; as public fields of
 * a serializable class they can be set in Unity's inspector wherever the class is a field of a
 * component.
 */
using UnityEngine;

[System.Serializable]
public class TrophyCounter
{
	public int HaloReviveAmount = 150;
	public int DieAmount = 200;
	public int HireAmount = 400;
	public int GoldAmount = 100000;
	public int XPAmount = 100000;
	public int MapAmount = 1000;
	public int UseItemAmount = 100;
	public int ShakeTreeAmount = 80;
	public int KillAmount = 3000;
	public int SpinKillAmount = 100;
	public int DashKillAmount = 100;
	public int GunKillAmount = 25;
	public int BombKillAmount = 25;
	public int BossKillAmount = 30;
	public int BezerkKillAmount = 10;
	public int CrateSmashAmount = 5000;
	public int BushSmashAmount = 5000;
	public int TabletAmount = 250;
	public int SeaRescueCrewAmount = 25;
	public float TimedFinishHours = 3;
    public int TrapAmount = 250;
    public int HighRollerAmount = 10;
    
}
