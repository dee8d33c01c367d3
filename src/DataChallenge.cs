using System.Collections.Generic;
using ScottGarland;
using UnityEngine;

/// <summary>
/// Challenge level table plus the player's best and current challenge level. Row i is level i.
/// </summary>
public static class DataChallenge
{
    class DataLevel
    {
        public readonly int type;
        public readonly BigInteger bossHp;
        public readonly int boxLimit;
        public readonly int[] boxNum;

        /// <summary>
        /// Columns are boss type, boss hp, box limit, then one spawn interval in seconds for each
        /// block pool (0 turns that pool off).
        /// </summary>
        public DataLevel(string[] row)
        {
            type = int.Parse(row[0]);
            bossHp = new BigInteger(row[1]);
            boxLimit = int.Parse(row[2]);
            boxNum = new int[row.Length - 3];
            for (int i = 0; i < boxNum.Length; i++)
            {
                boxNum[i] = int.Parse(row[i + 3]);
            }
        }
    }

    static List<DataLevel> _list;

    public static int BestLevel { get; set; }
    public static int CurrentLevel { get; set; }

    public static int Count { get { return _list.Count; } }

    /// <summary>
    /// Levels past the end of the table keep the last row.
    /// </summary>
    static DataLevel Current { get { return _list[Mathf.Clamp(CurrentLevel, 0, _list.Count - 1)]; } }

    public static int CurrentType { get { return Current.type; } }
    public static BigInteger CurrentBossHp { get { return Current.bossHp; } }
    public static int CurrentBoxLimit { get { return Current.boxLimit; } }
    public static int[] CurrentBoxNum { get { return Current.boxNum; } }

    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataLevel>();

        for (int i = 0; i < row.Length; i++)
        {
            // Loading stops at the first empty row.
            if (row[i].Equals(string.Empty)) break;
            _list.Add(new DataLevel(row[i].Split('\t')));
        }
    }
}
