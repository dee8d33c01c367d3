using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The box detail panel opened from a shop card; the back key closes it through boxInfoCanvas.
/// </summary>
public class BoxInfo : MonoBehaviour
{
    public Canvas boxInfoCanvas;

    [SerializeField]
    private Text textName;
    [SerializeField]
    private Image boxIcon;
    [SerializeField]
    private Text textPrice;
    [SerializeField]
    private Text textRate;

    /// <summary>
    /// Shows the box's name, icon, diamond price and what it holds, then opens the panel.
    /// </summary>
    public void SetForShop(DataBox data)
    {
        textName.text = data.name;
        boxIcon.sprite = data.sprite;
        textPrice.text = data.price.ToString("N0");
        textRate.text = RateText(data);
        boxInfoCanvas.enabled = true;
    }

    /// <summary>
    /// A line per grade the box can give with its chance, then for a mask box the chance of each
    /// kind it turns into.
    /// </summary>
    static string RateText(DataBox data)
    {
        StringBuilder s = new StringBuilder();
        int sum = 0;
        for (int i = 0; i < data.gradeRate.Length; i++)
        {
            sum += data.gradeRate[i];
        }
        for (int i = 0; i < data.gradeRate.Length; i++)
        {
            if (data.gradeRate[i] > 0)
                s.AppendLine(DataBox.GradeText(i) + " " + ((float)data.gradeRate[i] / sum).ToString("P1"));
        }
        if (data.rewardType == DataBox.RewardType.MASK)
        {
            foreach (var kind in ItemRateFromBox.GetRates(data.index))
            {
                s.AppendLine(kind.Key + " " + kind.Value.ToString("P1"));
            }
        }
        return s.ToString();
    }
}
