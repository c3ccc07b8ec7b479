/*
 * Shows a pane title and the party size as "count/max", e.g. "3/5".
 */
using UnityEngine;

public class UIMicroPartyPane : MonoBehaviour
{
    public dfControl Control;

    public dfLabel Title;

    public dfLabel PartyAmount;

    internal void SetPartyAmount(int count, int partyMax)
    {
        PartyAmount.Text = string.Format("{0}/{1}", count, partyMax);
    }
}
