using System.Collections;
using UnityEngine;

/// <summary>
/// Training mode ("TrainingAttack" scene, MapType.Training): no timer, no result and no reward.
/// While in Play the scene's block launchers shoot tough blocks to practise on; Escape or the
/// lobby button leaves.
/// </summary>
public class TrainingManager : IngameManagerBase
{
    static TrainingManager instance;
    public static TrainingManager Instance { get { return instance; } }

    /// <summary> 블럭 발사대 </summary>
    public BlockMechanic[] blockMechanics;
    /// <summary> 발사 간격(초)과 동시에 있을 수 있는 최대 블럭 수 </summary>
    public float genDelay = 1.5f;
    public int maxBoxCount = 20;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            NowInstance = this;
        }
    }

    protected override void OnGameInit()
    {
        Ready();
    }

    protected override void OnGameReady() { }

    protected override void OnGamePlayStart()
    {
        StartCoroutine(RoutineGenBox());
    }

    protected override void OnGameClear() { }

    protected override void OnGameFail() { }

    protected override void OnGameEnd() { }

    protected override void OnGamePause() { }

    IEnumerator RoutineGenBox()
    {
        while (true)
        {
            yield return new WaitForSeconds(genDelay);
            for (int i = 0; i < blockMechanics.Length; i++)
            {
                if (GameObject.FindGameObjectsWithTag("box").Length < maxBoxCount)
                {
                    blockMechanics[i].GenBox();
                }
            }
        }
    }
}
