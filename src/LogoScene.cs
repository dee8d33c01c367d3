/*
 * Logo screen: waits until localization and server loading are both done, then plays Fadeout from
 * the start; ActiveFalse hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour
{
    public Animator anim;
    IEnumerator Start()
    {
        yield return new WaitUntil(() => LocalizeManager.instance.languageSettingComplete);
        yield return new WaitUntil(() => ServerManager.Instance.loadingComplete);

        anim.Play("Fadeout", 0, 0f);
    }

    public void ActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
