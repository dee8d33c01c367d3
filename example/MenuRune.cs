using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The "Supporter" and "Rune" pages: the pet card prefab, the pets beside the character, the
        /// rune tabs and slots in sibling order, and the clean/mix canvases shut until opened.
        /// </summary>
        static partial void MenuRune(Builder b)
        {
            // The pet carousel clones a PetList card (an asset), whose back Image PetList.Awake reads.
            var card = b.Child(Engine.CreatePrefab("PetListPrefab"), "PetList", "PetList");
            card.gameObject.AddComponent<Image>();
            typeof(SwiperManagerBase).GetField("swiperListPrefab", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(b.Get("PetManager"), card);

            // One pet object a pet table row, in row order (PetIngameManager matches Index to position).
            var ingame = b.Root("PetIngameManager", "PetIngameManager");
            var pets = new List<GameObject>();
            foreach (var kind in new[] { "Pet_Bocksu", "Pet_Gamegi", "Pet_Muckbo", "Pet_Plant", "Pet_Woolbo" })
            {
                var go = new GameObject(kind);
                go.transform.SetParent(ingame.transform);
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<Animator>();
                go.AddComponent(Builder.TypeOf(kind));
                pets.Add(go);
            }
            var pim = ingame.GetComponent<PetIngameManager>();
            pim.petObjs = pets.ToArray();
            // currentPet is set by Setting, not in the scene: no blank pet in its place.
            b.Then(() => { UnityEngine.Object.DestroyImmediate(pim.currentPet.gameObject); pim.currentPet = null; });

            b.Then(() =>
            {
                // The card's selection mark is off until clean mode picks the card.
                ((PetList)card).selectImg.enabled = false;
                var pet = (PetManager)b.Get("PetManager");
                pet.canvasDisassemble.enabled = false;
                pet.listDisassembleRoot.SetParent(pet.canvasDisassemble.transform);
                pet.priceClearText.transform.SetParent(pet.canvasDisassemble.transform);
                var info = (GameObject)typeof(PetManager).GetField("InfoParent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pet);
                foreach (var name in new[] { "InfoLevelText", "InfoSkillIcon", "grade", "InfoBtnDeleteGainTokenText", "InfoPetData" })
                    ((Component)typeof(PetManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pet)).transform.SetParent(info.transform);

                var rune = (RuneManager)b.Get("RuneManager");
                // A tab's sibling index is its tab number, a slot's its rune type.
                var tabs = new GameObject("Tabs").transform;
                tabs.SetParent(rune.transform);
                foreach (var tab in rune.runeTabArray)
                {
                    tab.transform.SetParent(tabs);
                    tab.gameObject.AddComponent<CanvasGroup>();
                }
                var slots = new GameObject("Slots").transform;
                slots.SetParent(rune.transform);
                foreach (var slot in rune.moutingArray)
                {
                    slot.transform.SetParent(slots);
                    slot.gameObject.AddComponent<CanvasGroup>();
                }
                new GameObject("Text").AddComponent<Text>().transform.SetParent(rune.runeMoutingBtn.transform);
                rune.mixAnim.AddComponent<Animator>();
                foreach (var t in new Component[] { rune.newRuneIcon, rune.newRuneName, rune.newRuneInfo, rune.newRuneGrade, rune.newRuneType })
                    t.transform.SetParent(rune.mixAnim.transform);

                rune.canvasDisassemble.enabled = false;
                rune.listDisassembleRoot.SetParent(rune.canvasDisassemble.transform);
                rune.priceClearText.transform.SetParent(rune.canvasDisassemble.transform);
                rune.canvasMix.enabled = false;
                foreach (var t in new Component[] { rune.listMixRoot, rune.mixHint, rune.mixNeedMaskToken, rune.mixNeedDia, rune.btnMix.transform, rune.btnMixDia.transform })
                    t.transform.SetParent(rune.canvasMix.transform);
                foreach (var t in rune.filterTabsForMix)
                    t.transform.SetParent(rune.canvasMix.transform);
                rune.canvasMixConfirm.enabled = false;
            });
        }
    }
}
