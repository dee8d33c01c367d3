/*
 * Builds the "NewMenu" scene with a Builder. It adds the scene-wide managers, each on a root
 * object, and a bottom bar of buttons. It then makes one page per menu area: a Page object with a
 * child Canvas that carries the page's managers. Card children, array sizes and prefab marks are
 * added next, and then the per-area partial methods add their own objects and queue work with
 * Then. All of this runs before Builder.WireAll, so the recorded sizes and prefab marks are in
 * place when the wiring pass fills references.
 */
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"NewMenu": the scene-wide managers, then one Page a page name, each with a Canvas holding its manager.</summary>
        static void BuildMenu(Builder b)
        {
            // One root object per type, named the same as the single component it holds.
            foreach (var type in new[] { "NewMenuManager", "PageManager", "AllPanelController", "BoostManager", "AdsBoostIcon",
                "CafeIcon", "DeckManager", "ObtainMaskManager", "ObjectPoolManager", "BitmapFontManager" })
                b.Root(type, type);
            var main = b.Root("MainManager", "MainManagerContainer", "MainManager");
            b.Root("BoxInfo", "Canvas", "BoxInfo");
            b.Root("UserProfile", "Canvas", "UserProfile");
            // The auto view's Canvas starts disabled, and AutoManager only drops blocks while that
            // Canvas is enabled.
            b.Root("AutoManager", "Canvas", "AutoManager").GetComponent<Canvas>().enabled = false;
            b.Root("Player_AI", "Player_AI");
            var bar = b.Root("BottomBar");
            // Eight Button objects, MenuBtn0 to MenuBtn7, made under BottomBar in sibling order.
            for (int i = 0; i < 8; i++) b.Child(bar, "MenuBtn" + i, "Button");
            Page(b, "Home", "MenuManager");
            Page(b, "Skill", "SkillManager");
            Page(b, "Point", "PointManager");
            Page(b, "Mask", "MaskManager");
            Page(b, "Rune", "RuneManager");
            Page(b, "Supporter", "PetManager");
            Page(b, "Glove", "GloveManager");
            Page(b, "Cape", "CapeManager");
            Page(b, "ShopBox", "ShopBoxManager");
            Page(b, "ShopDia", "ShopDiaManager");
            Page(b, "ShopPackage", "ShopPackageManager");
            // A page with no manager name still gets its Canvas and its Page object.
            Page(b, "RankPersonal");
            Page(b, "RankClan");
            Page(b, "Quest", "QuestManager");
            Page(b, "Challenge", "ChallengeManager");
            Page(b, "Story", "StoryManager");
            Page(b, "Stage", "StageManager");
            Page(b, "Clan", "ClanManager");
            Page(b, "Setting");
            Page(b, "Coupon");
            Page(b, "Nickname", "NickNameManager");

            // Cards go under each manager's own GameObject, which is the page Canvas, named with
            // their index: 10 maps, 5 points, 5 boxes, 6 diamond and 6 package cards.
            for (int i = 0; i < 10; i++) b.Child(b.Get("MenuManager").gameObject, "Map" + i, "MenuList");
            for (int i = 0; i < 5; i++) b.Child(b.Get("PointManager").gameObject, "Point" + i, "PointList");
            for (int i = 0; i < 5; i++) b.Child(b.Get("ShopBoxManager").gameObject, "Box" + i, "ShopListForBox");
            for (int i = 0; i < 6; i++) b.Child(b.Get("ShopDiaManager").gameObject, "Dia" + i, "ShopListForPackage");
            for (int i = 0; i < 6; i++) b.Child(b.Get("ShopPackageManager").gameObject, "Package" + i, "ShopListForPackage");

            // A size is keyed by the component's runtime type name and the field name. It applies
            // only if a component of exactly that type is wired in this build, which then gets
            // that many new elements.
            b.Size("GameManager", "bottomMenu", 8);
            b.Size("PageManager", "charMenuHeaders", 7);
            b.Size("PageManager", "shopMenuHeaders", 3);
            b.Size("PageManager", "rankMenuHeaders", 2);
            b.Size("ShopPackageManager", "spriteArray", 6);
            b.Size("RuneManager", "mixedRunes", 3);
            b.Size("RuneManager", "runeTabArray", 6);
            b.Size("RuneManager", "moutingArray", 5);
            b.Size("RuneManager", "filterTabsForMix", 4);
            b.Size("RuneManager", "totalInfoTextArray", 5);
            b.Size("AutoManager", "skillIcons", 5);
            b.Size("SkillManager", "usedSkillImages", 5);
            b.Size("StoryManager", "mapNameTexts", 10);
            b.Size("StoryManager", "mapLocks", 10);
            // These fields get a new asset with a component of the field's type rather than the
            // scene's object.
            foreach (var swiper in new[] { "MaskManager", "GloveManager", "CapeManager", "PetManager", "StageManager", "ChallengeManager" })
                b.Prefab(swiper, "swiperListPrefab");
            b.Prefab("RuneManager", "runeListPrefab");
            // The areas' Then actions run after wiring, in the order these calls queue them.
            MenuCore(b); MenuEquipment(b); MenuRune(b); MenuDeck(b); MenuShop(b); MenuQuest(b); MenuClan(b); MenuBattle(b); MenuChallenge(b);
        }

        // Each area adds what its pages need in a file of its own.
        static partial void MenuCore(Builder b);
        static partial void MenuEquipment(Builder b);
        static partial void MenuRune(Builder b);
        static partial void MenuDeck(Builder b);
        static partial void MenuShop(Builder b);
        static partial void MenuQuest(Builder b);
        static partial void MenuClan(Builder b);
        static partial void MenuBattle(Builder b);
        static partial void MenuChallenge(Builder b);

        /// <summary>A page: its GameObject carries the name PageManager looks it up by; its Canvas holds the managers.</summary>
        static void Page(Builder b, string name, params string[] managers)
        {
            // The Canvas is listed first, so it is already on the object when each manager is
            // added. The object's name is the page name plus "Canvas".
            var canvas = b.Root(name + "Canvas", new[] { "Canvas" }.Concat(managers).ToArray());
            // Only the Home page's Canvas is enabled at start.
            canvas.GetComponent<Canvas>().enabled = name == "Home";
            var page = (Page)b.Root(name, "Page").GetComponent<Page>();
            page.rootCanvases = new[] { canvas.GetComponent<Canvas>() };
            canvas.transform.SetParent(page.transform); // the managers' SelectCurrentIndex compare their parent's name to the page's
        }
    }
}
