/*
 * Shows one of two sprites on this object's Image according to a boolean condition. Awake caches
 * the Image and Button. Start reads the initial condition, which by default is the main manager's
 * camera-shake state. When isOnClick is set, Start also installs a click handler that toggles that
 * state and shows the result. Subclasses can override both hooks to link the image to some other
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageChangeByCondition : MonoBehaviour {

	private Image targetImg;
	private Button targetButton;

	[SerializeField] private Sprite trueSprite;
    [SerializeField] private Sprite falseSprite;

    [SerializeField] private bool condition = true;
    [SerializeField] private bool isOnClick = true;
    public virtual bool Condition 
    {
		get { return condition; }
		protected set
		{
			condition = value;

			// An exception from the sprite assignment, such as a missing Image, is swallowed, so
			// the stored condition still changes.
			try
			{
				targetImg.sprite = value ? trueSprite : falseSprite;
			}
			catch (System.Exception)
			{
			}
		}
	}

	private void Awake()
	{
		targetImg = GetComponent<Image>();
		targetButton = GetComponent<Button>();
	}

	private void Start()
	{
		InitImage();

		if(isOnClick)
		{
			// Clears listeners added at runtime, so this handler is not stacked on top of earlier
			// ones.
			targetButton.onClick.RemoveAllListeners();
			targetButton.onClick.AddListener(()=> 
			{
				bool b = OnClickFunctionAndGetResult();
				SetCondition(b);
			});
		}
	}

	private void InitImage()
	{
		Condition = GetConditionFromConnectedComp();
	}

	protected virtual bool GetConditionFromConnectedComp()
	{
		var isShake = MainManager.Instance.IsShakeCamera();
		// Writes the value it just read back to the manager, so the manager's shake setting and
		// this image start from the same state.
		MainManager.Instance.SetShakeCameraActive(isShake);

		return isShake;
	}

	protected virtual bool OnClickFunctionAndGetResult()
	{
		MainManager.Instance.ChangeShakeCameraActive();

		return MainManager.Instance.IsShakeCamera();
	}

	public virtual void SetCondition(bool IsTrue)
	{
		Condition = IsTrue;
	}
}
