/*
 * On player contact, sets the machete message list and switches the player action to "t_machete",
 * then destroys the pickup and awards the FindMachete trophy.
 */
using UnityEngine;

public class TriggerMachetePickUp : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == Layer.Player)
        {
            MainScript.Main.PlayState.StatePickUpMachete.MessageList = MainScript.Main.TutorialIsland.MacheteMessage;
            MainScript.Main.PlayState.PlayerAction.Change("t_machete", null);
            Destroy(this.gameObject);
            MainScript.TrophyManager.AwardTrophy(eTrophy.FindMachete);
        }
    }
}
