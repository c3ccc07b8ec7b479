/*
 * Checks at the player's death whether a revive is available and, when it is used, plays it.
 * UpdateOnPlayerDeath rebuilds _crew from hired crew with the Buff_Revive trait and an unspent
 * LifeToGive. It takes them from the boss room's crew list or from crew colliders near the player,
 * then sets flags in _lifeData. HasExtraLife reads that list, so it must be checked after the
 * update. StartGivenLifeSequence then spends the first crew member's life, restores health and
 * pushes a revive cutscene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Extra life system, revives player if you have the "Halo" in your crew.
/// </summary>
[Serializable]
public class ExtraLifeSystem
{
	private const int MaxLiveCount = 4;
	public float CheckRadius = 30;
	public LayerMask CrewMask;
	public GameObject ParticleSystem;
	
	private PlayerScript _player;
	/// <summary>
	/// One entry per possible revive: entries below the clamped crew count hold 1 and the rest hold
	/// 0.
	/// </summary>
	private float[] _lifeData = new float[MaxLiveCount];
	public List<Brain> _crew;

	public void Init(PlayerScript player)
	{
		_player = player;
		ParticleSystem.SetActive(false);
	}

	public void UpdateOnPlayerDeath()
	{
		// In the boss room the candidates come from the boss crew list instead of a physics query,
		// so distance and mesh visibility are not checked.
		if (MainScript.Main.Island.IsBossRoomActive)
		{
			_crew.Clear();
			for (int i = 0; i < MainScript.Main.Island.BossSettings.CrewList.Count; ++i)
			{
				var crewStats = MainScript.Main.Island.BossSettings.CrewList[i];
				var brain = crewStats.GetComponent<Brain>();
				if (brain != null && brain.LifeSystem.LifeToGive && brain.Tracker.Hired 
					&& crewStats.HasTrait(eCrewTrait.Buff_Revive))
				{
					_crew.Add(MainScript.Main.Island.BossSettings.CrewList[i].GetComponent<Brain>());
				}
			}
		}
		else
		{
			// Only colliders on CrewMask within CheckRadius of the player count, and each brain
			// must also be crew and have a visible mesh.
			var colliders = Physics.OverlapSphere(_player.transform.position, CheckRadius, CrewMask);
			_crew.Clear();
			for (int i = 0; i < colliders.Length; ++i)
			{
				if (colliders[i].gameObject != null)
				{
					var brain = colliders[i].gameObject.GetComponent<Brain>();
					var crewStats = brain != null ? (CrewStats) brain.Stats : null;
					if (brain != null && brain.IsCrew && brain.Mesh.isVisible 
						&& brain.LifeSystem.LifeToGive && brain.Tracker.Hired 
						&& crewStats.HasTrait(eCrewTrait.Buff_Revive))
					{
							_crew.Add(brain);
						}
				}
			}
		}

		// Example: six eligible crew clamp to 4, so all four entries become 1, while two crew give
		// 1, 1, 0, 0.
		var count = Mathf.Clamp(_crew.Count, 0, MaxLiveCount);
		for (int i = 0; i < _lifeData.Length; ++i)
		{
			if (i < count)
			{
				_lifeData[i] = 1;
			}
			else
				_lifeData[i] = 0;
		}
	}

	public bool HasExtraLife
	{
		// Reads the list built by the last UpdateOnPlayerDeath, and that list is not capped at
		// MaxLiveCount.
		get { return _crew.Count > 0; }
	}

	internal void StartGivenLifeSequence()
	{
		MainScript.Main.EverRevived = true;
		MainScript.TrophyManager.IncrementCounter(eTrophyCount.HaloReviveAmount, 1);
		MainScript.Main.PlayerScript.TriggerInvincible(3);
		// Clearing LifeToGive keeps this crew member out of later updates, so each one revives
		// once. This line needs a non-empty _crew, so check HasExtraLife first.
		_crew[0].LifeSystem.LifeToGive = false;
		ParticleSystem.transform.position = _crew[0].LifeSystem.ParticleSystem.transform.position;
		ParticleSystem.SetActive(true);
		_player.Stats.Health = _player.Stats.MaxHealth;

		// The machete is dropped from the equip state, and the cutscene's idle animation is chosen
		// from this updated EquipState.
		if (_player.EquipState == ePlayerEquipState.Machete)
		{
			_player.EquipState = ePlayerEquipState.HandsFree;
		}
		else if (_player.EquipState == ePlayerEquipState.MacheteAndLantern)
		{
			_player.EquipState = ePlayerEquipState.Lantern;
		}
		
		// These are captured before anything is hidden, so the closing cutscene ops can restore
		// the lantern and halo to how they were.
		var haloWasActive = _player.LanternHalo.gameObject.activeSelf;
		var lanternWasActive = _player.LanternLight.gameObject.activeSelf;
		
		if (haloWasActive)
		{
			_player.LanternHalo.gameObject.SetActive(false);
		}
		
		// The ops run in this order: hide gear, slow time, take the camera, move the particles
		// from the crew member to the player's head, play getup and idle, restore gear, fade the
		// HUD in, then release the camera and the slow motion.
		MainScript.Main.Cutscene.Cutscene = new CutSceneOps.CutScene(new ICutSceneOp[] {
			// Hide melee and lantern.
			new CutSceneOps.ActivateObject(_player.MacheteStats.Machete, false),
			new CutSceneOps.ActivateObject(_player.LanternLight.gameObject, false),
			// Slow mo
			new CutSceneOps.SoftPause(true),
			// Camera overrides
			new CutSceneOps.OverrideCamera(true),			
			new CutSceneOps.Translate(ParticleSystem, _player.Headbone.gameObject.transform.position, 1, true),
			// Hide the particles again.
			new CutSceneOps.ActivateObject(ParticleSystem, false),
			// Actual getup stuff
			new CutSceneOps.Animate(_player.Animator, AnimatorStateIds.GetUpId, true, false),
			new CutSceneOps.Animate(_player.Animator, AnimatorStateIds.StandIdle[(int)_player.EquipState], false, false),
			// Normalize lantern and melee
			new CutSceneOps.ActivateObject(_player.MacheteStats.Machete, true),
			new CutSceneOps.ActivateObject(_player.LanternLight.gameObject, lanternWasActive),
			new CutSceneOps.ActivateObject(_player.LanternHalo.gameObject, haloWasActive),
			// Reenable control.
			new CutSceneOps.FadeHud(CutSceneOps.eFadeType.ToOne, true, 1),
			new CutSceneOps.OverrideCamera(false),
			new CutSceneOps.SoftPause(false) }, false);


		MainScript.Main.States.Push(MainScript.Main.Cutscene);
	}
}
