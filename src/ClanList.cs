/*
 * Fills one clan entry in a list from a JsonClan record and handles its join and member-list
 * buttons. The ranked overload runs the plain one first, then shows a rank and always hides join.
 * The plain overload clears the rank and shows join only when the player may enter. clan_id and
 * the member list are kept for the two click handlers.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

using static NetworkingManager;

public class ClanList : MonoBehaviour
{
    public Image imageMark;
    public Text textName;
    public Text textMessage;
    public Text textMember;
    public Text textCurrentRaidDamage;
    public Text textMinLevel;
    public Text textRanking;
    public GameObject btnJoin;

    public int clan_id;

    List<JsonClanMember> memberList;

    public void Init(JsonClan json, int ranking)
    {
        Init(json);
        // The localized string 201 is used as a format with the rank as its argument.
        textRanking.text = string.Format(LocalizeManager.instance.GetString(201), ranking.ToString());
        btnJoin.SetActive(false);
    }
    public void Init(JsonClan json)
    {
        textRanking.text = string.Empty;
        
        clan_id = json.clan_id;
        // The shown level is the sum of three level fields; for example, 3+2+1 shows "Lv.6" in
        // smaller text.
        textName.text = json.name + " <size=12>Lv." + (json.clan_contribute_level + json.clan_current_raid_level + json.prev_raid_level)  + "</size>";
        textMessage.text = json.message;
        imageMark.sprite = GameManager.Instance.clanMarkSprites[json.mark_index];

        // A minimum level of 0 shows localized string 328 instead of a number.
        if (json.min_level == 0)
            textMinLevel.text = LocalizeManager.instance.GetString(328);
        else
            textMinLevel.text = "Lv. " + json.min_level;

        textMember.text = json.members.Count + " / " + json.member_max_count;

        memberList = json.members;

        // Join appears only when the player has no clan (clanId -1), their level is at least
        // min_level, and min_level is not -1.
        btnJoin.SetActive(ClanManager.clanId == -1 && json.min_level <= GameManager.Instance.Level && json.min_level != -1 && !(json.clan_id == ClanManager.clanId));

        textCurrentRaidDamage.text = LocalizeManager.GetNumText(json._current_raid_damage);
    }
    public void OnClickJoin()
    {
        NetworkingManager.Instance.ClanJoin(clan_id, false);
    }
    public void OnClickMemberList()
    {
        // Passes the list stored by Init, so it is null if Init has not run.
        ClanManager.Instance.SetClanMemberListForJoinList(memberList);
    }
}
