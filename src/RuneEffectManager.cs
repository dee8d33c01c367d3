using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runes mounted in the current deck, one per type slot 0..4, for the battle code's lookups.
/// The first instance survives scene loads; later copies are destroyed at once.
/// </summary>
public class RuneEffectManager : MonoBehaviour
{
    static RuneEffectManager instance;
    public static RuneEffectManager Instance { get { return instance; } }

    DataObtainRune[] mountedRunes = new DataObtainRune[5];

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Keeps the runes mounted in the current deck, each in its slot.
    /// </summary>
    public void SettingMountingData(List<DataObtainRune> list)
    {
        mountedRunes = new DataObtainRune[mountedRunes.Length];
        for (int i = 0; i < list.Count; i++)
        {
            int slot = list[i].moutingIndex;
            if (slot >= 0 && slot < mountedRunes.Length)
            {
                mountedRunes[slot] = list[i];
            }
        }
    }

    /// <summary>
    /// 1 plus the rune's value when the rune in that slot has this key, else 1: a 30% rune gives
    /// 1.3, which callers use as a multiplier or, less 1, as a chance.
    /// </summary>
    public float GetRuneEff(int type, string key)
    {
        DataObtainRune rune = mountedRunes[type];
        if (rune == null || !rune.Data.name.Equals(key))
        {
            return 1f;
        }
        return 1f + rune.Value;
    }

    /// <summary>
    /// The key of the rune in that slot, or "" when the slot is empty.
    /// </summary>
    public string GetRuneName(int type)
    {
        DataObtainRune rune = mountedRunes[type];
        return rune == null ? string.Empty : rune.Data.name;
    }
}
