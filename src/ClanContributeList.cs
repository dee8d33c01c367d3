/*
 * Fills one row of a clan contribution ranking with the rank, the nickname, and the damage with
 * its share.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static NetworkingManager;

public class ClanContributeList : MonoBehaviour
{
    public Text textRank;
    public Text textNickname;
    public Text textDamage;

    public void Init(int rank, string nickname, float damage, float rate)
    {
        textRank.text = rank.ToString();
        textNickname.text = nickname;

        // A NaN rate, such as a 0/0 share, clears the whole damage cell, so the damage figure is
        // hidden too.
        if (float.IsNaN(rate))
        {
            textDamage.text = string.Empty;
        }
        else
        {
            // P2 shows the fraction as a percent with two decimals; 0.1234 becomes about 12.34%,
            // with the symbol placed by culture.
            textDamage.text = LocalizeManager.GetNumText(damage) + " / " + rate.ToString("P2");
        }
    }
}
