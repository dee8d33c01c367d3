using System.Collections.Generic;
using System.Text;
using ScottGarland;
using UnityEngine;

/// <summary>
/// A reward box waiting to be opened. Boxes from challenge clears are kept in a list of at most
/// Const.OBTAIN_BOX_MAX slots; shop, mail and purchase boxes are opened at once and never kept.
/// </summary>
public class DataObtainBox
{
    /// <summary>
    /// The box every challenge clear gives.
    /// </summary>
    const int CHALLENGE_BOX_ID = 0;

    /// <summary>
    /// DataBox id of this box.
    /// </summary>
    public readonly int index;
    readonly int _challengeLevel;
    bool _byCash;

    static List<DataObtainBox> _list = new List<DataObtainBox>();
    /// <summary>
    /// TimeCheckManager.realtimeSinceStartup at which the box in each slot opens; -1 if its timer
    /// has not started.
    /// </summary>
    static int[] _openAtBySlot = new int[Const.OBTAIN_BOX_MAX] { -1, -1, -1, -1, -1 };

    DataObtainBox(int boxId, int challengeLevel)
    {
        index = boxId;
        _challengeLevel = challengeLevel;
    }

    /// <summary>
    /// Row format is "boxId\tchallengeLevel", as written by ToString.
    /// </summary>
    DataObtainBox(string row)
    {
        string[] column = row.Split('\t');
        index = int.Parse(column[0]);
        _challengeLevel = int.Parse(column[1]);
    }

    public DataBox Data { get { return DataBox.GetAt(index); } }

    /// <summary>
    /// -1 for purchased boxes.
    /// </summary>
    public int ChallengeLevel { get { return _challengeLevel; } }

    /// <summary>
    /// Slot of the box in the kept list, or -1 for a box that is not kept.
    /// </summary>
    public int order { get { return _list.IndexOf(this); } }

    /// <summary>
    /// Only a shop box is paid for; challenge, mail and purchase boxes cost nothing to open.
    /// </summary>
    public int PriceForCash { get { return _byCash ? Data.price : 0; } }

    /// <summary>
    /// Coin and exp come from the challenge level, so purchased boxes give none.
    /// </summary>
    public long RewardCoin
    {
        get { return _challengeLevel < 0 ? 0 : DataBox.RewardCoinByChallengeLevel(_challengeLevel); }
    }

    public BigInteger RewardExp
    {
        get { return _challengeLevel < 0 ? BigInteger.zero : DataBox.RewardExpByChallengeLevel(_challengeLevel); }
    }

    public int RewardCash { get { return Data.rewardCash; } }
    public int RewardToken { get { return Data.rewardToken; } }

    /// <summary>
    /// Draws a grade by the box's grade weights; pet and rune boxes give no weight to grade 4.
    /// </summary>
    public int GetRandomGrade()
    {
        int[] rate = Data.gradeRate;
        int sum = 0;
        for (int i = 0; i < rate.Length; i++)
        {
            sum += rate[i];
        }

        int r = Random.Range(0, sum);
        for (int i = 0; i < rate.Length; i++)
        {
            if (r < rate[i])
            {
                return i;
            }
            r -= rate[i];
        }
        return 0;
    }

    /// <summary>
    /// Keeps a challenge box for the cleared level; null when every slot is full.
    /// </summary>
    public static DataObtainBox Add(int challengeLevel)
    {
        if (_list.Count >= Const.OBTAIN_BOX_MAX)
        {
            return null;
        }
        DataObtainBox box = new DataObtainBox(CHALLENGE_BOX_ID, challengeLevel);
        _list.Add(box);
        return box;
    }

    /// <summary>
    /// A coupon, mail or purchase box; it is opened at once and not kept.
    /// </summary>
    public static DataObtainBox AddByFree(int boxId, int challengeLevel)
    {
        return new DataObtainBox(boxId, challengeLevel);
    }

    /// <summary>
    /// A shop box at the best challenge level; it is not kept, since the price is checked after.
    /// </summary>
    public static DataObtainBox AddByCash(int boxId)
    {
        return new DataObtainBox(boxId, DataChallenge.BestLevel) { _byCash = true };
    }

    public static string SaveData
    {
        get
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < _list.Count; i++)
            {
                s.Append(_list[i].ToString());
                s.AppendLine();
            }
            return s.ToString();
        }
    }

    /// <summary>
    /// Replaces the kept boxes; reading stops at the first empty row.
    /// </summary>
    public static void LoadMember(string text)
    {
        _list = new List<DataObtainBox>();
        for (int i = 0; i < _openAtBySlot.Length; i++)
        {
            _openAtBySlot[i] = -1;
        }

        if (text.Equals(string.Empty))
        {
            return;
        }

        string[] row = text.Split('\n');
        for (int i = 0; i < row.Length && _list.Count < Const.OBTAIN_BOX_MAX; i++)
        {
            if (row[i].Equals(string.Empty)) break;
            _list.Add(new DataObtainBox(row[i]));
        }
    }

    /// <summary>
    /// seconds is the time left until the box in the slot opens; -1 means its timer has not
    /// started.
    /// </summary>
    public static void SetBoxRemainSecond(int slot, int seconds)
    {
        _openAtBySlot[slot] = seconds < 0 ? -1 : TimeCheckManager.realtimeSinceStartup + seconds;
    }

    public override string ToString()
    {
        StringBuilder s = new StringBuilder();
        s.Append(index);
        s.Append('\t');
        s.Append(_challengeLevel);
        return s.ToString();
    }
}
