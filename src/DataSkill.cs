using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Skill table plus the player's level and reinforce level of each skill and the skills placed in
/// the slots of each deck.
/// </summary>
public class DataSkill
{
    public readonly int index;
    public readonly string id;
    readonly float baseValue;
    readonly float valuePerLevel;
    readonly float cooldown;
    public readonly Sprite sprite;
    public readonly Sprite reinforceSprite;

    /// <summary>
    /// -1 means the skill is not learned yet.
    /// </summary>
    public int CurrentLevel = -1;
    /// <summary>
    /// Above 0 the reinforced variant of the skill is used.
    /// </summary>
    public int ReinforceLevel = 0;

    static List<DataSkill> _list;
    static Sprite[] _sprites;

    static int unlockLevel = 1;
    /// <summary>
    /// Skill indices in the slots of each of the three decks; -1 is an empty slot.
    /// </summary>
    static int[][] usedIndexArray = new int[3][] {
        new int[] { -1, -1, -1, -1, -1 }, new int[] { -1, -1, -1, -1, -1 }, new int[] { -1, -1, -1, -1, -1 } };

    /// <summary>
    /// Columns are index, id, value at level 0, value added per level and cooldown in seconds.
    /// </summary>
    DataSkill(string[] row)
    {
        index = int.Parse(row[0]);
        id = row[1];
        baseValue = float.Parse(row[2], CultureInfo.InvariantCulture);
        valuePerLevel = float.Parse(row[3], CultureInfo.InvariantCulture);
        cooldown = float.Parse(row[4], CultureInfo.InvariantCulture);
        // Each skill has two sprites in the sheet: the normal one, then the reinforced one.
        sprite = _sprites[index * 2];
        reinforceSprite = _sprites[index * 2 + 1];
    }

    /// <summary>
    /// The skill's effect value at its current level; an unlearned skill uses level 0.
    /// </summary>
    public float CurrentDamage { get { return baseValue + valuePerLevel * Mathf.Max(CurrentLevel, 0); } }

    public float CurrentCooldown { get { return cooldown; } }

    /// <summary>
    /// Number of usable skill slots, from 0 to Const.USE_SKILL_LENGTH.
    /// </summary>
    public static int UnlockLevel
    {
        get { return unlockLevel; }
        set { unlockLevel = Mathf.Clamp(value, 0, Const.USE_SKILL_LENGTH); }
    }

    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataSkill>();
        _sprites = Resources.LoadAll<Sprite>("Sprite/skillpack");

        for (int i = 0; i < row.Length; i++)
        {
            // Loading stops at the first empty row.
            if (row[i].Equals(string.Empty)) break;
            _list.Add(new DataSkill(row[i].Split('\t')));
        }
    }

    public static DataSkill GetAt(int index)
    {
        return _list[index];
    }

    public static DataSkill GetById(string id)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].id.Equals(id))
            {
                return _list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Comma-separated integers, one per skill in table order; missing entries get emptyValue.
    /// </summary>
    static int[] ParseArray(string text, int length, int emptyValue)
    {
        int[] result = new int[length];
        string[] split = text.Split(',');
        for (int i = 0; i < length; i++)
        {
            int value;
            if (i < split.Length && int.TryParse(split[i], out value))
            {
                result[i] = value;
            }
            else
            {
                result[i] = emptyValue;
            }
        }
        return result;
    }

    /// <summary>
    /// "0,2,-1,..." gives skill 0 level 0, skill 1 level 2 and leaves skill 2 unlearned.
    /// </summary>
    public static void LoadLevel(string text)
    {
        int[] level = ParseArray(text, _list.Count, -1);
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].CurrentLevel = level[i];
        }
    }

    public static void LoadReinForceSkillData(string text)
    {
        int[] level = ParseArray(text, _list.Count, 0);
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].ReinforceLevel = level[i];
        }
    }

    /// <summary>
    /// One string per deck, each holding the skill index of every slot, e.g. "2,5,-1,-1,-1".
    /// </summary>
    public static void LoadUsedData(string[] perDeck)
    {
        for (int i = 0; i < perDeck.Length; i++)
        {
            usedIndexArray[i] = ParseArray(perDeck[i], Const.USE_SKILL_LENGTH, -1);
        }
    }

    /// <summary>
    /// The skill in a slot of the current deck, or null for an empty slot.
    /// </summary>
    public static DataSkill UsedSkillAt(int slot)
    {
        int index = usedIndexArray[DeckManager.deckIndex][slot];
        if (index < 0 || index >= _list.Count)
        {
            return null;
        }
        return _list[index];
    }

    /// <summary>
    /// The slot holding this skill in the current deck, or -1 when it is not placed.
    /// </summary>
    public int UsedPos()
    {
        int[] used = usedIndexArray[DeckManager.deckIndex];
        for (int i = 0; i < used.Length; i++)
        {
            if (used[i] == index)
            {
                return i;
            }
        }
        return -1;
    }
}
