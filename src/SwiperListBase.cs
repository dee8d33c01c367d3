using UnityEngine;

/// <summary>
/// One item of a SwiperManagerBase list. index is the item's position in the manager's list and,
/// for the equipment lists, the index of the data it shows.
/// </summary>
public class SwiperListBase : MonoBehaviour
{
    public int index { get; private set; }

    /// <summary>
    /// True between Select and Unselect; the items scale themselves up while it is set.
    /// </summary>
    protected bool mIsSelect = false;

    public virtual void Init(int index)
    {
        this.index = index;
    }

    public virtual void Select()
    {
        mIsSelect = true;
    }

    public virtual void Unselect()
    {
        mIsSelect = false;
    }

    /// <summary>
    /// A tap on the item centres it in the swiper that holds it.
    /// </summary>
    public virtual void Go()
    {
        GetComponentInParent<SwiperManagerBase>().Go(index);
    }
}
