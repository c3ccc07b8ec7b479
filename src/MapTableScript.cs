/*
 * A map table that takes tablets and turns them into crosses on the table. While the player is
 * within Radius, a tablet carried by the player or by a crew member is taken and counted. It is
 * then played through a scripted cutscene that moves it into the table, destroys it and activates
 * one or two crosses. ManualUpdate drives a two-state machine: in Searching it runs
 * CheckForTablets on each call. Once a cutscene is built it switches to Cutscene, updates the
 * cutscene while holding the player still, and on finishing adds trophy progress and returns to
 * Searching. Trigger enter and exit show or hide a world-space prompt, and using the trigger opens
 * a hint message box.
 */
using UnityEngine;

public class MapTableScript : MonoBehaviour, IPlayerTrigger
{
    /// <summary>
    /// Seconds used as the wait length both for the player's action state and for a crew member's
    /// wait state while the tablet is handed over.
    /// </summary>
    const float RoughDepositAnimTime = 0.567f;

    public GameObject TabletShowLocator;
    public GameObject TabletLocator;
    public GameObject Billboard;
    public TextMesh TabletMessage;
    public GameObject WorldSpacePrompt;
    public float AppearTime = 1f;

    public enum eState
    {
        Searching,
        Cutscene
    }
    /// <summary>
    /// _tablet and _cutscene are set together when a tablet is taken, and both are cleared when the
    /// cutscene finishes.
    /// </summary>
    eState _state = eState.Searching;
    CutSceneOps.CutScene _cutscene = null;
    PlayerScript _player;
    TabletScript _tablet;

    public float Radius = 8;
    public float TabletMoveSpeedMPS = 5;
    public GameObject PrefabCrossParticle;
    public ParticleSystem TabletDisappear;
    public ParticleSystem PlaceRays;
    public ParticleSystem TravelParticle;
    public GameObject[] CrossList;

    WorldSpaceMessage _worldSpaceMessage;
    bool IPlayerTrigger.HasPriority { get { return false; } }
    public DockScript Dock { get; set; }

    void Start()
    {
        _player = MainScript.Main.PlayerScript;
        Billboard.gameObject.SetActive(false);
        TabletDisappear.Stop(true);
        TabletMessage.text = Localisation.Get("MAP_TABLE");
        _worldSpaceMessage = new WorldSpaceMessage(WorldSpacePrompt, AppearTime);

        // Each cross gets its own particle instance parented under it, so activating or
        // deactivating a cross also shows or hides its particle.
        for(int i = 0; i < CrossList.Length; i++)
        {
            GameObject go = Instantiate(PrefabCrossParticle, CrossList[i].gameObject.transform.position, CrossList[i].gameObject.transform.rotation) as GameObject;
            go.transform.parent = CrossList[i].transform;
            go.transform.Rotate(-90f, 0f, 0f);
        }
    }

    public void ManualUpdate()
    {
        _worldSpaceMessage.Update();
        switch (_state)
        {
            case eState.Searching: CheckForTablets(); break;
            case eState.Cutscene:
                {
                    // The player is held still on every call during the cutscene, not just once.
                    _player.StandStill();
                    _cutscene.Update();
                    if (_cutscene.IsFinished)
                    {
                        Debug.Log("Cut scene is finisheD");
                        // Adds one to the trophy counter per finished cutscene, even when the
                        // bonus roll raised the player's tallies by two.
                        MainScript.TrophyManager.IncrementCounter(eTrophyCount.TabletAmount, 1);
                        // The bonus increments are subtracted from the absolute tally, and the
                        // trophy fires when the result is exactly 3. For example, 4 absolute with
                        // 1 bonus qualifies.
                        if(_player.AbsoluteTabletAmount - _player.BonusTabletAmount == 3)
                        {
                            MainScript.TrophyManager.AwardTrophy(eTrophy.GottaCatchEmAll);
                        }
                        _tablet = null;
                        _cutscene = null;
                        _state = eState.Searching;
                    }
                    break;
                }
        }
    }

