/*
 * Holds experience-rate events loaded from tab-separated text and tracks, in static state, which
 * event comes next and what rate is in effect. Load builds the list, marks each event valid while
 * the server time is still before its end, and points validEventIndex at the first valid one.
 * GetSoonExpHotTime returns that event, and ToNextEventIndex moves on once it ends.
 * CurrentExpHotRate is the applied rate, clamped to 1–10, and IsExpHotTime reports whether it is
 * above 1. Validity is computed once at Load and not refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class DataEventExpHotTime
{
    public static readonly float MaxExpHotTimeRate = 10f;            //전체 적용될 경험치 Max Rate 고정
    
    public readonly DateTime eventStartTime;                    //이벤트 시작 시간
    public readonly DateTime eventEndTime;                      //이벤트 종료 시간
    /// <summary>
    /// Stays -1 when the rate column fails to parse; GetExpHotRate then clamps it up to 1.
    /// </summary>
    public readonly float expHotRate = -1f;                     //이벤트 경험치 비율
    
    public bool isValidEvent;                                   //남은 이벤트 중에 유효한 것인지 검사

    //current valid event's index
    private static int validEventIndex = -1;

    private static float currentExpHotRate = 1f;                //적용된 경험치 비율
    private static bool isExpHotTime = false;

    /// <summary>
    /// A time column that does not match yyyy-MM-dd HH:mm:ss exactly leaves that time at DateTime's
    /// default minimum value, so an unparsed end time makes the event count as already finished.
    /// </summary>
    public DataEventExpHotTime(string eventStartTime, string eventEndTime, string expHotRate)
    {
        DateTime eventStartTimeDivided;
        if (DateTime.TryParseExact(
                eventStartTime,
                "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out eventStartTimeDivided))
        {
            this.eventStartTime = eventStartTimeDivided;            
        }

        DateTime eventEndTimeDivided;
        if (DateTime.TryParseExact(
                eventEndTime, 
                "yyyy-MM-dd HH:mm:ss", 
                CultureInfo.InvariantCulture, 
                DateTimeStyles.None, 
                out eventEndTimeDivided))
        {
            this.eventEndTime = eventEndTimeDivided;
        }

        float expHotRateDivided = -1f;
        if (float.TryParse(expHotRate, NumberStyles.Float, CultureInfo.InvariantCulture, out expHotRateDivided))
        {
            this.expHotRate = expHotRateDivided;            
        }
    }

    //Expose 'isExpHotTime'
    public static bool IsExpHotTime{ get { return isExpHotTime; } }

    private static List<DataEventExpHotTime> expHotTimeList;
    //Expose 'expHotTimeList'
    public static List<DataEventExpHotTime> ExpHotTimeList { get { return expHotTimeList; } }
    //Expose 'validEventIndex'
    public static int ValidEventIndex { get { return validEventIndex; } }

    public static float CurrentExpHotRate
    {
        get { return currentExpHotRate; }
        set
        {
            // Setting 15 stores 10 and setting 0.5 stores 1, so assigning 1 is what turns the
            // event rate off.
            value = Mathf.Clamp(value, 1f, MaxExpHotTimeRate);

            currentExpHotRate = value;
            isExpHotTime = (currentExpHotRate > 1f);
        }
    }

    public static void Load(string text)
    {
        string[] rows = text.Split('\n');

        if (rows.Length < 1) return;
        // When the first row is shorter than two characters, the method returns before the list is
        // replaced, keeping any list from an earlier load, or null if there was none.
        if (rows[0].Length < 2) return;

        expHotTimeList = new List<DataEventExpHotTime>();

        for (int i = 0; i < rows.Length; ++i)
        {
            // Reading stops at the first empty row, so a trailing newline ends the list and any
            // rows after a blank line are dropped.
            if (rows[i].Equals(string.Empty))
                break;

            // Each row needs at least three tab-separated columns (start, end, rate); fewer makes
            // the column access throw.
            string[] columns = rows[i].Split('\t');

            //divided EventTime & Exp Rate
            DataEventExpHotTime div = new DataEventExpHotTime(columns[0], columns[1], columns[2]);

            //validate check
            div.isValidEvent = div.CheckUnfinished();

            //add list
            expHotTimeList.Add(div);
        }

        //initialize the 'validEventIndex' 
        validEventIndex = -1;
        // validEventIndex becomes the first event whose end is still ahead, or -1 when there is
        // none.
        for (int i = 0; i < expHotTimeList.Count; ++i)
        {
            if (expHotTimeList[i].isValidEvent)
            {
                validEventIndex = i;
                break;
            }
        }
    }

    /// <summary>
    /// Callers must check ValidEventIndex against -1 first, since indexing with -1 throws here.
    /// </summary>
    public static DataEventExpHotTime GetSoonExpHotTime()
    {
        return expHotTimeList[ValidEventIndex];
    }

    public override string ToString()
    {
        return string.Format("Event Start Time : {0}\tEvent End Time : {1}\tExp Rate : {2}", eventStartTime, eventEndTime, expHotRate);
    }

    /// <summary>
    /// True while the current server time is strictly before the end time; the start time is not
    /// checked.
    /// </summary>
    public bool CheckUnfinished()
    {
        return TimeCheckManager.Instance.CurrentServerTime < this.eventEndTime ? true : false;
    }

    /// <summary>
    /// Searches only after the current index for the next event marked valid at Load. If none is
    /// found the index becomes -1, which ExpHotTimeChecker treats as no further event.
    /// </summary>
    public static void ToNextEventIndex()
    {
        int prvValidEventIndex = validEventIndex;

        for (int i = validEventIndex + 1; i < expHotTimeList.Count; ++i)
        {
            if (expHotTimeList[i].isValidEvent)
            {
                prvValidEventIndex = i;
                break;
            }
        }

        //1. prvValidEventIndex이 변화 없을 경우 -1.
        if (prvValidEventIndex == validEventIndex)
            validEventIndex = -1;
        //2. 변화가 있을 경우
        else
            validEventIndex = prvValidEventIndex;
    }

    public float GetExpHotRate()
    {
        // A rate of 15 returns 10, and an unparsed rate of -1 returns 1.
        float ret = Mathf.Clamp(expHotRate, 1f, MaxExpHotTimeRate); 
        return ret;
    }
}
