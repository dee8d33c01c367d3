/*
 * Shows one mount slot whose number is its sibling index, matched against each owned rune's mount
 * index; clicking the slot opens the rune tab for its type, which is the slot number plus one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RuneMounting : MonoBehaviour, IPointerClickHandler
{
    public Image iconImg;
    public Image slotImg;
    public Text gradeText;
    public void UpdateUi()
    {
        int index = transform.GetSiblingIndex();
        for (int i = 0; i < RuneManager.dataObtainRuneList.Count; ++i)
        {
            // The first owned rune mounted here fills the slot; if none is, the grade text and
            // icon are cleared.
            if (RuneManager.dataObtainRuneList[i].moutingIndex == index)
            {
                gradeText.text = RuneManager.dataObtainRuneList[i].GradeText();
                gradeText.color = RuneManager.dataObtainRuneList[i].GradeColor();
                iconImg.sprite = RuneManager.dataObtainRuneList[i].sprite;
                iconImg.enabled = true;
                return;
            }
        }

        gradeText.text = string.Empty;
        slotImg.color = Color.white;
        iconImg.enabled = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RuneManager.Instance.OnClickTab(transform.GetSiblingIndex() + 1);
    }
}
