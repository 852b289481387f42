/*
 * Drives the item scene, which has two modes: using items the player owns, and buying from the
 * item shop or the coin shop. The mode is taken from the shared scene manager on Start. The view
 * is then filled by CreateView, a coroutine that fetches the right list over HTTP, shows the tab
 * buttons for the mode, brings the chosen tab forward and builds the list. State changes go
 * through the two OpenItemTabState overloads, which rebuild only when the mode or tab actually
 * changes. The coin tab opens through CheckCoinBillingList instead, which first checks the store's
 * billing state. Update keeps the coin display in step, and LateUpdate repositions the grid one
 * frame after a rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アイテムシーンで使うスクリプト.
/// </summary>
public class Scene_ItemsScript : BaseClass.Scene_BaseScript<Scene_ItemsScript>
{
    /// <summary>
    /// Tab buttons sit in one row at Y 205, starting at X -485 and spaced 170 apart, so slot n is
    /// at -485 + 170 * n: slot 0 at -485, slot 2 at -145 and slot 4 at 195.
    /// </summary>
    private const float TabButtonPosX = -485.0f;	//　タブボタンのＸポジション.
    private const float TabButtonPosY = 205.0f;		//	タブボタンのＹポジション.
    private const float TabButtonDistanceX = 170.0f;//	タブボタンのＸポジションの間隔.

    /// <summary>　アイテムシーンの状態.</summary>
    public enum SceneItemState
    {
        /// <summary>
        /// Use mode shows the use window with the Item, Present and ScenarioCG tabs; shop mode
        /// shows the buy window with all five tabs.
        /// </summary>
        UseItem,    //　アイテム.
        BuyItem     //　ショップ.
    }

    /// <summary>　アイテムシーンのタブ状態.</summary>
    public enum ItemTabState
    {
        /// <summary>
        /// In shop mode the tabs are laid out in this same order, one slot each, from Item at slot
        /// 0 to BuyCoin at slot 4.
        /// </summary>
        Item = 0,       //　アイテム.
        Present,        //　プレゼント.
        Costume,        //　コスチューム.
        ScenarioCG,     //　シナリオＣＧ.
        BuyCoin         //　プレミアム.
    }

    /// <summary>　アイテムシーンのルール状態.</summary>
    public enum RuleTabState
    {
        /// <summary>
        /// These integer values are sent as the "type" parameter of the agreement request in
        /// RuleHTTPAccess, so they must match what the server expects.
        /// </summary>
        Rule1 = 1,      //　エルはーと利用条件.
        Rule2 = 2       //　エルはーとプライバシーポリシー.
    }

    /// <summary>　アイテムシーンの主なゲームオブジェクト達.</summary>
    public GameObject useItemView;      //　使用ウインドウ.
    public GameObject buyItemView;      //　購入ウインドウ.
    public GameObject RuleWindow;       //　ルールウィンドウ.
    public GameObject Rule1View;        //　ルール１ウィンドウ.
    public UIScrollView Rule1ScrollView;//　ルール１スクロールビュー.
    [SerializeField]
    private UIGrid Rule1UIGrid;         //　ルール１グリッド.
    [SerializeField]
    private UILabel Rule1Text;          //　ルールＴＥＸＴ.
    public GameObject Rule2View;        //　ルール２ウィンドウ.
    public UIScrollView Rule2ScrollView;//　ルール２スクロールビュー.
    [SerializeField]
    private UIGrid Rule2UIGrid;         //　ルール２グリッド.
    [SerializeField]
    private UILabel Rule2Text;          //　ルールＴＥＸＴ.

    /// <summary>
    /// Set once in Start from the scene manager's shop mode, and later changed only through
    /// OpenItemTabState(SceneItemState).
    /// </summary>
    private SceneItemState sceneitemState;      //　アイテムの状態.
    /// <summary>
    /// Public, so a value set in the inspector is the starting tab unless Start overrides it with
    /// BuyCoin for the coin shop.
    /// </summary>
    public ItemTabState itemTabState;           //　アイテムのタブ状態.
    public UIScrollView scrollView;             //　スクロールビュー.
    public UIGrid uigrid;                       //　グリッド.
    public UISprite itemButtonSprite;           //　１番目のタブボタン
    public UISprite PresentButtonSprite;        //　２番目のタブボタン
    public UISprite KosupureButtonSprite;       //　３番目のタブボタン
    public UISprite ScenarioCGButtonSprite;     //　４番目のタブボタン
    public UISprite BuyCoinButtonSprite;        //　５番目のタブボタン
    [SerializeField]
    private GameObject itemPrefab;              //　アイテムプレハブ.

    /// <summary>
    /// Set by ListCreate and cleared by LateUpdate, so the grid and scroll view are reset once per
    /// rebuild, after the new items have been parented.
    /// </summary>
    private bool reset;                         //　リセットフラグ

    /// <summary>
    /// ListCreate points this at one of three lists: the coin shop list, the item shop list, or the
    /// player's owned items held by the parameter manager. Because List is a reference type, this
    /// shares those lists rather than copying them.
    /// </summary>
    [SerializeField]
    private List<GameManager.stItemsParameters> listitem;                                       //　アイテムパラメータ.
    /// <summary>
    /// Cleared and refilled by CreateView each time shop mode is built for a tab other than
    /// BuyCoin.
    /// </summary>
    [SerializeField]
    private List<GameManager.stItemsParameters> itemshopsparameters = new List<GameManager.stItemsParameters>();      //　アイテムショップパラメーター.
    /// <summary>
    /// Filled only by CheckCoinBillingList; CreateView does not fetch coins itself.
    /// </summary>
    [SerializeField]
    private List<GameManager.stItemsParameters> coinshopsparameters = new List<GameManager.stItemsParameters>();      //　コイン購入パラメータ.

    /// <summary>
    /// Receives the selected list entry; ListCreate auto-selects the first built entry, and
    /// ItemListItemOnTap selects on tap.
    /// </summary>
    public ItemStatusViewScript ItemStatusView;                 //　アイテムのステータス.
    public CreateGraphicFontNumberObjectForNGUIScript CoinValueView;    //　持ちコインの数値.

    /// <summary>　関数　始まり.</summary>
    private void Start()
    {
        //　自前シーンマネージャーでアイテムのモードを切り替え.
        switch (SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.sceneShopMode)
        {
            // The item shop opens in shop mode on whatever tab itemTabState already holds.
            case GameManager.SceneShopMode.ItemShop:
                sceneitemState = SceneItemState.BuyItem;
                break;
            // The coin shop opens in shop mode on the BuyCoin tab. CreateView then skips its HTTP
            // fetch and lists whatever coinshopsparameters holds at that point.
            case GameManager.SceneShopMode.CoinShop:
                sceneitemState = SceneItemState.BuyItem;
                itemTabState = ItemTabState.BuyCoin;
                break;
            // None and any unknown mode both fall back to use mode.
            case GameManager.SceneShopMode.None:
            default:
                sceneitemState = SceneItemState.UseItem;
                break;
        }
        // The shared mode is reset to None right after it is read, so a later entry into this
        // scene opens in use mode unless the caller sets the mode again.
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.sceneShopMode = GameManager.SceneShopMode.None;
        //　自前シーンマネージャーでアイテムのモードを切り替え.

        StartCoroutine(CoWaitOpen());
    }
    /// <summary>　関数　始まり.</summary>

    /// <summary>　Start処理終わるまで待つ.</summary>
    private IEnumerator CoWaitOpen()
    {
        // The fade-in waits until the first CreateView has finished fetching and building the
        // list, so the screen is not revealed while it is still empty.
        yield return StartCoroutine(CreateView());
        SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeIn();
    }

    /// <summary>　関数　更新.</summary>
    private void Update()
    {
        //　コインの数値.
        if (CoinValueView.ValueForLong != SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.Coin)
        {
            // The display is written only when it differs from the player's coin count, which
            // avoids rebuilding the number every frame.
            CoinValueView.ValueForLong = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.Coin;
        }
        //　コインの数値.

        if (itemTabState == ItemTabState.BuyCoin
            && SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState != GameManager.BillingNetState.Shopping
            && SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState != GameManager.BillingNetState.WaitBuy
            && SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState != GameManager.BillingNetState.OKToBuy
            && SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState != GameManager.BillingNetState.CancellToBuy)
        {
            // On the coin tab, any billing state other than Shopping, WaitBuy, OKToBuy or
            // CancellToBuy switches back to the Item tab and shows the EA_022 dialog.
            // OpenItemTabState sets itemTabState to Item at once, so this branch fires once rather
            // than on every frame.
            OpenItemTabState(ItemTabState.Item);
            //	漢字注釈： Storeへアクセスできなかった場合、コイン入手できなかったエラー表示.
            StartCoroutine(NotBuyCoinForError());
        }
    }
    /// <summary>　関数　更新.</summary>

    /// <summary>　関数　理由はわからんが後更新.</summary>
    private void LateUpdate()
    {
        //　リセット.
        if (reset)
        {
            // Runs after Update, and after coroutines have resumed this frame, so the grid
            // repositions the items built by ListCreate. The scroll view then snaps back to the
            // top-left with a drag amount of 0, 0.
            uigrid.Reposition();
            scrollView.ResetPosition();
            scrollView.SetDragAmount(0, 0, false);
            reset = false;
        }
        //　リセット.
    }
    /// <summary>　関数　理由はわからんが後更新.</summary>

    /// <summary>　ショップボタン.</summary>
    public void ShopButton()
    {
        // Does nothing if already in shop mode; otherwise plays the sound and rebuilds through
        // CreateView.
        OpenItemTabState(SceneItemState.BuyItem);
    }

    /// <summary>　アイテム使用へ戻るボタン.</summary>
    public void ToItemButton()
    {
        OpenItemTabState(SceneItemState.UseItem);
    }

    /// <summary>　アイテム使用ボタン.</summary>
    public void UseButton()
    {
        // Uses whatever entry ItemStatusView currently holds, which is set by the auto-select in
        // ListCreate or by a tap.
        ItemStatusView.UseItem();
    }

    /// <summary>　アイテム購入ボタン.</summary>
    public void BuyButton()
    {
        // Chooses between the store purchase and the item purchase based only on the current tab.
        if (itemTabState == ItemTabState.BuyCoin)
        {
            ItemStatusView.BuyCoin();
        }
        else
        {
            ItemStatusView.BuyItem();
        }
    }

    /// <summary>　戻るボタン.</summary>
    public void ReturnButton()
    {
        // -- SE再生.
        Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
        // Plays the return sound effect, index 1 of the shared path table, before leaving through
        // the scene manager.
        soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[1]);
        // -- SE再生.

        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene();
    }

    /// <summary>　アイテムタブボタン.</summary>
    public void ItemButton()
    {
        // Like the other tab buttons, this plays a sound and rebuilds only when the tab actually
        // changes.
        OpenItemTabState(ItemTabState.Item);
    }

    /// <summary>　プレゼントタブボタン.</summary>
    public void PresentButton()
    {
        OpenItemTabState(ItemTabState.Present);
    }

    /// <summary>　コスチュームタブボタン.</summary>
    public void KosupureButton()
    {
        OpenItemTabState(ItemTabState.Costume);
    }

    /// <summary>　シナリオＣＧタブボタン.</summary>
    public void ScenarioCGButton()
    {
        OpenItemTabState(ItemTabState.ScenarioCG);
    }

    /// <summary>　コイン購入ボタン.</summary>
    public void BuyCoinButton()
    {
        // The coin tab is not opened directly: CheckCoinBillingList fetches the coin list and
        // checks the store first, and it opens the tab only if the store reaches the Shopping
        // state.
        if (itemTabState != ItemTabState.BuyCoin)
        {
            // The coroutine runs on its own; repeated taps before it switches the tab each start
            // another check.
            StartCoroutine(CheckCoinBillingList());
        }
    }

    /// <summary>　ルールボタン.</summary>
    public void RuleButton()
    {
        // -- SE再生.
        Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
        // The rules button always opens the first agreement tab, with its own sound effect at
        // index 11.
        soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[11]);
        // -- SE再生.

        // 利用規約表示.
        StartCoroutine(RuleHTTPAccess(RuleTabState.Rule1));
    }

    /// <summary>　ルールのもどるボタン.</summary>
    public void RuleReturnButton()
    {
        // -- SE再生.
        Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
        // Only hides the window; the fetched texts stay in the labels until the next
        // RuleHTTPAccess.
        soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[12]);
        // -- SE再生.

        RuleWindow.SetActive(false);
    }

    /// <summary>　Rule1ボタン.</summary>
    public void Rule1Button()
    {
        // -- SE再生.
        Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
        // Both rule tab buttons share sound index 0 and fetch the text again on each press, with
        // no cached copy.
        soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
        // -- SE再生.

        StartCoroutine(RuleHTTPAccess(RuleTabState.Rule1));
    }

    /// <summary>　Rule2ボタン.</summary>
    public void Rule2Button()
    {
        // -- SE再生.
        Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
        soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
        // -- SE再生.

        StartCoroutine(RuleHTTPAccess(RuleTabState.Rule2));
    }

    /// <summary>
    /// Fetches one agreement text from the server, then shows it in the matching rule view and
    /// resets that view's scroll.
    /// </summary>
    private IEnumerator RuleHTTPAccess(RuleTabState ruleTabState)
    {
        // Stays empty if the response or any required field is missing, so the view then opens
        // with a blank label.
        string ruleTexts = string.Empty;
        // HTTP通信.
        Hashtable param = new Hashtable();
        param.Add("type", ((int)ruleTabState).ToString());
        // The request goes out through the shared HTTP manager, and this coroutine polls
        // AccessCheck once per frame until it reports completion.
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.StartAgreement, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
        if (json != null)
        {
            // Reads the "agreement_list" object; ver and user_check are checked for presence only,
            // and their values are not used.
            JSONObject list = json.GetField("agreement_list");
            if (list != null)
            {
                JSONObject ver = list.GetField("ver");
                JSONObject document = list.GetField("document");
                JSONObject user_check = list.GetField("user_check");
                if (ver != null && document != null && user_check != null)
                {
                    // The text is kept only when ver, document and user_check are all present, and
                    // it is followed by two line breaks.
                    ruleTexts = ruleTexts + document.str + "\n\n";
                }
            }
        }

        // The rule window is shown whatever the request's result, so a failed fetch still opens it
        // with empty text.
        RuleWindow.SetActive(true);
        switch (ruleTabState)
        {
            case RuleTabState.Rule1:
                Rule1Text.text = ruleTexts;
                Rule1View.SetActive(true);
                Rule2View.SetActive(false);
                // Waits one frame after activating the view and setting its text, so the grid and
                // scroll view reset after the newly active content has been laid out.
                yield return 0;
                Rule1UIGrid.Reposition();
                Rule1ScrollView.ResetPosition();
                Rule1ScrollView.SetDragAmount(0, 0, false);
                break;
            // Mirrors the Rule1 branch: one view is shown and the other hidden, so only one rule
            // view is visible at a time.
            case RuleTabState.Rule2:
                Rule2Text.text = ruleTexts;
                Rule1View.SetActive(false);
                Rule2View.SetActive(true);
                yield return 0;
                Rule2UIGrid.Reposition();
                Rule2ScrollView.ResetPosition();
                Rule2ScrollView.SetDragAmount(0, 0, false);
                break;
        } 
    }
    /// <summary>　アイテムリストが押された時.</summary>
    private void ItemListItemOnTap(GameObject button)
    {
        //	漢字注釈： 文字列をintに変換できるか
        int buttonint = 0;
        // List entries are named after their index in listitem by ListCreate, so a button whose
        // name does not parse as an integer is ignored.
        if (int.TryParse(button.name, out buttonint))
        {
            // アイテムリストが押された時のSE.
            Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
            soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);

            // IsBuy follows shop mode and IsCoin follows the coin tab; both are passed to the
            // status view so it can show the right actions.
            bool IsBuy = false;
            bool IsCoin = false;
            //	漢字注釈： アイテムのショップでの打診
            if (sceneitemState == SceneItemState.BuyItem)
            {
                IsBuy = true;
            }

            //	漢字注釈： コインのショップでの打診
            if(itemTabState == ItemTabState.BuyCoin)
            {
                IsCoin = true;
                // On the coin tab the store selection must succeed first; if selectBillingItem
                // returns false, the status view keeps its previous entry.
                if(!SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.selectBillingItem(button.GetComponent<ItemListItemPrefabScript>().ItemParameter.PaymentId))
                {
                    return;
                }
            }
            // Shows the tapped entry in the status view. Its UIButtonMessage target was set to
            // this object in ListCreate.
            ItemStatusView.SetItemsParameter(button, IsBuy, IsCoin);
        }
    }
    /// <summary>　アイテムリストが押された時.</summary>

    /// <summary>　ビューの初期化.</summary>
    /// <summary>　使用ウインドウ、追加ウインドウを非表示にし、ボタンをイベントリストに格納して、並び替え用の深度をいれる.</summary>
    private void ResetView()
    {
        //	漢字注釈： 使用、追加モード渡ったとき、アイテム、プレゼント、ケースフード、コスチュームをokにする
        if (sceneitemState == SceneItemState.UseItem && itemTabState == ItemTabState.BuyCoin)
        {
            // The BuyCoin tab has no button in use mode, so returning to use mode while on it
            // falls back to the Item tab.
            itemTabState = ItemTabState.Item;
        }

        // All views and tab buttons are hidden and every tab's depth is set to Back; CreateView
        // then re-enables what the current mode needs and raises the current tab.
        useItemView.SetActive(false);
        buyItemView.SetActive(false);

        itemButtonSprite.gameObject.SetActive(false);
        PresentButtonSprite.gameObject.SetActive(false);
        KosupureButtonSprite.gameObject.SetActive(false);
        ScenarioCGButtonSprite.gameObject.SetActive(false);
        BuyCoinButtonSprite.gameObject.SetActive(false);

        // Using the same Back depth clears the previous front tab, so only the tab chosen
        // afterwards is raised.
        itemButtonSprite.depth = (int)TabButtonsDepth.Back;
        PresentButtonSprite.depth = (int)TabButtonsDepth.Back;
        KosupureButtonSprite.depth = (int)TabButtonsDepth.Back;
        ScenarioCGButtonSprite.depth = (int)TabButtonsDepth.Back;
        BuyCoinButtonSprite.depth = (int)TabButtonsDepth.Back;
    }
    /// <summary>　ビューの初期化.</summary>

    /// <summary>　アイテムタブステイトを開く.</summary>
    /// <param name="type">アイテムの状態.</param>
    /// <returns>bool</returns>
    private bool OpenItemTabState(SceneItemState type)
    {
        // Returns true and starts a rebuild only when the mode changes; pressing the current mode
        // returns false with no sound.
        if (sceneitemState != type)
        {
            // -- SE再生.
            Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
            soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
            // -- SE再生.

            sceneitemState = type;
            // CreateView is started and not waited on, so the caller returns before the list is
            // fetched and rebuilt.
            StartCoroutine(CreateView());
            return true;
        }
        return false;
    }
    /// <summary>　アイテムタブステイトを開く.</summary>

    /// <summary>　アイテムの状態を開く.</summary>
    /// <param name="type">アイテムの状態.</param>
    /// <returns>bool</returns>
    private bool OpenItemTabState(ItemTabState type)
    {
        // Same rule as the mode overload, for tabs: only a change plays the sound and starts
        // CreateView.
        if (itemTabState != type)
        {
            // -- SE再生.
            Utage.SoundManager soundManager = Utage.SoundManager.GetInstance();
            soundManager.PlaySE(GameManager.defineManagerScript.SEResourcePath[0]);
            // -- SE再生.

            itemTabState = type;
            StartCoroutine(CreateView());
            return true;
        }
        return false;
    }
    /// <summary>　アイテムの状態を開く.</summary>

    /// <summary>　ビューの作成.</summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator CreateView()
    {
        // ネットワークインジケーターを開く.
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenNetworkIndicator();

        //**　アイテム購入HTTPアクセス    
        switch (sceneitemState)
        {
            // Use mode empties the shared owned-items list, then asks the server for the items
            // and, with get_playerstatus set, the player status as well.
            case SceneItemState.UseItem:
                //　漢字注釈： さっき作ったアイテムパラメータと、プレイヤーパラメータを持ってきて、リセットする
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.ItemsParameters.Clear();
                {
                    //	漢字注釈： プレイヤーステータスだけとってくる
                    Hashtable param = new Hashtable();
                    param.Add("get_playerstatus", "1");
                    //	漢字注釈： アイテム情報パケットを作る
                    SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.StartItem, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
                }
                //	漢字注釈： アイテムJson受け取り待ち
                while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
                {
                    // Polls once per frame; the network indicator opened above stays up for the
                    // whole wait.
                    yield return 0;
                }

                {
                    //　Jsonをゲット.
                    JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
                    // If the response is null, the owned-items list stays empty and the list built
                    // below shows nothing.
                    if (json != null)
                    {
                        // With &&, player status is applied only when CreateItemList returns true.
                        // Both calls are made only for their effects, since the if body is empty.
                        JSONObject item_list = json.GetField("item_list");
                        JSONObject playerstatus_data = json.GetField("playerstatus_data");
                        //	漢字注釈： 持っているアイテムと、プレイヤー情報がとれたらOK
                        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CreateItemList(item_list) &&
                            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson(playerstatus_data, false))
                        {

                        }
                    }
                }
                break;
            // Shop mode refreshes the item shop list from the server, except on the coin tab.
            case SceneItemState.BuyItem:
                //**　ショップリストHTTPアクセス
                if (itemTabState == ItemTabState.BuyCoin)
                {
                    // Leaving the switch here skips the HTTP access, so the coin tab lists
                    // whatever coinshopsparameters already holds.
                    break;
                }
                //　漢字注釈： アイテムショップパラメータを初期化する
                itemshopsparameters.Clear();
                {
                    Hashtable param = new Hashtable();
                    param.Add("get_playerstatus", "1");
                    //	漢字注釈： アイテムショップパラメータをゲットするHTTPアクセス
                    GameManager.HTTPAccessType type = GameManager.HTTPAccessType.StartShop;
                    // Requests the item shop list and, with get_playerstatus set, the player
                    // status as well.
                    SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(type, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
                }

                //	漢字注釈： HTTPアクセスを終えるまで待つ
                while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
                {
                    yield return 0;
                }
                {
                    //　Jsonをゲット.
                    JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
                    if (json != null)
                    {
                        JSONObject list = json.GetField("item_list");
                        JSONObject playerstatus_data = json.GetField("playerstatus_data");
                        // Entries are parsed only when "item_list" exists and the player status
                        // applied successfully; otherwise the shop list stays empty.
                        if (list != null && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson(playerstatus_data, false))
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                GameManager.stItemsParameters shopparam = new GameManager.stItemsParameters();
                                // Each entry is added only if CreateShopItemJsonData accepts it,
                                // so malformed entries are dropped without stopping the loop.
                                if (shopparam.CreateShopItemJsonData(list[i]))
                                {
                                    itemshopsparameters.Add(shopparam);
                                }
                            }
                        }
                    }
                }
                break;
        }

        // After the fetch, everything is hidden and reset, and then shown again for the current
        // mode.
        ResetView();
        switch (sceneitemState)
        {
            case SceneItemState.UseItem:
                useItemView.SetActive(true);

                itemButtonSprite.gameObject.SetActive(true);
                PresentButtonSprite.gameObject.SetActive(true);
                ScenarioCGButtonSprite.gameObject.SetActive(true);

                // Use mode lays out three tabs in slots 0 to 2. BuyCoin's position is set to slot
                // 3 even though its button stays hidden in this mode.
                itemButtonSprite.transform.localPosition = new Vector3(TabButtonPosX, TabButtonPosY, 0.0f);
                PresentButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + TabButtonDistanceX, TabButtonPosY, 0.0f);
                ScenarioCGButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + (TabButtonDistanceX * 2), TabButtonPosY, 0.0f);
                BuyCoinButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + (TabButtonDistanceX * 3), TabButtonPosY, 0.0f);

                break;
            case SceneItemState.BuyItem:
                buyItemView.SetActive(true);

                itemButtonSprite.gameObject.SetActive(true);
                PresentButtonSprite.gameObject.SetActive(true);
                KosupureButtonSprite.gameObject.SetActive(true);
                ScenarioCGButtonSprite.gameObject.SetActive(true);
                BuyCoinButtonSprite.gameObject.SetActive(true);

                // Shop mode lays out all five tabs in enum order, with BuyCoin at slot 4: -485 +
                // 170 * 4 = 195.
                itemButtonSprite.transform.localPosition = new Vector3(TabButtonPosX, TabButtonPosY, 0.0f);
                PresentButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + TabButtonDistanceX, TabButtonPosY, 0.0f);
                KosupureButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + (TabButtonDistanceX * 2), TabButtonPosY, 0.0f);
                ScenarioCGButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + (TabButtonDistanceX * 3), TabButtonPosY, 0.0f);
                BuyCoinButtonSprite.transform.localPosition = new Vector3(TabButtonPosX + (TabButtonDistanceX * 4), TabButtonPosY, 0.0f);

                break;
        }

        // Raises the current tab to the Forward depth of 3, over the others at 1, so it draws on
        // top of the tabs next to it.
        switch (itemTabState)
        {
            case ItemTabState.Item:
                itemButtonSprite.depth = (int)TabButtonsDepth.Forward;
                break;
            case ItemTabState.Present:
                PresentButtonSprite.depth = (int)TabButtonsDepth.Forward;
                break;
            case ItemTabState.Costume:
                KosupureButtonSprite.depth = (int)TabButtonsDepth.Forward;
                break;
            case ItemTabState.ScenarioCG:
                ScenarioCGButtonSprite.depth = (int)TabButtonsDepth.Forward;
                break;
            case ItemTabState.BuyCoin:
                BuyCoinButtonSprite.depth = (int)TabButtonsDepth.Forward;
                break;
        }
        // Builds the list only after views and tabs are set, since ListCreate reads the mode and
        // tab to choose and filter entries.
        ListCreate();

        // ネットワークインジケーターを閉じる.
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseNetworkIndicator();
    }
    /// <summary>　ビューの作成.</summary>

    /// <summary>　リストの作成.</summary>
  private void ListCreate()
    {
        // Removes the previous entries first, so each rebuild starts from an empty grid.
        ListClear();						//　漢字注釈： いったんリストはクリアする
        // Becomes true when the first entry is built; that entry is auto-selected into the status
        // view.
        bool AlreadySelecet = false;		//　漢字注釈： すでに選択されているかどうかわからない

        Transform trans = uigrid.transform;

        bool isBuy = false;
        bool isCoin = false;
        //**　今の状態により分ける　アイテム使用とショップで.
        if (sceneitemState == SceneItemState.BuyItem)
        {
            isBuy = true;
        }
        // Shop mode lists the coin list on the coin tab and the item shop list on other tabs; use
        // mode lists the player's owned items.
        if (isBuy)
        {
            if (itemTabState == ItemTabState.BuyCoin)
            {
                listitem = coinshopsparameters;
            }
            else
            {
                listitem = itemshopsparameters;
            }
        }
        else
        {
            listitem = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.ItemsParameters;
        }

        // Counts only the entries actually built, so the tilt alternates along the visible list
        // rather than by index in listitem.
        int offsetCount = 0;			//　漢字注釈： 計算用の0
        // With offsetMax 2, the built entries alternate between offset1 and offset2: the first
        // tilts -2 degrees around Z, the second 1.5, the third -2 again, and so on.
        int offsetMax = 2;              //　漢字注釈： ローテードさせる数
        float offset1 = -2;             //	漢字注釈： アイテムの回転数
        float offset2 = 1.5f;           //　漢字注釈： そのほか
        // Each entry passes or skips its tab's filter; continue skips building it.
        for (int i = 0; i < listitem.Count; i++)
        {
            switch (itemTabState)
            {
                case ItemTabState.Item:
                    // The Item tab keeps only these six categories: ReviveAction, ClubFrame,
                    // Lottery, EncounterRate, Loupe and AddActionPointMax.
                    if (listitem[i].CategoryId != GameManager.Items_CategoryId.ReviveAction && listitem[i].CategoryId != GameManager.Items_CategoryId.ClubFrame && listitem[i].CategoryId != GameManager.Items_CategoryId.Lottery && listitem[i].CategoryId != GameManager.Items_CategoryId.EncounterRate && listitem[i].CategoryId != GameManager.Items_CategoryId.Loupe && listitem[i].CategoryId != GameManager.Items_CategoryId.AddActionPointMax)
                    {
                        continue;
                    }
                    break;
                // The Present tab keeps only LovePoint items.
                case ItemTabState.Present:
                    if (listitem[i].CategoryId != GameManager.Items_CategoryId.LovePoint)
                    {
                        continue;
                    }
                    break;
                case ItemTabState.Costume:
                    if (listitem[i].CategoryId != GameManager.Items_CategoryId.Costume)
                    {
                        // The Costume tab keeps Costume items; in shop mode it also drops those
                        // that CheckIsBuyingCostume rejects.
                        continue;
                    }
                    else if (isBuy && (!listitem[i].CheckIsBuyingCostume()))
                    {
                        continue;
                    }
                    break;
                case ItemTabState.ScenarioCG:
                    // The ScenarioCG tab lists nothing in use mode; in shop mode it keeps entries
                    // that CheckIsBuyingScenarioCG accepts, whatever their category.
                    if (!isBuy)
                    {
                        continue;
                    }
                    else if (!listitem[i].CheckIsBuyingScenarioCG())
                    {
                        continue;
                    }
                    break;
                case ItemTabState.BuyCoin:
                    if (listitem[i].CategoryId != GameManager.Items_CategoryId.Coin)
                    {
                        continue;
                    }


                    // isCoin is set as soon as a Coin entry is seen, before the store check, and
                    // stays true for the rest of the loop.
                    isCoin = true;
                    //	漢字注釈： ここでコインの購入有無を判断している IapIdValidateForStringのリストに含まれているかどうか
                    if (!SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.CheckBillingItem(listitem[i].PaymentId))
                    {

                        // A Coin entry is listed only if the billing manager accepts its PaymentId
                        // and the scene is in shop mode.
                        continue;
                    }
                    else if (!isBuy)
                    {

                        continue;
                    }
                    break;
            }

            //　漢字　有効なアイテムだったら.
            //	漢字注釈： アイテムプレハブを作る
            GameObject item = Instantiate(itemPrefab) as GameObject;
            //	漢字注釈： このスクリプトがついているオブジェクトがいるならOKを取る
            if (item != null && trans != null)
            {
                // The name is the index in listitem, not the display position, so with skipped
                // entries the names can jump, for example 0, 3, 4.
                item.name = i.ToString();
                item.transform.parent = trans;
                item.transform.localScale = trans.localScale;
                // The entry starts at the grid's own local position and scale; the grid's
                // Reposition in LateUpdate moves it into its slot later.
                item.transform.localPosition = trans.localPosition;
                item.transform.localRotation = Quaternion.identity;

                //	漢字注釈： ある一定の間隔の数だけ回転させる
                switch (offsetCount % offsetMax)
                {
                    // Case 0 applies offset1 and case 1 applies offset2; with offsetMax 2, no
                    // other case can occur.
                    case 0:
                        item.transform.Rotate(new Vector3(0, 0, offset1));
                        break;
                    case 1:
                        item.transform.Rotate(new Vector3(0, 0, offset2));
                        break;
                }

                // The entry is moved to the grid's layer so it renders and takes input with the
                // rest of the list.
                item.layer = trans.gameObject.layer;

                UIButtonMessage message = item.GetComponent<UIButtonMessage>();
                // Routes the entry's button message to this object, which is how taps reach
                // ItemListItemOnTap.
                message.target = this.gameObject;

                ItemListItemPrefabScript itemprefab = item.GetComponent<ItemListItemPrefabScript>();
                // Passes isBuy so the entry can show shop or owned details.
                itemprefab.CreateView(listitem[i], isBuy);

                offsetCount++;
                // Auto-selects only the first built entry. On the coin tab, that entry is also
                // selected in the billing manager, with its result ignored.
                if (!AlreadySelecet)
                {
                    AlreadySelecet = true;
                    ItemStatusView.SetItemsParameter(item, isBuy, isCoin);
                    if (itemTabState == ItemTabState.BuyCoin)
                    {
                        SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.selectBillingItem(listitem[i].PaymentId);
                    }
                }
            }
        }

        // If every entry was filtered out, the status view is cleared so it does not keep an entry
        // from the previous tab.
        if (!AlreadySelecet)
        {
            AlreadySelecet = true;
            ItemStatusView.ResetStatus();
        }
        // Defers the grid and scroll reset to LateUpdate.
        reset = true;
    }
    /// <summary>　リストの作成.</summary>

    /// <summary>　リストのクリア.</summary>
    public void ListClear()
    {
        Transform trans = uigrid.transform;		//　漢字注釈： トランスフォームを取る
        // Each child is detached before Destroy. Destroy only takes effect at the end of the
        // frame, so without the detach childCount would not fall and the loop would never end; the
        // grid would also still count the old entries when it repositions.
        while (trans.childCount > 0)
        {
            Transform child = trans.GetChild(0);
            child.parent = null;

            //	漢字注釈： 要素をすべて取る
            Destroy(child.gameObject);
        }
    }
    /// <summary>　リストのクリア.</summary>

    /// <summary>　コインの購入リストのチェック.</summary>
    private IEnumerator CheckCoinBillingList()
    {
        // ネットワークインジケーターを開く.
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenNetworkIndicator();

        //　漢字注釈： コイン購入リストを初期化する
        coinshopsparameters.Clear();

        {
            //	漢字注釈： プレイヤーステータスとコイン購入リストをどるhttpアクセス
            Hashtable param = new Hashtable();
            param.Add("get_playerstatus", "1");
            // Requests the coin list and, with get_playerstatus set, the player status as well.
            SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.StartCoinShop, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        }
        //	漢字注釈： 待つ
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }
        //	漢字注釈： コイン購入リスト受け取り
        {
            // If the response is null or invalid, the coin list stays empty, but the store check
            // below still runs.
            JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
            if (json != null)
            {
                //**　アイテムリスト作成.
                JSONObject list = json.GetField("coinlist");
                JSONObject playerstatus_data = json.GetField("playerstatus_data");
                // Entries are read only when "coinlist" exists and the player status applied
                // successfully.
                if (list != null && SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson(playerstatus_data, false))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        //	漢字注釈： 各パラメータを取る
                        JSONObject json_id = list[i].GetField("id");
                        // An entry is kept only if id, num, price and payment_id are all present;
                        // others are skipped.
                        JSONObject json_num = list[i].GetField("num");
                        JSONObject json_price = list[i].GetField("price");
                        JSONObject json_payment_id = list[i].GetField("payment_id");
                        //	漢字注釈： どれかひとつでも取れなかったら、以下の処理は行うことができません
                        if (json_id != null && json_num != null && json_price != null && json_payment_id != null)
                        {
                            GameManager.stItemsParameters coinshopparam = new GameManager.stItemsParameters();
                            coinshopparam.ItemId = json_id.str;
                            coinshopparam.ItemDescription = "test";
                            coinshopparam.UseDescription = "test";
                            // Every entry gets the Coin category, which is what the BuyCoin filter
                            // in ListCreate requires.
                            coinshopparam.CategoryId = GameManager.Items_CategoryId.Coin;          //	漢字注釈： コインであることの設定したいた
                            // The price string is converted to an integer by the shared helper and
                            // stored as the yen price.
                            coinshopparam.YenPrice = GameManager.CalcManagerScript.GetIntFromString(json_price.str);      //	漢字注釈： 通常の値段ではないか。
                            coinshopparam.PaymentId = json_payment_id.str;      //　漢字注釈： 支払い用ID
                            // The coin amount is stored in Param1 as text; AddCoin is read only
                            // after this line, for the icon name and the display name.
                            coinshopparam.Param1 = json_num.str;                //	漢字注釈： Param1の獲得できるコインの数を入れている
                            // For example, an entry adding 50 coins is below 100 but not below 10,
                            // so it gets the icon "itm_z002".
                            coinshopparam.ItemIconId = CreateCoinTextureName(coinshopparam.AddCoin);
                            coinshopparam.ItemName = coinshopparam.AddCoin + "コイン";
                            //	漢字注釈： 通常のコインのショップリストに値をいれている
                            coinshopsparameters.Add(coinshopparam);
                        }
                    }
                }
            }
        }
        // ネットワークインジケーターを開く.
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenNetworkIndicator();

        //	漢字注釈： ストアにアクセスして在庫、どの型番はだめとか、アクセスできるかとかチェック
        SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.CheckBillingSupported();
        //	漢字注釈： 待つ
        while (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.WaitBillingCheck)
        {
            // Waits frame by frame until the billing manager leaves WaitBillingCheck, then
            // branches on the resulting state.
            yield return 0;
        }

        //	漢字注釈： 請求用にアクセスできなかったとき, EA_020、ストアにアクセスを失敗したエラーが発生したので確認お願いしますとかの確認ダイアログを表示する
        //             決定押されるまで待つ、決定が押されたらシステムウインドウを閉じて何もしない
        if (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.BillingNG)
        {
            // When billing is not available, the indicator is closed and the EA_020 dialog is
            // shown; the coroutine waits for OK, closes the dialog, and stays on the current tab.
            SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseNetworkIndicator();
            SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow(SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeTitle(GameManager.ErrorCode.EA_020), SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(GameManager.ErrorCode.EA_020));
            while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
            {
                yield return 0;
            }
            SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
        }
        //	漢字注釈： OK時をとる
        //			   もう一回HTTPリクエストを送る
        //			   できたらさっきのネットワークインジケータを閉じて、OpenItemTabState()を呼ぶ
        else if (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.BillingOK)
        {
            // Collects each coin entry's PaymentId, in list order, for the store's product check.
            string[] idArray = new string[coinshopsparameters.Count];
            for (int i = 0; i < idArray.Length; i++)
            {
                idArray[i] = coinshopsparameters[i].PaymentId;
            }
            //	漢字　確認　請求リストが確認できたらOK
            if (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.CheckBillingList(idArray))
            {
                // Once CheckBillingList accepts the ids, the coroutine waits while the store lines
                // up the product list.
                while (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.WaitLineUpShopList)
                {
                    yield return 0;
                }

                // ネットワークインジケーターを閉じる.
                SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseNetworkIndicator();

                // Only the Shopping state opens the coin tab: receipts are checked first, then the
                // tab switch rebuilds the view from coinshopsparameters.
                if (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.Shopping)
                {
                    SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.CheckReceiptList();

                    OpenItemTabState(ItemTabState.BuyCoin);
                }
                else if (SingletonMonoBehaviourScript<GameManager.BillingManagerScript>.instance.billingNetState == GameManager.BillingNetState.NotShoping)
                {
                    // NotShoping shows the EA_021 dialog and stays on the current tab after OK.
                    SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow(SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeTitle(GameManager.ErrorCode.EA_021), SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(GameManager.ErrorCode.EA_021));
                    while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
                    {
                        yield return 0;
                    }
                    SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
                }
            }
        }
    }
    /// <summary>　コインの購入リストのチェック.</summary>

    /// <summary>　コイン購入をエラー発生によってする事ができない表示.</summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator NotBuyCoinForError()
    {
        // Shows the EA_022 dialog and waits frame by frame for OK before closing it; Update starts
        // this after falling back to the Item tab.
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.OpenWindow(SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeTitle(GameManager.ErrorCode.EA_022), SingletonMonoBehaviourScript<GameManager.SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(GameManager.ErrorCode.EA_022));
        while (SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.GetButtonID() != GameManager.ButtonID.OK)
        {
            yield return 0;
        }
        SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CloseWindow();
    }
    /// <summary>　コイン購入をエラー発生によってする事ができない表示.</summary>

    /// <summary>　コインのテクスチャーの名前を作る.</summary>
    /// <param name="addcoin">追加するコイン数.</param>
    /// <returns>string</returns>
    private string CreateCoinTextureName(long addcoin)
    {
        // This initial value is the same as the under-10 case, and every amount matches one of the
        // branches below, so it is always replaced.
        string resultString = "itm_z001";
        // Coin amounts map to five icon names by threshold: under 10, under 100, under 500, under
        // 1000, and 1000 or more. For example, 999 gives "itm_z004" and 1000 gives "itm_z005".
        if (addcoin < 10)
        {
            resultString = "itm_z001";
        }
        else if (addcoin < 100)
        {
            resultString = "itm_z002";
        }
        else if (addcoin < 500)
        {
            resultString = "itm_z003";
        }
        else if (addcoin < 1000)
        {
            resultString = "itm_z004";
        }
        else if (addcoin >= 1000)
        {
            resultString = "itm_z005";
        }
        return resultString;
    }
    /// <summary>　コインのテクスチャーの名前を作る.</summary>

    /// <summary>　タブボタンの深度.</summary>
    private enum TabButtonsDepth
    {
        /// <summary>
        /// Applied to the current tab's sprite; CreateView raises it to this depth after ResetView
        /// set all tabs to Back.
        /// </summary>
        Forward = 3,    //　アイテムタブの時
        /// <summary>
        /// The depth for every tab that is not current, set on all five tabs by ResetView.
        /// </summary>
        Back = 1        //　アイテムタブ以外の時
    }
}
