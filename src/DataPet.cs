/*
 * Loads the static pet table from tab-separated text, one pet per line with index, name, info and
 * four grade abilities, and attaches each pet's icon from the Sprite/PetIcon resources.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DataPet {
    public readonly int index;
    public readonly string name;
    public readonly int[] gradeAbility = new int[4];
    public readonly string info;
    public readonly Sprite sprite;

    private static List<DataPet> _list;
    private static Sprite[] _sprites;

    private DataPet(string[] row) {
        index = int.Parse(row[0]);
        name = row[1];
        info = row[2];

        gradeAbility[0] = int.Parse(row[3]);
        gradeAbility[1] = int.Parse(row[4]);
        gradeAbility[2] = int.Parse(row[5]);
        gradeAbility[3] = int.Parse(row[6]);

        // Icon slot 0 is NormalSprite, so pet index n uses sprite n + 1.
        sprite= _sprites[index+1];
    }

    public static Sprite NormalSprite {
        get {
            return _sprites[0];
        }
    }

    public static int Count {
        get {
            return _list.Count;
        }
    }

    public static void Load(string text) {
        string[] l = text.Split('\n');
        _list = new List<DataPet>();
        // Sprites load before any row is parsed because the constructor reads them; reading stops
        // at the first empty line.
        _sprites = Resources.LoadAll<Sprite>("Sprite/PetIcon");

        string[] t;
        for (int i = 0; i < l.Length; i++) {
            if (l[i].Equals(string.Empty))
                break;
            t = l[i].Split('\t');

            DataPet pet = new DataPet(t);
            _list.Add(pet);
        }
    }

    /// <summary>
    /// Looks up by list position, not by the index column.
    /// </summary>
    public static DataPet GetAt(int index) {
        return _list[index];
    }
}
