/*
 * Runs the consolation-ticket dialog. It has a chooser that shows gold and silver ticket counts, a
 * confirm panel for the chosen ticket, and a window for buying a gold ticket with coins.
 * SetParameter stores the names, remarks and counts that OpenCheckFukubikiTicketWindow renders.
 * Choosing a ticket records its key and opens the confirm panel, and UseFukubikiTicket closes
 * everything and starts the MinigameAccessManager coroutine with that key. Buying starts
 * BuyAccess, and buyFlag blocks repeat presses until FinishBuy or FinishBuyError clears it. The
 * back paths set isCloseSound so the reopened chooser plays no sound of its own.
 */
using UnityEngine;
using Utage;

namespace MinigameManager
{
	public class MinigameFukubikiTicketManager : SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>
	{
		private const string CHECK_USE_TICKET = "{0}を使いますか？";
		private const string CHECK_USE_STOCK_TICKET_NUM = "{0}枚";
		private const string USE_STOCK_TICKET_NUM = "所持数　{0}枚";

		/// <summary>金ハズレチケットのアイテムキー</summary>
		private const string GOLD_TICKET_KEY = "itm_a007";
		/// <summary>銀ハズレチケットのアイテムキー</summary>
		private const string SILVER_TICKET_KEY = "itm_a006";

		/// <summary>チケット操作SE</summary>
		private const int TICKET_SE = 0;
		/// <summary>福引オープンSE</summary>
		private const int FUKUBIKI_OPEN_SE = 9;
		/// <summary>コインSE</summary>
		private const int COIN_SE = 12;
		/// <summary>SE再生時の指定値</summary>
		private const int TRANS_SE = 1;

		public GameObject fukubikiTicketWindow;
		public GameObject checkFukubikiTicket;
		public GameObject enableTicketGold;
		public GameObject disableTicketGold;
		public GameObject enableTicketSilver;
		public GameObject disableTicketSilver;
		public UILabel labelTicketNameGold;
		public UILabel labelTicketNameSilver;
		public UILabel labelTicketNumGold;
		public UILabel labelTicketNumSilver;
		public GameObject checkUseFukubikiTicket;
		public GameObject ticketGold;
		public GameObject ticketSilver;
		public UILabel labelSummary;
		public UILabel labelTicketNum;
		public UILabel labelRemarks;


		/// <summary>
		/// The chooser shows exactly one of normalButtonRoot and buyButtonRoot, depending on
		/// whether any ticket is held.
		/// </summary>
		[SerializeField]
		private GameObject normalButtonRoot;

		[SerializeField]
		private GameObject buyButtonRoot;

		private string ticketNameGold;
		private string ticketRemarksGold;
		private int ticketNumGold;
		private string ticketNameSilver;
		private string ticketRemarksSilver;
		private int ticketNumSilver;
		/// <summary>
		/// Holds GOLD_TICKET_KEY or SILVER_TICKET_KEY. If neither has been chosen, the confirm
		/// panel opens without refreshing its ticket images or labels.
		/// </summary>
		private string useticketKey;
		/// <summary>
		/// One-shot flag: when set, the next chooser opening skips its sound and clears the flag.
		/// </summary>
		private bool isCloseSound;

		/// <summary>選択ウィンドウ</summary>
		[SerializeField]
		private GameObject buyWindow;

		/// <summary>現在の所持コインラベル</summary>
		[SerializeField]
		private UILabel nowCoinLabel;

		/// <summary>コイン購入ボタン</summary>
		[SerializeField]
		private GameObject buyButton;

		/// <summary>コイン購入ボタンのスプライト</summary>
		[SerializeField]
		private UISprite buyButtonSprite;

		// 購入処理中判定用
		private bool buyFlag;

		/// <summary>金のハズレチケット購入に必要なコイン数</summary>
		private readonly int buyCoin = 100;

		private void Start()
		{
			isCloseSound = false;
		}

		/// <summary>
		/// チケット情報取得
		/// </summary>
		public void SetParameter( string nameGold, string remarksGold, int numGold, string nameSilver, string remarksSilver, int numSilver )
		{
			// Must run before the chooser opens. Otherwise the names are null and both counts are
			// 0, so the chooser shows only the buy buttons.
			ticketNameGold = nameGold;
			ticketRemarksGold = remarksGold;
			ticketNumGold = numGold;
			ticketNameSilver = nameSilver;
			ticketRemarksSilver = remarksSilver;
			ticketNumSilver = numSilver;
		}

