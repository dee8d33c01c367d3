/*
 * Keeps the player's owned capes in a static list, records which cape each of three decks equips,
 * and converts capes to and from their saved text form. Load parses one tab-separated line per
 * cape, checks each against its challenge level and restores the deck slots. SaveData writes the
 * list back through ToString. AddByGloveGrade creates new capes, while Upgrade, Reset and RemoveAt
 * change them in place. An option value of exactly 1 marks that option as absent, and the display,
 * upgrade and reroll code all keep to that rule.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DataObtainCape
{
    /// <summary>
    /// _index is the DataCape row; _indexForZ is a second row used only at grade 4, and is -1
    /// otherwise.
    /// </summary>
    int _index;
    int _indexForZ;
    int _level;

    /// <summary>
    /// -1 means the challenge level is unknown, as in rows saved without that column.
    /// </summary>
    int _challengeLevel;
    long _needCoin;
    float _distinctValue;

    float _damage;      // 무기 공격력
    float _criRate;
    float _criDamage;
    float _coinRate;
    float _moveSpeed;
    float _expRate;

    public int Level
    {
        get
        {
            return _level;
        }
    }

    /// <summary>
    /// Grades 0 to 2 cap at level 20, grades 3 and 4 at level 30.
    /// </summary>
    public int MaxLevel
    {
        get
        {
            return maxLevelByGrade[_grade];
        }
    }

    public bool isMaxLevel
    {
        get
        {
            return (_level == MaxLevel);
        }
    }

    public float Damage
    {
        get
        {
            return _damage;
        }
    }

    public long NeedCoin
    {
        get
        {
            return _needCoin;
        }
    }

    public float DistinctValue
    {
        get
        {
            return _distinctValue;
        }
    }

    public float CriRate
    {
        get
        {
            return _criRate;
        }
    }

    public float CriDamage
    {
        get
        {
            return _criDamage;
        }
    }

    public float CoinRate
    {
        get
        {
            return _coinRate;
        }
    }

    public float ExpRate
    {
        get { return _expRate; }
    }

    public float MoveSpeed
    {
        get { return _moveSpeed; }
    }

    readonly DataCape _data;
    DataCape _dataForZ;
    public int Index
    {
        get
        {
            return _index;
        }
    }
    public int Grade
    {
        get
        {
            return _grade;
        }
    }
    public int ChallengeLevel
    {
        get
        {
            return _challengeLevel;
        }
    }

    public DataCape Data
    {
        get
        {
            return _data;
        }
    }

    public DataCape DataForZ
    {
        get
        {
            return _dataForZ;
        }
    }

    public bool isZGlove
    {
        get
        {
            return Grade == 4;
        }
    }

	public static int Count
	{
		get
		{
			return _list.Count;
		}
	}

	/// <summary>
	/// Reads and writes the slot of the deck that DeckManager currently selects; -1 means no cape
	/// is equipped.
	/// </summary>
	public static int UseIndex
	{
        set
        {
            UseIndexArray[DeckManager.deckIndex] = value;
        }
        get
        {
            return UseIndexArray[DeckManager.deckIndex];
        }
    }

    public static int UseIndexByDeckIndex(int deckIndex) {
        return UseIndexArray[deckIndex];
    }

	/// <summary>
	/// One line per cape, each ending with a newline; empty when nothing has been loaded.
	/// </summary>
	static public string SaveData
	{
		get
		{
			StringBuilder s = new StringBuilder();
			if( _list==null)
			{
				return string.Empty;
			}
			
			for(int i=0;i<_list.Count;i++)
			{
                s.Append(_list[i].ToString());
                s.AppendLine();
            }
			
			return s.ToString();
		}
	}
    /// <summary>
    /// True if any deck slot equips the cape at index.
    /// </summary>
    public static bool isMoutingAnyDeck(int index) {
        for(int i=0; i<UseIndexArray.Length; i++) {
            if(UseIndexArray[i]== index) {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// An index out of range returns null, which also covers a deck slot holding -1.
	/// </summary>
	public static DataObtainCape Get(int index)
	{
		if(index<0 || index>=_list.Count)
		{
			return null;
		}
		return _list[index];
	}

    /// <summary>
    /// Changes the current deck's slot and refreshes the main screen if it exists; the two-argument
    /// form only sets the slot.
    /// </summary>
    static public void Use(int index)
    {
        UseIndex = index;

        if (MainManager.Instance)
        {
            MainManager.Instance.UpdateCape();
        }
    }

    static public void Use(int index, int deckIndex)
    {
        UseIndexArray[deckIndex] = index;
    }

    static public DataObtainCape UsedCape()
    {
        int type = UseIndex;
        if (type == -1)
        {
            return null;
        }
        return Get(type);
    }

    /// <summary>
    /// Both arrays are indexed by grade 0 to 4: the first gives the starting upgrade cost, the
    /// second the level cap.
    /// </summary>
    static readonly int[] startNeedCoinByGrade = new int[] { 10000, 50000, 200000, 1000000, 1000000 };
    static readonly int[] maxLevelByGrade = new int[] { 20, 20, 20, 30, 30};
    static public int MaxCount
    {
        get
        {
            return 40;
        }
    }
    
    /// <summary>
    /// One slot per deck, each holding a list index or -1.
    /// </summary>
    static public int[] UseIndexArray = new int[] { -1, -1, -1 };

    static public void Release()
    {
        UseIndex = -1;

        if (MainManager.Instance)
        {
            MainManager.Instance.UpdateCape();
        }
    }

    static public void Release(int deckIndex) {
        UseIndexArray[deckIndex] = -1;
    }
    
	
	/// <summary>
	/// Keeps each deck slot pointing at the same cape after the list shifts. With slots {2, 5, -1},
	/// removing 2 gives {-1, 4, -1}. Slots holding -1 stay as they are, since no removed index is
	/// below -1.
	/// </summary>
	static public void RemoveAt(int index)
	{
        for(int i=0; i<UseIndexArray.Length; i++) {
            if(UseIndexArray[i]==index) {
                UseIndexArray[i] = -1;
            } else {

                if(index < UseIndexArray[i]) {
                    UseIndexArray[i]--;
                }
            }
        }

		_list.RemoveAt(index);

        if (MainManager.Instance)
        {
            MainManager.Instance.UpdateCape();
        }
    }

    public static void InfoAt(int index) {
        _list[index].Info();
    }

    /// <summary>
    /// Replaces the whole list. Empty text returns before the deck slots are touched, so
    /// UseIndexArray keeps its old values.
    /// </summary>
    static public void Load(string text, int[] usedIndex)
    {
        _list = new List<DataObtainCape>();
        if(text.Equals(string.Empty))
        {
            return;
        }
        // Reading stops at the first empty line, which is where the trailing newline from SaveData
        // ends the text.
        string[] lines = text.Split(new char[] { '\n' });

        for(int i=0; i<lines.Length; i++) {
            if(lines[i].Equals(string.Empty)) {
                break;
            }
            DataObtainCape d = new DataObtainCape(lines[i]);

            // A cape may be rerolled during loading if its stored options no longer fit its
            // challenge level.
            d = CheckCapeAbility(d);
            _list.Add(d);
        }

        // usedIndex supplies one entry per deck and is copied into the slots directly. Use or
        // Release then writes the same value again without refreshing the main screen.
        for(int t=0; t<usedIndex.Length; t++) {
            UseIndexArray[t] = usedIndex[t];
            if(UseIndexArray[t] != -1) {
                Use(UseIndexArray[t], t);
            } else {
                Release(t);
            }
        }
    }

    /// <summary>
    /// Set when Load rerolls a cape.
    /// </summary>
    static public bool isChangedCapeOption = false;
    static private DataObtainCape CheckCapeAbility(DataObtainCape tCape) {
        // Derives a level from the current potential and upgrade level. A gap of more than 2 from
        // the stored challenge level rerolls the cape: stored 10 with derived 13 rerolls, while
        // derived 12 keeps it. Capes whose challenge level is unknown (-1) are never rerolled
        // here.
        int capeLevel = tCape.Data.GetCapeLevel(tCape.DistinctValue, tCape.Level);
        if(Mathf.Abs(capeLevel - tCape.ChallengeLevel) > 2 && tCape.ChallengeLevel != -1) {
            isChangedCapeOption = true;
            return ResetGlove(tCape, tCape.ChallengeLevel);  // 옵션 초기화
        }
        return tCape;
    }

    /// <summary>
    /// Rerolls the potential and the present options for challenge level cLv, then upgrades back to
    /// the old level so that each upgrade's 5% growth is reapplied to the new values. Absent
    /// options stay absent, and the grade 4 second row is kept.
    /// </summary>
    static private DataObtainCape ResetGlove(DataObtainCape tCape, int cLv) {
        int level = tCape.Level;
        DataCape dataCape = DataCape.GetAt(tCape.Data.index);

        tCape._needCoin = startNeedCoinByGrade[tCape.Grade];
        tCape._level = 0;
        // Potential moves linearly across the DataCape range by challenge level: cLv 0 gives min
        // plus 1/300 of the range, and cLv 299 gives max.
        tCape._distinctValue = dataCape.minDistinctValue + (dataCape.maxDistinctValue - dataCape.minDistinctValue) * (cLv + 1) / 300f;

        if(tCape._damage != 1)
            tCape._damage = UnityEngine.Random.Range(DataCape.MinDamageByChallengeLevel(cLv), DataCape.MaxDamageByChallengeLevel(cLv));
        if(tCape._criDamage != 1)
            tCape._criDamage = UnityEngine.Random.Range(DataCape.MinCriDamageChallengeLevel(cLv), DataCape.MaxCriDamageByChallengeLevel(cLv));
        if(tCape._criRate != 1)
            tCape._criRate = UnityEngine.Random.Range(DataCape.MinCriRateChallengeLevel(cLv), DataCape.MaxCriRateByChallengeLevel(cLv));
        if(tCape._coinRate != 1)
            tCape._coinRate = UnityEngine.Random.Range(DataCape.MinCoinRateChallengeLevel(cLv), DataCape.MaxCoinRateByChallengeLevel(cLv));
        if(tCape._expRate != 1)
            tCape._expRate = UnityEngine.Random.Range(DataCape.MinExpRateChallengeLevel(cLv), DataCape.MaxExpRateByChallengeLevel(cLv));
        if(tCape._moveSpeed != 1)
            tCape._moveSpeed = UnityEngine.Random.Range(DataCape.MinMoveSpeedChallengeLevel(cLv), DataCape.MaxMoveSpeedByChallengeLevel(cLv));

        while(tCape._level < level) {
            tCape.Upgrade();
        }
        return tCape;
    }

	static public void UpgradeAt(int index)
	{
		_list[index].Upgrade();
	}

    static public void ChangeOptionAt(int index)
	{
        _list[index].Reset();
	}

    /// <summary>
    /// Creates a level 0 cape of the given grade from a random DataCape row at the given challenge
    /// level, adds it to the list and notifies CapeManager. Grade 4 also picks a second row through
    /// GetRandomOptionForZ.
    /// </summary>
    static public DataObtainCape AddByGloveGrade(int grade, int level)
    {
        int rndGlove = UnityEngine.Random.Range(0, DataCape.Count);
        int rndGloveForZ = -1;
        DataCape glove = DataCape.GetAt(rndGlove);
        float dV = glove.minDistinctValue + (glove.maxDistinctValue - glove.minDistinctValue) * (level + 1) / 300f;
        if(grade == 4) {
            rndGloveForZ = DataCape.GetRandomOptionForZ(rndGlove);
        }
        float[] randValues = new float[] {
            UnityEngine.Random.Range(DataCape.MinDamageByChallengeLevel(level), DataCape.MaxDamageByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCriDamageChallengeLevel(level), DataCape.MaxCriDamageByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCriRateChallengeLevel(level), DataCape.MaxCriRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCoinRateChallengeLevel(level), DataCape.MaxCoinRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinExpRateChallengeLevel(level), DataCape.MaxExpRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinMoveSpeedChallengeLevel(level), DataCape.MaxMoveSpeedByChallengeLevel(level)),
        };

        float[] dValues = new float[] { 1, 1, 1, 1, 1, 1 };
        // The grade decides how many of the six options are rolled: none at grade 0, one at grade
        // 1, two at grade 2, and three at grades 3 and 4. The do-while rejects slots that are
        // already filled, so each pick is a different option.
        for(int i = 0; i < Mathf.Min(grade, 3); i++) {
            int x;
            do {
                x = UnityEngine.Random.Range(0, randValues.Length);
            } while(dValues[x] != 1);
            dValues[x] = randValues[x];
        }

        DataObtainCape d = new DataObtainCape(grade, rndGlove, level, dV, rndGloveForZ, dValues);
        _list.Add(d);

        CapeManager.Instance.Add();

        return d;
	}

	private readonly int _grade;

    /// <param name="grade">희귀도</param>
    /// <param name="gloveIndex">DataCape의 인덱스. 이미지나 정해진 로직에 따른 value값 정의 등으로 사용된다.</param>
    /// <param name="challengeLevel">도전 레벨</param>
    /// <param name="distinctValue">잠재력</param>
    /// <param name="gloveIndexForZ">희귀도가 4일 경우 사용된다.</param>
    /// <param name="dValues">부가기능</param>
    private DataObtainCape(int grade, int gloveIndex, int challengeLevel, float distinctValue, int gloveIndexForZ, float[] dValues)
	{
        // dValues follows the order damage, critical damage, critical rate, coin, exp and move
        // speed, the same order as randValues in AddByGloveGrade. The level starts at 0.
        _index = gloveIndex;
        _needCoin = startNeedCoinByGrade[grade];
		_distinctValue = distinctValue;
        _indexForZ = gloveIndexForZ;

        _damage = dValues[0];
        _criDamage = dValues[1];
        _criRate = dValues[2];
        _coinRate = dValues[3];
        _expRate = dValues[4];
        _moveSpeed = dValues[5];
        _challengeLevel = challengeLevel;
        _grade = grade;

		_data = DataCape.GetAt(_index);
        if(_grade == 4) {
            _dataForZ = DataCape.GetAt(gloveIndexForZ);
        }
    }
    
    private DataObtainCape(string row)
    {
        // Parses a saved row in the column order ToString writes: index, grade, level, cost,
        // damage, potential, critical rate, critical damage, coin rate, exp rate, move speed,
        // challenge level and second row.
        string[] info = row.Split(new char[] { '\t' });
        _index = int.Parse(info[0]);
        _grade = int.Parse(info[1]);

        _level = int.Parse(info[2]);
        _needCoin = long.Parse(info[3]);

           _damage = float.Parse(info[4]);      
        _distinctValue = float.Parse(info[5]);
          _criRate = float.Parse(info[6]);     
        _criDamage = float.Parse(info[7]);   
         _coinRate = float.Parse(info[8]); 
        // Rows of nine or fewer columns lack exp and move speed, so those options become absent
        // (1) and the challenge level becomes unknown (-1).
        if(info.Length <= 9) {
                _expRate = 1.0f;
                _moveSpeed = 1.0f;
                _challengeLevel = -1;
        } else {
            _expRate = float.Parse(info[9]);      
            _moveSpeed = float.Parse(info[10]);
            if(info.Length <= 11) {
                _challengeLevel = -1;
            } else {
                _challengeLevel = int.Parse(info[11]);
            }
        }
        _data = DataCape.GetAt(_index);
        // The second-row column is read only for grade 4; other grades get -1.
        if(_grade == 4) {
            _indexForZ = int.Parse(info[12]);
            _dataForZ = DataCape.GetAt(_indexForZ);
        }
        else
        {
            _indexForZ = -1;
        }
    }

	private const int MAX_UPGRADE_LEVEL = 10;
	/// <summary>
	/// Each upgrade doubles the cost and grows the present values by 5%.
	/// </summary>
	private const int DELTA_COIN = 2;
	private const float DELTA_VALUE = 1.05f;

    // UI 전용
    public string DistinceInfo() {
        // Shows the DataCape text with the potential as a whole percentage, so 0.25 appears as
        // 25%.
        StringBuilder sb = new StringBuilder(100);

        sb.Append(Data.info);
        sb.Append(" <color=#ffffff>");
        sb.Append(_distinctValue.ToString("P0"));
        sb.Append("</color>");
        sb.AppendLine();

        return sb.ToString();
	}
	
	public string UpgradeHint()
	{
		StringBuilder sb = new StringBuilder(100);

		sb.Append(LocalizeManager.instance.GetString(17));
		sb.Append(" + ");
		// Shows the growth per upgrade, which is 5%.
		sb.Append((DELTA_VALUE - 1f).ToString("P0"));

        return sb.ToString();
	}

    public string Info()
    {
        StringBuilder sb = new StringBuilder(400);
        // Grade 4 starts with the second row's text and the potential; after that, each option
        // gets a line only when it is present.
        if(Grade == 4)
        {
            sb.Append(DataForZ.info);
            sb.Append(" <color=#ffffff>");
            sb.Append(_distinctValue.ToString("P0"));
            sb.Append("</color>");
            sb.AppendLine();
        }

		if(_damage != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(26));
			sb.Append(" <color=#ffffff>");
			sb.Append(_damage.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

		if(_criDamage != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(29));
			sb.Append(" <color=#ffffff>");
			sb.Append(_criDamage.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

        if(_criRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(28));
			sb.Append(" <color=#ffffff>");
			sb.Append(_criRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

		if(_coinRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(30));
			sb.Append(" <color=#ffffff>");
			sb.Append(_coinRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
		}

		if(_expRate != 1)
		{
			sb.Append(LocalizeManager.instance.GetString(42));
			sb.Append(" <color=#ffffff>");
			sb.Append(_expRate.ToString("P0"));
			sb.Append("</color>");
			sb.AppendLine();
        }

		if(_moveSpeed != 1)
		{
            sb.Append(LocalizeManager.instance.GetString(43));
            sb.Append(" <color=#ffffff>");
            sb.Append(_moveSpeed.ToString("P0"));
            sb.Append("</color>");
            sb.AppendLine();
        }
        return sb.ToString();
    }

    public void Upgrade()
    {
        // Does not check the level cap. For a grade 0 cape the cost goes 10000, 20000, 40000, and
        // each present value grows by 5%.
        _level++;

        _needCoin *= DELTA_COIN;
        if(_distinctValue != 1)
        {
            _distinctValue *= DELTA_VALUE;
        }
        if(_damage != 1)
        {
            _damage *= DELTA_VALUE;
        }
        if(_criRate != 1)
        {   
            // Critical rate stops at 0.5: 0.48 becomes 0.504 and is capped to 0.5.
            _criRate = Mathf.Min(_criRate * DELTA_VALUE, .5f);
        }
        if(_criDamage != 1)
        {
            _criDamage *= DELTA_VALUE;
        }
        if(_coinRate != 1)
        {
            _coinRate *= DELTA_VALUE;
        }
        if(_expRate != 1)
        {
            _expRate *= DELTA_VALUE;
        }
        if(_moveSpeed != 1) {
            // Move speed stops at 4.
            _moveSpeed = Mathf.Min(_moveSpeed * DELTA_VALUE, 4f);
        }
    }

    /// <summary>
    /// Rerolls the cape as if it were newly made at its challenge level, keeping its DataCape row
    /// and grade. An unknown challenge level falls back to the level derived from the current
    /// potential and upgrades.
    /// </summary>
    public void Reset()
    {
        int i = Index;
        DataCape d = DataCape.GetAt(i);
        int level = _challengeLevel;
        if(level == -1) {
            // Must run before _level is cleared, because the derived level uses the current
            // upgrade level.
            level = d.GetCapeLevel(_distinctValue, Level);
        }
        _level = 0;

        _needCoin = startNeedCoinByGrade[Grade];

        float dV = d.minDistinctValue + (d.maxDistinctValue - d.minDistinctValue) * (level + 1) / 300f;
        float[] randValues = new float[] {
            UnityEngine.Random.Range(DataCape.MinDamageByChallengeLevel(level), DataCape.MaxDamageByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCriDamageChallengeLevel(level), DataCape.MaxCriDamageByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCriRateChallengeLevel(level), DataCape.MaxCriRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinCoinRateChallengeLevel(level), DataCape.MaxCoinRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinExpRateChallengeLevel(level), DataCape.MaxExpRateByChallengeLevel(level)),
            UnityEngine.Random.Range(DataCape.MinMoveSpeedChallengeLevel(level), DataCape.MaxMoveSpeedByChallengeLevel(level)),
        };

        int x;

        float[] dValues = new float[] { 1, 1, 1, 1, 1, 1 };
        for(int y = 0; y < Mathf.Min(_grade, 3); y++) {
            do {
                x = UnityEngine.Random.Range(0, randValues.Length);
            } while(dValues[x] != 1);
            dValues[x] = randValues[x];
        }
        // Grade 4 also draws a new second row.
        if(Grade == 4) {
            _indexForZ = DataCape.GetRandomOptionForZ(_index);
            _dataForZ = DataCape.GetAt(_indexForZ);
        }
        _distinctValue = dV;

        _damage = dValues[0];
        _criDamage = dValues[1];
        _criRate = dValues[2];
        _coinRate = dValues[3];
        _expRate = dValues[4];
        _moveSpeed = dValues[5];
    }

    /// <returns>파일저장시 작성하는 형식</returns>
    public override string ToString()
    {
        // Writes the columns the string constructor reads, followed by a trailing tab. Capes below
        // grade 4 write -1 in the last column, which the parser ignores.
        StringBuilder s = new StringBuilder();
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

	public string GradeText()
	{
        return DataBox.GradeText(_grade);
    }
	
	public Color GradeColor()
	{
        return DataBox.GradeColor(_grade);
    }

    /// <summary>
    /// Created by Load; AddByGloveGrade and RemoveAt change it in place.
    /// </summary>
    static private List<DataObtainCape> _list;
}