    void CheckForTablets()
    {
        // The rays play whenever the player or any crew member carries a tablet, whatever the
        // distance; the range check below only gates the pickup.
        bool isCarryingTablet = _player.IsCarryingTablet;
        CrewStats tabCarrier = _player.FindFirstCrewTablet();
        if (isCarryingTablet || (tabCarrier != null))
        {
            if (PlaceRays.isPlaying)
            {
                
            }
            else
            {
                PlaceRays.Play();
            }
        }
        else
        {
            if (PlaceRays.isPlaying)
            {
                PlaceRays.Stop();
            }
        }
        

        // Only the player's distance is measured, in full 3D. A crew carrier's tablet is taken
        // from wherever that crew member is, once the player is within Radius.
        float distance = (this.gameObject.transform.position - _player.transform.position).magnitude;
        if (distance > Radius)
        {
            return;
        }

        // The player's own tablet is taken in preference to a crew member's.
        if( _player.IsCarryingTablet)
        {
            _tablet = _player.Tablet;
            _tablet.transform.parent = null;
            _player.StandStill();
            MainScript.Main.PlayerScript.OnTabletDeposit();
            // Puts the player action machine into a timed wait for the deposit animation's length.
            StateWait.DoWait(MainScript.Main.PlayState.PlayerAction, RoughDepositAnimTime);
        }
        else if (tabCarrier != null)
        {
            // The tablet reference is read before ForceDropTablet is called.
            _tablet = tabCarrier.CarriedTablet;
            tabCarrier.ForceDropTablet(true);
            // The crew member is halted and switched to its "wait" AI state. The cast assumes that
            // Change("wait") makes a BSWait current, and its wait length is then set to the
            // deposit time.
            Brain ai = tabCarrier.GetComponent<Brain>();
            ai.Animator.SetFloat(AnimatorParamIds.SpeedId, 0);
            ai.Tracker.AIStates.Change("wait");
            BSWait s = ai.Tracker.AIStates.Current as BSWait;
            s.WaitTime = RoughDepositAnimTime;
        }

        if (_tablet != null)
        {
            // Travel time is straight-line distance divided by speed. For example, a tablet 10 m
            // from the show locator at 5 m/s takes 2 s for the first move.
            _tablet.transform.parent = this.gameObject.transform;
            float travelMetres = (_tablet.gameObject.transform.position - TabletShowLocator.gameObject.transform.position).magnitude;
            float timeTakenSecs = travelMetres / TabletMoveSpeedMPS;

            _tablet.State = eTabletCarryState.Deposit;
            _tablet.gameObject.transform.localRotation = Quaternion.identity;
            // TabletAmount is clamped to 3, while AbsoluteTabletAmount keeps counting past it,
            // which is why the trophy check uses the absolute tally.
            MainScript.Main.PlayerScript.TabletAmount++;
            MainScript.Main.PlayerScript.AbsoluteTabletAmount++;
            if (MainScript.Main.PlayerScript.TabletAmount > 3)
            { 
                MainScript.Main.PlayerScript.TabletAmount = 3;
            }
            // The session tally rises by one per deposit; the bonus branch does not add to it.
            MainScript.Main.TrackSessionTablets += 1;

            // The first cross is chosen before the bonus roll so that the bonus cross can exclude
            // it.
            GameObject cross = ChooseCrossToEnable();
            
            float X = UnityEngine.Random.value;
            // Random.value lies in [0, 1]. A BonusDestinationChance of 0.25 therefore succeeds
            // about one time in four, and only when the upgrade is owned.
            if (MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Ship_Tablet_Bonus_Destination_Chance) && X < MainScript.Main.PlayerScript.UpgradeData.BonusDestinationChance)
            {
                Debug.Log("BONUS DESTINATION FOUND");
                // The bonus adds a second tablet to the counts, also clamped to 3, and records it
                // in BonusTabletAmount so that the trophy check can subtract it.
                MainScript.Main.PlayerScript.TabletAmount++;
                MainScript.Main.PlayerScript.AbsoluteTabletAmount++;
                MainScript.Main.PlayerScript.BonusTabletAmount++;
                if (MainScript.Main.PlayerScript.TabletAmount > 3)
                {
                    MainScript.Main.PlayerScript.TabletAmount = 3;
                }

                // Excluding the first cross makes the two revealed crosses differ whenever another
                // inactive cross exists.
                GameObject cross2 = ChooseCrossToEnable(cross);
                // The listed ops are: a short pause, the tablet easing to the show locator over
                // the computed time, a 1 s move into the table locator, the rays stopping, a
                // sound, the disappear effect, and the tablet being moved to
                // ActorController.ResetPosition and destroyed. Both crosses then appear 1.25 s
                // later. This bonus list differs from the normal one only by also activating
                // cross2 with its own Appear effect.
                _cutscene = new CutSceneOps.CutScene
                    (
                        new ICutSceneOp[]
                    {
                        new CutSceneOps.Wait(0.12f),
                        new CutSceneOps.TranslateAndOrientate(_tablet.gameObject, TabletShowLocator.gameObject, timeTakenSecs, Tween.QuadEaseOut, true),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.TranslateAndOrientate(_tablet.gameObject, TabletLocator.gameObject, 1f, Tween.EaseInOutCirc),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.StopParticleEffect(PlaceRays),
                        new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnTabletIntoMapTable),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.Wait(0.2f),
                        new CutSceneOps.ParticleEffect(TabletDisappear, false),
                        new CutSceneOps.Wait(0.2f),
                        new CutSceneOps.MoveInstant(_tablet.gameObject, ActorController.ResetPosition),
                        new CutSceneOps.DestroyObject(_tablet.gameObject),

                        new CutSceneOps.Wait(1.25f),
                        new CutSceneOps.ParticleEffect(eParticleEffect.Appear, cross.transform.position),
                        new CutSceneOps.ActivateObject(cross, true),
                    
                        new CutSceneOps.ActivateObject(cross2, true),
                        new CutSceneOps.ParticleEffect(eParticleEffect.Appear, cross2.transform.position),

                        new CutSceneOps.ActivateObject(TravelParticle.gameObject, false),                                         
                    });
            }
            else
            {

                // The same sequence as the bonus branch, with only one cross.
                _cutscene = new CutSceneOps.CutScene
                (
                    new ICutSceneOp[]
                {
                        new CutSceneOps.Wait(0.12f),
                        new CutSceneOps.TranslateAndOrientate(_tablet.gameObject, TabletShowLocator.gameObject, timeTakenSecs, Tween.QuadEaseOut, true),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.TranslateAndOrientate(_tablet.gameObject, TabletLocator.gameObject, 1f, Tween.EaseInOutCirc),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.StopParticleEffect(PlaceRays),
                        new CutSceneOps.PlaySound2d(SoundEffectManager.Instance.EnvironmentSFX.OnTabletIntoMapTable),
                        new CutSceneOps.Wait(0.5f),
                        new CutSceneOps.Wait(0.2f),
                        new CutSceneOps.ParticleEffect(TabletDisappear, false),
                        new CutSceneOps.Wait(0.2f),
                        new CutSceneOps.MoveInstant(_tablet.gameObject, ActorController.ResetPosition),
                        new CutSceneOps.DestroyObject(_tablet.gameObject),

                        new CutSceneOps.Wait(1.25f),
                        new CutSceneOps.ParticleEffect(eParticleEffect.Appear, cross.transform.position),
                        new CutSceneOps.ActivateObject(cross, true),
                    
                        new CutSceneOps.ActivateObject(TravelParticle.gameObject, false),
                });

            }
            // While in Cutscene, CheckForTablets is not called, so no second tablet is taken until
            // this cutscene finishes.
            _state = eState.Cutscene;
        }
    }

    /// <summary>
    /// Picks an inactive cross other than cross. It tries one random index, then scans from the
    /// start, and falls back to CrossList[0] even if that cross is active or equal to cross.
    /// CrossList must be non-empty.
    /// </summary>
    GameObject ChooseCrossToEnable(GameObject cross)
    {
        // The int overload of Random.Range excludes its maximum, so the random candidate never
        // includes the last cross. With 4 crosses, cand is 0, 1 or 2, and index 3 is reached only
        // by the scan.
        int cand = UnityEngine.Random.Range(0, CrossList.Length - 1);
        if (!CrossList[cand].activeSelf && CrossList[cand] != cross)
        {
            return CrossList[cand];
        }

        for (int i = 0; i < CrossList.Length; i++)
        {
            if (!CrossList[i].activeSelf && CrossList[i] != cross)
            {
                return CrossList[i];
            }
        }

        return CrossList[0];
    }

    /// <summary>
    /// The same random-then-scan-then-first selection, without an excluded cross.
    /// </summary>
    GameObject ChooseCrossToEnable()
    {
        int cand = UnityEngine.Random.Range(0, CrossList.Length-1);
        if(!CrossList[cand].activeSelf)
        {
            return CrossList[cand];
        }

        for(int i = 0; i < CrossList.Length; i++)
        {
            if(!CrossList[i].activeSelf)
            {
                return CrossList[i];
            }
        }

        return CrossList[0];
    }

    /// <summary>
    /// Deactivates every cross, so all of them count as free for the next selections.
    /// </summary>
    public void OnNewEmbark()
    {
        for(int i = 0; i < CrossList.Length; i++)
        {
            CrossList[i].SetActive(false);
        }
    }

    public void OnDrawGizmos()
    {
        // Draws the pickup Radius as a circle on the XZ plane in the editor.
        U.DrawCircleXZ(transform.position, Radius);
    }
    public void OnTriggerEnter(Collider other)
    {
        // turn on prompt
        if (other.gameObject == MainScript.Main.PlayerObject && !MainScript.Main.JourneyData.IsTutorial)
        {
            _worldSpaceMessage.TurnOn();
            MainScript.Main.TriggerSet.Add(this);			// set of things the player is currently inside - actually, probably only 1 at once - more to practice than anything else
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject == MainScript.Main.PlayerObject)
        {
            MainScript.Main.TriggerSet.Remove(this.gameObject);
            _worldSpaceMessage.TurnOff();
        }
    }

    // IPlayerTrigger

    public string AcceptKey { get { return "MAP_TABLE_TRIGGER"; } }
    /// <summary>
    /// There is no triangle action: the key is empty and IsTriangleUsed is false.
    /// </summary>
    public string TriangleKey { get { return string.Empty; } }
    public bool IsTriangleUsed { get { return false; } }
    public GameObject GameObject { get { return gameObject; } }

    public void OnUse()
    {
        // The hint key is set on the message box before the box is pushed onto the state stack.
        MainScript.Main.MessageBox.Message = new string[] { "MAP_TABLE_HINT" };

        SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.MenuSFX.OnAccept);
        MainScript.Main.States.Push(MainScript.Main.MessageBox);
    }

    public Vector3 TriggerPosition { get { return gameObject.transform.position; } }
    public bool IsActive { get { return true; } }
    /// <summary>
    /// The trigger is always active and accept-enabled.
    /// </summary>
    public bool IsAcceptEnabled { get { return true; } }
}
