/*
 * Drives the experience-rate events over time from a single object kept across scenes. Once the
 * NewMenu scene is active, it waits for the next valid event's start in server time, then applies
 * and announces its rate. It then waits for the event's end, resets the rate to 1, advances
 * DataEventExpHotTime to the next event and starts waiting again. corCount limits the chain to one
 * wait per loaded event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class ExpHotTimeChecker : MonoBehaviour {
    static ExpHotTimeChecker instance = null;
    public static ExpHotTimeChecker Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    int corCount = 0;

    void Awake()
    {
        // A duplicate checker destroys itself, so only the first one persists through
        // DontDestroyOnLoad.
        if (instance)
        {   Destroy(gameObject);    return; }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    string newMainSceneName = "NewMenu";
    IEnumerator Start()
    {

        // DataEventExpHotTime must be loaded by the time this scene is reached, since the wait
        // below reads its list.
        yield return new WaitUntil(() => SceneManager.GetActiveScene().name.Equals(newMainSceneName));

        StartCoroutine(WaitToExpHotTime());
    }

    IEnumerator WaitToExpHotTime()
    {
        ++corCount;
        // With three loaded events, the fourth call stops here and ends the chain.
        if (corCount > DataEventExpHotTime.ExpHotTimeList.Count)
            yield break; 
    
        if (DataEventExpHotTime.ValidEventIndex == -1)
            yield break;

        // The lambda re-reads the current event every frame; if its start has already passed, the
        // wait finishes at once.
        yield return new WaitUntil(() => TimeCheckManager.Instance.CurrentServerTime >= DataEventExpHotTime.GetSoonExpHotTime().eventStartTime);
        StartCoroutine(IeExpHotTimeStart());
    }
    IEnumerator IeExpHotTimeStart()
    {
            // The setter clamps the rate to 1–10, so the alert shows the clamped value.
            DataEventExpHotTime.CurrentExpHotRate = DataEventExpHotTime.GetSoonExpHotTime().expHotRate;
            GameManager.Instance.Alert(string.Format("경험치 {0}배 이벤트 시작!", DataEventExpHotTime.CurrentExpHotRate));

        yield return new WaitUntil(() => TimeCheckManager.Instance.CurrentServerTime >= DataEventExpHotTime.GetSoonExpHotTime().eventEndTime);

            DataEventExpHotTime.CurrentExpHotRate = 1f;
            GameManager.Instance.Alert(string.Format("경험치이벤트 종료!" , new object[0] ));

            // Moving the index before restarting makes the next wait target the following event,
            // or end the chain when none remains.
            DataEventExpHotTime.ToNextEventIndex();

            StartCoroutine(WaitToExpHotTime());
    }

    void Log(string msg)
    {
    }
}
