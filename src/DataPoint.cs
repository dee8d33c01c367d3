/*
 * Holds the player's five stat-upgrade levels and the value tables those levels index, all as
 * static state shared across the game. The Load methods fill each table from text. Each level
 * setter caps a level at the last index of its table, so the tables must be loaded before any
 * level is set or any Current, MaxLevel or Info member is read. The Current values read a table at
 * the present level, the isMaxLevel checks compare the level with the table length, and the Info
 * strings combine both for display. The sum of all levels sets the reset cost, and ResetPoint puts
 * every level back to zero.
 */
using UnityEngine;
using ScottGarland;
using System.Text;
using System;
using System.Globalization;

public class DataPoint : MonoBehaviour
{
    /// <summary>
    /// The reset cost grows by one for every five levels spent: a level total of 12 gives 12 / 5 +
    /// 1 = 3, and a total of 0 still costs 1.
    /// </summary>
    public static int CurrentResetNeedCash => GetResetPoint / 5 + 1;
    public static int DamageLevel
    {
        get
        {
            return damageLevel;
        }
        set
        {
            // This caps from above only: with a 10-entry table, setting 15 stores 9. The table
            // must already be loaded, since its Length is read here.
            damageLevel = Mathf.Min(value, _damage.Length - 1);
        }
    }
    static int attackSpeedLevel;
    public static int AttackSpeedLevel
    {
        get
        {
            return attackSpeedLevel;
        }
        set
        {
            attackSpeedLevel = Mathf.Min(value, _attackSpeed.Length - 1);
        }
    }
    static int criRateLevel;
    public static int CriRateLevel
    {
        get
        {
            return criRateLevel;
        }
        set
        {
            criRateLevel = Mathf.Min(value, _criRate.Length - 1);
        }
    }
    static int criDamageLevel;
    public static int CriDamageLevel
    {
        get
        {
            return criDamageLevel;
        }

        set
        {
            criDamageLevel = Mathf.Min(value, _criDamage.Length - 1);
        }
    }
    static int coinPlusLevel;
    public static int CoinPlusLevel
    {
        get
        {
            return coinPlusLevel;
        }

        set
        {
            coinPlusLevel = Mathf.Min(value, _coinPlus.Length - 1);
        }
    }
    /// <summary>
    /// Total of all five levels, used as the basis of the reset cost and to decide whether
    /// ResetPoint has anything to undo.
    /// </summary>
    public static int GetResetPoint
    {
        get
        {
            int result = 0;
            result += AttackSpeedLevel;
            result += CoinPlusLevel;
            result += CriDamageLevel;
            result += CriRateLevel;
            result += DamageLevel;
            return result;
        }
    }

    public static void ResetPoint()
    {
        int result = GetResetPoint;
        // When every level is already zero, the reset leaves the state untouched.
        if (result != 0)
        {
            AttackSpeedLevel = 0;
            CoinPlusLevel = 0;
            CriDamageLevel = 0;
            CriRateLevel = 0;
            DamageLevel = 0;
        }
    }

    /// <summary>
    /// Backing field for DamageLevel, declared apart from the other level fields; like them it
    /// starts at level 0.
    /// </summary>
    static int damageLevel = 0;

    /// <summary>
    /// Damage is a BigInteger because its table entries are parsed as big integers, while the other
    /// four stats are floats.
    /// </summary>
    public static BigInteger CurrentDamage
    {
        get
        {
            return _damage[DamageLevel];
        }
    }
    public static float CurrentAttackSpeed
    {
        get
        {
            return _attackSpeed[AttackSpeedLevel];
        }
    }
    public static float CurrentCriRate
    {
        get
        {
            return _criRate[CriRateLevel];
        }
    }
    public static float CurrentCriDamageLevel
    {
        get
        {
            return _criDamage[CriDamageLevel];
        }
    }
    public static float CurrentCoinPlus
    {
        get
        {
            return _coinPlus[CoinPlusLevel];
        }
    }
    /// <summary>
    /// Highest reachable level, which is the last table index; a table of 10 values gives 9.
    /// </summary>
    public static int MaxLevelDamage
    {
        get
        {
            return _damage.Length - 1;
        }
    }
    public static int MaxLevelCriDamage
    {
        get
        {
            return _criDamage.Length - 1;
        }
    }
    public static int MaxLevelCriRate
    {
        get
        {
            return _criRate.Length - 1;
        }
    }
    public static int MaxLevelCoinPlus
    {
        get
        {
            return _coinPlus.Length - 1;
        }
    }
    public static int MaxLevelAttackSpeed
    {
        get
        {
            return _attackSpeed.Length - 1;
        }
    }
    /// <summary>
    /// True when the level sits on the last table entry, so the Info strings have no next value to
    /// show.
    /// </summary>
    public static bool isMaxLevelDamage
    {
        get
        {
            return DamageLevel + 1 == _damage.Length;
        }
    }
    public static bool isMaxLevelCriDamage
    {
        get
        {
            return CriDamageLevel + 1 ==_criDamage.Length;
        }
    }
    public static bool isMaxLevelCriRate
    {
        get
        {
            return CriRateLevel + 1 == _criRate.Length;
        }
    }
    public static bool isMaxLevelCoinPlus
    {
        get
        {
            return CoinPlusLevel + 1 == _coinPlus.Length;
        }
    }
    public static bool isMaxLevelAttackSpeed
    {
        get
        {
            return AttackSpeedLevel + 1 == _attackSpeed.Length;
        }
    }
    /// <summary>
    /// Builds two lines: the localized stat name with " Lv." and the level, then the current value.
    /// That value is followed either by the localized max-level text or by " ▶ " and the next
    /// level's value. Damage goes through LocalizeManager.GetNumText, unlike the percentage stats.
    /// </summary>
    public static string DamageInfo
    {
        get
        {
            StringBuilder result = new StringBuilder();
            result.Append(LocalizeManager.instance.GetString(26) + " Lv.");
            result.Append(DamageLevel);
            result.AppendLine();
            result.Append(LocalizeManager.GetNumText(CurrentDamage));
            if (isMaxLevelDamage)
            {
                result.Append(LocalizeManager.instance.GetString(35));
            }
            else
            {
                result.Append(" ▶ ");
                // Reading level + 1 stays inside the table here because the max-level branch has
                // already been ruled out.
                result.Append(LocalizeManager.GetNumText(_damage[DamageLevel + 1]));
            }

            return result.ToString();
        }
    }
    
