/*
 * Switches the active deck and sells extra deck slots. SelectDeck stores the index in the static
 * deckIndex and has each equipment manager rebuild and reselect. It then refreshes the tab
 * highlight, saves the deck over the network and resets auto skills. Picking an index beyond
 * maxDeckIndex opens the purchase dialog instead. OpenBuyDeck sets the prices that the two buy
 * methods check before sending a DeckBuy request.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckManager : MonoBehaviour {
    public CanvasGroup[] deckTab;

    public Canvas canvasBuyDeck;

    public Text textNeedDia;
    public Text textNeedToken;

    /// <summary>
    /// Prices shown and checked by the buy methods; OpenBuyDeck overwrites them before each
    /// purchase dialog opens.
    /// </summary>
    private int needDia = 200;
    private int needToken = 500;

    /// <summary>
    /// Static, so the selection outlives this component and is shared with any code that reads
    /// DeckManager.deckIndex.
    /// </summary>
    public static int deckIndex = 0;
    public static int maxDeckIndex = 0;

    public void SelectDeck(int index) {
        // Reselecting the current deck returns at once, skipping the refresh and the network save.
        if (index == deckIndex)
            return;

        if (index > maxDeckIndex) {
            OpenBuyDeck();
            return;
        }

        deckIndex = index;
        SkillManager.Instance.UpdateGrid();
        SkillManager.Instance.SelectCurrentIndex();
        PetManager.Instance.UpdateInit();
        PetManager.Instance.SelectCurrentIndex();
        MaskManager.Instance.UpdateInit();
        MaskManager.Instance.SelectCurrentIndex();
        GameManager.Instance.UiUpdateMask();
        MainManager.Instance.UpdateMask();

        GloveManager.Instance.UpdateInit();
        GloveManager.Instance.SelectCurrentIndex();
        MainManager.Instance.UpdateGlove();
        CapeManager.Instance.UpdateInit();
        CapeManager.Instance.SelectCurrentIndex();
        MainManager.Instance.UpdateCape();

        RuneManager.Instance.UpdateDeck();

        DeckTabUpdate();

        NetworkingManager.Instance.DeckSave();

        AutoManager.Instance.SettingSkills();
    }

    /// <summary>
    /// The selected tab is fully opaque and every other tab is at half alpha; Awake applies this
    /// from the static index.
    /// </summary>
    void DeckTabUpdate() {
        for (int i = 0; i < deckTab.Length; i++) {
            if (deckIndex == i)
                deckTab[i].alpha = 1;
            else
                deckTab[i].alpha = 0.5f;
        }
    }

    void Awake() {
        DeckTabUpdate();
    }

    void OpenBuyDeck() {
        // The first extra deck costs 200 dia or 500 tokens, and any later one costs 500 dia or
        // 1000 tokens.
        if (maxDeckIndex == 0) {
            needDia = 200;
            needToken = 500;
        } else {
            needDia = 500;
            needToken = 1000;
        }

        textNeedDia.text = needDia.ToString("N0");
        textNeedToken.text = needToken.ToString("N0");

        canvasBuyDeck.enabled = true;
    }

    /// <summary>
    /// The dialog closes before the balance check, so a short balance shows the localized alert
    /// with the dialog already shut.
    /// </summary>
    public void BuyDeckByDia() {
        canvasBuyDeck.enabled = false;
        if (GameManager.Instance.Cash < needDia) {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
            return;
        }
        // Passes 0 as the first argument and the dia price as the second; the token purchase uses
        // the reverse order.
        NetworkingManager.Instance.DeckBuy(0, needDia);
    }

    public void BuyDeckByToken() {
        canvasBuyDeck.enabled = false;
        if (GameManager.Instance.TrollToken < needToken) {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(55));
            return;
        }
        NetworkingManager.Instance.DeckBuy(needToken, 0);
    }
}
