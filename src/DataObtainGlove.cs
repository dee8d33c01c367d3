/*
 * Keeps the player's owned gloves as a static list. Each glove is a catalog DataGlove plus a
 * grade, an upgrade level, a coin cost and six stat multipliers, where exactly 1 marks an option
 * the glove lacks. Gloves enter through Load, which parses saved rows after DataGlove.Load has
 * filled the catalog, or through AddByGloveGrade, which rolls a new one; SaveData writes them back
 * in the same column order. Upgrade, Reset and the load-time CheckGloveAbility change gloves in
 * place. A three-slot array records which list index each deck equips, and RemoveAt keeps those
 * slots aligned when the list shrinks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class DataObtainGlove
{
	private readonly int _index;

	/// <summary>
	/// Second catalog entry, set only for grade 4 gloves; other grades keep -1 here and null in
	/// _dataForZ.
	/// </summary>
	private int _indexForZ;

	private readonly DataGlove _data;

	private DataGlove _dataForZ;

	private readonly int _grade;

	private int _level;
	/// <summary>
	/// -1 means unknown: CheckGloveAbility leaves such gloves alone and Reset derives a level from
	/// the distinct value instead.
	/// </summary>
	private int _challengeLevel;

	/// <summary>
	/// Doubles on every Upgrade. Grades 3 and 4 start at 1,000,000, so 30 upgrades reach about
	/// 1.07e15, which still fits in a long.
	/// </summary>
	private long _needCoin;

	private float _distinctValue;
	private float _damage;
	private float _criRate;
	private float _criDamage;
	private float _coinRate;
	private float _moveSpeed;
	private float _expRate;

	private static List<DataObtainGlove> _list;

	private const int MAX_UPGRADE_LEVEL = 10;
    private const int DELTA_COIN = 2;
    private const float DELTA_VALUE = 1.05f;

	/// <summary>
	/// Builds a freshly rolled glove at level 0. etcValues are in the order damage, crit damage,
	/// crit rate, coin rate, exp rate, move speed, which is the roll-array order, not the save-row
	/// order.
	/// </summary>
	private DataObtainGlove (int grade, int gloveIndex, int challengeLevel, float distinctValue, int gloveIndexForZ, float[] etcValues)
	{
		_index = gloveIndex;
		_needCoin = startNeedCoinByGrade[grade];
		_distinctValue = distinctValue;
		_indexForZ = gloveIndexForZ;

		_damage = etcValues[0];
		_criDamage = etcValues[1];
		_criRate = etcValues[2];
		_coinRate = etcValues[3];
		_expRate = etcValues[4];
		_moveSpeed = etcValues[5];
		_challengeLevel = challengeLevel;
		
		_grade = grade;
		_data = DataGlove.GetAt(_index); 

		if (_grade == 4)
		{
			_dataForZ = DataGlove.GetAt(gloveIndexForZ);
		}
	}

	/// <summary>
	/// Parses a saved row in this order: index, grade, level, cost, damage, distinct value, crit
	/// rate, crit damage, coin rate, then optional exp rate, move speed, challenge level and, for
	/// grade 4, the second glove index. Floats use the current culture, the same culture ToString
	/// writes them with.
	/// </summary>
	private DataObtainGlove(string row)
	{
		string[] column = row.Split('\t');
		_index = int.Parse(column[0]);
		_grade = int.Parse(column[1]);
		_level = int.Parse(column[2]);
		_needCoin = long.Parse(column[3]);
		_damage = float.Parse(column[4]);
		_distinctValue = float.Parse(column[5]);
		_criRate = float.Parse(column[6]);
		_criDamage = float.Parse(column[7]);
		_coinRate = float.Parse(column[8]);

		// Shorter rows lack the later columns and get neutral 1 multipliers and an unknown
		// challenge level.
		if (column.Length <= 9)
		{
			_expRate = 1f;
			_moveSpeed = 1f;
			_challengeLevel = -1;
		}
		else
		{
			_expRate = float.Parse(column[9]);
			_moveSpeed = float.Parse(column[10]);


		    if (column.Length <= 11)
		    {
		        _challengeLevel = -1;
		    }
		    else
		    {
		        _challengeLevel = int.Parse(column[11]);
		    }
		}

		_data = DataGlove.GetAt(_index);

		// A grade 4 row must carry column 12, so it also needs columns 9 to 11.
		if (_grade == 4)
		{
			_indexForZ = int.Parse(column[12]);
			_dataForZ = DataGlove.GetAt(_indexForZ);
		}
		else
		{
			_indexForZ = -1;
		}
	}

	/// <summary>
	/// Both tables are indexed by grade, so grades must run from 0 to 4.
	/// </summary>
	private static readonly int[] startNeedCoinByGrade = new int[] { 10000, 50000, 200000, 1000000, 1000000 }; 

	private static readonly int[] maxLevelByGrade = new int[] { 20, 20, 20, 30, 30 };

	public int Level {
		get {
			return _level;
		}
	}

	public int MaxLevel {
		get {
			return maxLevelByGrade[_grade];
		}
	}

	public bool isMaxLevel {
		get {
			return _level == MaxLevel;
		}
	}

	public float Damage {
		get {
			return _damage;
		}
	}

	public long NeedCoin {
		get {
			return _needCoin;
		}
	}

	public float DistinctValue {
		get {
			return _distinctValue;
		}
	}

	public float CriRate {
		get {
			return _criRate;
		}
	}

	public float CriDamage {
		get {
			return _criDamage;
		}
	}

	public float CoinRate {
		get {
			return _coinRate;
		}
	}

	public float ExpRate {
		get {
			return _expRate;
		}
	}

	public float MoveSpeed {
		get {
			return _moveSpeed;
		}
	}

	public int Index {
		get {
			return _index;
		}
	}

	public int Grade {
		get {
			return _grade;
		}
	}
	
	public int ChallengeLevel {
		get {
			return _challengeLevel;
		}
	}

	public DataGlove Data {
		get {
			return _data;
		}
	}

	public DataGlove DataForZ {
		get {
			return _dataForZ;
		}
	}

	public bool isZGlove{
		get{
			return Grade == 4;
		}
	}

	public static int Count {
		get {
			return _list.Count;
		}
	}

    /// <summary>
    /// One equipped list index per deck, -1 for none; UseIndex reads and writes the slot for
    /// DeckManager.deckIndex.
    /// </summary>
    public static int[] UseIndexArray = new int[] { -1, -1, -1 };
	public static int UseIndex {
		get {
            return UseIndexArray[DeckManager.deckIndex];
		}
		set {
            UseIndexArray[DeckManager.deckIndex] = value;
		}
	}
    public static int UseIndexByDeckIndex(int deckIndex)
    {
        return UseIndexArray[deckIndex];
    }
	/// <summary>
	/// Each row ends in a tab before AppendLine, so a '\r' left behind when Load splits on '\n'
	/// lands in an unused last column.
	/// </summary>
	public static string SaveData {
		get {
			StringBuilder result = new StringBuilder();

			if (_list == null)
			{
				return string.Empty;
			}

			int i;
			for (i = 0; i < _list.Count; i++)
			{
				result.Append(_list[i].ToString());
				result.AppendLine();
			}

			return result.ToString();
		}
	}

	public static bool isMoutingAnyDeck(int index) {
		for (int i = 0; i < UseIndexArray.Length; ++i) {
			if (UseIndexArray[i] == index)
				return true;
		}
		return false;
	}


	public static DataObtainGlove Get (int index)
	{
		if (index < 0 || index >= _list.Count)
		{
			return null;
		}

		return _list[index];
	}

	/// <summary>
	/// Equips on the current deck and refreshes MainManager when one exists; the two-argument
	/// overload only sets the slot.
	/// </summary>
	public static void Use (int index)
	{
		UseIndex = index;

		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateGlove();
		}
	}

	public static void Use (int index, int deckIndex)
	{
		UseIndexArray[deckIndex] = index;
	}

	public static DataObtainGlove UsedGlove ()
	{
		int usedIndex = UseIndex;

		if (usedIndex == -1)
		{
			return null;
		}

		return Get(usedIndex);
	}

	public static int MaxCount {
		get {
			return 40;
		}
	}

	public static void Release ()
	{
		UseIndex = -1;

		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateGlove();
		}
	}

	public static void Release (int deckIndex)
	{
		UseIndexArray[deckIndex] = -1;
	}


	/// <summary>
	/// Slots on the removed glove are cleared, and slots past it move down one so they still name
	/// the same gloves. For example, slots {2, 5, -1} with index 2 removed become {-1, 4, -1}.
	/// </summary>
	public static void RemoveAt (int index)
	{
		for (int i = 0; i < UseIndexArray.Length; i++) {
			if (UseIndexArray[i] == index) {
				UseIndexArray[i] = -1;
			} else if (index < UseIndexArray[i]){
				UseIndexArray[i]--;
			}
		}
		_list.RemoveAt(index);

		if (MainManager.Instance)
		{
			MainManager.Instance.UpdateGlove();
		}
	}

	public static void InfoAt (int index)
	{
		_list[index].Info();
	}



	public static bool isChangedGloveOption = false;

	/// <summary>
	/// DataGlove.Load must run first, because each row looks up its catalog entry. Parsing stops at
	/// the first empty row. usedIndex gives one entry per deck and must be no longer than
	/// UseIndexArray.
	/// </summary>
	public static void Load(string text, int[] usedIndex)
	{
		_list = new List<DataObtainGlove>();

		// Empty text returns before the deck slots are copied, so UseIndexArray keeps its previous
		// values.
		if (text.Equals(string.Empty))
		{
			return;
		}


		string[] rows = text.Split('\n');

		for (int i = 0; i < rows.Length; i++)
		{
			if (rows[i].Equals(string.Empty))
			{
				break;
			}

			DataObtainGlove tGlove = new DataObtainGlove(rows[i]);

			tGlove = CheckGloveAbility(tGlove);
			_list.Add(tGlove);
		}

		for (int i=0; i < usedIndex.Length; ++i) {
			UseIndexArray[i] = usedIndex [i];
			if (UseIndexArray [i] != -1) {
				Use (UseIndexArray [i], i);	
			} else {
				Release (i);
			}
		}
	}

	/// <summary>
	/// Compares the level implied by the distinct value with the stored challenge level. A gap of 3
	/// or more, such as stored 50 against computed 46, rerolls the glove at level 50 and raises
	/// isChangedGloveOption for the caller.
	/// </summary>
	private static DataObtainGlove CheckGloveAbility(DataObtainGlove tGlove)
	{
		int realGloveLv = tGlove.Data.GetGloveLevel (tGlove.DistinctValue, tGlove.Level);
		if (Mathf.Abs (realGloveLv - tGlove.ChallengeLevel) >= 3 && tGlove.ChallengeLevel != -1) {
			DataObtainGlove.isChangedGloveOption = true;
			return ResetGlove (tGlove, tGlove.ChallengeLevel);
		} else {	
			return tGlove;
		}
	}

	/// <summary>
	/// Changes tGlove in place. It resets cost, level and distinct value to those of a fresh glove
	/// for cLv and rerolls only the options the glove already has, so the option set stays the
	/// same. It then replays Upgrade up to the old level so that cost and stats match it.
	/// </summary>
	private static DataObtainGlove ResetGlove(DataObtainGlove tGlove, int cLv)
	{
		int glvLv = tGlove.Level;
		DataGlove tDataGlove = DataGlove.GetAt (tGlove.Data.index);
		tGlove._needCoin = startNeedCoinByGrade[tGlove.Grade];
		tGlove._level = 0;
		tGlove._distinctValue = tDataGlove.minDistinctValue + (tDataGlove.maxDistinctValue - tDataGlove.minDistinctValue) * (cLv+1) / 300f;


		if (tGlove._damage != 1) {
			tGlove._damage = Random.Range (DataGlove.MinDamageByChallengeLevel (cLv), DataGlove.MaxDamageByChallengeLevel (cLv));
		}
		if (tGlove._criDamage != 1) {
			tGlove._criDamage = Random.Range (DataGlove.MinCriDamageChallengeLevel (cLv), DataGlove.MaxCriDamageByChallengeLevel (cLv));
		}
		if (tGlove._criRate != 1) {
			tGlove._criRate = Random.Range (DataGlove.MinCriRateChallengeLevel (cLv), DataGlove.MaxCriRateByChallengeLevel (cLv));
		}
		if (tGlove._coinRate != 1) {
			tGlove._coinRate = Random.Range (DataGlove.MinCoinRateChallengeLevel (cLv), DataGlove.MaxCoinRateByChallengeLevel (cLv));
		}
		if (tGlove._expRate != 1) {
			tGlove._expRate = Random.Range (DataGlove.MinExpRateChallengeLevel (cLv), DataGlove.MaxExpRateByChallengeLevel (cLv));				
		}
		if (tGlove._moveSpeed != 1) {
			tGlove._moveSpeed = Random.Range (DataGlove.MinMoveSpeedChallengeLevel (cLv), DataGlove.MaxMoveSpeedByChallengeLevel (cLv));
		}
		while (tGlove._level < glvLv) {
			tGlove.Upgrade ();
		}

		return tGlove;
	}

	public static void UpgradeAt (int index)
	{
		_list[index].Upgrade();
	}
	public static void ChangeOptionAt(int index)
	{
		_list[index].Reset();
	}
	
	/// <summary>
	/// Rolls a random catalog glove at challenge level `level`, with distinct value min +
	/// (max-min)*(level+1)/300. It gets min(grade, 3) options: grade 0 gets none, and grades 3 and
	/// 4 get three. All six stats are rolled, but only the chosen slots replace their 1
	/// placeholders. GloveManager.Instance must exist.
	/// </summary>
	public static DataObtainGlove AddByGloveGrade(int grade, int level)
	{
		int gloveIndex = Random.Range (0, DataGlove.Count);
		int gloveIndexForZ = -1;
		DataGlove tDataGlove = DataGlove.GetAt (gloveIndex);
		float distinctValue = tDataGlove.minDistinctValue + (tDataGlove.maxDistinctValue - tDataGlove.minDistinctValue) * (level+1) / 300f;
		if (grade == 4) {
			gloveIndexForZ = DataGlove.GetRandomOptionForZ(gloveIndex);
		}

		int stackNum = Mathf.Min(grade, 3);

		float[] columns = new float[]{
			Random.Range(DataGlove.MinDamageByChallengeLevel(level), DataGlove.MaxDamageByChallengeLevel(level)),
			Random.Range(DataGlove.MinCriDamageChallengeLevel(level), DataGlove.MaxCriDamageByChallengeLevel(level)),
			Random.Range(DataGlove.MinCriRateChallengeLevel(level), DataGlove.MaxCriRateByChallengeLevel(level)),
			Random.Range(DataGlove.MinCoinRateChallengeLevel(level), DataGlove.MaxCoinRateByChallengeLevel(level)),
			Random.Range(DataGlove.MinExpRateChallengeLevel(level), DataGlove.MaxExpRateByChallengeLevel(level)),
			Random.Range(DataGlove.MinMoveSpeedChallengeLevel(level), DataGlove.MaxMoveSpeedByChallengeLevel(level))
			};

		float[] returnColumns = new float[]{1f,1f,1f,1f,1f,1f};

		for (int i = 0; i < stackNum; i++)
		{
			int cn;
			do
			{
				// For levels from 0 to DataChallenge.Count a rolled stat never equals 1: crit rate
				// stays at or below 0.5, and the others start at 1.2 or more. So a slot still at 1
				// is free, and the retry ends once it draws one.
				cn = Random.Range(0, columns.Length);
			}
			while(returnColumns[cn] != 1f);

			returnColumns[cn] = columns[cn];
		}

		DataObtainGlove result = new DataObtainGlove(grade, gloveIndex, level, distinctValue, gloveIndexForZ, returnColumns);
		_list.Add(result);
		
		GloveManager.Instance.Add();
		return result;

	}


	/// <summary>
	/// P0 formats as a whole percentage, so a distinct value of 0.12 shows as 12 percent.
	/// </summary>
	public string DistinceInfo()
	{
		StringBuilder sb = new StringBuilder(100);
		sb.Append(this.Data.info);
		sb.Append(" <color=#ffffff>");
		sb.Append(this._distinctValue.ToString("P0"));
		sb.Append("</color>");
		sb.AppendLine();
		return sb.ToString();
	}

	/// <summary>
	/// Shows the per-upgrade gain, 1.05 - 1, as 5 percent.
	/// </summary>
	public string UpgradeHint()
	{
		StringBuilder sb = new StringBuilder(100);
		sb.Append(LocalizeManager.instance.GetString(17));
		sb.Append(" + ");
		sb.Append((DELTA_VALUE - 1f).ToString("P0"));
		return sb.ToString();
	}

	/// <summary>
	/// Grade 4 gloves first show their second catalog glove's info with the distinct value. Each
	/// present option follows, so a damage multiplier of 1.5 shows as 150 percent.
	/// </summary>
	public string Info()
	{
		StringBuilder sb = new StringBuilder(400);

		if (_grade == 4)
		{
			sb.Append(this.DataForZ.info);
			sb.Append(" <color=#ffffff>");
			sb.Append(this._distinctValue.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

		if (this._damage != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(26));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._damage.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}
		
		if (this._criDamage != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(29));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._criDamage.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}
		
		if (this._criRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(28));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._criRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}
		
		if (this._coinRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(30));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._coinRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}
		
		if (this._expRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(42));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._expRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}
		
		if (this._moveSpeed != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(43));
			sb.Append(" <color=#ffffff>");
			sb.Append(this._moveSpeed.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

		return sb.ToString();
	}

	/// <summary>
	/// Doubles the cost and multiplies every present stat by 1.05. Crit rate is capped at 0.5 and
	/// move speed at 4, so a 0.48 crit rate becomes 0.5 rather than 0.504.
	/// </summary>
	public void Upgrade()
	{
		_level++;
		_needCoin *= DELTA_COIN;

		if (_distinctValue != 1)
		{
			_distinctValue *= DELTA_VALUE;
		}
		
		if (_damage != 1)
		{
			_damage *= DELTA_VALUE;
		}

		if (_criRate != 1)
		{
			_criRate = Mathf.Min(_criRate * DELTA_VALUE, DataGlove.maxCriRate);
		}

		if (_criDamage != 1)
		{
			_criDamage *= DELTA_VALUE;
		}

		if (_coinRate != 1)
		{
			_coinRate *= DELTA_VALUE;
		}

		if (_expRate != 1)
		{
			_expRate *= DELTA_VALUE;
		}

		if (_moveSpeed != 1)
		{
			_moveSpeed = Mathf.Min(_moveSpeed * DELTA_VALUE, DataGlove.maxMoveSpeed);
		}
	}

	/// <summary>
	/// Unlike ResetGlove, rerolls which options the glove has as well as their values, and picks a
	/// new second glove for grade 4. A glove with challenge level -1 uses the level implied by its
	/// distinct value, but that level is not stored, so it stays -1.
	/// </summary>
	public void Reset ()
	{
		int gloveIndex = this.Index;
		DataGlove tDataGlove = DataGlove.GetAt(gloveIndex);
		int finalLv = _challengeLevel;
		if(finalLv == -1)
		{
			finalLv = tDataGlove.GetGloveLevel(this._distinctValue, this.Level);
		}

		_level = 0;
		_needCoin = startNeedCoinByGrade[Grade];

        float distinctValue = tDataGlove.minDistinctValue + (tDataGlove.maxDistinctValue - tDataGlove.minDistinctValue) * (finalLv+1) / 300f;



		float[] columns = new float[]
			{
				Random.Range(DataGlove.MinDamageByChallengeLevel(finalLv), DataGlove.MaxDamageByChallengeLevel(finalLv)),
				Random.Range(DataGlove.MinCriDamageChallengeLevel(finalLv), DataGlove.MaxCriDamageByChallengeLevel(finalLv)),
				Random.Range(DataGlove.MinCriRateChallengeLevel(finalLv), DataGlove.MaxCriRateByChallengeLevel(finalLv)),
				Random.Range(DataGlove.MinCoinRateChallengeLevel(finalLv), DataGlove.MaxCoinRateByChallengeLevel(finalLv)),
				Random.Range(DataGlove.MinExpRateChallengeLevel(finalLv), DataGlove.MaxExpRateByChallengeLevel(finalLv)),
				Random.Range(DataGlove.MinMoveSpeedChallengeLevel(finalLv), DataGlove.MaxMoveSpeedByChallengeLevel(finalLv))
			};



		int stackNum = Mathf.Min(_grade, 3);
		
		float[] returnColumns = new float[] { 1f, 1f, 1f, 1f, 1f, 1f };
		
		for (int i = 0; i < stackNum; i++)
		{
			int cn;
			do
			{
				cn = Random.Range(0, columns.Length);
			}
			while (returnColumns[cn] != 1f);
			
			returnColumns[cn] = columns[cn];
		}

		if (Grade == 4)
		{
			_indexForZ = DataGlove.GetRandomOptionForZ(this._index);
			_dataForZ = DataGlove.GetAt(this._indexForZ);
		}

		_distinctValue = distinctValue;
		_damage = returnColumns[0];
		_criDamage = returnColumns[1];
		_criRate = returnColumns[2];
		_coinRate = returnColumns[3];
		_expRate = returnColumns[4];
		_moveSpeed = returnColumns[5];
	}
	
	/// <summary>
	/// Writes columns in the order the row constructor reads them, so _indexForZ lands in column 12
	/// and the trailing tab leaves an empty last column.
	/// </summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(_data.index);
		sb.Append('\t');
		sb.Append(_grade);
		sb.Append('\t');
		sb.Append(_level);
		sb.Append('\t');
		sb.Append(_needCoin);
		sb.Append('\t');
		sb.Append(_damage);
		sb.Append('\t');
		sb.Append(_distinctValue);
		sb.Append('\t');
		sb.Append(_criRate);
		sb.Append('\t');
		sb.Append(_criDamage);
		sb.Append('\t');
		sb.Append(_coinRate);
		sb.Append('\t');
		sb.Append(_expRate);
		sb.Append('\t');
		sb.Append(_moveSpeed);
		sb.Append('\t');
		sb.Append(_challengeLevel);
		sb.Append('\t');
		sb.Append(_indexForZ);
		sb.Append('\t');
		return sb.ToString();
	}

	public string GradeText ()
	{
		return DataBox.GradeText(_grade);
	}

	public Color GradeColor ()
	{
		return DataBox.GradeColor(_grade);
	}
}
