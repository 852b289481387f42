/*
 * Shows the player's coin purchase history in two windows: a paged list of year-month buttons, and
 * a detail view for one month. OpenWindowCoinBuyHistory requests the history from the server.
 * SetJsonCoinBuyHistoryDate then stores the paid and free history objects, merges their month keys
 * into listCoinHistoryDate and calls SetCoinBuyHistoryDate, which rebuilds the buttons for the
 * current page, twelve per page. Tapping a button runs CreateCoinHistoryDetail, which interleaves
 * that month's paid and free entries by date string, two per grid line, and loads a coin icon for
 * each entry. The detail view reads both stored histories, so it depends on a successful history
 * request.
 */
using GameManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a ResourceLoadForWWWScript on the same GameObject, used to load each entry's coin icon.
/// </summary>
public class Scene_MyRoomCoinBuyHistoryScript : MonoBehaviour
{

    #region 定数

    /// <summary>
    /// フォーマット：コイン購入履歴月.
    /// </summary>
    private const string FORMAT_COIN_BUY_HISTORY_DATE = "{0}年{1}月";

    /// <summary>
    /// フォーマット：コイン数.
    /// </summary>
    private const string FORMAT_COIN_COUNT = "{0}枚";

    /// <summary>
    /// フォーマット：コイン数(合計).
    /// </summary>
    private const string FORMAT_COIN_COUNT_TOTAL = "{0}コイン";

    /// <summary>
    /// コインの種類.
    /// </summary>
    private enum CoinKind
    {
        /// <summary>
        /// 有料コイン.
        /// </summary>
        Pay,

        /// <summary>
        /// 無料コイン.
        /// </summary>
        Free
    }

    /// <summary>
    /// コイン種名(有料).
    /// </summary>
    private const string COIN_KIND_NAME_PAY = "有料コイン";

    /// <summary>
    /// コイン種名(無料).
    /// </summary>
    private const string COIN_KIND_NAME_FREE = "無料コイン";

    /// <summary>
    /// コインキー（アイテム）(有料).
    /// </summary>
    private const string ITEM_KEY_COIN_PAY = "itm_z002";

    /// <summary>
    /// コインキー（アイテム）(無料).
    /// </summary>
    private const string ITEM_KEY_COIN_FREE = "itm_z001";

    /// <summary>
    /// コールバック：選択したコインの購入履歴年月.
    /// </summary>
    private const string METHOD_ON_CLICK_BUTTON_COIN_HISTORY_DATE = "OnClickButtonCoinHistoryDate";

    /// <summary>
    /// コールバック：ページ送りのリンク.
    /// </summary>
    private const string METHOD_ON_CLICK_PAGING_NO_COIN_HISTORY_DATE = "OnClickPagingNoCoinBuyHistoryDate";

    /// <summary>
    /// ページ.
    /// </summary>
    private const int DEFAULT_PAGE_NO_COIN_HISTORY_NOT_EXISTS = 0;

    /// <summary>
    /// ページ.
    /// </summary>
    private const int DEFAULT_PAGE_NO_COIN_HISTORY_EXISTS = 1;

    /// <summary>
    /// Prefix ＋ Itemの画像パス.
    /// </summary>
    private const string PREFIX_ITEM_TEXTURE_PATH = "/Resources/texture/";

    /// <summary>
    /// Prefix ＋ Itemの画像パス.
    /// </summary>
    private const string SUFFIX_ITEM_TEXTURE_PATH = ".png";

    /// <summary>
    /// １ページのリンク数.
    /// </summary>
    private const int ONE_PAGE_LINK_COUNT = 12;

    /// <summary>
    /// index:年.
    /// </summary>
    private const int INDEX_YEAR = 0;
    
    /// <summary>
    /// index:月.
    /// </summary>
    private const int INDEX_MONTH = 1;

    #endregion 定数

    #region インスペクタパラメータ

    /// <summary>
    /// プレファブ：年ボタン（複製して位置を調整する）.
    /// </summary>
    [SerializeField]
    private GameObject prefabButtonCoinBuyHistoryYears;

    /// <summary>
    /// 外枠：コイン購入履歴ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowCoinBuyHistory;

    /// <summary>
    /// 外枠：コイン購入履歴の詳細ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject windowCoinBuyHistoryDetail;

    /// <summary>
    /// 外枠：選択年月ボタン（※選択年月表示時の非表示処理用に作成）.
    /// </summary>
    [SerializeField]
    private GameObject buttonCloseCoinBuyHistoryWindow;

