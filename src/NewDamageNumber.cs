/*
 * Draws a number with digit sprites on child renderers, then plays an animation and optionally a
 * death sound. The SetText overloads turn a string, long or decimal into a digit string, and Init2
 * lays out one sprite per digit from right to left. Every four digits it inserts a group-marker
 * sprite taken from index 10 and up in the sprite sets. Numbers longer than eight digits keep only
 * their leading groups. Critical hits use the red sprite set, and all others use the white set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class NewDamageNumber : MonoBehaviour {
	/// <summary>
	/// Filled in Awake from every SpriteRenderer below this object; it must hold enough renderers
	/// for the digits plus their group markers.
	/// </summary>
	public SpriteRenderer[] childs;
	Animator anim;
	/// <summary>
	/// Must contain only the characters '0' to '9', because each character is turned into a sprite
	/// index.
	/// </summary>
	public string num;
    [SerializeField] private AudioSource audioDie;
	void Awake () {
		anim = GetComponent<Animator>();
		childs = GetComponentsInChildren<SpriteRenderer>();
	}
	public void SetText(string str,bool isCri = false,bool isDie = false)
	{
		num = str;
		Init2(isCri,isDie);
	}
    public void SetText(long str, bool isCri = false, bool isDie = false)
    {
        num = str.ToString();
        Init2(isCri, isDie);
    }
    public void SetText(decimal str, bool isCri = false, bool isDie = false)
    {
        // Only the whole part is drawn, so no decimal point reaches the digit sprites.
        num = decimal.Truncate(str).ToString();
        Init2(isCri, isDie);
    }
    void Init(bool isCri = false, bool isDie = false)
	{
		anim.Play("idle", 0, 0f);
		float val = 0.3f;
		if(isCri)
			val = 0.45f;
		for(int i = 0; i< childs.Length; i++)
		{
			if( i < num.Length)
			{
				childs[i].transform.localPosition = Vector3.right * ((i - num.Length / 2f) * val);
                int n = num[i] - 48;
                if (isCri)
                    childs[i].sprite = GameManager.Instance.number2Sprites[n];
				else
					childs[i].sprite = GameManager.Instance.number1Sprites[n];
				childs[i].enabled = true;
			}
			else
			{
				childs[i].enabled = false;
			}
		}
        if (isDie)
            AudioPlayDie();
    }

    /// <summary>
    /// Lays out num right to left: spriteCount counts the renderers used, and i walks the digits
    /// from the end. When a group marker is placed, i++ cancels the loop's decrement, so the same
    /// digit is drawn by the next renderer.
    /// </summary>
    void Init2(bool isCri = false, bool isDie = false)
    {
        anim.Play("reset", 0, 0f);
        float val = 0.3f;
        int fourCount = 0;
        int spriteCount = 0;
        int loopCount = 7;
        // Long numbers drop their low digits. A marker goes first on the far right, followed by at
        // most four digits, then the next marker.
        if (num.Length > 8)
        {
            // The number of digits kept from the front is len % 4 + 4. For len 9 this keeps 5
            // digits, and for len 12 it keeps 4.
            loopCount = (num.Length % 4) + 4;
            // fourCount is the index of the first marker for the dropped groups. For len 9 it is
            // (9 - 5) / 4 - 1 = 0, so the first marker sprite is index 10.
            fourCount = ((num.Length - loopCount) / 4) - 1;
            spriteCount = 0;
            for (int i = loopCount - 1; i >= 0; i--)
            {
                // Renderer 0 sits furthest right at (loopCount - 1) * val, and each later renderer
                // is one val step to the left.
                childs[spriteCount].transform.localPosition = Vector3.right * (((loopCount - 1) - spriteCount) * val);
                // Markers fall on renderers 0, 5, 10 and so on. For "123456789" the layout reads
                // 1, marker 11, 2345, marker 10 from left to right.
                if (spriteCount % 5 == 0)
                {
                    if (isCri)
                        childs[spriteCount].sprite = BitmapFontManager.Instance.redNumberSprites[10 + (fourCount++)];
                    else
                        childs[spriteCount].sprite = BitmapFontManager.Instance.whiteNumberSprites[10 + (fourCount++)];
                    i++;
                }
                else
                {
                    // Subtracting 48 (the code of '0') turns an ASCII digit into its sprite index
                    // 0 to 9.
                    int n = num[i] - 48;
                    if (isCri)
                        childs[spriteCount].sprite = BitmapFontManager.Instance.redNumberSprites[n];
                    else
                        childs[spriteCount].sprite = BitmapFontManager.Instance.whiteNumberSprites[n];
                }
                childs[spriteCount].enabled = true;
                spriteCount++;
            }
            // Hides the renderers left over from an earlier, longer number.
            for (int i = spriteCount; i < childs.Length; i++)
            {
                childs[i].enabled = false;
            }
        }
        else
        {
            // Short numbers (up to eight digits) show every digit, with one marker after each four
            // from the right.
            loopCount = (num.Length) - 1;
            spriteCount = 0;
            for (int i = loopCount; i >= 0; i--)
            {
                childs[spriteCount].transform.localPosition = Vector3.right * ((((num.Length)) - spriteCount) * val);
                // The marker falls on renderers 4, 9 and so on. For "123456" the layout reads 12,
                // marker 10, 3456 across seven renderers.
                if ((spriteCount + 1) % 5 == 0)
                {
                    if (isCri)
                        childs[spriteCount].sprite = BitmapFontManager.Instance.redNumberSprites[10 + (fourCount++)];
                    else
                        childs[spriteCount].sprite = BitmapFontManager.Instance.whiteNumberSprites[10 + (fourCount++)];
                    i++;
                }
                else
                {
                    int n = num[i] - 48;
                    if (isCri)
                        childs[spriteCount].sprite = BitmapFontManager.Instance.redNumberSprites[n];
                    else
                        childs[spriteCount].sprite = BitmapFontManager.Instance.whiteNumberSprites[n];
                }
                childs[spriteCount].enabled = true;
                spriteCount++;
            }
            for (int i = spriteCount; i < childs.Length; i++)
            {
                childs[i].enabled = false;
            }
        }
        if (isDie)
            AudioPlayDie();
    }
    void AudioPlayDie()
    {
        audioDie.Play();
    }

    public void Push()
    {
        Debug.Log("Push");
    }
}
