/*
 * Builds a scene by name. A registered builder adds root objects and their components, and then a
 * single pass fills every serialized object reference still null, much as loading a saved scene
 * would. Each component gets its null strings, lists, arrays and serializable classes as soon as
 * it is added. The wiring pass then resolves each null reference: a scene reference gets the first
 * scene component of that type or a new child of its owner, and a prefab field gets a new asset.
 * Sizes and prefab marks must be recorded before WireAll, and actions queued with Then run after
 * it in the order queued.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scene files' part: for each scene name the code loads, the root components that scene
    /// holds, then every inspector reference still null is given the scene's object of that type
    /// (a blank new one where there is none), as deserializing the scene would.
    /// </summary>
    public static partial class Scenes
    {
        // Other scenes register here from files of their own ([ModuleInitializer]).
        internal static readonly Dictionary<string, Action<Builder>> builders = new Dictionary<string, Action<Builder>>
        {
            ["NewMenu"] = BuildMenu,
            ["Loading"] = b =>
            {
                b.Root("LocalizeManager", "LocalizeManager");
                foreach (var type in new[] { "GameManager", "NetworkingManager", "TimeCheckManager", "MailManager",
                    "QuestDataManager", "PlayTypeQuestDataManager", "UnityAdsController", "GooglePlayManager",
                    "MadRalvarenRest", "IAPManager", "GoogleAdsManager", "ScreenCheaker", "MemberIdText",
                    "ExpHotTimeChecker", "RuneEffectManager" })
                    b.Root(type, type);
                b.Root("GetDiaCanvas", "Canvas", "GetDiaCanvas");
                b.Root("ServerManager", "ServerManager");
                b.Root("ServerPanel", "ServerPanel");
                // serverChangeBtn's name does not end in Prefab, so it must be marked to get an
                // asset.
                b.Prefab("ServerManager", "serverChangeBtn");
                var panel = b.Root("LanguagePanel", "LanguagePanel");
                foreach (var language in new[] { SystemLanguage.Korean, SystemLanguage.Japanese, SystemLanguage.English,
                    SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional })
                {
                    // One button per language, named by the enum value and added to btnList in
                    // this order. The list exists because Add gives a null serialized list field
                    // an empty list.
                    var btn = (LanguageChangeBtn)b.Child(panel, language.ToString(), "LanguageChangeBtn");
                    btn.language = language;
                    ((LanguagePanel)b.Get("LanguagePanel")).btnList.Add(btn);
                }
                b.Root("LogoScene", "LogoScene");
                b.Root("LoadingManager2", "LoadingManager2");
                ((GooglePlayManager)b.Get("GooglePlayManager")).achievementIds = Enumerable.Range(0, 22).Select(i => "achievement_" + i).ToArray();
                b.Size("GameManager", "bottomMenu", 8);
                b.Size("GameManager", "clanMarkSprites", 10);
                // Once GameManager's references are filled, its alert text and header labels are
                // moved under their panels.
                b.Then(() =>
                {
                    var gm = (GameManager)b.Get("GameManager");
                    gm.alertText.transform.SetParent(gm.alertPanelObj.transform);
                    gm.alertPanelObj.AddComponent<AudioSource>();
                    gm.alertPanelObj.AddComponent<AlertCanvas>();
                    foreach (var c in new Component[] { gm.coinText, gm.cashText, gm.trollTokenText, gm.levelText, gm.maskIcon })
                        c.transform.SetParent(gm.headerCanvas.transform);
                });
            },
        };

        public static void Build(string name)
        {
            var b = new Builder();
            Engine.BeginSceneLoad();
            // The camera is the first registered component, so any Camera reference in the scene
            // resolves to it.
            b.Root("Main Camera", "Camera").tag = "MainCamera";
            // A name with no builder yields a scene holding only the camera.
            if (builders.TryGetValue(name, out var build)) build(b);
            // Wiring runs after the builder so that sizes and prefab marks apply, and before the
            // Then actions so that they see filled references.
            b.WireAll();
            foreach (var then in b.after) then();
            Engine.EndSceneLoad();
        }

        public class Builder
        {
            public readonly List<Action> after = new List<Action>();
            /// <summary>
            /// Scene components in the order added. Get and Make return the first match, and wiring
            /// appends to this list while looping over it.
            /// </summary>
            readonly List<Component> components = new List<Component>();
            /// <summary>
            /// Components on prefab assets or on objects made under them, wired after the scene
            /// with no scene references.
            /// </summary>
            readonly List<Component> prefabs = new List<Component>();
            /// <summary>
            /// Array lengths keyed by runtime type name and field name.
            /// </summary>
            readonly Dictionary<(string, string), int> sizes = new Dictionary<(string, string), int>();
            readonly HashSet<(string, string)> prefabFields = new HashSet<(string, string)>();

            public static Type TypeOf(string name)
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // The name is tried as given, then with UnityEngine and UnityEngine.UI
                    // prefixes; the first assembly with a match wins.
                    var t = a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name);
                    if (t != null) return t;
                }
                // An unknown name throws rather than returning null.
                throw new ArgumentException("no type " + name);
            }

            public GameObject Root(string name, params string[] types)
            {
                var go = new GameObject(name);
                foreach (var t in types) Add(go, TypeOf(t));
                return go;
            }

            public Component Child(GameObject parent, string name, string type)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform);
                return Add(go, TypeOf(type));
            }

            Component Add(GameObject go, Type type)
            {
                // A type already on the object is reused rather than added again, but it is still
                // registered, so the list can hold it twice.
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                components.Add(c);
                WireSerializable(c, 0);
                return c;
            }

            public Component Get(string type)
            {
                var t = TypeOf(type);
                // The first registered instance, subclasses included, or null when there is none.
                return components.FirstOrDefault(c => t.IsInstanceOfType(c));
            }

            /// <summary>Runs once every reference is wired, for what sits under what.</summary>
            public void Then(Action action) => after.Add(action);

            /// <summary>The field holds an asset prefab of its type, not the scene's object.</summary>
            public void Prefab(string type, string field) => prefabFields.Add((type, field));

            /// <summary>The array field gets this many elements (a job indexes them).</summary>
            public void Size(string type, string field, int count) => sizes[(type, field)] = count;

            public void WireAll()
            {
                // Counted loops are used because Wire adds to both lists as they run; new scene
                // components are wired in this same pass.
                for (int i = 0; i < components.Count; i++) Wire(components[i], false);
                for (int i = 0; i < prefabs.Count; i++) Wire(prefabs[i], true);
            }

            static IEnumerable<FieldInfo> Fields(Type type)
            {
                // Walks up the base types, stopping at Unity's own classes. It keeps instance
                // fields that are public or marked [SerializeField], and that are neither readonly
                // nor [NonSerialized].
                for (var t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
                            yield return f;
            }

            /// <summary>Unity gives serialized strings, lists and [Serializable] classes a value.</summary>
            static void WireSerializable(object target, int depth)
            {
                foreach (var f in Fields(target.GetType()))
                {
                    // Only null fields are filled; any set value is kept.
                    if (f.GetValue(target) != null) continue;
                    var t = f.FieldType;
                    if (t == typeof(string)) f.SetValue(target, "");
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                    else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (depth < 3 && t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(t);
                        f.SetValue(target, value);
                        WireSerializable(value, depth + 1);
                    }
                }
            }

            void Wire(Component c, bool inPrefab)
            {
                foreach (var f in Fields(c.GetType()))
                {
                    var t = f.FieldType;
                    var key = (c.GetType().Name, f.Name);
                    // An object array with a registered size is replaced only if it is null or
                    // shorter than that size. Each element is a fresh object named after the field
                    // plus its index, e.g. runeTabArray0 to runeTabArray5 for a size of 6.
                    if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()) && sizes.TryGetValue(key, out int n))
                    {
                        var array = (Array)f.GetValue(c);
                        if (array == null || array.Length < n)
                        {
                            array = Array.CreateInstance(t.GetElementType(), n);
                            for (int i = 0; i < n; i++) array.SetValue(Make(c, f.Name + i, t.GetElementType(), inPrefab, true), i);
                            f.SetValue(c, array);
                        }
                        continue;
                    }
                    // Non-Unity fields and fields holding a live object are skipped. A destroyed
                    // object compares equal to null, so it gets replaced.
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || f.GetValue(c) is UnityEngine.Object o && o != null) continue;
                    // A marked field, or one whose name ends in Prefab or prefab, gets a new asset
                    // holding a component of the field's type, which is wired in the prefab loop.
                    if (prefabFields.Contains(key) || f.Name.EndsWith("Prefab") || f.Name.EndsWith("prefab"))
                    {
                        var asset = Engine.CreatePrefab(f.Name);
                        var pc = asset.AddComponent(t);
                        WireSerializable(pc, 0);
                        prefabs.Add(pc);
                        f.SetValue(c, pc);
                        continue;
                    }
                    f.SetValue(c, Make(c, f.Name, t, inPrefab));
                }
            }

            UnityEngine.Object Make(Component owner, string name, Type t, bool inPrefab, bool fresh = false)
            {
                // own is true for any type outside MonoBehaviour's assembly.
                bool own = t.Assembly != typeof(MonoBehaviour).Assembly;
                // In the scene, own types and Camera reuse the first registered instance; fresh
                // array elements never do.
                if (!inPrefab && !fresh && (own || t == typeof(Camera)))
                {
                    var existing = components.FirstOrDefault(x => t.IsInstanceOfType(x));
                    if (existing != null) return existing;
                }
                // Under a prefab an own-type reference stays null.
                if (inPrefab && own) return null;
                if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return null;
                if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                    return (UnityEngine.Object)Activator.CreateInstance(t, true);
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform);
                if (t == typeof(GameObject))
                {
                    // A GameObject reference becomes an inactive child of its owner, named after
                    // the field.
                    go.SetActive(false);
                    return go;
                }
                if (t == typeof(Transform)) return go.transform;
                var c = Add(go, t);
                // Components made under a prefab move to the prefab list, so Get and scene reuse
                // never return them.
                if (inPrefab) { components.Remove(c); prefabs.Add(c); }
                return c;
            }
        }
    }
}
