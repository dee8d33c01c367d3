/*
 * Runs a challenge stage as a singleton IngameManagerBase: OnGameInit spawns the boss picked by
 * DataChallenge.CurrentType with the current boss hp and fills the score bar from its MaxScore,
 * then OnGamePlayStart starts the block spawners. The score setter draws the boss bar and calls
 * Clear once the score reaches zero, while boxCount drives the counter text and its Danger and
 * Normal animations. Retry and NextStage both restart through GameManager.StartChallenge,
 * NextStage after raising the level.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;
using System.Collections;
using System.Collections.Generic;

public class MainChallengeManager : IngameManagerBase
{
	static MainChallengeManager instance;
	public static MainChallengeManager Instance { get { return instance; } }
	

	Animator anim;

	int _boxCount;
	public int boxCount
	{
		get { return _boxCount; }
		// Clamped to zero or more; a count exactly at the limit plays "Danger", one below it plays
		// "Normal", and one above it leaves the animation as it is.
		set
		{
			_boxCount = Mathf.Clamp(value, 0, int.MaxValue);
			counttext.text = " "
			+ _boxCount + " / "
			+ DataChallenge.CurrentBoxLimit;
			if (_boxCount == DataChallenge.CurrentBoxLimit)
			{
				anim.Play("Danger",0,0);
			}
			else if (_boxCount < DataChallenge.CurrentBoxLimit)
			{
				anim.Play("Normal",0,0);
			}
		}
	}
	[SerializeField]
	Boss[] bossArray;
	Boss boss;
	int mCreateBoxCount = 0;
	public int createBoxCount { get { return mCreateBoxCount; } }

	[SerializeField]
	Text counttext;
	[SerializeField]
	Animator countAnim;

	public Image hpFillImage;
	public Text scoretext;

	public List<Boss> bossList = new List<Boss>();

	BigInteger mScore = BigInteger.zero;
	public BigInteger score {
		get { return mScore; }
		set
		{
			mScore = value;
			// A score of zero or below counts as the boss beaten, as the boss dies at zero hp: it is
			// clamped to zero and the stage is cleared before the bar is drawn.
			if (mScore.CompareTo(BigInteger.zero) != 1)
			{
				mScore = BigInteger.zero;
				Clear();
			}
			// Gives the fill ratio with 4-decimal precision, avoiding floats on the big number:
			// score 250 of 1000 gives 2500000/1000 = 2500, and /10000 gives 0.25.
			float rate = BigInteger.ToInt64(
				BigInteger.Divide(
					BigInteger.Multiply(mScore, new BigInteger(10000)), boss.MaxScore)) / 10000f;
			// A score above MaxScore would give a rate over 1, so the bar is capped at full.
			rate = Mathf.Clamp(rate, 0, 1);
			hpFillImage.fillAmount = rate;
			scoretext.text = LocalizeManager.GetNumText(mScore);
			countAnim.Play("hit");
		}
	}
	
	/// <summary>
	/// Only the first instance registers as Instance and NowInstance and fetches its Animator.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			NowInstance = this;
			anim = GetComponent<Animator>();
		}
	}

	override protected void OnGameInit()
	{
		SetStageInfo(
			LocalizeManager.instance.GetString(3)+" " +DataChallenge.CurrentLevel+ 
			LocalizeManager.instance.GetString(77),

			LocalizeManager.instance.GetString(88) +" "+string.Format(
			LocalizeManager.instance.GetString(89),DataChallenge.CurrentBoxLimit)
		);
		// Viewport y 1.2 lies above the top edge, so the boss spawns off-screen over the middle.
		Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, 1));

		boss = Instantiate(bossArray[DataChallenge.CurrentType]);
		boss.Gen(pos,DataChallenge.CurrentBossHp);
		// Goes through the score setter, so the bar starts full and the text shows the boss's
		// MaxScore.
		score = boss.MaxScore;
		Ready();
	}

	override protected void OnGameReady() { }

	Coroutine routineGame;
	
	override protected void OnGamePlayStart() {
		routineGame = StartCoroutine(IeBoxManyGen());
		// Each CurrentBoxNum entry is a spawn interval in seconds for the block pool with the same
		// index; entries of zero or less start no spawner.
		for(int i=0;i<DataChallenge.CurrentBoxNum.Length;i++)
		{
			var delay = DataChallenge.CurrentBoxNum[i];
			if(delay>0)
			{
				StartCoroutine(IeBoxGen(i,delay));
			}
		}
	}
	override protected void OnGameClear() { 
		
	}
	override protected void OnGameFail() { }
	override protected void OnGameEnd()
	{
		for (int i = 0; i < bossList.Count; i++)
		{
			bossList[i].Push();
		}

 	}
	override protected void OnGamePause() { }
	public override void Retry()
	{
		Ready();
		GameManager.Instance.StartChallenge();

	}
	public override void NextStage()
	{
		base.NextStage();
		
		DataChallenge.CurrentLevel++;
		GameManager.Instance.StartChallenge();
		
	}
	
	IEnumerator Game()
	{
		float genDelay = 1.2f;
		while (true)
		{
			Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 1.1f, 1));
			Vector3 pos2 = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 1.1f, 1));
			if (mCreateBoxCount % 20 == 0 && mCreateBoxCount > 0)
			{
				Block blc = ObjectPoolManager.Instance.blockPoolList[1].PopObject() as Block;
				blc.Gen(new Vector3(0, pos.y, 0));
			}
			else
			{
				Block blc = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
				blc.Gen(new Vector3(Random.Range(pos.x, pos2.x), pos.y, 0));
			}
			mCreateBoxCount++;
			genDelay = Mathf.Max(genDelay - mCreateBoxCount*0.05f, 0.25f);

			yield return new WaitForSeconds(genDelay);
		}
	}

	/// <summary>
	/// Bursts of 20 pool-0 blocks spaced 0.1 seconds apart, then a 10-second pause, so a cycle
	/// lasts about 12 seconds; each block counts toward createBoxCount.
	/// </summary>
	IEnumerator IeBoxManyGen()
	{
		while (true)
		{
			// Spawn x is drawn between 10% and 90% of the view width at viewport y 1.1, just above
			// the top edge.
			Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 1.1f, 1));
			Vector3 pos2 = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 1.1f, 1));
		
			for(int i=0;i<20;i++)
			{
				Block blc = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
				blc.Gen(new Vector3(Random.Range(pos.x, pos2.x), pos.y, 0));
				mCreateBoxCount++;
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(10);
		}
	}

	IEnumerator IeBoxGen(int boxIndex,int delay)
	{
		while(true)
		{
			// The wait comes first, so a pool's first block only arrives after its full delay;
			// delay is an int, so intervals are whole seconds.
			yield return new WaitForSeconds(delay);
			Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 1.1f, 1));
			Vector3 pos2 = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 1.1f, 1));

		
			Block blc = ObjectPoolManager.Instance.blockPoolList[boxIndex].PopObject() as Block;
			blc.Gen(new Vector3(Random.Range(pos.x, pos2.x), pos.y, 0));
			mCreateBoxCount++;
		
		}
	}
}
