/*
 * Holds the cape definitions read from tab-separated rows, plus the ranges that random bonus stats
 * on a cape are rolled from at a given challenge level. Load must run before GetAt, Count,
 * NormalSprite or GetRandomOptionForZ, since they read _list and _sprites, and DataChallenge must
 * be loaded before the level formulas, which divide by DataChallenge.Count. Each stat has a min
 * and max constant; the Min and Max methods turn the level into a window inside that span.
 * GetCapeLevel maps a rolled value onto a 0 to 300 scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Static table of cape definitions loaded from tab-separated text, plus the formulas that scale
/// random bonus stats by challenge level.
/// </summary>
public class DataCape
{
	public readonly int index;
	public readonly string name;
	public readonly string info;
    public readonly string skillname = string.Empty;
    public readonly float minDistinctValue;
	public readonly float maxDistinctValue;
	public readonly Sprite sprite;

	static List<DataCape> _list;
	static Sprite[] _sprites;

	public const float minDamage = 1.5f;
	public const float maxDamage = 45f;

	public const float minCriDamage = 1.5f;
	public const float maxCriDamage = 45f;

	public const float minCriRate = 0.05f;
	public const float maxCriRate = 0.5f;

	public const float minCoinRate = 1.2f;
	public const float maxCoinRate = 21f;

	public const float minExpRate = 1.2f;
	public const float maxExpRate = 21f;

	public const float minMoveSpeed = 1.4f;
	public const float maxMoveSpeed = 4f;
	
	/// <summary>
	/// Sets the level window: the low end of a range follows level lv - 4 and the high end level lv
	/// + 6.
	/// </summary>
	private const int RANGE = 5;

	private DataCape (string[] row)
	{
		index = int.Parse(row[0]);
		name = row [1];

        info = row[2];
        skillname = row[3];
       
        // InvariantCulture keeps a dot as the decimal point, whatever the device's locale.
        minDistinctValue = float.Parse (row [4], CultureInfo.InvariantCulture);
		maxDistinctValue = float.Parse (row [5], CultureInfo.InvariantCulture);

		// The row's index also picks the sprite, so the sprite sheet must hold at least as many
		// sprites as the highest cape index.
		sprite = _sprites[index];
	}

    public static Sprite NormalSprite
    {
        get
        {
            // The last sprite in the sheet is reserved for the normal cape, so no definition row
            // should use that index.
            return _sprites[_sprites.Length - 1];
        }
    }
    	
	public static int Count {
		get {
			return _list.Count;
		}
	}

	public static void Load(string text)
	{
		string[] rows = text.Split('\n');
		_list = new List<DataCape>();
		_sprites = Resources.LoadAll<Sprite>("Sprite/capepack");

		for (int i = 0; i < rows.Length; i++)
		{
			// Reading stops at the first empty row, so a trailing newline ends the table and any
			// rows after a blank line are never loaded.
			if (rows[i].Equals(string.Empty))
			{
				break;
			}

			string[] columns = rows[i].Split('\t');
			DataCape dCape = new DataCape(columns);
			_list.Add(dCape);
		}
	}

	
	/// <summary>
	/// Example with DataChallenge.Count 100 and lv 10: 1.5 + 43.5 * 6 / 100 = 4.11. At lv 0 the sum
	/// falls below 1.5, so Mathf.Max returns minDamage.
	/// </summary>
	public static float MinDamageByChallengeLevel(int lv)
	{
        // inter is the full span from minDamage to maxDamage; every pair below follows this same
        // pattern with its own constants.
        const float inter = 45f - 1.5f;
		return Mathf.Max(minDamage, minDamage + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}

	public static float MaxDamageByChallengeLevel(int lv)
	{
        const float inter = 45f - 1.5f;
        // Example with DataChallenge.Count 100 and lv 10: 1.5 + 43.5 * 16 / 100 = 8.46. Once lv +
        // 6 reaches Count, Mathf.Min caps the result at maxDamage.
        return Mathf.Min(maxDamage, minDamage + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}

	public static float MinCriRateChallengeLevel(int lv)
	{
        const float inter = 0.5f - 0.05f;
		return Mathf.Max(minCriRate, minCriRate + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}

	public static float MaxCriRateByChallengeLevel(int lv)
	{
        const float inter = 0.5f - 0.05f;
        return Mathf.Min(maxCriRate, minCriRate + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}

	
	public static float MinCriDamageChallengeLevel(int lv)
	{
        const float inter = 45f - 1.5f;
        return Mathf.Max(minCriDamage, minCriDamage + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}

	public static float MaxCriDamageByChallengeLevel(int lv)
	{
        const float inter = 45f - 1.5f;
        return Mathf.Min(maxCriDamage, minCriDamage + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}


	public static float MinCoinRateChallengeLevel(int lv)
	{
		const float inter = 21f - 1.2f;
		return Mathf.Max(minCoinRate, minCoinRate + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}

	public static float MaxCoinRateByChallengeLevel(int lv)
	{
        const float inter = 21f - 1.2f;
        return Mathf.Min(maxCoinRate, minCoinRate + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}

	public static float MinExpRateChallengeLevel(int lv)
	{
        const float inter = 21f - 1.2f;
        return Mathf.Max(minExpRate, minExpRate + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}
	
	public static float MaxExpRateByChallengeLevel(int lv)
	{
        const float inter = 21f - 1.2f;
        return Mathf.Min(maxExpRate, minExpRate + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}

	public static float MinMoveSpeedChallengeLevel(int lv)
	{
        const float inter = 4f - 1.4f;
        return Mathf.Max(minMoveSpeed, minMoveSpeed + inter * (lv - RANGE + 1) / DataChallenge.Count);
	}
	
	public static float MaxMoveSpeedByChallengeLevel(int lv)
	{
        const float inter = 4f - 1.4f;
        return Mathf.Min(maxMoveSpeed, minMoveSpeed + inter * (lv + RANGE + 1) / DataChallenge.Count);
	}

	/// <summary>
	/// This loops until a different index is drawn, so it never returns when only one cape is
	/// defined.
	/// </summary>
	public static int GetRandomOptionForZ(int excludeIndex)
	{
		int option;
		do
		{
			// The int overload of Random.Range excludes its upper bound, so option runs from 0 to
			// Count - 1.
			option = Random.Range(0, _list.Count);
		}
		while (excludeIndex == option);
		return option;
	}

	public static DataCape GetAt (int index)
	{
		// No bounds are adjusted here, so an index outside the list throws.
		return _list[index];
	}


	public int GetCapeLevel(float _distinctValue, int lv)
	{
        // Each level multiplies the value by 0.9523, so the same value scores lower at a higher
        // level: 10 at lv 2 becomes about 9.069.
        for (int q = 0; q < lv; ++q)
        {
            _distinctValue *= 0.9523f;
        }

        // Linear map onto 0 to 300, then truncated and clamped: with min 1 and max 11, (9.069 - 1)
        // / 10 * 300 gives 242.
        return Mathf.Clamp((int)((_distinctValue - minDistinctValue) / (maxDistinctValue - minDistinctValue) * 300f), 0, 300);

	}
}
