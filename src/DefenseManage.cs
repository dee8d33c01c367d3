/*
 * Runs a defense stage mode on top of IngameManagerBase. It places the walls and the character
 * from camera viewport positions, counts boxes against the stage's time value, and moves the
 * camera to follow the character horizontally once play starts. Setting boxCount updates the
 * counter text and switches the animator between its Danger and Normal states. Awake registers the
 * first instance both as its own singleton and as the base's NowInstance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

	public class DefenseManage : IngameManagerBase
	{
		private static DefenseManage instance;

		private int _boxCount;
		public int boxCount
		{
			get { return _boxCount; }
			set {
				// Negative values clamp to 0. Danger plays when the count equals the stage's time
				// value and Normal when it is below; a count above that value changes neither
				// state.
				_boxCount = Mathf.Clamp(value, 0, int.MaxValue);
				counttext.text = " " + _boxCount + " / " + DataMap.CurrentMap.CurrentStage.time;
				if (_boxCount == DataMap.CurrentMap.CurrentStage.time) {
					anim.Play("Danger", 0, 0);
				} else if (_boxCount < DataMap.CurrentMap.CurrentStage.time) {
					anim.Play("Normal", 0, 0);
				}
			}
		}

		private Animator anim;

		public static DefenseManage Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			// Only the first instance sets up; a later one is neither registered nor destroyed,
			// and its anim and cameraTf stay null.
			if (instance == null)
			{
				instance = this;
				NowInstance = this;
				anim = GetComponent<Animator>();
				cameraTf = MainManager.Instance.mainCamera.GetComponent<Transform>();
			}
		}


		[SerializeField]
		Text counttext;

		public Transform etcTransform;
		Transform cameraTf;

		protected override void SetWallAndCharPos()
		{
			// Viewport y 1.3 puts the top wall above the top edge of the view. The bottom wall
			// sits 20% up the view, and etcTransform and the character start at that same point.
			Vector3 wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.3f));
			wallPos.z = 0;
			WallTop.transform.position = wallPos;
			wallPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.2f));
			wallPos.z = 0;
			WallBottom.transform.position = wallPos;
			etcTransform.position = wallPos;
			MainManager.Instance.charactor.transform.position = wallPos;
		}

		public override void Retry()
		{
			// Resets to the ready state, then restarts the story flow.
			Ready();
			GameManager.Instance.StartStory();
		}

		public override void NextStage()
		{
			base.NextStage();
		}

		protected override void OnGameInit()
		{
			SetStageInfo("집지키기 : WAVE 1", "박스들이 쳐들어온다 으아앍");
			Ready();
		}

		protected override void OnGameReady()
		{
		}

		protected override void OnGamePlayStart()
		{
			StartCoroutine(RoutineCamera());
		}

		protected override void OnGameClear()
		{
		}

		protected override void OnGameFail()
		{
		}

		protected override void OnGameEnd()
		{
		}

		protected override void OnGamePause()
		{
		}

		/// <summary>
		/// Each frame moves the camera x 10% of the way toward the character and leaves y and z
		/// unchanged. With the camera at 0 and the character at 10, x goes 1, 1.9, 2.71. The loop
		/// never ends on its own.
		/// </summary>
		IEnumerator RoutineCamera()
		{
			while (true)
			{
				Vector3 v = cameraTf.transform.position;
				v.x = Mathf.Lerp(v.x, MainManager.Instance.charactor.transform.position.x, 0.1f);
				cameraTf.transform.position = v;
				yield return null;
			}
		}
	}
