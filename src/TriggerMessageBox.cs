/*
 * Shows a tutorial message box once when the player enters, provided the selected condition holds,
 * and then destroys itself.
 */
using UnityEngine;

public class TriggerMessageBox : MonoBehaviour
{
    public eCondition Condition;
    /// <summary>
    /// NoKeyDoorLocked is true only when a StoneDoor exists under the island, is closed, and the
    /// player has no key; with no door, it counts as opened and gives false.
    /// </summary>
    public bool ConditionSatisfied
    {
        get
        {
            switch(this.Condition)
            {
                case eCondition.All:
                    return true;
                case eCondition.NoMachete:
                    return !MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Machete);
                case eCondition.NoKeyDoorLocked:
                    StoneDoor door = MainScript.Main.Island.GetComponentInChildren<StoneDoor>();
                    bool opened = true;
                    if((bool)door)
                    {
                        opened = door.IsOpen;
                    }
                    if(!opened && !MainScript.Main.PlayerScript.HasKey)
                    {
                        return true;
                    }
                    return false;
            }
            return false;
        }
    }

    public enum eCondition
    {
        All,
        NoMachete,
        NoKeyDoorLocked
    }

    /// <summary>
    /// NoMachete shows the bush tip, while All and NoKeyDoorLocked both show the door message. The
    /// player is stopped before the box is pushed.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == Layer.Player && this.ConditionSatisfied)
        {
            MainScript.Main.PlayerScript.StandStill();

            if(this.Condition == eCondition.NoMachete)
            {
                MainScript.Main.MessageBox.Message = MainScript.Main.TutorialIsland.BushTipMessage;
            }
            else
            {
                MainScript.Main.MessageBox.Message = MainScript.Main.TutorialIsland.DoorMessage;
            }

            MainScript.Main.States.Push(MainScript.Main.MessageBox);
            Destroy(this.gameObject);
        }
    }
}