    public static string AttackSpeedInfo
    {
        get
        {
            StringBuilder result = new StringBuilder();
            result.Append(LocalizeManager.instance.GetString(25) + " Lv.");

            result.Append(AttackSpeedLevel);
            result.AppendLine();
            // "P0" shows the float as a whole percentage in the current culture, so 0.25 becomes
            // 25 with a percent sign.
            result.Append(CurrentAttackSpeed.ToString("P0"));
            if (isMaxLevelAttackSpeed)
            {
                result.Append(LocalizeManager.instance.GetString(35));
            }
            else
            {
                result.Append(" ▶ ");
                result.Append((_attackSpeed[AttackSpeedLevel + 1]).ToString("P0"));
            }

            return result.ToString();
        }
    }
    
    public static string CriRateInfo
    {
        get
        {
            StringBuilder result = new StringBuilder();
            result.Append(LocalizeManager.instance.GetString(28) + " Lv.");
            result.Append(CriRateLevel);
            result.AppendLine();
            result.Append(CurrentCriRate.ToString("P0"));
            if (isMaxLevelCriRate)
            {
                result.Append(LocalizeManager.instance.GetString(35));
            }
            else
            {
                result.Append(" ▶ ");
                result.Append(_criRate[CriRateLevel + 1].ToString("P0"));
            }

            return result.ToString();
        }
    }
    
    public static string CriDamageInfo
    {
        get
        {
            StringBuilder result = new StringBuilder();
            result.Append(LocalizeManager.instance.GetString(29) + " Lv.");
            result.Append(CriDamageLevel);
            result.AppendLine();
            result.Append(CurrentCriDamageLevel.ToString("P0"));
            if (isMaxLevelCriDamage)
            {
                result.Append(LocalizeManager.instance.GetString(35));
            }
            else
            {
                result.Append(" ▶ ");
                result.Append(_criDamage[CriDamageLevel + 1].ToString("P0"));
            }

            return result.ToString();
        }
    }
    
    public static string CoinPlusInfo
    {
        get
        {
            StringBuilder result = new StringBuilder();
            result.Append(LocalizeManager.instance.GetString(30) + " Lv.");
            result.Append(CoinPlusLevel);
            result.AppendLine();
            result.Append(CurrentCoinPlus.ToString("P0"));
            if (isMaxLevelCoinPlus)
            {
                result.Append(LocalizeManager.instance.GetString(35));
            }
            else
            {
                result.Append(" ▶ ");
                result.Append(_coinPlus[CoinPlusLevel + 1].ToString("P0"));
            }

            return result.ToString();
        }
    }
    /// <summary>
    /// First line is the entry count, then one value per line; "3\n0.1\n0.2\n0.3" gives levels 0–2.
    /// Lines past the count are ignored, and fewer lines than the count throws. Values are read
    /// with a dot as the decimal point, whatever the device's culture.
    /// </summary>
    public static void LoadAttackSpeed(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        // Each load replaces the whole table; levels already stored are not capped again against
        // the new length.
        _attackSpeed = new float[count];
        for (int i = 1; i <= count; i++)
        {
            _attackSpeed[i - 1] = float.Parse(str[i], CultureInfo.InvariantCulture);
        }
    }
    /// <summary>
    /// Uses the same text layout as LoadAttackSpeed, but each value line goes through the
    /// BigInteger string constructor instead of float.Parse.
    /// </summary>
    public static void LoadDamage(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        _damage = new BigInteger[count];
        for (int i = 1; i <= count; i++)
        {
            _damage[i - 1] = new BigInteger(str[i]);
        }
    }

    /// <summary>
    /// Uses the same layout and invariant-culture parsing as LoadAttackSpeed, filling the critical
    /// damage table.
    /// </summary>
    public static void LoadCriDamage(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        _criDamage = new float[count];
        for (int i = 1; i <= count; i++)
        {
            _criDamage[i - 1] = float.Parse(str[i], CultureInfo.InvariantCulture);
        }
    }

    public static void LoadCriRate(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        _criRate = new float[count];
        for (int i = 1; i <= count; i++)
        {
            _criRate[i - 1] = float.Parse(str[i], CultureInfo.InvariantCulture);
        }
    }

    public static void LoadCoinPlus(string text)
    {
        string[] str = text.Split('\n');
        int count = int.Parse(str[0]);
        _coinPlus = new float[count];
        for (int i = 1; i <= count; i++)
        {
            _coinPlus[i - 1] = float.Parse(str[i], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Value tables indexed by level; each is null until its Load method runs, and its length sets
    /// that stat's maximum level.
    /// </summary>
    static BigInteger[] _damage;
    static float[] _attackSpeed;
    static float[] _criRate;
    static float[] _criDamage;
    static float[] _coinPlus;
}
