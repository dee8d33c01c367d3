/*
 * Fills in the story menu and the hero in the scene being built. StoryManager gets one button per
 * story map, and each click opens the map for the current difficulty and calls
 * StageManager.Setting. DifficultyManager gets one DifficultyList and one blank icon per
 * EDifficulty value. StageManager gets a stage cell prefab, and the damage number gets its sound.
 * Hero then gives MainManager an animator, a body, two cameras, hitboxes and the prefabs its
 * skills clone, writing named fields through StoryParts.Set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The story side of the menu: the Story page's map buttons and difficulty choice, the Stage
        /// page's stage cells, and the hero (MainManager, kept across scenes) with its cameras, body,
        /// hitboxes and the skill effects it clones.
        /// </summary>
        static partial void MenuBattle(Builder b)
        {
            var story = b.Get("StoryManager");
            var names = new Text[Const.STORY_COUNT];
            var locks = new GameObject[Const.STORY_COUNT];
            for (int i = 0; i < Const.STORY_COUNT; i++)
            {
                var button = (Button)b.Child(story.gameObject, "StoryMap" + i, "Button");
                names[i] = (Text)b.Child(button.gameObject, "mapName" + i, "Text");
                locks[i] = new GameObject("lock" + i);
                locks[i].transform.SetParent(button.transform);
                // Copied on each pass; otherwise every listener would share i and see STORY_COUNT
                // once the loop ends.
                int n = i;
                // A map button opens that map of the chosen difficulty on the Stage page, which lists its stages.
                button.onClick.AddListener(() =>
                {
                    // The map id is difficulty times STORY_COUNT plus the button index. Were
                    // STORY_COUNT 5, difficulty value 2 and button 3 would give map 13.
                    MenuManager.Instance.GoMap((int)DifficultyManager.Instance.CurrentDifficulty * Const.STORY_COUNT + n);
                    StageManager.Instance.Setting();
                });
            }
            // Both arrays are indexed by map, so name i and lock i belong to button StoryMap{i}.
            StoryParts.Set(story, "mapNameTexts", names);
            StoryParts.Set(story, "mapLocks", locks);

            var difficulty = b.Child(story.gameObject, "Difficulty", "DifficultyManager");
            b.Child(story.gameObject, "DifficultyBtn", "DifficultyBtn");
            var lists = new List<DifficultyList>();
            var icons = new List<Sprite>();
            // Enum.GetValues yields values in numeric order, and each pass adds one list and one
            // icon, so lists[k] and icons[k] are the same difficulty.
            foreach (EDifficulty d in Enum.GetValues(typeof(EDifficulty)))
            {
                var list = (DifficultyList)b.Child(story.gameObject, d.ToString(), "DifficultyList");
                StoryParts.Set(list, "difficulty", d);
                StoryParts.Set(list, "selectedColor", Color.white);
                StoryParts.Set(list, "unselectedColor", Color.gray);
                lists.Add(list);
                // The true flag lets Activator use a non-public constructor.
                icons.Add((Sprite)Activator.CreateInstance(typeof(Sprite), true));
            }
            StoryParts.Set(difficulty, "difficultyLists", lists);
            StoryParts.Set(difficulty, "difficultyIcons", icons);

            var cell = Engine.CreatePrefab("stageList");
            cell.AddComponent<Text>();
            // swiperListPrefab gets the StageList component of a new prefab that also carries a
            // Text.
            StoryParts.Set(b.Get("StageManager"), "swiperListPrefab", cell.AddComponent<StageList>());

            // The damage number's death sound is the prefab's own AudioSource.
            var number = Resources.Load<DamageNumber>("Prefab/number_p");
            StoryParts.Set(number, "audioDie", number.GetComponent<AudioSource>());

            Hero(b, (MainManager)b.Get("MainManager"));
        }

        static void Hero(Builder b, MainManager m)
        {
            var root = m.gameObject;
            root.AddComponent<Animator>();
            var hero = b.Child(root, "charactor", "MainChar").gameObject;
            // Gravity is off so the body does not fall under 2D physics.
            hero.AddComponent<Rigidbody2D>().gravityScale = 0;
            hero.AddComponent<GenFragment>();
            var cameras = new Camera[2];
            for (int i = 0; i < 2; i++)
            {
                var go = new GameObject(i == 0 ? "shakeCamera" : "unshakeCamera");
                go.transform.SetParent(root.transform);
                cameras[i] = go.AddComponent<Camera>();
            }
            // Only the first camera is tagged MainCamera and left enabled. mainCamera and
            // shakeCamera are that same camera; unshakeCamera is the second, disabled one.
            cameras[0].tag = "MainCamera";
            cameras[1].enabled = false;
            m.mainCamera = m.shakeCamera = cameras[0];
            m.unshakeCamera = cameras[1];

            // Hitboxes the hero's clips switch on: local x is forward (the hero's x scale is minus its facing).
            var clips = root.AddComponent<HeroClips>();
            clips.attack = StoryParts.Hitbox(hero, "attack", "", new Vector2(2.4f, 3), -1.2f);
            clips.downattack = StoryParts.Hitbox(hero, "downattack", "downattack", new Vector2(4, 3), -1f);
            clips.dash = StoryParts.Hitbox(hero, "dash", "dash", new Vector2(8.5f, 3), 4f);
            clips.laser = StoryParts.Hitbox(hero, "laser", "laser", new Vector2(16, 1.5f), -8f);
            clips.wheel = StoryParts.Hitbox(hero, "wheel", "windStorm", new Vector2(3, 3), 0);
            clips.golemAttack = StoryParts.Hitbox(hero, "golemAttack", "summon", new Vector2(3, 3), -1.5f);
            // HeroClips and MainManager hold the same golem hitbox object.
            StoryParts.Set(m, "golemAttack", clips.golemAttack);
            StoryParts.Set(m, "adogen", StoryParts.Hitbox(hero, "adogen", "adogen", new Vector2(8, 2), -4.5f));
            StoryParts.Set(m, "adogen2", StoryParts.Hitbox(hero, "adogen2", "adogen", new Vector2(12, 3), -6.5f));
            var onepun = StoryParts.Hitbox(hero, "onepunObj", "onepun", new Vector2(4, 3), -2f);
            var onepun2 = StoryParts.Hitbox(hero, "onepunObj2", "onepun", new Vector2(6, 4), -3f);
            // Only the second one-punch box gets Onepun2Unit. MainManager gets both objects and
            // each one's Attack.
            onepun2.AddComponent<Onepun2Unit>();
            StoryParts.Set(m, "onepunObj", onepun);
            StoryParts.Set(m, "onepunObj2", onepun2);
            StoryParts.Set(m, "onepun", onepun.GetComponent<Attack>());
            StoryParts.Set(m, "onepun2", onepun2.GetComponent<Attack>());
            // Baldo's clip shows its effect on the hero; the cut is a stretched clone of it.
            var baldo = StoryParts.Hitbox(hero, "baldoEffect", "baldo", new Vector2(2.5f, 2), 0);
            StoryParts.Effect(baldo, 0.5f, 0);
            m.baldoEffectObj = baldo;
            // This second baldo effect hangs from root rather than from the body, so it does not
            // take the body's x scale (its facing) as the first does.
            m.baldo2EffectObj = StoryParts.Effect(StoryParts.Hitbox(root, "baldo2Effect", "baldo", new Vector2(10, 2), 0), 0.5f, 0).gameObject;
            foreach (var field in new[] { "daggerstorm", "daggerstorm2" })
            {
                // Each dagger storm hangs from root. The MainManager field of the same name gets
                // its Animator rather than the object, and its effect ends with "Hide".
                var dagger = StoryParts.Hitbox(root, field, "daggerstorm", new Vector2(4, 7), 0);
                dagger.AddComponent<DaggerStorm>();
                StoryParts.Effect(dagger, 1.5f, 0.25f).endMessage = "Hide";
                StoryParts.Set(m, field, dagger.AddComponent<Animator>());
            }

            // What the skills clone: (field, skill id, size, seconds alive (0: its caster removes it), seconds between hits, y).
            foreach (var (field, id, w, h, life, every, y) in new[]
            {
                ("boom", "스카이폴", 1.5f, 1.5f, 2f, 0f, 0f), ("boom2", "스카이폴", 2f, 2f, 2f, 0f, 0f),
                ("blackhole", "블랙홀", 6f, 4f, 0f, 0.5f, -2f), ("blackhole2", "블랙홀", 8f, 5f, 0f, 0.5f, -2f),
                ("skillRift", "rift", 3f, 4f, 1.5f, 0.3f, -3f), ("skillRift2", "rift", 4f, 5f, 1.5f, 0.3f, -3f), ("skillRiftRune", "rift", 3f, 4f, 1.5f, 0.3f, -3f),
                ("flagObj", "flag", 4f, 3f, 4f, 0.5f, 0f), ("fire", "fire", 3f, 3f, 0.5f, 0f, 0f), ("fire2", "fire", 4f, 3f, 0.5f, 0f, 0f),
                ("poisonCloud", "poisoncloud", 4f, 3f, 5f, 0.5f, 0f), ("poisonCloud2", "poisoncloud", 6f, 4f, 5f, 0.5f, 0f),
                ("fireWalkUnit", "firewalk", 1.5f, 2f, 3f, 0.5f, 0f), ("fireWalkUnit2", "firewalk", 2f, 2f, 3f, 0.5f, 0f),
                ("laser2Unit", "laser", 1.5f, 10f, 1f, 0.2f, 0f), ("arguObj", "argu", 3f, 3f, 0.3f, 0f, 0f),
                ("hellHoundObj", "hellhound", 3f, 2f, 2f, 0.3f, 0f), ("hellHound2Obj", "hellhound", 4f, 3f, 2f, 0.3f, 0f),
            })
            {
                // Each row makes a prefab named after the MainManager field it fills, placed at
                // height y.
                var go = Engine.CreatePrefab(field);
                go.transform.position = new Vector3(0, y, 0);
                go.AddComponent<Animator>();
                // The hound's bites are children of it.
                var hits = field.StartsWith("hellHound") ? StoryParts.Child(go, "bite") : go;
                // The collider and Attack go on the hit object, while the timing goes on the
                // prefab. For example, blackhole gets a 6 by 4 box 2 units down, hits every 0.5 s,
                // and stays until its caster removes it.
                hits.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
                hits.AddComponent<Attack>().skillname = id;
                StoryParts.Effect(go, life, every);
                // Only the boom prefabs get a Rigidbody2D, with the default gravity scale rather
                // than the hero's zero.
                if (field.StartsWith("boom")) go.AddComponent<Rigidbody2D>();
                StoryParts.Set(m, field, go);
            }
            foreach (var field in new[] { "tornado", "tornado2" })
            {
                var go = Engine.CreatePrefab(field);
                go.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
                go.AddComponent<Attack>().skillname = "토네이도";
                // The tornado fields take the Tornado component rather than the GameObject, and
                // these prefabs get no effect timing.
                StoryParts.Set(m, field, go.AddComponent<Tornado>());
            }
        }
    }
}
