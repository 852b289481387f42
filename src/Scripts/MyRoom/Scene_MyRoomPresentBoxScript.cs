/*
 * Drives a two-tab present box popup, with one list of unclaimed presents and one of claimed ones,
 * both loaded a page at a time from the server. Every tab switch, arrow press or page-link press
 * updates that tab's current page and taskPageNo, then starts APIRequestPresentBoxHistory. That
 * coroutine turns the page into a row offset and waits on the shared HTTP manager.
 * ShowPresentBoxWindow then restarts the matching list builder, which recomputes the page range,
 * rebuilds the pager and lays items out two per row while loading each item's texture in turn.
 * Claim buttons go through APIRequestPresentRecipt and CheckResultPresentRecipt to a result
 * window, whose OK button reopens the history from its first page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//========================================
//プレゼント受諾画面スクリプト
//========================================
public class Scene_MyRoomPresentBoxScript : MonoBehaviour {

    //レシートタブ状態
    enum ReciptState{
        /// <summary>
        /// Its integer value is sent as the deliveried_flag request parameter, so NotReceipt sends
        /// "0" and Receipt sends "1".
        /// </summary>
        NotReceipt = 0,     //未受領タブ
        /// <summary>
        /// Reaching the received-tab request and builder depends on OnClickTabRecipt or one of the
        /// received-tab paging handlers.
        /// </summary>
        Receipt = 1         //受領済タブ
    }
    /// <summary>
    /// A present_id of this value asks the server to claim every present at once;
    /// CheckResultPresentRecipt compares the stored id against it to choose the bulk or single
    /// result message.
    /// </summary>
    const string ALL_PRESENT_RECIPT_ID = "0";                         //全プレゼントの受領ID
    /// <summary>
    /// The four method-name constants are passed to SetEventListener when a list is built, so the
    /// shared arrow buttons call the paging handlers of whichever tab was built last.
    /// </summary>
    const string METHOD_NAME_ON_CLICK_PAGING_NO_NOT_RECIPT_DECREMENT = "OnClickPagingNoNotReciptDecrement";
    const string METHOD_NAME_ON_CLICK_PAGING_NO_NOT_RECIPT_INCREMENT = "OnClickPagingNoNotReciptIncrement";
    const string METHOD_NAME_ON_CLICK_PAGING_NO_RECIPT_DECREMENT = "OnClickPagingNoReciptDecrement";
    const string METHOD_NAME_ON_CLICK_PAGING_NO_RECIPT_INCREMENT = "OnClickPagingNoReciptIncrement";

    const int MAX_PAGE_COUNT = 99;                                   //プレゼントページングの最大値

    /// <summary>
    /// Appended with the count from the response's "ok" field; the trailing newline lets the "ng"
    /// line follow it in the same label.
    /// </summary>
    const string FORMAT_RECIPT_PACK = "プレゼントを{0}件受け取りました\n";     //一括受領のメッセージ
    /// <summary>
    /// Added only when the "ng" count is above zero, so a fully successful bulk claim shows just
    /// the first line.
    /// </summary>
    const string FORMAT_NOT_RECIPT_PACK = "プレゼントが{0}件受け取れませんでした\n";   //一括受領時に受け取れなかった件数表現
    const string FORMAT_RECIPT_ITEM_ONE = "プレゼントを受け取りました";      //単体プレゼント受領時のメッセージ

    /// <summary>
    /// Filled with the item_key of each present and passed to ResourceLoadForWWWScript.Load to
    /// fetch that item's texture.
    /// </summary>
    const string FORMAT_ITEM_TEXTURE_PATH = "/Resources/texture/{0}.png";       //アイテムテクスチャを取得するパス

    const int RECIPT_RESULT_SUCCESS = 0;                                        //受領結果が成功の場合
    const int RECIPT_RESULT_FAILED = 1;                                         //受領結果が失敗の場合
  
    const int DEFAULT_PAGE_NO = 0;                                          //ページングのデフォルト値
    const int MIN_PAGE_NO_NOT_EXIST_ITEM = 0;                               //プレゼントが存在しないプレゼントの最小ページ
    /// <summary>
    /// With items, displayed pages run from 1 to the page count; with none, both ends of the range
    /// are 0 so Clamp pins the page at 0.
    /// </summary>
    const int MIN_PAGE_NO_EXIST_ITEM = 1;                                   //プレゼントが存在するプレゼントの最小ページ

    const string FORMAT_RECEIPT_TIME_MESSAGE = "{0}年{1}月{2}日{3}時{4}分";
    /// <summary>
    /// The item name goes in {0} and the quantity in {1} on each received-history entry.
    /// </summary>
    const string FORMAT_RECEIPT_COUNT_MESSAGE = "{0} {1}個";

    /// <summary>
    /// Used both as the server's row_count and as the divisor for the page count, so one displayed
    /// page always equals one server request.
    /// </summary>
    const int ONE_PAGE_ELEMENT_COUNT = 10;             //プレゼントボックスのページ内のリスト数値　※APIデータ取得一回の返り数値
    const int ONE_PAGE_LINK_COUNT = 3;

    /// <summary>
    /// Both arrow buttons are shared by the two tabs; the list builder that ran last rebinds them
    /// to its own tab's handlers.
    /// </summary>
    [SerializeField]
    private GameObject objYajirushiDecriment;
    [SerializeField]
    private GameObject objYajirushiIncriment;
    [SerializeField]
    private GameObject windowPresentBox;            //プレゼントポップアップ画面
  
    [SerializeField]
    private UIScrollView uiScrollViewNotReceiptListContents;    //未受領プレゼント履歴スクロールビュー
    [SerializeField]
    private UIScrollView uiScrollViewReceiptListContents;       //受領済プレゼント履歴スクロールビュー

    [SerializeField]
    private GameObject rootGridNotReceiptListContents;          //未受領プレゼント履歴ルートグリッド
    [SerializeField]
    private GameObject rootGridReceiptListContents;             //受領済プレゼント履歴ルートグリッド

    [SerializeField]
    private GameObject prefabPagingLink;                //ページングリンクのプレハブ
    [SerializeField]
    private GameObject prefabGridLinePresent;           //プレゼント項目のグリッドラインのプレハブ
    [SerializeField]
    private GameObject prefabPresentDetail;             //受領済プレゼント履歴項目のプレハブ
    [SerializeField]
    private GameObject prefabPresentDetailNot;          //未受領プレゼント履歴項目のプレハブ
    /// <summary>
    /// Shared by both tabs; each list build regenerates its numbered links, and OnClickButtonReturn
    /// clears it when the popup closes.
    /// </summary>
    [SerializeField]
    private GameObject gridCommonPageLinkNo;            //ページンググリッド

    /// <summary>
    /// Read only as the lower bound passed to CreatePagingLinkSerialNumber, in the same call that
    /// receives the tab's maximum page count.
    /// </summary>
    private int minPageAllCountNotReceipt;      //未受領プレゼントの最小ページ表示数
    private int minPageAllCountReceipt;         //受領プレゼントの最小ページ数
    /// <summary>
    /// Recomputed by SetPresentHistoryNotRecipt from the response's "total" field, then used as the
    /// upper bound by the increment and link handlers.
    /// </summary>
    private int maxPageAllCountNotReceipt;      //未受領プレゼントの最大ページ数表示数
    private int maxPageAllCountReceipt;         //受領プレゼントの最大ページ表示数
    /// <summary>
    /// Display page, 1-based when items exist and 0 when none; APIRequestPresentBoxHistory
    /// subtracts one to get the zero-based request page.
    /// </summary>
    private int pageNoCurrentNotReceiptPresent; //未受領プレゼントの現在表示中のページ番号
    private int pageNoCurrentReceiptPresent;    //受領プレゼントの現在表示中のページ番号

    [SerializeField]
    private GameObject contentsReceipt;         //受領済プレゼント履歴のビューコンテンツ
    [SerializeField]
    private GameObject contentsNotReceipt;      //未受領プレゼント履歴のビューコンテンツ
    /// <summary>
    /// Button grid re-laid out only after the unclaimed list is rebuilt.
    /// </summary>
    [SerializeField]
    private UIGrid gridButtonRecipt;
    [SerializeField]
    private GameObject objTabButtonNotRecipt;
    [SerializeField]
    private GameObject objTabButtonRecipt;
    [SerializeField]
    private GameObject prefabButtonPageLink;

    [SerializeField]
    private GameObject windowPresentResultRecipt;   //プレゼント受領結果画面
    [SerializeField]
    private UILabel uiLabelPresentResultRecipt;     //プレゼント受領結果メッセージのラベル


    [SerializeField]
    private GameObject windowPresentHistory;        //プレゼント履歴画面のルートオブジェクト
    
    /// <summary>
    /// Set at the start of APIRequestPresentRecipt and read after the response arrives, so a later
    /// claim request overwrites the id before the earlier result is checked.
    /// </summary>
    private string reciptPresentId;                 //受領プレゼントID

    /// <summary>
    /// Hand-off from the click handlers to APIRequestPresentBoxHistory; the list builders also
    /// reset it to the clamped current page.
    /// </summary>
    private int taskPageNo;                         //APIアクセス時のページ番号

    /// <summary>
    /// Set to 1 or 0 by SetPresentHistoryRecipt depending on whether the received list has any
    /// pages, and used as the lower bound by the received-tab handlers.
    /// </summary>
    private int minPageRecipt;                      //受領済プレゼント最小表示ページ件数
    private int minPageNotRecipt;                   //未受領プレゼント最小表示ページ件数

    /// <summary>
    /// Set true by InitOpenPresentHistory; while true the next received-tab request asks for offset
    /// 0, and SetPresentHistoryRecipt then moves the page to its minimum and clears the flag.
    /// </summary>
    private bool openWindowFlagRecipt;               //受領済プレゼントの最初の表示の表示していないフラグ
    /// <summary>
    /// Same role for the unclaimed tab; it is cleared only in SetPresentHistoryNotRecipt, after the
    /// request has already read it.
    /// </summary>
    private bool openWindowFlagNotRecipt;           //未受領プレゼントの最初の表示をしているかのフラグ

    /// <summary>
    /// データ総数と１ページに表示するデータ数から総ページ数を取得
    /// </summary>
    /// <param name="onePageShowCount">一ページの表示項目数</param>
    /// <param name="allDataCount">全データ数</param>
    /// <returns></returns>
    private int GetAllPageCount(int onePageShowCount, int allDataCount)
    {
        // Divides in float and rounds up, so 25 presents at 10 per page give 2.5 and then 3 pages,
        // and 0 presents give 0 pages.
        return Mathf.CeilToInt((float)allDataCount / (float)onePageShowCount);
    }

    //====================
    // 未受領タブのボタン
    //====================
    #region Notリストページ・矢印のボタン
    /// <summary>
    /// ページングの戻るボタン
    /// </summary>
    public void OnClickPagingNoNotReciptDecrement(GameObject obj)
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        // Below the minimum the page stays where it is, yet the request below is still sent, so
        // pressing back on page 1 reloads page 1.
        if (this.pageNoCurrentNotReceiptPresent > this.minPageNotRecipt)
        {
            this.pageNoCurrentNotReceiptPresent--;
        }
        // Copied before the coroutine starts, because APIRequestPresentBoxHistory reads taskPageNo
        // rather than the tab's page field.
        this.taskPageNo = this.pageNoCurrentNotReceiptPresent;
        //プレゼント受領状態　未受領でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.NotReceipt);
    }

    /// <summary>
    /// ページングの進むボタン
    /// </summary>
    public void OnClickPagingNoNotReciptIncrement(GameObject obj)
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        // Capped at the page count computed by the last unclaimed-list build; at the last page the
        // same page is requested again.
        if (this.pageNoCurrentNotReceiptPresent < this.maxPageAllCountNotReceipt)
        {
            this.pageNoCurrentNotReceiptPresent++;
        }
        this.taskPageNo = this.pageNoCurrentNotReceiptPresent;
        //プレゼント受領状態　未受領でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.NotReceipt);
    }
    #endregion

    //=================
    // 済状態タブのボタン
    //=================
    #region 受領済プレゼントの履歴ページ送り・矢印のページングボタン
    /// <summary>
	/// ボタン「戻る」
	/// </summary>
	public void OnClickPagingNoReciptDecrement(GameObject obj)
	{
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        // The received-tab bound is minPageRecipt, which SetPresentHistoryRecipt sets to 1 or 0.
        if (this.pageNoCurrentReceiptPresent > this.minPageRecipt)
        {
            this.pageNoCurrentReceiptPresent--;
        }
        this.taskPageNo = this.pageNoCurrentReceiptPresent;
        //プレゼント受領状態　受領済でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.Receipt);
    }

	/// <summary>
	/// ボタン「進む」
	/// </summary>
	public void OnClickPagingNoReciptIncrement(GameObject obj)
	{       
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        // Capped at maxPageAllCountReceipt; a press on the last page re-requests that page.
        if (this.pageNoCurrentReceiptPresent < this.maxPageAllCountReceipt)
        {
            this.pageNoCurrentReceiptPresent++;
        }
        this.taskPageNo = this.pageNoCurrentReceiptPresent;	
        //プレゼント受領状態　受領済でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.Receipt);
    }
    #endregion

    #region ページリンク・先頭矢印のページングリンクの切り替えボタン
    /// <summary>
    /// 済）ページング番号でのページ移動
    /// </summary>
    /// <param name="objLink"></param>
    public void OnClickPagingNoRecipt(GameObject objLink)
    {
        // The PageNo on the clicked link is clamped into the current range, so a link from a stale
        // pager cannot request a page past the end; with range 1 to 3, a link of 5 becomes 3.
        this.pageNoCurrentReceiptPresent = Mathf.Clamp(objLink.GetComponent<PagingLinkScript>().PageNo,this.minPageRecipt,this.maxPageAllCountReceipt) ;
        this.taskPageNo = this.pageNoCurrentReceiptPresent;

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        //プレゼント受領状態　済でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.Receipt);
    }

    /// <summary>
    /// 未受領）ページング番号でのページ移動
    /// </summary>
    /// <param name="objLink"></param>
    public void OnClickPagingNoNotRecipt(GameObject objLink)
    {
        // Same clamp against the unclaimed tab's range; for an empty list the range is 0 to 0, so
        // any link resolves to page 0.
        this.pageNoCurrentNotReceiptPresent = Mathf.Clamp(objLink.GetComponent<PagingLinkScript>().PageNo, this.minPageNotRecipt, this.maxPageAllCountNotReceipt);
        this.taskPageNo = this.pageNoCurrentNotReceiptPresent;

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        //プレゼント受領状態　未受領でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.NotReceipt);
    }
    #endregion

    /// <summary>
    /// タブの初期化
    /// </summary>
    private void InitToggleTabReceipt()
    {
        // Always shows the unclaimed contents; the list builder that starts afterwards switches to
        // the received contents when that tab was requested.
        this.contentsNotReceipt.SetActive(true);
        this.contentsReceipt.SetActive(false);

        this.uiScrollViewNotReceiptListContents.ResetPosition();
    }

    /// <summary>
    /// ボタン「戻る」
    /// </summary>
    public void OnClickReturn()
    {
        // Unlike OnClickButtonReturn, this hides the popup without clearing the lists or the pager
        // and without calling ClosedWindow.
        this.windowPresentBox.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_CLOSE_01],1);
        //プレゼント受諾画面を閉じた場合にマイルームの報酬のアイコンなどの表示を更新する
        base.gameObject.SendMessage("UpdateUserMyRoomData");
    }

    /// <summary>
    /// ボタン「未受領」タブ
    /// </summary>
    public void OnClickTabNotRecipt()
    {
        // The visible tab button is the one for the other tab, so showing the received button here
        // lets the user switch back.
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_OPEN_01],1);
        this.objTabButtonRecipt.SetActive(true);
        this.objTabButtonNotRecipt.SetActive(false);
        this.contentsNotReceipt.SetActive(true);
        this.contentsReceipt.SetActive(false);
        this.uiScrollViewNotReceiptListContents.ResetPosition();

        // Resumes at the page last viewed on this tab; right after InitOpenPresentHistory the open
        // flag forces the request to offset 0 instead.
        this.taskPageNo = this.pageNoCurrentNotReceiptPresent;
        //プレゼント受領状態　未受領でリクエスト
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.NotReceipt);
    }

    /// <summary>
    /// ボタン「受領済」タブ
    /// </summary>
    public void OnClickTabRecipt()
    {
        // Mirror of OnClickTabNotRecipt with the buttons, contents and scroll view of the received
        // tab.
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_OPEN_01],1);
        this.objTabButtonRecipt.SetActive(false);
        this.objTabButtonNotRecipt.SetActive(true);
        this.contentsNotReceipt.SetActive(false);
        this.contentsReceipt.SetActive(true);
        this.uiScrollViewReceiptListContents.ResetPosition();

        // On the first visit after opening, openWindowFlagRecipt is still true, so this request
        // starts at offset 0 whatever the stored page is.
        this.taskPageNo = this.pageNoCurrentReceiptPresent;
        //プレゼント受領の通信をして受領済タブのデータを作る
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.Receipt);
    }

    //=======================
    // 単体受領ボタン
    //=======================
    /// <summary>
    /// プレゼントの単体受領ボタン（受領ボタン押下）
    /// </summary>
    public void OnClickReceipt(GameObject obj)
    {
        // The clicked object is the claim button, so the PresentDetaileScript holding the
        // present_id is read from its parent entry, which SetPresentHistoryNotRecipt filled in.
        PresentDetaileScript presentDetaileScript = obj.transform.parent.gameObject.GetComponent<PresentDetaileScript>();
        StartCoroutine("APIRequestPresentRecipt",presentDetaileScript.PresentId);
    }

    //=============
    // 一括受領ボタン
    //=============
    /// <summary>
    /// プレゼントの一括受領ボタン
    /// </summary>
    public void OnClickPackageReceipt()
    {
        // Sends the bulk id in place of a present id; CheckResultPresentRecipt then builds the
        // count message from the response's "ok" and "ng" fields.
        StartCoroutine("APIRequestPresentRecipt", ALL_PRESENT_RECIPT_ID);
    }

    /// <summary>
    /// プレゼント画面の閉じるボタン
    /// </summary>
    public void OnClickButtonReturn()
    {
        //プレゼント受領状態　受領済　プレゼント一覧初期化
        ResetGridPresentHistoryRecipt();
        //プレゼント受領状態　未受領　プレゼント一覧初期化
        ResetGridPresentHistoryNotRecipt();

        // The shared pager grid is cleared after both lists, so the next opening builds it from
        // scratch.
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(gridCommonPageLinkNo, true);

        //プレゼント受領ポップアップを閉じる
        this.windowPresentBox.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_CLOSE_01],1);
        //プレゼント受諾画面を閉じた場合にマイルームの報酬のアイコンなどの表示を更新する
        base.gameObject.SendMessage("UpdateUserMyRoomData");
        // Runs after SendMessage, which by default in Unity expects some component on this
        // GameObject to handle UpdateUserMyRoomData.
        base.GetComponent<Scene_MyRoomScript>().ClosedWindow();
    }

    /// <summary>
    /// プレゼント受領状態　受領済　プレゼント一覧初期化
    /// </summary>
    private void ResetGridPresentHistoryRecipt()
    {
        //プレゼント一覧初期化
        for (int i = 0; i < this.rootGridReceiptListContents.transform.childCount; i++)
        {
            // Each row grid built by a previous list build is handed to DetachGridRootChildObject,
            // one index at a time up to the current child count.
            GameObject objGrid = this.rootGridReceiptListContents.transform.GetChild(i).gameObject;
            SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(objGrid, true);
        }
        // The root is handed over last, after its rows, and this reset runs before a new page is
        // built into the same root.
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(this.rootGridReceiptListContents, true);
    }

    /// <summary>
    /// プレゼント受領状態　未受領　プレゼント一覧初期化
    /// </summary>
    private void ResetGridPresentHistoryNotRecipt()
    {
        //プレゼント一覧初期化
        for (int i = 0; i < this.rootGridNotReceiptListContents.transform.childCount; i++)
        {
            // Same clearing order as ResetGridPresentHistoryRecipt, applied to the unclaimed root
            // grid.
            GameObject objGrid = this.rootGridNotReceiptListContents.transform.GetChild(i).gameObject;
            SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(objGrid, true);
        }
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.DetachGridRootChildObject(this.rootGridNotReceiptListContents, true);
    }

    /// <summary>
    /// プレゼント受領状態　受領済　プレゼント履歴を生成する
    /// </summary>
    private IEnumerator SetPresentHistoryRecipt(JSONObject json)
    {
        // Shown here because ShowPresentBoxWindow has just activated the unclaimed contents
        // through InitToggleTabReceipt.
        this.contentsNotReceipt.SetActive(false);
        this.contentsReceipt.SetActive(true);
        
        //プレゼント受領状態　受領済　プレゼント一覧初期化
        ResetGridPresentHistoryRecipt();

        //総データ数÷１ページの表示数=表示最大ページ数を求める
        this.maxPageAllCountReceipt = GetAllPageCount(ONE_PAGE_ELEMENT_COUNT, int.Parse(json.GetField("total").str));
        // A total of 0 gives a page count of 0, which selects a minimum page of 0 below; any
        // positive total selects 1.
        if (this.maxPageAllCountReceipt > 0)
        {
            minPageRecipt = MIN_PAGE_NO_EXIST_ITEM;
        }
        else
        {
            this.minPageRecipt = MIN_PAGE_NO_NOT_EXIST_ITEM;
        }

        //最初に開いた時の表示ページ
        if (this.openWindowFlagRecipt)
        {
            // After opening, the list starts at its first page, and the flag is cleared so later
            // requests use the stored page.
            pageNoCurrentReceiptPresent = minPageRecipt;
            this.openWindowFlagRecipt = false;
        }
        //1以上の場合は前回見ていたページを表示する。最大値で最小値を超えないように制御しとく
        this.pageNoCurrentReceiptPresent = Mathf.Clamp(pageNoCurrentReceiptPresent, this.minPageRecipt, this.maxPageAllCountReceipt);

        //APIアクセス時のページ番号
        this.taskPageNo = pageNoCurrentReceiptPresent;

        //ページャーの生成
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.CreatePagingLinkSerialNumber
        (
            gridCommonPageLinkNo,                                       //矢印付き数字リンクを生成するグリッド
            this.pageNoCurrentReceiptPresent,                           //表示するページ番号
            this.minPageAllCountReceipt,                                //リンクの表示最小数
            this.maxPageAllCountReceipt,                                //リンクの表示数の最大数
            "OnClickPagingNoRecipt",                                    //ページリンクに割り当てるメソッド名
            this,
            GameManager.PageNoManagerScript.PaginngDirectsion.Vertical
        );

        // Rebinding the shared arrows here makes them page the received list for as long as it is
        // the last one built.
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(this.objYajirushiDecriment, this,METHOD_NAME_ON_CLICK_PAGING_NO_RECIPT_DECREMENT);
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(this.objYajirushiIncriment, this, METHOD_NAME_ON_CLICK_PAGING_NO_RECIPT_INCREMENT);
        
        //プレゼントの配列取得
        JSONObject jsonPresentList = json.GetField("present_list");

        //プレゼント項目グリッド用のプレハブから生成して格納する変数
        GameObject targetGrid = null;
        //プレゼントリストの行数分のグリッドを格納する変数
        List<GameObject> listRowGrid = new List<GameObject>();

        // Iterates over whatever the server returned for this offset, which is at most row_count
        // entries.
        for (int i = 0; i < jsonPresentList.Count; i++)
        {
            JSONObject tmpJsonPresent = jsonPresentList[i];

            // A new row grid starts at every even index, so entries are placed two per row; 5
            // entries give rows of 2, 2 and 1.
            if (i % 2 == 0)
            {
                targetGrid = null;
                //2件ごとに行のグリッドをプレハブから生成する
                targetGrid = Instantiate(this.prefabGridLinePresent) as GameObject;
                targetGrid.transform.parent = this.rootGridReceiptListContents.transform;
                targetGrid.transform.localScale = Vector3.one;
                listRowGrid.Add(targetGrid);
            }
            //プレゼントプレハブを生成する
            GameObject objRecipt = Instantiate(this.prefabPresentDetail) as GameObject;
            // targetGrid is always set by this point, because index 0 is even and creates the
            // first row.
            objRecipt.transform.parent = targetGrid.transform;
            objRecipt.transform.localScale = Vector3.one;

            PresentDetaileScript presentDetaileScript = objRecipt.GetComponent<PresentDetaileScript>();

            //プレゼントの個数
            presentDetaileScript.ReceiptCount = int.Parse(tmpJsonPresent.GetField("num").str);
            //プレゼントの受領日時
            presentDetaileScript.ReceiptTime = tmpJsonPresent.GetField("created").str;
            //プレゼントの名称
            presentDetaileScript.ItemName = tmpJsonPresent.GetField("item_name").str;
            //プレゼントの画像
            presentDetaileScript.ItemKey = tmpJsonPresent.GetField("item_key").str;

            //プレゼント受領日
            string getDate = tmpJsonPresent.GetField("created").str;
            // Expects a hyphen-separated date followed by a space and a time; a value with no
            // hyphen makes IndexOf return -1, which Insert rejects.
            int ind = getDate.IndexOf("-");
            // Doubling the first hyphen marks the year separator, so "YYYY-MM-DD hh:mm" becomes
            // "YYYY--MM-DD hh:mm".
            getDate = getDate.Insert(ind, "-");
            // The doubled hyphen becomes the year mark, the remaining hyphen the month mark, and
            // the space the day mark plus a space, giving "YYYY年MM月DD日 hh:mm".
            getDate = getDate.Replace("--", "年");
            getDate = getDate.Replace("-", "月");
            getDate = getDate.Replace(" ", "日 ");
            objRecipt.transform.FindChild("ReceiptTime").GetComponent<UILabel>().text = getDate;
            //プレゼント名称　個数
            objRecipt.transform.FindChild("ReceiptCount").GetComponent<UILabel>().text = string.Format(FORMAT_RECEIPT_COUNT_MESSAGE, presentDetaileScript.ItemName, presentDetaileScript.ReceiptCount);

            //プレゼント画像
            UITexture texItem = objRecipt.transform.FindChild("TextureItem").GetComponent<UITexture>();
            // The loader component on this GameObject is reused for every entry, so textures are
            // fetched one after another, never in parallel.
            GameManager.ResourceLoadForWWWScript resourceLoadForWWW = base.gameObject.GetComponent<GameManager.ResourceLoadForWWWScript>();
            string urlPath = string.Format(FORMAT_ITEM_TEXTURE_PATH, presentDetaileScript.ItemKey);
            resourceLoadForWWW.Load(urlPath);
            // Yields one frame at a time until the loader reports it is done, which is why the
            // list builders run as coroutines and can be stopped midway.
            while (resourceLoadForWWW.IsAccess)
            {
                yield return 0;
            }
            Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
            // When no texture comes back, the entry keeps the prefab's texture and size, and
            // Texture2dItem is not set.
            if (tex2dItem != null)
            {
                texItem.mainTexture = tex2dItem;
                texItem.width = tex2dItem.width;
                texItem.height = tex2dItem.height;
                presentDetaileScript.Texture2dItem = tex2dItem;
            }
        }
        //ライン単位のグリッド
        foreach (GameObject objGrid in listRowGrid)
        {
            // Every row grid is activated item by item before the row is repositioned, so the
            // layout covers all of the row's children.
            if (objGrid != null)
            {
                //グリッドの子にある項目を表示状態に持っていく
                for (int i = 0; i < objGrid.transform.childCount; i++)
                {
                    objGrid.transform.GetChild(i).gameObject.SetActive(true);
                }
                //グリッドを再配置
                objGrid.GetComponent<UIGrid>().Reposition();
            }
        }
        //グリッドを再配置
        this.rootGridReceiptListContents.GetComponent<UIGrid>().Reposition();
        // The root grid is laid out only after every row has been positioned, then the scroll view
        // is reset so the new page starts at its beginning.
        this.uiScrollViewReceiptListContents.ResetPosition();
    }

    /// <summary>
    /// プレゼント受領状態　未受領　プレゼント履歴を生成する
    /// </summary>
    private IEnumerator SetPresentHistoryNotRecipt(JSONObject json)
    {
        // Same pipeline as SetPresentHistoryRecipt, but with the unclaimed root grid, prefab,
        // range fields and handlers.
        this.contentsNotReceipt.SetActive(true);
        this.contentsReceipt.SetActive(false);

        //プレゼント受領状態　未受領　プレゼント一覧初期化
        ResetGridPresentHistoryNotRecipt();

        //総データ数÷１ページの表示数=表示最大ページ数を求める
        this.maxPageAllCountNotReceipt = GetAllPageCount(ONE_PAGE_ELEMENT_COUNT, int.Parse(json.GetField("total").str));
        if (this.maxPageAllCountNotReceipt > 0)
        {
            this.minPageNotRecipt = MIN_PAGE_NO_EXIST_ITEM;
        }
        else
        {
            this.minPageNotRecipt = MIN_PAGE_NO_NOT_EXIST_ITEM;
        }

        //最初に開いた時の表示ページ
        if (this.openWindowFlagNotRecipt)
        {
            // Runs once after each opening, which InitOpenPresentHistory triggers by setting the
            // flag.
            pageNoCurrentNotReceiptPresent = minPageNotRecipt;
            this.openWindowFlagNotRecipt = false;
        }
        //1以上の場合は前回見ていたページを表示する。最大値で最小値を超えないように制御しとく
        this.pageNoCurrentNotReceiptPresent = Mathf.Clamp(pageNoCurrentNotReceiptPresent, this.minPageNotRecipt, this.maxPageAllCountNotReceipt);

        //APIアクセス時のページ番号
        this.taskPageNo = pageNoCurrentNotReceiptPresent;

        //ページャーの生成
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.CreatePagingLinkSerialNumber
        (
            gridCommonPageLinkNo,                                       //矢印付き数字リンクを生成するグリッド
            pageNoCurrentNotReceiptPresent,                           //表示するページ番号
            this.minPageAllCountNotReceipt,                                //リンクの表示最小数
            this.maxPageAllCountNotReceipt,                                //リンクの表示数の最大数
            "OnClickPagingNoNotRecipt",                                    //ページリンクに割り当てるメソッド名
            this,
            GameManager.PageNoManagerScript.PaginngDirectsion.Vertical
        );

        // Points the shared arrows back at the unclaimed-tab handlers, undoing any binding made by
        // a received-list build.
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(objYajirushiDecriment, this, METHOD_NAME_ON_CLICK_PAGING_NO_NOT_RECIPT_DECREMENT);
        SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(objYajirushiIncriment, this, METHOD_NAME_ON_CLICK_PAGING_NO_NOT_RECIPT_INCREMENT);
        
        //プレゼントの配列取得
        JSONObject jsonPresentList = json.GetField("present_list");

        //プレゼント項目グリッド用のプレハブから生成して格納する変数
        GameObject targetGrid = null;

        //プレゼントリストの行数分のグリッドを格納する変数
        List<GameObject> listRowGrid = new List<GameObject>();

        for (int i = 0; i < jsonPresentList.Count; i++)
        {
            JSONObject tmpJsonPresent = jsonPresentList[i];

            // Two entries per row, exactly as in the received list.
            if (i % 2 == 0)
            {
                targetGrid = null;
                //2件ごとに行のグリッドをプレハブから生成する
                targetGrid = Instantiate(this.prefabGridLinePresent) as GameObject;
                targetGrid.transform.parent = this.rootGridNotReceiptListContents.transform;
                targetGrid.transform.localScale = Vector3.one;
                listRowGrid.Add(targetGrid);
            }

            //プレゼントプレハブを生成する
            GameObject objNotRecipt = Instantiate(this.prefabPresentDetailNot) as GameObject;
            // Each entry is parented to the current row, so a row never holds more than two
            // entries.
            objNotRecipt.transform.parent = targetGrid.transform;
            objNotRecipt.transform.localScale = Vector3.one;
            // PresentId stored here is the value OnClickReceipt later reads from the claim
            // button's parent.
            PresentDetaileScript presentDetaileScript = objNotRecipt.GetComponent<PresentDetaileScript>();

            //プレゼントのアイテム名
            presentDetaileScript.ItemName = tmpJsonPresent.GetField("item_name").str;
            //プレゼントの概要文
            presentDetaileScript.Summary = tmpJsonPresent.GetField("msg").str;
            //プレゼントのアイテムID
            presentDetaileScript.PresentId = tmpJsonPresent.GetField("present_id").str;
            //プレゼントの画像
            presentDetaileScript.ItemKey = tmpJsonPresent.GetField("item_key").str;

            //プレゼント名
            objNotRecipt.transform.FindChild("Name").GetComponent<UILabel>().text = presentDetaileScript.ItemName;
            //プレゼントの概要説明文
            objNotRecipt.transform.FindChild("Summary").GetComponent<UILabel>().text = presentDetaileScript.Summary;

            //プレゼント画像
            UITexture texItem = objNotRecipt.transform.FindChild("TextureItem").GetComponent<UITexture>();
            GameManager.ResourceLoadForWWWScript resourceLoadForWWW = base.gameObject.GetComponent<GameManager.ResourceLoadForWWWScript>();
            string urlPath = string.Format(FORMAT_ITEM_TEXTURE_PATH, presentDetaileScript.ItemKey);
            resourceLoadForWWW.Load(urlPath);
            // Each texture load must finish before the next entry is created, so a long list fills
            // in one entry at a time.
            while (resourceLoadForWWW.IsAccess)
            {
                yield return 0;
            }
            Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();
            if (tex2dItem != null)
            {
                texItem.mainTexture = tex2dItem;
                texItem.width = tex2dItem.width;
                texItem.height = tex2dItem.height;
                presentDetaileScript.Texture2dItem = tex2dItem;
            }

            // Binds this entry's claim button to OnClickReceipt by method name; the button's
            // parent carries the present id.
            SingletonMonoBehaviourScript<GameManager.PageNoManagerScript>.instance.SetEventListener(objNotRecipt.transform.FindChild("ButtonReceiptIcon").gameObject, this,  "OnClickReceipt" );
        }
        //ライン単位のグリッド
        foreach (GameObject objGrid in listRowGrid)
        {
            if (objGrid != null)
            {
                //グリッドの子にある項目を表示状態に持っていく
                for (int i = 0; i < objGrid.transform.childCount; i++)
                {
                    objGrid.transform.GetChild(i).gameObject.SetActive(true);
                }
                //グリッドを再配置
                objGrid.GetComponent<UIGrid>().Reposition();
            }
        }
        //グリッドを再配置
        this.gridButtonRecipt.Reposition();
        // The extra button grid is repositioned before the list root, and only in the unclaimed
        // build.
        this.rootGridNotReceiptListContents.GetComponent<UIGrid>().Reposition();
        this.uiScrollViewNotReceiptListContents.ResetPosition();
    }

    /// <summary>
    /// プレゼント受領画面を開く
    /// </summary>
    public void OpenWindowPresentBoxHistory()
    {
        // Public entry point that resets both tabs' open flags and requests the unclaimed list.
        this.InitOpenPresentHistory();
    }

    /// <summary>
    /// [ユーザ]がもらったプレゼントの履歴のAPIアクセス
    /// </summary>
    /// <param name="reciptState">受領状態　0:未受領 1:受領済み</param>
    /// <returns></returns>
    private IEnumerator APIRequestPresentBoxHistory(ReciptState reciptState)
    {
        //抽出開始位置を送る
        int tmpPageNo = 0;      //プレゼントボックスのリクエスト用ページ番号
        // Converts the display page in taskPageNo into a zero-based request page for the chosen
        // tab.
        if (reciptState == ReciptState.Receipt)
        {
            //受領
            if (this.openWindowFlagRecipt)
            {
                //開くときは強制的にページを０にする。
                this.taskPageNo = 0;
                // Right after opening, taskPageNo itself is also reset to 0, so a page remembered
                // from earlier is not used for the first request.
                tmpPageNo = taskPageNo;
            }
            else
            {
                tmpPageNo = taskPageNo;
                // Display page 3 becomes request page 2; page 0, used for an empty list, stays 0
                // rather than going negative.
                if (tmpPageNo > 0)
                {
                    tmpPageNo--;
                }
            }
        }
        else if (reciptState ==ReciptState.NotReceipt)
        {
            // Same conversion for the unclaimed tab, driven by its own open flag.
            if (this.openWindowFlagNotRecipt)
            {
                //開くときは強制的にページを０にする。
                this.taskPageNo = 0;
                tmpPageNo = taskPageNo;
            }
            else
            {
                tmpPageNo = taskPageNo;
                if (tmpPageNo > 0)
                {
                    tmpPageNo--;
                }
            }
        }

        //APIアクセス　パラメータ調整
        int startIndex = tmpPageNo * ONE_PAGE_ELEMENT_COUNT;
        // Page 3 gives request page 2 and an offset of 20, with row_count fixed at 10, so the
        // server returns rows 20 to 29.
        string url = "myroom/start_presentbox.php";
        Hashtable param = new Hashtable();
        param.Add("deliveried_flag", ((int)reciptState).ToString( ));
      　param.Add("offset", startIndex.ToString());
        param.Add("row_count", ONE_PAGE_ELEMENT_COUNT.ToString());

        //APIアクセス開始
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);
        // Polls the shared HTTP manager once per frame until it reports the request has finished.
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
        // Error
        bool isError = true;
        // A null response or one lacking API_STATE ends the coroutine with no UI change; a
        // response whose API_STATE is not OK is dropped later in ShowPresentBoxWindow.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            //プレゼントボックス履歴画面表示
            ShowPresentBoxWindow(json, reciptState);
        }
    }

    /// <summary>
    /// プレゼントボックスの画面を表示
    /// </summary>
    /// <param name="json"></param>
    /// <param name="receiptState"></param>
    private void ShowPresentBoxWindow(JSONObject json,ReciptState receiptState)
    {
        // Compares against the name of the OK member of ErrorCode, since ToString on an enum
        // yields its member name.
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            // The popup is activated on every successful response, so the first history request is
            // also what makes it appear.
            this.windowPresentBox.SetActive(true);

            //====================================
            // 受領ポップアップの出現と初期状態
            //====================================
            //受領済み・未受領タブの初期化
            InitToggleTabReceipt();

            //表示中の一覧生成処理を止めてから新しい一覧を生成する
            StopCoroutine("SetPresentHistoryRecipt");
            // Both builders are stopped by name, so a builder still waiting on textures for an
            // earlier page or tab cannot keep adding rows after the grids are reset.
            StopCoroutine("SetPresentHistoryNotRecipt");

            // Only one builder is started, matching the tab that made the request.
            if (receiptState == ReciptState.Receipt)
            {
                // StartCoroutine with the method name is what lets the StopCoroutine calls above
                // find and stop this builder.
                StartCoroutine("SetPresentHistoryRecipt", json);
            }
            else if (receiptState == ReciptState.NotReceipt)
            {
                StartCoroutine("SetPresentHistoryNotRecipt", json);
            }
        }
    }

    /// <summary>
    /// プレゼント受領結果をチェック
    /// </summary>
    private void CheckResultPresentRecipt(JSONObject json)
    {
        //調査する
        if (json.GetField("API_STATE").str == GameManager.ErrorCode.OK.ToString())
        {
            // On success the history window is swapped for the result window; on a non-OK state
            // nothing changes and the history stays visible.
            this.windowPresentHistory.SetActive(false);
            this.windowPresentResultRecipt.SetActive(true);

            // reciptPresentId was stored by APIRequestPresentRecipt when the request was sent.
            if (reciptPresentId == ALL_PRESENT_RECIPT_ID)
            {
                //プレゼントを「一括受領の場合
                bool receiptPack = false;
                string messageWindowResultRecipt = string.Empty;

                // When "ok" is present its count is always shown, even a count of 0.
                if (json.GetField("ok") != null)
                {
                    // The JSON number is read as a float and cast to int.
                    int cntOk = (int)json.GetField("ok").n;
                    messageWindowResultRecipt += string.Format(FORMAT_RECIPT_PACK, cntOk);
                    receiptPack = true;
                }

                // When "ng" is present but 0, nothing is added, so ok 3 and ng 0 shows one line
                // while ok 3 and ng 1 shows two.
                if (json.GetField("ng") != null)
                {
                    int cntNg = (int)json.GetField("ng").n;
                    if (cntNg > 0)
                    {
                        messageWindowResultRecipt += string.Format(FORMAT_NOT_RECIPT_PACK, cntNg);
                        receiptPack = true;
                    }
                }

                // A bulk response with neither count falls back to the single-claim message.
                if (receiptPack)
                {
                    this.uiLabelPresentResultRecipt.text = messageWindowResultRecipt;
                }
                else
                {
                    this.uiLabelPresentResultRecipt.text = FORMAT_RECIPT_ITEM_ONE;
                }
            }
            else
            {
                //単体プレゼントを受領した場合
                this.uiLabelPresentResultRecipt.text = FORMAT_RECIPT_ITEM_ONE;
            }

            // Played only on an OK result, after the label text is set.
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_SELECT_01],1);
        }
    }

    /// <summary>
    /// プレゼント受領結果画面のOKボタン
    /// </summary>
    public void OnClickButtonPresentResultReciptOk()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.DefineManager.SE_RESOURCE_PATH_INDEX.VOICE_OPEN_01],1);
        // Re-opening from the result window sets both open flags again, so the refreshed unclaimed
        // list starts at its first page.
        this.InitOpenPresentHistory();
    }

    /// <summary>
    /// プレゼント履歴画面の初期化
    /// </summary>
    private void InitOpenPresentHistory()
    {
        // Both flags are set together, so whichever tab is requested next starts at its first
        // page.
        this.openWindowFlagRecipt = true;
        this.openWindowFlagNotRecipt = true;

        // The unclaimed tab is shown first, so only the button that switches to the received tab
        // stays visible.
        this.objTabButtonNotRecipt.SetActive(false);
        this.objTabButtonRecipt.SetActive(true);
        this.windowPresentHistory.SetActive(true);

        this.windowPresentResultRecipt.SetActive(false);
        // This is the only request made on opening; the received list loads when its tab is
        // pressed.
        StartCoroutine("APIRequestPresentBoxHistory", ReciptState.NotReceipt);
    }

    /// <summary>
    /// プレゼント受領のAPIアクセス
    /// </summary>
    /// <param name="presentId">プレゼントID</param>
    /// <returns></returns>
    private IEnumerator APIRequestPresentRecipt(string presentId)
    {
        // Stored before the request so the result check can tell a bulk claim from a single one.
        reciptPresentId = presentId;
        //APIアクセス　パラメータ調整
        string url = "myroom/process_present.php";
        Hashtable param = new Hashtable();
        // Either one present's id from its list entry or the bulk id for claiming everything.
        param.Add("present_id", presentId);

        //APIアクセス開始
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(url, param);
        // Polls the shared HTTP manager once per frame, as the history request does.
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
        // Error
        bool isError = true;
        // Missing responses or ones without API_STATE are dropped, and no result window appears.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (!isError)
        {
            //プレゼント受領結果をチェック
            CheckResultPresentRecipt(json);
        }
    }
}
