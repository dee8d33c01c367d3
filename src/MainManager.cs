/*
 * Drives the player hero as a single persistent object: joystick callbacks set the hero body's
 * horizontal velocity, and UseSkill turns a skill index into animator states, spawned prefabs and
 * timed coroutines. The equipped mask, glove and cape supply both the hero's sprites and the
 * movement and dash multipliers. Timed skill states are kept as bool flags plus coroutine handles.
 * Re-using a skill stops the previous handle, so its timer starts over. ResetAll returns the
 * animator, flags and effect objects to a ready state, and Init also stops every coroutine.
 * Camera-shake and damage-number toggles are stored in PlayerPrefs and default to on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OnLeft, OnRight and OnMiddle are the Joystick.IJoystickReceiver callbacks; they map to
/// MoveStart(-1), MoveStart(1) and MoveEnd.
/// </summary>
public class MainManager : MonoBehaviour, Joystick.IJoystickReceiver
{
    /// <summary>
    /// Set by the first instance to run Awake; any later copy destroys itself before touching its
    /// components.
    /// </summary>
    static MainManager instance;
    /// <summary>
    /// Reassigned by SetShakeCameraActive to whichever of the two cameras is enabled. The dash
    /// clamps and the second laser placement read viewport bounds from it.
    /// </summary>
    public Camera mainCamera;
    public Camera shakeCamera;
    public Camera unshakeCamera;

    /// <summary>
    /// Base horizontal speed. MoveStart multiplies it by the equipment multiplier, which is capped
    /// at 4, so velocity never exceeds 24.
    /// </summary>
    private float mSpeed = 6f;
    public Sprite nomralAttackIcon;

    [SerializeField] private GameObject boom;
    [SerializeField] private GameObject boom2;
    private Attack[] attacks;

    public MainChar charactor;
    Animator anim;

    private GenFragment genFragment;
    private Rigidbody2D rigid;

    [SerializeField] private Tornado tornado;
    [SerializeField] private Tornado tornado2;
    [SerializeField] private GameObject blackhole;
    [SerializeField] private GameObject blackhole2;
    [SerializeField] private GameObject golemIdle;
    [SerializeField] private GameObject golemIdle2;
    [SerializeField] private GameObject golemAttack;
    [SerializeField] private GameObject adogen;
    [SerializeField] private GameObject adogen2;
    [SerializeField] private Animator split;
    [SerializeField] private Animator sizedown;
    public List<int> equipSkillList;

    [SerializeField] private GameObject skillRift;
    [SerializeField] private GameObject skillRift2;
    [SerializeField] private GameObject skillRiftRune;
    [SerializeField] private GameObject flagObj;

    [SerializeField] private Attack onepun;
    [SerializeField] private Attack onepun2;
    [SerializeField] private GameObject onepunObj;
    [SerializeField] private GameObject onepunObj2;
    [SerializeField] private GameObject btmGage;

    [SerializeField] private GameObject fire;
    [SerializeField] private GameObject fire2;
    [SerializeField] private Animator daggerstorm;
    [SerializeField] private Animator daggerstorm2;
    [SerializeField] private Attack[] dagger;
    float x1, x2;

    /// <summary>
    /// Time.time when the charge skill (index 10) began; OnepunKeyup turns the time elapsed since
    /// then into the strike's damage rate.
    /// </summary>
    private float onepunTime;

    [SerializeField] private GameObject poisonCloud;
    [SerializeField] private GameObject poisonCloud2;

    [SerializeField] private GameObject fireWalkUnit;
    [SerializeField] private GameObject fireWalkUnit2;

    [SerializeField] private GameObject laser2Unit;

    [SerializeField] private GameObject hellHoundObj;
    [SerializeField] private GameObject hellHound2Obj;

    [SerializeField] private GameObject arguObj;

    [SerializeField] private SpriteRenderer mask;
    [SerializeField] private SpriteRenderer gloveLeft;
    [SerializeField] private SpriteRenderer gloveRight;
    [SerializeField] private SpriteRenderer cape;

    Coroutine routineFireWalk;
    Coroutine routineArgu;
    bool isFireWalking;
    bool isArguing;
    public bool isWheeling;

    /// <summary>
    /// Sum of per-frame |velocity.x| plus dash distances times 100 while fire walking. Each time it
    /// reaches 400, one fire unit is spawned and the sum restarts at zero.
    /// </summary>
    float fireWalkingDistance;

    Coroutine routineGolem;
    Coroutine routineTrans;
    Coroutine routineOnepun;
    Coroutine routineWheel;
    Coroutine hellHoundCoroutine;
    /// <summary>
    /// Set by SkillWaitStart from the skills that call it, and cleared by SkillWaitEnd and
    /// ResetAll; it is public so other code can check it.
    /// </summary>
    public bool isSKillWait;

    private string cameraShakePref = "IsCameraShake";

    Coroutine charScaleCor;

    private string dmgNumGenPref = "DmgNumGen";

    public GameObject baldoEffectObj;
    public GameObject baldo2EffectObj;

    public void OnLeft()
    {
        MoveStart(-1);
    }
    public void OnRight()
    {
        MoveStart(1);
    }
    public void OnMiddle()
    {
        MoveEnd();
    }
    public static MainManager Instance => instance;
    /// <summary>
    /// Sets up the singleton. The components are looked up only on the surviving instance, and the
    /// hero's state is reset once the equipment sprites are applied.
    /// </summary>
    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate at once, and the return keeps it from
            // overwriting the shared state below.
            DestroyImmediate(gameObject);
            return;
        }

        // All of these components are taken from this object or its children, so the hero rig must
        // be nested under the manager.
        genFragment = GetComponentInChildren<GenFragment>();
        charactor = GetComponentInChildren<MainChar>();
        rigid = GetComponentInChildren<Rigidbody2D>();
        attacks = GetComponentsInChildren<Attack>();
        anim = GetComponent<Animator>();

        // The sprites are applied before ResetAll so the hero shows the equipped gear from the
        // first frame.
        UpdateMask();
        UpdateGlove();
        UpdateCape();
        ResetAll();
    }
    /// <summary>
    /// Full restart between rounds. ResetAll runs first; its zero-length scale tween finishes
    /// synchronously inside StartCoroutine, so StopAllCoroutines cannot cut that tween short, and
    /// it then ends every timed skill window.
    /// </summary>
    public void Init()
    {
        ResetAll();
        StopAllCoroutines();
        // The stopped charge and wheel leave no handle, so a late key-up plays no end animation.
        routineOnepun = null;
        routineWheel = null;

        // Restores normal game speed in case a previous scene left time scaled.
        Time.timeScale = 1f;
        // When a clan attack manager exists, the attack rate is fixed at 1 instead of the player's
        // attack-speed stat. ResetAll and IAttackTrans apply the same rule.
        if(ClanattackManager.Instance == null)
        {
            anim.SetFloat("attack_rate",DataPoint.CurrentAttackSpeed);
        }
        else
        {
            anim.SetFloat("attack_rate",1f);
        }

        anim.SetBool("golem_reinforced", DataSkill.GetAt(8).ReinforceLevel > 0);
        anim.Play("ready");
    }
    /// <summary>
    /// Shows the equipped mask's sprite, or the default mask sprite when nothing is equipped;
    /// UpdateGlove and UpdateCape do the same for their slots.
    /// </summary>
    public void UpdateMask()
    {
        var used = DataObtainMask.UsedMask();

        if (used != null)
        {
            mask.sprite = used.Data.sprite;
        }
        else
        {
            mask.sprite = DataMask.NormalSprite;
        }
    }
    public void UpdateGlove()
    {
        var used = DataObtainGlove.UsedGlove();

        if (used != null)
        {
            gloveLeft.sprite = used.Data.sprite;
            gloveRight.sprite = used.Data.sprite;
        }
        else
        {
            gloveLeft.sprite = DataGlove.NormalSprite;
            gloveRight.sprite = DataGlove.NormalSprite;
        }
    }
    public void UpdateCape()
    {
        var used = DataObtainCape.UsedCape();

        if (used != null)
        {
            cape.sprite = used.Data.sprite;
        }
        else
        {
            cape.sprite = DataCape.NormalSprite;
        }
    }
    /// <summary>
    /// Multiplier from equipment. A mask or glove adds its whole MoveSpeed unless that value is
    /// exactly 1, and a cape adds MoveSpeed - 1. A sum of 0 or less becomes 1. Example: mask 1.2,
    /// no glove, cape 1.1 gives 1.2 + 0.1 = 1.3; a lone mask at 1.0 gives 0, so the result is 1.
    /// MoveStart computes its own multiplier rather than reading this property.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            var mask = DataObtainMask.UsedMask();
            var glove = DataObtainGlove.UsedGlove();
            var cape = DataObtainCape.UsedCape();

            float result = 1f;
            ;
            float addSpeed = 0f;

            if (mask != null)
            {
                var speedValue = mask.MoveSpeed - 1;

                if (speedValue != 0)
                {
                    addSpeed += (mask.MoveSpeed);
                }
            }
            if (glove != null)
            {
                var speedValue = glove.MoveSpeed - 1;

                if (speedValue != 0)
                {
                    addSpeed += (glove.MoveSpeed);
                }
            }
            if (cape != null)
            {
                addSpeed += (cape.MoveSpeed - 1);
            }

            if (addSpeed <= 0)
            {
                addSpeed = 1;
            }

            result *= addSpeed;

            return result;
        }
    }
    /// <summary>
    /// Reads the animator flag that skill 8 sets and IGolemEnd clears.
    /// </summary>
    public bool isGolem { get => anim.GetBool("golem"); }
    public float CurrentAttackSpeed { get => anim.GetFloat("attack_rate"); }

    /// <summary>
    /// While the fire-walk window is open, spawns a fire unit every 400 units of accumulated
    /// movement. The sum grows once per frame and is not scaled by Time.deltaTime. Example: at
    /// velocity 6, the sum reaches 400 after 67 frames.
    /// </summary>
    void Update()
    {
        if (isFireWalking)
        {
            fireWalkingDistance += Mathf.Abs(rigid.velocity.x);
            if (fireWalkingDistance >= 400)
            {
                if (DataSkill.GetAt(15).ReinforceLevel > 0)
                {
                    var tFire = Instantiate(fireWalkUnit2);
                    tFire.transform.position = charactor.transform.position;
                    // MoveStart stores facing as scale x = -dir, so a positive x means the hero is
                    // moving left; the reinforced unit is mirrored in that case.
                    if (charactor.transform.localScale.x > 0)
                    {
                        var temp = tFire.transform.localScale;
                        temp.x *= -1;
                        tFire.transform.localScale = temp;
                    }
                }
                else
                {
                    var tFire = Instantiate(fireWalkUnit);
                    tFire.transform.position = charactor.transform.position;
                }

                // Resetting to zero drops any overshoot, so a single large addition, such as a
                // dash, still spawns only one unit.
                fireWalkingDistance = 0f;
            }
        }
    }
    /// <summary>
    /// Holds the animator's keydown flag while the attack button is down; NormalAttackEnd releases
    /// it, and ResetAll also calls NormalAttackEnd.
    /// </summary>
    public void NormalAttackStart()
    {
        anim.SetBool("keydown", true);
    }
    public void NormalAttackEnd()
    {
        anim.SetBool("keydown", false);
    }

    /// <summary>
    /// Faces the hero toward dir and sets a constant velocity until MoveEnd. The multiplier starts
    /// at 1, adds MoveSpeed - 1 for each equipped item, becomes 1 if the total is 0 or less, and is
    /// capped at 4. Example: mask 1.5, glove 1.3, cape 0.9 gives 1 + 0.5 + 0.3 - 0.1 = 1.7, so
    /// velocity is 6 × 1.7 = 10.2.
    /// </summary>
    public void MoveStart(int dir)
    {
        // The current y scale is the hero's size (2.5 during the reinforced wheel), so turning
        // keeps the size and changes only the sign of x.
        float ySize = charactor.transform.localScale.y; ;

        charactor.transform.localScale = new Vector3(-dir, 1f, 1f) * ySize;

        var mask = DataObtainMask.UsedMask();
        var glove = DataObtainGlove.UsedGlove();
        var cape = DataObtainCape.UsedCape();

        float totalSpeed = 1f;

        float addSpeed = 1;

        if (mask != null)
        {
            addSpeed += (mask.MoveSpeed - 1);
        }
        if (glove != null)
        {
            addSpeed += (glove.MoveSpeed - 1);
        }
        if (cape != null)
        {
            addSpeed += (cape.MoveSpeed - 1);
        }

        if (addSpeed <= 0)
        {
            addSpeed = 1;
        }

        totalSpeed *= addSpeed;
        totalSpeed = Mathf.Min(totalSpeed, 4f);


        // The velocity is set once per press, so equipment changed mid-move takes effect only on
        // the next MoveStart.
        rigid.velocity = Vector2.right * dir * mSpeed * totalSpeed;
    }
    public void MoveEnd()
    {
        rigid.velocity = Vector2.zero;
    }

    public void SkillWaitStart()
    {
        isSKillWait = true;
    }

    public void SkillWaitEnd()
    {
        isSKillWait = false;
    }

    /// <summary>
    /// Spawns an attack only while the 8-second window opened by skill 19 is active. Its damage
    /// rate comes from the calling skill's CurrentDamage.
    /// </summary>
    public void MakeArgu(DataSkill skill)
    {
        if(isArguing == false)
        {
            return;
        }

        var tObj = Instantiate(arguObj);
        tObj.GetComponent<Attack>().etc_rate = skill.CurrentDamage;

        tObj.transform.position = charactor.transform.position;
    }

    /// <summary>
    /// Dispatches on skill.index 0–19; any other index does nothing. For several skills, a
    /// ReinforceLevel above 0 picks a second animation or prefab. Only some cases call
    /// SkillWaitStart.
    /// </summary>
    public void UseSkill(DataSkill skill)
    {
        switch (skill.index)
        {
            case 0:
                anim.Play("downattack", 0, 0f);
                SkillWaitStart();
                break;
            case 1:

                // The dash shortens the cooldown of the most recently used skill button by this
                // skill's CurrentDamage before the dash animation plays.
                if (BtnSkill.lastSkill != null)
                {
                    BtnSkill.lastSkill.CooldownDec(skill.CurrentDamage);
                }

                anim.Play("dash", 0, 0f);

                SkillWaitStart();

                break;
            case 2:
                if(DataSkill.GetAt(2).ReinforceLevel > 0)
                {
                    anim.Play("Adogen2", 0, 0f);
                }
                else
                {
                    anim.Play("adogen", 0, 0f);
                }
                
                SkillWaitStart();
                break;
            case 3:
                split.Play("split", 0, 0f);
                // Raises the attack rate to the skill's value, plus the stat outside clan attack;
                // IAttackTrans restores it after 8 seconds.
                if(ClanattackManager.Instance == null)
                {
                    anim.SetFloat("attack_rate", skill.CurrentDamage + DataPoint.CurrentAttackSpeed);
                }
                else
                {
                    anim.SetFloat("attack_rate", skill.CurrentDamage);
                }
                // Stopping the old timer before starting a new one makes a re-cast extend the buff
                // to a fresh 8 seconds instead of letting the first timer end it early.
                if(routineTrans != null)
                {
                    StopCoroutine(routineTrans);
                }
                routineTrans = StartCoroutine(IAttackTrans());
                break;
            case 4:
                SkillWaitStart();
                anim.Play("tornado", 0, 0f);
                break;
            case 5:
                SkillWaitStart();
                if(DataSkill.GetAt(5).ReinforceLevel > 0)
                {
                    anim.Play("deathmark2", 0, 0f);
                }
                else
                {
                    anim.Play("deathmark", 0, 0f);
                }
                
                break;
            case 6:
                if (DataSkill.GetAt(6).ReinforceLevel > 0)
                {
                    daggerstorm2.gameObject.SetActive(true);
                    // The dagger storm animator is moved 2.9 units above the hero and restarted
                    // from frame 0 on every cast.
                    daggerstorm2.transform.position = new Vector3(charactor.transform.position.x, charactor.transform.position.y + 2.9f);
                    daggerstorm2.Play("DaggerStorm2", 0, 0f);

                }
                else
                {
                    daggerstorm.gameObject.SetActive(true);
                    daggerstorm.transform.position = new Vector3(charactor.transform.position.x, charactor.transform.position.y + 2.9f);
                    daggerstorm.Play("dagger", 0, 0f);
                }

                anim.Play("daggerstorm", 0, 0f);

                break;
            case 7:
                anim.Play("magic", 0, 0f);
                MakeRift();
                break;
            case 8:
                split.Play("split", 0, 0f);
                // Golem form lasts until IGolemEnd clears the flag 8 seconds later; a re-cast
                // restarts that timer.
                anim.SetBool("golem", true);

                if(routineGolem != null)
                {
                    StopCoroutine(routineGolem);
                }

                routineGolem = StartCoroutine(IGolemEnd());
                if(DataSkill.GetAt(8).ReinforceLevel > 0)
                {
                    golemIdle2.SetActive(true);
                }
                else
                {
                    golemIdle.SetActive(true);
                }
                break;
            case 9:
                anim.Play("magic", 0, 0f);
                StartCoroutine(IBlackhole());
                break;

            case 10:
                if(DataSkill.GetAt(10).ReinforceLevel > 0)
                {
                    anim.Play("onepun2", 0, 0f);
                }
                else
                {
                    anim.Play("onepun", 0, 0f);
                }
                
                // Starts the charge; IOnepun forces a release after 3 seconds if the key is still
                // held.
                onepunTime = Time.time;
                SkillWaitStart();

                if(routineOnepun != null)
                {
                    StopCoroutine(routineOnepun);
                }

                routineOnepun = StartCoroutine(IOnepun());
                break;
            case 11:
                if(DataSkill.GetAt(11).ReinforceLevel > 0)
                {
                    anim.Play("magic", 0, 0f);
                    // The reinforced laser spawns its own units after a short delay and does not
                    // enter skill-wait, unlike the base laser.
                    StartCoroutine(StartLaser2());
                }
                else
                {
                    anim.Play("laser", 0, 0f);
                    SkillWaitStart();
                }
                
                break;
            case 12:
                SkillWaitStart();
                anim.Play("boom", 0, 0f);
                break;
            case 13:
                anim.Play("magic", 0, 0f);
                StartPosionCloud();
                break;
            case 14:
                SkillWaitStart();

                if(DataSkill.GetAt(14).ReinforceLevel > 0)
                {
                    anim.Play("Baldo2", 0, 0f);
                }
                else
                {
                    anim.Play("Baldo", 0, 0f);
                }
                
                break;
            case 15:
                split.Play("split", 0, 0f);

                if(routineFireWalk != null)
                {
                    StopCoroutine(routineFireWalk);
                }
                routineFireWalk = StartCoroutine(IFirewalkEnd());
                break;

            case 16:
                anim.Play("magic", 0, 0f);

                if(hellHoundCoroutine != null)
                {
                    StopCoroutine(hellHoundCoroutine);
                }
                
                hellHoundCoroutine = StartCoroutine(StartHellhound());
                break;
            case 17:
                if(DataSkill.GetAt(17).ReinforceLevel > 0)
                {
                    anim.Play("Wheel2_start", 0, 0f);

                    float sizeTo = 2.5f;

                    // The reinforced wheel grows the hero to 2.5× over 0.5 seconds; WheelKeyUp
                    // shrinks it back to 1.
                    CharScaleTo(sizeTo, 0.5f);
                }
                else
                {
                    anim.Play("Wheel_start", 0, 0f);
                }
                
                SkillWaitStart();

                if(routineWheel != null)
                {
                    StopCoroutine(routineWheel);
                }

                // IeWheelStart ends the wheel after 8 seconds unless WheelKeyUp ends it first.
                routineWheel = StartCoroutine(IeWheelStart());
                break;

            case 18:
                anim.Play("magic", 0, 0f);
                // Invoke calls MakeFlag by its name, so renaming that method silently stops the
                // flag from appearing.
                Invoke("MakeFlag", 0.3f);
                break;
            case 19:
                // Skill 19 only opens the 8-second window that MakeArgu checks; it plays no
                // animation itself.
                if (routineArgu != null)
                {
                    StopCoroutine(routineArgu);
                }

                routineArgu = StartCoroutine(IeArguEnd());
                break;
            default:
                return;
        }
    }

    public void MakeFlag()
    {
        var obj = Instantiate(flagObj);
        obj.transform.position = charactor.transform.position;
        obj.GetComponent<Animator>().Play("FlagDown", 0, 0f);
    }

    /// <summary>
    /// Spawns a rift at the hero's x while keeping the prefab's own y. runeEff becomes the attack's
    /// damage rate: 1 for casts and GamegiAction, a rune value when triggered from Step.
    /// </summary>
    private void MakeRift(float runeEff = 1f)
    {
        GameObject obj;
        if(DataSkill.GetAt(7).ReinforceLevel > 0)
        {
            obj = Instantiate(skillRift2);
        }
        else
        {
            obj = Instantiate(skillRift);
        }
        
        obj.transform.position = new Vector3(charactor.transform.position.x, obj.transform.position.y, 0);
        obj.GetComponent<Animator>().Play("rift", 0, 0f);
        obj.GetComponent<Attack>().etc_rate = runeEff;
    }

    private void StartPosionCloud()
    {
        GameObject obj;

        if(DataSkill.GetAt(13).ReinforceLevel > 0)
        {
            obj = poisonCloud2;
        }
        else
        {
            obj = poisonCloud;
        }

        var tObj = Instantiate(obj);
        tObj.transform.position = charactor.transform.position;
    }
    /// <summary>
    /// Places two laser units at one third and two thirds of the active camera's width, level with
    /// the hero, 0.05 seconds after the cast.
    /// </summary>
    private IEnumerator StartLaser2()
    {
        yield return new WaitForSeconds(0.05f);

        float x1 = mainCamera.ViewportToWorldPoint(new Vector2(0.33f, 0f)).x;
        float x2 = mainCamera.ViewportToWorldPoint(new Vector2(0.66f, 0f)).x;

        var tLaser1 = Instantiate(laser2Unit);
        tLaser1.transform.position = new Vector3(x1, charactor.transform.position.y, 0f);

        var tLaser2 = Instantiate(laser2Unit);
        tLaser2.transform.position = new Vector3(x2, charactor.transform.position.y, 0f);
    }

    /// <summary>
    /// Spawns the hell hound at the hero's position after the delay, using the reinforced prefab
    /// when skill 16 has a ReinforceLevel above 0.
    /// </summary>
    private IEnumerator StartHellhound(float delay = 0.5f)
    {
        yield return new WaitForSeconds(delay);

        if(DataSkill.GetAt(16).ReinforceLevel > 0)
        {
            GameObject obj = hellHound2Obj;
            var tObj = Instantiate(obj);
            tObj.transform.position = charactor.transform.position;
        }
        else
        {
            GameObject obj = hellHoundObj;
            var tObj = Instantiate(obj);
            tObj.transform.position = charactor.transform.position;
        }
    }

    /// <summary>
    /// Rune-triggered hell hound: it spawns at once, and every active Attack in the clone gets
    /// runeEff as its damage rate; inactive children are skipped because of the false argument.
    /// </summary>
    private void StartHellhound_rune(float runeEff)
    {
        if(DataSkill.GetAt(16).ReinforceLevel > 0)
        {
            GameObject obj = hellHound2Obj;
            var tObj = Instantiate(obj);
            tObj.transform.position = charactor.transform.position;

            var tAtts = tObj.GetComponentsInChildren<Attack>(false);

            for(int i = 0; i < tAtts.Length; i++)
            {
                tAtts[i].etc_rate = runeEff;
            }
        }
        else
        {
            GameObject obj = hellHoundObj;
            var tObj = Instantiate(obj);
            tObj.transform.position = charactor.transform.position;

            var tAtts = tObj.GetComponentsInChildren<Attack>(false);

            for(int i = 0; i < tAtts.Length; i++)
            {
                tAtts[i].etc_rate = runeEff;
            }
        }
    }
    /// <summary>
    /// Acts only while the charge coroutine is running. Nulling the handle makes a second key-up,
    /// or the 3-second auto-release, do nothing.
    /// </summary>
    public void OnepunKeyup()
    {
        if (routineOnepun != null)
        {
            StopCoroutine(routineOnepun);
            routineOnepun = null;

            float timeGap = Time.time - onepunTime;
            // Damage rate is 1 plus the seconds charged. Example: releasing after 1.5 seconds
            // gives 2.5, and the auto-release at 3 seconds gives about 4.
            timeGap += 1f;

            if(DataSkill.GetAt(10).ReinforceLevel > 0)
            {
                onepun2.etc_rate = timeGap;
                anim.Play("onepun2_end", 0, 0f);
            }
            else
            {
                onepun.etc_rate = timeGap;
                anim.Play("onepun_end", 0, 0f);
            }
            
            // A tornado can follow only if skill 4 has a level of 0 or more.
            if(DataSkill.GetAt(4).CurrentLevel < 0)
            {
                return;
            }

            // A rune value minus 1 serves as the probability: 1.3 gives a 30% chance, and any
            // value of 1 or less never triggers. The same check is used in Step and
            // IsUseAutoSkillByRune.
            if(RuneEffectManager.Instance.GetRuneEff(1, DataSkill.GetAt(10).id) - 1f > UnityEngine.Random.Range(0f,1f)){
                var tTornado = tornadoStart();
                // Subtracting scale x puts the tornado one unit ahead in the direction the hero
                // faces, since a positive x means facing left.
                tTornado.transform.position = new Vector3(charactor.transform.position.x - charactor.transform.localScale.x, charactor.transform.position.y, 0);
            }
        }
    }

    /// <summary>
    /// Clears isWheeling first so the separate tornado loop stops even when the wheel timer has
    /// already finished.
    /// </summary>
    public void WheelKeyUp()
    {
        isWheeling = false;

        if (routineWheel != null)
        {
            StopCoroutine(routineWheel);

            routineWheel = null;

            if(DataSkill.GetAt(17).ReinforceLevel > 0)
            {
                anim.Play("wheel2_end", 0, 0f);
                float sizeTo = 1f;
                CharScaleTo(sizeTo, 0.5f);
            }
            else
            {
                anim.Play("Wheel_end", 0, 0f);
            }
        }
    }

    IEnumerator IOnepun()
    {
        yield return new WaitForSeconds(3f);
        OnepunKeyup();
    }

    /// <summary>
    /// The tornado coroutine is started without a handle, so stopping routineWheel does not stop
    /// it; it ends by checking isWheeling instead.
    /// </summary>
    IEnumerator IeWheelStart()
    {
        isWheeling = true;

        StartCoroutine(IeWheelMakeTornado());
        yield return new WaitForSeconds(8f);
        WheelKeyUp();
    }

    /// <summary>
    /// After 1 second, spawns tornadoes during the wheel. The count is the ceiling of the rune
    /// value, and tornadoes are spaced 7 / count seconds apart, with one fewer than count spawned.
    /// Example: rune value 2.3 gives a count of 3, so two tornadoes spawn, at 1 second and at about
    /// 3.33 seconds. A count of 1 or less spawns none.
    /// </summary>
    IEnumerator IeWheelMakeTornado()
    {
        yield return new WaitForSeconds(1f);

        if(isWheeling == false)
        {
            yield break;
        }

        int windIndex = 17;
        int tornadoIndex = 4;

        int currentLevel = DataSkill.GetAt(windIndex).CurrentLevel;
        int usedPos = DataSkill.GetAt(tornadoIndex).UsedPos();

        int maxTornadoCount = Mathf.CeilToInt(RuneEffectManager.Instance.GetRuneEff(2, "windStorm"));

        if(maxTornadoCount == 1)
        {
            yield break;
        }

        float maxWheelTime = 7f;

        var waitForNextTornado = new WaitForSeconds(maxWheelTime / maxTornadoCount);

        // Requires skill 17 to have a level of 0 or more and skill 4 to be placed in a slot
        // (UsedPos not -1).
        if(currentLevel >= 0 && usedPos != -1)
        {
            for(int i = 1; i < maxTornadoCount; i++)
            {
                Instance.tornadoStart();
                yield return waitForNextTornado;

                if(isWheeling == false)
                {
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Only one scale tween runs at a time: a new call stops the previous one, so the last
    /// requested size wins.
    /// </summary>
    private void CharScaleTo(float sizeTo, float timeLength = 0.5f)
    {
        if(charactor == null)
        {
            return;
        }

        if(charScaleCor != null)
        {
            StopCoroutine(charScaleCor);
        }

        charScaleCor = StartCoroutine(IeCharScaleTo(sizeTo, timeLength));
    }

    /// <summary>
    /// Eases the hero's scale toward sizeTo while keeping the facing sign, which is re-read every
    /// frame so turning mid-tween is respected. Each frame the lerp moves from the current scale
    /// with t = elapsed / length, so the step grows and the final line snaps exactly. A length of 0
    /// or less skips the loop and snaps immediately.
    /// </summary>
    IEnumerator IeCharScaleTo(float sizeTo,float timeLength = 0.5f)
    {
        float currentDir = charactor.transform.localScale.x >= 0 ? 1 : -1;
        Vector3 vectorTo = new Vector3(currentDir, 1, 1) * sizeTo;

        float nowTime = 0;
        float maxTime = (timeLength < 0) ? 0 : timeLength;

        while(nowTime < maxTime)
        {
            nowTime += Time.deltaTime;

            currentDir = charactor.transform.localScale.x >= 0 ? 1 : -1;
            vectorTo = new Vector3(currentDir, 1, 1) * sizeTo;

            charactor.transform.localScale = Vector3.Lerp(charactor.transform.localScale, vectorTo, nowTime / maxTime);

            yield return null;
        }

        currentDir = charactor.transform.localScale.x >= 0 ? 1 : -1;
        vectorTo = new Vector3(currentDir, 1, 1) * sizeTo;
        charactor.transform.localScale = vectorTo;

        charScaleCor = null;
    }

    /// <summary>
    /// Shows the bottom gauge for the 8-second attack-speed buff, then hides it and restores the
    /// normal rate.
    /// </summary>
    IEnumerator IAttackTrans()
    {
        btmGage.SetActive(true);
        yield return new WaitForSeconds(8f);
        btmGage.SetActive(false);

        if(ClanattackManager.Instance == null)
        {
            anim.SetFloat("attack_rate",DataPoint.CurrentAttackSpeed);
        }
        else
        {
            anim.SetFloat("attack_rate",1f);
        }
    }
    /// <summary>
    /// Spawns a black hole at the hero's x, taking y and z from the base prefab even for the
    /// reinforced one, and destroys it after 8 seconds. The null check covers an object that was
    /// already destroyed meanwhile.
    /// </summary>
    IEnumerator IBlackhole()
    {
        yield return new WaitForSeconds(0.5f);

        {
            GameObject tObj;

            if(DataSkill.GetAt(9).ReinforceLevel > 0)
            {
                tObj = Instantiate(blackhole2);
            }
            else
            {
                tObj = Instantiate(blackhole);
            }

            tObj.transform.position = new Vector3(charactor.transform.position.x, blackhole.transform.position.y, blackhole.transform.position.z);

            yield return new WaitForSeconds(8f);
            
            if (tObj != null)
            {
                Destroy(tObj);
            }
        }
    }
    /// <summary>
    /// Puts a death mark on every object tagged box on the side the hero faces: with a positive
    /// scale x (facing left), that means objects left of the hero. Each such object must have a
    /// Damaged component.
    /// </summary>
    private void DeathMark()
    {
        var objs = GameObject.FindGameObjectsWithTag("box");

        var isRight = false;

        if (charactor.transform.localScale.x > 0)
        {
            isRight = true;
        }

        for (int i = 0; i < objs.Length; i++)
        {
            if (isRight)
            {
                if (objs[i].transform.position.x < charactor.transform.position.x)
                {
                    objs[i].GetComponent<Damaged>().CreateDeathMark();
                }
            }
            else
            {
                if (objs[i].transform.position.x > charactor.transform.position.x)
                {
                    objs[i].GetComponent<Damaged>().CreateDeathMark();
                }
            }
        }

        DeathMarkDoor();
    }

    /// <summary>
    /// Same side rule as DeathMark, applied to objects tagged door.
    /// </summary>
    private void DeathMarkDoor()
    {
        var objs = GameObject.FindGameObjectsWithTag("door");

        var isRight = false;

        if (charactor.transform.localScale.x > 0)
        {
            isRight = true;
        }

        for (int i = 0; i < objs.Length; i++)
        {
            if (isRight)
            {
                if (objs[i].transform.position.x < charactor.transform.position.x)
                {
                    objs[i].GetComponent<Damaged>().CreateDeathMark();
                }
            }
            else
            {
                if (objs[i].transform.position.x > charactor.transform.position.x)
                {
                    objs[i].GetComponent<Damaged>().CreateDeathMark();
                }
            }
        }
    }

    /// <summary>
    /// Spawns the base or reinforced tornado at the hero and returns the clone so callers can move
    /// it.
    /// </summary>
    public Tornado tornadoStart()
    {
        Tornado tTornado;

        if(DataSkill.GetAt(4).ReinforceLevel > 0)
        {
            tTornado = tornado2;
        }
        else
        {
            tTornado = tornado;
        }

        var obj = Instantiate(tTornado);
        obj.transform.position = new Vector3(charactor.transform.position.x, charactor.transform.position.y, 0);
        return obj;
    }
    /// <summary>
    /// Moves the hero 0.4 units in the facing direction, then rolls each rune trigger on its own.
    /// Every check draws a fresh random number, so several effects can fire from one step. These
    /// checks use fixed rune keys, whereas IsUseAutoSkillByRune uses the skill's id.
    /// </summary>
    private void Step()
    {
        charactor.transform.position = new Vector3(charactor.transform.position.x - charactor.transform.localScale.x * 0.4f, charactor.transform.position.y);

        if(DataSkill.GetAt(0).CurrentLevel >= 0)
        {
            if(RuneEffectManager.Instance.GetRuneEff(1, "baseattack") - 1f > UnityEngine.Random.Range(0f,1f))
            {
                fireStart(RuneEffectManager.Instance.GetRuneEff(3, "주먹의힘"));
            }
        }

        if(DataSkill.GetAt(16).CurrentLevel >= 0
            && DataSkill.GetAt(16).UsedPos() != -1
            && RuneEffectManager.Instance.GetRuneEff(1, "지옥주먹") - 1f > UnityEngine.Random.Range(0f, 1f))
        {
            StartHellhound_rune(RuneEffectManager.Instance.GetRuneEff(3, "주먹의힘"));
        }

        if(DataSkill.GetAt(12).CurrentLevel >= 0
            && DataSkill.GetAt(12).UsedPos() != -1
            && RuneEffectManager.Instance.GetRuneEff(1, "폭탄주먹") - 1f > UnityEngine.Random.Range(0f, 1f))
        {
            BoomStart_Rune(RuneEffectManager.Instance.GetRuneEff(3, "주먹의힘"));
        }

        if(DataSkill.GetAt(7).CurrentLevel >= 0
            && DataSkill.GetAt(7).UsedPos() != -1
            && RuneEffectManager.Instance.GetRuneEff(1, "균열주먹") - 1f > UnityEngine.Random.Range(0f, 1f))
        {
            MakeRift(RuneEffectManager.Instance.GetRuneEff(3, "주먹의힘"));
        }
    }

    /// <summary>
    /// True only when the skill is learned, placed in a slot and wins the rune roll. &amp;&amp;
    /// short-circuits, so no random number is drawn for skills that are not equipped.
    /// </summary>
    private bool IsUseAutoSkillByRune(int runeType, int skillIndex)
    {
        if (
            DataSkill.GetAt(skillIndex).CurrentLevel >= 0
            &&
            DataSkill.GetAt(skillIndex).UsedPos() != -1 
            &&
            RuneEffectManager.Instance.GetRuneEff(runeType, DataSkill.GetAt(skillIndex).id) - 1f > UnityEngine.Random.Range(0f, 1f)) {

                return true;

            
        }

        return false;
    }

    /// <summary>
    /// Dashes 8 units ahead, clamped between 5% and 95% of the camera's viewport width. While fire
    /// walking, the travelled distance counts 100-fold. Example: a full 8-unit dash adds 800, which
    /// passes 400, so Update spawns one unit.
    /// </summary>
    private void dashEnd()
    {
        float dashToX = charactor.transform.position.x - charactor.transform.localScale.x * 8;

        dashToX = Mathf.Max(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.05f).x,dashToX);
        dashToX = Mathf.Min(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.95f).x,dashToX);

        if (isFireWalking)
        {
            fireWalkingDistance += Mathf.Abs(charactor.transform.position.x - dashToX) * 100;
        }

        charactor.transform.position = new Vector3(dashToX, charactor.transform.position.y);
    }

    /// <summary>
    /// Dashes 10 units ahead under the same viewport clamp and stretches a slash effect over the
    /// path. Example: a 10-unit dash gives the effect an x scale of 4, centred between the start
    /// and end points and 1 unit above the hero.
    /// </summary>
    private void baldoEnd()
    {
        var mask = DataObtainMask.UsedMask();
        var glove = DataObtainGlove.UsedGlove();

        float totalSpeed = 1f;

        float addSpeed = 1;

        if (mask != null)
        {
            addSpeed += (mask.MoveSpeed - 1);
        }
        if (glove != null)
        {
            addSpeed += (glove.MoveSpeed - 1);
        }

        if (addSpeed <= 0)
        {
            addSpeed = 1;
        }

        totalSpeed *= addSpeed;

        float dashToX = charactor.transform.position.x - charactor.transform.localScale.x * 10;

        dashToX = Mathf.Max(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.05f).x,dashToX);
        dashToX = Mathf.Min(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.95f).x,dashToX);

        float distance = Mathf.Abs(charactor.transform.position.x - dashToX);

        var eft = Instantiate(baldoEffectObj);

        eft.transform.localScale = new Vector3(0.4f * distance, 1f,1f);
        eft.transform.position = new Vector3((charactor.transform.position.x + dashToX) / 2,charactor.transform.position.y + 1f, 0f);

        if (isFireWalking)
        {
            fireWalkingDistance += Mathf.Abs(charactor.transform.position.x - dashToX) * 100;
        }

        charactor.transform.position = new Vector3(dashToX, charactor.transform.position.y);
    }
    /// <summary>
    /// Spawns the reinforced slash effect at the hero, mirrored when scale x is negative and
    /// activated explicitly, then makes the same clamped 10-unit dash as baldoEnd.
    /// </summary>
    private void Baldo2Start()
    {
        var obj = Instantiate(baldo2EffectObj);

        if(charactor.transform.localScale.x < 0)
        {
            obj.transform.localScale = new Vector3(- obj.transform.localScale.x, obj.transform.localScale.y , 1f);
        }

        obj.transform.position = charactor.transform.position;
        obj.SetActive(true);


        var bMask = DataObtainMask.UsedMask();
        var bGlove = DataObtainGlove.UsedGlove();

        float totalSpeed = 1f;

        float addSpeed = 1;

        if (bMask != null)
        {
            addSpeed += (bMask.MoveSpeed - 1);
        }
        if (bGlove != null)
        {
            addSpeed += (bGlove.MoveSpeed - 1);
        }

        if (addSpeed <= 0)
        {
            addSpeed = 1;
        }

        totalSpeed *= addSpeed;

        float dashToX = charactor.transform.position.x - charactor.transform.localScale.x * 10;

        dashToX = Mathf.Max(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.05f).x,dashToX);
        dashToX = Mathf.Min(Instance.mainCamera.ViewportToWorldPoint(Vector3.one * 0.95f).x,dashToX);

        if (isFireWalking)
        {
            fireWalkingDistance += Mathf.Abs(charactor.transform.position.x - dashToX) * 100;
        }

        charactor.transform.position = new Vector3(dashToX, charactor.transform.position.y);
    }
    private void baldoEffectOff()
    {
        baldoEffectObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the golem idle object, choosing the reinforced or base one by skill 8's level;
    /// golemIdleEnd shows it again.
    /// </summary>
    private void golemIdleStart()
    {
        if(DataSkill.GetAt(8).ReinforceLevel > 0)
        {
            golemIdle2.SetActive(false);
        }
        else
        {
            golemIdle.SetActive(false);
        }
    }

    private void golemIdleEnd()
    {
        if(DataSkill.GetAt(8).ReinforceLevel > 0)
        {
            golemIdle2.SetActive(true);
        }
        else
        {
            golemIdle.SetActive(true);
        }
    }

    /// <summary>
    /// Ends golem form after 8 seconds: it clears the animator flag and the handle, and hides the
    /// idle object that matches the current reinforce level.
    /// </summary>
    IEnumerator IGolemEnd()
    {
        yield return new WaitForSeconds(8f);
        anim.SetBool("golem", false);

        routineGolem = null;

        if(DataSkill.GetAt(8).ReinforceLevel > 0)
        {
            golemIdle2.SetActive(false);
        }
        else
        {
            golemIdle.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the fire-walk flag on for 8 seconds; Update and the dash methods check it.
    /// </summary>
    IEnumerator IFirewalkEnd()
    {
        isFireWalking = true;
        yield return new WaitForSeconds(8f);
        isFireWalking = false;

        routineFireWalk = null;
    }

    /// <summary>
    /// Keeps the flag that MakeArgu requires on for 8 seconds.
    /// </summary>
    IEnumerator IeArguEnd()
    {
        isArguing = true;
        yield return new WaitForSeconds(8f);
        isArguing = false;

        routineArgu = null;
    }
    /// <summary>
    /// The fire copies the hero's scale so it faces the same way at the same size; etcEff becomes
    /// its damage rate.
    /// </summary>
    private void fireStart(float etcEff = 1)
    {
        GameObject fireObj;

        if(DataSkill.GetAt(0).ReinforceLevel > 0)
        {
            fireObj = fire2;
        }
        else
        {
            fireObj = fire;
        }

        var obj = Instantiate(fireObj);

        obj.transform.localScale = charactor.transform.localScale;
        obj.transform.position = new Vector3(charactor.transform.position.x, charactor.transform.position.y, 0);
        var atk = obj.GetComponent<Attack>();
        atk.etc_rate = etcEff;
    }
    private void BoomStart()
    {
        StartCoroutine(IGenBoom());
    }

    private void BoomStart_Rune(float etcEff)
    {
        StartCoroutine(IGenBoom(etcEff));
    }
    /// <summary>
    /// Drops bombs from y 8, one every 0.03 seconds: 18 when skill 12 is reinforced, otherwise 14.
    /// Each x is random between the walls of whichever game manager exists, falling back to
    /// -10..10. Example: 18 bombs take about 0.54 seconds.
    /// </summary>
    IEnumerator IGenBoom(float etcEff = 1)
    {
        GameObject tBoom = null;
        int boomNum = 16;

        if(DataSkill.GetAt(12).ReinforceLevel > 0)
        {
            tBoom = boom2;
            boomNum += 2;
        }
        else
        {
            tBoom = boom;
            boomNum -= 2;
        }

        Vector3 v = new Vector3(0, 8, 0);
        for (int i = 0; i < boomNum; i++)
        {
            if (IngameManagerBase.NowInstance != null)
            {
                v.x = UnityEngine.Random.Range(IngameManagerBase.NowInstance.WallLeft.transform.position.x, IngameManagerBase.NowInstance.WallRight.transform.position.x);
            }
            else if(AutoManager.Instance != null)
            {
                v.x = UnityEngine.Random.Range(AutoManager.Instance.WallLeft.transform.position.x, AutoManager.Instance.WallRight.transform.position.x);
            }
            else
            {
                v.x = UnityEngine.Random.Range(-10f, 10f);
            }
            var boomGen = Instantiate(tBoom);
            boomGen.transform.position = v;
            boomGen.GetComponent<Attack>().etc_rate = etcEff;

            yield return new WaitForSeconds(0.03f);
        }
    }

    /// <summary>
    /// Picks one of six effects at random, since the integer Range excludes 6. If that skill is not
    /// learned (level -1), nothing happens this call; it does not re-roll.
    /// </summary>
    public void GamegiAction()
    {
        switch (UnityEngine.Random.Range(0, 6))
        {
            case 0:
                if (DataSkill.GetAt(12).CurrentLevel != -1)
                {
                    StartCoroutine(IGenBoom());
                }
                break;
            case 1:
                if (DataSkill.GetAt(13).CurrentLevel != -1)
                {
                    StartPosionCloud();
                }
                break;
            case 2:
                if (DataSkill.GetAt(5).CurrentLevel != -1)
                {
                    DeathMark_Gamegi();
                }
                break;
            case 3:
                if (DataSkill.GetAt(7).CurrentLevel != -1)
                {
                    MakeRift();
                }
                break;
            case 4:
                if (DataSkill.GetAt(4).CurrentLevel != -1)
                {
                    tornadoStart();
                }
                break;
            case 5:
                if (DataSkill.GetAt(9).CurrentLevel != -1)
                {
                    StartCoroutine(IBlackhole());
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Always uses the base tornado, at a random x between -8 and 8 and the hero's height.
    /// </summary>
    private void tornadoStart_Gamegi()
    {
        var obj = Instantiate(tornado);
        obj.transform.position = new Vector3(UnityEngine.Random.Range(-8f, 8f), charactor.transform.position.y, 0);
    }

    /// <summary>
    /// Unlike DeathMark, marks every box and door regardless of which side of the hero it is on.
    /// </summary>
    public void DeathMark_Gamegi()
    {
        var objs = GameObject.FindGameObjectsWithTag("box");

        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].GetComponent<Damaged>().CreateDeathMark();
        }
        DeathMarkDoor_Gamegi();
    }

    public void DeathMarkDoor_Gamegi()
    {
        var objs = GameObject.FindGameObjectsWithTag("door");
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].GetComponent<Damaged>().CreateDeathMark();
        }
    }

    /// <summary>
    /// Forwards to the GenFragment child found in Awake.
    /// </summary>
    public void gen()
    {
        genFragment.gen();
    }

    /// <summary>
    /// Returns flags, animator values and effect objects to the ready state. It does not stop
    /// running coroutines; Init follows it with StopAllCoroutines.
    /// </summary>
    public void ResetAll()
    {
        MoveEnd();

        NormalAttackEnd();

        anim.SetBool("golem", false);
        anim.SetBool("golem_reinforced", DataSkill.GetAt(8).ReinforceLevel > 0);
        if(ClanattackManager.Instance == null)
        {
            anim.SetFloat("attack_rate",DataPoint.CurrentAttackSpeed);
        }
        else
        {
            anim.SetFloat("attack_rate",1f);
        }

        routineGolem = null;
        onepunObj.SetActive(false);
        onepunObj2.SetActive(false);

        daggerstorm.gameObject.SetActive(false);
        daggerstorm2.gameObject.SetActive(false);

        adogen.gameObject.SetActive(false);
        adogen2.gameObject.SetActive(false);

        golemIdle2.SetActive(false);
        golemIdle.SetActive(false);

        isFireWalking = false;
        isArguing = false;
        isWheeling = false;
        routineFireWalk = null;
        routineArgu = null;

        btmGage.SetActive(false);
        isSKillWait = false;

        // Snaps the hero back to size 1 at once, keeping the facing sign.
        CharScaleTo(1f, 0);
    }

    /// <summary>
    /// Stored as 1 or 0 in PlayerPrefs; a missing key reads as 1, so shake is on by default.
    /// </summary>
    private bool IsShake
    {
        get
        {
            return PlayerPrefs.GetInt(cameraShakePref, 1) == 1 ? true : false;
        }

        set
        {
            PlayerPrefs.SetInt(cameraShakePref, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Flips the current setting and applies it. SetShakeCameraActive already saves the value, so
    /// the extra save here writes the same value again.
    /// </summary>
    public void ChangeShakeCameraActive()
    {
        var isShake = !IsShakeCamera();

        SetShakeCameraActive(isShake);

        IsShake = isShake;
    }

    /// <summary>
    /// Applies the saved setting at startup and, when an indicator is passed, sets its image
    /// condition to match.
    /// </summary>
    public void InitShakeCameraSetting(ImageChangeByCondition value)
    {
        var isShake = IsShake;

        SetShakeCameraActive(isShake);

        if(value != null)
        {
            value.SetCondition(isShake);
        }
    }

    /// <summary>
    /// Exactly one camera is enabled and tagged MainCamera, so Camera.main and mainCamera both
    /// refer to the active one; the other is untagged.
    /// </summary>
    public void SetShakeCameraActive(bool isShake)
    {
        string tagShake = "MainCamera";
        string tagUnshake = "Untagged";

        mainCamera = isShake ? shakeCamera : unshakeCamera;

        shakeCamera.enabled = isShake;
        unshakeCamera.enabled = !isShake;

        shakeCamera.tag = isShake ? tagShake : tagUnshake;
        unshakeCamera.tag = isShake ? tagUnshake : tagShake;

        IsShake = isShake;
    }

    public bool IsShakeCamera()
    {
        return IsShake;
    }

    /// <summary>
    /// Same storage rule as IsShake: a missing key means damage numbers are shown.
    /// </summary>
    public bool IsDamageNumberOn
    {
        get
        {
            return PlayerPrefs.GetInt(dmgNumGenPref, 1) == 1 ? true : false;
        }

        set
        {
            PlayerPrefs.SetInt(dmgNumGenPref, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Flips the stored damage-number setting; the new value is read from PlayerPrefs the next time
    /// IsDamageNumberOn is checked.
    /// </summary>
    public void ChangeDamageNumEffectActive()
    {
        IsDamageNumberOn = !IsDamageNumberOn;
    }
}
