/*
 * Every real-time second, shows the coin and exp boost badges with their remaining time while
 * DataPackage reports time left for start ids 4 and 6. Each badge is hidden once its time reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BoostManager : MonoBehaviour
{
    

    #region Inspector
    public Text coinBoostText;
    public Text expBoostText;

    public GameObject coinBoostObj;
    public GameObject expBoostObj;
    #endregion Inspector

    IEnumerator Start ()
    {
        while(true)
        {
            int totalSeconds;

 
            #region Coin
            totalSeconds = DataPackage.remainSecondsByStartId(4);


            // The text is updated only while time remains, so a hidden badge keeps its last
            // string.
            if (totalSeconds <= 0)
            {
                coinBoostObj.SetActive(false);
            }
            else
            {
                coinBoostObj.SetActive(true);
                coinBoostText.text = DataPackage.remainTimeStringByStartId(4);
            }           
            #endregion Coin


            #region Exp
            totalSeconds = DataPackage.remainSecondsByStartId(6);
            if (totalSeconds <= 0)
            {
                expBoostObj.SetActive(false);
            }
            else
            {
                expBoostObj.SetActive(true);
                expBoostText.text = DataPackage.remainTimeStringByStartId(6);
            }

            #endregion Exp

            // A realtime wait keeps the refresh independent of Time.timeScale.
            yield return new WaitForSecondsRealtime(1f );
        }       
	}
}
