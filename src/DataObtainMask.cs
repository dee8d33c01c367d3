/*
 * Keeps the player's owned masks in one static list, each with a grade, a level, an upgrade cost,
 * a primary value and six multipliers, where exactly 1 marks an option the mask lacks. Load parses
 * tab-separated rows through the row constructor, checks each row with CheckMaskAbility, and
 * restores which list index is equipped in each deck slot. SaveData writes the rows back through
 * ToString in the same column order. AddByMaskGrade and Reset roll values from DataMask ranges for
 * a challenge level, and Upgrade grows them. UseIndexArray holds list positions, so RemoveAt
 * shifts it to keep each slot on the same mask.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DataObtainMask
{

	private int _index;
	/// <summary>
	/// DataMask index of the second option of a grade 4 mask; the row constructor sets it to -1 for
	/// every other grade.
	/// </summary>
	private int _indexForZ;

	private int _level;
	private int _challengeLevel;
	/// <summary>
	/// Coin cost of the next upgrade; it starts at the grade's entry in startNeedCoinByGrade and
	/// doubles on each Upgrade.
	/// </summary>
	private long _needCoin;
	/// <summary>
	/// Strength of the base mask's own effect, shown as a percentage; a roll puts it between the
	/// DataMask minimum and maximum, scaled by challenge level.
	/// </summary>
	private float _distinctValue;

	/// <summary>
	/// Each of these six multipliers is exactly 1 when the mask lacks that option; Info hides such
	/// values and Upgrade skips them.
	/// </summary>
	private float _damage;
	private float _criRate;
	private float _criDamage;
	private float _coinRate;

	private float _moveSpeed;
	private float _expRate;

	/// <summary>
	/// List index of the mask equipped in each of three deck slots, or -1 when the slot is empty;
	/// UseIndex reads the slot chosen by DeckManager.deckIndex.
	/// </summary>
	public static int[] UseIndexArray = new int[3] { -1, -1, -1 };
	/// <summary>
	/// Set by Load when CheckMaskAbility rerolled any saved mask; nothing in this class clears it.
	/// </summary>
	public static bool isChangedMaskOption = false;

	/// <summary>
	/// Indexed by grade 0 to 4, like maxLevelByGrade below, where grades 0 to 2 cap at level 20 and
	/// grades 3 and 4 at 30.
	/// </summary>
	private readonly static int[] startNeedCoinByGrade = new int[5] { 10000, 50000, 200000, 1000000, 1000000 };
	private readonly static int[] maxLevelByGrade = new int[5] { 20, 20, 20, 30, 30 };
	private readonly DataMask _data;
	private DataMask _dataForZ;

	private readonly int _grade;

	/// <summary>
	/// All owned masks; positions here are the indices used by Get, UseIndexArray and the list UI.
	/// Load creates it empty.
	/// </summary>
	private static List<DataObtainMask> _list;

	private const int MAX_UPGRADE_LEVEL = 10;
	private const int DELTA_COIN = 2;
	private const float DELTA_VALUE = 1.05f;

	/// <summary>
	/// Builds a newly rolled mask at level 0. etcValues is ordered damage, critical damage,
	/// critical rate, coin, exp, move speed, which differs from the saved column order.
	/// </summary>
	private DataObtainMask(int grade, int maskIndex, int challengeLevel, float distinctValue, int maskIndexForZ, float[] etcValues)
	{
		_index = maskIndex;
		_needCoin = startNeedCoinByGrade[grade];
		_distinctValue = distinctValue;
		_indexForZ = maskIndexForZ;

		_damage = etcValues[0];
		_criDamage = etcValues[1];
		_criRate = etcValues[2];
		_coinRate = etcValues[3];
		_expRate = etcValues[4];
		_moveSpeed = etcValues[5];

		_challengeLevel = challengeLevel;
		_grade = grade;

		_data = DataMask.GetAt(_index);

		// Only grade 4 masks load a second DataMask entry; for other grades _indexForZ keeps the
		// value the caller passed, which is -1 from AddByMaskGrade.
		if(_grade == 4)
		{
			_dataForZ = DataMask.GetAt(maskIndexForZ);
		}
	}

	/// <summary>
	/// Parses one row written by ToString. A row with only 9 columns leaves exp and move speed at 1
	/// and challenge level at -1, an 11-column row lacks only the challenge level, and a grade 4
	/// row also needs column 12.
	/// </summary>
	private DataObtainMask(string row)
	{
		string[] col = row.Split('\t');

		_index = int.Parse(col[0]);
		_grade = int.Parse(col[1]);
		_level = int.Parse(col[2]);
		_needCoin = long.Parse(col[3]);
		_damage = float.Parse(col[4]);
		_distinctValue = float.Parse(col[5]);
		_criRate = float.Parse(col[6]);
		_criDamage = float.Parse(col[7]);
		_coinRate = float.Parse(col[8]);

		if (col.Length <= 9)
		{
			_expRate = 1f;
			_moveSpeed = 1f;
			_challengeLevel = -1;
		}
		else
		{
			_expRate = float.Parse(col[9]);
			_moveSpeed = float.Parse(col[10]);

			if (col.Length <= 11)
			{
				_challengeLevel = -1;
			}
			else
			{
				_challengeLevel = int.Parse(col[11]);
			}
		}

		_data = DataMask.GetAt(_index);

		if (_grade == 4)
		{
			_indexForZ = int.Parse(col[12]);
			_dataForZ = DataMask.GetAt(_indexForZ);
		}
		else
		{
			_indexForZ = -1;
		}
	}

	public int Level { get { return _level; } }
	public int MaxLevel { get { return maxLevelByGrade[_grade]; } }
	public bool isMaxLevel { get { return _level == MaxLevel; } }
	public float Damage { get { return _damage; } }
	public long NeedCoin { get { return _needCoin; } }
	public float DistinctValue { get { return _distinctValue; } }
	public float CriRate { get { return _criRate; } }
	public float CriDamage { get { return _criDamage; } }
	public float CoinRate { get { return _coinRate; } }
	public float ExpRate { get { return _expRate; } }
	public float MoveSpeed { get { return _moveSpeed; } }

	public int Index { get { return _index; } }
	public int Grade { get { return _grade; } }
	public int ChallengeLevel { get { return _challengeLevel; } }

	public DataMask Data { get { return _data; } }
	public DataMask DataForZ { get { return _dataForZ; } }

	public bool isZMask { get { return Grade == 4; } }

	public static int Count { get { return _list.Count; } }
	public static int UseIndex { get { return UseIndexArray[DeckManager.deckIndex]; } set { UseIndexArray[DeckManager.deckIndex] = value; } }

	public static int UseIndexByDeckIndex(int deckIndex) { return UseIndexArray[deckIndex]; }

	/// <summary>
	/// One ToString row per mask in list order, each ended by a newline; it is empty when Load has
	/// never run, and Load reads empty text back as no masks.
	/// </summary>
	public static string SaveData
	{
		get
		{
			StringBuilder s = new StringBuilder();

			if (_list == null)
			{
				return string.Empty;
			}

			for (int i = 0; i < _list.Count; ++i)
			{
				s.Append(_list[i].ToString());
				s.AppendLine();
			}

			return s.ToString();
		}
	}

	/// <summary>
	/// True when the list index is equipped in any deck slot, not only the current one.
	/// </summary>
	public static bool isMoutingAnyDeck(int index)
	{
		for (int i = 0; i < UseIndexArray.Length; ++i)
		{
			if (UseIndexArray[i] == index)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null instead of throwing for an index outside the list.
	/// </summary>
	public static DataObtainMask Get(int index)
	{
		if (index < 0 || index >= _list.Count)
		{
			return null;
		}

		return _list[index];
	}

	/// <summary>
	/// Equips for the current deck and asks MainManager, if one exists, to refresh; the
	/// two-argument overload sets a given slot without that refresh.
	/// </summary>
	public static void Use(int index)
	{
		UseIndex = index;

		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateMask();
		}
	}

	public static void Use(int index, int deckIndex)
	{
		UseIndexArray[deckIndex] = index;
	}

	/// <summary>
	/// Null when the current deck's slot holds -1.
	/// </summary>
	public static DataObtainMask UsedMask()
	{
		int index = UseIndex;

		if (index == -1)
		{
			return null;
		}

		return Get(index);
	}

	public static int MaxCount
	{
		get
		{
			return 40;
		}
	}

	public static void Release()
	{
		UseIndex = -1;
		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateMask();
        }
	}

	public static void Release(int deckIndex)
	{
		UseIndexArray[deckIndex] = -1;
	}

	/// <summary>
	/// Keeps UseIndexArray aligned after the list shrinks: a slot holding the removed index becomes
	/// -1, and any higher index moves down one. Example: slots {2, 5, -1} with index 2 removed
	/// become {-1, 4, -1}.
	/// </summary>
	public static void RemoveAt(int index)
	{
		for (int i = 0; i < UseIndexArray.Length; ++i)
		{
			if (UseIndexArray[i] == index)
			{
				UseIndexArray[i] = -1;
			}
			else if (index < UseIndexArray[i])
			{
				--UseIndexArray[i];
			}
		}

		_list.RemoveAt(index);
		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateMask();
        }
	}

	public static void InfoAt(int index)
	{
		_list[index].Info();
	}

	/// <summary>
	/// Replaces the list, so earlier masks are dropped even when text is empty; usedIndex is copied
	/// into the deck slots by position.
	/// </summary>
	public static void Load(string text, int[] usedIndex)
	{
		_list = new List<DataObtainMask>();

		if (text.Equals(string.Empty))
		{
			return;
		}

		string[] row = text.Split('\n');

		for (int i = 0; i < row.Length; ++i)
		{
			// Stops at the first empty row, which is where the trailing newline from SaveData
			// leaves an empty piece; rows after a blank line are not read.
			if (row[i].Equals(string.Empty))
			{
				break;
			}

			var tMask = new DataObtainMask(row[i]);
			tMask = CheckMaskAbility(tMask);

			_list.Add(tMask);
		}

		for (int i = 0; i < usedIndex.Length; ++i)
		{
			UseIndexArray[i] = usedIndex[i];

			if (UseIndexArray[i] != -1)
			{
				Use(UseIndexArray[i], i);
			}
			else
			{
				Release(i);
			}
		}
	}

	/// <summary>
	/// Compares the level that DataMask.GetMaskLevel derives from the saved primary value and level
	/// with the stored challenge level. A gap above 2, such as derived 8 against stored 5, rerolls
	/// the mask for the stored level; rows with challenge level -1 are kept as they are.
	/// </summary>
	private static DataObtainMask CheckMaskAbility(DataObtainMask tMask)
	{
		var level = tMask.Data.GetMaskLevel(tMask.DistinctValue, tMask.Level);
		if (Mathf.Abs(level - tMask.ChallengeLevel) > 2 && tMask.ChallengeLevel != -1)
		{
			isChangedMaskOption = true;
			return ResetMask(tMask, tMask.ChallengeLevel);
		}

		return tMask;
	}

	/// <summary>
	/// Rerolls values for challenge level cLv but keeps which options the mask has, since only
	/// values other than 1 are redrawn, and leaves the Z option unchanged. It resets to level 0 and
	/// then replays Upgrade up to the old level, so the cost and values match that level again.
	/// </summary>
	private static DataObtainMask ResetMask(DataObtainMask tMask, int cLv)
	{
		int maskLv = tMask.Level;

		DataMask data = DataMask.GetAt(tMask.Data.index);

		tMask._needCoin = startNeedCoinByGrade[tMask.Grade];
		tMask._level = 0;
		// Example: min 0.1, max 0.4 and cLv 29 give 0.1 + 0.3 * 30 / 300 = 0.13.
		tMask._distinctValue = data.minDistinctValue + ((data.maxDistinctValue - data.minDistinctValue) * (cLv + 1) / 300f);

		if (tMask._damage != 1f) { tMask._damage = UnityEngine.Random.Range(DataMask.MinDamageByChallengeLevel(cLv), DataMask.MaxDamageByChallengeLevel(cLv)); }
		if (tMask._criDamage != 1f) { tMask._criDamage = UnityEngine.Random.Range(DataMask.MinCriDamageChallengeLevel(cLv), DataMask.MaxCriDamageByChallengeLevel(cLv)); }
		if (tMask._criRate != 1f) { tMask._criRate = UnityEngine.Random.Range(DataMask.MinCriRateChallengeLevel(cLv), DataMask.MaxCriRateByChallengeLevel(cLv)); }
		if (tMask._coinRate != 1f) { tMask._coinRate = UnityEngine.Random.Range(DataMask.MinCoinRateChallengeLevel(cLv), DataMask.MaxCoinRateByChallengeLevel(cLv)); }
		if (tMask._expRate != 1f) { tMask._expRate = UnityEngine.Random.Range(DataMask.MinExpRateChallengeLevel(cLv), DataMask.MaxExpRateByChallengeLevel(cLv)); }
		if (tMask._moveSpeed != 1f) { tMask._moveSpeed = UnityEngine.Random.Range(DataMask.MinMoveSpeedChallengeLevel(cLv), DataMask.MaxMoveSpeedByChallengeLevel(cLv)); }

		while (tMask._level < maskLv)
		{
			tMask.Upgrade();
		}

		return tMask;
	}

	public static void UpgradeAt(int index)
	{
		_list[index].Upgrade();
	}

	public static void ChangeOptionAt(int index)
	{
		_list[index].Reset();
	}

	/// <summary>
	/// Creates a random mask of the given grade; level picks the value ranges and is stored as its
	/// challenge level. Grade 0 gets no extra option, grade 1 one, grade 2 two, and grades 3 and 4
	/// three, each in a different slot, while the rest stay 1. The mask is appended and MaskManager
	/// is told.
	/// </summary>
	public static DataObtainMask AddByMaskGrade(int grade, int level)
	{
		var maskIndex = UnityEngine.Random.Range(0, DataMask.Count);
		int maskIndexForZ = -1;
		var data = DataMask.GetAt(maskIndex);

		var distinctValue = (data.minDistinctValue + ((data.maxDistinctValue - data.minDistinctValue) * (level + 1) / 300f));

		if (grade == 4)
		{
			maskIndexForZ = DataMask.GetRandomOptionForZ(maskIndex);
		}

		float[] etcValues = new float[6] {
			UnityEngine.Random.Range(DataMask.MinDamageByChallengeLevel(level), DataMask.MaxDamageByChallengeLevel(level)),
			UnityEngine.Random.Range(DataMask.MinCriDamageChallengeLevel(level), DataMask.MaxCriDamageByChallengeLevel(level)),
			UnityEngine.Random.Range(DataMask.MinCriRateChallengeLevel(level), DataMask.MaxCriRateByChallengeLevel(level)),
			UnityEngine.Random.Range(DataMask.MinCoinRateChallengeLevel(level), DataMask.MaxCoinRateByChallengeLevel(level)),
			UnityEngine.Random.Range(DataMask.MinExpRateChallengeLevel(level), DataMask.MaxExpRateByChallengeLevel(level)),
			UnityEngine.Random.Range(DataMask.MinMoveSpeedChallengeLevel(level), DataMask.MaxMoveSpeedByChallengeLevel(level))
		};

		var _count = _list.Count;

		float[] resultValues = new float[6] { 1f, 1f, 1f, 1f, 1f, 1f };

		// Redraws while the drawn slot already holds a rolled value, so each pass fills a slot not
		// chosen before.
		for (int i = 0; i < Mathf.Min(grade, 3); i++)
		{
			int randomIndex;

			do
			{
				randomIndex = UnityEngine.Random.Range(0, etcValues.Length);
			} while (resultValues[randomIndex] != 1f);

			resultValues[randomIndex] = etcValues[randomIndex];
		}

		var tMask = new DataObtainMask(grade, maskIndex, level, distinctValue, maskIndexForZ, resultValues);

		_list.Add(tMask);

		MaskManager.Instance.Add();

		return tMask;
	}

	/// <summary>
	/// One line with the base mask's text and the primary value as a whole percent, so 0.13 shows
	/// as 13%.
	/// </summary>
	public string DistinceInfo()
	{
		StringBuilder s = new StringBuilder(100);

		s.Append(Data.info);
		s.Append(" <color=#ffffff>");
		s.Append(_distinctValue.ToString("P0"));
		s.Append("</color>");
		s.AppendLine();

		return s.ToString();
	}

	public string UpgradeHint()
	{
		StringBuilder s = new StringBuilder(100);

		s.Append(LocalizeManager.instance.GetString(17));
		s.Append(" + ");
		s.Append((1.05f - 1f).ToString("P0"));	// 자릿수 오류 대비(1.05f == 1.0499999 -> 0.05 == .499999)

		return s.ToString();
	}

	/// <summary>
	/// Rich-text lines: for grade 4 the Z option text with the primary value, then one line for
	/// each multiplier that is not 1, as whole percents, so 1.2 shows as 120%.
	/// </summary>
	public string Info()
	{
		StringBuilder s = new StringBuilder(400);

		if(Grade == 4)
		{
			s.Append(DataForZ.info);
			s.Append(" <color=#ffffff>");
			s.Append(_distinctValue.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if (_damage != 1f)
		{
			s.Append(LocalizeManager.instance.GetString(26));
			s.Append(" <color=#ffffff>");
			s.Append(_damage.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if (_criDamage != 1f)
		{
			s.Append(LocalizeManager.instance.GetString(29));
			s.Append(" <color=#ffffff>");
			s.Append(_criDamage.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if (_criRate != 1f)
		{
			s.Append(LocalizeManager.instance.GetString(28));
			s.Append(" <color=#ffffff>");
			s.Append(_criRate.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if (_coinRate != 1f)
		{
			s.Append(LocalizeManager.instance.GetString(30));
			s.Append(" <color=#ffffff>");
			s.Append(_coinRate.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if (_expRate != 1f)
		{
			s.Append(LocalizeManager.instance.GetString(42));
			s.Append(" <color=#ffffff>");
			s.Append(_expRate.ToString("P0"));
			s.Append("</color>");
			s.AppendLine();
		}

		if(_moveSpeed != 1f)
        {
            s.Append(LocalizeManager.instance.GetString(43));
            s.Append(" <color=#ffffff>");
            s.Append(_moveSpeed.ToString("P0"));
            s.Append("</color>");
            s.AppendLine();
        }

		return s.ToString();
	}

	/// <summary>
	/// Raises the level by one, doubles the next cost and multiplies each present value by 1.05;
	/// critical rate is capped at 0.5 and move speed at 4. Example: a grade 0 mask costs 10000,
	/// then 20000 after one upgrade and 80000 after three.
	/// </summary>
	public void Upgrade()
	{
		++_level;
		_needCoin *= 2;
		if (_distinctValue != 1f)
		{
			_distinctValue *= 1.05f;
		}
		if (_damage != 1f)
		{
			_damage *= 1.05f;
		}
		if (_criRate != 1f)
		{
			_criRate = Mathf.Min(_criRate * 1.05f, 0.5f);
		}
		if (_criDamage != 1f)
		{
			_criDamage *= 1.05f;
		}
		if (_coinRate != 1f)
		{
			_coinRate *= 1.05f;
		}
		if (_expRate != 1f)
		{
			_expRate *= 1.05f;
		}
		if (_moveSpeed != 1f)
		{
			_moveSpeed = Mathf.Min(_moveSpeed * 1.05f, 4f);
		}
	}

	/// <summary>
	/// Rerolls the mask at its challenge level, or at the level GetMaskLevel derives when that is
	/// -1. Unlike ResetMask, it also redraws which options exist and, for grade 4, the Z option.
	/// Level returns to 0 and cost to the grade's start, while _challengeLevel itself is left
	/// unchanged.
	/// </summary>
	public void Reset()
	{
		int index = Index;
		DataMask data = DataMask.GetAt(index);

		int cLv = _challengeLevel;
		if (cLv == -1)
		{
			cLv = data.GetMaskLevel(_distinctValue, Level);
		}

		_level = 0;
		_needCoin = startNeedCoinByGrade[Grade];

		var distinctValue = data.minDistinctValue + ((data.maxDistinctValue - data.minDistinctValue) * (cLv + 1) / 300f);

		float[] etcValues = new float[6] {
			UnityEngine.Random.Range(DataMask.MinDamageByChallengeLevel(cLv), DataMask.MaxDamageByChallengeLevel(cLv)),
			UnityEngine.Random.Range(DataMask.MinCriDamageChallengeLevel(cLv), DataMask.MaxCriDamageByChallengeLevel(cLv)),
			UnityEngine.Random.Range(DataMask.MinCriRateChallengeLevel(cLv), DataMask.MaxCriRateByChallengeLevel(cLv)),
			UnityEngine.Random.Range(DataMask.MinCoinRateChallengeLevel(cLv), DataMask.MaxCoinRateByChallengeLevel(cLv)),
			UnityEngine.Random.Range(DataMask.MinExpRateChallengeLevel(cLv), DataMask.MaxExpRateByChallengeLevel(cLv)),
			UnityEngine.Random.Range(DataMask.MinMoveSpeedChallengeLevel(cLv), DataMask.MaxMoveSpeedByChallengeLevel(cLv))
		};

		var _count = _list.Count;

		float[] resultValues = new float[6] { 1f, 1f, 1f, 1f, 1f, 1f };

		for (int i = 0; i < Mathf.Min(_grade, 3); i++)
		{
			int randomIndex;

			do
			{
				randomIndex = UnityEngine.Random.Range(0, etcValues.Length);
			} while (resultValues[randomIndex] != 1f);

			resultValues[randomIndex] = etcValues[randomIndex];
		}

		if (Grade == 4)
		{
			_indexForZ = DataMask.GetRandomOptionForZ(_index);
			_dataForZ = DataMask.GetAt(_indexForZ);
		}

		_distinctValue = distinctValue;
		_damage = resultValues[0];
		_criDamage = resultValues[1];
		_criRate = resultValues[2];
		_coinRate = resultValues[3];
		_expRate = resultValues[4];
		_moveSpeed = resultValues[5];
	}

	/// <summary>
	/// Writes the 13 columns the row constructor reads, in its order, each followed by a tab, so
	/// Split yields a fourteenth, empty piece that the constructor does not read.
	/// </summary>
	public override string ToString()
	{
		var s = new StringBuilder();

		s.Append(_data.index);
		s.Append('\t');
		s.Append(_grade);
		s.Append('\t');
		s.Append(_level);
		s.Append('\t');
		s.Append(_needCoin);
		s.Append('\t');
		s.Append(_damage);
		s.Append('\t');
		s.Append(_distinctValue);
		s.Append('\t');
		s.Append(_criRate);
		s.Append('\t');
		s.Append(_criDamage);
		s.Append('\t');
		s.Append(_coinRate);
		s.Append('\t');
		s.Append(_expRate);
		s.Append('\t');
		s.Append(_moveSpeed);
		s.Append('\t');
		s.Append(_challengeLevel);
		s.Append('\t');
		s.Append(_indexForZ);
		s.Append('\t');

		return s.ToString();
	}

	/// <summary>
	/// Grade label and color both come from DataBox by grade.
	/// </summary>
	public string GradeText()
	{
		return DataBox.GradeText(_grade);
	}

	public Color GradeColor()
	{
		return DataBox.GradeColor(_grade);
	}

}
