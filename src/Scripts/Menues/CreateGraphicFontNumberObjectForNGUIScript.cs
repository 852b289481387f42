/*
 * Shows a non-negative whole number as a row of NGUI sprites, one per digit. Each sprite name is
 * the header followed by the digit in two places, so 7 becomes header plus 07. Setting either
 * value property clamps negatives to 0 and calls CheckAndSetNumber. That method grows the sprite
 * list through CreateObject as needed and never shrinks it. Awake creates viewDigit sprites and
 * then draws the serialized number. In right pivot mode the lowest digit sits at x 0 and higher
 * digits extend left; in left pivot mode the highest digit sits at x 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲーム用数字表示クラス
/// </summary>

public class CreateGraphicFontNumberObjectForNGUIScript : MonoBehaviour
{
    [SerializeField]
    GameObject NumberSprite;
    [SerializeField]
    string spriteNameHeader;
    [SerializeField]
    long number;
    [SerializeField]
    bool isPivotLeft;
    [SerializeField]
    int viewDigit = 1;
    [SerializeField]
    float IntervalOfNumber=35;
    [SerializeField]
    bool isHideZero = true;
    [SerializeField]
    List<UISprite> numberSpriteList = new List<UISprite>();

    /// <summary>
    /// 表示する数字
    /// </summary>
    public int ValueForInt
    {
        // The cast to int wraps values above int.MaxValue.
        get { return (int)number; }
        set
        {
            number = value;
            if (number < 0)
            {
                number = 0;
            }
            CheckAndSetNumber(number);
        }
    }
    /// <summary>
    /// 表示する数字
    /// </summary>
    public long ValueForLong
    {
        get { return number; }
        set
        {
            number = value;
            if (number < 0)
            {
                number = 0;
            }
            CheckAndSetNumber(number);
        }
    }

    public string SpriteNameHeader
    {
        get { return spriteNameHeader; }
        set
        {
            spriteNameHeader = value;
            // Reassigning the current number redraws every digit with the new header.
            ValueForLong = number;
        }
    }
    /// <summary>
    /// 数字オブジェクト生成
    /// </summary>
    /// <param name="dizit">桁数</param>
    void CreateObject(int dizit)
    {
        // Sprites are only ever added: a count at or below the list size does nothing. A new
        // sprite's x is its index times IntervalOfNumber; with 35, index 2 sits at -70 in right
        // pivot mode and at 70 in left pivot mode.
        int diffNumberSpriteCount = dizit - numberSpriteList.Count;
        int addindex = numberSpriteList.Count;
        if (0 < diffNumberSpriteCount)
        {
            for (int i = addindex; i < dizit; i++)
            {
                GameObject numberSpriteObject = Instantiate(NumberSprite) as GameObject;
                numberSpriteObject.name = numberSpriteList.Count.ToString();
                numberSpriteObject.transform.parent = transform;
                if (!isPivotLeft)
                {
                    numberSpriteObject.transform.localPosition = new Vector3(-numberSpriteList.Count * IntervalOfNumber, 0, 0);
                }
                else
                {
                    numberSpriteObject.transform.localPosition = new Vector3(numberSpriteList.Count * IntervalOfNumber, 0, 0);
                }
                numberSpriteObject.transform.localScale = Vector3.one;
                numberSpriteObject.transform.localRotation = Quaternion.identity;
                numberSpriteList.Add(numberSpriteObject.GetComponent<UISprite>());
            }
        }
    }
    /// <summary>
    /// 数字処理
    /// </summary>
    /// <param name="value">表示する数字</param>
    void CheckAndSetNumber(long value)
    {
        bool flag = true;
        if (!isPivotLeft)
        {
            int i = 0;
            long num = number;
            while (flag)
            {
                CreateObject(i + 1);
                long numParts = num % 10;
                // Digits are written from the lowest up, so sprite i holds the 10^i place; for
                // example 305 sets sprites 0, 1 and 2 to header plus 05, 00 and 03.
                numberSpriteList[i].spriteName = spriteNameHeader + numParts.ToString("D2");
                numberSpriteList[i].MakePixelPerfect();
                num /= 10;

                i += 1;

                if (num == 0)
                {
                    flag = false;
                    break;
                }
            }
            // Sprites beyond the value's digits are set to zero, so a wider list shows leading
            // zeros.
            for (int n = i; n < numberSpriteList.Count; n++)
            {
                numberSpriteList[n].spriteName = spriteNameHeader + ((int)0).ToString("D2");
                numberSpriteList[n].MakePixelPerfect();
            }
            if (isHideZero)
            {
                bool bfrag = true;
                // Walking down from the top sprite, zero digits are hidden until the first nonzero
                // one. Index 0 is never visited, so the value 0 still shows one digit. For
                // example, with 5 sprites and the value 305, sprites 4 and 3 are hidden.
                for (int index = numberSpriteList.Count - 1; index > 0; index--)
                {
                    bool bSetActive = true;
                    if (bfrag)
                    {
                        if (numberSpriteList[index].spriteName == spriteNameHeader + "00")
                        {
                            bSetActive = false;
                        }
                        else
                        {
                            bfrag = false;
                        }
                    }
                    numberSpriteList[index].gameObject.SetActive(bSetActive);
                }
            }
        }
        else
        {
            int i = 0;
            long num = number;
            // The digit count comes from the decimal string, so 305 gives 3, and the list is grown
            // to that size.
            int ntextCount = number.ToString().Length;

            while (flag)
            {
                CreateObject(ntextCount);
                long numParts = num % 10;

                int spriteIndex = (ntextCount - (i + 1));

                numberSpriteList[spriteIndex].spriteName = spriteNameHeader + numParts.ToString("D2");
                numberSpriteList[spriteIndex].MakePixelPerfect();
                num /= 10;

                i += 1;

                if (num == 0)
                {
                    flag = false;
                    break;
                }
            }
            // Only the first ntextCount sprites are shown, so left pivot mode never shows leading
            // zeros, and sprites left over from longer earlier values are hidden.
            for (int n = 0; n < numberSpriteList.Count; n++)
            {
                if (n < ntextCount)
                {
                    numberSpriteList[n].gameObject.SetActive(true);
                }
                else
                {
                    numberSpriteList[n].gameObject.SetActive(false);
                }
            }
        }
    }

    void Awake()
    {
        // These viewDigit sprites set the minimum width in right pivot mode.
        CreateObject(viewDigit);
        ValueForLong = number;
    }
}
