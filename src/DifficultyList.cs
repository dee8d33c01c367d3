/*
 * Represents one selectable difficulty option. On Start it takes its icon and label from
 * DifficultyManager and shows the selected color if it matches the stored difficulty. Clicking
 * assigns its difficulty to the manager, whose setter calls UnSelect on the old entry and Select
 * on this one. Select also has the manager refresh the story map UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyList : MonoBehaviour
{
    [SerializeField]
    private EDifficulty difficulty;
    public EDifficulty Difficulty { get { return difficulty; } }

    public Image markImg;
    public Image selectedImg;
    public Image backImg;
    public Text difficultyText;

    [Space]
    [SerializeField]
    private Color selectedColor;
    [Space]
    [SerializeField]
    private Color unselectedColor;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        markImg.sprite = DifficultyManager.Instance.GetDifficultyImgByDifficulty(difficulty);
        selectedImg.color = DifficultyManager.Instance.CurrentDifficulty.Equals(difficulty) ? selectedColor : unselectedColor;
        difficultyText.text = DifficultyManager.Instance.GetStatusStringByDifficulty(difficulty);
    }

    public void Select()
    {
        selectedImg.color = selectedColor;
        DifficultyManager.Instance.Select();
        
    }
    public void UnSelect()
    {
        selectedImg.color = unselectedColor;
    }

    public void OnClickDifficultyBtn()
    {
        DifficultyManager.Instance.CurrentDifficulty = difficulty;
    }
}
