using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One owned rune: a DataRune, a grade from 0 to 3, a roll from 0 to 1 between the grade's min and
/// max value, and the slot it is mounted in for each of the three decks.
/// </summary>
public class DataObtainRune
{
    readonly DataRune _data;
    public readonly int grade;
    readonly float _value;
    /// <summary>
    /// Mount slot per deck; -1 means not mounted in that deck.
    /// </summary>
    readonly int[] _moutingIndexByDeck = new int[3];

    /// <summary>
    /// Runes whose value is a count rather than a rate, so it is not shown as a percentage.
    /// </summary>
    public static readonly string[] nonePercentDataNames = { "windStorm" };

    readonly static string[] _typeText = { "Mark", "Chance", "Magic", "Fist", "Luck" };
    readonly static Color[] _typeColor = {
        new Color(1f, 0.3f, 0.3f, 1f), Color.yellow, Color.magenta, new Color(1f, 0.6f, 0.2f, 1f), Color.green };
    /// <summary>
    /// Indexed by grade 0..3.
    /// </summary>
    readonly static int[] _gradePrice = { 6, 20, 60, 200 };
    readonly static int[] _mixNeedMaskToken = { 30, 100, 300, 1000 };
    readonly static int[] _mixNeedDia = { 10, 30, 100, 300 };

    /// <summary>
    /// A random rune of the grade with a random roll, not mounted.
    /// </summary>
    public DataObtainRune(int grade) : this(RuneManager.GetRandomRune(), grade, Random.Range(0f, 1f), -1, -1, -1)
    {
    }

    /// <summary>
    /// The last three values are the mount slots of decks 0, 1 and 2.
    /// </summary>
    public DataObtainRune(DataRune data, int grade, float value, int moutingIndex0, int moutingIndex1, int moutingIndex2)
    {
        _data = data;
        this.grade = grade;
        _value = value;
        _moutingIndexByDeck[0] = moutingIndex0;
        _moutingIndexByDeck[1] = moutingIndex1;
        _moutingIndexByDeck[2] = moutingIndex2;
    }

    public DataRune Data { get { return _data; } }
    public int type { get { return _data.type; } }
    public string name { get { return _data.title; } }
    public Sprite sprite { get { return _data.sprite; } }

    /// <summary>
    /// The rune's value: the roll between the grade's min and max.
    /// </summary>
    public float Value { get { return Mathf.Lerp(_data.values[grade, 0], _data.values[grade, 1], _value); } }

    /// <summary>
    /// The description with {V} replaced by the value, coloured like RuneView does.
    /// </summary>
    public string info
    {
        get
        {
            string format = "P0";
            foreach (string noneName in nonePercentDataNames)
            {
                if (_data.name.Equals(noneName))
                {
                    format = "N0";
                    break;
                }
            }
            return _data.info.Replace("{V}",
                "<color=#" + ColorUtility.ToHtmlStringRGB(TypeColor(type)) + ">" + Value.ToString(format) + "</color>");
        }
    }

    /// <summary>
    /// Mount slot in the current deck, or -1.
    /// </summary>
    public int moutingIndex { get { return _moutingIndexByDeck[DeckManager.deckIndex]; } }

    public bool isMoutingAnyDeck
    {
        get
        {
            for (int i = 0; i < _moutingIndexByDeck.Length; i++)
            {
                if (_moutingIndexByDeck[i] != -1)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Mounts the rune in its type's slot of the current deck, or takes it off.
    /// </summary>
    public void SetMountingIndex(bool mount)
    {
        _moutingIndexByDeck[DeckManager.deckIndex] = mount ? type : -1;
    }

    public string GradeText()
    {
        return DataBox.GradeText(grade);
    }

    public Color GradeColor()
    {
        return DataBox.GradeColor(grade);
    }

    public string TypeText()
    {
        return _typeText[type];
    }

    public static Color TypeColor(int type)
    {
        return _typeColor[type];
    }

    public int GradePrice()
    {
        return _gradePrice[grade];
    }

    public static int MixNeedMaskTokenByGrade(int grade)
    {
        return _mixNeedMaskToken[grade];
    }

    public static int MixNeedDiaByGrade(int grade)
    {
        return _mixNeedDia[grade];
    }

    /// <summary>
    /// "runeIndex,grade,value,mount0,mount1,mount2", as RuneManager.LoadObtainData reads it;
    /// runeIndex is the position in RuneManager.dataRuneList.
    /// </summary>
    public override string ToString()
    {
        StringBuilder s = new StringBuilder();
        s.Append(RuneManager.dataRuneList.IndexOf(_data));
        s.Append(',');
        s.Append(grade);
        s.Append(',');
        s.Append(_value.ToString(CultureInfo.InvariantCulture));
        for (int i = 0; i < _moutingIndexByDeck.Length; i++)
        {
            s.Append(',');
            s.Append(_moutingIndexByDeck[i]);
        }
        return s.ToString();
    }
}
