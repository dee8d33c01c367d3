/*
 * Refreshes quest alerts once per real-time second while the NewMenu scene is active. Each switch
 * into NewMenu restarts the alert coroutine, which first waits for QuestManager setup. The loop
 * ends on its own once another scene is active. The class also exposes a quest-page click event
 * with an empty Log handler that Start subscribes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestAlertUpdater : MonoBehaviour
{
    private WaitForSecondsRealtime waitForRealSecond;
    private string newMenuSceneName = "NewMenu";

    private static QuestAlertUpdater instance;
    public static QuestAlertUpdater Instance
    {
        get { return instance; }
    }

    public delegate void QuestEventListener();
    public event QuestEventListener OnClickQuestPageButton;

    void Awake()
    {
        if (instance)
        {
            // Duplicates are removed at once, so only the first instance subscribes to scene
            // changes.
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
    }

    void Start()
    {
        // Realtime waiting ignores Time.timeScale, and the single wait object is reused on every
        // loop.
        waitForRealSecond = new WaitForSecondsRealtime(1);
        OnClickQuestPageButton += Log;
        // The coroutine starts only on a switch into NewMenu, not when this object starts inside
        // that scene.
        SceneManager.activeSceneChanged += (arg0, arg1) =>
        {
            if(arg1.name.Equals(newMenuSceneName))
            {
                StopCoroutine("QuestAlertCoroutine");   // ==> 1초에 한번 업데이트 하는 코루틴을 스탑시키고, 다시 실행시킨다.
                // StopCoroutine by name only works on coroutines that were started by name, so
                // both calls use the string.
                StartCoroutine("QuestAlertCoroutine");
            }
        };
    }

    IEnumerator QuestAlertCoroutine()
    {
        yield return new WaitUntil(() => QuestManager.Instance.isStartDone);
        while (IsOnMenuScene())
        {
            QuestManager.Instance.ShowAlertOfQuest();
            yield return waitForRealSecond;
        }
    }

    private bool IsOnMenuScene()
    {
        return SceneManager.GetActiveScene().name.Equals(newMenuSceneName);
    }

    public void OnClickQuestBtn()
    {
        // Log is subscribed in Start, so the event is not null once Start has run.
        OnClickQuestPageButton();
    }

    public void Log()
    {
    }
}