		/// <summary>
		/// ハズレチケットを使う際のチケット確認ウィンドウを開く
		/// </summary>
		public void OpenCheckFukubikiTicketWindow()
		{
			// Consumes the flag, so only the opening right after a back or finish action is
			// silent.
			if( isCloseSound ) {
				isCloseSound = false;
			} else {
				SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[TICKET_SE], TRANS_SE );
			}

			// Makes the chooser visible and the confirm panel hidden, whichever panel was showing
			// before. The activeSelf checks skip SetActive calls that would change nothing.
			if( !fukubikiTicketWindow.activeSelf ) {
				fukubikiTicketWindow.SetActive( true );
			}

			if( !checkFukubikiTicket.activeSelf ) {
				checkFukubikiTicket.SetActive( true );
			}

			if( checkUseFukubikiTicket.activeSelf ) {
				checkUseFukubikiTicket.SetActive( false );
			}

			//金チケット枚数が1枚以上であれば
			if( ticketNumGold > 0 )
			{

				//金ハズレチケットのボタンをアクティブ
				if( !enableTicketGold.activeSelf )
				{
					// For a count of 1 or more, the selectable gold button shows and its greyed
					// twin hides. For 0 or less the pair swaps. Silver follows the same rule
					// below.
					enableTicketGold.SetActive( true );
				}

				//金ハズレチケットの非アクティブなボタンはアクティブ状態なら非アクティブにする
				if( disableTicketGold.activeSelf ) {
					disableTicketGold.SetActive( false );
				}
			}else{

				//金ハズレチケットのボタンのアクティブ状態で非アクティブにする
				if( enableTicketGold.activeSelf ) {
					enableTicketGold.SetActive( false );
				}

				//金ハズレチケットの非アクティブなボタンはアクティブにする
				if( !disableTicketGold.activeSelf ) {
					disableTicketGold.SetActive( true );
				}
			}

			//銀チケット枚数が1枚以上であれば
			if( ticketNumSilver > 0 )
			{

				//銀ハズレチケットのボタンをアクティブ
				if( !enableTicketSilver.activeSelf )
				{
					enableTicketSilver.SetActive( true );
				}

				//銀ハズレチケットの非アクティブなボタンはアクティブ状態なら非アクティブにする
				if( disableTicketSilver.activeSelf ) {
					disableTicketSilver.SetActive( false );
				}
			}else{

				//銀ハズレチケットのボタンのアクティブ状態で非アクティブにする
				if( enableTicketSilver.activeSelf ) {
					enableTicketSilver.SetActive( false );
				}

				//銀ハズレチケットの非アクティブなボタンはアクティブにする
				if( !disableTicketSilver.activeSelf ) {
					disableTicketSilver.SetActive( true );
				}
			}

			//金ハズレチケットパラメータセット
			labelTicketNameGold.text = ticketNameGold;
			//銀ハズレチケットパラメータセット
			labelTicketNameSilver.text = ticketNameSilver;
			//金ハズレチケット枚数パラメータセット
			labelTicketNumGold.text = string.Format( CHECK_USE_STOCK_TICKET_NUM, ticketNumGold );
			//銀ハズレチケット枚数パラメータセット
			labelTicketNumSilver.text = string.Format( CHECK_USE_STOCK_TICKET_NUM, ticketNumSilver );


			//金ハズレチケット、銀ハズレチケット両方とも0枚であったら購入ボタンを表示する。
			if( ( ticketNumGold <= 0 )&&( ticketNumSilver <= 0 ) ) {
				// The buy buttons appear only when both counts are 0 or less. For example, gold 0
				// and silver 2 still shows the normal buttons.
				normalButtonRoot.SetActive(false);
				buyButtonRoot.SetActive(true);
			}else{
				normalButtonRoot.SetActive(true);
				buyButtonRoot.SetActive(false);
			}
		}

		/// <summary>
		/// ハズレチケットを使う際の金ハズレ使用チケット確認ウィンドウを開く
		/// </summary>
		public void OpenCheckUseGoldFukubikiTicketWindow()
		{
			SoundManager.GetInstance().PlaySE(  GameManager.defineManagerScript.SEResourcePath[TICKET_SE], TRANS_SE );

			// The key must be set before the call, because OpenUseFukubikiTicketWindow branches on
			// it.
			useticketKey = GOLD_TICKET_KEY;
			OpenUseFukubikiTicketWindow();
		}

