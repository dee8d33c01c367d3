using UnityEngine;

/// <summary>
/// A card in a shop carousel. The centred card grows to full size and the others shrink to 0.6.
/// </summary>
public class ShopList : SwiperListBase
{
    Vector2 ov;
    Vector2 tv;

    protected virtual void Awake()
    {
        ov = new Vector2(0.6f, 0.6f);
        tv = new Vector2(1f, 1f);
    }

    void Update()
    {
        // Moves 20% of the remaining distance each frame, so 0.6 becomes 0.68 after one frame.
        if (mIsSelect)
        {
            transform.localScale = Vector2.Lerp(transform.localScale, tv, 0.2f);
        }
        else
        {
            transform.localScale = Vector2.Lerp(transform.localScale, ov, 0.2f);
        }
    }
}
