using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Challenge page lists one numbered entry a level; the auto view's hero senses the
        /// blocks in a band around it, and stands between the auto view's walls.
        /// </summary>
        static partial void MenuChallenge(Builder b)
        {
            // The bottom bar's challenge tab (slot 5) opens the page once a mask can be got.
            b.Then(() =>
            {
                var tab = Engine.Objects.First(o => o.name == "MenuBtn5");
                if (tab.GetComponent<MenuBtn>() == null) tab.AddComponent<MenuBtn>().isChallenge = true;
            });
            var entry = Engine.CreatePrefab("challengeList");
            entry.AddComponent<Text>();
            ChallengeParts.Set(b.Get("ChallengeManager"), "swiperListPrefab", entry.AddComponent<ChallengeList>());

            var ai = (Player_AI)b.Get("Player_AI");
            ai.range = (AI_Range)b.Child(ai.gameObject, "range", "AI_Range");
            ai.range.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(12, 6);
            b.Get("AutoManager").gameObject.AddComponent<ChallengeParts.AutoGround>();

            // The hero's body, which the raid's items know by its name.
            var body = StoryParts.Child(b.Get("MainChar").gameObject, "char");
            body.layer = ChallengeParts.PlayerLayer;
            body.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        }

        static partial class ChallengeParts
        {
            /// <summary>
            /// Stands in for the auto view's ground and walls, which the engine stand-in does not push
            /// against: every body is kept between AutoManager's walls and not below the hero's feet.
            /// </summary>
            public class AutoGround : MonoBehaviour
            {
                void LateUpdate()
                {
                    var auto = GetComponent<AutoManager>();
                    Ground.Keep(MainManager.Instance.charactor.transform.position.y, auto.WallLeft.transform.position.x, auto.WallRight.transform.position.x);
                }
            }
        }
    }
}
