using UnityEngine;

/// <summary>
/// The stat-point page: one PointList card per stat, placed under this object in the scene, and
/// the reset confirmation panel.
/// </summary>
public class PointManager : SwiperManagerBase
{
    private static PointManager instance;
    public static PointManager Instance { get { return instance; } }

    [SerializeField]
    private GameObject pointResetPanel;

    public bool IsPointResetPanelOn
    {
        get { return pointResetPanel.activeInHierarchy; }
    }

    public void ClosePointResetPanel()
    {
        pointResetPanel.SetActive(false);
    }

    void Awake()
    {
        // The first instance wins; a later copy stays live but does not become Instance.
        if (instance == null)
        {
            instance = this;
        }
        foreach (var c in GetComponentsInChildren<SwiperListBase>())
        {
            swiperList.Add(c);
        }

        // Same spacing as the equipment pages: a sixth of the screen width per card.
        space = Screen.width / 6f;
        paddingLeft = (int)(-space * 0.5f);
        paddingRight = (int)(space * 0.5f);

        Init(-1);
    }

    /// <summary>
    /// The cards set up their icons in their own Awake, so the first card is selected only here.
    /// </summary>
    void Start()
    {
        Go(0);
    }
}
