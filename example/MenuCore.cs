using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The quest alert updater waits for the change into "NewMenu", so it is made before it, in
        /// the start-up scene under GameManager, whose object is kept.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterMenuCore()
        {
            var loading = builders["Loading"];
            builders["Loading"] = b =>
            {
                loading(b);
                var updater = b.Root("QuestAlertUpdater", "QuestAlertUpdater");
                b.Then(() => updater.transform.SetParent(b.Get("GameManager").transform));
            };
        }

        /// <summary>
        /// The menu's common part: each home map item is a button, and each settings toggle a
        /// button of its own with the image it switches.
        /// </summary>
        static partial void MenuCore(Builder b)
        {
            foreach (var item in b.Get("MenuManager").GetComponentsInChildren<MenuList>(true))
                item.gameObject.AddComponent<Button>();
            var setting = Engine.Objects.First(o => o.name == "SettingCanvas").transform;
            foreach (var type in new[] { "ImageChangeByCondition", "DamageEffectOnOffBtn", "SoundOnOffBtn", "VibrateOnOffBtn" })
                b.Root(type, "Image", "Button", type).transform.SetParent(setting);

            // The overlays the back key closes are shut until something opens them.
            var profile = (UserProfile)b.Get("UserProfile");
            profile.rootCanvas = profile.GetComponent<Canvas>();
            profile.rootCanvas.enabled = false;
            var boxInfo = (BoxInfo)b.Get("BoxInfo");
            boxInfo.boxInfoCanvas = boxInfo.GetComponent<Canvas>();
            boxInfo.boxInfoCanvas.enabled = false;
            var panels = (AllPanelController)b.Get("AllPanelController");
            panels.autoCanvas = b.Get("AutoManager").GetComponent<Canvas>();
            b.Then(() =>
            {
                panels.boxOpenedBackImg.enabled = false;
                foreach (var canvas in panels.GetComponentsInChildren<Canvas>(true)) canvas.enabled = false;
                // The rank labels on the home page are the new menu's; the legacy swiper's are hidden.
                var menu = (NewMenuManager)b.Get("NewMenuManager");
                var home = Engine.Objects.First(o => o.name == "HomeCanvas").transform;
                foreach (Transform t in home)
                    if (t.name.EndsWith("RankTextUi")) t.gameObject.SetActive(false);
                menu.StoryRankTextUi.transform.SetParent(home);
                menu.ChallengeRankTextUi.transform.SetParent(home);
            });
        }

        /// <summary>The quest alert mark sits on the bottom bar's quest tab (slot 7).</summary>
        static partial void MenuQuest(Builder b)
        {
            b.Then(() =>
            {
                var mark = b.Get("QuestManager").transform.Cast<Transform>().First(t => t.name == "alertMark");
                mark.SetParent(Engine.Objects.First(o => o.name == "MenuBtn7").transform);
            });
        }
    }
}
