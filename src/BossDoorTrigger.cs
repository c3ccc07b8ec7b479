/*
 * Starts a boss fight once, either when the player enters the trigger box or, while On, when the
 * player ends up behind the box's forward plane. Both paths activate the boss room with this
 * object as the death listener, and they disable the collider. OnDeath opens the blocker, marks
 * the zone complete and deactivates the room. For a boss on the current journey leg in the
 * Atlantis zone, it also enables a game-over transition.
 */
using UnityEngine;

public class BossDoorTrigger : MonoBehaviour, IBossDeathListener
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != null && other.gameObject.layer == Layer.Player)
        {
            // OnTriggerEnter does not check _triggered. Disabling the collider is what stops a
            // second call.
            MainScript.Main.Island.ActiveBossRoom(Settings, MainScript.Main.Menus.ScreenAnnounceBoss, this, Blocker);
            // Just remove collider to trigger only once
            GetComponent<BoxCollider>().enabled = false;
            _triggered = true;
        }
    }

    public BossLevelSettings Settings;
    public Blocker Blocker;

    private bool _triggered;

    public bool On;

    public void Awake()
    {
        // On is cleared at startup, so the plane check stays idle until something sets it.
        On = false;
    }

    // Check if has crossed
    public void Update()
    {
        if (_triggered || !On)
        {
            return;
        }

        var playerPos = MainScript.Main.PlayerObject.transform.position;
        var boxPos = gameObject.transform.position;
		// Using the player's height for the box position limits the plane test to the horizontal
		// layout.
		boxPos.y = playerPos.y;

        var behind = U.BehindPlane(playerPos, boxPos, gameObject.transform.forward);
        if (behind)
        {
            MainScript.Main.Island.ActiveBossRoom(Settings, MainScript.Main.Menus.ScreenAnnounceBoss, this, Blocker);
            // Just remove collider to trigger only once
            GetComponent<BoxCollider>().enabled = false;
            _triggered = true;

        }
    }

    public void OnDeath()
    {
        Blocker.Open();
        MainScript.Main.Island.Workbench.ZoneComplete = true;
        MainScript.Main.Island.DeactivateBossRoom();

        if (MainScript.Main.JourneyData.Current.Boss && MainScript.Main.JourneyData.Zone == eZone.Atlantis)
        {
            // Enables a GameOverTransOut component that must already be on this object.
            var game_over = GetComponent<GameOverTransOut>();
            game_over.enabled = true;
        }
    }
}
