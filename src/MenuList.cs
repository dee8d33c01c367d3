/*
 * A main menu swiper item that caches its RectTransform and Button on Awake. Every frame, it
 * disables the button while the menu swiper is moving.
 */
using ScottGarland;
using UnityEngine;


public class MenuList : SwiperListBase
{
    private RectTransform rect;
    private UnityEngine.UI.Button btn;

    private void Awake()
    {
        rect = this.GetComponent<RectTransform>();
        btn = this.GetComponent<UnityEngine.UI.Button>();
    }

    void Update()
    {
        if(MenuManager.Instance.IsMove)
        {
            btn.interactable = false;
        }
        else
        {
            btn.interactable = true;
        }
    }
}
