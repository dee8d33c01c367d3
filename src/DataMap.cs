/*
 * Parses a tab-separated table into a static list of maps, each with its stages, and tracks play
 * progress through them. Load must run first, because every static member reads _list. Two static
 * indexes pick the map being played and the furthest unlocked map, and each map keeps its own
 * chosen stage and unlocked stage. ClearCurrentStage advances progress only from the frontier
 * stage, and the unlocked stages round-trip through a comma-separated string.
 */
using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using System.Text;
using System;

public class DataMap
{
    public readonly int index;
    public readonly string name;
    public readonly List<DataStage> stages;
    public readonly Color color;

    /// <summary>
    /// Furthest unlocked stage position in this map; CurrentStageIndex is the separate stage chosen
    /// to play.
    /// </summary>
    public int ChallengeStageIndex;
    public int CurrentStageIndex;

    static int challengeableMapIndex = 0;
    static int curentMapIndex = 0;


    private DataMap(int index, string name, string colorHex)
    {
        this.index = index;
        this.name = name;
        ColorUtility.TryParseHtmlString(colorHex, out color);
        stages = new List<DataStage>();
    }
    /// <summary>
    /// Clamps to the last stage, so in a 10-stage map a CurrentStageIndex of 10 still returns stage
    /// 9.
    /// </summary>
    public DataStage CurrentStage { get { return stages[Mathf.Min(CurrentStageIndex, stages.Count - 1)]; } }
    public DataStage ChallengeableStage { get { return stages[ChallengeStageIndex]; } }

