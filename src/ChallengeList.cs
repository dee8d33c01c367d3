/*
 * One entry in a swiping challenge list. The selected entry eases toward full scale and the others
 * toward a third. The best level reached is shown in white, and Go starts the challenge for this
 * entry's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeList : SwiperListBase
{
	private static Color gray = new Color(0f, 0f, 0f, .15f);

	RectTransform rect;
	Text text;
	private void Awake()
	{
		rect = GetComponent<RectTransform>();
		text = GetComponent<Text>();
	}

	private void Update()
	{
		if (mIsSelect)
		{
			// Closes 30% of the remaining gap each frame, so the scale approaches its target
			// smoothly.
			transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 1f, .3f);
		}
		else
		{
			transform.localScale = Vector3.one*Mathf.Lerp(transform.localScale.x,.33f,0.3f);
        }
	}

    public override void Init(int index)
    {
        base.Init(index);
        if(DataChallenge.BestLevel==index) {
            text.color= Color.white;
        } else {

            text.color = Color.black;

        }

    }

    public override void Select()
	{
		// The selected entry's text stops taking raycasts, and Unselect turns them back on.
		text.raycastTarget = false;
		base.Select();
	}

	public override void Unselect()
	{
		text.raycastTarget = true;
		base.Unselect();
	}

	public override void Go()
	{
		ChallengeManager.Instance.Go(index);
	}
}
