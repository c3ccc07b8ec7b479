/*
 * Event callbacks for the player's animations, each forwarding to game systems. Carry events reach
 * the carry state only while the current player action is a StateTabletCarry, and Shoot acts only
 * while "shoot_gun" is current. Other callbacks show or hide player meshes, set the footstep
 * state, trigger boss-island actions or play sounds, and several have empty bodies.
 */
using UnityEngine;

public class PlayerAnimEvents : MonoBehaviour
{
	PlayerScript PlayerScript;

	public PlayerAnimEvents()
	{
	}

	public void Awake()
	{
        // Expects this object to be a direct child of the object holding PlayerScript.
        PlayerScript = gameObject.transform.parent.gameObject.GetComponent<PlayerScript>();
	}

	public void OnAttackSweetSpot()
	{
	}

	public void OnLeft()
	{
	}

	public void OnRight()
	{
	}

	public void OnPickUp()
	{
        // The current action is checked before forwarding, so a pickup event during any other
        // action is ignored.
        if (MainScript.Main.PlayState.PlayerAction.Current is StateTabletCarry)
        {
            MainScript.Main.PlayState.CarryState.OnPickUpAnimPlayed();
        }
    }

    public void OnStartCarry()
    {
        if (MainScript.Main.PlayState.PlayerAction.Current is StateTabletCarry)
        {
            MainScript.Main.PlayState.CarryState.OnStartCarry();
        }
    }

    public void OnDrop()
	{
        if (MainScript.Main.PlayState.PlayerAction.Current is StateTabletCarry)
        {
            MainScript.Main.PlayState.CarryState.OnDropAnimPlayed();
        }
    }

	public void OnShowMachete()
	{
        MainScript.Main.PlayerScript.MacheteStats.Machete.gameObject.SetActive(true);
	}

	public void OnTestSwipe1()
	{
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.HeroUniversal.MacheteSwing);
	}

	public void OnTestSwipe2()
	{
        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.HeroUniversal.MacheteBackSlash);
    }

    public void OnEnableGlow()
    {
        MainScript.Main.PlayerScript.OnEnableGlow();
    }

    public void HideGun()
    {
        MainScript.Main.PlayerScript.GunMesh.SetActive(false);
    }

    public void OnActivatePortal()
    {
        MainScript.Main.Island.BossSettings.ActivatePortal();
    }

    public void MoveRock()
    {
        MainScript.Main.Island.BossSettings.MoveRock();
    }

    public void StartRunSound()
    {
    }

    public void Step()
    {
        SoundEffectManager.Instance.OnPlayerLeftStep();
    }

    public void Land()
    {
        // Landing plays the same left-step sound as Step.
        SoundEffectManager.Instance.OnPlayerLeftStep();
    }

    public void WalkOn()
    {
        // WalkOn sets the sprint footstep state, and WalkOff sets the standing state.
        MainScript.Main.PlayerScript.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Sprint;
    }

    public void WalkOff()
    {
        MainScript.Main.PlayerScript.Stats.Footsteps.MoveState = FootstepSettings.eMoveState.Stand;
    }

	public void Whistle()
	{
		SoundEffectManager.Instance.OnPlayerWhistle();
	}

	public void Shoot()
	{
		// Checked by state name before the cast, which assumes that the state registered as
		// "shoot_gun" is a StateShootGun.
		if (MainScript.Main.PlayState.PlayerAction.IsCurrent("shoot_gun"))
		{
			var shootgun = MainScript.Main.PlayState.PlayerAction.Current as StateShootGun;
			shootgun.CallbackShoot();
		}  
	}
    
}
