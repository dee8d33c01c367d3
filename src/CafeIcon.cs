/*
 * Opens the address in Const.CafeURL with the system's default handler.
 */
using UnityEngine;

public class CafeIcon : MonoBehaviour {
	public void CafeUrlOpen()
    {
        Application.OpenURL(Const.CafeURL);
    }
}
