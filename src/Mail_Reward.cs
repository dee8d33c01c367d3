/*
 * Reward mail entry: Init shows the reward's sprite, name and message and keeps the box, which
 * GetReward opens through the obtain manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mail_Reward : MonoBehaviour 
{
    public Image rewardImage;
    public Text rewardTitle;
    public Text rewardInfo;
    public DataObtainBox data;

    public void Init(DataObtainBox ob, string infoStr)
    {
        data = ob;
        rewardImage.sprite = ob.Data.sprite;
        rewardTitle.text = ob.Data.name;
        rewardInfo.text = infoStr;
    }

    public void GetReward()
    {
        ObtainMaskManager.Instance.Open(data, false);
    }
}
