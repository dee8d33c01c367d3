/*
 * Sends the back or escape action to whichever UI layer is on top and closes one layer per call.
 * QuitPanel first checks global overlays in a fixed order: quit confirmation, alert, box-opening
 * result, user profile, diamond canvas, box info and mail. It then switches on the current page's
 * GameObject name to close that page's innermost open panel, and falls back to Home or to a parent
 * page when nothing is open. On Home with nothing open, it toggles the quit confirmation. Every
 * referenced panel needs an assigned value, because the checks use them without null tests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AllPanelController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later duplicates remove themselves in Awake.
    /// </summary>
    static AllPanelController instance;

    public static AllPanelController Instance => instance;

    #region Home
    [Space(5), Header("Home")]
    public BoxInfo boxinfo;
    /// <summary>
    /// Also overwritten in Start, with the Canvas on the scene's GetDiaCanvas object.
    /// </summary>
    public Canvas getDiaCanvas;
    public Canvas autoCanvas;

    /// <summary>
    /// An enabled image means a box-opening result is on screen. Together with the back button
    /// below, it decides in QuitPanel between skipping the sequence and clearing the result.
    /// </summary>
    public UnityEngine.UI.Image boxOpenedBackImg;
    public GameObject backBtnFroBoxOpendPanel;
    #endregion Home

    #region Skill
    [Space(5), Header("Skill")]
    public GameObject infoObjForSkill;
    #endregion Skill

    #region Mask
    [Space(5), Header("Mask")]
    public Canvas disassembleCanvasForMask;
    public Canvas confirmCanvasForMask;
    public GameObject infoObjForMask;
    public GameObject disasssembleConfirmObjForMask;
    public GameObject changeOptionObjForMask;    
    #endregion Mask

    #region Glove
    [Space(5), Header("Glove")]
    public Canvas disassembleCanvasForGlove;
    public Canvas confirmCanvasForGlove;
    public GameObject infoObjForGlove;
    public GameObject disasssembleConfirmObjForGlove;
    public GameObject changeOptionObjForGlove;
    #endregion Glove

    #region Cape
    [Space(5), Header("Cape")]
    public Canvas disassembleCanvasForCape;
    public Canvas confirmCanvasForCape;
    public GameObject infoObjForCape;
    public GameObject disasssembleConfirmObjForCape;
    public GameObject changeOptionObjForCape;
    #endregion Cape

    #region Rune
    [Space(5), Header("Rune")]
    public Canvas disassembleCanvasForRune;
    public Canvas confirmCanvasForRune;
    public Canvas mixCanvasForRune;
    public Canvas mixConfirmForRune;
    public GameObject mixAnimForRune;
    public Animator mixAnimator;
    public GameObject mixBackBtnObj;
    #endregion Rune

    #region Clan
    [Space(5), Header("Clan")]
    public Canvas[] clanCanvasGroup;
    #endregion Clan

    #region Pet
    [Space(5), Header("Pet")]
    public Canvas disassembleCanvasForPet;
    public Canvas confirmCanvasForPet;
    public GameObject infoObjForPet;
    public GameObject disasssembleConfirmObjForPet;
    #endregion Pet

    #region Setting
    [Space(5), Header("Setting")]
    public GameObject backAlertObj;
    public GameObject loadAlertObj;
    #endregion Setting

    #region ShopPackage
    [Space(5), Header("ShopPackage")]
    public Canvas infoCanvasForPackage;
    #endregion ShopPackage

    #region Quest
    [Space(5), Header("Quest")]
    public Canvas infoCanvasForQuest;
    #endregion Quest

    #region Story
    [Space(5), Header("Story")]
    public GameObject selectStageLevelObj;
    #endregion Story

    #region Challenge
    [Space(5), Header("Challenge")]
    public GameObject warningObj;
    #endregion Challenge

    #region RankClan
    [Space(5), Header("RankClan")]
    public Canvas clanMemberCanvas;
    #endregion RankClan

    static Dictionary<string, int> ms;

    string pageOfHome = "Home";

    void Awake()
    {
        if (instance)
        {
            // DestroyImmediate removes the duplicate at once, so it never reaches Start and the
            // first instance stays registered.
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Escape key entry point; it behaves exactly like a back press.
    /// </summary>
    public void OnEscKeyDown()
    {
        QuitPanel();
    }

    void Start()
    {
        boxinfo = FindObjectOfType<BoxInfo>();
        getDiaCanvas = FindObjectOfType<GetDiaCanvas>().GetComponent<Canvas>();
    }

    public void OnOffQuitPanel()
    {
        // Flips the quit confirmation panel, so two calls restore its earlier state.
        GameManager.Instance.quitConfirmPanelObj.SetActive(!GameManager.Instance.quitConfirmPanelObj.activeInHierarchy);
    }

    public void SelectHomePage()
    {
        PageManager.Instance.Select(pageOfHome);
    }

    public void QuitPanel()
    {
        // The page name must match the page GameObject's name exactly, because the switch below
        // uses it as its key.
        string pageName = PageManager.Instance.currentPage.gameObject.name;

        // Global overlays are checked from the top-most down. Each branch closes one layer and
        // returns, so repeated presses peel the layers off one at a time.
        if (GameManager.Instance.quitConfirmPanelObj.activeInHierarchy)
        {
            GameManager.Instance.quitConfirmPanelObj.SetActive(false);
            return;
        }

        if(GameManager.Instance.isAlertOn)
        {
            GameManager.Instance.CloseAlert();
            return;
        }

        // If the result image shows but its back button is still hidden, the opening sequence is
        // still running, so a press skips it.
        if (boxOpenedBackImg.enabled && !backBtnFroBoxOpendPanel.activeInHierarchy)
        {
            ObtainMaskManager.Instance.Skip();
            return;
        }

        // Once the back button is visible, a press clears the whole result instead.
        if (backBtnFroBoxOpendPanel.activeInHierarchy)
        {
            ObtainMaskManager.Instance.Clear();
            return;
        }

        if (UserProfile.Instance.rootCanvas.enabled)
        {
            UserProfile.Instance.rootCanvas.enabled = false;
            return;
        }

        if (getDiaCanvas.enabled)
        {
            getDiaCanvas.enabled = false;
            return;
        }
        
        if (boxinfo.boxInfoCanvas.enabled)
        {
            boxinfo.boxInfoCanvas.enabled = false;
            return;
        }
        
        // Mail is closed through MailManager.Close rather than by disabling its canvas here.
        if (MailManager.Instance.canvas.enabled)
        {
            MailManager.Instance.Close();
            return;
        }

        // Page-specific layers: each case closes the innermost open panel and leaves the page only
        // when none is open.
        switch (pageName)
        {
            case "Home":
                // Home has no parent page, so once the auto canvas is closed a back press opens
                // the quit confirmation.
                if (autoCanvas.enabled)
                {
                    autoCanvas.enabled = false;
                }
                else
                {
                    OnOffQuitPanel();
                }
                break;

            case "Skill":
                if (infoObjForSkill.activeInHierarchy)
                {
                    infoObjForSkill.SetActive(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Point":
                // The point reset panel is closed through PointManager, which owns its open state.
                if(PointManager.Instance.IsPointResetPanelOn)
                {
                    PointManager.Instance.ClosePointResetPanel();
                }
                else
                {
                    SelectHomePage();
                }
                break;

            // Checked from the most nested panel outward: option change, disassemble confirm and
            // item info, then the confirm canvas, then disassemble mode. The Glove and Cape cases
            // use the same order.
            case "Mask":
                if (changeOptionObjForMask.activeInHierarchy)
                {
                    changeOptionObjForMask.SetActive(false);
                }
                else if (disasssembleConfirmObjForMask.activeInHierarchy)
                {
                    disasssembleConfirmObjForMask.SetActive(false);
                }
                else if (infoObjForMask.activeInHierarchy)
                {
                    infoObjForMask.SetActive(false);
                }
                else if (confirmCanvasForMask.enabled)
                {
                    confirmCanvasForMask.enabled = false;
                }
                else if (disassembleCanvasForMask.enabled)
                {
                    // Disassemble mode is left through the manager's ToggleClean(false) rather
                    // than by disabling the canvas directly.
                    MaskManager.Instance.ToggleClean(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Glove":
                if (changeOptionObjForGlove.activeInHierarchy)
                {
                    changeOptionObjForGlove.SetActive(false);
                }
                else if(disasssembleConfirmObjForGlove.activeInHierarchy)
                {
                    disasssembleConfirmObjForGlove.SetActive(false);
                }
                else if (infoObjForGlove.activeInHierarchy)
                {
                    infoObjForGlove.SetActive(false);
                }
                else if(confirmCanvasForGlove.enabled)
                {
                    confirmCanvasForGlove.enabled = false;
                }
                else if(disassembleCanvasForGlove.enabled)
                {
                    GloveManager.Instance.ToggleClean(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Cape":
                if (changeOptionObjForCape.activeInHierarchy)
                {
                    changeOptionObjForCape.SetActive(false);
                }
                else if (disasssembleConfirmObjForCape.activeInHierarchy)
                {
                    disasssembleConfirmObjForCape.SetActive(false);
                }
                else if (infoObjForCape.activeInHierarchy)
                {
                    infoObjForCape.SetActive(false);
                }
                else if (confirmCanvasForCape.enabled)
                {
                    confirmCanvasForCape.enabled = false;
                }
                else if (disassembleCanvasForCape.enabled)
                {
                    CapeManager.Instance.ToggleClean(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            // Rune has two flows: disassemble (confirm canvas, then clean mode) and mix
            // (animation, mix confirm, mix canvas), checked in that order.
            case "Rune":
                if (confirmCanvasForRune.enabled)
                {
                    confirmCanvasForRune.enabled = false;
                }
                else if (disassembleCanvasForRune.enabled)
                {
                    RuneManager.Instance.ToggleClean(false);
                }
                else if(mixAnimForRune.activeInHierarchy)
                {
                    // While the mix animation plays with its back button hidden, a press jumps the
                    // animator to its "skip" state. Once the button shows, a press hides the
                    // animation object.
                    if(mixBackBtnObj.activeInHierarchy)
                    {
                        mixAnimForRune.SetActive(false);
                    }
                    else
                    {
                        mixAnimator.Play("skip");
                    }
                }
                else if (mixConfirmForRune.enabled)
                {
                    mixConfirmForRune.enabled = false;
                }
                else if (mixCanvasForRune.enabled)
                {
                    RuneManager.Instance.ToggleMix(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Clan":
                // Records whether a Clan canvas was closed, so that the page is left only when
                // none was open.
                bool isclosed = false;
                foreach(Canvas canvas in clanCanvasGroup)
                {
                    if(canvas.enabled)
                    {
                        isclosed = true;
                        canvas.enabled = false;
                        break;
                    }
                }

                if(!isclosed)
                {
                    SelectHomePage();
                }
                break;

            // The "Supporter" page holds the pet panels, checked in the Mask order but with no
            // option-change panel.
            case "Supporter":
                if (disasssembleConfirmObjForPet.activeInHierarchy)
                {
                    disasssembleConfirmObjForPet.SetActive(false);
                }
                else if (infoObjForPet.activeInHierarchy)
                {
                    infoObjForPet.SetActive(false);
                }
                else if (confirmCanvasForPet.enabled)
                {
                    confirmCanvasForPet.enabled = false;
                }
                else if (disassembleCanvasForPet.enabled)
                {
                    PetManager.Instance.ToggleClean(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Setting":
                if(backAlertObj.activeInHierarchy)
                {
                    backAlertObj.SetActive(false);
                }
                else if(loadAlertObj.activeInHierarchy)
                {
                    loadAlertObj.SetActive(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            // Both sub-pages of Setting return to Setting rather than to Home.
            case "Coupon":
            case "Nickname":
                PageManager.Instance.Select("Setting");
                break;

            case "ShopBox":
                if (boxinfo.boxInfoCanvas.enabled)
                {
                    boxinfo.boxInfoCanvas.enabled = false;
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "ShopPackage":
                if (infoCanvasForPackage.enabled)
                {
                    infoCanvasForPackage.enabled = false;
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Quest":
                if (infoCanvasForQuest.enabled)
                {
                    infoCanvasForQuest.enabled = false;
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Story":
                if (selectStageLevelObj.activeInHierarchy)
                {
                    selectStageLevelObj.SetActive(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "Stage":
                // Stage is reached from Story, so back returns there.
                PageManager.Instance.Select("Story");
                break;

            case "Challenge":
                if (warningObj.activeInHierarchy)
                {
                    warningObj.SetActive(false);
                }
                else
                {
                    SelectHomePage();
                }
                break;

            case "RankClan":
                if(clanMemberCanvas.enabled)
                {
                    clanMemberCanvas.enabled = false;
                }
                else
                {
                    SelectHomePage();
                }
                break;

            default:
                // Any page name not listed, including a renamed page, falls back to Home.
                SelectHomePage();
                break;
        }
    }
}
