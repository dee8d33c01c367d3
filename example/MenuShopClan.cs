/*
 * Fills in the shop and clan pages of the menu scene. Work done directly runs before
 * Builder.WireAll, so it sees only objects that already exist and can record sizes for the wiring
 * pass. Work inside b.Then runs after every reference is filled. That part moves wired objects
 * under the canvas or wrap they belong to, and closes the dialogs. Components added with b.Child
 * inside Then get their strings, lists and serializable classes, but no object references, because
 * Wire does not run again after that point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The diamond and package shops: a card per product, the package info panel.</summary>
        static partial void MenuShop(Builder b)
        {
            // This runs before wiring, so only the six Dia cards made in BuildMenu are found, in
            // child order, and they get ids 0 to 5.
            var dia = b.Get("ShopDiaManager").GetComponentsInChildren<ShopListForPackage>();
            for (int i = 0; i < dia.Length; i++) dia[i].packageId = i;
            var packages = b.Get("ShopPackageManager").GetComponentsInChildren<ShopListForPackage>();
            // Package ids continue after the diamond ones: with six diamond cards, the six package
            // cards get ids 6 to 11.
            for (int i = 0; i < packages.Length; i++) packages[i].packageId = dia.Length + i;
            b.Get("AdsBoostIcon").gameObject.AddComponent(typeof(Button));
            b.Then(() =>
            {
                var boost = (BoostManager)b.Get("BoostManager");
                // Each boost label becomes a child of its own boost object.
                boost.coinBoostText.transform.SetParent(boost.coinBoostObj.transform);
                boost.expBoostText.transform.SetParent(boost.expBoostObj.transform);
                var shop = (ShopPackageManager)b.Get("ShopPackageManager");
                var info = shop.packageInfoCanvas;
                // The package info panel starts closed.
                info.enabled = false;
                // These two children are made after wiring, so their own object reference fields
                // stay unset.
                b.Child(shop.giftBox, "giftBoxImage", "Image");
                b.Child(shop.giftBox, "giftBoxName", "Text");
                // The info labels and the icon, then the gift box and booster objects, all become
                // children of the info canvas.
                foreach (var c in new Component[] { shop.BtnInfoBuyText, shop.infoCoinValue, shop.infoDiaValue, shop.infoMaskTokenValue,
                    shop.infoTitle, shop.delayInfoText, shop.infoIcon })
                    c.transform.SetParent(info.transform);
                foreach (var go in new[] { shop.giftBox, shop.coinBooster, shop.expBooster })
                    go.transform.SetParent(info.transform);
            });
        }

        /// <summary>The clan page: the no-clan and clan views, their dialogs (each a Canvas, closed) and the tip.</summary>
        static partial void MenuClan(Builder b)
        {
            // The Canvas on the same object, which Page added before ClanManager.
            var clan = (ClanManager)b.Get("ClanManager");
            clan.canvas = clan.GetComponent<Canvas>();
            b.Root("ClanTip", "Canvas", "ClanTip");
            // These sizes are recorded before wiring, so ClanTip gets six imgArray elements and
            // ClanManager two input fields, each a new object.
            b.Size("ClanTip", "imgArray", 6);
            b.Size("ClanManager", "clanFoundInputFields", 2);
            b.Then(() =>
            {
                ((ClanTip)b.Get("ClanTip")).GetComponent<Canvas>().enabled = false;
                // A chat row's name label is made when the row is (ChatList.Init).
                clan.chatListPrefab.nameText = null;
                // The wiring pass makes GameObject references inactive, so the no-clan view is
                // switched on here while the clan view stays off.
                clan.noClanWrap.SetActive(true);
                clan.haveClanWrap.SetActive(false);
                // The found dialog takes its labels and the two input fields sized above.
                Under(clan.clanFound, clan.clanFoundMinChallengeLevel, clan.textFoundDia, clan.textFoundToken);
                foreach (var field in clan.clanFoundInputFields) Under(clan.clanFound, field);
                Under(clan.clanSetting, clan.clanSettingName, clan.clanSettingMessage, clan.clanSettingMinChallengeLevel);
                Under(clan.canvasManage, clan.textClanDiaInManage, clan.textExpandPrice, clan.textPriceBuyRune);
                Under(clan.findListCanvas, clan.joinListTransform, clan.findListLoadingPanel.transform, clan.notJoinableClanText.transform);
                // The scroll views are made after wiring, so their reference fields stay unset.
                b.Child(clan.findListCanvas.gameObject, "findScroll", "ScrollRect");
                Under(clan.memberListCanvasForJoinList, clan.memberListForJoinListTransform);
                b.Child(clan.memberListCanvasForJoinList.gameObject, "memberScroll", "ScrollRect");
                Under(clan.inviteCanvas, clan.inviteMbNoInput);
                Under(clan.fireCanvas, clan.fireHint);
                // Every part of the clan view becomes a child of haveClanWrap, so that one object
                // shows or hides all of them.
                foreach (var c in new Component[] { clan.textName, clan.textClanDia, clan.textMark, clan.textMessage, clan.textMemberCount,
                    clan.textRank, clan.textMinChallengeLevel, clan.textFlagDamage, clan.textCoinPlus, clan.textExpPlus,
                    clan.textContributeLevel, clan.textContributeLevelPoint, clan.gageContributeLevelPoint, clan.textRaidLevelHint,
                    clan.textRaidHp, clan.textRaidHpRate, clan.gageRaidHp, clan.textRemainTimeToReset, clan.textRemainTimeToRaid,
                    clan.textRemainDiaToRaid, clan.chatTab, clan.memberTab, clan.chatInput, clan.chatScrollRect, clan.contributeListTf,
                    clan.chatWrap.transform, clan.memberWrap.transform, clan.btnSetting.transform, clan.buttonGoRaid.transform,
                    clan.buttonGoRaidByDia.transform })
                    c.transform.SetParent(clan.haveClanWrap.transform);
                // The chat and member contents go under their wraps. chatWrap is switched on, but
                // it stays hidden while haveClanWrap is inactive.
                clan.chatContent.SetParent(clan.chatWrap.transform);
                clan.memberContent.SetParent(clan.memberWrap.transform);
                clan.chatWrap.SetActive(true);
                // Every clan dialog Canvas starts disabled.
                foreach (var dialog in new[] { clan.clanFound, clan.clanSetting, clan.findListCanvas, clan.memberListCanvasForJoinList,
                    clan.canvasManage, clan.canvasDonate, clan.canvasBuyRuneBox, clan.canvasChangeMark, clan.inviteCanvas, clan.fireCanvas })
                    dialog.enabled = false;
            });
        }

        /// <summary>
        /// Reparents each part under the dialog's transform, in the order given; with no parts it
        /// moves nothing.
        /// </summary>
        static void Under(Canvas dialog, params Component[] parts)
        {
            foreach (var c in parts) c.transform.SetParent(dialog.transform);
        }
    }
}