    /// <summary>
    /// Total of every map's unlocked stage, e.g. 3 + 0 + 5 gives 8.
    /// </summary>
    public static int SumBestStageLevel
    {
        get
        {
            int sum = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                sum += GetAt(i).ChallengeStageIndex;
            }
            return sum;
        }
    }

    public class DataStage
    {
        public readonly int id;
        public readonly int index;
        public readonly BigInteger boxHp;
        public readonly long coin;
        /// <summary>
        /// Ten box-kind counts in constructor argument order; the time-attack spawner uses each
        /// slot number to pick its block pool.
        /// </summary>
        public readonly int[] boxNum = new int[10];
        public readonly string type;
        public readonly int cash;
        public readonly int time;
        public readonly BigInteger exp;
        public DataStage(string id, string index, string boxHp, string boxNum, string middleboxNum, string bigboxNum,
            string blackboxNum, string genboxNum, string ballboxNum, string redboxNum, string blueboxNum, string superbigboxNum, string bigblackboxNum,
            string coin, string type, string cash, string time, string exp)
        {
            this.id = int.Parse(id);
            this.index = int.Parse(index);
            this.boxHp = new BigInteger(boxHp);
            this.coin = long.Parse(coin);
            this.boxNum[0] = int.Parse(boxNum);
            this.boxNum[1] = int.Parse(middleboxNum);
            this.boxNum[2] = int.Parse(bigboxNum);
            this.boxNum[3] = int.Parse(blackboxNum);
            this.boxNum[4] = int.Parse(genboxNum);
            this.boxNum[5] = int.Parse(ballboxNum);
            this.boxNum[6] = int.Parse(redboxNum);
            this.boxNum[7] = int.Parse(blueboxNum);
            this.boxNum[8] = int.Parse(superbigboxNum);
            this.boxNum[9] = int.Parse(bigblackboxNum);
            this.type = type;
            this.cash = int.Parse(cash);
            this.time = int.Parse(time);
            this.exp = new BigInteger(exp);
        }
    }

    /// <summary>
    /// Replaying an older stage returns the already-cleared state. On a map's last stage, e.g.
    /// index 9 of 10 stages, the next map becomes the frontier and ChallengeStageIndex stays put;
    /// otherwise the map's unlocked stage moves up by one.
    /// </summary>
    public static ClearState ClearCurrentStage()
    {
        if (isChallengeableStageEqualsCurrentStage)
        {
            if (CurrentMap.stages.Count - 1 == CurrentMap.CurrentStageIndex)
            {
                // The setter clamps to the last map, so clearing the final map leaves the frontier
                // there.
                ChallengeableMapIndex = CurrentMap.index + 1;
                return ClearState.다음맵;
            }
            else
            {
                CurrentMap.ChallengeStageIndex++;
                return ClearState.다음스테이지;
            }
        }
        return ClearState.깼던것;
    }
    public static bool isLastMap
    {
        get
        {
            if (_list.Count - 1 == CurrentMap.index)
            {
                return true;
            }
            return false;
        }
    }
    public static bool isLastStage
    {
        get
        {
            if (CurrentMap.stages.Count - 1 == CurrentMap.CurrentStageIndex)
            {
                return true;
            }
            return false;
        }
    }

    public static bool isChallengeableGetMask { get { return ChallengeableMap.index > 0; } }
    static bool isChallengeableStageEqualsCurrentStage
    {
        get
        {
            if (CurrentMap.index == ChallengeableMap.index && CurrentMap.CurrentStageIndex == CurrentMap.ChallengeStageIndex)
            {
                return true;
            }
            return false;
        }
    }

    static List<DataMap> _list = null;

    public static int Count { get { return _list.Count; } }

    public static DataMap GetAt(int index)
    {
        // Negative indexes become 0; indexes past the end still throw.
        if (index < 0) index = 0;
        return _list[index];
    }

    public static int ChallengeableMapIndex
    {
        get { return challengeableMapIndex; }
        // Clamped only from above: with 5 maps, a value of 5 stores 4.
        set { challengeableMapIndex = Mathf.Min(value, _list.Count - 1); }
    }
    /// <summary>
    /// Fields set maps' unlocked stages in map order; a missing or non-numeric field gives 0. With
    /// 3 maps, "4,x" yields 4, 0, 0.
    /// </summary>
    public static void LoadChallengeableMapStages(string row)
    {
        if (row.Equals(string.Empty))
        {
            for (int i = 0; i < _list.Count; i++)
            {
                GetAt(i).ChallengeStageIndex = 0;
            }
        }
        else
        {
            string[] split = row.Split(',');
            for (int i = 0; i < _list.Count; i++)
            {
                int result;
                if (i < split.Length && int.TryParse(split[i], out result))
                {
                    GetAt(i).ChallengeStageIndex = result;
                }
                else
                {
                    GetAt(i).ChallengeStageIndex = 0;
                }
            }
        }
    }
    /// <summary>
    /// Writes a comma after every value, e.g. "4,0,0,"; loading walks only the map count, so the
    /// trailing empty field is ignored.
    /// </summary>
    public static string SaveChallengeableMapStages()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < _list.Count; i++)
        {
            builder.Append(GetAt(i).ChallengeStageIndex);
            builder.Append(',');
        }
        return builder.ToString();
    }

    public static void SetCurrentMap(int index)
    {
        curentMapIndex = Mathf.Min(index, _list.Count - 1);
    }
    public static DataMap CurrentMap { get { return GetAt(curentMapIndex); } }
    public static DataMap ChallengeableMap { get { return GetAt(challengeableMapIndex); } }

    /// <summary>
    /// Reading stops at the first empty row, and rows with fewer than two columns are skipped.
    /// </summary>
    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataMap>();
        int mapIndex = 0;
        for (int i = 0; i < row.Length; i++)
        {
            if (row[i].Equals(string.Empty)) break;

            string[] column = row[i].Split('\t');
            if (column.Length < 2) continue;

            // A MAP row starts a map with the next sequential index, name and color; any other row
            // is a stage of the latest map and needs 18 columns.
            if (column[0].Equals("MAP"))
            {
                _list.Add(new DataMap(mapIndex++, column[1], column[2]));
            }
            else
            {
                _list[mapIndex - 1].stages.Add(new DataStage(column[0], column[1], column[2], column[3], column[4], column[5], column[6], column[7], column[8], column[9], column[10],
                    column[11], column[12],column[13],column[14], column[15], column[16],column[17]));
            }
        }
    }
}
