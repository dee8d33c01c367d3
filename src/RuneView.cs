/*
 * Fills a small rune display from catalogue data and returns the rune's description with its value
 * written in.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneView : MonoBehaviour
{
    public Image iconImg;
    public Text gradeText;

    public void SetNull()
    {
        iconImg.enabled = false;
        gradeText.text = string.Empty;
    }

    /// <summary>
    /// Replaces {V} in the info text with a value colored by rune type, interpolated between the
    /// grade's two bounds by value, which Lerp clamps to 0..1; with bounds 10 and 20 and value 0.5,
    /// the text gets 15.
    /// </summary>
    public string Init(int index, int grade, float value)
    {
        iconImg.enabled = true;
        iconImg.sprite = RuneManager.dataRuneList[index].sprite;
        string info = RuneManager.dataRuneList[index].info;
        int type = (int)RuneManager.dataRuneList[index].type;
        var gradeValue = RuneManager.dataRuneList[index].values[grade, 0];
        var gradeValue2 = RuneManager.dataRuneList[index].values[grade, 1];

        gradeText.text = DataBox.GradeText(grade);
        gradeText.color = DataBox.GradeColor(grade);

        string toStringText = "P0";
        if (IsDataAsPercent(RuneManager.dataRuneList[index]))
        {
            toStringText = "P0";
        }
        else
        {
            toStringText = "N0";
        }
        return info.Replace("{V}",
            "<color=#" + ColorUtility.ToHtmlStringRGB(DataObtainRune.TypeColor(type)) + ">"
            + Mathf.Lerp(gradeValue, gradeValue2, value).ToString(toStringText)
            + "</color>");
    }

    /// <summary>
    /// Runes named in nonePercentDataNames print as plain numbers; every other rune prints as a
    /// percentage, so 0.15 reads as about 15%.
    /// </summary>
    private bool IsDataAsPercent(DataRune runeData)
    {
        bool isPercent = true;
        foreach (string name in DataObtainRune.nonePercentDataNames)
        {
            if (runeData.name.Equals(name))
            {
                isPercent = false;
                break;
            }
        }
        return isPercent;
    }
}
