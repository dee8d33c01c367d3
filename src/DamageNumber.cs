/*
 * Pooled floating damage number: SetText turns a value into text, then Init2 lays out one child
 * sprite per digit and adds unit sprites from BitmapFontManager, and plays the death sound when
 * asked. The renderers are collected from the children in Awake, so SetText needs Awake to have
 * run. Each layout restarts the "reset" animation from its first frame. Init lays the digits out
 * centred with GameManager's number sprites instead.
 */
using UnityEngine;

public class DamageNumber : PoolableObject {
    public SpriteRenderer[] childs;
    private Animator anim;
    public string num;



    [SerializeField]
    AudioSource audioDie;

    void Awake() {
        anim = GetComponent<Animator>();
        childs = GetComponentsInChildren<SpriteRenderer>();
    }

    public void SetText(string str, bool isCri = false, bool isDie = false) {
        num = str;
        Init2(isCri, isDie);
    }

    public void SetText(float str, bool isCri = false, bool isDie = false) {
        // The "#" format writes no digits for zero, so 0 becomes an empty string and Init2 hides
        // every renderer; fractions are rounded to a whole number.
        num = str.ToString("#");
        Init2(isCri, isDie);
    }

    void Init (bool isCri = false, bool isDie = false) {
        anim.Play("reset", 0, 0.0f);
        float spaceBetweenNumber = 0.3f;
        if (isCri) {
            spaceBetweenNumber = 0.45f;
        }
        for (int i=0; i< childs.Length; i++) {
            if (i < num.Length) {
                // Centres the digits on the local origin: 3 digits at 0.3 spacing sit at x -0.45,
                // -0.15 and 0.15.
                childs[i].transform.localPosition = Vector3.right * (i - (num.Length / 2.0f)) * spaceBetweenNumber;
                int n = num[i] - 48;
                if (isCri) {
                    childs[i].sprite = GameManager.Instance.number2Sprites[n];
                }
                else {
                    childs[i].sprite = GameManager.Instance.number1Sprites[n];
                }
                childs[i].enabled = true;
            } else {
                childs[i].enabled = false;
            }
        }
        if (isDie) {
            AudioPlayDie();
        }
    }
    void Init2(bool isCri = false, bool isDie = false) {
        anim.Play("reset", 0, 0.0f);
        float spaceBetweenNumber = 0.25f;
        int i = 0;
        int k = 0;
        int j = 7;
        // Past 8 characters only the leading j = length % 4 + 4 characters are drawn, and k =
        // dropped digits / 4 - 1 picks the first unit sprite. For 10 characters j = 6 and k = 0,
        // and the sprites from right to left are unit 0, num[5] to num[2], unit 1, num[1], num[0].
        if (num.Length > 8) {
            j = num.Length % 4 + 4;
            k = (num.Length - j) / 4 - 1;

            i = 0;
            for (int j2 = j - 1; j2 >= 0; j2--) {
                childs[i].transform.localPosition = Vector3.right * (j - (i + 1)) * spaceBetweenNumber;
                // Unit sprites fall on i = 0, 5, 10 and so on, so the rightmost sprite is always a
                // unit; j2++ cancels the loop's decrement so no digit is skipped.
                if (i % 5 == 0) {
                    if (isCri) {
                        childs[i].sprite = BitmapFontManager.Instance.GetRedSprite(k++);
                    }
                    else {
                        childs[i].sprite = BitmapFontManager.Instance.GetWhiteSprite(k++);
                    }
                    j2++;
                }
                else {
                    int n = num[j2] - 48;
                    if (isCri) {
                        childs[i].sprite = BitmapFontManager.Instance.redNumberSprites[n];
                    }
                    else {
                        childs[i].sprite = BitmapFontManager.Instance.whiteNumberSprites[n];
                    }

                }

                childs[i].enabled = true;
                i++;
            }
            for(; i < childs.Length; i++) {
                childs[i].enabled = false;
            }
        }
        else {
            j = num.Length - 1;

            i = 0;
            for (int j2 = j; j2 >= 0; j2--) {
                // Up to 8 characters every digit is drawn, the last character first at x = length
                // * 0.25, each later sprite 0.25 further left.
                childs[i].transform.localPosition = Vector3.right * (num.Length - i) * spaceBetweenNumber;
                // Every fifth sprite (i = 4, 9) is a unit sprite, so "123456" draws 6, 5, 4, 3,
                // unit 0, 2, 1.
                if ((i + 1) % 5 == 0) {
                    if (isCri) {
                        childs[i].sprite = BitmapFontManager.Instance.GetRedSprite(k++);
                    } else {
                        childs[i].sprite = BitmapFontManager.Instance.GetWhiteSprite(k++);
                    }
                    j2++;
                } else {
                    int n = num[j2] - 48;
                    if (isCri) {
                        childs[i].sprite = BitmapFontManager.Instance.redNumberSprites[n];
                    } else {
                        childs[i].sprite = BitmapFontManager.Instance.whiteNumberSprites[n];
                    }
                    
                }
                
                childs[i].enabled = true;
                i++;
            }
            // Hides renderers left over from a longer number shown earlier on this reused object.
            for(; i < childs.Length; i++) {
                childs[i].enabled = false;
            }
        }

        if (isDie) {
            AudioPlayDie();
        }
    }

    void AudioPlayDie() {
        audioDie.Play();
    }
}
