/*
 * Shows a digit string through child sprite renderers, one per character, using GameManager's
 * number1Sprites; each SetText overload stores the text and redraws at once.
 */
using UnityEngine;

public class BitmapFont : MonoBehaviour {

    private SpriteRenderer[] childs;

    public string num;

    enum Align {
        left,
        center,
        right
    }
    [SerializeField]
    Align align;

    public void SetText (string str) {
        num = str;
        Init();
    }

    public void SetText (int str) {
        num = str + string.Empty;
        Init();
    }

    void Init () {
        for (int i=0; i< childs.Length; i++) {
            if (i < num.Length) {
                if (align == Align.right) {
                    // Right alignment anchors the last digit at the local origin and steps each
                    // earlier digit 0.55 units left, e.g. "42" puts '2' at 0 and '4' at -0.55.
                    childs[num.Length - i - 1].transform.localPosition = Vector3.left * i * 0.55f;
                }
                // Subtracting 48, the character code of '0', turns a digit character into sprite
                // index 0–9.
                int n = num[num.Length - i - 1] - 48;
                childs[num.Length - i - 1].sprite = GameManager.Instance.number1Sprites[n];
                childs[num.Length - i - 1].enabled = true;
            } else {
                childs[i].enabled = false;
            }
        }
    }
}
