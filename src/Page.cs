/*
 * A page made of root canvases. At Start it registers with PageManager under its GameObject name.
 * Select unselects the manager's current page, which must already be set, makes this page current,
 * enables its canvases and messages them, and receivers are optional.
 */
using UnityEngine;

public class Page : MonoBehaviour 
{
    public Canvas[] rootCanvases;

    public void Select()
    {
        PageManager.Instance.currentPage.Unselect();
        PageManager.Instance.currentPage = this;
        for (int i = 0; i < rootCanvases.Length; i++)
        {
            rootCanvases[i].enabled = true;
            rootCanvases[i].SendMessage("OnSelectPage", SendMessageOptions.DontRequireReceiver);
        }
    }

    void Start ()
    {
        PageManager.Instance.Regist(this);
    }

    void Unselect ()
    {
        for (int i = 0; i < rootCanvases.Length; i++)
        {
            rootCanvases[i].SendMessage("OnUnselectPage", SendMessageOptions.DontRequireReceiver);
            rootCanvases[i].enabled = false;
        }
    }
}
