/// <summary>
/// Holds the string keys, request paths and numeric limits used across the game. Each string value,
/// not the constant's name, is the key or path actually used, so renaming a constant stays local
/// while editing a value changes what is sent or looked up. Two members are properties rather than
/// constants: URL_BASE reads the address from ServerManager on every access, and CafeURL builds on
/// it.
/// </summary>
public class Const
{
    #region 서버 | 헤더
    public const string CLIENT_VERSION = "clientVersion";

    /// <summary>
    /// RESULT_CODE, MB_NO and the other field names mix camelCase and snake_case in their values;
    /// match each exactly as written.
    /// </summary>
    public const string RESULT_CODE = "resultCode";
    public const string MB_NO = "mb_no";
    public const string MIGRATION_KEY = "password";

    public const string UPDATE_TYPE = "updateType";

    /// <summary>
    /// These three values are what an update type is compared against; they differ from UPDATE_TYPE
    /// itself, which names the field.
    /// </summary>
    public const string UPDATE_TYPE_FORCE = "FORCE_UPDATE";
    public const string UPDATE_TYPE_NEED = "NEED_UPDATE";

    public const string UPDATE_TYPE_NONE = "NONE_UPDATE";
    public const string ERROR = "error";

    /// <summary>
    /// A fixed constant, but the URL_BASE property reads ServerManager.Instance._URL_BASE instead,
    /// so changing this value alone does not change CafeURL, which is built on URL_BASE.
    /// </summary>
    public const string _URL_BASE = "http://game-api.example/";

    public const string URL_OLDUSER_NEED_EXP_FLOAT = "legacy/exp_to_float.php";
    /// <summary>
    /// A full address, unlike the paths around it; the URL_DATA_* entries are suffixes with no
    /// scheme or host of their own.
    /// </summary>
    public const string URL_DATA_BASE = "http://game-data.example/ver18/";

    /// <summary>
    /// Same path as VERSION_CHECK_URL further down; the two are separate constants, so each must be
    /// edited on its own.
    /// </summary>
    public const string URL_USER_VERSION = "user/version.php";
    public const string URL_USER_BAN = "user/ban.php";
    public const string URL_USER_NICKNAME = "user/nickname.php";
    public const string URL_USER_GOOD_SAVE = "user/good.save.php";

    public const string URL_EVENT_HOTTIME = "event/check.hot.time.php";

    public const string URL_USER_SNS = "user/sns.share.count.php";
    
    public const string URL_DATA_BOX = "box/";
    public const string URL_DATA_BOX_ITEM_RATE = "box/ItemRate";
    public const string URL_DATA_PACKAGE = "package/";
    public const string URL_DATA_OBTAINBOX = "box/DataObtainBox";

    public const string URL_DATA_CHALLENGE = "challenge/all";

    public const string URL_DATA_RUNE = "rune/";
    public const string URL_DATA_EXP = "exp/DataExp";

    public const string URL_DATA_EXP_HOT_TIME = "expHotTime/";

    public const string URL_DATA_MAP = "map/";

    public const string URL_DATA_MASK = "mask/";

    public const string URL_DATA_GLOVE = "glove/";

    public const string URL_DATA_CAPE = "cape/";

    public const string URL_DATA_PET = "pet/";

    public const string URL_DATA_POINT_ATTACKSPEED = "point/AttackSpeed";
    public const string URL_DATA_POINT_COINPLUS = "point/CoinPlus";
    public const string URL_DATA_POINT_CRIDAMAGE = "point/CriDamage";
    public const string URL_DATA_POINT_CRIRATE = "point/CriRate";
    public const string URL_DATA_POINT_DAMAGE = "point/Damage";

    public const string URL_DATA_SKILL = "skill/";

    public const string URL_DATA_TIP = "tip/";

    public const string URL_DATA_QUEST = "quest/QuestData";

    public const string URL_MASK_SAVE = "mask/save.php";
    public const string URL_GLOVE_SAVE = "glove/save.php";
    public const string URL_CAPE_SAVE = "cape/save.php";
    public const string URL_PET_SAVE = "pet/save.php";
    public const string URL_RUNE_SAVE = "rune/save.php";
    public const string URL_MIGRATION_LOAD = "migration/load.php";
    public const string URL_MIGRATION_SAVE = "migration/save.php";
    public const string URL_BILLING_BUY = "billing/buy.inapp.php";
    public const string URL_MAIL_REWARD = "mail/reward.php";

    public const string URL_STAGE_SAVE = "stage/save.php";
    public const string URL_SKILL_SAVE = "skill/save.php";
    public const string URL_POINT_SAVE = "point/save.php";
    public const string URL_POINT_RESET = "point/reset.php";

    public const string URL_RANK_USER = "rank/user.php";
    public const string URL_RANK_CLAN = "rank/clan.php";

