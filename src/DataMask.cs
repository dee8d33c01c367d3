/*
 * Loads mask definitions and their sprites from a tab-separated table, and supplies per-level stat
 * windows and a mask level score. Load reads the sprite set before building entries, because each
 * constructor picks its sprite by index. The Min and Max methods share one formula over
 * DataChallenge.Count that places a window of about ten levels on each stat's full range.
 */
using System.Collections.Generic;
using System.Globalization;
using ScottGarland;
using UnityEngine;

public class DataMask
{
    public readonly int index;
    public readonly string name;
    public readonly string info;
    public readonly string skillname = string.Empty;
    public readonly float minDistinctValue;
    public readonly float maxDistinctValue;
    public readonly Sprite sprite;

    static List<DataMask> _list = null;
    static Sprite[] _sprites;

    public const float minDamage = 1.5f;
    public const float maxDamage = 45f;
    public const float minCriDamage = 1.5f;
    public const float maxCriDamage = 45f;
    public const float minCriRate = 0.05f;
    public const float maxCriRate = 0.50f;
    public const float minCoinRate = 1.2f;
    public const float maxCoinRate = 21f;
    public const float minExpRate = 1.2f;
    public const float maxExpRate = 21f;
    public const float minMoveSpeed = 1.4f;
    public const float maxMoveSpeed = 4f;


    /// <summary>
    /// Level offset on each side of the window used by the Min and Max methods.
    /// </summary>
    const int RANGE = 5;

    DataMask(string[] row)
    {
        this.index = int.Parse(row[0]);
        this.name = row[1];
        this.info = row[2];
        this.skillname = row[3];
        this.minDistinctValue = float.Parse(row[4], CultureInfo.InvariantCulture);
        this.maxDistinctValue = float.Parse(row[5], CultureInfo.InvariantCulture);
        // Sprite 0 is the shared NormalSprite, so mask n uses sprite n + 1.
        this.sprite = _sprites[index + 1];
    }

    public static Sprite NormalSprite { get { return _sprites[0]; } }

    public static int Count { get { return _list.Count; } }

    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataMask>();
        _sprites = Resources.LoadAll<Sprite>("Sprite/mask");

        for (int i = 0; i < row.Length; i++)
        {
            // Reading stops at the first empty row; each row needs at least six columns.
            if (row[i].Equals(string.Empty)) break;
            string[] column = row[i].Split('\t');
            DataMask dataMask = new DataMask(column);
            _list.Add(dataMask);
        }
    }

    /// <summary>
    /// Each Min method maps lv - 4 and each Max method maps lv + 6 linearly from the stat's minimum
    /// toward its maximum across DataChallenge.Count levels, clamped to the range. For damage with
    /// 100 levels at lv 50, the window runs from 1.5 + 43.5 * 46 / 100 = 21.51 to 1.5 + 43.5 * 56 /
    /// 100 = 25.86.
    /// </summary>
    public static float MinDamageByChallengeLevel(int lv)
    {
        float total = maxDamage - minDamage;
        return Mathf.Max(minDamage, minDamage + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxDamageByChallengeLevel(int lv)
    {
        float total = maxDamage - minDamage;
        return Mathf.Min(maxDamage, minDamage + total * (lv + RANGE + 1) / DataChallenge.Count);
    }
    public static float MinCriRateChallengeLevel(int lv)
    {
        float total = maxCriRate - minCriRate;
        return Mathf.Max(minCriRate, minCriRate + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxCriRateByChallengeLevel(int lv)
    {
        float total = maxCriRate - minCriRate;
        return Mathf.Min(maxCriRate, minCriRate + total * (lv + RANGE + 1) / DataChallenge.Count);
    }
    public static float MinCriDamageChallengeLevel(int lv)
    {
        float total = maxCriDamage - minCriDamage;
        return Mathf.Max(minCriDamage, minCriDamage + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxCriDamageByChallengeLevel(int lv)
    {
        float total = maxCriDamage - minCriDamage;
        return Mathf.Min(maxCriDamage, minCriDamage + total * (lv + RANGE + 1) / DataChallenge.Count);
    }

    public static float MinCoinRateChallengeLevel(int lv)
    {
        float total = maxCoinRate - minCoinRate;
        return Mathf.Max(minCoinRate, minCoinRate + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxCoinRateByChallengeLevel(int lv)
    {
        float total = maxCoinRate - minCoinRate;
        return Mathf.Min(maxCoinRate, minCoinRate + total * (lv + RANGE + 1) / DataChallenge.Count);
    }
    public static float MinExpRateChallengeLevel(int lv)
    {
        float total = maxExpRate - minExpRate;
        return Mathf.Max(minExpRate, minExpRate + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxExpRateByChallengeLevel(int lv)
    {
        float total = maxExpRate - minExpRate;
        return Mathf.Min(maxExpRate, minExpRate + total * (lv + RANGE + 1) / DataChallenge.Count);
    }

    public static float MinMoveSpeedChallengeLevel(int lv)
    {
        float total = maxMoveSpeed - minMoveSpeed;
        return Mathf.Max(minMoveSpeed, minMoveSpeed + total * (lv - RANGE + 1) / DataChallenge.Count);
    }
    public static float MaxMoveSpeedByChallengeLevel(int lv)
    {
        float total = maxMoveSpeed - minMoveSpeed;
        return Mathf.Min(maxMoveSpeed, minMoveSpeed + total * (lv + RANGE + 1) / DataChallenge.Count);
    }
    /// <summary>
    /// Redraws until the result differs from excludeIndex, so a result needs another index in
    /// range.
    /// </summary>
    public static int GetRandomOptionForZ(int excludeIndex)
    {
        int index;
        do
        {
            index = Random.Range(0, _list.Count);
        } while (excludeIndex == index);
        return index;
    }

    public static DataMask GetAt(int index)
    {
        return _list[index];
    }

    /// <summary>
    /// Scales the value by 0.9523 once per level, then places it on a 0 to 300 scale between this
    /// mask's min and max. With value 10, lv 1, min 5 and max 15: 9.523 gives (4.523 / 10) * 300 =
    /// 135.69, truncated to 135.
    /// </summary>
    public int GetMaskLevel(float _distinctValue,int lv)
    {
        float tempDistinct = _distinctValue;
        for(int i=0;i<lv;i++)
        {
            tempDistinct *= 0.9523f;
        }
        return Mathf.Clamp((int)(((tempDistinct - minDistinctValue) / (maxDistinctValue - minDistinctValue)) * 300),0,300);
    }
}
