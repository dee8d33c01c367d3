using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app product table; position i is IAPManager.productIds[i]. Timed packages share a start id
/// from 1 to 6, whose remaining seconds come from the account.
/// </summary>
public class DataPackage
{
    public enum Type
    {
        DIA,
        PACKAGE
    }

    public enum Booster
    {
        NONE,
        COIN3,
        EXP3
    }

    /// <summary>
    /// Start ids of the coin x3 and exp x3 boosters.
    /// </summary>
    const int COIN_BOOST_START_ID = 4;
    const int EXP_BOOST_START_ID = 6;

    readonly int index;
    public readonly string name;
    public readonly Type type;
    public readonly int price;
    public readonly long rewardCoin;
    public readonly int rewardCash;
    public readonly int rewardToken;
    public readonly Booster booster;
    /// <summary>
    /// Gift box id, or -1 for none.
    /// </summary>
    public readonly int boxId;
    /// <summary>
    /// How long the package lasts once bought.
    /// </summary>
    public readonly int seconds;
    /// <summary>
    /// Timer slot 1..6, or -1 for a package that is not timed.
    /// </summary>
    public readonly int startAtId;
    public readonly Sprite sprite;

    static List<DataPackage> _list;
    static Sprite[] _sprites;

    /// <summary>
    /// TimeCheckManager.realtimeSinceStartup at which each start id runs out; -1 if not running.
    /// </summary>
    static int[] _endAtByStartId = new int[] { -1, -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// Columns are index, name, type, price, reward coin, reward cash, reward token, booster, box
    /// id, seconds and start id.
    /// </summary>
    DataPackage(string[] row)
    {
        index = int.Parse(row[0]);
        name = row[1];
        type = (Type)Enum.Parse(typeof(Type), row[2]);
        price = int.Parse(row[3]);
        rewardCoin = long.Parse(row[4]);
        rewardCash = int.Parse(row[5]);
        rewardToken = int.Parse(row[6]);
        booster = (Booster)Enum.Parse(typeof(Booster), row[7]);
        boxId = int.Parse(row[8]);
        seconds = int.Parse(row[9]);
        startAtId = int.Parse(row[10]);
        sprite = _sprites[index];
    }

    public static void Load(string text)
    {
        string[] row = text.Split('\n');
        _list = new List<DataPackage>();
        _sprites = Resources.LoadAll<Sprite>("Sprite/packagepack");

        for (int i = 0; i < row.Length; i++)
        {
            // Loading stops at the first empty row.
            if (row[i].Equals(string.Empty)) break;
            _list.Add(new DataPackage(row[i].Split('\t')));
        }
    }

    /// <summary>
    /// Null before the table is loaded or for an unknown id.
    /// </summary>
    public static DataPackage GetAt(int index)
    {
        if (_list == null || index < 0 || index >= _list.Count)
        {
            return null;
        }
        return _list[index];
    }

    /// <summary>
    /// seconds is the time left on the start id; -1 means it is not running.
    /// </summary>
    public static void SetRemainPackageSeconds(int startId, int seconds)
    {
        _endAtByStartId[startId] = seconds < 0 ? -1 : TimeCheckManager.realtimeSinceStartup + seconds;
    }

    /// <summary>
    /// Seconds left on the start id, or -1 when it is not running (or the package is not timed).
    /// </summary>
    public static int remainSecondsByStartId(int startId)
    {
        if (startId < 0 || _endAtByStartId[startId] == -1)
        {
            return -1;
        }
        int remain = _endAtByStartId[startId] - TimeCheckManager.realtimeSinceStartup;
        return remain > 0 ? remain : -1;
    }

    /// <summary>
    /// Time left as "hh:mm:ss", with the days in front when there are any; empty when not running.
    /// </summary>
    public static string remainTimeStringByStartId(int startId)
    {
        int remain = remainSecondsByStartId(startId);
        if (remain <= 0)
        {
            return string.Empty;
        }

        int day = remain / Const.DAY;
        string time = string.Format("{0:00}:{1:00}:{2:00}", remain % Const.DAY / Const.HOUR, remain % Const.HOUR / Const.MINUTE, remain % Const.MINUTE);
        if (day > 0)
        {
            return string.Format("{0}d {1}", day, time);
        }
        return time;
    }

    public static bool isOnCoinBoost { get { return remainSecondsByStartId(COIN_BOOST_START_ID) > 0; } }
    public static bool isOnExpBoost { get { return remainSecondsByStartId(EXP_BOOST_START_ID) > 0; } }
}
