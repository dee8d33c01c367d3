using System.Collections;
using System.Collections.Generic;
using GarvaDex;
using UnityEngine;

/// <summary>
/// The mailbox: reward boxes and clan invites waiting for the player, read from the server at
/// login. Made in the start-up scene and kept.
/// </summary>
public class MailManager : MonoBehaviour
{
    private static MailManager instance;
    public static MailManager Instance { get { return instance; } }

    const string URL_MAIL_LIST = "mail/list.php";

    public Canvas canvas;
    public Transform mailListTf;
    public Mail_Reward mailRewardPrefab;
    public Mail_ClanInvite mailClanInvitePrefab;
    /// <summary> Shown on the mail button while mail is waiting. </summary>
    public GameObject newMailObj;

    List<GameObject> mailObjs = new List<GameObject>();

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        canvas.enabled = false;
    }

    public void GetMailList()
    {
        StartCoroutine(IeGetMailList());
    }

    /// <summary>
    /// The reply's "mails" list holds one object per mail: type "clan" (clan_id) or a reward box
    /// (box_id, challenge_level), each with a message. A reply without it means no mail.
    /// </summary>
    IEnumerator IeGetMailList()
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum(Const.MB_NO, GameManager.Instance.MemberNo);
        form.AddFieldWithChecksum(Const.TOKEN, GameManager.Instance.Token);
        form.AddChecksum();

        WWW www = new WWW(Const.URL_BASE + URL_MAIL_LIST, form);
        yield return www;

        for (int i = 0; i < mailObjs.Count; i++)
        {
            Destroy(mailObjs[i]);
        }
        mailObjs.Clear();

        var result = MiniJson.Deserialize(www.text) as Dictionary<string, object>;
        List<object> mails = null;
        if (result != null && result.ContainsKey("mails"))
        {
            mails = result["mails"] as List<object>;
        }

        if (mails != null)
        {
            foreach (object one in mails)
            {
                var mail = (Dictionary<string, object>)one;
                string message = mail["message"].ToString();
                if (mail["type"].ToString().Equals("clan"))
                {
                    Mail_ClanInvite invite = Instantiate(mailClanInvitePrefab, mailListTf);
                    invite.Init(message, System.Convert.ToInt32(mail["clan_id"]));
                    mailObjs.Add(invite.gameObject);
                }
                else
                {
                    DataObtainBox box = DataObtainBox.AddByFree(System.Convert.ToInt32(mail["box_id"]), System.Convert.ToInt32(mail["challenge_level"]));
                    Mail_Reward reward = Instantiate(mailRewardPrefab, mailListTf);
                    reward.Init(box, message);
                    mailObjs.Add(reward.gameObject);
                }
            }
        }

        newMailObj.SetActive(mailObjs.Count > 0);
    }

    public void Open()
    {
        canvas.enabled = true;
    }

    public void Close()
    {
        canvas.enabled = false;
    }
}
