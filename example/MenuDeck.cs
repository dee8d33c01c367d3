using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Decks, skills, stat points, the box shop, the box-open reveal, box info and the mail list.
        /// </summary>
        static partial void MenuDeck(Builder b)
        {
            var deck = (DeckManager)b.Get("DeckManager");
            var buy = (Canvas)b.Child(deck.gameObject, "BuyDeck", "Canvas");
            buy.enabled = false;
            deck.canvasBuyDeck = buy;
            deck.textNeedDia = (Text)b.Child(buy.gameObject, "textNeedDia", "Text");
            deck.textNeedToken = (Text)b.Child(buy.gameObject, "textNeedToken", "Text");
            b.Size("DeckManager", "deckTab", 3);

            // The shop cards, in ShopBoxManager.boxIdArray's order.
            int[] boxIds = { 5, 1, 2, 3, 4 };
            var cards = b.Get("ShopBoxManager").GetComponentsInChildren<ShopListForBox>();
            for (int i = 0; i < cards.Length; i++) cards[i].boxId = boxIds[i];

            var info = (BoxInfo)b.Get("BoxInfo");
            info.boxInfoCanvas = info.GetComponent<Canvas>();
            info.boxInfoCanvas.enabled = false;

            // The reveal is played by its animator.
            b.Get("ObtainMaskManager").gameObject.AddComponent<Animator>();

            b.Then(() =>
            {
                // A card's icon fades through its CanvasGroup.
                foreach (var card in b.Get("PointManager").GetComponentsInChildren<PointList>())
                {
                    var icon = (Image)typeof(PointList).GetField("skillIcon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(card);
                    icon.gameObject.AddComponent<CanvasGroup>();
                }
                // The mail list shows inside the mail canvas (MailManager is kept from the start-up scene).
                var mail = MailManager.Instance;
                if (mail != null && mail.mailListTf.parent != mail.canvas.transform)
                    mail.mailListTf.SetParent(mail.canvas.transform);
            });
        }
    }
}
