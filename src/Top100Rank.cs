/*
 * Writes a rank line into uiText by passing the rank and challenge level to localized format 236.
 */
using UnityEngine;
using UnityEngine.UI;

public class Top100Rank : MonoBehaviour
{
    public Text uiText;

    public void Init(int rank, int challengeLevel)
    {
        uiText.text = string.Format(LocalizeManager.instance.GetString(236), rank, challengeLevel);
    }
}