		/// <summary>
		/// ハズレチケットを使う際の銀ハズレ使用チケット確認ウィンドウを開く
		/// </summary>
		public void OpenCheckUseSilverFukubikiTicketWindow()
		{
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[TICKET_SE], TRANS_SE );

			useticketKey = SILVER_TICKET_KEY;
			OpenUseFukubikiTicketWindow();
		}

		/// <summary>
		/// チケット確認ウィンドウを閉じる
		/// </summary>
		public void CloseCheckFukubikiTicketWindow()
		{
			// After closing, asks MiniGameManager to re-fetch ticket counts so the menu shows
			// current numbers.
			CloseFukubikiTicketWindow();
			// おねだりメニューでのチケット所持枚数再取得
			SingletonMonoBehaviourScript<MiniGameManager>.instance.CheckFukubkiPointAndTicket();
		}

		/// <summary>
		/// ハズレチケットを使う際のチケット確認ウィンドウを開く
		/// </summary>
		public void OpenUseFukubikiTicketWindow()
		{
			// Swaps the chooser for the confirm panel while keeping the root window open.
			if( !fukubikiTicketWindow.activeSelf ) {
				fukubikiTicketWindow.SetActive( true );
			}

			if( checkFukubikiTicket.activeSelf ) {
				checkFukubikiTicket.SetActive( false );
			}

			if( !checkUseFukubikiTicket.activeSelf ) {
				checkUseFukubikiTicket.SetActive( true );
			}

			//金ハズレチケットを使うなら
			if( useticketKey == GOLD_TICKET_KEY ) {

				//金ハズレチケットのボタンをアクティブ
				if( !ticketGold.activeSelf ) {
					ticketGold.SetActive( true );
				}

				//銀ハズレチケットのボタンのアクティブ状態で非アクティブにする
				if( ticketSilver.activeSelf ) {
					ticketSilver.SetActive( false );
				}

				labelSummary.text = string.Format( CHECK_USE_TICKET, ticketNameGold );
				labelTicketNum.text = string.Format( USE_STOCK_TICKET_NUM, ticketNumGold );
				labelRemarks.text = ticketRemarksGold;

				//銀ハズレチケットを使うなら
			} else if( useticketKey == SILVER_TICKET_KEY ) {

				//金ハズレチケットのボタンのアクティブ状態で非アクティブにする
				if( ticketGold.activeSelf ) {
					ticketGold.SetActive( false );
				}

				//銀ハズレチケットのボタンをアクティブ
				if( !ticketSilver.activeSelf ) {
					ticketSilver.SetActive( true );
				}

				labelSummary.text = string.Format( CHECK_USE_TICKET, ticketNameSilver );
				labelTicketNum.text = string.Format( USE_STOCK_TICKET_NUM, ticketNumSilver );
				labelRemarks.text = ticketRemarksSilver;
			}
		}
				
		/// <summary>
		/// おねだり回数に+1し、アイテムストックに1を追加しアイテムストック画面更新
		/// </summary>
		public void UseFukubikiTicket()
		{
			SoundManager.GetInstance().PlaySE(  GameManager.defineManagerScript.SEResourcePath[TICKET_SE], TRANS_SE );
			// The windows close before the coroutine starts, and the key passed is whichever
			// ticket was last chosen.
			CloseFukubikiTicketWindow();
			StartCoroutine( SingletonMonoBehaviourScript<MinigameAccessManager>.instance.UseFukubikiTicket(useticketKey) );
		}

		/// <summary>
		/// ハズレチケットを使う際のチケット確認ウィンドウを閉じる
		/// </summary>
		public void CloseUseFukubikiTicketWindow()
		{
			// Plays its own sound and sets isCloseSound, so the chooser it reopens stays silent
			// instead of also playing the ticket sound.
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[COIN_SE], TRANS_SE );
			isCloseSound = true;
			OpenCheckFukubikiTicketWindow();
		}

		/// <summary>
		/// ハズレチケットウィンドウを閉じる
		/// </summary>
		public void CloseFukubikiTicketWindow()
		{
			// Hides the root window and both sub-panels. The buy window is handled separately by
			// CloseBuyWindow.
			if( fukubikiTicketWindow.activeSelf )
			{
				fukubikiTicketWindow.SetActive( false );
			}
		
			if( checkFukubikiTicket.activeSelf ) {
				checkFukubikiTicket.SetActive( false );
			}
		
			if( checkUseFukubikiTicket.activeSelf ) {
				checkUseFukubikiTicket.SetActive( false );
			}
		}

		/// <summary>
		/// 購入選択ウィンドウを開く
		/// </summary>
		public void OnClickOpenBuyWindow()
		{
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[TICKET_SE], TRANS_SE );

			// The buy window opens over the root window with both sub-panels hidden.
			if( !fukubikiTicketWindow.activeSelf ) {
				fukubikiTicketWindow.SetActive( true );
			}
	
			if( checkFukubikiTicket.activeSelf ) {
				checkFukubikiTicket.SetActive( false );
			}
	
			if( checkUseFukubikiTicket.activeSelf ) {
				checkUseFukubikiTicket.SetActive( false );
			}

			//所持コインが足りなければ購入ボタンを無効にする
			if( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameCoin < buyCoin )
			{
				// With fewer than 100 coins, for example 99, the button is greyed and both its
				// UIButton and collider are disabled so taps do nothing. At 100 or more it is
				// restored to white and enabled.
				buyButton.GetComponent<UISprite>().color = Color.gray;
				buyButton.GetComponent<UIButton>().defaultColor = Color.gray;
				buyButton.GetComponent<UIButton>().enabled = false;
				buyButton.GetComponent<BoxCollider>().enabled = false;
				buyButtonSprite.color = Color.gray;
			}else{
				buyButton.GetComponent<UISprite>().color = Color.white;
				buyButton.GetComponent<UIButton>().defaultColor = Color.white;
				buyButton.GetComponent<UIButton>().enabled = true;
				buyButton.GetComponent<BoxCollider>().enabled = true;
				buyButtonSprite.color = Color.white;
			}

			//現在の所持コインラベルに代入
			nowCoinLabel.text = string.Format("所持コイン：{0}",SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameCoin.ToString( ));
			buyWindow.SetActive(true);
		}

		/// <summary>
		/// YESボタンが押された際の拾得処理
		/// </summary>
		public void OnClickBuyYesButton() {

			

			//処理中でなければ
			if(!buyFlag){

				// 処理中判定
				buyFlag = true;
				// buyFlag stays true until FinishBuy or FinishBuyError runs, so further Yes
				// presses in the meantime are ignored.
				SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[FUKUBIKI_OPEN_SE], TRANS_SE );

				StartCoroutine( SingletonMonoBehaviourScript<MinigameAccessManager>.instance.BuyAccess( ) );
			}
		}

		/// <summary>
		/// 戻るボタンが押された際の購入枚数を選択する選択ウィンドウを閉じる
		/// </summary>
		public void OnClickBuyReturnButton() {
			// Returns from the buy window to the chooser with a single coin sound.
			buyWindow.SetActive( false );
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[COIN_SE], TRANS_SE );
			isCloseSound = true;
			OpenCheckFukubikiTicketWindow( );
		}

		/// <summary>
		/// 金のハズレチケットの所持数を更新
		/// </summary>
		public void SetGoldTicketCount( int cnt ) {
			// Only stores the count. The labels and buttons change the next time
			// OpenCheckFukubikiTicketWindow runs, as FinishBuy does.
			ticketNumGold = cnt;
		}

		/// <summary>
		/// 購入報告の結果
		/// </summary>
		public void FinishBuy()
		{
			// Clears the guard and reopens the chooser, which recomputes the buttons from the
			// updated gold count. isCloseSound limits this to the coin sound.
			buyFlag = false;
			isCloseSound = true;
			SoundManager.GetInstance().PlaySE( GameManager.defineManagerScript.SEResourcePath[COIN_SE], TRANS_SE );
			OpenCheckFukubikiTicketWindow();
		}

		/// <summary>
		/// 購入報告の結果（失敗時は、引数なし対応）
		/// </summary>
		public void FinishBuyError()
		{
			// Only clears the guard and leaves the windows as they are, so Yes can be pressed
			// again.
			buyFlag = false;
		}

		/// <summary>
		/// 選択ウィンドウを閉じる
		/// </summary>
		public void CloseBuyWindow() {
			buyWindow.SetActive( false );
		}
	}
}
