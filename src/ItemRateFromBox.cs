using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per box, the weights of the item kinds a mask box can turn into when opened.
/// </summary>
public static class ItemRateFromBox
{
    static readonly DataBox.RewardType[] rewardTypes = { DataBox.RewardType.MASK, DataBox.RewardType.GLOVE, DataBox.RewardType.CAPE };

    static Dictionary<int, int[]> _rateByBoxIndex = new Dictionary<int, int[]>();

    /// <summary>
    /// Columns are box index, then the weights of mask, glove and cape.
    /// </summary>
    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _rateByBoxIndex = new Dictionary<int, int[]>();

        for (int i = 0; i < row.Length; i++)
        {
            // Loading stops at the first empty row.
            if (row[i].Equals(string.Empty)) break;
            string[] column = row[i].Split('\t');
            int[] rate = new int[rewardTypes.Length];
            for (int k = 0; k < rate.Length; k++)
            {
                rate[k] = int.Parse(column[k + 1]);
            }
            _rateByBoxIndex[int.Parse(column[0])] = rate;
        }
    }

    /// <summary>
    /// The chance of each kind the box turns into; a box without a row, or with no weight at all,
    /// stays a mask box.
    /// </summary>
    public static Dictionary<DataBox.RewardType, float> GetRates(int boxIndex)
    {
        var result = new Dictionary<DataBox.RewardType, float>();
        int[] rate;
        int sum = 0;
        if (_rateByBoxIndex.TryGetValue(boxIndex, out rate))
        {
            for (int i = 0; i < rate.Length; i++)
            {
                sum += rate[i];
            }
        }
        if (sum == 0)
        {
            result[DataBox.RewardType.MASK] = 1f;
            return result;
        }
        for (int i = 0; i < rate.Length; i++)
        {
            if (rate[i] > 0) result[rewardTypes[i]] = (float)rate[i] / sum;
        }
        return result;
    }

    /// <summary>
    /// A box without a row, or with no weight at all, stays a mask box.
    /// </summary>
    public static DataBox.RewardType GetRandomRewardTypeByBoxIndex(int boxIndex)
    {
        int[] rate;
        if (!_rateByBoxIndex.TryGetValue(boxIndex, out rate))
        {
            return DataBox.RewardType.MASK;
        }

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
                return rewardTypes[i];
            }
            r -= rate[i];
        }
        return DataBox.RewardType.MASK;
    }
}
