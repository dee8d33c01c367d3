/*
 * Fills one shop entry's name, icon and level text from the DataBox at boxId when the entry
 * awakes. The data property looks the box up again on each access.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopListForBox : ShopList {

    public int boxId;

    public Text textName;
    public Text textLevel;
    public Image boxIcon;    

    public DataBox data { get { return DataBox.GetAt(boxId); } }

    protected override void Awake() {
        base.Awake();
        textName.text = DataBox.GetAt(boxId).name;
        boxIcon.sprite = DataBox.GetAt(boxId).sprite;
        // Only rune boxes show a level, which is the challenge best level. For example, a best
        // level of 12 shows "Lv.12".
        if (DataBox.GetAt(boxId).rewardType == DataBox.RewardType.RUNE)
        {
            textLevel.text = "Lv." + DataChallenge.BestLevel;
        }
        else
        { 
            textLevel.text = string.Empty;
        }        
    }    
}
