using System.Collections;
using UnityEngine;

/// <summary>
/// Auto view in the menu scene (a Canvas opened by NewMenuManager.OpenAutoView): Player_AI fights
/// the blocks this manager drops between its walls, casting the skill picked among the deck's
/// skill icons.
/// </summary>
public class AutoManager : MonoBehaviour
{
    static AutoManager instance;
    public static AutoManager Instance { get { return instance; } }

    /// <summary> 벽 : 왼쪽 </summary>
    public GameObject WallLeft;
    /// <summary> 벽 : 오른쪽 </summary>
    public GameObject WallRight;
    /// <summary> 덱의 스킬 아이콘 (Const.USE_SKILL_LENGTH개) </summary>
    public SkillIcon[] skillIcons;

    /// <summary> 블럭 생성 간격(초)과 동시에 있을 수 있는 최대 수 </summary>
    public float genDelay = 1f;
    public int maxBoxCount = 10;

    Canvas canvas;

    void Awake()
    {
        instance = this;
        canvas = GetComponent<Canvas>();
    }

    /// <summary>
    /// Blocks left over from a match are taken back first, and the walls go to the screen edges
    /// as in IngameManagerBase.SetWallAndCharPos.
    /// </summary>
    void Start()
    {
        ObjectPoolManager.Instance.CleanAllBox();

        Vector3 wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0, 0.5f));
        wallPos.z = 0;
        WallLeft.transform.position = wallPos;
        wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(1, 0.5f));
        wallPos.z = 0;
        WallRight.transform.position = wallPos;

        SettingSkills();
        StartCoroutine(RoutineGenBlock());
    }

    /// <summary>
    /// Fills the icons from the current deck's skill slots and picks again the skill saved under
    /// Const.AutoUsedSkillIndexKey, if it is in the deck; else the pick stays on its icon.
    /// </summary>
    public void SettingSkills()
    {
        int savedIndex = PlayerPrefs.GetInt(Const.AutoUsedSkillIndexKey, -1);
        SkillIcon picked = SkillIcon.selectedSkillIcon;

        for (int i = 0; i < skillIcons.Length; i++)
        {
            DataSkill skill = i < DataSkill.UnlockLevel ? DataSkill.UsedSkillAt(i) : null;
            skillIcons[i].Init(skill);
            if (skill != null && skill.index == savedIndex)
            {
                picked = skillIcons[i];
            }
        }
        SkillIcon.SetSelected(picked);
    }

    public void Close()
    {
        canvas.enabled = false;
    }

    /// <summary>
    /// Drops a block from pool 0 just above the screen between the walls every genDelay seconds
    /// while the view is open and fewer than maxBoxCount are out.
    /// </summary>
    IEnumerator RoutineGenBlock()
    {
        while (true)
        {
            yield return new WaitForSeconds(genDelay);
            if (canvas.enabled && GameObject.FindGameObjectsWithTag("box").Length < maxBoxCount)
            {
                float y = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.1f)).y;
                Block block = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
                block.Gen(new Vector3(Random.Range(WallLeft.transform.position.x, WallRight.transform.position.x), y, 0));
            }
        }
    }
}
