/*
 * Routes page selection by name. Pages register under their GameObject names, and Select closes
 * the mail window, sets the bottom-menu highlight and selects the page. The Character, Shop and
 * Rank entries resolve to the last tab chosen in their group. That last tab, the bottom index and
 * a pending page name live in static fields, so they outlive this component. RegistNextSelect
 * stores a name that a later PlayRegisted call selects once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PageManager : MonoBehaviour 
{
    private Dictionary<string, Page> pageDic = new Dictionary<string, Page>();
    /// <summary>
    /// Each array's order must match the matching header array, since a tab's position here is used
    /// as the header index.
    /// </summary>
    private string[] pageNamesInCharacter = { "Skill", "Point", "Mask", "Rune", "Supporter","Glove","Cape" };
    private string[] pageNamesInShop = { "ShopBox", "ShopDia", "ShopPackage" };
    private string[] pageNamesInRank = { "RankPersonal", "RankClan" };
    public CanvasGroup[] charMenuHeaders;
    public CanvasGroup[] shopMenuHeaders;
    public CanvasGroup[] rankMenuHeaders;
    public Page currentPage;
    public int currentCharHeaderIndex;
    public int currentShopHeaderIndex;
    public int currentRankHeaderIndex;
    /// <summary>
    /// -1 means no bottom button is highlighted; SelectBottom clears the old highlight before
    /// setting the new one.
    /// </summary>
    public static int bottomIndex = 0;
    private static string registPage;

    private static PageManager instance;
    private static Page currentSelectPage;
    private static string prevPageShop = "ShopBox";
    private static string prevPageCharacter = "Skill";
    private static string prevPageRank = "RankPersonal";

    private static Dictionary<string, int> zo;
    public static PageManager Instance { get { return instance; } }

    void Awake()
    {
        // Only the first instance becomes Instance; later ones stay alive but are not reachable
        // through it.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Regist(Page p)
    {
        // Dictionary.Add throws on a duplicate key, so every Page needs a unique GameObject name.
        pageDic.Add(p.name, p);
    }

    private void SelectBottom(int index)
    {
        // Example: going from bottom 1 to 2 turns off bottomMenu[1] and turns on bottomMenu[2];
        // passing -1 only turns the old one off.
        if (bottomIndex >= 0)
            GameManager.Instance.bottomMenu[bottomIndex].BottomActive(false);
        bottomIndex = index;
        if (index >= 0)
            GameManager.Instance.bottomMenu[bottomIndex].BottomActive(true);
    }

    public static void RegistNextSelect(string pageName)
    {
        registPage = pageName;
    }

    public void PlayRegisted()
    {
        if (!string.IsNullOrEmpty(registPage))
        {
            Select(registPage);
            // Cleared after use so the pending page is selected only once.
            registPage = null;
        }
    }

    public void Select(string pageName)
    {
        MailManager.Instance.Close();
        switch (pageName)
        {
            case "Home":
                SelectBottom(0);
                pageDic[pageName].Select();
                break;
            case "Character":
                // Recurses with the remembered tab name, which is handled by the default branch
                // below. Example: "Shop" with "ShopDia" remembered highlights shop header 1 and
                // bottom button 2.
                Select(prevPageCharacter);
                break;
            case "Shop":
                Select(prevPageShop);
                break;
            case "Rank":
                Select(prevPageRank);
                break;

            case "Quest":
                SelectBottom(7);
                pageDic[pageName].Select();
                break;
            case "Challenge":
                SelectBottom(5);
                pageDic[pageName].Select();
                break;
            case "Story":
                SelectBottom(6);
                pageDic[pageName].Select();
                break;
            case "Stage":
                SelectBottom(6);
                pageDic[pageName].Select();
                break;
            case "Clan":
                SelectBottom(3);
                pageDic[pageName].Select();
                break;

            default:
                // Group tabs dim the previous header (0.5 for character, 0.2 for shop and rank),
                // highlight the new one and remember it for the group entry.
                for (int i = 0; i < pageNamesInCharacter.Length; i++)
                {
                    if (pageNamesInCharacter[i] == pageName)
                    {
                        charMenuHeaders[currentCharHeaderIndex].alpha = 0.5f;
                        currentCharHeaderIndex = i;
                        charMenuHeaders[currentCharHeaderIndex].alpha = 1f;
                        SelectBottom(1);
                        prevPageCharacter = pageName;
                        pageDic[pageName].Select();
                        return;
                    }
                }

                for (int i = 0; i < pageNamesInShop.Length; i++)
                {
                    if (pageNamesInShop[i] == pageName)
                    {
                        shopMenuHeaders[currentShopHeaderIndex].alpha = 0.2f;
                        currentShopHeaderIndex = i;
                        shopMenuHeaders[currentShopHeaderIndex].alpha = 1f;
                        SelectBottom(2);
                        prevPageShop = pageName;
                        pageDic[pageName].Select();
                        return;
                    }
                }

                for (int i = 0; i < pageNamesInRank.Length; i++)
                {
                    if (pageNamesInRank[i] == pageName)
                    {
                        rankMenuHeaders[currentRankHeaderIndex].alpha = 0.2f;
                        currentRankHeaderIndex = i;
                        rankMenuHeaders[currentRankHeaderIndex].alpha = 1f;
                        // Rank tabs clear the bottom highlight instead of setting one.
                        SelectBottom(-1);
                        prevPageRank = pageName;
                        pageDic[pageName].Select();
                        return;
                    }
                }

                // Any other registered page clears the bottom highlight; an unregistered name
                // makes the dictionary lookup throw.
                SelectBottom(-1);
                pageDic[pageName].Select();
                break;
        }
    }
}
