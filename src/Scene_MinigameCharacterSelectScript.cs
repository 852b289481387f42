/*
 * Drives the campaign minigame's character selection screen. On start it switches the minigame
 * mode to Campaign and fetches campaign data from the server. That response enables the character
 * buttons for joined clubs, shows the draw-point count and records the gold and silver ticket
 * stocks, and then the screen fades in. Clicks then move through five windows, shown one at a
 * time: a character choice opens the bet window when points remain, or the ticket window when none
 * do; a bet opens a confirmation window that leads on to the minigame scene. Handlers share state
 * through fields: betPoint, taskFukubikiTicketKey, jsonData and the shared player parameters. A
 * separate flow started by APIRequestJoinCharacterJoinData fills the club-state widgets and then
 * the ticket-count labels from two other endpoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameManager;

//=========================================
//シーン:ミニゲームキャラクター選択
//=========================================
[RequireComponent(typeof(ResourceLoadForWWWScript))]
public class Scene_MinigameCharacterSelectScript : BaseClass.Scene_BaseScript<Scene_MinigameCharacterSelectScript>
{
    // クラブ加入状況
    [SerializeField] private List<string> listRunGameStateKey;
    /// <summary>
    /// Paired by index with listRunGameStateKey: entry j shows the rungame_state value read under
    /// key j. Entry i also receives the club flag of the i-th entry in
    /// defineManagerScript.CharacterKey, so both lists must follow that order.
    /// </summary>
    [SerializeField] private List<GameObject> listJoinClubState;

    // キャンペーンロゴ
    [SerializeField] private UILabel labelTicketCountGold;
    /// <summary>
    /// The two labels are written only by SetStockTicketData, and each keeps its previous text when
    /// the reply has no matching ticket entry.
    /// </summary>
    [SerializeField] private UILabel labelTicketCountSilver;
    /// <summary>
    /// Indexed by the value GetCharacterType returns, so button order must match the order of
    /// defineManagerScript.CharacterKey.
    /// </summary>
    [SerializeField] private GameObject[] characterButtonList;
    /// <summary>
    /// Paired by index with disableFukubikiList; slot i shows its enabled object while fewer than
    /// i+1 points have been used up in SetFukubikiPoint's count, and its disabled object otherwise.
    /// The disable list must be at least as long as this one.
    /// </summary>
    [SerializeField] private GameObject[] enableFukubikiList;
    [SerializeField] private GameObject[] disableFukubikiList;
    [SerializeField] private GameObject fukubikiPointRoot;
    /// <summary>
    /// One point display that is re-parented under whichever root the open window needs, then reset
    /// to local origin, unit scale and zero rotation so it fits its new parent.
    /// </summary>
    [SerializeField] private GameObject fukubikiPointObject;
    [SerializeField] private UITexture logoTexture;
    /// <summary>
    /// Counters fed from goldItemParam.Num and silverItemParam.Num at the end of SetItem.
    /// </summary>
    [SerializeField] private CreateGraphicFontNumberObjectForNGUIScript itemGoldCountNumber;
    [SerializeField] private CreateGraphicFontNumberObjectForNGUIScript itemSilverCountNumber;

    // ウィンドウ
    [SerializeField] private GameObject betPointWindow;
    /// <summary>
    /// ShowWindow activates exactly one of these five windows per branch, and HideWindow
    /// deactivates all of them.
    /// </summary>
    [SerializeField] private GameObject selectCharacterWindow;
    [SerializeField] private GameObject selectItemWindow;
    [SerializeField] private GameObject useItemWindow;
    [SerializeField] private GameObject resultItemWindow;

    // Window0
    [SerializeField] private UILabel window0_MessageLabel;
    [SerializeField] private UILabel window0_MessageLabel2;
    /// <summary>
    /// Button i stays colored and clickable only while i is below fukubikiPoint; the rest are
    /// grayed and their colliders are switched off.
    /// </summary>
    [SerializeField] private GameObject[] window0_buttons;

    // Window1
    [SerializeField] private UILabel window1_MessageLabel;

    // Window2
    [SerializeField] private UILabel window2_MessageLabel;
    [SerializeField] private GameObject window2_enableItemGold;
    [SerializeField] private GameObject window2_disableItemGold;
    [SerializeField] private UILabel window2_itemGoldLabel;
    [SerializeField] private GameObject window2_enableItemSilver;
    [SerializeField] private GameObject window2_disableItemSilver;
    [SerializeField] private UILabel window2_itemSilverLabel;
    /// <summary>
    /// Parent used for the point display while the ticket selection window is open.
    /// </summary>
    [SerializeField] private GameObject window2_pointRoot;

    // Window3
    [SerializeField] private UILabel window3_SummaryLabel;
    [SerializeField] private UILabel window3_CountLabel;
    [SerializeField] private UILabel window3_RemarkLabel;
    [SerializeField] private GameObject window3_GoldSprite;
    [SerializeField] private GameObject window3_SilverSprite;
    /// <summary>
    /// Parent used for the point display while the ticket confirmation window is open.
    /// </summary>
    [SerializeField] private GameObject window3_pointRoot;

    // Window4
    [SerializeField] private UILabel window4_MessageLabel;

    // ウィンドウID
    private enum WindowID
    {
        /// <summary>
        /// Selects a branch in ShowWindow; the values follow the Window0 to Window4 field groups in
        /// order.
        /// </summary>
        BetPoint = 0,
        SelectCharacter,
        SelectItem,
        UseItem,
        ResultItem,

        /// <summary>
        /// No ShowWindow branch handles Max, so passing it only plays the sound and stops the
        /// tween.
        /// </summary>
        Max
    }

    // アニメーション
    [SerializeField] private TweenScale messageTween;

    /// <summary>
    /// Holds the latest campaign reply that passed CheckJson; it stays null until a reply succeeds,
    /// and the wait loops in Start and SetItemData poll it.
    /// </summary>
    private JSONObject jsonData;
    /// <summary>
    /// Current draw-point count from run_point. SetFukubikiPoint rewrites it after every successful
    /// campaign or ticket reply.
    /// </summary>
    private int fukubikiPoint;
    /// <summary>
    /// Set by the OnClickBetN handlers. It is read by the confirmation window text and copied to
    /// the player parameters on scene change.
    /// </summary>
    private int betPoint;

    // APIのPHPファイルのパス
    readonly string PHP_PATH_CAMPAIGN = "campaign_gate/start_campaign_rungame.php";

    // キャンペーンロゴテクスチャのパス
    readonly string CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";

    // 福引券アイテムキー
    readonly string FUKUBIKI_TICKET_KEY_GOLD = "itm_a007";
    /// <summary>
    /// Item keys matched against item_key in the item_list replies and kept in
    /// taskFukubikiTicketKey to say which ticket is pending.
    /// </summary>
    readonly string FUKUBIKI_TICKET_KEY_SILVER = "itm_a006";

    // クラブ参加状況
    readonly string NOT_JOIN_STATE = "0";
    /// <summary>
    /// Compared with the fanclub_flag strings from the server. SetCharacterClubData also parses it
    /// to an int to compare with the stored FanclubJoinFlag.
    /// </summary>
    readonly string JOIN_STATE = "1";

    // ミニゲーム用
    readonly string BET_MESSAGE_FORMAT = "消費する福引ptを選んでください";
    readonly string BET_MESSAGE_FORMAT2 = "(消費する福引ptが多いほど獲得スコアと獲得コインが多くなります)";
    /// <summary>
    /// Filled with betPoint and then the selected character name.
    /// </summary>
    readonly string CHECK_SELECT_MESSAGE_FORMAT = "{0}pt消費して{1}でプレイしますか？";
    /// <summary>
    /// The bracketed hex codes are NGUI color markup, and [-] ends the color.
    /// </summary>
    readonly string FORMAT_CHECK_USE_TICKET = "[bd0000]{0}を使いますか？[-]";
    readonly string FORMAT_RESULT_USE_TICKET = "[904500]福引ポイントが{0}回復しました![-]";
    readonly string FORMAT_RESULT_USE_TICKET_MAX = "[904500]福引ポイントがMAX回復しました![-]";
    readonly string FORMAT_CHECK_USE_STOCK_TICKET_COUNT = "[000000]所持数 {0}枚[-]";
    readonly string FORMAT_ITEM_EFFECT = "[000000]{0}[-]";
    readonly string TICKET_COUNT_FORMAT = "× {0}";

    /// <summary>
    /// The shortage text comes from ClickButtonCharacter and the offer text from
    /// OnClickFukubikiButton; both are set before the same window opens.
    /// </summary>
    readonly string WINDOW2_MESSAGE_EMPTY = "[bd0000]福引Ptが足りません[-]";
    readonly string WINDOW2_MESSAGE = "[bd0000]福引券を使用しますか？[-]";

    // アイテム情報
    private stItemsParameters goldItemParam = new stItemsParameters();
    /// <summary>
    /// Both counts are reset to zero on every SetItem call, so a ticket missing from item_list
    /// shows as zero.
    /// </summary>
    private stItemsParameters silverItemParam = new stItemsParameters();
    /// <summary>
    /// Stays empty until one of the ticket buttons is pressed. UseItem and ResultItem fill their
    /// labels only when it matches one of the two ticket keys.
    /// </summary>
    private string taskFukubikiTicketKey = string.Empty;

    //------------------------------
    // 初期処理
    //------------------------------
    private IEnumerator Start()
    {
        // BGM再生
        StartCoroutine(PlayBGM());

        // ゲームモードをキャンペーンに変える
        GameParameterManegerScript.instance.PlayerParameters.MiniGameMode = MiniGameModeKind.Campaign;

        // キャンペーン情報を取得
        yield return StartCoroutine(this.APIRequestCampaign());
        // APIRequestCampaign sets jsonData only when CheckJson passes; on failure it requests the
        // event-top scene change instead.
        while (jsonData == null)
        {
            yield return null;
        }

        // キャラ情報セット
        this.SetCharacterData(jsonData);

        // 福引券セット
        if (SetFukubikiPoint(jsonData) == false)
        {
            // 福引Ptが足りない
            SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTop.ToString());
        }

        // 福引券情報
        this.SetItem(jsonData);

        // キャンペーンのロゴテクスチャ読み込み
        StartCoroutine(this.LoadTextureCampaignLogo());

        // Cleared here so that the wait loop in SetItemData only moves on after a new campaign
        // reply has been stored.
        jsonData = null;

        // ウィンドウを全て隠す
        HideWindow(false);

        // フェード開始
        while (ScreenFadeManagerScript.instance.CheckFade())
        {
            // Fade-in waits until any running fade has finished; HideWindow(false) just above
            // closes every window without the close sound.
            yield return null;
        }
        ScreenFadeManagerScript.instance.FadeIn();
    }

    /// <summary>
    /// Polls each frame until the sound engine exists, then starts the title BGM; Start runs this
    /// without waiting on it.
    /// </summary>
    private IEnumerator PlayBGM()
    {
        while (Utage.SoundManager.GetInstance().Engine == null)
        {
            yield return 0;
        }
        Utage.SoundManager.GetInstance().PlayBGM(BGM_No.MinigameTitleAndAreaSelect);
    }

    // 外部API取得
    private IEnumerator APIRequestCampaign()
    {
        // The campaign key is sent under two names, and get_itemlist asks for the item_list that
        // SetItem reads.
        Hashtable param = new Hashtable();
        param.Add("campaign_key", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("get_campaign_rungame", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("get_itemlist", "1");

        // API初期化確認
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            // Waits for the HTTP manager to be idle before starting the request, then waits again
            // until the reply has arrived.
            yield return null;
        }

        // API実行
        HttpAccessApiManagerScript.instance.HttpAccessStart(PHP_PATH_CAMPAIGN, param);

        // 通信完了待ち
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            yield return null;
        }

        // The reply is accepted only when API_STATE equals ErrorCode.OK; any other reply sends the
        // player back to the event top.
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
        bool isError = true;

        if (CheckJson(json))
        {
            jsonData = json;
            isError = false;
        }

        if (isError == true)
        {
            // イベントTOPに戻る
            SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTop.ToString());
        }
    }

    /// <summary>
    /// キャラクター情報のセット
    /// </summary>
    private void SetCharacterData(JSONObject json)
    {
        //=====================================
        // 入部判定を初期化
        //=====================================
        bool[] isEnableCharacterList = new bool[characterButtonList.Length];
        // Every button starts disabled; only characters whose reply entry has fanclub_flag equal
        // to JOIN_STATE are switched on below.
        for (int i = 0; i < isEnableCharacterList.Length; i++)
        {
            isEnableCharacterList[i] = false;
        }

        //=====================================
        // キャラ情報を解析
        //=====================================
        JSONObject characterList = this.GetFieldSafe(json, "character_list");
        // GetFieldSafe returns an empty object for a missing field, so a reply without
        // character_list leaves every button disabled.
        for (int i = 0; i < characterList.Count; i++)
        {
            // キャラ名を取得
            string charaKey = this.GetFieldSafe(characterList[i], "character_key").str;
            // Maps the key to its index in defineManagerScript.CharacterKey. If the same key
            // appears twice, the last entry's flag wins.
            int charaID = (int)GetCharacterType(charaKey);

            // The bound check keeps a character id at or beyond the number of buttons from
            // indexing past the array.
            if (charaID < isEnableCharacterList.Length)
            {
                // 入部判定を取得
                string clubFlag = this.GetFieldSafe(characterList[i], "fanclub_flag").str;
                // Any flag other than JOIN_STATE, including a missing one, counts as not joined.
                isEnableCharacterList[charaID] = (clubFlag == JOIN_STATE) ? true : false;
            }
        }

        //=====================================
        // 入部していない場合のキャラアイコンを触れないようにする
        //=====================================
        for (int i = 0; i < isEnableCharacterList.Length; i++)
        {
            // A disabled button is grayed, and its UIButton and BoxCollider are both turned off so
            // it ignores touches.
            if (isEnableCharacterList[i] == true)
            {
                // 有効
                characterButtonList[i].GetComponent<UISprite>().color = Color.white;
                characterButtonList[i].GetComponent<UIButton>().enabled = true;
                characterButtonList[i].GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                // 無効
                characterButtonList[i].GetComponent<UISprite>().color = Color.gray;
                characterButtonList[i].GetComponent<UIButton>().enabled = false;
                characterButtonList[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Reads run_point from campaign_rungame_state, cutting any fraction by the int cast. It then
    /// redraws the point slots and the bet buttons from that value. Both the campaign reply and the
    /// ticket-use reply pass through here, so each must carry campaign_rungame_state.
    /// </summary>
    private bool SetFukubikiPoint(JSONObject json)
    {
        // キャンペーン情報解析
        JSONObject campaignRunGameState = this.GetFieldSafe(json, "campaign_rungame_state");

        // 福引券Pt取得
        int num = (int)this.GetFieldSafe(campaignRunGameState, "run_point").n;
        // fukubikiPoint keeps the full count, while num is used up slot by slot. For example, with
        // 3 points and 5 slots, slots 0 to 2 show as enabled and slots 3 and 4 as disabled.
        fukubikiPoint = num;

        // Pt数回分表示(5)
        for (int i = 0; i < enableFukubikiList.Length; i++)
        {
            // Each enabled slot uses up one point from num, so the remaining slots fall to the
            // else branch once num reaches zero.
            if (num > 0)
            {
                enableFukubikiList[i].SetActive(true);
                disableFukubikiList[i].SetActive(false);
                num--;
            }
            else
            {
                enableFukubikiList[i].SetActive(false);
                disableFukubikiList[i].SetActive(true);
            }
        }

        // ボタン有効状態変更(5)
        for (int i = 0; i < window0_buttons.Length; i++)
        {
            // With 3 points, buttons 0 to 2 stay active and buttons 3 and 4 are grayed.
            // defaultColor is set as well so the button keeps that color after hover and press
            // states.
            if (i < fukubikiPoint)
            {
                window0_buttons[i].GetComponent<UISprite>().color = Color.white;
                window0_buttons[i].GetComponent<UIButton>().defaultColor = Color.white;
                window0_buttons[i].GetComponent<UIButton>().enabled = true;
                window0_buttons[i].GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                window0_buttons[i].GetComponent<UISprite>().color = Color.gray;
                window0_buttons[i].GetComponent<UIButton>().defaultColor = Color.gray;
                window0_buttons[i].GetComponent<UIButton>().enabled = false;
                window0_buttons[i].GetComponent<BoxCollider>().enabled = false;
            }
        }

        // Returns true on every path.
        return true;
    }

    /// <summary>
    /// Reads item_list with plain GetField, so the reply must contain it. Each matching entry is
    /// passed to CreateItemJsonData; the Num, ItemName, ItemDescription and Param1 values that
    /// later windows read are taken from that ticket's entry.
    /// </summary>
    private void SetItem(JSONObject json)
    {
        // 福引券情報取得
        JSONObject itemList = json.GetField("item_list");

        // Resetting first means a ticket missing from the list shows a zero count, not a stale
        // one.
        goldItemParam.Num = 0;
        silverItemParam.Num = 0;

        for (int i = 0; i < itemList.Count; i++)
        {
            // Each entry is checked against both keys, so the order of entries in item_list does
            // not matter.
            if (itemList[i].GetField("item_key").str == FUKUBIKI_TICKET_KEY_GOLD)
            {
                goldItemParam.CreateItemJsonData(itemList[i]);
            }
            else if (itemList[i].GetField("item_key").str == FUKUBIKI_TICKET_KEY_SILVER)
            {
                silverItemParam.CreateItemJsonData(itemList[i]);
            }
        }

        // Pushes the new counts to the on-screen number objects; the window 2 labels are refreshed
        // separately when that window opens.
        itemGoldCountNumber.ValueForInt = goldItemParam.Num;
        itemSilverCountNumber.ValueForInt = silverItemParam.Num;
    }

    //------------------------------------
    // コルーチン:キャンペーンのロゴテクスチャ取得
    //------------------------------------
    private IEnumerator LoadTextureCampaignLogo()
    {
        // The loader serves one request at a time, so this waits for any load already running
        // before it starts the logo load.
        ResourceLoadForWWWScript resourceLoadForWWW = GetComponent<ResourceLoadForWWWScript>();

        while (resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }

        //  テクスチャをロード
        string path = string.Format(CAMPAGIN_LOGO_TEXTURE_PATH, GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        // The campaign key fills the placeholder in the logo path.
        resourceLoadForWWW.Load(path);

        // Waits again until this logo request has finished before reading the texture.
        while (resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }

        // テクスチャを適用する
        Texture2D texture = resourceLoadForWWW.GetTexture2D();
        // When no texture is returned, the logo keeps its current texture and size; otherwise the
        // widget is resized to the texture's pixel size.
        if (texture != null)
        {
            logoTexture.mainTexture = texture;
            logoTexture.width = texture.width;
            logoTexture.height = texture.height;
        }
    }

    //------------------------------
    // UI: キャラクター選択時の処理
    //------------------------------
    private void ClickButtonCharacter()
    {
        // Called after a character handler has stored the chosen name. The point count decides
        // which window comes next.
        if (fukubikiPoint > 0)
        {
            // 有効Pt数がある（BET画面へ）
            ShowWindow(WindowID.BetPoint);
        }
        else
        {
            // 有効Pt数がない（アイテム使用確認画面へ）
            window2_MessageLabel.text = WINDOW2_MESSAGE_EMPTY;
            // The shortage message is set here because the SelectItem branch of ShowWindow does
            // not touch window2_MessageLabel.
            ShowWindow(WindowID.SelectItem);
        }
    }

    //------------------------------
    // UI: すべてのウィンドウを閉じる
    //------------------------------
    private void HideWindow(bool isSound = true)
    {
        // Startup passes false so no close sound plays when the scene opens.
        if (isSound == true)
        {
            // SE再生
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuClose]);
        }

        // 福引Pt設定
        fukubikiPointObject.transform.parent = fukubikiPointRoot.transform;
        // Returns the shared point display to its main root, undoing any re-parenting done by the
        // SelectItem or UseItem windows.
        fukubikiPointObject.transform.localPosition = UnityEngine.Vector3.zero;
        fukubikiPointObject.transform.localScale = UnityEngine.Vector3.one;
        // eulerAngles sets world rotation, unlike the local position and scale set on the two
        // lines above.
        fukubikiPointObject.transform.eulerAngles = UnityEngine.Vector3.zero;

        // ウィンドウ非表示
        betPointWindow.SetActive(false);
        selectCharacterWindow.SetActive(false);
        selectItemWindow.SetActive(false);
        useItemWindow.SetActive(false);
        // The message tween is enabled only while no window is open; ShowWindow disables it again.
        resultItemWindow.SetActive(false);

        // アニメーション再生
        messageTween.enabled = true;
    }

    //------------------------------
    // UI: 指定されたウィンドウを開く
    //------------------------------
    private void ShowWindow(WindowID id, bool isSound = true)
    {
        // OnClickCheckFukubikiReturn passes false so that only its own close sound is heard.
        if (isSound == true)
        {
            // SE再生
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuOpen]);
        }

        // Each branch fills its window's labels from fields set by earlier clicks, then activates
        // that one window and deactivates the other four.
        if (id == WindowID.BetPoint)
        {
            // BET画面
            window0_MessageLabel.text = this.BET_MESSAGE_FORMAT;
            window0_MessageLabel2.text = this.BET_MESSAGE_FORMAT2;

            betPointWindow.SetActive(true);
            selectCharacterWindow.SetActive(false);
            selectItemWindow.SetActive(false);
            useItemWindow.SetActive(false);
            resultItemWindow.SetActive(false);
        }
        else if (id == WindowID.SelectCharacter)
        {
            // 確認画面
            window1_MessageLabel.text = string.Format(CHECK_SELECT_MESSAGE_FORMAT, betPoint, GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName.ToString());

            // The confirmation text uses betPoint from OnClickBetN and the name stored by the
            // character handler.
            betPointWindow.SetActive(false);
            selectCharacterWindow.SetActive(true);
            selectItemWindow.SetActive(false);
            useItemWindow.SetActive(false);
            resultItemWindow.SetActive(false);
        }
        else if (id == WindowID.SelectItem)
        {
            // 福引Pt設定
            fukubikiPointObject.transform.parent = window2_pointRoot.transform;
            // Moves the shared point display into the ticket window so the player sees current
            // points beside the tickets.
            fukubikiPointObject.transform.localPosition = UnityEngine.Vector3.zero;
            fukubikiPointObject.transform.localScale = UnityEngine.Vector3.one;
            fukubikiPointObject.transform.eulerAngles = UnityEngine.Vector3.zero;

            // 福引券アイテム
            window2_itemGoldLabel.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, goldItemParam.Num);
            // A ticket with a count of zero or less shows its disabled variant; the count label is
            // written either way.
            if (goldItemParam.Num <= 0)
            {
                window2_enableItemGold.SetActive(false);
                window2_disableItemGold.SetActive(true);
            }
            else
            {
                window2_enableItemGold.SetActive(true);
                window2_disableItemGold.SetActive(false);
            }

            window2_itemSilverLabel.text = string.Format(FORMAT_CHECK_USE_STOCK_TICKET_COUNT, silverItemParam.Num);
            // The silver ticket follows the same rule as the gold one.
            if (silverItemParam.Num <= 0)
            {
                window2_enableItemSilver.SetActive(false);
                window2_disableItemSilver.SetActive(true);
            }
            else
            {
                window2_enableItemSilver.SetActive(true);
                window2_disableItemSilver.SetActive(false);
            }

            betPointWindow.SetActive(false);
            selectCharacterWindow.SetActive(false);
            selectItemWindow.SetActive(true);
            useItemWindow.SetActive(false);
            resultItemWindow.SetActive(false);
        }
        else if (id == WindowID.UseItem)
        {
            // 福引Pt設定
            fukubikiPointObject.transform.parent = window3_pointRoot.transform;
            fukubikiPointObject.transform.localPosition = UnityEngine.Vector3.zero;
            fukubikiPointObject.transform.localScale = UnityEngine.Vector3.one;
            fukubikiPointObject.transform.eulerAngles = UnityEngine.Vector3.zero;

            // 福引券使用確認前
            if (taskFukubikiTicketKey == this.FUKUBIKI_TICKET_KEY_GOLD)
            {
                // Summary, stock count and description are taken from the parameters SetItem
                // filled for the pending ticket.
                window3_SummaryLabel.text = string.Format(this.FORMAT_CHECK_USE_TICKET, goldItemParam.ItemName);
                window3_CountLabel.text = string.Format(this.FORMAT_CHECK_USE_STOCK_TICKET_COUNT, goldItemParam.Num);
                window3_RemarkLabel.text = string.Format(this.FORMAT_ITEM_EFFECT, goldItemParam.ItemDescription);
                window3_GoldSprite.SetActive(true);
                window3_SilverSprite.SetActive(false);
            }
            else if (taskFukubikiTicketKey == this.FUKUBIKI_TICKET_KEY_SILVER)
            {
                window3_SummaryLabel.text = string.Format(this.FORMAT_CHECK_USE_TICKET, silverItemParam.ItemName);
                window3_CountLabel.text = string.Format(this.FORMAT_CHECK_USE_STOCK_TICKET_COUNT, silverItemParam.Num);
                window3_RemarkLabel.text = string.Format(this.FORMAT_ITEM_EFFECT, silverItemParam.ItemDescription);
                window3_GoldSprite.SetActive(false);
                window3_SilverSprite.SetActive(true);
            }

            // The window opens even when taskFukubikiTicketKey matches neither key; in that case
            // its labels keep their earlier text.
            betPointWindow.SetActive(false);
            selectCharacterWindow.SetActive(false);
            selectItemWindow.SetActive(false);
            useItemWindow.SetActive(true);
            resultItemWindow.SetActive(false);
        }
        else if (id == WindowID.ResultItem)
        {
            // 福引Pt設定
            fukubikiPointObject.transform.parent = fukubikiPointRoot.transform;
            fukubikiPointObject.transform.localPosition = UnityEngine.Vector3.zero;
            fukubikiPointObject.transform.localScale = UnityEngine.Vector3.one;
            fukubikiPointObject.transform.eulerAngles = UnityEngine.Vector3.zero;

            // 福引券使用結果表示
            if (taskFukubikiTicketKey == this.FUKUBIKI_TICKET_KEY_GOLD)
            {
                // The gold ticket shows the full-recovery message. The silver ticket shows its
                // Param1 value as the amount restored.
                window4_MessageLabel.text = this.FORMAT_RESULT_USE_TICKET_MAX;
            }
            else if (taskFukubikiTicketKey == this.FUKUBIKI_TICKET_KEY_SILVER)
            {
                // Param1 is shown as a string, so the label prints whatever value the item data
                // carries.
                window4_MessageLabel.text = string.Format(this.FORMAT_RESULT_USE_TICKET, silverItemParam.Param1.ToString());
            }

            betPointWindow.SetActive(false);
            selectCharacterWindow.SetActive(false);
            selectItemWindow.SetActive(false);
            useItemWindow.SetActive(false);
            resultItemWindow.SetActive(true);
        }

        // アニメーションを停止
        messageTween.enabled = false;
    }

    //------------------------------
    // UI: キャラクター決定
    //------------------------------
    public void OnClickHaruka()
    {
        // Each character handler stores its fixed name in the shared player parameters before the
        // common click flow runs.
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.遙香;
        ClickButtonCharacter();
    }

    public void OnClickMiyu()
    {
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.美夢;
        ClickButtonCharacter();
    }

    public void OnClickSakumi()
    {
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.咲美;
        ClickButtonCharacter();
    }

    public void OnClickHibiki()
    {
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.響;
        ClickButtonCharacter();
    }

    public void OnClickKyouko()
    {
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = CheerleadingClubInfoScript.CharacterName.恭子;
        ClickButtonCharacter();
    }

    //------------------------------
    // UI: BET数の決定
    //------------------------------
    public void OnClickBet1()
    {
        // Each bet handler stores its fixed amount of 1 to 5 points. SetFukubikiPoint keeps the
        // buttons for amounts above the current points disabled.
        betPoint = 1;
        ShowWindow(WindowID.SelectCharacter);
    }

    public void OnClickBet2()
    {
        betPoint = 2;
        ShowWindow(WindowID.SelectCharacter);
    }

    public void OnClickBet3()
    {
        betPoint = 3;
        ShowWindow(WindowID.SelectCharacter);
    }

    public void OnClickBet4()
    {
        betPoint = 4;
        ShowWindow(WindowID.SelectCharacter);
    }

    public void OnClickBet5()
    {
        betPoint = 5;
        ShowWindow(WindowID.SelectCharacter);
    }

    //------------------------------
    // UI: 福引券を使用開始
    //------------------------------
    public void OnClickFukubikiButton()
    {
        // Sets the ticket offer message; the same window opened from ClickButtonCharacter shows
        // the shortage message instead.
        window2_MessageLabel.text = WINDOW2_MESSAGE;
        ShowWindow(WindowID.SelectItem);
    }

    //------------------------------
    // UI: ウィンドウを閉じる
    //------------------------------
    public void OnClickHideWindow()
    {
        HideWindow();
    }

    //------------------------------
    // UI: BET画面に戻る
    //------------------------------
    public void OnClickReturnBet()
    {
        // Goes back from the confirmation window; the bet labels are rebuilt, and betPoint keeps
        // its value until another bet is chosen.
        ShowWindow(WindowID.BetPoint);
    }

    //------------------------------
    // UI: 次のシーンに遷移する
    //------------------------------
    public void OnClickNextScene()
    {
        // Copies the bet into the shared player parameters before leaving the scene, where the
        // next scene can read it.
        GameParameterManegerScript.instance.PlayerParameters.MiniGameBetPoint = betPoint;
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuOpen]);
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Minigame.ToString());
    }

    //------------------------------
    // UI: ショップに遷移する
    //------------------------------
    public void OnClickShopButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuOpen]); 
        // Opens the shop in its consumable-item mode through the second argument.
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Shop.ToString(), SceneShopMode.OpenConsumableItem);
    }

    //------------------------------
    // UI: 前のシーンに戻る
    //------------------------------
    public void OnClickReturn()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuClose]);
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_EventTop.ToString());
    }

    //------------------------------
    // UI: 金の福引券消費
    //------------------------------
    public void OnClickFukubikiUseGoldTicket()
    {
        taskFukubikiTicketKey = this.FUKUBIKI_TICKET_KEY_GOLD;
        ShowWindow(WindowID.UseItem);
    }

    //------------------------------
    // UI: 銀の福引券消費
    //------------------------------
    public void OnClickFukubikiUseSilverTicket()
    {
        taskFukubikiTicketKey = this.FUKUBIKI_TICKET_KEY_SILVER;
        ShowWindow(WindowID.UseItem);
    }

    //------------------------------
    // UI: 福引券使用確認画面から戻る
    //------------------------------
    public void OnClickCheckFukubikiReturn()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuClose]);
        // Plays the close sound here and passes false so ShowWindow does not also play the open
        // sound.
        ShowWindow(WindowID.SelectItem, false);
    }

    //------------------------------
    // UI: 福引券使用
    //------------------------------
    public void OnClickCheckFukubikiUse()
    {
        // Uses the ticket chosen in the previous step; taskFukubikiTicketKey must have been set by
        // one of the ticket buttons.
        StartCoroutine(APIRequestUseFukubikiPoint(this.taskFukubikiTicketKey));
    }

    /// <summary>
    /// Posts the ticket use with the campaign key as parameter1. The reply is accepted when it has
    /// any API_STATE field, not only OK. On failure nothing changes and the confirmation window
    /// stays open.
    /// </summary>
    private IEnumerator APIRequestUseFukubikiPoint(string ticketKey)
    {
        string url = "item/process_item.php";
        Hashtable param = new Hashtable();
        param.Add("get_rungame", "1");

        param.Add("item_key", ticketKey);
        param.Add("parameter1", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);
        param.Add("get_campaign_rungame", GameParameterManegerScript.instance.CommonCampaignParameters.CampaignKey);

        // API実行
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);

        // 通信完了待ち
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
        bool isError = true;

        // Unlike CheckJson, this does not compare API_STATE with ErrorCode.OK.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            // 使用結果画面へ遷移
            this.SetFukubikiPoint(json);
            // Points are redrawn from the reply before the result window opens. Ticket counts are
            // refreshed only later, when the result window is closed.
            ShowWindow(WindowID.ResultItem);
        }
    }

    //------------------------------
    // UI: 福引券使用結果から戻る
    //------------------------------
    public void OnClickResultFukubikiOk()
    {
        // Closing the result window moves the point display back to its main root and resumes the
        // message tween.
        this.HideWindow();

        // Refetches campaign data so the ticket counts reflect the ticket just used.
        StartCoroutine(SetItemData());
    }

    /// <summary>
    /// Waits for the campaign request and then for jsonData before SetItem reads it. Only item data
    /// is refreshed here; character buttons and points are left as they are.
    /// </summary>
    private IEnumerator SetItemData()
    {
        // キャンペーン情報を取得
        yield return StartCoroutine(this.APIRequestCampaign());
        // If the request fails, jsonData keeps whatever value it held before, so this loop does
        // not always wait for new data.
        while (jsonData == null)
        {
            yield return null;
        }

        // 福引券情報
        this.SetItem(jsonData);
    }

    //----------------------------------------------------------------
    //キャラクターアイコンをタッチすると
    //引数「cheerleadingClubInfo.CharaName」=キャラの種類
    //を持ったステージ選択画面へ遷移する
    //----------------------------------------------------------------
    public void OnClickCharacterIcon(CheerleadingClubInfoScript cheerleadingClubInfo)
    {
        // Takes the name from the touched icon's component instead of a fixed value and goes
        // straight to stage selection, skipping the bet windows.
        GameParameterManegerScript.instance.PlayerParameters.MiniGameCharacterName = cheerleadingClubInfo.CharaName;
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.MenuOpen]);
        SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString());
    }
    /// <summary>
    /// キャラクターのクラブ加入データのセット
    /// </summary>
    private void SetCharacterClubData(JSONObject _json)
    {
        // Runs only for an OK reply; any other state leaves the widgets as they are and does not
        // start the ticket request.
        if (_json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            JSONObject characterList = _json.GetField("character_list");
            // For each key in defineManagerScript.CharacterKey, the first reply entry with the
            // same character_key sets the club state of listJoinClubState at that key's index.
            for (int i = 0; i < defineManagerScript.CharacterKey.Length; i++)
            {
                for (int j = 0; j < characterList.Count; j++)
                {
                    JSONObject characterListData = characterList[j];
                    if (defineManagerScript.CharacterKey[i] == characterListData.GetField("character_key").str)
                    {
                        string fanclubJoinFlag = characterListData.GetField("fanclub_flag").str;
                        // Each club-state object must have a child named Enable that carries a
                        // CheerleadingClubInfoScript.
                        GameObject enableObject = listJoinClubState[i].transform.FindChild("Enable").gameObject;
                        // int.Parse throws on a missing or non-numeric flag. The parsed value is
                        // compared with JOIN_STATE in the ticket loop below.
                        enableObject.GetComponent<CheerleadingClubInfoScript>().FanclubJoinFlag = int.Parse(fanclubJoinFlag);
                        // Only the two known flag values change visibility; any other value leaves
                        // the Enable object in its current state.
                        if (fanclubJoinFlag == NOT_JOIN_STATE)
                        {
                            enableObject.SetActive(false);
                        }
                        else if (fanclubJoinFlag == JOIN_STATE)
                        {
                            enableObject.SetActive(true);
                        }
                        // Stops at the first matching entry, so later duplicates of the same key
                        // are ignored.
                        break;
                    }
                }

                // This block sits inside the character loop, so it runs once per key. Each pass
                // hides every ticket before drawing, so the end state is the same as a single
                // pass. The ticket-count request starts after the loop.
                JSONObject RunGameState = _json.GetField("rungame_state");
                for (int j = 0; j < listRunGameStateKey.Count; j++)
                {
                    // The value under key j is cut to an int and gives the number of tickets drawn
                    // for club object j.
                    int num = (int)RunGameState.GetField(listRunGameStateKey[j]).n;
                    GameObject scoreObject = listJoinClubState[j].transform.FindChild("TicketEnable").gameObject;

                    //チケットのリセット
                    for (int l = 0; l < scoreObject.transform.childCount; l++)
                    {
                        // Hides every ticket child first so that a smaller count than last time
                        // leaves no stale tickets visible.
                        scoreObject.transform.GetChild(l).gameObject.SetActive(false);
                    }

                    // Tickets are drawn only for joined clubs; for example, a joined club with a
                    // value of 2 shows children 0 and 1. The value must not exceed the number of
                    // children under TicketEnable.
                    if (listJoinClubState[j].transform.FindChild("Enable").GetComponent<CheerleadingClubInfoScript>().FanclubJoinFlag == int.Parse(JOIN_STATE))
                    {
                        //チケット描画
                        for (int k = 0; k < num; k++)
                        {
                            scoreObject.transform.GetChild(k).gameObject.SetActive(true);
                        }
                    }

                    // Lets the UIGrid lay out the visible tickets again after their active states
                    // change.
                    scoreObject.GetComponent<UIGrid>().Reposition();
                }
            }

            // 福引券情報リクエスト
            StartCoroutine(this.APIRequestStockFukubikiTicket());
        }
    }

    /// <summary>
    /// キャラクター入部データ取得
    /// </summary>
    private IEnumerator APIRequestJoinCharacterJoinData()
    {
        // Requests the club-join state; any reply with API_STATE goes on to SetCharacterClubData,
        // and a reply without it returns to the previous scene.
        string url = "rungame/start_rungame.php";
        Hashtable param = new Hashtable();

        param.Add("get_rungame", "1");

        // API実行
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);

        // 通信完了待ち
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
        bool isError = true;

        // Presence of API_STATE is enough here; SetCharacterClubData then checks that it is OK.
        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            SetCharacterClubData(json);
        }
        else
        {
            SceneManagerScript.instance.ChangeBeforeScene();
        }
    }

    /// <summary>
    /// 所持チケット数取得
    /// </summary>
    private void SetStockTicketData(JSONObject _json)
    {
        // An OK reply updates the two stock labels. Any other state returns to the previous scene.
        if (_json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            JSONObject itemList = _json.GetField("item_list");
            // These flags let the loop stop as soon as both tickets have been found.
            bool xDivDone = false;
            bool oneDivDone = false;

            for (int i = 0; i < itemList.Count; i++)
            {
                JSONObject _itemObj = itemList[i];

                if (_itemObj.GetField("item_key").str == FUKUBIKI_TICKET_KEY_GOLD)
                { 
                    // The count is printed from the raw num string of the reply, with no number
                    // conversion.
                    labelTicketCountGold.text = string.Format(TICKET_COUNT_FORMAT, _itemObj.GetField("num").str);
                    xDivDone = true;
                }
                
                if (_itemObj.GetField("item_key").str == FUKUBIKI_TICKET_KEY_SILVER)
                { 
                    labelTicketCountSilver.text = string.Format(TICKET_COUNT_FORMAT, _itemObj.GetField("num").str);
                    oneDivDone = true;
                }

                // Both ticket keys are checked on every entry, so the order of gold and silver in
                // the list does not matter.
                if (xDivDone && oneDivDone)
                {
                    break;
                }
            }
        }
        else
        {
            SceneManagerScript.instance.ChangeBeforeScene();
        }
    }

    /// <summary>
    /// 所持福引券数取得
    /// </summary>
    private IEnumerator APIRequestStockFukubikiTicket()
    {
        // Requests the player's item list for the ticket labels. A reply without API_STATE is
        // dropped and the labels stay as they were.
        string url = "item/start_item.php";
        Hashtable param = new Hashtable();

        param.Add("get_rungame", "1");

        // API実行
        HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);

        // 通信完了待ち
        while (HttpAccessApiManagerScript.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
        bool isError = true;

        if (json != null && json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        // Only replies carrying API_STATE reach SetStockTicketData, which decides between the OK
        // and failure paths.
        if (isError == false)
        {
            SetStockTicketData(json);
        }
    }


    //----------------------------------------------------------------
    //引数に渡されたキャラ名から該当するＣＴ種別を返す
    //----------------------------------------------------------------
    private GameManager.CharacterType GetCharacterType(string charaKey)
    {
        // Returns Other when the key matches no entry in defineManagerScript.CharacterKey.
        GameManager.CharacterType type = GameManager.CharacterType.Other;

        for (int i = 0; i < defineManagerScript.CharacterKey.Length; i++)
        {
            if (defineManagerScript.CharacterKey[i] == charaKey)
            {
                // The enum value is the key's index in CharacterKey; for example, a key at index 2
                // gives (CharacterType)2. The first match wins.
                type = (GameManager.CharacterType)i;
                break;
            }
        }

        return type;
    }

    /// <summary>
    /// APIの結果：OKかチェックする
    /// </summary>
    private static bool CheckJson(JSONObject json)
    {
        // A reply passes only when it is non-null, has API_STATE, and that field's string equals
        // ErrorCode.OK.
        if (json != null && json.GetField("API_STATE") != null
            && json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 安全な形式でデータ取得
    /// </summary>
    private JSONObject GetFieldSafe(JSONObject json, string fieldName)
    {
        // Returns the field when both the object and the field exist, and a new empty object
        // otherwise. This lets callers chain lookups without null checks.
        JSONObject result = null;

        if (json != null)
        {
            JSONObject data = json.GetField(fieldName);

            if (data != null)
            {
                result = data;
            }
        }

        // 取得できなかった場合は空のデータを返す
        if (result == null)
        {
            // A fresh empty object is returned on every miss, so callers can change the result
            // without affecting other lookups.
            result = new JSONObject();
        }

        return result;
    }

}
