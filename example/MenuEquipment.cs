using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        const BindingFlags EqFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The Mask, Glove and Cape pages: each swiper clones a cell of its own kind; the labels sit
        /// on the button or panel they belong to, and the bulk-disassemble list on its own canvas,
        /// hidden until clean mode.
        /// </summary>
        static partial void MenuEquipment(Builder b)
        {
            foreach (var (manager, cell) in new[] { ("MaskManager", "MaskList"), ("GloveManager", "GloveList"), ("CapeManager", "CapeList") })
            {
                var m = b.Get(manager);
                typeof(SwiperManagerBase).GetField("swiperListPrefab", EqFlags).SetValue(m, EqCell(cell));
                b.Then(() =>
                {
                    EqUnder(m, "btnBuy", "btnBuyText", "btnBuyNeedCoinText");
                    EqUnder(m, "btnUse", "btnUseText");
                    EqUnder(m, "InfoParent", "InfoBtnBuy", "InfoBtnDeleteGainTokenText", "InfoBtnChangeText", "InfoBtnChangeNeedTrollTokenText",
                        "InfoBtnChangeNeedDiaText", "InfoLevelText", "InfoSkillData", "InfoSkillDistinctData", "InfoChallengeLevel",
                        "InfoLockMark", "InfoSkillIcon", "grade");
                    EqUnder(m, "InfoBtnBuy", "InfoBtnBuyText", "InfoBtnBuyNeedCoinText");
                    EqUnder(m, "changeOptionConfirmAlert", "InfoBtnChangeNeedTrollTokenAlertText");
                    EqUnder(m, "canvasDisassemble", "listDisassembleRoot", "priceClearText");
                    ((Canvas)EqField(m, "canvasDisassemble")).enabled = false;
                });
            }
        }

        static object EqField(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, EqFlags | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            return null;
        }

        static void EqUnder(Component owner, string parent, params string[] children)
        {
            var p = EqField(owner, parent);
            var pt = p is GameObject go ? go.transform : ((Component)p).transform;
            foreach (var child in children)
            {
                var c = EqField(owner, child);
                (c is GameObject cg ? cg.transform : ((Component)c).transform).SetParent(pt);
            }
        }

        /// <summary>A swiper cell asset: an Image (the back shown in clean mode), the cell, a child per reference.</summary>
        static SwiperListBase EqCell(string type)
        {
            var prefab = Engine.CreatePrefab(type);
            prefab.AddComponent<Image>();
            var cell = (SwiperListBase)prefab.AddComponent(Builder.TypeOf(type));
            foreach (var f in cell.GetType().GetFields(EqFlags | BindingFlags.DeclaredOnly))
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(prefab.transform);
                f.SetValue(cell, f.FieldType == typeof(GameObject) ? child : child.AddComponent(f.FieldType));
            }
            ((Image)EqField(cell, "selectImg")).enabled = false; // the sell mark is off until a cell is picked
            return cell;
        }
    }
}
