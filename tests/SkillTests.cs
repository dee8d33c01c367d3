/*
 * Plays story matches on map 2's last stage with a chosen skill deck, then checks skill buttons,
 * direct hits, rune multipliers, death marks and pets. Match builds the account and hands it to
 * StoryTests.Stage. The read helpers scan Engine.Objects for active Block and DamageNumber
 * components, so they see the live match that the singletons hold. Tests call FaceBoxes before
 * pressing a skill so the cast points at most of the boxes. Press holds a touch-pad slot for
 * simulated time. Each test starts a fresh Match because all of this state is shared and global.
 */
using Example;
using ScottGarland;
using UnityEngine;
using Xunit;

/// <summary>Skills from their buttons, reinforced skills and runes, the death mark, and the pets in a story match.</summary>
public class SkillTests
{
    /// <summary>Every skill learned at level 0; map 2's last stage (13 boxes of 2250 hp) is played.</summary>
    static GameHost Match(string deck, params (string key, string value)[] more)
    {
        // Twenty zeros give every skill level 0. The deck string lists skill ids, and -1 is an
        // empty entry. In the first test, "2,1,10,17,-1" fills slots 5 down to 2 and leaves slot 1
        // without a button.
        var account = new Dictionary<string, string> { { "skill_level_array", string.Join(",", Enumerable.Repeat("0", 20)) },
            { "skill_unlock_level", "5" }, { "skill_used_array", deck }, { "challenge_map_index", "2" }, { "challenge_stages", "4,4,4," } };
        // Extra pairs overwrite the defaults, so ("skill_level_array", "") replaces the twenty
        // zeros.
        foreach (var (key, value) in more) account[key] = value;
        return StoryTests.Stage(account, 2, 4);
    }

    /// <summary>
    /// Only active blocks count, so a box that has been destroyed or hidden drops out of every
    /// count and sum below.
    /// </summary>
    static List<Block> Blocks() => Engine.Objects.Select(o => o.GetComponent<Block>()).Where(b => b != null && b.gameObject.activeSelf).ToList();

    /// <summary>
    /// Hit points are BigInteger, so the sum starts from BigInteger.zero. An empty field gives
    /// zero.
    /// </summary>
    static BigInteger Hp() => Blocks().Aggregate(BigInteger.zero, (sum, b) => BigInteger.Add(sum, b.hp));

    /// <summary>
    /// Reads the death-mark flag from the Damaged component on each active block.
    /// </summary>
    static int Marked() => Blocks().Count(b => b.GetComponent<Damaged>().isDeathmark);

    /// <summary>
    /// Collects the text of the damage numbers still on screen, so recent hits show up as strings
    /// such as "20".
    /// </summary>
    static List<string> Numbers() => Engine.Objects.Select(o => o.GetComponent<DamageNumber>()).Where(n => n != null && n.gameObject.activeSelf).Select(n => n.num).ToList();

    /// <summary>Turns the hero toward the side holding more boxes.</summary>
    static void FaceBoxes()
    {
        // Counts boxes strictly to the right of the hero. With 13 boxes, 7 on the right gives 14 >
        // 13 and the hero turns right. A 6–7 split or a tie turns left.
        float x = MainManager.Instance.charactor.transform.position.x;
        if (Blocks().Count(b => b.transform.position.x > x) * 2 > Blocks().Count) MainManager.Instance.OnRight();
        else MainManager.Instance.OnLeft();
        // OnMiddle releases the direction right after the turn, the same pattern StoryTests uses
        // after walking.
        MainManager.Instance.OnMiddle();
    }

    /// <summary>
    /// A hold of 0 makes a tap. The engine advances by the hold time between Down and Up, which
    /// lets a charged skill build up.
    /// </summary>
    static void Press(int slot, float hold = 0)
    {
        GameHost.Call("TouchPad.Down", slot.ToString());
        Engine.Run(hold);
        GameHost.Call("TouchPad.Up", slot.ToString());
    }

    /// <summary>
    /// Indexed by slot number. An empty deck entry leaves null here.
    /// </summary>
    static BtnSkill Button(int slot) => TimeattackManager.Instance.BtnSkills[slot];

