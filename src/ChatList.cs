/*
 * Sizes and places one chat bubble in a list. Init picks the bubble colour and text (damage
 * message, donation message or plain chat) and, for the overload with a nickname, creates a name
 * label beside the bubble. Set wraps the text every 30 characters, fixes the bubble height once,
 * then aligns the bubble left for other members and right for the local player at the given y.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatList : MonoBehaviour
{
    public RectTransform rect;
    public Image back;
    public Text innerText;

    public Text chatNamePrefab;
    public Text nameText;
    private RectTransform nameTextRect;

    /// <summary>
    /// Bubble height plus 35 when a name label exists, for the caller to stack the next entry.
    /// </summary>
    public float GetHeight
    {
        get
        {
            if(nameText == null)
            {
                return height;
            }
            else
            {
                return height + 35;
            }
        }
    }

    private float height = 59;
    private bool isTextPit;

    public int mb_no;

    public Color damageColor;

    public void Init(int mb_no, string str, float damage, int donate, string nickname)
    {
        nameText = Instantiate(chatNamePrefab, transform.parent);
        nameText.text = nickname;
        nameTextRect = nameText.GetComponent<RectTransform>();

        Init(mb_no, str, damage, donate);

    }

    public void Init(int mb_no, string str, float damage, int donate)
    {
        this.mb_no = mb_no;

        // A damage of -1 means the entry is not a damage message; damage and donation entries both
        // use damageColor.
        if(damage != -1)
        {
            back.color = damageColor;
            innerText.text = string.Format(LocalizeManager.instance.GetString(422), LocalizeManager.GetNumText(damage));
        }
        else if(donate > 0) // nick donate
        {
            back.color = damageColor;
            innerText.text = string.Format(LocalizeManager.instance.GetString(423), donate);
        }
        else
        {
            back.color = Color.white;
            innerText.text = str;
        }
    }

    public void Set(float y)
    {
        // Wrapping and height are computed on the first call only; later calls just reapply the
        // size and position.
        if (!isTextPit)
        {
            int lineCount = 0;
            int stringCount = 0;

            for (int i = 0; i < innerText.text.Length; i++)
            {
                if (innerText.text[i] == '\n')
                {
                    lineCount = 0;
                    stringCount++;
                }
                else
                {
                    lineCount++;
                }

                // Inserts a newline after every 30 characters with none between, and steps i past
                // it so it is not counted again. Example: 65 characters with no newline gain
                // breaks after 30 and 60, so stringCount is 2 and the height is 59 + 2 × 30 = 119.
                if (lineCount == 30)
                {
                    innerText.text = innerText.text.Insert(i + 1, "\n");
                    i++;
                    stringCount++;
                    lineCount = 0;
                }
            }

            height = 59 + stringCount * 30;

            isTextPit = true;
        }

        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        SetAlignment(y, mb_no != GameManager.Instance.MemberNo);
    }

    private void SetAlignment(float y, bool isLeft)
    {
        // The name label sits at y and the bubble starts below it, one label height lower.
        if (nameTextRect != null)
        {
            nameTextRect.anchoredPosition = new Vector2(nameTextRect.anchoredPosition.x, y);
            y -= nameTextRect.sizeDelta.y;

            if (isLeft)
            {
                nameText.alignment = TextAnchor.UpperLeft;
            }
            else
            {
                nameText.alignment = TextAnchor.UpperRight;
            }
        }

        // Bubbles are anchored to the top-left or top-right corner with a 15 unit inset.
        if (isLeft)
        {
            rect.pivot = new Vector2(0, 1);
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = new Vector2(0, 1);
            rect.anchoredPosition = new Vector2(15, y);
        }
        else
        {
            rect.pivot = new Vector2(1, 1);
            rect.anchorMin = new Vector2(1, 1);
            rect.anchorMax = new Vector2(1, 1);
            rect.anchoredPosition = new Vector2(-15, y);
        }
    }
}
