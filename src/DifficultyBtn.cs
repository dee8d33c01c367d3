/*
 * Copies a difficulty entry's look onto a single summary button: its background color, its mark
 * sprite and color, and a localized difficulty label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyBtn : MonoBehaviour
{
    [SerializeField]
    private Image markImg;
    [SerializeField]
    private Image selectedImg;
    [SerializeField]
    private Image backImg;
    [SerializeField]
    private Text difficultyText;

    public void Init(DifficultyList difficultyList)
    {
        backImg.color = difficultyList.backImg.color;
        // The label comes from DifficultyManager by enum value, not from the entry's own text.
        difficultyText.text = DifficultyManager.Instance.GetStatusStringByDifficulty(difficultyList.Difficulty);
        markImg.sprite = difficultyList.markImg.sprite;
        markImg.color = difficultyList.markImg.color;
    }
}
