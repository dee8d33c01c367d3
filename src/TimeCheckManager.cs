/*
 * Keeps an estimate of the server's clock in a singleton that persists across scenes. The estimate
 * is startTime plus a counter of whole seconds, which Update advances while timeCheckStart is
 * true. On resume, GetCurrent fetches the server time and rewrites the counter. Start polls every
 * second and calls CheckHotTime once per new hour within the 13–16 and 19–20 hour windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class TimeCheckManager : MonoBehaviour
{
    public static DateTime startTime;
    public static int realtimeSinceStartup;

    private static TimeCheckManager instance = null;
    public static TimeCheckManager Instance { get { return instance; } }

    public bool timeCheckStart;

    public int checkHotTimeHour = -1;
    private float secondSum;

    void Awake()
    {
        // A later copy destroys itself, so the first instance keeps the static start time and
        // counter.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        startTime = DateTime.Now;
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitUntil(() => GameManager.Instance != null);
        yield return new WaitUntil(() => timeCheckStart);

        while(true) {
            yield return new WaitForSeconds(1);
            // checkHotTimeHour holds the last hour that was checked, so each hour triggers one
            // call. For example, at 13:00 it becomes 13, and the next call comes at 14:00.
            if (checkHotTimeHour != CurrentServerTime.Hour && 
                CurrentServerTime.Hour >= 13 &&
                CurrentServerTime.Hour < 17 &&
                AutoManager.Instance != null)
            {
                checkHotTimeHour = CurrentServerTime.Hour;
                NetworkingManager.Instance.CheckHotTime();
            }
            else if (checkHotTimeHour != CurrentServerTime.Hour &&
                CurrentServerTime.Hour >= 19 &&
                CurrentServerTime.Hour < 21 &&
                AutoManager.Instance != null)
            {
                checkHotTimeHour = CurrentServerTime.Hour;
                NetworkingManager.Instance.CheckHotTime();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(timeCheckStart)
        {
            secondSum += Time.deltaTime;
            // The remainder carries over. For example, two frames of 0.6 s add up to 1.2, which
            // adds one second and keeps 0.2.
            if(secondSum > 1)
            {
                secondSum -= 1;
                realtimeSinceStartup++;
            }
        }
    }

    /// <summary>
    /// The start time plus the counted seconds, which GetCurrent resyncs to the server's clock.
    /// </summary>
    public DateTime CurrentServerTime {
        get { 
            return startTime.AddSeconds(realtimeSinceStartup);
        }
    }

    /// <summary>
    /// Only resuming, when pauseStatus is false, triggers a resync.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if( pauseStatus )
            return;
        StartCoroutine( GetCurrent() );
    }

    IEnumerator GetCurrent() {
        WWW www = new WWW(Const.URL_BASE + "time/current.php");
        yield return www;
        DateTime serverTime;
        if(DateTime.TryParseExact( www.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime ) ) {
            // The counter is set so that startTime plus the counter equals the parsed server time.
            // If parsing fails, the counter is left unchanged.
            realtimeSinceStartup = (int)( serverTime - startTime ).TotalSeconds;
        }
    }
}