    /// <summary>
    /// スクロールビュー：年月表示グリッド.
    /// </summary>
    [SerializeField]
    private UIScrollView scrollViewCoinHistory;

    /// <summary>
    /// スクロールビュー：コイン最新出力ページ.
    /// </summary>
    [SerializeField]
    private UIScrollView uiScrollViewCoinHistoryDetail;

    /// <summary>
    /// UIグリッド：年月.
    /// </summary>
    [SerializeField]
    private GameObject gridCoinHistoryDate;

    /// <summary>
    /// UIグリッド：年月明細.
    /// </summary>
    [SerializeField]
    private GameObject gridCoinHistoryDateDetail;

    /// <summary>
    /// UIグリッド：ライン.
    /// </summary>
    [SerializeField]
    private GameObject preFabGridLineCoinHistoryDetail;
    
    /// <summary>
    /// プレファブ：コイン取引履歴詳細ページ（取引明細明細.
    /// </summary>
    [SerializeField]
    private GameObject preFabCoinBuyHistoryDetail;

    /// <summary>
    /// UIグリッド：コイン最新出力ページ.
    /// </summary>
    [SerializeField]
    private GameObject rootGridCoinBuyHistoryDetail;

    /// <summary>
    /// ゲームオブジェクト：コインビューラベル.
    /// </summary>
    [SerializeField]
    private GameObject coinCount;

    /// <summary>
    /// プレファブ：ページリンク.
    /// </summary>
    [SerializeField]
    private GameObject prefabButtonPageLink;

    /// <summary>
    /// グリッド：ページ番号.
    /// </summary>
    [SerializeField]
    private GameObject gridPageNoCoinHistory;

    /// <summary>
    /// グリッド：コイン最新日付ページ送りリンク.
    /// </summary>
    [SerializeField]
    private GameObject gridPageNoCoinHistoryDetail;

    /// <summary>
    /// グリッド：コイン最新日付ページ送りリンク.
    /// </summary>
    [SerializeField]
    private GameObject gridPagingCoinHistoryDate;

    /// <summary>
    /// UIラベル：コイン履歴詳細タイトル.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelTitleCoinHistoryDetail;
    
    /// <summary>
    /// UIグリッド：ライン.
    /// </summary>
    [SerializeField]
    private GameObject prefabGridLine;

    /// <summary>
    /// UIラベル：コイン合計.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelCoinCountTotalPay;

    /// <summary>
    /// UIラベル：コイン合計.
    /// </summary>
    [SerializeField]
    private UILabel uiLabelCoinCountTotalFree;
    
    /// <summary>
    /// タッチブロック画像.
    /// </summary>
    [SerializeField]
    private GameObject touchBlockPanel;
    
    #endregion インスペクタパラメータ

    #region メンバ変数

    /// <summary>
    /// 現在ページ.
    /// </summary>
    private int pageNoCurrentCoinHistoryDate;
    
    /// <summary>
    /// min ページ.
    /// </summary>
    private int minPageCoinHistoryDate;
    
    /// <summary>
    /// max ページ.
    /// </summary>
    private int maxPageCoinHistoryDate;

    /// <summary>
    /// 年月情報リスト.
    /// </summary>
    private List<string> listCoinHistoryDate = new List<string>();

    /// <summary>
    /// コイン履歴JSON（有料）.
    /// </summary>
    private JSONObject jsonCoinHistoryPay;

    /// <summary>
    /// コイン履歴JSON（無料）.
    /// </summary>
    private JSONObject jsonCoinHistoryFree;

    /// <summary>
    /// 購入した日付一覧のゲームオブジェクト.
    /// </summary>
    private List<GameObject> listCoinHistoryDetail;

    /// <summary>
    /// ゲーム管理クラスのアタッチパス.
    /// </summary>
    private ResourceLoadForWWWScript resourceLoadForWWW;

    /// <summary>
    /// タスク対象年月.
    /// </summary>
    private string taskTargetYearsDate;

