/*
 * Fills one package shop entry's name and icon from the DataPackage at packageId. For timed
 * packages, it also keeps a remaining-time hint updated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopListForPackage : ShopList {

    public int packageId;

    public Text textName;
    public Text textHint;
    public Image packageIcon;

    public DataPackage data { get { return DataPackage.GetAt(packageId); } }

    protected override void Awake() {
        base.Awake();
        textName.text = data.name;

        // A startAtId of -1 means the package has no timer, so the hint is cleared.
        if( data.startAtId != -1 ) {
            StartCoroutine( RemainTimeUpdate() );
        } else {
            textHint.text = string.Empty;
        }
        packageIcon.sprite = data.sprite;
    }

    /// <summary>
    /// This refreshes the hint once per real-time second, unaffected by Time.timeScale, for as long
    /// as the coroutine runs.
    /// </summary>
    IEnumerator RemainTimeUpdate() {
        WaitForSecondsRealtime sec1 = new WaitForSecondsRealtime( 1 );
        while( true ) {
            textHint.text = DataPackage.remainTimeStringByStartId(data.startAtId);
            yield return sec1;
        }
    }
}