    public const string URL_BOX_OPEN = "box/open.php";
    public const string URL_BOX_START = "box/start.php";

    public const string URL_QUEST_COMPLETE = "quest/complete.php";

    public const string URL_AD_SHOW = "ad/show.php";
    public const string URL_AD_SHOW_BOOST = "ad/show.boost.php";

    public const string URL_TIME_CURRENT = "time/current.php";

    public const string URL_DECK_SAVE = "deck/save.php";
    public const string URL_DECK_BUY = "deck/buy.php";

    public const string URL_CLAN_FOUND = "clan/found.php";
    public const string URL_CLAN_DONATE = "clan/donate.php";
    public const string URL_CLAN_MARK_CHANGE = "clan/mark.change.php";
    public const string URL_CLAN_BUY_RUNE = "clan/buy.rune.php";
    public const string URL_CLAN_INVITE = "clan/invite.php";
    public const string URL_CLAN_SETTING = "clan/setting.php";
    public const string URL_CLAN_JOIN_LIST = "clan/join.list.php";
    public const string URL_CLAN_JOIN = "clan/join.php";
    public const string URL_CLAN_CHAT_SUBMIT = "clan/chat.submit.php";
    
    public const string URL_CLAN_RAID_START = "clan/raid.start.php";
    public const string URL_CLAN_RAID_END = "clan/raid.end.php";

    public const string URL_CLAN_FIRE = "clan/fire.php";
    public const string URL_CLAN_EXPAND = "clan/expand.php";
    public const string URL_CLAN_EXIT = "clan/exit.php";
    public const string URL_CLAN_GET = "clan/get.php";
    /// <summary>
    /// CafeURL below repeats this path as its own literal rather than using URL_CAFE, so editing
    /// one leaves the other unchanged.
    /// </summary>
    public const string URL_CAFE = "link/cafe.php";

    public const string URL_SNS_SHARE = "link/share.php";

    /// <summary>
    /// Rebuilt on every read from the live URL_BASE, the path and a clientLanguage query holding
    /// LocalizeManager.instance.currentLanguage as text, so a language change shows up on the next
    /// read. Both managers' instances must exist at that moment.
    /// </summary>
    public static string CafeURL
    {
        get { return URL_BASE + "link/cafe.php?clientLanguage=" + LocalizeManager.instance.currentLanguage.ToString(); }
    }


    public const string USER_GPGS_LOGIN_AGREE = "GPGS_LOGIN_AGREE";

    //oauth
    public const string AUTH_URL = "wb/auth_30.php";

    //크라이언트 버전체크용
    public const string VERSION_CHECK_URL = "user/version.php";

    public const string AUTO_SAVE_URL = "auto/save.php";
    public const string LOAD_MEMBER_URL = "user/load.php";
    public const string GET_MEMBER_URL = "user/get.php";
    public const string JOIN_MEMBER_URL = "user/join.php";
    public const string DEVICE_ID = "DEVICE_ID";
    public const string SOCIAL_ID = "social_id";
    public const string TOKEN = "TOKEN";
    public const string LEVEL = "level";
    public const string BAN_CODE = "ban_code";
    #endregion

    #region 서버 | 응답
    /// <summary>
    /// Not a constant: the value follows whatever ServerManager holds at the moment of each read,
    /// so it can change at run time.
    /// </summary>
    public static string URL_BASE
    {
        get { return ServerManager.Instance._URL_BASE; }
    }
    public const string HOT_TIME = "hottime";
    /// <summary>
    /// VERSION and CLIENT_VERSION are separate fields with different values.
    /// </summary>
    public const string VERSION = "VERSION";
    public const string MEMBER_NO = "MEMBER_NO";
    public const string REMAIN_COIN = "REMAIN_COIN";
    public const string BOX_INDEX = "boxIndex";
    public const string BOX_NEEDSECOND = "needSecond";
    public const string REMAIN_CASH = "REMAIN_CASH";
    public const string REMAIN_EXP = "REMAIN_EXP";
    /// <summary>
    /// The value says MASKTOKEN while the constant says TROLLTOKEN; the value is what gets matched.
    /// </summary>
    public const string REMAIN_TROLLTOKEN = "REMAIN_MASKTOKEN";
    public const string REMAIN_POINT = "REMAIN_POINT";

    public const string CURRENT_MAP_INDEX = "CURRENT_MAP_INDEX";
    public const string CURRENT_STAGE_INDEX = "CURRENT_STAGE_INDEX";

    public const string CHALLENGE_STAGES = "CHALLENGE_STAGES";

    public const string CHALLENGEABLE_MAP_INDEX = "CHALLENGEABLE_MAP_INDEX";
    public const string CHALLENGEABLE_STAGE_INDEX = "CHALLENGEABLE_STAGE_INDEX";

