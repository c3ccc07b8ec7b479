/*
 * On first player contact, shows the leave-first-room message with a scream sound and wakes the
 * island's critters, then destroys itself.
 */
using UnityEngine;

public class TriggerTutorialCreatureSpawn : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == Layer.Player)
        {
            MainScript.Main.MessageBox.Message = MainScript.Main.TutorialIsland.LeaveFirstRoom;
            SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.EnvironmentSFX.OnFoolScream);
            MainScript.Main.States.Push(MainScript.Main.MessageBox);

            // Includes inactive critters. Those whose parent's SpawnerZoneCritter has a Trigger
            // are skipped; the rest are activated and start monitoring the player's location.
            CritterStats[] cs = MainScript.Main.Island.gameObject.GetComponentsInChildren<CritterStats>(true);
            for(int i = 0; i < cs.Length; i++)
            {
                SpawnerZoneCritter sz = cs[i].gameObject.transform.parent.gameObject.GetComponent<SpawnerZoneCritter>();
                if(sz != null && sz.Trigger != null)
                {
                    continue;
                }
                cs[i].gameObject.SetActive(true);
                cs[i].GetComponent<ApproachRadius>().ManualInitMonitor(MainScript.Main.LocationMonitor);
            }

            Destroy(this.gameObject);
        }
    }
}
