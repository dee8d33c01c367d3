/*
 * Row button for one server; clicking passes itself to its panel to switch servers.
 */
using UnityEngine;
using UnityEngine.UI;
public class ServerChangeBtn : MonoBehaviour
{
    public ServerData data;
    public ServerPanel panel;
    public Image image;
    public Text text;
    public GameObject arrowObj;
    public int index;
    public void Btn()
    {
        panel.ChangeServer(this);
    }
}