    /// <summary>
    /// The values do not follow one pattern: OBTAIN_RUNE is lower case and the OBTAIN_PET entries
    /// drop the OBTAIN_ prefix, so match the values as written.
    /// </summary>
    public const string OBTAIN_RUNE = "obtain_rune_data";
    /// <summary>
    /// Each item kind has a list key, a _LENGTH key and three USE_INDEX keys, the first unnumbered
    /// and the others ending in 2 and 3.
    /// </summary>
    public const string OBTAIN_MASK = "OBTAIN_MASK";
    public const string OBTAIN_MASK_LENGTH = "OBTAIN_MASK_LENGTH";
    public const string OBTAIN_MASK_USE_INDEX = "OBTAIN_MASK_USE_INDEX";
    public const string OBTAIN_MASK_USE_INDEX2 = "OBTAIN_MASK_USE_INDEX2";
    public const string OBTAIN_MASK_USE_INDEX3 = "OBTAIN_MASK_USE_INDEX3";

    public const string OBTAIN_GLOVE = "OBTAIN_GLOVE";
    public const string OBTAIN_GLOVE_LENGTH = "OBTAIN_GLOVE_LENGTH";
    public const string OBTAIN_GLOVE_USE_INDEX = "OBTAIN_GLOVE_USE_INDEX";
    public const string OBTAIN_GLOVE_USE_INDEX2 = "OBTAIN_GLOVE_USE_INDEX2";
    public const string OBTAIN_GLOVE_USE_INDEX3 = "OBTAIN_GLOVE_USE_INDEX3";

    public const string OBTAIN_CAPE = "OBTAIN_CAPE";
    public const string OBTAIN_CAPE_LENGTH = "OBTAIN_CAPE_LENGTH";
    public const string OBTAIN_CAPE_USE_INDEX = "OBTAIN_CAPE_USE_INDEX";
    public const string OBTAIN_CAPE_USE_INDEX2 = "OBTAIN_CAPE_USE_INDEX2";
    public const string OBTAIN_CAPE_USE_INDEX3 = "OBTAIN_CAPE_USE_INDEX3";

    public const string OBTAIN_PET = "PET_DATA";
    public const string OBTAIN_PET_LENGTH = "OBTAIN_PET_LENGTH";
    public const string OBTAIN_PET_USE_INDEX = "PET_USE_INDEX";
    public const string OBTAIN_PET_USE_INDEX2 = "PET_USE_INDEX2";
    public const string OBTAIN_PET_USE_INDEX3 = "PET_USE_INDEX3";
    

    public const string DAMAGE_LEVEL = "DAMAGE_LEVEL";
    public const string ATTACK_SPEED_LEVEL = "ATTACK_SPEED_LEVEL";
    public const string CRITICAL_RATE_LEVEL = "CRITICAL_RATE_LEVEL";
    public const string CRITICAL_DAMAGE_LEVEL = "CRITICAL_DAMAGE_LEVEL";
    public const string COIN_PLUS_LEVEL = "COIN_PLUS_LEVEL";
    public const string RESET_NEED_COIN = "RESET_NEED_COIN";
    public const string RESET_COUNT = "RESET_COUNT";

    public const string UNLOCK_LEVEL = "UNLOCK_LEVEL";

    public const string USE_SKILL = "USE_SKILL";
    public const string USE_SKILL2 = "USE_SKILL2";
    public const string USE_SKILL3 = "USE_SKILL3";
    public const string USE_SKILL_INDEX = "USE_SKILL_INDEX";
    /// <summary>
    /// An int count of 5, not a string key like its neighbours.
    /// </summary>
    public const int USE_SKILL_LENGTH = 5;
    /// <summary>
    /// SKILL_LEVEL and SKILL_REINFORCE_LEVEL carry a CONST_ prefix in their values that their names
    /// lack.
    /// </summary>
    public const string SKILL_LEVEL = "CONST_SKILL_LEVEL";
    public const string SKILL_REINFORCE_LEVEL = "CONST_SKILL_REINFORCE_LEVEL";

    public const string COUPON = "COUPON";
    public const string STORY_SCORE = "STORY_SCORE";
    public const string CHALLENGE_RANK = "CHALLENGE_RANK";
    public const string TOTAL_USER_NUMBER = "TOTAL_USER_NUMBER";
    public const string STORY_RANK = "STORY_RANK";
    public const float SUBMIT_DELAY = 0.5f;

    #endregion

    #region 로컬저장
    public const string SOUND_ON = "SOUND_ON";
    public const string VIBRATE_ON = "VIBRATE_ON";

    public const string SKILL_DATA = "SKILL_DATA";
    /// <summary>
    /// Stored under SKILL_RATING_DATA rather than a REINFORCE name; the value is the key used.
    /// </summary>
    public const string SKILL_REINFORCE_DATA = "SKILL_RATING_DATA";
    public const string SKILL_UNLOCK_LEVEL = "SKILL_UNLOCK_LEVEL";
    public const string BUY_CASH = "BUY_CASH";
    public const string BUY_MASKTOKEN = "BUY_MASKTOKEN";

