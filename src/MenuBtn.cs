/*
 * Menu button that, depending on its flags, opens the quit confirmation, tries the challenge page
 * or loads sceneName, and that highlights itself whenever the active scene changes to sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuBtn : MonoBehaviour {

    public string sceneName;
    public bool isChallenge;
    public bool isQuit;
    public GameObject bottomBarObj;
    public Text titleText;
    public Animator anim;
	
	void Start () {
        // isQuit takes precedence over isChallenge, and only one click listener is added.
        if (isQuit) {
            GetComponent<Button>().onClick.AddListener(delegate {
                GameManager.Instance.quitConfirmPanelObj.SetActive(true);
            });
        }
        else if (isChallenge) {
            GetComponent<Button>().onClick.AddListener(GoChallenge);
        }
        else {
            GetComponent<Button>().onClick.AddListener(LoadScene);
        }

        // The highlight follows later scene changes only; Start does not set it for the current
        // scene.
        SceneManager.activeSceneChanged += delegate(Scene arg0, Scene arg1) {
            OnOffBtn(arg1.name.Equals(sceneName));
        };
	}

    void OnOffBtn(bool isOn) {
        if (bottomBarObj) {
            bottomBarObj.SetActive(isOn);
        }

        if (titleText) {
            if (isOn) {
                titleText.color = Color.white;
            }
            else {
                titleText.color = Color.gray;
            }
        }

        if (anim) {
            anim.enabled = isOn;
        }
    }

    public void LoadScene() {
        // Clicking while already in sceneName does nothing, so the scene is not reloaded.
        if (SceneManager.GetActiveScene().name.Equals(sceneName)) {
            return;
        }
        SceneManager.LoadScene(sceneName);
    }

    public void GoChallenge() {
        if (SceneManager.GetActiveScene().name.Equals(sceneName)) {
            return;
        }
        // While challenge is locked, an alert with localized text 203 plays instead of opening the
        // page.
        if (!DataMap.isChallengeableGetMask) {
            GameManager.Instance.audioAlert.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(203));
        }
        else {
            GameManager.Instance.audioClick.Play();
            PageManager.Instance.Select("Challenge");    
        }
    }
}
