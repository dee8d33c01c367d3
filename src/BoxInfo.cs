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

    /// <summary>
    /// Shows the box's name, icon and diamond price, then opens the panel.
    /// </summary>
    public void SetForShop(DataBox data)
    {
        textName.text = data.name;
        boxIcon.sprite = data.sprite;
        textPrice.text = data.price.ToString("N0");
        boxInfoCanvas.enabled = true;
    }
}
