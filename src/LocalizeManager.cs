/*
 * Loads translation tables for five languages from text resources, picks the display language, and
 * turns large numbers into short text with a unit for each power of 10,000. One instance survives
 * scene loads. Other scripts read instance.currentLanguage and GetString, so they depend on Start
 * here having run, which languageSettingComplete marks at its end.
 */
using System.Collections.Generic;
using UnityEngine;
using ScottGarland;

public class LocalizeManager : MonoBehaviour
{
    #region 싱글톤 관련
    public static LocalizeManager instance;

    /// <summary>
    /// The first instance becomes the shared one. Any later copy destroys its own GameObject at
    /// once.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

    }
    #endregion

    public SystemLanguage baseLanguage = SystemLanguage.English;

    public SystemLanguage currentLanguage = SystemLanguage.English;

    public Dictionary<SystemLanguage, Dictionary<int, string>> languageDic;

    /// <summary>
    /// 언어별 폰트에 적용할 때 사용.
    /// </summary>
    [HideInInspector]
    public int bitmapFontNum = 10;

    public bool languageSettingComplete = false;

    void Start ()
    {
        languageDic = new Dictionary<SystemLanguage, Dictionary<int, string>>();

        AddLanguage(SystemLanguage.Korean);
        AddLanguage(SystemLanguage.Japanese);
        AddLanguage(SystemLanguage.English);
        AddLanguage(SystemLanguage.ChineseSimplified);
        AddLanguage(SystemLanguage.ChineseTraditional);


        // The system language is used when its table was loaded. Otherwise baseLanguage is used.
        if (languageDic.ContainsKey(Application.systemLanguage))
        {
            currentLanguage = Application.systemLanguage;
        }
        else
        {
            currentLanguage = baseLanguage;
        }

        if (languageDic.ContainsKey(SystemLanguage.ChineseSimplified))
        {
            // The generic Chinese system language has no table of its own, so it is mapped to
            // Simplified Chinese.
            if (Application.systemLanguage.Equals(SystemLanguage.Chinese))
            {
                if (!Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional))
                {
                    currentLanguage = SystemLanguage.ChineseSimplified;
                }
            }
        }

        // Korean sets the font number to 32, and every other language to 10.
        switch (currentLanguage)
        {
            case SystemLanguage.Korean:
                bitmapFontNum = 32;
                break;
            default:
                bitmapFontNum = 10;
                break;
        }

        languageSettingComplete = true;
    }

    /// <summary>
    /// Reads the resource named GlobalData_ followed by the language name and keys each line by its
    /// zero-based line number. Empty lines are only logged, so the keys have gaps but still match
    /// line numbers. A missing resource makes loadText null, and reading its text then throws.
    /// </summary>
    private void AddLanguage(SystemLanguage language)
    {
        TextAsset loadText = Resources.Load<TextAsset>("GlobalData_" + language.ToString());

        string[] languageStrArray = loadText.text.Split(new char[] { '\n' });

        Dictionary<int, string> translateDic = new Dictionary<int, string>();
        for(int i = 0; i < languageStrArray.Length; i++)
        {
            if(languageStrArray[i].Equals(string.Empty))
            {
                Debug.Log(i + " : " + languageStrArray[i]);
            }
            else
            {
                // A literal backslash-n in the file becomes a real line break.
                if (languageStrArray[i].Contains("\\n"))
                {
                    languageStrArray[i] = languageStrArray[i].Replace("\\n", "\n");
                }
                translateDic.Add(i, languageStrArray[i]);
            }
        }

        // A language added twice keeps its first table.
        if (!languageDic.ContainsKey(language))
        {
            languageDic.Add(language, translateDic);
        }
    }

    /// <summary>
    /// Looks up the current language's table. A missing index throws KeyNotFoundException.
    /// </summary>
    public string GetString(int index)
    {
        return languageDic[currentLanguage][index];
    }

    public string GetString(SystemLanguage language, int index)
    {
        return languageDic[language][index];
    }

    public readonly static string[] koreanUnit = new string[]{ string.Empty, "만", "억", "조", "경", "해", "자", "양", "구", "간",
                                        "정", "재", "극", "축", "인", "묘", "진", "사", "오", "미",
                                        "신", "유", "술"};

    public readonly static string[] englishUnit = new string[]{ string.Empty, "A", "B", "C", "D", "E", "F", "G", "H", "I",
                                       "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S",
                                       "T", "U", "V"};

    /// <summary>
    /// Each unit step is a factor of 10,000.
    /// </summary>
    public static BigInteger bigDEff = new BigInteger(10000);

    public static string GetNumText(long num)
    {
        return GetNumText((float)num);
    }

    /// <summary>
    /// Divides by 10,000 while the result stays at least 1, counting the steps to pick a unit. For
    /// example, 123456789 gives 12345.68 and then 1.2345, stops at i = 2, and prints "1.23" with
    /// unit 2. The "####.##" format drops a leading zero, so 0.5 prints as ".5". A negative value
    /// stops at once and gets no unit.
    /// </summary>
    public static string GetNumText(float num)
    {
        //0자리 무시
        if (num == 0)
        {
            return "0";
        }

        // Infinity is replaced by float.MaxValue so the unit loop ends on a finite value.
        if(float.IsInfinity(num))
        {
            num = float.MaxValue;
        }

        int i = 0;
        float deff = 0.0001f;

        //숫자/10000, 숫자/ 10000, 1의 자리까지 출력
        for (i = 0; i < koreanUnit.Length; i++)
        {
            if (num * deff < 1.0f)
            {
                break;
            }

            num *= deff;
        }

        switch(instance.currentLanguage)
        {
            case SystemLanguage.Korean:
                return string.Format("{0}{1}", num.ToString("####.##"), LocalizeManager.koreanUnit[i]);
            default:
                return string.Format("{0}{1}", num.ToString("####.##"), LocalizeManager.englishUnit[i]);
        }
    }

    /// <summary>
    /// Keeps the integer part plus two digits taken from the last 10,000 that was divided away. For
    /// example, 123456789 gives num 12345 with remain 67, then num 1 with remain 23, so the result
    /// is "1.23" with unit 2. A value below 10,000 gets ".00" and no unit.
    /// </summary>
    public static string GetNumText(BigInteger num)
    {
        //0자리 무시
        if (num.CompareTo(BigInteger.zero) == 0)
        {
            return "0";
        }

        int i = 0;

        BigInteger remain = BigInteger.zero;

        //숫자/10000, 숫자/ 10000, 1의 자리까지 출력
        // The last unit takes whatever is left, so i never passes the end of the unit arrays.
        for (i = 0; i < koreanUnit.Length - 1; i++)
        {
            if (BigInteger.Divide(num, bigDEff).CompareTo(BigInteger.one) == -1)
            {
                break;
            }

            remain = BigInteger.Modulus(num, bigDEff);
            remain = BigInteger.Divide(remain, BigInteger.hundred);
            num = BigInteger.Divide(num, bigDEff);
        }

        i = Mathf.Clamp(i, 0, LocalizeManager.koreanUnit.Length);

        // A single digit is padded with a zero, so 10500 gives remain 5 and prints "1.05" with
        // unit 1.
        string remainStr = remain.ToString().Length > 1 ? remain.ToString() : string.Format("{0}{1}", 0, remain.ToString());

        switch (instance.currentLanguage)
        {
            case SystemLanguage.Korean:
                return string.Format("{0}.{1}{2}", num.ToString(), remainStr, LocalizeManager.koreanUnit[i]);
            default:
                return string.Format("{0}.{1}{2}", num.ToString(), remainStr, LocalizeManager.englishUnit[i]);
        }
    }

    public void LanguageChange(string langugageStr)
    {

    }

}
