/*
 * Pushes a talk box with Content each time the player enters; unlike the other tutorial triggers,
 * it is not destroyed, so it repeats.
 */
using UnityEngine;

public class TriggerTalkBox : MonoBehaviour
{
    public string[] Content = new string[] { "TUTORIAL_TIP_1" };
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == Layer.Player)
        {
            MainScript.Main.TalkBox.Content = this.Content;
            MainScript.Main.States.Push(MainScript.Main.TalkBox);
        }
    }
}
