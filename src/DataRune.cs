using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One rune of the rune table, built from a JSON object of the rune table file.
/// </summary>
public class DataRune
{
    /// <summary>
    /// Effect key, the same in every language; battle code compares it with skill ids and rune
    /// names such as "주먹의힘".
    /// </summary>
    public readonly string name;
    /// <summary>
    /// Name shown to the player.
    /// </summary>
    public readonly string title;
    /// <summary>
    /// Description with a {V} placeholder for the rune's value.
    /// </summary>
    public readonly string info;
    /// <summary>
    /// Mount slot 0..4 the rune goes in.
    /// </summary>
    public readonly int type;
    /// <summary>
    /// Per grade 0..3, the min [grade, 0] and max [grade, 1] of the value.
    /// </summary>
    public readonly float[,] values = new float[4, 2];
    public readonly Sprite sprite;

    /// <summary>
    /// Keys are name, title, info, type and values (four [min, max] pairs, one per grade).
    /// </summary>
    public DataRune(object jsonItem, Sprite sprite)
    {
        Dictionary<string, object> item = jsonItem as Dictionary<string, object>;
        name = item["name"].ToString();
        title = item["title"].ToString();
        info = item["info"].ToString();
        type = Convert.ToInt32(item["type"]);

        List<object> gradeValues = item["values"] as List<object>;
        for (int grade = 0; grade < gradeValues.Count; grade++)
        {
            List<object> minMax = gradeValues[grade] as List<object>;
            values[grade, 0] = Convert.ToSingle(minMax[0]);
            values[grade, 1] = Convert.ToSingle(minMax[1]);
        }

        this.sprite = sprite;
    }
}
