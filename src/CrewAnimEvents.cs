/*
 * Relays crew animation moments to the crew's parts: it shows and hides the hammer and shovel,
 * asks the Brain's BreakCrewLock to scale them between 0.001 and 1 over a given time, plays dig
 * dust and dig and hammer sounds, and forwards hammer, pick-up and start-carry moments to the
 * current AI state only when that state has the matching type. Several handlers are empty. Most
 * handlers read ParentStats, so it must be assigned, and the Brain is looked up on its object at
 * each call.
 */
using UnityEngine;

public class CrewAnimEvents : MonoBehaviour
{
    public CrewStats ParentStats;
    
    public void Awake()
    {

    }

    //------------------------------------------------------------------
    public void OnAttackSweetSpot()
    {
      
    }

    public void OnLeft()
    {
     
    }

    public void OnRight()
    {
     
    }

    public void OnDrop()
    {
        
    }

    public void OnHammerOut()
    {
        ParentStats.Hammer.SetActive(false);
    }

    public void OnHammerIn()
    {
        ParentStats.Hammer.SetActive(true);
    }

    public void ScaleHammerUp(float timeToScale)
    {
        // Grows the hammer from 0.001 to full size over timeToScale; ScaleHammerDown runs the same
        // scale the other way.
        ParentStats.gameObject.GetComponent<Brain>().BreakCrewLock.ScaleTool(.001f, 1, timeToScale, ParentStats.Hammer);
    }

    public void ScaleHammerDown(float timeToScale)
    {
        ParentStats.gameObject.GetComponent<Brain>().BreakCrewLock.ScaleTool(1, .001f, timeToScale, ParentStats.Hammer);
    }

    public void OnShovelOut()
    {
        ParentStats.Shovel.SetActive(false);
    }

    public void OnShovelIn()
    {
        ParentStats.Shovel.SetActive(true);
    }

    public void ScaleShovelUp(float timeToScale)
    {
        ParentStats.gameObject.GetComponent<Brain>().BreakCrewLock.ScaleTool(.001f, 1, timeToScale, ParentStats.Shovel);
    }

    public void ScaleShovelDown(float timeToScale)
    {
        ParentStats.gameObject.GetComponent<Brain>().BreakCrewLock.ScaleTool(1, .001f, timeToScale, ParentStats.Shovel);
    }

    public void Dirt()
    {
        // Dust appears at the shovel-dirt locator's current position.
        ParticleEffectManager.Instance.Play(eParticleEffect.Burrow,ParentStats.LocatorShovelDirt.transform.position, false);
    }

    public void OnDigSound()
    {
        SoundEffectManager.Instance.OnDig();
    }

    public void OnHammer()
    {
        SoundEffectManager.Instance.OnHammer();
        Brain brain = ParentStats.gameObject.GetComponent<Brain>();
        // The as-cast gives null in any other state, so the hammer effect plays only during
        // BSBreakCrewLock; the sound plays regardless.
        BSBreakCrewLock state = brain.Tracker.AIStates.Current as BSBreakCrewLock;
        if (state != null)
            state.HammerEffect();
    }

    public void OnPickUp()
    {
        Brain brain = ParentStats.gameObject.GetComponent<Brain>();
        // Pick-up and start-carry are dropped unless the crew is in BSCarryTablet.
        if (brain.Tracker.AIStates.Current is BSCarryTablet)
            brain.CarryTablet.OnPickUp();
    }

    public void OnStartCarry()
    {
        Debug.Log("OnStartCarry");
        Brain brain = ParentStats.gameObject.GetComponent<Brain>();
        if (brain.Tracker.AIStates.Current is BSCarryTablet)
            brain.CarryTablet.OnStartCarry();
    }
}
