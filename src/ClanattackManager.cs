/*
 * Runs one timed clan raid round. OnGameInit sets a 15 second count and spawns the clan block
 * above the screen; OnGamePlayStart starts the countdown and a loop that calls Pung on the block
 * every 8 to 12 seconds. During play, Update spawns a burst of five items at the block every 5
 * seconds, and Clan_Item pickups call TimeUp or AttackUp. When the count reaches 0, Fail reports
 * totalDamage to NetworkingManager.ClanRaidEnd and shows it. The camera follows the character
 * horizontally, clamped to the x range found in SetWallAndCharPos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ScottGarland;

public class ClanattackManager : IngameManagerBase
{
    static ClanattackManager instance;
    public static ClanattackManager Instance { get { return instance; } }

    Camera mainCamera;

    public const int InitTimeCount = 15;
    WaitForSeconds wait = new WaitForSeconds(0.05f);

    Vector3 spawnLeft;
    Vector3 spawnRight;

    public GameObject clanBlock;

    ClanBlock ingameClanBlock;

    int timeCount;

    public Canvas timeCanvas;
    public Image timeGage;

    public CountDownText counttext;

    public Text textTotalDamageAtEnd;

    public Text baseAttackDamageText;
    public float attackEff = 1f;

    BigInteger totalDamage =BigInteger.zero;

    public Text totalDamageText;

    /// <summary>
    /// A second instance destroys itself, so instance and NowInstance keep the first manager.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        IngameManagerBase.NowInstance = this;
        mainCamera = Camera.main;
    }

    protected override void OnGameInit()
    {
        SetStageInfo(LocalizeManager.instance.GetString(370), LocalizeManager.instance.GetString(396));
        counttext.SetText(InitTimeCount);
        timeCount = InitTimeCount;
        itemCount = 0;
        AttackEff = 1;
        MakeBlock();
        Ready();
    }

    private void MakeBlock()
    {
        // Spawns above the top edge (viewport y 1.1) at a random x between 10% and 90% of the view
        // width.
        spawnLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 1.1f, 1));
        spawnRight = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 1.1f, 1));

        ingameClanBlock = Instantiate(clanBlock, new Vector3(Random.Range(spawnLeft.x, spawnRight.x), spawnLeft.y, 0), Quaternion.identity).GetComponent<ClanBlock>();
    }

    protected override void OnGameReady()
    {

    }

    protected override void OnGamePlayStart()
    {
        StartCoroutine(RoutineTimer(timeCount));
        StartCoroutine(HideClanBlock());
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
        NetworkingManager.Instance.ClanRaidEnd(totalDamage);

        textTotalDamageAtEnd.text = string.Format(LocalizeManager.instance.GetString(398), LocalizeManager.GetNumText(totalDamage));
    }

    public float AttackEff
    {
        get
        {
            return attackEff;
        }
        set
        {
            attackEff = value;
            baseAttackDamageText.text = string.Format(LocalizeManager.instance.GetString(397), LocalizeManager.GetNumText(value));
        }
    }

    /// <summary>
    /// Each outer step is 20 waits of 0.05 s, about one second, easing the gauge 20% of the way
    /// toward timeCount/max per wait before the count drops by one. Example: max 15 and 10 left
    /// gives a target fill of about 0.67. The loop ends once ChangeCount sets the fill to 0 on
    /// timeout.
    /// </summary>
    IEnumerator RoutineTimer(int max)
    {
        timeGage.fillAmount = 1f;

        while (timeGage.fillAmount > 0)
        {
            for (int i = 0; i < 20; i++)
            {
                timeGage.fillAmount = Mathf.Lerp(timeGage.fillAmount, (float)timeCount / (float)max, 0.2f);
                yield return wait;
            }

            ChangeCount();
        }
    }

    void ChangeCount()
    {
        timeCount--;
        counttext.SetText(timeCount);
        // The timer sound plays for each of the last five seconds.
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

    public BigInteger TotalDamage
    {
        get
        {
            return totalDamage;
        }
        set
        {
            totalDamage = value;

            totalDamageText.text = LocalizeManager.GetNumText(value);
        }
    }

    /// <summary>
    /// The walls sit outside the view (top at viewport y 1.3, sides at x -0.5 and 1.5) and the
    /// character starts on the bottom wall at viewport y 0.2. min_x and max_x are the view edges at
    /// this moment, and LateUpdate uses them once setWallPos is true.
    /// </summary>
    protected override void SetWallAndCharPos()
    {
        Vector3 v = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.3f));
        v.z = 0;
        WallTop.transform.position = v;

        v = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(-0.5f, 0.5f));
        v.z = 0;
        WallLeft.transform.position = v;

        v = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(1.5f, 0.5f));
        v.z = 0;
        WallRight.transform.position = v;
        Debug.Log(v);

        v = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.2f));
        v.z = 0;
        WallBottom.transform.position = v;

        MainManager.Instance.charactor.transform.position = v;

        min_x = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0, 0.5f)).x;
        max_x = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(1, 0.5f)).x;
        setWallPos = true;
    }

    bool setWallPos =false;
    float min_x, max_x;
    private void LateUpdate()
    {
        if (setWallPos)
        {
            float x = Mathf.Clamp(MainManager.Instance.charactor.transform.position.x, min_x, max_x);

            // The camera z is fixed at -10 and its y is left unchanged.
            mainCamera.transform.position = new Vector3(x, mainCamera.transform.position.y, -10);
        }
    }

    public void GoClan()
    {
        // A round still in the Stop state is ended before leaving; then the menu scene loads with
        // the "Clan" page registered.
        if (ingameState == IngameState.Stop)
        {
            End();
        }

        PageManager.RegistNextSelect("Clan");
        SceneManager.LoadScene("NewMenu");
    }

    public void Pung()
    {
        ingameClanBlock.Pung();
    }

    /// <summary>
    /// Loops until the coroutine is stopped or the manager is destroyed.
    /// </summary>
    IEnumerator HideClanBlock()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(8f,12f));
            Pung();
        }
    }

    public void TimeUp(int count)
    {
        if (ingameState == IngameState.Play)
        {
            // Only adds time during play and never above the starting 15, e.g. 13 + 2 gives 15.
            timeCount = Mathf.Clamp(timeCount + count, 0, InitTimeCount);
            counttext.SetText(timeCount);
        }
    }

    public void AttackUp(float eff = 2)
    {
        if (ingameState == IngameState.Play)
        {
            AttackEff += eff;
            baseAttackTextAnim.Play("TextUpdateAnim", 0, 0);
        }
    }

    public Animator baseAttackTextAnim;

    public List<GameObject> itemObjList;

    int itemCount =0;

    protected override void Update()
    {
        base.Update();
        if (ingameState == IngameState.Play)
        {
            sumTime += Time.deltaTime;

            // Fires once in each second whose whole part modulo 5 is 4, i.e. at 4, 9, 14 seconds;
            // prevMakeTime stops repeats within the same second. Item types rotate through
            // itemObjList, which must not be empty or the modulo throws.
            if((int)sumTime % 5 == 4 && prevMakeTime != (int)sumTime)
            {
                prevMakeTime = (int)sumTime;

                StartCoroutine(MakeItemCoroutine(itemCount % itemObjList.Count));
                itemCount++;
            }
        }
    }

    float sumTime;
    int prevMakeTime;

    IEnumerator MakeItemCoroutine(int itemType)
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject tItemObj = Instantiate(itemObjList[itemType]);
            tItemObj.transform.position = ingameClanBlock.transform.position;
            tItemObj.GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(-100f, 100f), Random.Range(100f, 200f), 0));
            // Gravity grows with itemCount. The first item of a burst is created before the caller
            // increments itemCount, so the first burst has gravity 0.5 for its first item and 0.6
            // for the rest.
            tItemObj.GetComponent<Rigidbody2D>().gravityScale = 0.5f + itemCount * 0.1f;
            
            yield return new WaitForSeconds(0.2f);
        }
    }
}
