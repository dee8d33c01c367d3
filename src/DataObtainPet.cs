/*
 * Keeps the player's owned pets in a static list, each a pet table entry plus a grade 0–3 that
 * indexes the grade name, colour, sell price and the pet's gradeAbility. Three deck slots in
 * UseIndexArray hold the list index of the pet equipped in each deck, -1 meaning none, and
 * UseIndex reads or writes the slot of DeckManager.deckIndex. SaveData writes one
 * "index<TAB>grade" line per pet and Load rebuilds the list from that text; DataPet.Load must run
 * first because each entry looks up its DataPet.
 */
using UnityEngine.Assertions;
using Random = UnityEngine.Random;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DataObtainPet {
    private int _index;
    private readonly DataPet _data;
    private readonly int _grade;

    private static List<DataObtainPet> _list;

    /// <summary>
    /// These arrays line up by grade: grade 2 shows "S" in green and sells for 60.
    /// </summary>
    readonly static string[] _gradeText = { "B", "A", "S", "S+" };
    readonly static Color[] _gradeColor = { Color.gray, Color.yellow, Color.green, Color.magenta };
    readonly static int[] _gradePrice = { 6, 20, 60, 200 };

    private DataObtainPet(int grade, int petIndex) {
        _index = petIndex;
        _grade = grade;
        _data = DataPet.GetAt(_index);
    }

    /// <summary>
    /// Parses a saved line "petIndex&lt;TAB&gt;grade"; any further columns are ignored.
    /// </summary>
    private DataObtainPet(string row) {
        string[] l = row.Split('\t');
        _index = int.Parse(l[0]);
        _grade = int.Parse(l[1]);

        _data = DataPet.GetAt(_index);
    }

    public int SellToken {
        get {
            return _gradePrice[_grade];
        }
    }
    
    public int Value {
        get {
            return _data.gradeAbility[_grade];
        }
    }

    public int Index {
        get { return _index; }
    }

    public int Grade {
        get {
            return _grade;
        }
    }

    public DataPet Data {
        get {
            return _data;
        }
    }

    public static int Count {
        get {
            return _list.Count;
        }
    }

    public static int[] UseIndexArray = { -1, -1, -1 };

    public static int UseIndex {
        get {
            return UseIndexArray[DeckManager.deckIndex];
        }
        set {
            UseIndexArray[DeckManager.deckIndex] = value;
        }
    }

    public static int UseIndexByDeckIndex(int deck) {
        return UseIndexArray[deck];
    }

    public static string SaveData {
        get {
            StringBuilder sb = new StringBuilder();
            if (_list == null) {
                Debug.Log("pet null");
                return string.Empty;
            }
            for (int i = 0; i < _list.Count; i++) {
                sb.Append(_list[i].ToString());
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }

    public static DataObtainPet Get(int index) {
        return _list[index];
    }

    public static void Use(int index) {
        UseIndex = index;
    }

    public static DataObtainPet UsedPet() {
        int idx = UseIndex;
        if (idx == -1) return null;
        return Get(idx);
    }

    public static int MaxCount {
        get {
            return 40;
        }
    }

    public static void Release() {
        UseIndex = -1;
    }

    public static void RemoveAt(int index) {
        // Keeps deck slots pointing at the same pets after a removal: removing index 2 turns slots
        // {2, 5, 1} into {-1, 4, 1}.
        for (int i = 0; i < UseIndexArray.Length; i++) {
            if (UseIndexArray[i] == index) {
                UseIndexArray[i] = -1;
            } else if (index < UseIndexArray[i]) {
                UseIndexArray[i]--;
            }
        }
        _list.RemoveAt(index);
    }

    public static void InfoAt(int index) {
        _list[index].Info();
    }

    public static void Load(string text, int[] index) {
        _list = new List<DataObtainPet>();
        // index supplies the saved deck slots and must have at most three entries.
        for (int i = 0; i < index.Length; i++) {
            UseIndexArray[i] = index[i];
        }

        // With empty text the list stays empty and the slots keep the copied values.
        if (text.Equals(string.Empty))
            return;

        string[] l = text.Split('\n');
        for (int i = 0; i < l.Length; i++) {
            // Reading stops at the first empty line, which includes the blank piece after
            // SaveData's final line break.
            if (l[i].Equals(string.Empty))
                break;
            _list.Add(new DataObtainPet(l[i]));
        }
        if (UseIndex != -1) {
            Use(UseIndex);
        }
        else {
            Release();
        }
    }

    public static bool isMoutingAnyDeck(int index) {
        for (int i = 0; i < UseIndexArray.Length; i++) {
            if (UseIndexArray[i] == index) {
                return true;
            }
        }
        return false;
    }

    public static DataObtainPet AddByPetGrade(int grade) {
        // Picks a pet uniformly from 0 to DataPet.Count - 1, since the integer Random.Range
        // excludes its upper bound.
        int index = Random.Range(0, DataPet.Count);

        DataObtainPet obj = new DataObtainPet(grade, index);

        _list.Add(obj);
        PetManager.Instance.Add();
        return obj;
    }

    public string Info() {
        // Fills the pet's info template with the ability value of this grade.
        return string.Format(Data.info, Data.gradeAbility[Grade].ToString());
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append(_data.index);
        sb.Append('\t');
        sb.Append(_grade);
        return sb.ToString();
    }

    public string GradeText() {
        return _gradeText[_grade];
    }

    public Color GradeColor() {
        return _gradeColor[_grade];
    }
}