    [Fact]
    public void DeckSkillsCastFromTheirButtonsWithTheirDamageAndCooldowns()
    {
        // Buttons from the right: slot 5 adogen, 4 dash, 3 onepun, 2 wheel; slot 1 is empty.
        var host = Match("2,1,10,17,-1");
        Assert.Null(Button(1));
        FaceBoxes();
        var hp = Hp();
        Press(5);
        host.Run(1);
        // Hit points are compared through CompareTo because they are BigInteger.
        Assert.True(Hp().CompareTo(hp) < 0);
        Assert.Contains(Numbers(), n => n == "20" || n == "30");
        var adogen = Button(5);
        // The button's collider stays disabled while the skill cools down, so a second press can't
        // reach it.
        Assert.False(adogen.GetComponent<BoxCollider2D>().enabled);

        hp = Hp();
        Press(5);
        host.Run(1);
        // Comparing strings checks BigInteger equality. No damage means the press during cooldown
        // cast nothing.
        Assert.Equal(hp.ToString(), Hp().ToString());

        float cooled = adogen.cooldownTime;
        Press(4);
        // Casting dash pushes adogen's cooldown up by at least 6 × 0.2 = 1.2 s. The 0.01 allows
        // for float rounding.
        Assert.True(adogen.cooldownTime - cooled >= 6 * 0.2f - 0.01f);
        host.Run(1);

        FaceBoxes();
        hp = Hp();
        // Holding slot 3 for 1.5 s charges the punch. isSKillWait stays true until the charged hit
        // lands.
        Press(3, 1.5f);
        Assert.True(MainManager.Instance.isSKillWait);
        host.Run(1);
        var punch = (Attack)PetTests.Field(MainManager.Instance, "onepun");
        // After the 1.5 s charge, the punch's rate is expected near 2.5.
        Assert.InRange(punch.etc_rate, 2.4f, 2.6f);
        Assert.True(Hp().CompareTo(hp) < 0);
        Assert.False(MainManager.Instance.isSKillWait);

        // The wheel spins only while its slot is held, and it stops within 0.5 s of release.
        GameHost.Call("TouchPad.Down", "2");
        host.Run(1);
        Assert.True(MainManager.Instance.isWheeling);
        GameHost.Call("TouchPad.Up", "2");
        host.Run(0.5f);
        Assert.False(MainManager.Instance.isWheeling);
        Assert.False(MainManager.Instance.isSKillWait);
        // Six more seconds let adogen's cooldown run out, so its collider is enabled again.
        host.Run(6);
        Assert.True(adogen.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void InTheRiftAListedSkillHitsHarderByItsFractionalRune()
    {
        // rune 11 (토네이도2, grade 1, roll 0.5: x1.5) in slot 2 of deck 0; the mask never crits.
        Match("4,7,-1,-1,-1", ("obtain_rune_data", "11,1,0.5,2,-1,-1"),
            ("obtain_mask_data", "0\t0\t0\t10\t1\t1\t0\t1\t1\t1\t1\t-1\t-1\t\n"), ("obtain_mask_used_index", "0"));
        // Bare Attack objects with set skill names let the test call TriggerOn directly, without
        // casting anything.
        var tornado = new GameObject("tornado").AddComponent<Attack>();
        tornado.skillname = "토네이도";
        var rift = new GameObject("rift").AddComponent<Attack>();
        rift.skillname = "rift";
        // Two different boxes keep the rift effect on one from changing the plain measurement on
        // the other.
        var (plain, rifted) = (Blocks()[0], Blocks()[1]);
        var hp = plain.hp;
        plain.GetComponent<Damaged>().TriggerOn(tornado);
        var plainHit = BigInteger.Subtract(hp, plain.hp);
        // The rift hits first so the box carries its effect. Hit points are read afterwards, so
        // only the tornado's damage is measured.
        rifted.GetComponent<Damaged>().TriggerOn(rift);
        hp = rifted.hp;
        rifted.GetComponent<Damaged>().TriggerOn(tornado);
        // A plain hit of 20 would have to become exactly 30 here. The values are compared as
        // strings of BigInteger.
        Assert.Equal(BigInteger.MultiplyByFloat(plainHit, 1.5f).ToString(), BigInteger.Subtract(hp, rifted.hp).ToString());
    }

    [Fact]
    public void DeathmarkMarksBoxesAheadAndMultipliesTheNextHit()
    {
        // Slot 5 holds adogen (skill 2) and slot 4 the death mark (skill 5).
        var host = Match("2,5,-1,-1,-1");
        FaceBoxes();
        Press(4);
        host.Run(1);
        int marked = Marked();
        Assert.True(marked > 0);
        Press(5);
        host.Run(1);
        // A marked box multiplies the hit by 1.5, so adogen's 20 or 30 shows as 30 or 45.
        Assert.Contains(Numbers(), n => n == "30" || n == "45");
        // Hitting a marked box spends its mark, so fewer boxes stay marked.
        Assert.True(Marked() < marked);
    }

    [Fact]
    public void ReinforcedBlackholeKeepsTheMarkAndTheWindStormRuneCallsTornadoes()
    {
        // skill 9 reinforced; rune 10 (windStorm, grade 3, top roll) mounted in slot 2 of deck 0.
        var host = Match("9,5,4,17,-1", ("skill_rating_array", "0,0,0,0,0,0,0,0,0,1"), ("obtain_rune_data", "10,3,1,2,-1,-1"));
        FaceBoxes();
        Press(4);
        host.Run(1);
        int marked = Marked();
        Assert.True(marked > 0);
        var hp = Hp();
        Press(5);
        host.Run(2);
        Assert.True(Hp().CompareTo(hp) < 0);
        // The reinforced blackhole hurts the marked boxes but leaves the mark count unchanged.
        Assert.Equal(marked, Marked());

        // A set keeps each Tornado instance once across the 80 samples. Inactive ones count too,
        // because no active filter is used.
        var tornadoes = new HashSet<Tornado>();
        GameHost.Call("TouchPad.Down", "2");
        // Eighty steps of 0.1 s hold slot 2 for 8 s while sampling.
        for (int i = 0; i < 80; i++)
        {
            host.Run(0.1f);
            tornadoes.UnionWith(Engine.Objects.Select(o => o.GetComponent<Tornado>()).Where(t => t != null));
        }
        Assert.Equal(5, tornadoes.Count);
    }

    [Fact]
    public void BocksuPunchesTheStrongestUnmarkedBoxAndNoPetMeansNone()
    {
        // A pet entry of "0\t0" with pet_used_index 0 makes Pet_Bocksu the current pet.
        var host = Match("-1,-1,-1,-1,-1", ("obtain_pet_data", "0\t0\n"), ("pet_used_index", "0"));
        var pet = PetIngameManager.instance.currentPet;
        Assert.IsType<Pet_Bocksu>(pet);
        var hp = Hp();
        host.Run(11);
        var marked = Blocks().Where(b => b.GetComponent<Damaged>().isDeathmark).ToList();
        Assert.NotEmpty(marked);
        Assert.True(Hp().CompareTo(hp) < 0);
        // At least one marked box must sit between 0.9 and 2.1 units from the pet horizontally,
        // which is 1.5 ± 0.6.
        Assert.Contains(marked, b => Mathf.Abs(Mathf.Abs(b.transform.position.x - pet.transform.position.x) - 1.5f) < 0.6f);

        // Without pet data, no pet is chosen and every pet object stays inactive.
        Match("-1,-1,-1,-1,-1");
        Assert.Null(PetIngameManager.instance.currentPet);
        Assert.All(PetIngameManager.instance.petObjs, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void GamegiCastsALearnedSkillAndMuckboEatsWeakBoxes()
    {
        var host = Match("-1,-1,-1,-1,-1", ("obtain_pet_data", "1\t0\n"), ("pet_used_index", "0"));
        var hp = Hp();
        host.Run(3);
        // Either effect passes the check, since the skill this pet casts may damage boxes or mark
        // them.
        Assert.True(Hp().CompareTo(hp) < 0 || Marked() > 0);

        // With no learned skills, the same pet has nothing to cast, so neither hit points nor
        // marks change.
        host = Match("-1,-1,-1,-1,-1", ("skill_level_array", ""), ("obtain_pet_data", "1\t0\n"), ("pet_used_index", "0"));
        hp = Hp();
        host.Run(3);
        Assert.Equal(hp.ToString(), Hp().ToString());
        Assert.Equal(0, Marked());

        host = Match("-1,-1,-1,-1,-1", ("obtain_pet_data", "2\t3\n"), ("pet_used_index", "0"));
        var strong = Blocks();
        var weak = strong.Take(5).ToList();
        // Each of the first five boxes loses 1500 of its 2250 hit points and keeps 750. That makes
        // them the weak ones.
        foreach (var b in weak) b.OnDamaged(new BigInteger(1500));
        host.Run(8);
        Assert.Contains(weak, b => !b.gameObject.activeSelf);
        Assert.All(strong.Skip(5), b => Assert.True(b.gameObject.activeSelf));
        // The manager's box count has to track the boxes eaten, matching the number still active.
        Assert.Equal(Blocks().Count, TimeattackManager.Instance.boxCount);
    }
}
