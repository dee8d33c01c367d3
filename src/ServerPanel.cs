/*
 * Drives a server picker that also previews the player's character on the chosen server. Start
 * waits for localization and server loading, selects the button matching ServerManager's current
 * server id, then shows the panel. ChangeServer toggles between a full list and a collapsed list
 * that shows only the button at sibling index 0. When a server is picked, ChangeServer updates
 * ServerManager's id and base URL and calls SetCharacter. SetCharacter reads that server's user
 * data to set the mask, glove and cape sprites and the nickname and level text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerPanel : MonoBehaviour
{
    public List<ServerChangeBtn> btnList;

    public GameObject parentObj;
    public SpriteRenderer maskSr;
    public SpriteRenderer gloveLSr;
    public SpriteRenderer gloveRSr;
    public SpriteRenderer capeSr;
    public Text nicknameText;
    public Text levelText;

    public Sprite nullMaskSp;
    [SerializeField]
    Sprite[] gloveSps;
    [SerializeField]
    Sprite[] capeSps;

    /// <summary>
    /// True means every button is shown, false means only the sibling-index-0 button is shown. It
    /// starts true, so the first ChangeServer call from Start selects a server and then collapses
    /// the list.
    /// </summary>
    bool isActive = true;

    IEnumerator Start()
    {
        // Both waits must pass before the current server id and the user data list are read below.
        yield return new WaitUntil(() => LocalizeManager.instance.languageSettingComplete );

        yield return new WaitUntil(() => ServerManager.Instance.loadingComplete);

        // A button whose server id matches goes through ChangeServer, which selects it and
        // collapses the list to it.
        for(int i=0; i<btnList.Count; i++)
        {
            if (btnList[i].data.serverId == ServerManager.Instance.currentServerId)
            {
                ChangeServer(btnList[i]);
            }
        }

        parentObj.SetActive(true);
    }

    /// <summary>
    /// When the list is collapsed, a click only expands it and keeps the server. When it is
    /// expanded, the clicked button moves to sibling index 0 and gets the arrow. It then becomes
    /// the current server, and the list collapses to it.
    /// </summary>
    public void ChangeServer(ServerChangeBtn btn)
    {
        if(!isActive)
        {
            ActivePanel();
            return;
        }
        foreach (var sBtn in btnList)
        {
            sBtn.arrowObj.SetActive(false);
        }

        btn.transform.SetSiblingIndex(0);
        btn.arrowObj.SetActive(true);

        ServerManager.Instance.currentServerId = btn.data.serverId;
        ServerManager.Instance._URL_BASE = "http://" + btn.data.loadbalancerUrl + "/ver18/";

        // The button's index picks this server's entry in ServerManager's user data list.
        SetCharacter(ServerManager.Instance.simpleUserDataList[btn.index]);
        ActivePanel();
    }

    public void ActivePanel()
    {
        isActive = !isActive;
        if (isActive == true)
        {
            foreach(var btn in btnList)
            {
                btn.gameObject.SetActive(true);
            }
        }
        else
        {
            for(int i=0; i<btnList.Count; i++)
            {
                // Only the sibling at index 0, which is the chosen server, stays visible.
                btnList[i].gameObject.SetActive(btnList[i].transform.GetSiblingIndex() == 0);
            }
        }
    }

    /// <summary>
    /// The sprite sheets are reloaded on every call. The last sprite in each sheet is the default
    /// for an empty or negative slot, and for missing data.
    /// </summary>
    public void SetCharacter(SimpleUserData userData)
    {
        gloveSps = Resources.LoadAll<Sprite>("Sprite/Glove/glovepack");
        capeSps = Resources.LoadAll<Sprite>("Sprite/capepack");

        int gloveSpIndex = gloveSps.Length -1;
        int capeSpIndex = capeSps.Length - 1;

        // Null data or any result code other than "200" falls to the else branch, which shows
        // defaults, an empty nickname and "lv.0".
        if (userData != null && userData.resultCode == "200")
        {
            // maskIndex picks a line of obtain_mask_data. That line's first tab field, plus one,
            // indexes the mask sheet. For example, maskIndex "1" with data "4\ta\n7\tb" takes line
            // "7\tb", so id 7 selects sprite 8.
            if (int.Parse(userData.maskIndex) >= 0)
            {
                string[] maskDataChild = userData.obtain_mask_data.Split('\n');

                if (maskDataChild.Length > 0)
                {
                    int tempIndex = int.Parse(maskDataChild[int.Parse(userData.maskIndex)].Split('\t')[0]) + 1;
                    maskSr.sprite = Resources.LoadAll<Sprite>("Sprite/mask")[tempIndex];
                }
            }
            else
            {
                maskSr.sprite = nullMaskSp;
            }

            // Gloves use the same line-and-tab parsing without the +1 offset, and both hands get
            // the same sprite.
            if (userData.glovesIndex != string.Empty)
            {
                if (int.Parse(userData.glovesIndex) >= 0)
                {
                    string[] gloveDataChild = userData.obtain_glove_data.Split('\n');
                    if (gloveDataChild.Length > 0)
                    {
                        gloveSpIndex = int.Parse(gloveDataChild[int.Parse(userData.glovesIndex)].Split('\t')[0]);
                        gloveLSr.sprite = gloveSps[gloveSpIndex];
                        gloveRSr.sprite = gloveLSr.sprite;
                    }
                }
                else
                {
                    gloveSpIndex = gloveSps.Length - 1;
                    gloveLSr.sprite = gloveSps[gloveSpIndex];
                    gloveRSr.sprite = gloveSps[gloveSpIndex];
                }
            }
            else
            {
                gloveSpIndex = gloveSps.Length - 1;
                gloveLSr.sprite = gloveSps[gloveSpIndex];
                gloveRSr.sprite = gloveSps[gloveSpIndex];
            }

            // The cape follows the glove pattern against obtain_cape_data and the cape sheet.
            if (userData.capeIndex != string.Empty)
            {
                if (int.Parse(userData.capeIndex) >= 0)
                {
                    string[] capeDataChild = userData.obtain_cape_data.Split('\n');
                    if (capeDataChild.Length > 0)
                    {
                        capeSpIndex = int.Parse(capeDataChild[int.Parse(userData.capeIndex)].Split('\t')[0]);
                        capeSr.sprite = capeSps[capeSpIndex];
                    }
                }
                else
                {
                    capeSpIndex = capeSps.Length - 1;
                    capeSr.sprite = capeSps[capeSpIndex];
                }
            }
            else
            {
                capeSpIndex = capeSps.Length - 1;
                capeSr.sprite = capeSps[capeSpIndex];
            }

            nicknameText.text = userData.nickname;
            levelText.text = "lv." + userData.level;
        }
        else
        {
            capeSpIndex = capeSps.Length - 1;
            capeSr.sprite = capeSps[capeSpIndex];
            gloveSpIndex = gloveSps.Length - 1;
            gloveLSr.sprite = gloveSps[gloveSpIndex];
            gloveRSr.sprite = gloveSps[gloveSpIndex];
            maskSr.sprite = nullMaskSp;
            nicknameText.text = string.Empty;
            levelText.text = "lv.0";
        }
    }
}