    public const string BUY_MONEY = "MONEY";

    public const string PACKAGE_INDEX = "PACKAGE_INDEX";
    public const string PACKAGE_START_AT_INDEX = "PACKAGE_START_AT_INDEX";

    public const string CHALLENGE_CURRENT_LEVEL = "CHALLENGE_CURRENT_LEVEL";
    public const string CHALLENGE_BEST_LEVEL = "CHALLENGE_BEST_LEVEL";
    #endregion

    public const string NICKNAME = "nickname";
    public const string DECK_INDEX = "deckIndex";

    public const int CHALLENGE_MAX_LEVEL = 300;

    public const int LEVEL_POINT = 4;

    public const string CURRENT_EXP = "CURRENT_EXP";

    /// <summary>
    /// 30 is three times STORY_COUNT but is written as its own literal, so changing STORY_COUNT
    /// does not change it.
    /// </summary>
    public const int STORY_COUNT_WITH_DIFFICULTY = 30;
    public const int STORY_COUNT = 10;

    /// <summary>
    /// In seconds: DAY is 86,400, HOUR is 3,600 and MINUTE is 60, all worked out at compile time.
    /// </summary>
    public const int DAY = 60 * 60 * 24;
    public const int HOUR = 60 * 60;
    public const int MINUTE = 60;
    
    /// <summary>
    /// Ten minutes in seconds: 10 × 60 = 600.
    /// </summary>
    public const int ADS_BOOST_DURATION_SECONDS = MINUTE * 10;

    public const string TUTORIAL_GET_POINT = "TUTORIAL_GET_POINT";
    public const string TUTORIAL_GET_SKILL = "TUTORIAL_GET_SKILL";
    /// <summary>
    /// Both TUTORIAL_*_HELP values are spelled TUITORIAL, and the MAIN one ends in an underscore;
    /// the value as written is what gets matched.
    /// </summary>
    public const string TUTORIAL_MAIN_HELP = "TUITORIAL_MAIN_";
    public const string TUTORIAL_MENU_HELP = "TUITORIAL_MENU_HELP";

    public const string OBTAIN_BOX = "OBTAIN_BOX";
    public const int OBTAIN_BOX_MAX = 5;
    /// <summary>
    /// The NEED_* and REWARD_* values are camelCase field names, unlike the upper-case keys
    /// elsewhere.
    /// </summary>
    public const string NEED_CASH = "needCash";
    public const string NEED_COIN = "needCoin";
    public const string NEED_TOKEN = "needToken";

    public const string NEED_POINT = "needPoint";
    public const string REWARD_CASH = "rewardCash";
    public const string REWARD_EXP = "rewardExp";
    public const string REWARD_TOKEN = "rewardToken";
    public const string REWARD_COIN = "rewardCoin";

    /// <summary>
    /// QUEST_LEVEL and QUEST_LEVEL_KEY differ in their values, questLevel versus QUEST_LEVEL, so
    /// they are distinct keys.
    /// </summary>
    public const string QUEST_LEVEL = "questLevel";
    public const string QUEST_LEVEL_KEY = "QUEST_LEVEL";
    public const string QUEST_TYPE = "questType";

    public const string SUM_OPEN_BOX_COUNT = "SUM_OPEN_BOX_COUNT";

    public const string BOX_CHALLENGE_LEVEL = "BOX_CHALLENGE_LEVEL";

    public const string BOX_LEVEL = "BOX_LEVEL";
    public const string BOX_GRADE = "BOX_GRADE";
    public const string BOX_OPEN_TIME = "BOX_OPEN_TIME";

    /// <summary>
    /// A message string rather than a key or a path.
    /// </summary>
    public const string REVIEW_COMENT = "좋은 리뷰는 힘든 개발자도 춤추게 만듭니다.리뷰 응원 부탁드립니다!";
    /// <summary>
    /// ForceUpdate opens the same store link from its own literal, so editing one does not update
    /// the other.
    /// </summary>
    public const string REVIEW_URL = "market://details?id=com.synorio.crashwall";
    #region 애드콜로니
    /// <summary>
    /// PrevShowAdsDayKey and AutoUsedSkillIndexKey use PascalCase names unlike the rest of the
    /// class; their values are ordinary keys.
    /// </summary>
    public const string PrevShowAdsDayKey = "PrevAdsShowDay";
    public const string SHOWADSCOUNT = "ads_today_show_count";
    #endregion

    public const string AutoUsedSkillIndexKey = "AutoUsedSkillIndex";

	public const string HITEFFECT = "_FlashAmount";
}
