/*
 * Clan invite mail entry: Init shows the text and keeps the clan id that OkBtn sends with the join
 * request.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mail_ClanInvite : MonoBehaviour {
	public Text infoText;
    int joinClanId;
    public void Init(string infoStr, int joinClanId)
    {
        infoText.text = infoStr;
        this.joinClanId = joinClanId;
    }

    public void OkBtn()
    {
        NetworkingManager.Instance.ClanJoin(joinClanId, false);
    }
}
