/*
 * Runs an in-game stage as an abstract base. Start prepares the scene and UI and opens the ready
 * canvas, Ready and PlayStart move the round forward, and Clear or Fail close it through End.
 * Subclasses supply the stage rules through the abstract On... hooks, which the base calls at each
 * transition. The ingameState property gates the transitions: Clear and Fail act only until End is
 * reached, Pause acts only in Play, and PauseCancel only in Stop. Clear works out coin and exp
 * rewards from equipment, boosts, runes and clan bonuses, adds them to GameManager and saves them
 * through NetworkingManager.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class IngameManagerBase : MonoBehaviour {
    /// <summary> 인게임씬 타이틀 uGUI Text </summary>
    [SerializeField] Text uiTitle = null;
    /// <summary> 캔버스 : 준비 캔버스 </summary>
    [SerializeField] ReadyCanvas readyCanvas = null;
    /// <summary> 캔버스 : 승리 캔버스 </summary>
    [SerializeField] ClearCanvas clearCanvas = null;
    /// <summary> 캔버스 : 패배 캔버스 </summary>
    [SerializeField] FailCanvas failCanvas = null;
    /// <summary> 캔버스 : 일시정지 캔버스 </summary>
    [SerializeField] PauseCanvas pauseCanvas = null;
    /// <summary> 스킬버튼 배열 </summary>
    BtnSkill[] btnSkills = null;

    /// <summary> 버튼이 생성될 부모 </summary>
    public GameObject keyWrap;
    /// <summary> 스킬버튼 원본 </summary>
    public BtnSkill btnSkill = null;
    /// <summary> 벽 : 왼쪽 </summary>
    public GameObject WallLeft;
    /// <summary> 벽 : 오른쪽 </summary>
    public GameObject WallRight;
    /// <summary> 벽 : 아래쪽 </summary>
    public GameObject WallBottom;
    /// <summary> 벽 : 위쪽 </summary>
    public GameObject WallTop;
    public Joystick.JoystickHelper joystickHelper;
    public SkillTouch skillTouch;
    public MapType mapType;

    public static IngameManagerBase NowInstance = null;

    /// <summary> 인게임 현재 상태 </summary>
    public IngameState ingameState { get; private set; }

    /// <summary> 사용중인 스킬 </summary>
    public BtnSkill[] BtnSkills { get { return btnSkills; } }


    protected abstract void OnGameInit();

    protected abstract void OnGameReady();

    protected abstract void OnGamePlayStart();

    protected abstract void OnGameClear();

    protected abstract void OnGameFail();

    protected abstract void OnGameEnd();

    protected abstract void OnGamePause();

    /// <summary> 캔버스 정보 세팅 </summary>
    /// <param name="title">타이틀</param>
    /// <param name="hint">힌트 : 조이스틱 조작설명</param>
    protected void SetStageInfo(string title, string hint) {
        // The ready canvas gets the title and hint for every map type; training maps set no clear
        // or fail text, and clan attacks use the fail canvas's clan variant.
        readyCanvas.Set(title, hint);

        if (mapType == MapType.ClanAttack) {
            clearCanvas.Set(title);
            failCanvas.SetClan(title);
        } else if (mapType != MapType.Training) {
            clearCanvas.Set(title);
            failCanvas.Set(title);
        }
        // The on-screen title is the stage name with a leading "<" and a full-width space.
        uiTitle.text = "<\u3000" + title;
    }

    protected virtual void Start() {
        // Init lasts until a subclass calls Ready; the shared header and bottom canvases stay
        // hidden for the round.
        ingameState = IngameState.Init;

        GameManager.Instance.headerCanvas.SetActive(false);
        GameManager.Instance.bottomCanvas.SetActive(false);

        GameManager.Instance.audioAlert.Play();
        GameManager.Instance.BgmBattle();

        MainManager.Instance.mainCamera.transform.localPosition = Vector3.zero;

        // Walls, the character and the skill buttons are all placed before OnGameInit, so
        // subclasses can use BtnSkills and the wall positions there.
        SetWallAndCharPos();
        SetUiPos();

        if (PetIngameManager.instance.currentPet != null) {
            PetIngameManager.instance.currentPet.Ready();
        }
        MainManager.Instance.Init();
        ObjectPoolManager.Instance.CleanAllBox();

        OnGameInit();

        // Opening the ready canvas is the last step; PlayStart closes it.
        readyCanvas.Open();
    }

    /// <summary>
    /// Called by subclasses; it only changes state and forwards to OnGameReady, and input stays off
    /// until PlayStart.
    /// </summary>
    protected void Ready() {
        ingameState = IngameState.Ready;
        OnGameReady();
    }

    /// <summary>
    /// Input polling starts here rather than in Start, so the joystick and skill touch stay idle
    /// while the ready canvas is up; either one is skipped when unassigned.
    /// </summary>
    public void PlayStart() {
        if (joystickHelper != null) {
            joystickHelper.StartInputUpdate();
        }
        if (skillTouch != null) {
            skillTouch.StartInputUpdate();
        }
        GameManager.Instance.audioClick.Play();

        ingameState = IngameState.Play;

        readyCanvas.Close();

        if (PetIngameManager.instance.currentPet != null) {
            PetIngameManager.instance.currentPet.Play();
        }
        OnGamePlayStart();
    }

    public void Clear() {
        // Because End sets the End state before any reward is granted, a second Clear, or a Clear
        // after Fail, returns at once.
        if (ingameState == IngameState.End) { return; }

        End();
        OnGameEnd();
        OnGameClear();
        GameManager.Instance.audioWin.Play();

        // Only Timeattack and Breakdoor grant coin and exp, Challenge grants a box, and other map
        // types get neither a reward nor the clear canvas from this switch.
        switch (mapType) {
            case MapType.Timeattack:
            case MapType.Breakdoor:
                // Point에서 얻어지는 보너스 확률 연산
                float coinRate = 1;
                // Both rates start at 1 and each bonus multiplies in, so a missing mask, glove or
                // cape leaves them unchanged.
                float expRate = 1;

                // 가면
                DataObtainMask usedMask = DataObtainMask.UsedMask();
                if (usedMask != null) {
                    coinRate *= usedMask.CoinRate;
                    expRate *= usedMask.ExpRate;
                }
                // 장갑
                DataObtainGlove usedGlove = DataObtainGlove.UsedGlove();
                if (usedGlove != null) {
                    coinRate *= usedGlove.CoinRate;
                    expRate *= usedGlove.ExpRate;
                }
                // 망토
                DataObtainCape usedCape = DataObtainCape.UsedCape();
                if (usedCape != null) {
                    coinRate *= usedCape.CoinRate;
                    expRate *= usedCape.ExpRate;
                }

                //  패키지 구매했을 때 n배 효과
                if (DataPackage.isOnCoinBoost) {
                    // The coin boost package triples the point multiplier: CurrentCoinPlus 1.2
                    // gives 3.6 with the boost and 1.2 without.
                    coinRate *= DataPoint.CurrentCoinPlus * 3;
                } else {
                    coinRate *= DataPoint.CurrentCoinPlus;
                }

                if (DataPackage.isOnExpBoost) {
                    expRate *= 3;
                }


                if (UnityAdsController.IsAdsBoost) {
                    expRate *= 2;
                }
                expRate *= DataEventExpHotTime.CurrentExpHotRate;

                // 룬 효과
                coinRate *= RuneEffectManager.Instance.GetRuneEff(4, "술수");
                // Clan bonuses are clamped to 1..1000, so a clan value below 1 never lowers the
                // reward.
                coinRate *= Mathf.Clamp(ClanManager.coinPlus, 1f, 1000);

                expRate *= RuneEffectManager.Instance.GetRuneEff(4, "깨달음");
                expRate *= Mathf.Clamp(ClanManager.expPlus, 1f, 1000);

                // Exp uses big-integer math, so the float rate is scaled by 10000 and truncated,
                // keeping four decimals: rate 2.5 becomes 25000, and stage exp 1200 gives 1200 ×
                // 25000 / 10000 = 3000. Coin truncates its float product to a long, so coin 100 at
                // rate 1.55 gives 155.
                BigInteger expRateBI = new BigInteger(((long)(expRate * 10000)).ToString());
                long rewardCoin = (long)(DataMap.CurrentMap.CurrentStage.coin * coinRate);
                BigInteger rewardExp = BigInteger.Divide(BigInteger.Multiply(DataMap.CurrentMap.CurrentStage.exp, expRateBI), new BigInteger(10000));
                int rewardCash = 0;
                int rewardToken = 0;
                // ClearCurrentStage records the clear and reports a replay, a map advance or a
                // stage advance; the coin and exp above were computed before this call.
                switch (DataMap.ClearCurrentStage()) {
                    case ClearState.깼던것: // 이미 깨고 다시 해서 깸
                        break;
                    case ClearState.다음맵: // 이번 스테이지를 깨서 맵이 진행됨
                        GameManager.Instance.ReviewAlert();
                        clearCanvas.HideNextOtherBtns();

                        // Map-advance bonuses are skipped on the final stage: tokens are 50 × (map
                        // index + 1), cash is ten times the stage cash and coin is multiplied by
                        // 10, so map index 2 gives 150 tokens and a coin base of 100 becomes 1000.
                        if (!IsLastStage()) {
                            rewardToken += 50 * (1 + DataMap.CurrentMap.index);
                            rewardCash += DataMap.CurrentMap.CurrentStage.cash * 10;
                            rewardCoin *= 10;
                        }

                        // Google Play Achievement
                        int acvIndex = Mathf.Clamp(1 + DataMap.CurrentMap.index, 0, 10);
                        // The achievement index is the map index + 1, capped at 10: index 0 posts
                        // 1 and index 12 posts 10.
                        GooglePlayManager.Instance.PostLevelAchievement(acvIndex);
                        break;
                    case ClearState.다음스테이지: // 스테이지가 그냥 진행됨
                        GameManager.Instance.TutorialCheck();
                        if (!IsLastStage()) {
                            // A plain stage advance pays the stage cash once, except on the final
                            // stage.
                            rewardCash += DataMap.CurrentMap.CurrentStage.cash;
                        }

                        // Google Play Event Point
                        GooglePlayManager.Instance.PostLeaderboard(0, DataMap.SumBestStageLevel);
                        break;
                }

                // 보상오픈
                clearCanvas.Open(rewardCoin, rewardCash, rewardToken, rewardExp);

                // 획득한 보상 실제 데이터에 추가
                GameManager.Instance.Exp = BigInteger.Add(GameManager.Instance.Exp, rewardExp);
                // The amounts shown on the clear canvas are added to the totals and then sent to
                // the save call, where box order -1 stands for no box.
                GameManager.Instance.Coin += rewardCoin;
                GameManager.Instance.Cash += rewardCash;
                GameManager.Instance.TrollToken += rewardToken;
                NetworkingManager.Instance.StartSaveStageClear(-1, rewardCoin, rewardToken, rewardCash, rewardExp, null);
                break;
            case MapType.Challenge:
                // Challenge levels reward a box for the current level instead of coin or exp; the
                // leaderboard is posted and BestLevel is advanced only when the current level
                // equals BestLevel.
                DataObtainBox rewardBox = DataObtainBox.Add(DataChallenge.CurrentLevel);

                // 리더보드 포스팅
                if (DataChallenge.CurrentLevel == DataChallenge.BestLevel) {
                    GooglePlayManager.Instance.PostLeaderboard(1, DataChallenge.BestLevel);
                    DataChallenge.BestLevel++;
                }

                if (rewardBox == null) {
                    NetworkingManager.Instance.StartSaveStageClear(-1, 0L, 0, 0, BigInteger.zero, null);
                    clearCanvas.Open();
                } else {
                    // With a box, the clear canvas opens only once the save calls back; without a
                    // box, it opens right away.
                    NetworkingManager.Instance.StartSaveStageClear(rewardBox.order, 0L, 0, 0, BigInteger.zero, () => {
                        clearCanvas.Open(rewardBox);
                    });
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The final stage is map index 29 with stage index 80; Clear withholds the advance bonuses
    /// there.
    /// </summary>
    public static bool IsLastStage() {
        return DataMap.CurrentMap.index == 29 && DataMap.CurrentMap.CurrentStage.index == 80;
    }

    /// <summary>
    /// Fail has the same End guard as Clear, so a Fail after Clear, or a repeated Fail, does
    /// nothing.
    /// </summary>
    protected void Fail() {
        if (ingameState == IngameState.End) { return; }
        End();
        OnGameEnd();
        OnGameFail();
        failCanvas.Open();
    }

    protected void End() {
        // This stops every coroutine on this component, including those a subclass started.
        StopAllCoroutines();

        if (joystickHelper != null) {
            joystickHelper.StopInputUpdate();
        }
        if (skillTouch != null) {
            skillTouch.StopInputUpdate();
        }
        // Setting End here blocks later Clear, Fail, Pause and PauseCancel calls and lets Escape
        // leave for the menu.
        ingameState = IngameState.End;

        MainManager.Instance.ResetAll();
        // Each round end counts toward GoogleAdsManager's interstitial frequency, whether the
        // round was cleared, failed or left from pause.
        GoogleAdsManager.instance.ShowInterstitialAd();
        OnGameEnd();
    }

    /// <summary>
    /// Pause halts only the joystick, and the pause canvas sets the time scale to 0.
    /// </summary>
    public virtual void Pause() {
        if (ingameState == IngameState.Play) {
            ingameState = IngameState.Stop;
            joystickHelper.StopInputUpdate();
            pauseCanvas.Open();
        }
    }

    /// <summary>
    /// PauseCancel restarts the joystick, and closing the pause canvas sets the time scale back to
    /// 1.
    /// </summary>
    public void PauseCancel() {
        if (ingameState == IngameState.Stop) {
            ingameState = IngameState.Play;
            joystickHelper.StartInputUpdate();
            pauseCanvas.Close();
        }
    }

    protected void EscapeUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // In training, Escape always returns to the menu's Home page; elsewhere it does so
            // only after the round has ended, and before that it toggles pause according to
            // whether the pause canvas is open.
            if (TrainingManager.Instance != null) {
                MainManager.Instance.ResetAll();
                PageManager.RegistNextSelect("Home");
                SceneManager.LoadScene("NewMenu");
            } else {
                if (ingameState == IngameState.End) //게임이 종료 된 경우에만 동작합니다.
                {
                    MainManager.Instance.ResetAll();
                    PageManager.RegistNextSelect("Home");
                    SceneManager.LoadScene("NewMenu");
                } else {
                    if (pauseCanvas.IsOpen) {
                        PauseCancel();
                    } else {
                        Pause();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subclasses that override Update must call base.Update to keep the Escape handling.
    /// </summary>
    protected virtual void Update() {
        EscapeUpdate();
    }

    /// <summary>
    /// Leaving from the paused state runs End first; from any other state, GoLobby just loads the
    /// menu.
    /// </summary>
    public void GoLobby() {
        if (ingameState == IngameState.Stop) {
            End();
        }
        PageManager.RegistNextSelect("Home");
        SceneManager.LoadScene("NewMenu");
    }

    /// <summary>
    /// The base Retry and NextStage only end a paused round.
    /// </summary>
    public virtual void Retry() {
        if (ingameState == IngameState.Stop) {
            End();
        }
    }

    public virtual void NextStage() {
        if (ingameState == IngameState.Stop) {
            End();
        }
    }

    /// <summary> 캐릭터와 벽 위치 설정 </summary>
    protected virtual void SetWallAndCharPos() {
        // Wall positions come from viewport coordinates: the top wall sits at y 1.1, just above
        // the visible area, and the bottom wall at y 0.2. Each z is set to 0 because a viewport
        // point with no depth lands on the camera's own plane.
        Vector3 wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.1f));
        wallPos.z = 0;
        WallTop.transform.position = wallPos;

        // On iPhone X devices, the side walls sit 5% inside each screen edge instead of on the
        // edge.
        if (DeviceManager.deviceIsIphoneX) {
            wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.05f, 0.5f));
            wallPos.z = 0;
            WallLeft.transform.position = wallPos;

            wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.95f, 0.5f));
            wallPos.z = 0;
            WallRight.transform.position = wallPos;
        } else {
            wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0, 0.5f));
            wallPos.z = 0;
            WallLeft.transform.position = wallPos;

            wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(1, 0.5f));
            wallPos.z = 0;
            WallRight.transform.position = wallPos;
        }

        wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.2f));
        wallPos.z = 0;
        WallBottom.transform.position = wallPos;

        // The character starts at the bottom wall's position.
        MainManager.Instance.charactor.transform.position = wallPos;
    }

    /// <summary> 버튼 위치 설정 </summary>
    protected virtual void SetUiPos() {
        float screenRatio = Screen.width / (float)Screen.height;
        Vector2 virtualScreen = new Vector2(1000 * screenRatio, 1000);

        // There are six slots: index 0 holds the normal attack button, and indexes 1 to 5 can hold
        // skills.
        btnSkills = new BtnSkill[6];
        btnSkills[0] = Instantiate<BtnSkill>(btnSkill, keyWrap.transform);
        Vector3 btnNormalAttack = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.9f, 0.1f));
        btnNormalAttack.z = -1;
        float offset = virtualScreen.x * 0.1f / 157; // 157 소울나이트 치, 버튼width
        btnSkills[0].GetComponent<RectTransform>().anchorMin = new Vector2(0.8f, 0);
        btnSkills[0].GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);

        RectTransform rectTrans = btnSkills[0].GetComponent<RectTransform>();
        // The attack button takes the right fifth of keyWrap at full height, and its collider
        // takes the size of the resulting rect so the touch area matches the button.
        rectTrans.anchorMin = new Vector2(0.8f, 0);
        rectTrans.anchorMax = new Vector2(1f, 1); //화면 공유
        btnSkills[0].GetComponent<BoxCollider2D>().size = rectTrans.rect.size;

        btnSkills[0].inner.sprite = MainManager.Instance.nomralAttackIcon;

        // Skills fill leftward in bands 0.2 wide, in reverse order: with UnlockLevel 3, i = 1
        // places skill 2 at x 0.6–0.8, i = 2 places skill 1 at 0.4–0.6, and i = 3 places skill 0
        // at 0.2–0.4.
        for (int i = 1; i <= DataSkill.UnlockLevel; i++) {
            DataSkill tempSkillData = DataSkill.UsedSkillAt(DataSkill.UnlockLevel - i);
            // An empty skill slot leaves its array entry null, so code reading BtnSkills must
            // allow for nulls.
            if (tempSkillData != null) {
                btnSkills[i] = Instantiate<BtnSkill>(btnSkill, keyWrap.transform);

                rectTrans = btnSkills[i].GetComponent<RectTransform>();
                rectTrans.anchorMin = new Vector2(1 - (i + 1) * 0.2f, 0);
                rectTrans.anchorMax = new Vector2(1 - i * 0.2f, 1); //화면 공유
                btnSkills[i].GetComponent<BoxCollider2D>().size = rectTrans.rect.size;


                // 버튼 이미지 변경
                btnSkills[i].Init(DataSkill.UsedSkillAt(DataSkill.UnlockLevel - i));
            }
        }
    }

}
