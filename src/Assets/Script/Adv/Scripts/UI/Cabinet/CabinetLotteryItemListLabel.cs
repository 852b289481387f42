/*
 * Fills one stage's prize panel with a stage heading, a rainbow-prize note when the stage number
 * is 5, and gold, silver and consolation labels. Each prize label's text is its title followed by
 * one prize name per line. The three prize labels stack downward: each is placed at the previous
 * label's y minus that label's NGUI widget height minus a 30-unit gap, so each placement depends
 * on the label above it. Positions are set only when a label goes from inactive to active, and a
 * null list hides its label instead.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 抽選景品一覧：ラベル
/// </summary>
public class GetLotteryItemListLabel : MonoBehaviour
{
    [SerializeField]
    private UILabel stageNoLabel;
    [SerializeField]
    private UILabel goldItemLabel;
    [SerializeField]
    private UILabel silverItemLabel;
    [SerializeField]
    private UILabel normalItemLabel;
    [SerializeField]
    private UILabel specialItemLable;

    /// <summary>
    /// Top slot (y = 140) for the first visible label; the labels below it are laid out downward
    /// from here.
    /// </summary>
    private readonly Vector3 START_POS = new Vector3(0f,140f,0f);
    /// <summary>
    /// Only the y component is read, as the gap between stacked labels.
    /// </summary>
    private readonly Vector3 SPACE = new Vector3(0f,30f,0f);

    const string STAGE_NO_TITLE = "【ステージ{0}】";
    const string GOLD_ITEM_TITLE = "金賞";
    const string SILVER_ITEM_TITLE = "銀賞";
    const string NORMAL_ITEM_TITLE = "お楽しみ賞";
    const string LINE_FEED_CODE = "\n";
    const string SPECIAL_ITEM_TITLE = "虹賞";
    const string SPECIAL_ITEM_CONTENT = "ミニゲームトップ画面の【景品】参照";

    /// <summary>
    /// ラベルセット
    /// </summary>
    /// <param name="no">ステージ番号</param>
    /// <param name="gold">金賞の景品名</param>
    /// <param name="silver">銀賞の景品名</param>
    /// <param name="normal">お楽しみ賞の景品名</param>
    public void SetLabel(
        int no,
        List<string> gold,
        List<string> silver,
        List<string> normal)
    {
        //ステージラベル
        stageNoLabel.text = string.Format(STAGE_NO_TITLE, no.ToString());

        //虹賞
        if (no == 5)
        {
            // The rainbow label is moved to the top only when it is first switched on; if it is
            // already shown, it keeps its position on later calls.
            if (specialItemLable.gameObject.activeSelf == false)
            {
                specialItemLable.gameObject.SetActive(true);
                specialItemLable.gameObject.transform.localPosition = START_POS;
            }
            specialItemLable.text = SPECIAL_ITEM_TITLE + LINE_FEED_CODE + SPECIAL_ITEM_CONTENT;
        }

        //金賞
        if (gold != null)
        {
            //初回表示
            if (goldItemLabel.gameObject.activeSelf == false)
            {
                goldItemLabel.gameObject.SetActive(true);

                //虹賞がない場合
                if (no < 5)
                {
                    goldItemLabel.gameObject.transform.localPosition = START_POS;
                }
                //虹賞が表示中の場合
                else
                {
                    // For stage numbers of 5 and above, gold goes below the rainbow label. For
                    // example, a rainbow label at y 140 with height 60 puts gold at 140 - 60 - 30
                    // = 50.
                    Vector3 pos;
                    pos = new Vector3
                        (0, 
                         specialItemLable.gameObject.transform.localPosition.y -
                         specialItemLable.GetComponent<UIWidget>().localSize.y -
                         SPACE.y, 
                         0
                        );
                    goldItemLabel.gameObject.transform.localPosition = pos;
                }
            }
            // Text is rebuilt from the title on every call, so an empty list leaves just the title
            // line.
            goldItemLabel.text = GOLD_ITEM_TITLE;

            for (int i = 0; i < gold.Count; i++)
            {
                goldItemLabel.text += LINE_FEED_CODE + gold[i];
            }  
        }
        //アクティブなら非アクティブに
        else if (goldItemLabel.gameObject.activeSelf == true)
        {
            goldItemLabel.gameObject.SetActive(false);
        }

        //銀賞
        if (silver != null)
        {
            //初回表示
            if (silverItemLabel.gameObject.activeSelf == false)
            {
                // Silver is placed from gold's current position and height, read even when gold
                // was hidden in this call.
                silverItemLabel.gameObject.SetActive(true);
                Vector3 pos;
                pos = new Vector3
                    (0, 
                     goldItemLabel.gameObject.transform.localPosition.y - 
                     goldItemLabel.GetComponent<UIWidget>().localSize.y - 
                     SPACE.y, 
                     0
                    );
                silverItemLabel.gameObject.transform.localPosition = pos;
            }
            silverItemLabel.text = SILVER_ITEM_TITLE;

            for (int i = 0; i < silver.Count; i++)
            {
                silverItemLabel.text += LINE_FEED_CODE + silver[i];
            }
        }
        //アクティブなら非アクティブに
        else if (silverItemLabel.gameObject.activeSelf == true)
        {
            silverItemLabel.gameObject.SetActive(false);
        }

        //ノーマル
        if (normal != null)
        {
            //初回表示
            if (normalItemLabel.gameObject.activeSelf == false)
            {
                // Same stacking rule as silver, anchored on the silver label.
                normalItemLabel.gameObject.SetActive(true);
                Vector3 pos;
                pos = new Vector3
                    (0, 
                     silverItemLabel.gameObject.transform.localPosition.y -
                     silverItemLabel.GetComponent<UIWidget>().localSize.y - 
                     SPACE.y, 
                     0
                    );
                normalItemLabel.gameObject.transform.localPosition = pos;
            }

            normalItemLabel.text = NORMAL_ITEM_TITLE;

            for (int i = 0; i < normal.Count; i++)
            {
                normalItemLabel.text += LINE_FEED_CODE + normal[i];
            }
        }
        //アクティブなら非アクティブに
        else if (normalItemLabel.gameObject.activeSelf == true)
        {
            normalItemLabel.gameObject.SetActive(false);
        }
    }

}
