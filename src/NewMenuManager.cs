/*
 * Sets up the menu scene: Awake fills the story and challenge rank labels, Start runs delayed
 * checks (nickname prompt, BGM, a one-time notice popup, tutorial, a pending mask save), and
 * Update forwards the Escape key to AllPanelController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewMenuManager : MonoBehaviour {
    
    static public bool noticeOn = false;
    public Text StoryRankTextUi;
    public Text ChallengeRankTextUi;
	
	void Awake() {
        // A rank of -1, or a locked challenge mode, shows localized text 224 instead of a rank.
        if (!DataMap.isChallengeableGetMask) {
            ChallengeRankTextUi.text = LocalizeManager.instance.GetString(224);
        }
        else if (GameManager.Instance.ChallengeRank != -1) {
            // The percentage is rank / TotalUserNum * 100 to two decimals, so rank 50 of 2000
            // users gives 2.50; the rank itself is shown with digit grouping, e.g. 1,234.
            ChallengeRankTextUi.text = string.Format(LocalizeManager.instance.GetString(214),
                                               (((float)GameManager.Instance.ChallengeRank/(float)GameManager.Instance.TotalUserNum)*100).ToString("N2"),
                                               string.Format(LocalizeManager.instance.GetString(201), GameManager.Instance.ChallengeRank.ToString("N0")));
        }
        else {
            ChallengeRankTextUi.text = LocalizeManager.instance.GetString(224);
        }
        if (GameManager.Instance.StoryRank != -1) {
            StoryRankTextUi.text = string.Format(LocalizeManager.instance.GetString(214),
                                               (((float)GameManager.Instance.StoryRank/(float)GameManager.Instance.TotalUserNum)*100).ToString("N2"),
                                               string.Format(LocalizeManager.instance.GetString(201), GameManager.Instance.StoryRank.ToString("N0")));
        }
        else {
            StoryRankTextUi.text = LocalizeManager.instance.GetString(224);
        }
    }

	IEnumerator Start () {
        // This first yield moves the checks below to the next frame.
        yield return null;

        if (string.IsNullOrEmpty(GameManager.Instance.nickname) && DataMap.CurrentMap.CurrentStageIndex > 5) {
            PageManager.Instance.Select("Nickname");
        }

        GameManager.Instance.BgmNormal();

        // noticeOn is static, so the notice popup shows only on the first menu visit of each app
        // run.
        if (!noticeOn) {
            noticeOn = true;
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("notice");
        }

	    GameManager.Instance.TutorialCheckInMenuScene();

        yield return null;

        // A changed mask option is saved once and the flag is cleared; the other save arguments
        // are all zero.
        if (DataObtainMask.isChangedMaskOption) {
            DataObtainMask.isChangedMaskOption = false;
            NetworkingManager.Instance.SaveObtainMaskAndBox(0L, 0, 0, ScottGarland.BigInteger.zero, 0L, 0, 0);
        }
    }


    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            AllPanelController.Instance.OnEscKeyDown();
        }
    }

    public void OpenAutoView() {
        AutoManager.Instance.GetComponent<Canvas>().enabled = true;
    }
}