    #endregion メンバ変数

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
        // Caches the loader here; CreateCoinHistoryDetail fetches the component again before each
        // icon load, so icon loading does not depend on Start having run first.
        resourceLoadForWWW = GetComponent<ResourceLoadForWWWScript>();
    }

    /// <summary>
    /// 全ページ数を取得する.
    /// </summary>
    /// <param name="elementCount"></param>
    /// <returns></returns>
    private int GetAllPageCount(int elementCount, int onePageElementCount)
    {
        int allPageCount = 0;

        // Rounds up with integer division only: with 12 per page, 12 items give (11/12)+1 = 1
        // page, 13 give (12/12)+1 = 2, and 25 give 3.
        if (elementCount > 0)
        {
            allPageCount = ((elementCount - 1) / onePageElementCount) + 1;
        }
        else
        {
            // Zero items give 0 pages, which SetCoinBuyHistoryDate pairs with a minimum page of 0
            // so the clamped page is 0.
            allPageCount = (elementCount / onePageElementCount);
        }

        return allPageCount;
    }

    /// <summary>
    /// 指定年月のコイン購入明細を表示する.
    /// </summary>
    /// <param name="objButton"></param>
    private void SetCoinHistoryDetail(GameObject objButton)
    {
        // Swaps the list window for the detail window before the coroutine fills it; the old
        // detail rows are removed inside the coroutine, not here.
        windowCoinBuyHistory.SetActive(false);
        windowCoinBuyHistoryDetail.SetActive(true);
        // The title reuses the button's Years label, which CreateButtonCoinBuyHistoryDate already
        // formatted as year and month.
        uiLabelTitleCoinHistoryDetail.text = objButton.transform.FindChild("Years").GetComponent<UILabel>().text;

        // Started by name with a single argument; the button's CoinHistoryButtonScript carries the
        // raw month key that was stored on it in CreateButtonCoinBuyHistoryDate.
        StartCoroutine("CreateCoinHistoryDetail", objButton.GetComponent<CoinHistoryButtonScript>());
    }

    /// <summary>
    /// コイン購入明細エントリー作成.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateCoinHistoryDetail(CoinHistoryButtonScript coinHistoryButton)
    {
        // タッチブロック開始
        touchBlockPanel.SetActive(true);

        //すでに存在する、年月一覧エントリーを画面から物理的に削除
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(gridCoinHistoryDateDetail, true);

        // ラインオブジェクトのリスト
        List<GameObject> listGridLineCoinHistory = new List<GameObject>();

        // トータルのコイン消費数
        int totalCoinCountDetailPay = 0;
        // The paid and free totals are summed separately and are written to their labels only
        // after every entry has been built.
        int totalCoinCountDetailFree = 0;

        // Read positions into this month's paid and free arrays; each pass of the loop below
        // advances exactly one of them.
        int indexCoinPay = 0;
        int indexCoinFree = 0;

        // Counts the entries created so far; every even count opens a new grid line, so each line
        // holds at most two entries.
        int entryCount = 0;

        // プレファブから複製したゲームオブジェクトを一時退避させる【変数】
        GameObject objGridLine = null;

        // 各JSONオブジェクトの初期化
        JSONObject jsonCoinPay = null;
        // A history with no months skips the lookup and leaves that kind null, and the loop treats
        // a null kind as having no entries for this month.
        if (jsonCoinHistoryPay.Count > 0)
        {
            // コイン履歴JSON（有料）前にタッチした、ボタントピックから...
            jsonCoinPay = jsonCoinHistoryPay.GetField(coinHistoryButton.Date);
        }

        // 各JSONオブジェクトの初期化
        JSONObject jsonCoinFree = null;
        // Same lookup for free coins; one month can have both kinds, because month keys are merged
        // from both histories in SetJsonCoinBuyHistoryDate.
        if (jsonCoinHistoryFree.Count > 0)
        {
            // コイン履歴JSON（無料）前にタッチした、ボタントピックから...
            jsonCoinFree = jsonCoinHistoryFree.GetField(coinHistoryButton.Date);
        }

        // Merges the two per-month arrays, taking one entry per pass, until every kind that is
        // present is used up; if both kinds are null, no entry is made.
        while (true)
        {
            // 回り終わったら処理終了
            if (jsonCoinPay == null && jsonCoinFree == null)
            {
                // 以下の処理なし
                break;
            }
            else
            {
                // With both kinds present, the loop keeps going while either kind still has unread
                // entries.
                if (jsonCoinPay != null && jsonCoinFree != null)
                {
                    if (indexCoinPay >= jsonCoinPay.Count && indexCoinFree >= jsonCoinFree.Count)
                    {
                        // 以下の処理なし
                        break;
                    }
                }
                else if (jsonCoinPay != null && jsonCoinFree == null)
                {
                    // Only paid entries are present for this month, so the loop stops when their
                    // index reaches the end.
                    if (indexCoinPay >= jsonCoinPay.Count)
                    {
                        // 以下の処理なし
                        break;
                    }
                }
                else if (jsonCoinPay == null && jsonCoinFree != null)
                {
                    // Only free entries are present for this month, so the loop stops when their
                    // index reaches the end.
                    if (indexCoinFree >= jsonCoinFree.Count)
                    {
                        // 以下の処理なし
                        break;
                    }
                }
            }

            // A new line is made for the first entry and for every even-numbered one after it:
            // with 5 entries, the lines hold 2, 2 and 1.
            if (objGridLine == null || entryCount % 2 == 0)
            {
                // 無料コインは一時退避させたゲームオブジェクトを参照しない【変数】
                objGridLine = null;
                
                // プレファブからラインを複製
                objGridLine = Instantiate(prefabGridLine) as GameObject;
                // Parented under the detail grid, which was emptied at the start of this
                // coroutine, so only this month's lines remain in it.
                objGridLine.transform.parent = gridCoinHistoryDateDetail.transform;
                // Scale is reset after reparenting, so the line keeps its prefab size inside the
                // grid.
                objGridLine.transform.localScale = Vector3.one;
                // Collected for the activation and relayout pass that runs after the loop.
                listGridLineCoinHistory.Add(objGridLine);
            }

            // 存在をチェックするための、一時使いまわしオブジェクト
            JSONObject jsonTmpCoinPayHis = null;
            // The paid entry at the current position is read even when the free entry will be
            // chosen; only the side that is chosen has its index moved forward.
            if (jsonCoinPay != null)
            {
                // コインの購入履歴の明細JSON
                jsonTmpCoinPayHis = jsonCoinPay[indexCoinPay];
            }

            // 存在をチェックするための、一時使いまわしオブジェクト
            JSONObject jsonTmpCoinFreeHis = null;
            if (jsonCoinFree != null)
            {
                // コインの購入履歴の明細JSON
                jsonTmpCoinFreeHis = jsonCoinFree[indexCoinFree];
            }

            // 存在をチェックするための、一時使いまわしオブジェクト
            string strDateCoinPay = null;
            if (jsonTmpCoinPayHis != null)
            {
                // Dates are compared as plain strings, so the order is chronological only when
                // both kinds use the same fixed-width date format.
                strDateCoinPay = jsonTmpCoinPayHis.GetField("date").str;
            }

            // 存在をチェックするための、一時使いまわしオブジェクト
            string strDateCoinFree = null;
            if (jsonTmpCoinFreeHis != null)
            {
                // The free entry's date is read the same way, and stays null when there is no free
                // entry to compare.
                strDateCoinFree = jsonTmpCoinFreeHis.GetField("date").str;
            }

            // 画像パス
            string urlPath = null;

            // コイン数
            int coinCount = 0;
            
            // 現在のJSONが有料か、無料か（日付の早い順にする）
            int orderState = 0;
            // Picks which kind this pass uses. A positive string.Compare result means the paid
            // date sorts later, and the paid entry is taken; a negative result takes the free
            // entry; equal dates take the paid entry. For example, paid '2013-11-20' against free
            // '2013-11-05' is positive, so the paid entry comes first.
            if (strDateCoinPay != null && strDateCoinFree != null)
            {
                // 結果が 昇順：マイナス, 同じ：0, 降順：プラス
                orderState = string.Compare(strDateCoinPay, strDateCoinFree);
            }
            else
            {
                // When only one date is available, that side is taken: a missing free date forces
                // the paid entry, and a missing paid date forces the free entry.
                if (strDateCoinFree == null)
                {
                    orderState = 1;
                }
                else if (strDateCoinPay == null)
                {
                    orderState = -1;
                }
            }

            // 日付
            string setDate = null;
            
            // コインの種別
            string setCoinKind = null;

            // 降順ならば有料確認
            if (orderState > 0)
            {
                // 有効な購入履歴を手繰ったら、カウントアップする【変数】
                indexCoinPay++;
                // The icon path is built from the paid coin item key, giving
                // /Resources/texture/itm_z002.png, which ResourceLoadForWWWScript loads below.
                urlPath = PREFIX_ITEM_TEXTURE_PATH + ITEM_KEY_COIN_PAY + SUFFIX_ITEM_TEXTURE_PATH;
                // pay_coin arrives as a string; int.Parse throws FormatException if it is not an
                // integer.
                coinCount = int.Parse(jsonTmpCoinPayHis.GetField("pay_coin").str);
                setDate = strDateCoinPay;
                setCoinKind = COIN_KIND_NAME_PAY;
                // Adds to the paid total that is shown in uiLabelCoinCountTotalPay after the loop.
                totalCoinCountDetailPay += coinCount;
            }
            else if (orderState < 0)
            {
                // 有効な購入履歴を手繰ったら、カウントアップする【変数】
                indexCoinFree++;
                urlPath = PREFIX_ITEM_TEXTURE_PATH + ITEM_KEY_COIN_FREE + SUFFIX_ITEM_TEXTURE_PATH;
                // free_coin is read and parsed the same way as pay_coin, with the same
                // FormatException on a non-integer string.
                coinCount = int.Parse(jsonTmpCoinFreeHis.GetField("free_coin").str);
                setDate = strDateCoinFree;
                setCoinKind = COIN_KIND_NAME_FREE;
                // Adds to the free total that is shown in uiLabelCoinCountTotalFree after the
                // loop.
                totalCoinCountDetailFree += coinCount;
            }
            else
            {
                // 有効な購入履歴を手繰ったら、カウントアップする【変数】
                indexCoinPay++;
                // On equal dates the paid entry is used now; the free entry with the same date is
                // taken on a later pass, because its index did not move.
                urlPath = PREFIX_ITEM_TEXTURE_PATH + ITEM_KEY_COIN_PAY + SUFFIX_ITEM_TEXTURE_PATH;
                coinCount = int.Parse(jsonTmpCoinPayHis.GetField("pay_coin").str);
                setDate = strDateCoinPay;
                setCoinKind = COIN_KIND_NAME_PAY;
                totalCoinCountDetailPay += coinCount;
            }

            // プレファブから複製 * 明細を、ラインの配下に収める
            GameObject objCoinHistoryDetail = Instantiate(preFabCoinBuyHistoryDetail) as GameObject;
            // Each detail is placed under the current line, so the line's UIGrid positions it when
            // Reposition is called below.
            objCoinHistoryDetail.transform.parent = objGridLine.transform;
            objCoinHistoryDetail.transform.localScale = Vector3.one;

            // コインアイコンテクスチャ.
            UITexture uiTexCoin = objCoinHistoryDetail.transform.FindChild("Coin").GetComponent<UITexture>();

            // ゲーム管理クラスのアタッチパス.
            resourceLoadForWWW = gameObject.GetComponent<ResourceLoadForWWWScript>();
            // 指定パスのテクスチャをもらう
            resourceLoadForWWW.Load(urlPath);

            // 通信中である限り何もしないループ
            while (resourceLoadForWWW.IsAccess)
            {
                // Waits frame by frame for the icon load, so entries are built one at a time and
                // the touch block stays up until every icon has arrived.
                yield return 0;
            }

            // テクスチャをもらって、タスク対象のオブジェクトに挿入
            Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
            // The UITexture is sized to the loaded image's own pixel width and height.
            uiTexCoin.mainTexture = tex2dItem;
            uiTexCoin.width = tex2dItem.width;
            uiTexCoin.height = tex2dItem.height;

            // コインの種別
            objCoinHistoryDetail.transform.FindChild("Info/CoinKind").GetComponent<UILabel>().text = setCoinKind;
            
            // コイン数
            objCoinHistoryDetail.transform.FindChild("Info/CoinCount").GetComponent<UILabel>().text
                = string.Format(FORMAT_COIN_COUNT, coinCount);

            // 日付表記調整
            int searchIndex = setDate.IndexOf("-");
            // Rewrites the date for display by doubling the first hyphen so it can be told apart
            // from the others: '2013-11-05 10:20' becomes '2013--11-05 10:20', then '2013年11-05
            // 10:20', then '2013年11月05 10:20', and finally '2013年11月05日10:20'. A date with no
            // hyphen makes IndexOf return -1, and Insert then throws.
            setDate = setDate.Insert(searchIndex, "-");
            setDate = setDate.Replace("--", "年");
            setDate = setDate.Replace("-", "月");
            setDate = setDate.Replace(" ", "日");
            objCoinHistoryDetail.transform.FindChild("Info/Date").GetComponent<UILabel>().text = setDate;

            // ライン内の要素のUIグリッドを、再配置
            objGridLine.GetComponent<UIGrid>().Reposition();

            // Advanced only after the entry is placed, so the next even count opens a new line.
            entryCount++;
        }

        // After all entries exist, every detail under each line is activated and the line is
        // re-laid out; then the outer grid and the scroll view are reset.
        foreach (GameObject gridLineCoin in listGridLineCoinHistory)
        {
            // コインのライングリッドの子要素をオンにする
            for (int index = 0; index < gridLineCoin.transform.childCount; index++)
            {
                // 子要素アクティブ化
                gridLineCoin.transform.GetChild(index).gameObject.SetActive(true);
            }

            // 並び直し
            gridLineCoin.GetComponent<UIGrid>().Reposition();
        }

        // UIグリッド：コイン購入明細(総エントリーを参照して)並び直し
        gridCoinHistoryDateDetail.GetComponent<UIGrid>().Reposition();

        // コイン詳細をスクロールするUIスクロールビューの位置を初期化（これやらないとチラつく）
        uiScrollViewCoinHistoryDetail.ResetPosition();

        // コイン消費数表示
        uiLabelCoinCountTotalPay.text = string.Format(FORMAT_COIN_COUNT_TOTAL, totalCoinCountDetailPay);
        // Both totals cover only the entries built for this month; if the loop made no entries,
        // both labels show 0.
        uiLabelCoinCountTotalFree.text = string.Format(FORMAT_COIN_COUNT_TOTAL, totalCoinCountDetailFree);

        // タッチブロック終了
        touchBlockPanel.SetActive(false);
    }

    /// <summary>
    /// コイン購入年月表示ボタン作成　baseDate = "2013-11"
    /// </summary>
    public void CreateButtonCoinBuyHistoryDate(string baseDate)
    {
        // プレファブから年月ボタンを複製【変数】
        GameObject objButtonCoinBuyHistoryDate = Instantiate(prefabButtonCoinBuyHistoryYears) as GameObject;

        // 年月ボタンを、親について中に収める
        objButtonCoinBuyHistoryDate.transform.parent = gridCoinHistoryDate.transform;
        // Scale is reset after reparenting into the year-month grid, so the button keeps its
        // prefab size.
        objButtonCoinBuyHistoryDate.transform.localScale = Vector3.one;

        CoinHistoryButtonScript coinHistoryButton = objButtonCoinBuyHistoryDate.GetComponent<CoinHistoryButtonScript>();
        // The raw key, for example '2013-11', is stored on the button; CreateCoinHistoryDetail
        // uses it to look up that month in both histories.
        coinHistoryButton.Date = baseDate;

        // 年月の表記を変える
        char[] convertDate = { '-' };
        // Splits on hyphens: '2013-11' gives year '2013' and month '11', formatted as '2013年11月'.
        // A key without a hyphen has no month element, and indexing it throws. taskTargetYearsDate
        // is overwritten by each button, so after a rebuild it holds the last button's label.
        string[] arrDate = baseDate.Split(convertDate);
        taskTargetYearsDate = string.Format(FORMAT_COIN_BUY_HISTORY_DATE, arrDate[INDEX_YEAR], arrDate[INDEX_MONTH]);

        // 年月ラベル
        objButtonCoinBuyHistoryDate.transform.FindChild("Years").GetComponent<UILabel>().text = taskTargetYearsDate;

        // 年月ボタンを、ページ番号管理のイベントリスナーに登録する
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(objButtonCoinBuyHistoryDate, this, METHOD_ON_CLICK_BUTTON_COIN_HISTORY_DATE);
    }

    /// <summary>
    /// コイン取得履歴クローズボタンをタップ時.
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButtonCloseCoinHistoryDate(GameObject obj)
    {
        // Hides only the list window; the detail window is already hidden whenever the list is
        // showing, because each switch turns one window off and the other on.
        windowCoinBuyHistory.SetActive(false);

        // 効果音再生：キャンセル
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);

        // プロフィールヘッダを表示して、ボタンをタップ可能にする
        gameObject.SendMessage("EnableOtherMenuWindow");
    }

    /// <summary>
    /// コイン取得履歴詳細クローズボタンをタップ時.
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButtonCloseCoinHistoryDateDetail(GameObject obj)
    {
        // Returns to the list without rebuilding it; the buttons from the last page build are
        // still in place.
        windowCoinBuyHistoryDetail.SetActive(false);
        windowCoinBuyHistory.SetActive(true);

        // 効果音再生：キャンセル
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }
    
    /// <summary>
    /// ページ番号：年月ボタン.
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButtonCoinHistoryDate(GameObject obj)
    {
        // 効果音再生：コイン購入履歴明細のタップ
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);

        // Called by name through the listener set in CreateButtonCoinBuyHistoryDate; obj is the
        // tapped button, whose Years label and CoinHistoryButtonScript the detail view reads.
        SetCoinHistoryDetail(obj);
    }

    /// <summary>
    /// ページ送りのリンクをクリックされた場合.
    /// </summary>
    /// <param name="objLink"></param>
    public void OnClickPagingNoCoinBuyHistoryDate(GameObject objLink)
    {
        // 選んだリンク先の情報で、ページ番号を更新（直接飛んではダメ）
        pageNoCurrentCoinHistoryDate = Mathf.Clamp(objLink.GetComponent<PagingLinkScript>().PageNo, minPageCoinHistoryDate, maxPageCoinHistoryDate);

        // ページ送りや履歴情報を元に、Inspectorの設定に従いコイン購入履歴を構築
        SetCoinBuyHistoryDate(listCoinHistoryDate, pageNoCurrentCoinHistoryDate);
    }

    /// <summary>
    /// ページ送りボタン：進む.
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButtonPageNext(GameObject obj)
    {
        // ページ番号を繰り上げ
        pageNoCurrentCoinHistoryDate++;

        // ページ送りや履歴情報を元に、Inspectorの設定に従い購入履歴を構築
        SetCoinBuyHistoryDate(listCoinHistoryDate, pageNoCurrentCoinHistoryDate);
    }

    /// <summary>
    /// ページ送りボタン：戻る.
    /// </summary>
    /// <param name="obj"></param>
    public void OnClickButtonPagePrev(GameObject obj)
    {
        // ページ番号を繰り下げる
        pageNoCurrentCoinHistoryDate--;

        // ページ送りや履歴情報を元に、Inspectorの設定に従いコイン購入履歴を構築
        SetCoinBuyHistoryDate(listCoinHistoryDate, pageNoCurrentCoinHistoryDate);
    }

    /// <summary>
    /// コイン購入履歴ウィンドウを開く.
    /// </summary>
    public void OpenWindowCoinBuyHistory()
    {
        // The window opens only when the response is usable; when the request fails or is
        // rejected, nothing is shown.
        StartCoroutine(APIRequestCoinBuyHistory());
    }

    /// <summary>
    /// コイン購入履歴リストの情報を受け取る.
    /// </summary>
    /// <returns></returns>
    private IEnumerator APIRequestCoinBuyHistory()
    {
        // コイン履歴API呼び出し
        string url = "history/start_coin_history.php";

        // パラメータ作成
        Hashtable param = new Hashtable();

        // 送信処理
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // 通信フラグが落ちるまで、ウェイト
        while(false == SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            // The wait ends when AccessCheck returns true; until then the coroutine yields once
            // per frame.
            yield return 0;
        }

        // 取得したJSONのオブジェクトを取得
        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // エラー確認
        bool isError = true;
        // A missing response, or one without API_STATE, is dropped without any message, and the
        // window stays closed.
        if (json != null)
        {
            if (json.GetField("API_STATE") != null)
            {
                isError = false;
            }
        }

        // API通信にエラーがなかった場合
        if (false == isError)
        {
            // 取得した履歴をセットする
            SetJsonCoinBuyHistoryDate(json);
        }
    }

    /// <summary>
    /// コイン購入履歴日・一覧取得時コールバック.
    /// </summary>
    /// <param name="json"></param>
    private void SetJsonCoinBuyHistoryDate(JSONObject json)
    {
        // Depends on the API_STATE check already done in APIRequestCoinBuyHistory; any state other
        // than OK leaves the window and the stored histories unchanged.
        JSONObject jsonResult = json.GetField("API_STATE");

        // ステートがOKの場合、情報を参照する
        if (jsonResult.str == GameManager.ErrorCode.OK.ToString())
        {
            // Both histories are objects keyed by month; CreateCoinHistoryDetail later reads each
            // month's array from them, so they must remain set while the detail view is in use.
            jsonCoinHistoryPay = json.GetField("pay_coin_history");
            jsonCoinHistoryFree = json.GetField("free_coin_history");

            // 履歴の、日付情報をリスト化
            if (jsonCoinHistoryPay.Count > 0 || jsonCoinHistoryFree.Count > 0)
            {
                List<string> keysPay = jsonCoinHistoryPay.keys;
                List<string> keysFree = jsonCoinHistoryFree.keys;

                listCoinHistoryDate.Clear();

                if (keysPay != null)
                {
                    // Paid months are added first, in key order; a month found in both histories
                    // is added only once.
                    foreach (string key in keysPay)
                    {
                        if (!listCoinHistoryDate.Contains(key))
                        {
                            listCoinHistoryDate.Add(key);
                        }
                    }
                }

                if (keysFree != null)
                {
                    foreach (string key in keysFree)
                    {
                        // Months found only in the free history are appended after all paid
                        // months, so the button order follows key order and is not necessarily
                        // calendar order.
                        if (!listCoinHistoryDate.Contains(key))
                        {
                            listCoinHistoryDate.Add(key);
                        }
                    }
                }
            }

            // Page 1 when there is at least one month, otherwise 0, which makes
            // SetCoinBuyHistoryDate build no buttons.
            if (listCoinHistoryDate.Count > 0)
            {
                // ページ番号を１に指定
                pageNoCurrentCoinHistoryDate = DEFAULT_PAGE_NO_COIN_HISTORY_EXISTS;
            }
            else
            {
                // ページ番号を0に指定
                pageNoCurrentCoinHistoryDate = DEFAULT_PAGE_NO_COIN_HISTORY_NOT_EXISTS;
            }

            // ページ送りや履歴情報を元に、Inspectorの設定に従いコイン購入履歴を構築
            SetCoinBuyHistoryDate(listCoinHistoryDate, pageNoCurrentCoinHistoryDate);
        }
    }

    /// <summary>
    /// ページ送りや履歴情報を元に、Inspectorの設定に従いコイン購入履歴を構築.
    /// </summary>
    /// <param name="listCoinHistoryDate">履歴リスト.</param>
    /// <param name="StartPageNo">開始ページ番号.</param>
    private void SetCoinBuyHistoryDate(List<string> listCoinHistoryDate, int StartPageNo)
    {
        // 外枠：コイン取得履歴ウィンドウをオンにする
        windowCoinBuyHistory.SetActive(true);
        // Whichever window was visible before, the list view is shown and the detail view is
        // hidden.
        windowCoinBuyHistoryDetail.SetActive(false);

        // 全ページ数を取得する.
        maxPageCoinHistoryDate = GetAllPageCount(listCoinHistoryDate.Count, ONE_PAGE_LINK_COUNT);

        // With dates, the valid page range is 1 to the page count; with none, it is 0 to 0. The
        // current page is clamped into this range right after.
        if (listCoinHistoryDate.Count > 0)
        {
            minPageCoinHistoryDate = DEFAULT_PAGE_NO_COIN_HISTORY_EXISTS;
        }
        else
        {
            minPageCoinHistoryDate = DEFAULT_PAGE_NO_COIN_HISTORY_NOT_EXISTS;
        }

        // ページ番号管理スクリプトの現在ページ番号を更新
        pageNoCurrentCoinHistoryDate = Mathf.Clamp(pageNoCurrentCoinHistoryDate, minPageCoinHistoryDate, maxPageCoinHistoryDate);

        // すでに存在する、年月一覧エントリーを画面から物理的に削除してから、参照する
        // リストをクリアしてから参照を開始する
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(gridCoinHistoryDate, true);

        // 開始ページ番号と、一ページあたりのリンク数から、開始位置を取得する
        int StartRef = Mathf.Max(pageNoCurrentCoinHistoryDate - 1, 0) * ONE_PAGE_LINK_COUNT;
        // The clamped field, not the StartPageNo argument, picks the slice: with 30 months, page 2
        // gives indices 12 to 23, and page 3 gives 24 up to 29 after the cap below. Next and Prev
        // can push the field past either end, and the clamp pulls it back.
        int EndRef = StartRef + ONE_PAGE_LINK_COUNT;

        // Caps the end at the list length, so a partial last page shows only the months that
        // remain.
        if (EndRef > listCoinHistoryDate.Count)
        {
            // 終了位置が、今回の総数を超えていたら...
            EndRef = listCoinHistoryDate.Count;
        }

        // 履歴を参照して、年月ボタンを増設する
        for (int index = StartRef; index < EndRef; index++)
        {
            // Each call builds one button, registers its tap listener, and overwrites
            // taskTargetYearsDate.
            CreateButtonCoinBuyHistoryDate(listCoinHistoryDate[index]);
        }

        // UIグリッド：購入履歴年月一覧並び直し
        gridCoinHistoryDate.GetComponent<UIGrid>().Reposition();

        // スクロール位置をリセットする
        scrollViewCoinHistory.ResetPosition();

        // 効果音再生
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
    }
}
