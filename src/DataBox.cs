using System;
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;

/// <summary>
/// Reward box table, the coin and exp a box gives per challenge level, and the grade names and
/// colours shared by every item (grades 0 to 4; 4 is the Z grade).
/// </summary>
public class DataBox
{
    public enum RewardType
    {
        NONE,
        MASK,
        PET,
        RUNE,
        GLOVE,
        CAPE
    }

    public readonly int index;
    public readonly string name;
    public readonly RewardType rewardType;
    /// <summary>
    /// Diamonds needed to buy the box in the shop.
    /// </summary>
    public readonly int price;
    public readonly int rewardCash;
    public readonly int rewardToken;
    /// <summary>
    /// Weight of each grade 0..4 when the box is opened.
    /// </summary>
    public readonly int[] gradeRate = new int[5];
    public readonly Sprite sprite;

    static List<DataBox> _list;
    static Sprite[] _sprites;

    static long[] _coinByLevel;
    static BigInteger[] _expByLevel;

    readonly static string[] _gradeText = { "B", "A", "S", "S+", "Z" };
    readonly static Color[] _gradeColor = { Color.gray, Color.yellow, Color.green, Color.magenta, new Color(1f, 0.3f, 0.3f, 1f) };

    /// <summary>
    /// Columns are index, name, reward type, price, reward cash, reward token, then the weights of
    /// grades 0 to 4.
    /// </summary>
    DataBox(string[] row)
    {
        index = int.Parse(row[0]);
        name = row[1];
        rewardType = (RewardType)Enum.Parse(typeof(RewardType), row[2]);
        price = int.Parse(row[3]);
        rewardCash = int.Parse(row[4]);
        rewardToken = int.Parse(row[5]);
        for (int i = 0; i < gradeRate.Length; i++)
        {
            gradeRate[i] = int.Parse(row[6 + i]);
        }
        sprite = _sprites[index];
    }

    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataBox>();
        _sprites = Resources.LoadAll<Sprite>("Sprite/boxpack");

        for (int i = 0; i < row.Length; i++)
        {
            // Loading stops at the first empty row.
            if (row[i].Equals(string.Empty)) break;
            _list.Add(new DataBox(row[i].Split('\t')));
        }
    }

    /// <summary>
    /// Row i holds the coin and exp a box from challenge level i gives.
    /// </summary>
    public static void LoadCoinAndExpArray(string text)
    {
        string[] row = text.Split('\n');
        List<long> coin = new List<long>();
        List<BigInteger> exp = new List<BigInteger>();

        for (int i = 0; i < row.Length; i++)
        {
            if (row[i].Equals(string.Empty)) break;
            string[] column = row[i].Split('\t');
            coin.Add(long.Parse(column[0]));
            exp.Add(new BigInteger(column[1]));
        }
        _coinByLevel = coin.ToArray();
        _expByLevel = exp.ToArray();
    }

    /// <summary>
    /// Levels past the end of the table give the last row.
    /// </summary>
    public static long RewardCoinByChallengeLevel(int lv)
    {
        return _coinByLevel[Mathf.Clamp(lv, 0, _coinByLevel.Length - 1)];
    }

    public static BigInteger RewardExpByChallengeLevel(int lv)
    {
        return _expByLevel[Mathf.Clamp(lv, 0, _expByLevel.Length - 1)];
    }

    /// <summary>
    /// Negative ids fall back to the first box.
    /// </summary>
    public static DataBox GetAt(int index)
    {
        if (index < 0) index = 0;
        return _list[index];
    }

    public static string GradeText(int grade)
    {
        return _gradeText[grade];
    }

    public static Color GradeColor(int grade)
    {
        return _gradeColor[grade];
    }
}
