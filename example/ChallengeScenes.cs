// The challenge, clan raid, training and defense scenes; ClipEvent stands in for an animation clip's event.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The challenge, clan raid, training and defense scenes. The defense stage's scene is named by
        /// its stage's type, as GameManager.StartStory loads it.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterChallengeScenes()
        {
            builders["MainChallenge"] = BuildMainChallenge;
            builders["ClanAttack"] = BuildClanAttack;
            builders["TrainingAttack"] = BuildTrainingAttack;
            builders["Defense"] = BuildDefense;
            // The Play Games boards: 0 story stages cleared, 1 best challenge level.
            var loading = builders["Loading"];
            builders["Loading"] = b =>
            {
                loading(b);
                ((GooglePlayManager)b.Get("GooglePlayManager")).leaderboardIds = new[] { "leaderboard_0", "leaderboard_1" };
            };
        }

        /// <summary>
        /// The boss for each challenge type (DataChallenge.CurrentType): plain, then one with each
        /// behaviour. Its box counter plays "Danger" at the box limit; the clip ends the match.
        /// </summary>
        static void BuildMainChallenge(Builder b)
        {
            var m = ChallengeParts.Match<MainChallengeManager>(b, MapType.Challenge, "Animator");
            var small = ChallengeParts.BossPrefab("boss_small", 0.6f);
            var divide = ChallengeParts.BossPrefab("boss_divide", 1f, typeof(BossDivide));
            var divider = divide.GetComponent<BossDivide>();
            ChallengeParts.Set(divider, "dividePrefab", small);
            ChallengeParts.Set(divider, "divideCount", 2);
            var fly = ChallengeParts.BossPrefab("boss_fly", 1f, typeof(BossFly));
            fly.GetComponent<Rigidbody2D>().gravityScale = 0;
            var onTime = ChallengeParts.BossPrefab("boss_make_on_time", 1f, typeof(BossMakeBlockOnTime));
            onTime.GetComponent<BossMakeBlockOnTime>().makeCount = 2;
            var recovery = ChallengeParts.BossPrefab("boss_recovery", 1f, typeof(BossRecovery));
            ChallengeParts.Event(recovery.gameObject, "heal", 1f, "Heal");
            ChallengeParts.Set(m, "bossArray", new[]
            {
                ChallengeParts.BossPrefab("boss", 1f),
                ChallengeParts.BossPrefab("boss_dash", 1f, typeof(BossDash)),
                divide,
                fly,
                ChallengeParts.BossPrefab("boss_make_on_damaged", 1f, typeof(BossMakeBlockOnDamaged)),
                onTime,
                ChallengeParts.BossPrefab("boss_make_many", 1f, typeof(BossMakeManyBlock)),
                recovery,
                ChallengeParts.BossPrefab("boss_undamaged", 1f, typeof(BossUndamaged)),
            });
            ChallengeParts.Event(m.gameObject, "Danger", 3f, "Fail");
            var hud = b.Root("HudCanvas", "Canvas");
            ChallengeParts.Set(m, "counttext", b.Child(hud, "counttext", "Text"));
            m.scoretext = (Text)b.Child(hud, "scoretext", "Text");
        }

        /// <summary>
        /// The clan block with its split into mini blocks, and the time and attack items it drops.
        /// The fail canvas's clan panel holds the total damage.
        /// </summary>
        static void BuildClanAttack(Builder b)
        {
            var m = ChallengeParts.Match<ClanattackManager>(b, MapType.ClanAttack);
            var mini = ChallengeParts.BodyPrefab("clan_block_mini", "box", 0.5f, typeof(ClanBlock_mini), typeof(ClanBlock), typeof(Damaged_ClanBoss));
            mini.GetComponent<ClanBlock>().makeNumber = 0;
            ChallengeParts.Event(mini, "ClanBossDestroy", 0.5f, "DestroyObj");
            var block = ChallengeParts.BodyPrefab("clan_block", "box", 2f, typeof(ClanBlock), typeof(Damaged_ClanBoss));
            block.GetComponent<ClanBlock>().miniObj = mini.GetComponent<ClanBlock>();
            ChallengeParts.Event(block, "ClanBossPung", 1f, "MakeMiniBlock");
            m.clanBlock = block;
            m.itemObjList = new List<GameObject> { ChallengeParts.ItemPrefab(Clan_Item.Item_Type.Time), ChallengeParts.ItemPrefab(Clan_Item.Item_Type.Attack) };
            // The project's layer matrix: items meet the hero's body only.
            for (int layer = 0; layer < 32; layer++)
                if (layer != ChallengeParts.PlayerLayer) Physics2D.IgnoreLayerCollision(ChallengeParts.ItemLayer, layer);
            var hud = b.Root("HudCanvas", "Canvas");
            m.timeCanvas = hud.GetComponent<Canvas>();
            m.counttext = (CountDownText)b.Root("counttext", "Text", "CountDownText").GetComponent<CountDownText>();
            m.counttext.transform.SetParent(hud.transform);
            m.totalDamageText = (Text)b.Child(hud, "totalDamageText", "Text");
            m.baseAttackDamageText = (Text)b.Child(hud, "baseAttackDamageText", "Text");
            b.Then(() =>
            {
                var fail = (FailCanvas)b.Get("FailCanvas");
                m.textTotalDamageAtEnd.transform.SetParent(fail.clanObj.transform);
                ChallengeParts.Btn(fail.clanObj, "BtnClan", m.GoClan);
            });
        }

        /// <summary>Two launchers at the sides shoot boxes toward the middle.</summary>
        static void BuildTrainingAttack(Builder b)
        {
            var m = ChallengeParts.Match<TrainingManager>(b, MapType.Training);
            m.blockMechanics = new BlockMechanic[2];
            for (int i = 0; i < 2; i++)
            {
                var launcher = b.Root("BlockMechanic" + i, "BlockMechanic");
                launcher.transform.position = new Vector3(i == 0 ? -8 : 8, 2, 0);
                var shoot = new GameObject("shootTf").transform;
                shoot.SetParent(launcher.transform);
                shoot.localPosition = Vector3.zero;
                shoot.right = new Vector3(i == 0 ? 0.7f : -0.7f, 0.7f, 0);
                m.blockMechanics[i] = launcher.GetComponent<BlockMechanic>();
                m.blockMechanics[i].shootTf = shoot;
            }
        }

        /// <summary>
        /// The defense stage as DefenseManage has it: a field wider than the screen (the camera
        /// follows the hero; the side walls stay where the scene puts them) and a box counter.
        /// </summary>
        static void BuildDefense(Builder b)
        {
            var m = ChallengeParts.Match<DefenseManage>(b, MapType.Timeattack, "Animator");
            m.WallLeft.transform.position = new Vector3(-20, 0, 0);
            m.WallRight.transform.position = new Vector3(20, 0, 0);
            m.etcTransform = b.Root("etc").transform;
            ChallengeParts.Set(m, "counttext", b.Child(b.Root("HudCanvas", "Canvas"), "counttext", "Text"));
        }

        /// <summary>The parts of the scenes above (named apart from the other scene files' helpers).</summary>
        static partial class ChallengeParts
        {
            /// <summary>The raid items' layer and the hero's body's.</summary>
            internal const int ItemLayer = 11, PlayerLayer = 12;

            /// <summary>
            /// What every match scene holds beside its manager, laid out as the story stages have it:
            /// the ready, clear, fail and pause canvases, the walls and ground, the joystick and touch
            /// readers, the skill buttons' parent and the button they are cloned from, and the pets'
            /// manager (these scenes hold no pet objects). The ready canvas's count ends by starting
            /// play, as does its start button.
            /// </summary>
            internal static T Match<T>(Builder b, MapType mapType, params string[] more) where T : IngameManagerBase
            {
                string name = typeof(T).Name;
                var m = b.Root(name, new[] { name }.Concat(more).ToArray()).GetComponent<T>();
                m.mapType = mapType;
                var ready = b.Root("ReadyCanvas", "Canvas", "Animator", "ReadyCanvas");
                ready.GetComponent<Canvas>().enabled = false;
                ((Button)b.Child(ready, "BtnStart", "Button")).onClick.AddListener(m.PlayStart);
                Event(ready, null, 3f, "PlayStart", m);
                foreach (var canvas in new[] { "ClearCanvas", "FailCanvas", "PauseCanvas" })
                    b.Root(canvas, "Canvas", canvas).GetComponent<Canvas>().enabled = false;
                // The result screens' buttons.
                b.Then(() =>
                {
                    var clear = (ClearCanvas)b.Get("ClearCanvas");
                    Btn(clear.gameObject, "BtnLobby", m.GoLobby);
                    Btn(clear.gameObject, "BtnRetry", m.Retry);
                    clear.nextOtherBtns = new[] { Btn(clear.gameObject, "BtnNext", m.NextStage) };
                    var fail = (FailCanvas)b.Get("FailCanvas");
                    Btn(fail.normalObj, "BtnLobby", m.GoLobby);
                    Btn(fail.normalObj, "BtnRetry", m.Retry);
                });
                StoryParts.Field(b, m);
                var pets = (PetIngameManager)b.Root("PetIngameManager", "PetIngameManager").GetComponent<PetIngameManager>();
                // The pet in play is picked by Setting, not held by the scene.
                b.Then(() => { UnityEngine.Object.DestroyImmediate(pets.currentPet.gameObject); pets.currentPet = null; });
                return m;
            }

            internal static GameObject Btn(GameObject parent, string name, UnityEngine.Events.UnityAction click)
            {
                var go = StoryParts.Child(parent, name);
                go.AddComponent<Button>().onClick.AddListener(click);
                return go;
            }

            /// <summary>A boss prefab (tag "box") with the given behaviours; it leaves a blank die effect.</summary>
            internal static Boss BossPrefab(string name, float size, params System.Type[] behaviours)
            {
                var undamaged = behaviours.Contains(typeof(BossUndamaged));
                var parts = new[] { typeof(Boss) }.Concat(behaviours);
                var go = BodyPrefab(name, "box", size, undamaged ? parts.ToArray() : parts.Append(typeof(Damaged)).ToArray());
                var boss = go.GetComponent<Boss>();
                Set(boss, "dieEffect", Engine.CreatePrefab(name + "_die"));
                if (undamaged) go.GetComponent<BossUndamaged>().sr = go.GetComponent<SpriteRenderer>();
                return boss;
            }

            /// <summary>
            /// A prefab of something that takes hits, laid out as the blocks in data/Resources/Prefab:
            /// body, collider, animator and three hit sounds, then its own parts, a death mark and a
            /// damage number.
            /// </summary>
            internal static GameObject BodyPrefab(string name, string tag, float size, params System.Type[] parts)
            {
                var go = Engine.CreatePrefab(name);
                go.tag = tag;
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<Animator>();
                for (int i = 0; i < 3; i++) go.AddComponent<AudioSource>();
                foreach (var part in parts) go.AddComponent(part);
                var damaged = go.GetComponent<Damaged_ClanBoss>();
                if (damaged != null) damaged.clanBlock = go.GetComponent<ClanBlock>();
                var mark = new GameObject("deathmark");
                mark.transform.SetParent(go.transform);
                mark.AddComponent<SpriteRenderer>();
                mark.AddComponent<Deathmark>();
                var number = new GameObject("number");
                number.transform.SetParent(go.transform);
                number.AddComponent<GenNumber>();
                return go;
            }

            /// <summary>A raid item: a falling trigger that plays its destroy clip once touched.</summary>
            internal static GameObject ItemPrefab(Clan_Item.Item_Type type)
            {
                var go = Engine.CreatePrefab("item_" + type);
                go.layer = ItemLayer;
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<BoxCollider2D>();
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<Animator>();
                go.AddComponent<Clan_Item>().type = type;
                Event(go, "DestoryAnim", 0.5f, "DestroyObj");
                return go;
            }

            internal static void Event(GameObject go, string state, float time, string method, Component target = null)
            {
                var e = go.AddComponent<ClipEvent>();
                e.state = state;
                e.time = time;
                e.method = method;
                e.target = target;
            }

            internal static void Set(object target, string field, object value)
            {
                for (var t = target.GetType(); t != null; t = t.BaseType)
                {
                    var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                    if (f != null) { f.SetValue(target, value); return; }
                }
                throw new ArgumentException(target.GetType().Name + " has no " + field);
            }

            /// <summary>
            /// Stands in for an animation clip's event, which Unity's animator would fire: once the
            /// Animator on this object has stayed in the state for the clip's time (with no state
            /// named: once it is enabled), the clip is over ("idle", so it can be played again) and
            /// its event calls the method on this object, or on the target its handler forwards to.
            /// Playing another state first cuts the clip, event and all.
            /// </summary>
            public class ClipEvent : MonoBehaviour
            {
                public string state;
                public float time;
                public string method;
                public Component target;
                float playing;

                void Update()
                {
                    var anim = GetComponent<Animator>();
                    if (!anim.enabled || (state != null && anim.currentState != state))
                    {
                        playing = 0;
                        return;
                    }
                    if (playing < 0) return;
                    playing += Time.deltaTime;
                    if (playing < time) return;
                    playing = -1;
                    if (state != null) anim.Play("idle");
                    (target != null ? target.gameObject : gameObject).SendMessage(method);
                }
            }
        }
    }
}
