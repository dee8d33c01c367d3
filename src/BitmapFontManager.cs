/*
 * A persistent singleton loads the white and red digit sprite sheets from Resources. It joins
 * three sheets of each colour into one list, in sheet order. GetWhiteSprite and GetRedSprite
 * offset the requested index by LocalizeManager's bitmapFontNum, so each locale reads its own
 * slice of the combined list. Any index past the end is clamped to the last sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class BitmapFontManager : MonoBehaviour
{
    static BitmapFontManager instance;
    public static BitmapFontManager Instance => instance;

    public List<Sprite> whiteNumberSprites;
    public List<Sprite> redNumberSprites;

    public Sprite[] whiteNumberSprites1;
    public Sprite[] redNumberSprites1;
    public Sprite[] whiteNumberSprites2;
    public Sprite[] redNumberSprites2;
    public Sprite[] whiteNumberSprites3;
    public Sprite[] redNumberSprites3;

    #region Awake, Singleton
    void Awake()
    {
        // Duplicates created by reloaded scenes destroy themselves, and the first instance
        // survives through DontDestroyOnLoad.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        whiteNumberSprites1 = Resources.LoadAll<Sprite>("ver18/df0_0");
        whiteNumberSprites2 = Resources.LoadAll<Sprite>("ver18/df0_1");
        whiteNumberSprites3 = Resources.LoadAll<Sprite>("ver18/df0_2");
        // The lists are only appended to, so any entries already set in the inspector shift every
        // later index.
        foreach (var sprite in whiteNumberSprites1)
        {
            whiteNumberSprites.Add(sprite);
        }
        foreach (var sprite in whiteNumberSprites2)
        {
            whiteNumberSprites.Add(sprite);
        }
        foreach (var sprite in whiteNumberSprites3)
        {
            whiteNumberSprites.Add(sprite);
        }

        redNumberSprites1 = Resources.LoadAll<Sprite>("ver18/df1_0");
        redNumberSprites2 = Resources.LoadAll<Sprite>("ver18/df1_1");
        redNumberSprites3 = Resources.LoadAll<Sprite>("ver18/df1_2");
        foreach (var sprite in redNumberSprites1)
        {
            redNumberSprites.Add(sprite);
        }
        foreach (var sprite in redNumberSprites2)
        {
            redNumberSprites.Add(sprite);
        }
        foreach (var sprite in redNumberSprites3)
        {
            redNumberSprites.Add(sprite);
        }

        DontDestroyOnLoad(gameObject);
    }
    #endregion Awake, Singleton

    public Sprite GetWhiteSprite(int index)
    {
        // Example: an offset of 20 and index 3 read entry 23. If the list holds only 20 sprites,
        // entry 19 is returned instead.
        int newIndex = LocalizeManager.instance.bitmapFontNum + index;

        if (newIndex >= whiteNumberSprites.Count)
        {
            return whiteNumberSprites[whiteNumberSprites.Count - 1];
        }
        else
        {
            return whiteNumberSprites[newIndex];
        }
    }

    public Sprite GetRedSprite(int index)
    {
        int newIndex = LocalizeManager.instance.bitmapFontNum + index;

        if (newIndex >= redNumberSprites.Count)
        {
            return redNumberSprites[redNumberSprites.Count - 1];
        }
        else
        {
            return redNumberSprites[newIndex];
        }
    }
}
