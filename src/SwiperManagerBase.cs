using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A horizontal list that is dragged with a finger and snaps so that one item, currentIndex, sits
/// at the selection spot. Item i of swiperList is laid out space * i to the right of item 0, and
/// paddingLeft moves the whole row: half a space to the left puts the selected item in the middle,
/// 0 puts it at the left edge.
/// </summary>
public class SwiperManagerBase : MonoBehaviour
{
    protected List<SwiperListBase> swiperList = new List<SwiperListBase>();
    protected int currentIndex = 0;

    [SerializeField] protected float space;
    protected int paddingLeft;
    protected int paddingRight;
    /// <summary>
    /// How many items at the right end can never be the selected one, e.g. 2 keeps the last two
    /// items visible beside the third-last.
    /// </summary>
    protected int marginSwiperRightIndex = 0;

    /// <summary>
    /// Drags only count while this canvas is shown; found on the first Update when not set.
    /// </summary>
    protected Canvas rootCanvas;

    /// <summary>
    /// Init(count) and Add clone this item under swiperListRoot (this object when none is set).
    /// </summary>
    [SerializeField] protected SwiperListBase swiperListPrefab;
    [SerializeField] protected Transform swiperListRoot;

    public bool IsMove { get; private set; }

    float offset = 0f;
    bool isDrag = false;
    float dragStartX;
    float dragStartOffset;

    /// <summary>
    /// A drag shorter than this many pixels is a tap, which leaves the selection to the item.
    /// </summary>
    const float tapDistance = 10f;

    int LastIndex
    {
        get
        {
            int last = swiperList.Count - 1 - marginSwiperRightIndex;
            return last < 0 ? 0 : last;
        }
    }

    /// <summary>
    /// count &gt;= 0 makes the list hold exactly count items, cloning or destroying at the end; -1
    /// keeps the items there are. Then every item is initialised again with its position.
    /// </summary>
    protected void Init(int count = -1)
    {
        if (count >= 0)
        {
            while (swiperList.Count > count)
            {
                SwiperListBase last = swiperList[swiperList.Count - 1];
                swiperList.RemoveAt(swiperList.Count - 1);
                Destroy(last.gameObject);
            }
            while (swiperList.Count < count)
            {
                swiperList.Add(CreateSwiperList());
            }
        }

        for (int i = 0; i < swiperList.Count; i++)
        {
            SwiperListInit(swiperList[i], i);
        }
    }

    SwiperListBase CreateSwiperList()
    {
        return Instantiate(swiperListPrefab, swiperListRoot != null ? swiperListRoot : transform);
    }

    /// <summary>
    /// Appends an item for a data entry that was just added at the end.
    /// </summary>
    public void Add()
    {
        SwiperListBase one = CreateSwiperList();
        swiperList.Add(one);
        SwiperListInit(one, swiperList.Count - 1);
    }

    /// <summary>
    /// Selects the item at index, clamped into the list (so -1 gives the first item), unselects
    /// the others and scrolls to it. An empty list only resets currentIndex to 0.
    /// </summary>
    public void Go(int index)
    {
        if (swiperList.Count == 0)
        {
            currentIndex = 0;
            return;
        }

        currentIndex = Mathf.Clamp(index, 0, LastIndex);
        for (int i = 0; i < swiperList.Count; i++)
        {
            if (i != currentIndex)
                swiperList[i].Unselect();
        }

        SwiperListBase one = swiperList[currentIndex];
        one.Select();
        Select(one);
    }

    public void GoLast()
    {
        Go(swiperList.Count - 1);
    }

    /// <summary>
    /// Follows the first finger while it is down, picks the nearest item when it is lifted, and
    /// otherwise eases the row 20% of the way to the selected item each frame.
    /// </summary>
    protected virtual void Update()
    {
        if (swiperList.Count == 0)
        {
            isDrag = false;
            IsMove = false;
            return;
        }

        if (rootCanvas == null)
        {
            rootCanvas = GetComponentInParent<Canvas>();
        }

        if (rootCanvas == null || rootCanvas.enabled)
        {
            Drag();
        }
        else
        {
            isDrag = false;
        }

        float target = -space * currentIndex;
        if (!isDrag)
        {
            offset = Mathf.Lerp(offset, target, 0.2f);
        }
        IsMove = isDrag || Mathf.Abs(offset - target) > 1f;

        for (int i = 0; i < swiperList.Count; i++)
        {
            Transform t = swiperList[i].transform;
            Vector3 position = t.localPosition;
            position.x = paddingLeft + space * (i + 0.5f) + offset;
            t.localPosition = position;
        }
    }

    void Drag()
    {
        if (Input.touchCount == 0)
        {
            if (isDrag)
            {
                Release(offset);
            }
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            isDrag = true;
            dragStartX = touch.position.x;
            dragStartOffset = offset;
            return;
        }
        if (!isDrag)
        {
            return;
        }

        // The row may be pulled past either end by the padding on that side.
        offset = Mathf.Clamp(dragStartOffset + touch.position.x - dragStartX, -space * LastIndex - paddingRight, -paddingLeft);

        if (touch.phase == TouchPhase.Ended)
        {
            Release(offset);
        }
    }

    void Release(float releaseOffset)
    {
        isDrag = false;
        if (Mathf.Abs(releaseOffset - dragStartOffset) < tapDistance || space <= 0f)
        {
            return;
        }
        // Rounds to the nearest item; Go clamps what lies past either end.
        Go((int)(-releaseOffset / space + 0.5f));
    }

    /// <summary>
    /// Called by Go with the newly selected item.
    /// </summary>
    protected virtual void Select(SwiperListBase one = null)
    {
    }

    protected virtual void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }
}
