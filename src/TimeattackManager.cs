/*
 * Runs a time-attack stage: it spawns the current stage's boxes, counts down the time limit and
 * ends in a clear or a fail. OnGameInit sets the stage text and timer and starts the spawn
 * routine, and OnGamePlayStart starts the countdown. The boxCount setter clears the stage when the
 * count reaches zero during play, and the countdown fails it at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeattackManager : IngameManagerBase
{
    private int _boxCount = 0;
    private WaitForSeconds wait = new WaitForSeconds(0.05f);

    private int timeCount;

    public Canvas timeCanvas;
    public Image timeGage;
    public CountDownText counttext;

    static TimeattackManager instance;
    public static TimeattackManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            NowInstance = this;
        }
    }

    public int boxCount
    {
        get { return _boxCount; }
        set
        {
            // Clamps to non-negative so extra decrements cannot push the count below zero.
            _boxCount = Mathf.Clamp(value, 0, int.MaxValue);
            if (ingameState == IngameState.Play && _boxCount == 0)
            {
                Clear();
            }
        }
    }

    public override void Retry()
    {
        Ready();
        GameManager.Instance.StartStory();
    }

    public override void NextStage()
    {
        base.NextStage();
        // CurrentStage clamps this index to the last stage, so advancing past the end replays that
        // stage.
        DataMap.CurrentMap.CurrentStageIndex++;
        GameManager.Instance.StartStory();
    }

    protected override void OnGameInit()
    {
        SetStageInfo(DataMap.CurrentMap.name + " " + DataMap.CurrentMap.CurrentStage.index + LocalizeManager.instance.GetString(77), LocalizeManager.instance.GetString(80) + string.Format(LocalizeManager.instance.GetString(81), DataMap.CurrentMap.CurrentStage.time));

        counttext.SetText(DataMap.CurrentMap.CurrentStage.time);
        timeCount = DataMap.CurrentMap.CurrentStage.time;
        StartCoroutine(RoutineReady());
    }
    protected override void OnGameReady()
    {

    }
    protected override void OnGamePlayStart()
    {
        StartCoroutine(RoutineTimer(timeCount));
    }
    protected override void OnGameEnd()
    {

    }
    protected override void OnGamePause()
    {

    }
    protected override void OnGameClear()
    {

    }
    protected override void OnGameFail()
    {
    }
    void ChangeCount()
    {
        timeCount--;
        counttext.SetText(timeCount);
        if (timeCount <= 5)
        {
            GameManager.Instance.audioTimer.Play();
        }
        if (timeCount <= 0)
        {
            timeGage.fillAmount = 0f;
            Fail();
        }
    }
    IEnumerator RoutineReady()
    {
        Ready();
        // Spawn points lie just above the top edge of the view, between 10 and 90 percent of its
        // width.
        Vector3 left = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector3(0.1f, 1.1f, 1f));
        Vector3 right = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector3(0.9f, 1.1f, 1f));
        for (int boxIndex = 0; boxIndex < DataMap.CurrentMap.CurrentStage.boxNum.Length; boxIndex++)
        {
            // Each box kind draws from the block pool with the same index, with one spawn every
            // 0.005 seconds.
            for (int i = 0; i < DataMap.CurrentMap.CurrentStage.boxNum[boxIndex]; i++)
            {
                Block block = ObjectPoolManager.Instance.blockPoolList[boxIndex].PopObject() as Block;
                block.Gen(new Vector3(Random.Range(left.x, right.x), left.y, 0));
                yield return new WaitForSeconds(0.005f);
            }
        }
    }
    /// <summary>
    /// Each outer pass waits 20 times 0.05 seconds, about one second, easing the gauge toward
    /// timeCount / max before ChangeCount ticks. With a time of 30, the first second eases toward 1
    /// and the next toward 29 / 30 = 0.967. The loop ends once ChangeCount sets the gauge to 0.
    /// </summary>
    IEnumerator RoutineTimer(int max)
    {
        timeGage.fillAmount = 1f;
        while (timeGage.fillAmount > 0f)
        {
            for (int i = 0; i < 20; i++)
            {
                timeGage.fillAmount = Mathf.Lerp(timeGage.fillAmount, (float)timeCount / (float)max, 0.2f);
                yield return wait;
            }
            ChangeCount();
        }
    }

}
