/*
 * Drives the shop screen: a top page of category buttons, a scrolling list of items filtered by
 * category, and layered dialogs for item details, purchase completion and coin charging. Each
 * category button sets the title sprite and calls OpenShopList, which records shopType and has
 * ListCreate rebuild the grid from ShopManagerScript's ShopList. ListCreate then sets the reset
 * flag, so the next LateUpdate lays out the grid and enables or greys out the scroll controls.
 * OpenQuestionBuyWindow stores the chosen row as targrtShopListItemPrefabScript, and every later
 * dialog and purchase step reads that shared field, so it must run first. Each frame Update
 * mirrors the player's coin count and sways the shop character through a three-state rotation
 * cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

/// <summary>
/// ショップウィンドウのスクリプト.
/// </summary>
public class ShopWindowScript: MonoBehaviour
{
	/// <summary>
	/// ショップの種類のenum.
	/// </summary>
	public enum ShopType
	{
		//消費アイテム.
		ConsumableItem = 0,
		//プレゼント.
		Present = 1,
		//拡張アイテム.
		ExpansionItem = 2,
		//シナリオ解放.
		Scenario = 3,
		//CG解放.
		CG = 4,
		//個数制限あり限定アイテム.
		LimitOpenItem = 5,
	}
	
	/// <summary>
	/// Offset added once in Start to the sparkle material's current render queue, so a material at
	/// queue N ends up drawn at N + 8, after anything on the queues below it.
	/// </summary>
	public const int RENDER_QUEUE = 8;

	/// <summary>
	/// States of the character sway cycle that CheckRotationCharacter advances one step per Update
	/// call.
	/// </summary>
	private enum CheckRotation
	{
		/// <summary>
		/// Pick a fresh random target angle and speed, then move straight to Rota.
		/// </summary>
		Start,
		/// <summary>
		/// Slerp toward the target every frame until the current rotation compares equal to it.
		/// </summary>
		Rota,
		/// <summary>
		/// Held for a single frame before the cycle returns to Start and picks a new target.
		/// </summary>
		End
	}

	//　キャラの目標値調整
	private const float AJUST_PARTICLE_TARGET = -150.0f;

	// 回転最大角度
	private const float MAX_ROTATION_ANGLE = 15.0f;
	// 最小時間
	private const float MIN_DURATION = 2.0f;
	// 最大時間
	private const float MAX_DURATION = 5.0f;
	
	//最初の画像
	[SerializeField()]
	GameObject top;
	//リストの画像
	[SerializeField()]
	GameObject shopList;
	//アイテム詳細ウィンドウ
	[SerializeField()]
	GameObject QuestionBuyWindow;
	//購入完了確認ウィンドウ
	[SerializeField()]
	GameObject QuestionOKBuyWindow;
	//コイン購入確認ウィンドウ
	[SerializeField()]
	GameObject QuestionCoinChargeWindow;
	//リストで表示するアイテムのプレハブ
	[SerializeField()]
	GameObject itemPrefab;
	//スクロールビュー
	[SerializeField()]
	UIScrollView scrollView;
	//GridUI
	[SerializeField()]
	UIGrid uigrid;
	//次へボタン
	[SerializeField()]
	UIButton nextButtonForShopList;
	//戻るボタン
	[SerializeField()]
	UIButton backButtonForShopList;
	//スクロールバー用Sprite
	[SerializeField()]
	UISprite SpriteForGroundForscrollBar;
	//スクロールバー用背景Sprite
	[SerializeField()]
	UISprite SpriteBackGroundForscrollBar;
	//スクロールバー用コライダー
	[SerializeField()]
	BoxCollider ColliderForGroundForscrollBar;
	//スクロールバー用背景コライダー
	[SerializeField()]
	BoxCollider ColliderBackGroundForscrollBar;
	//所持コイン表示
	[SerializeField()]
	CreateGraphicFontNumberObjectForNGUIScript CoinValueView ;
	//アイテムアイコン
	[SerializeField()]
	UITexture ItemTextureForQuestionBuyItemWindow;
	//隠しアイテムアイコン
	[SerializeField()]
	UITexture HideNumTextureForQuestionBuyItemWindow;
	//アイテムアイコンテキスト
	[SerializeField()]
	UILabel ItemIconTextForQuestionBuyItemWindow;
	//アイテム名
	[SerializeField()]
	UILabel ItemNameForQuestionBuyItemWindow;
	//ツールチップ説明
	[SerializeField()]
	UILabel RemarksForQuestionBuyItemWindow;
	//確認ウィンドウメッセージ
	[SerializeField()]
	UILabel MessageTextForQuestionBuyItemWindow;
	//所持している個数(普通のアイテムの場合)
	[SerializeField()]
	UILabel StockCountForQuestionBuyItemWindow;
	//ショップタイトル名
	[SerializeField()]
	UISprite ShopTitleLabel;
	//何のリストを開いているかの判定
	[SerializeField()]
	ShopType shopType;
	//ショップアイテムリストを入れておく場所
	[SerializeField()]
	List<GameManager.stShopItemsParameters> listitem;
	//マイルームボタン
	[SerializeField()]
	GameObject objButtonMyRoom;
	//戻るボタン
	[SerializeField()]
	GameObject objButtonReturn;
	//商店街ボタン
	[SerializeField()]
	GameObject objButtonLogin;
	//いどうボタン
	[SerializeField()]
	GameObject objButtonMove;
	//ふれあいボタン
	[SerializeField()]
	GameObject objButtonTouch;
	//かちかちドラムボタン
	[SerializeField()]
	GameObject objButtonMiniGame;
	//ショーコンボタン
	[SerializeField()]
	GameObject objButtonCheerleading;
	//上ボタン
	[SerializeField()]
	List<UIButton> TopButtonList;
	//今回のスクリプト
	ShopListItemPrefabScript targrtShopListItemPrefabScript;
	//ショップリスト生成したかどうか
	bool reset;
	//リソースロード
	ResourceLoadForWWWScript resourceLoadForWWW;

	/// <summary>
	/// Its renderer's material has its render queue raised by RENDER_QUEUE in Start, so the object
	/// must have a renderer with a material when the window starts.
	/// </summary>
	[SerializeField()]
	GameObject SparkleEffect;

	/// <summary>
	/// Only this object's world rotation is changed, and only about the Z axis, by RotaCharacter.
	/// </summary>
	[SerializeField()]
	GameObject ShopChara;

	/// <summary>
	/// Target rotation rebuilt from angle on every RotaCharacter call; CheckRotationCharacter
	/// compares it with the live rotation to decide when a sway has finished.
	/// </summary>
	Quaternion toRota = Quaternion.Euler(0,0,0);
	/// <summary>
	/// Target Z angle in degrees, drawn between -15 and 15 by StartSetRotaitonData.
	/// </summary>
	float angle;
	
	/// <summary>
	/// Drawn between 2 and 5 and multiplied by Time.deltaTime to form the slerp fraction, so a
	/// larger value turns faster; with 4 at 60 frames per second each frame covers about 6.7% of
	/// the remaining angle.
	/// </summary>
	float duration;

	/// <summary>
	/// Starts at the first enum member, Start, so the first Update call picks the first random
	/// sway.
	/// </summary>
	CheckRotation check;
	/// <summary>
	/// Raises the start event.
	/// 最初の処理.
	/// </summary>
    void Start()
	{
		//戻るボタンが表示か非表示か判断する
		CheckToggleButtonReturn();
		//開くショップタイプがメニューではなく、ショップならショップを開くための分岐
		switch( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.sceneShopMode )
		{
		//消費アイテムショップを開くなら
		case GameManager.SceneShopMode.OpenConsumableItem :
			//消費アイテムを開く
			ConsumableItemButton( ) ;
			// The consumable list is opened directly, skipping the top page of category buttons.
			break ;
		// With no requested mode the window keeps whichever page the scene shows by default.
		case GameManager.SceneShopMode.None :
			break ;
		//アイテムショップを開くなら
		case GameManager.SceneShopMode.ItemShop :
			
				// The item shop mode has no extra step here and leaves the default page as it is.
				break ;
			//コインショップを開くなら
		case GameManager.SceneShopMode.CoinShop :
			
			// The coin shop mode also takes no action here; any mode without a case likewise
			// changes nothing.
			break ;
		}
		
		//キラキラのエフェクトをShopのキャラクターのUIの下にもってくる
		SparkleEffect.renderer.material.
			renderQueue = SparkleEffect.renderer.material.renderQueue + RENDER_QUEUE;
    }
	
	/// <summary>
	/// Runs every frame: first keeps the coin display in step with the player's coins, then
	/// advances the character sway by one step.
	/// </summary>
	void Update () {
		//ゲームのプレイヤーのコインと所持コインウィンドウ表示用コインが違うものなら直す
		if( CoinValueView.ValueForLong != SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.Coin )  
		{
			// The display is written only when the values differ, so an unchanged coin count costs
			// just the comparison each frame.
			CoinValueView.ValueForLong = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.Coin ;
		}

		// The sway runs every frame, whichever page or dialog is open.
		CheckRotationCharacter();
	}
	
	//最後の処理
	void LateUpdate()
	{
		//ショップリストを作っているなら
		if( this.reset )  
		{
			//リスト状のアイテムを綺麗に並べる
			this.uigrid.Reposition() ;
			//スクロールビューの初期化
			scrollView.ResetPosition() ;
			//0,0のアイテムのセンタリングさせる
			scrollView.SetDragAmount( 0.0f,0.0f,false);
			//作り終わったのでフラグを戻す
			this.reset = false ;
			
			//上スクロールが出来るようにする
			if ( scrollView.shouldMoveVertically == true )  {
				//次へボタンを押せるようにする
				this.nextButtonForShopList.isEnabled = true ;
				//戻るボタンを押せるようにする
				this.backButtonForShopList.isEnabled = true ;
				//スクロール用バーを明るくする
				this.SpriteForGroundForscrollBar.color = Color.white ;
				//スクロール用バーの背景を明るくする
				this.SpriteBackGroundForscrollBar.color = Color.white ;
				//スクロール用コライダーを有効にする
				this.ColliderForGroundForscrollBar.enabled = true ;
				//バー背景コライダーを有効にする
				this.ColliderBackGroundForscrollBar.enabled = true ;
				
			}//上にスクロールしないなら
			else  {
				//次へボタンを押せないようにする
				this.nextButtonForShopList.isEnabled = false ;
				//戻るボタンを押せないようにする
				this.backButtonForShopList.isEnabled = false ;
				//グレー色にする
				this.SpriteForGroundForscrollBar.color = new Color( 0.82f, 0.82f, 0.82f )  ;
				//バー背景をグレー色にする
				this.SpriteBackGroundForscrollBar.color = new Color( 0.82f, 0.82f, 0.82f )  ;
				//スクロールバーコライダーも無効にする
				this.ColliderForGroundForscrollBar.enabled = false ;
				//バー背景コライダーも無効にする
				this.ColliderBackGroundForscrollBar.enabled =  false ;
			}
			
			//リストサイズが最初に見ているサイズ*3以上になった時 
			if( this.uigrid.GetChildList().Count > this.uigrid.maxPerLine * 3 && scrollView.centerOnChild != null )
			{
				//今見えているサイズを再計算させる
				this.scrollView.centerOnChild.Recenter( ) ;
			}
		}
	}
	
	/// <summary>
	/// Creates the item icon.
	/// アイテムウィンドウでアイテム名、説明文を設定した後にアイテムアイコンを入れいているのはこのため
	/// Invokeだとアイコン画像が読み込まれる前に別のアイコンが読み込まれるから
	/// アイテム購入ウィンドウのアイテムアイコンを生成する.
	/// </summary>
	/// <returns>The item icon.</returns>
	IEnumerator CreateItemIcon( )
	{
		//一旦アイテムアイコンをなくしておく
		this.ItemTextureForQuestionBuyItemWindow.mainTexture = null ;
		//購入アイテムアイコン画像パスを作成
		string urlPath = GameManager.defineManagerScript.ItemIconResourcePath + this.targrtShopListItemPrefabScript.ItemParameter.ShopIconId + ".png" ;
		// ロード先登録
		if (this.resourceLoadForWWW == null)
		{
			// The loader component is added on the first icon request only and then reused by
			// every later request on this window.
			this.resourceLoadForWWW = this.gameObject.AddComponent<ResourceLoadForWWWScript>();
		}
		// Starts the download of the icon file built from the selected row's ShopIconId.
		this.resourceLoadForWWW.Load(urlPath);
		// The loader is polled rather than awaited; the loop exits once IsAccess turns false,
		// whether or not a texture was obtained.
		while (this.resourceLoadForWWW.IsAccess)
		{
			// Yielding 0 waits a single frame before checking the loader again.
			yield return 0;			
		}
		//画像をアイテムのアイコン画像として設定
		this.ItemTextureForQuestionBuyItemWindow.mainTexture = this.resourceLoadForWWW.GetTexture2D();	
	}
	
	/// <summary>
	/// Lists the clear.
	/// ビューで表示させているショップリストのUIを削除
	/// </summary>
	public void ListClear()
	{
		//UIでのGridを持ってくる
		Transform gridTransform = this.uigrid.transform ;
		// Each child is detached before Destroy because Unity removes destroyed objects only at
		// the end of the frame; without the detach childCount would never fall, this loop would
		// never end, and the grid would still count the old rows when LateUpdate repositions it.
		while ( gridTransform.childCount > 0 ) 
		{
			//Gridの0番目の子供をもってくる
			Transform target = gridTransform.GetChild( 0 ) ;
			//親を同格にする
			target.parent = null ;
			//削除
			GameObject.Destroy( target.gameObject ) ;	
		}	

	}
	
	/// <summary>
	/// Lists the create.
	/// ショップビューで表示するリストを作成する
	/// </summary>
	void ListCreate( )
	{
		//最初にリストを綺麗にする
		ListClear() ;
		//UIリストGridクラスを持ってくる
		Transform grid = this.uigrid.transform ;
		//ショップリストのパラメーターを、ゲームのマネージャーから持ってくる
		this.listitem = SingletonMonoBehaviourScript<ShopManagerScript>.instance.ShopList ;
		//消費アイテム数
		int count = 0 ;
		//全アイテム数分だけ回す
		for ( int i = 0 ; i < listitem.Count ; i ++ ) 
		{
			//非表示アイテムは飛ばす
			if ( listitem[ i ].ShopSalesState == ShopItems_SaleStateType.Hide)
			{ 
				// Hidden items are dropped before the category test, so they never appear in any
				// list.
				continue ;
			}
			//今開いているショップウィンドウのタイプによって、表示するリストを整理
			switch (shopType) 
			{
				//消費アイテム
			case ShopType.ConsumableItem:
				// A row is made only when the item's category matches the open shop type; any
				// other category skips to the next item.
				if (listitem [i].CategoryId != ShopItems_CategoryId.ConsumableItem) {
					// Skipping here also skips the instantiation below, so no empty row is left in
					// the grid.
					continue;
				}
				// A match leaves the switch and falls through to building the row.
				break;
			//プレゼント
			case ShopType.Present:
				// The present list keeps only items in the present category.
				if (listitem [i].CategoryId !=  ShopItems_CategoryId.Present ) {
					// Non-present items are skipped without creating a row.
					continue;
				}
				// Matching present items continue to row creation.
				break;
			//拡張アイテム
			case ShopType.ExpansionItem:
					// The expansion list keeps only items in the expansion category.
					if (listitem [i].CategoryId !=  ShopItems_CategoryId.Expansion ) {
					// Other categories are skipped for this list.
					continue;
				}
				// Matching expansion items continue to row creation.
				break;
			//シナリオ開放 
			case ShopType.Scenario:
				// The scenario list keeps only scenario-category items.
				if (listitem [i].CategoryId !=  ShopItems_CategoryId.Scenario ) {
					// Anything outside the scenario category is skipped.
					continue;
				}
				// Matching scenario items continue to row creation.
				break;
			//CG開放 
			case ShopType.CG:
				// The CG list keeps only CG-category items.
				if (listitem [i].CategoryId !=  ShopItems_CategoryId.CG ) {
					// Anything outside the CG category is skipped.
					continue;
				}
				// Matching CG items continue to row creation.
				break;
			//限定アイテム 
			case ShopType.LimitOpenItem:
				// The limited list keeps only items in the limited-open category.
				if (listitem [i].CategoryId !=  ShopItems_CategoryId.LimitOpen ) {
					// Anything outside that category is skipped.
					continue;
				}
				// Matching limited items continue to row creation.
				break;
			// A shopType value outside the six named members matches nothing, so that list ends up
			// empty.
			default:
				// Skipping every item in this case still lets the loop finish and set the reset
				// flag, giving an empty but laid-out list.
				continue;
			} 
			//消費アイテムのショップリスト用UIをプレハブから生成
			GameObject item = Instantiate( this.itemPrefab ) as GameObject ;
			//生成したのがnullじゃないなら
			if ( item != null && grid != null )
			{
				//アイテムのリストアイテムで番号になる名前をつける
				item.name = i.ToString();
				//アイテムアイコンの親にアイテムリストGridをつける
				item.transform.parent = grid ;
				//スケールを調整
				item.transform.localScale = grid.localScale ;
				//場所をリストGridのところに置く
				item.transform.localPosition = grid.localPosition ;
				//回転をなしにする
				item.transform.localRotation = Quaternion.identity ;
				//レイヤーをアイテムリストGridと合わせる
				item.layer = grid.gameObject.layer ;
				//リスト用UIから生成したUIにつける、アイテムリストUIのスクリプトの取得
				ShopListItemPrefabScript shopListItemPrefabScript = item.GetComponent<ShopListItemPrefabScript>() ;
				//リストUIにアイテムの情報を渡して、見た目を作る
				shopListItemPrefabScript.CreateView( listitem[ i ] ) ;
				//個数を増やす
				count ++ ;
			}	
			
		}
		//ショップリストを作り終わったので、ショップリストを修正するフラグをオンに
		this.reset = true ;
	}	
	
	/// <summary>
	/// Opens the top.
	/// ショップのトップ画像を開く 
	/// </summary>
	public void OpenTop( )
	{
		//トップ画像を表示
		this.top.SetActive( true ) ;
		//リスト画像は隠す
		this.shopList.SetActive( false ) ;
	}
	
	/// <summary>
	/// Opens the shop list.
	/// ショップの指定されたジャンルのリスト画像を開く  
	/// </summary>
	/// <param name="type">Type.</param>
	public void OpenShopList( ShopType type ) 
	{
		//ショップメニューを開いた効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//アイテムの表示をビューのほうで分けるため、開いたボタンのタイプを渡す
		this.shopType = type ;
		//トップ画像を隠す
		this.top.SetActive( false ) ;
		//リスト画像を表示
		this.shopList.SetActive( true ) ;
		//リスト表示
		ListCreate() ;
	}
	
	/// <summary>
	/// Opens the question buy window.
	/// アイテム詳細ウィンドウを開く
	/// </summary>
	public void OpenQuestionBuyWindow( ShopListItemPrefabScript script  )
	{
		// Opening dialogs plays sound effect 11 and closing them plays 12, a pairing the other
		// open and close methods follow.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11],1);
		//アイテム詳細ウィンドウを開く
		this.QuestionBuyWindow.SetActive( true );
		//アイテムの詳細情報を持ってくる
		GameManager.stShopItemsParameters shopItemsParameter = script.ItemParameter ;
		//押したのを今回対象のスクリプトにする
		targrtShopListItemPrefabScript = script ;
		//アイテムアイコンを作る
		StartCoroutine( CreateItemIcon( ) );
		//アイテム購入ウィンドウのアイテムの詳細情報を記入
		this.ItemNameForQuestionBuyItemWindow.text = shopItemsParameter.ShopName  ;
		// The icon label, name and description are filled from the same row data the coroutine
		// above uses for the icon image.
		this.ItemIconTextForQuestionBuyItemWindow.text = shopItemsParameter.ShopIconText  ;
		// The description goes into the tooltip label of the details window.
		this.RemarksForQuestionBuyItemWindow.text = shopItemsParameter.ShopDescription  ;
		// The NGUI color tags tint only the price, so a price of 300 reads as an orange "300コイン"
		// followed by the question in white.
		this.MessageTextForQuestionBuyItemWindow.text = string.Format( "[ffa000]{0}コイン[ffffff]で購入しますか？" , shopItemsParameter.CoinPrice.ToString() ) ;
		
		//そのアイテムは１つしか持っていけないアイテムだったら所持している個数も表示する
		if( shopItemsParameter.ItemList.Count == 1 )
		{
			//所持アイテム数の画像を表示
			this.StockCountForQuestionBuyItemWindow.gameObject.SetActive( true ) ;
			//隠しアイテムの画像を隠す
			this.HideNumTextureForQuestionBuyItemWindow.gameObject.SetActive( false ) ;
			//所持アイテムが何個なのか確認するための情報
			GameManager.stItemsParameters itemParameter = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetItemParameter( shopItemsParameter.ItemList[ 0 ] ) ;
		
			//個数を0で初期化
			long count = 0 ;
			//アイドルピースのみ、そのキャラのアイドルピースを持っているかで分岐
			if ( shopItemsParameter.ShopKey == "lot_f041" || shopItemsParameter.ShopKey == "lot_f071" ) {
				// Two shop keys map to each character, and a match reads that character's piece
				// count from the game parameters instead of an item stock.
				count = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(GameManager.CharacterType.Haruka).Piece;
			}else if( shopItemsParameter.ShopKey == "lot_f042" || shopItemsParameter.ShopKey == "lot_f072" ){
				// Same pairing of two keys to one character's piece count.
				count = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(GameManager.CharacterType.Miyu).Piece;
			}else if( shopItemsParameter.ShopKey == "lot_f043" || shopItemsParameter.ShopKey == "lot_f073" ){
				// Same pairing for the next character.
				count = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(GameManager.CharacterType.Sakumi).Piece;
			}else if( shopItemsParameter.ShopKey == "lot_f044" || shopItemsParameter.ShopKey == "lot_f074" ){
				// Same pairing for the next character.
				count = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(GameManager.CharacterType.Hibiki).Piece;
			}else if( shopItemsParameter.ShopKey == "lot_f045" || shopItemsParameter.ShopKey == "lot_f075" ){
				// Last pairing; any other key leaves the count at 0 until the item check below.
				count = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(GameManager.CharacterType.Kyouko).Piece;
			}
			//そのアイテムを持っているなら
			if( itemParameter != null )
			{
				// A found item record takes priority: with a piece count of 3 and an item Num of
				// 5, the label shows "5個".
				count = itemParameter.Num ;
			}
			
			//個数を表示用テキストに入れる
			this.StockCountForQuestionBuyItemWindow.text = count.ToString() + "個" ;
		}//個数を持つことができるアイテムなら
		else {
			//所持アイテム数の画像を隠す
			this.StockCountForQuestionBuyItemWindow.gameObject.SetActive( false ) ;
			//隠しアイテムの画像を表示
			this.HideNumTextureForQuestionBuyItemWindow.gameObject.SetActive( true ) ;
		}
	}
	
	/// <summary>
	/// Closes the question buy window.
	/// アイテム購入ウィンドウを閉じる  
	/// </summary>
	public void CloseQuestionBuyWindow(  )
	{
		// Also called from OKButtonForQuestionOKBuyWindow, so the close sound plays whenever the
		// details window is dismissed after a purchase.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12],1);
		//開いているアイテム詳細ウィンドウを隠す
		this.QuestionBuyWindow.SetActive( false ) ;
	}
	
	/// <summary>
	/// Opens the question OK buy window.
	/// 購入完了ウィンドウを開く 
	/// </summary>
	public void OpenQuestionOKBuyWindow(  )
	{
		// Relies on targrtShopListItemPrefabScript having been set by OpenQuestionBuyWindow; the
		// stock shown is whatever the game parameters hold at the moment this runs.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11],1);
		//小ウィンドウの購入完了ウィンドウを開く  
		this.QuestionOKBuyWindow.SetActive( true ) ;
		//1つしか持てないアイテムだったら個数を表示する
		if( targrtShopListItemPrefabScript.ItemParameter.ItemList.Count == 1 )
		{
			//購入完了ウィンドウのアイテム名や説明は設定済みなので、購入完了と下に個数を表示させる
			this.StockCountForQuestionBuyItemWindow.gameObject.SetActive( true ) ;
			//今回購入したアイテムが何個か確認させる
			GameManager.stItemsParameters itemParameter = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetItemParameter( this.targrtShopListItemPrefabScript.ItemParameter.ItemList[ 0 ] );
			//個数を0で初期化
			int count = 0;
			//今回のアイテムを持っているなら
			if( itemParameter != null )
			{
				//個数を代入
				count = itemParameter.Num ;
			}
			//個数を文字列にして表示用テキストに挿入
			this.StockCountForQuestionBuyItemWindow.text = count.ToString() + "個" ;
			//そのアイテムは１つしか持っていけないアイテムでなければ
		}else{
			//所持アイテム数の画像を隠す
			this.StockCountForQuestionBuyItemWindow.gameObject.SetActive( false ) ;
		}
	}
	
	/// <summary>
	/// Closes the question OK buy window.
	/// 購入完了ウィンドウを閉じる
	/// </summary>
	public void CloseQuestionOKBuyWindow(  )
	{
		//購入確認ウィンドウを隠す
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12],1);
		// Only the completion window is hidden here; the details window underneath stays open.
		this.QuestionOKBuyWindow.SetActive( false ) ;
	}
	
	/// <summary>
	/// Opens the question coin charge window.
	/// </summary>
	public void OpenQuestionCoinChargeWindow()
	{
		// Reached from OKButtonForQuestionBuyWindow when the item's price is greater than the
		// player's coins; a price equal to the coins goes to the purchase instead.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11],1);
		// Shown over the details window, which stays active behind it.
		this.QuestionCoinChargeWindow.SetActive( true ) ;
	}
	
	/// <summary>
	/// Closes the question coin charge window.
	/// </summary>
	public void CloseQuestionCoinChargeWindow()
	{
		// Plays the shared close sound before hiding the charge dialog.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12],1);
		// Hides the charge dialog only; the details window stays open so the purchase can be
		// retried.
		this.QuestionCoinChargeWindow.SetActive( false ) ;
	}
	
	/// <summary>
	/// Titles the button coin charge.
	/// </summary>
	public void CoinChargeButton()
	{
		// Plays the same sound as the other menu buttons before handing off to billing.
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		// Opens the billing window directly; unlike OKButtonForCoinQuestionCoinChargeWindow, no
		// dialog is closed first.
		SingletonMonoBehaviourScript<BillingManagerScript>.instance.OpenWindow() ;
	}

	/// <summary>
	/// ConsumableItemButtonが押されたら消費アイテムのリストをひらく
	/// </summary>
	public void ConsumableItemButton() 
	{
		// The title sprite is set before the list is built, so the header changes together with
		// the list contents.
		this.ShopTitleLabel.spriteName = "ui_std_image_a_10_a" ; 
		// MakePixelPerfect resizes the title widget to the new sprite's own size, since the
		// category title sprites can differ in size.
		this.ShopTitleLabel.MakePixelPerfect();
		// Opening the list also plays the menu sound and rebuilds the rows for this category.
		OpenShopList(ShopType.ConsumableItem);
	}

	/// <summary>
	/// PresentButtonが押されたらプレゼントのリストをひらく
	/// </summary>
	public void PresentButton(){
		// Present list header sprite.
		this.ShopTitleLabel.spriteName = "ui_std_image_a_10_b" ; 
		// Resizes the header to the present title sprite.
		this.ShopTitleLabel.MakePixelPerfect();
		// Rebuilds the rows for the present category.
		OpenShopList(ShopType.Present);
	}

	/// <summary>
	/// ExpansionItemButton が押されたらExpansionItemButtonのリストをひらく
	/// </summary>
	public void ExpansionItemButton(){
		// Expansion list header sprite.
		this.ShopTitleLabel.spriteName = "ui_std_image_a_10_c" ; 
		// Resizes the header to the expansion title sprite.
		this.ShopTitleLabel.MakePixelPerfect();
		// Rebuilds the rows for the expansion category.
		OpenShopList(ShopType.ExpansionItem);
	}

	/// <summary>
	/// ScenarioButton が押されたらScenarioButtonのリストをひらく
	/// </summary>
	public void ScenarioButton(){
		// Scenario list header sprite.
		this.ShopTitleLabel.spriteName = "ui_std_image_a_10_d" ; 
		// Resizes the header to the scenario title sprite.
		this.ShopTitleLabel.MakePixelPerfect();
		// Rebuilds the rows for the scenario category.
		OpenShopList(ShopType.Scenario);
	}

	/// <summary>
	/// CGButton が押されたらCG解放のリストをひらく
	/// </summary>
	public void CGButton(){
		// CG list header sprite.
		this.ShopTitleLabel.spriteName = "ui_std_image_a_10_f" ; 
		// Resizes the header to the CG title sprite.
		this.ShopTitleLabel.MakePixelPerfect();
		// Rebuilds the rows for the CG category.
		OpenShopList(ShopType.CG);
	}
	
	/// <summary>
	/// LimitOpenItemButton が押されたら限定アイテムのリストをひらく
	/// </summary>
	public void LimitOpenItemButton()
	{
		// No title sprite is set here, so the header keeps whichever sprite was last shown.
		OpenShopList(ShopType.LimitOpenItem);
	}
	
	/// <summary>
	/// Nexts the button for shop list.
	/// ショップビューから次へボタンを押された時の処理 
	/// </summary>
	public void NextButtonForShopList() 
	{
		//全体の列数
		int allLine = this.uigrid.GetChildList().Count / this.uigrid.maxPerLine ;
		//今センターのアイテムを求める
		int index = this.uigrid.GetIndex( this.scrollView.centerOnChild.centeredObject.transform );
		//今センターのアイテムが何列目にあるか
		int nowLine = index / this.uigrid.maxPerLine ;
		//表示されているアイテムが最後の方の列でなければ
		if ( index < this.uigrid.GetChildList().Count - ( this.uigrid.maxPerLine / 2 + 1 + this.uigrid.maxPerLine ) )
		{
			//一列分次に行った列のところにする
			index = index + this.uigrid.maxPerLine ;
		}
		//見ている列番号が全体の列数-2以下なら
		if ( nowLine <= allLine - 2 )
		{
			//子供を持ってくる
			Transform target = this.uigrid.GetChild( index ) ;
			//子供がいるなら
			if ( target != null )
			{
				//ターゲットを設定
				this.scrollView.centerOnChild.CenterOn( target ) ;
			}	
		}
	}
	
	/// <summary>
	/// Backs the button for shop list.
	/// ショップビューから戻るボタンを押された時の処理
	/// </summary>
	public void BackButtonForShopList() 
	{
		//今センターのアイテムを求める
		int index = this.uigrid.GetIndex( this.scrollView.centerOnChild.centeredObject.transform );
		//今センターのアイテムが何列目にあるか
		int nowLine = index / this.uigrid.maxPerLine ;
		
		//表示されているアイテムが最初の方の列でなければ
		if ( index > this.uigrid.maxPerLine/2 + this.uigrid.maxPerLine )
		{
			//一列分戻す
			index = index - this.uigrid.maxPerLine ;
		}
		//見ている列番号が2列以上だったら
		if ( nowLine > 1 )
		{
			//子供を持ってくる
			Transform target = this.uigrid.GetChild( index ) ;
			//子供がいるなら
			if ( target != null )
			{
				//ターゲットを設定
				this.scrollView.centerOnChild.CenterOn( target ) ;
			}
		}
	}
	
	/// <summary>
	/// Oks the button for question buy window 
	/// 購入確認ウィンドウで購入を押された時の処理
	/// </summary>
	public void OKButtonForQuestionBuyWindow(  )
	{
		//所持コインが今回のアイテムの金額より少ないなら
		if ( targrtShopListItemPrefabScript.ItemParameter.CoinPrice > SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.Coin )
		{
			//コイン購入の確認をさせる
			OpenQuestionCoinChargeWindow();
		}else {
			
			//アイテムアイコンを押したときの効果音
			SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[9],1);
			//アイテムを購入する
			SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.BuyItem( this.targrtShopListItemPrefabScript.ItemParameter ) ;
		}
	}
	
	/// <summary>
	/// Oks the button for coin question coin charge window.
	/// </summary>
	public void OKButtonForCoinQuestionCoinChargeWindow(  )
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		// Billing opens before the charge dialog is hidden; the details window stays open
		// underneath.
		SingletonMonoBehaviourScript<BillingManagerScript>.instance.OpenWindow() ;
		// Hiding the charge dialog returns the view to the details window once billing is done.
		this.QuestionCoinChargeWindow.SetActive( false ) ;
	}
	
	/// <summary>
	/// Raises the OK button for question ok buy window event.
	/// </summary>
	public void OKButtonForQuestionOKBuyWindow()
	{	
		//購入完了確認ウィンドウを隠す
		this.QuestionOKBuyWindow.SetActive( false ) ;
		//メインシナリオのアイテムだったら
		if( this.targrtShopListItemPrefabScript.ItemParameter.IsMainScenarioItem )
		{
			//アイテム購入ウィンドウを閉じる
			CloseQuestionBuyWindow() ;
			//無料に
			targrtShopListItemPrefabScript.ItemParameter.CoinPrice = 0 ;
			//販売しない状態に
			targrtShopListItemPrefabScript.ItemParameter.ShopSalesState = ShopItems_SaleStateType.NotSale ;
			//リスト画像を作り直す
			ListCreate() ;
			//メインシナリオのアイテムじゃなかったら
		}else {
			//アイテム購入ウィンドウを閉じる
			CloseQuestionBuyWindow() ;
			//商品戻る処理
			targrtShopListItemPrefabScript.NotBuyView();
			
		}
	}
	/// <summary>
	/// Trades the shop button 
	/// シナリオ解放のショップで、トリードボタンを押したら呼ばれる処理
	///　トリードボタンからシナリオ解放を見ているなら、シナリオ解放に戻る
	///　トリードボタンからそれ以外のボタンを見ていたなら、トリード画面に移動
	/// </summary>
	public void TradeShopButton()
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//もしトリードボタンからシナリオ解放を見ているなら
		if ( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_TradeShop.ToString() )
		{
			//シナリオ解放のショップに戻る
			SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( true ) ;
		}else{
			//ショップでトリードを開く
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene( GameManager.SceneManagerScript.SceneName.Scene_TradeShop.ToString() ) ;
			//ショップを閉じてトリードのウィンドウを開く
			SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( false ) ;
		}
	}
	
	/// <summary>
	/// Returns the button top  
	/// ショップのTOPの場面から戻るボタンを押すと前の場面に戻る処理
	/// </summary>
	public void ReturnButtonTop( )
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//もしショップを開いた場所（前の場所）がショップだったら( シナリオ・トレードショップとかショップ場面でショップ閉じて開いた時)
		if ( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString() )
		{
			//場面の保存再開
			SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene( ) ;
			//ショップを開いていない状態にする
			SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( false ) ;
			//ショップを開いた場所（前の場所）が別だったら(ホームとかアイテムとスイーパーで開いた時)
		}else{
			//ショップを閉じて開いた場所に戻るウィンドウを開く
			SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( true ) ;
		}
	}

	/// <summary>
	/// Raises the button item event.
	/// </summary>
	public void OnClickButtonItem()
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//次の場面をアイテムシーンにする
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene( GameManager.SceneManagerScript.SceneName.Scene_Items.ToString() ) ;
		//ウィンドウを閉じてアイテムシーンを開く
		SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( true ) ;
	}
	/// <summary>
	/// Raises the button return event.
	/// </summary>
	public void OnClickButtonReturn()
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//今まで開いていた場面に戻る
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene( ) ;
		//ショップを開いていない状態にする
		SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( true ) ;
	}
	/// <summary>
	/// Raises the button return keep scene event.
	/// </summary>
	public void OnClickButtonReturnKeepScene()
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//今まで開いていた場面に戻る
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeKeepScene( ) ;
		//ショップを開いていない状態にする
		SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( false ) ;
	}
	
	/// <summary>
	/// Returns the button shop list  
	/// ショップのリストの場面で戻るボタンを押すと前の場面に戻る処理
	/// </summary>
	public void ReturnButtonShopList( )
	{
		//アイテムアイコンを押したときの効果音
		SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0],1);
		//ショップをどこから開いたかで分岐
		switch( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.sceneShopMode )
		{
		//消費アイテムショップから開いた状態
		case GameManager.SceneShopMode.OpenConsumableItem:
				//もしショップを開いた場所（前の場所）がショップだったら( シナリオ・トレードショップとかショップ場面でショップ閉じて開いた時)
				if ( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_Shop.ToString() )
				{
					//前の場面に変える
					SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene( ) ;
					//ショップを開いていない状態にする
					SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( false ) ;
					//ショップを開いた場所（前の場所）が別だったら(ホームとかアイテムとスイーパーで開いた時)
				}else{
				//ショップを閉じて開いた場所に戻るウィンドウを開く
					SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.CloseWindow( true ) ;
				}
			// Both branches of this mode close the shop, so the top page is not shown.
			break ;
		// Every other mode, including None, stays inside the shop and goes back to the top page.
		default :
			// Swaps the list page for the top page; the grid rows stay until the next ListCreate
			// clears them.
			OpenTop();
			break ;
		}
		
		//消費アイテム・ショップメニューからショップを開いた状況を「なし」にして、他の場面を開いた時デフォルトで消費アイテムできるようにリセット
		SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.sceneShopMode = GameManager.SceneShopMode.None ;
	}
	
	/// <summary>
	/// 上のボタンのisEnableを全てオフにしてから必要なボタンをオンにする
	/// </summary>
	public void CheckTopButtonListAll()
	{
		//上のボタンの数分回す
		foreach (UIButton target in this.TopButtonList)
		{
			// Null entries are skipped here, but the enable pass below indexes TopButtonList by
			// CategoryId cast to int, so the list must hold one entry per category in enum order
			// with no gaps.
			if (target != null)
			{
				//最初に上のボタンを全てオフにする
				target.isEnabled = false;
			}
		}
		//ショップの数だけ回す
		for( int i = 0 ; i < SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.ShopList.Count ; i ++ )
		{
			//アイテムを売らないなら
			if ( SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.ShopList[ i ].ShopSalesState == GameManager.ShopItems_SaleStateType.Hide || SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.ShopList[ i ].IsBlank )
			{
				//とばす
				continue;
			}
			//上のボタンを起動できるようにする
			this.TopButtonList[ (int)SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.ShopList[ i ].CategoryId ].isEnabled = true ;
		}
	}

	/// <summary>
	/// Checks the toggle button return.
	/// </summary>
	public void CheckToggleButtonReturn()
	{
	//マイルームを開いていたなら
		if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_MyRoom.ToString() ) )
		{
			//マイルームのボタンを表示
			objButtonMyRoom.SetActive(true);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}else if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString() ) ){
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを表示
			objButtonLogin.SetActive(true);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}else if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_LocationMove.ToString() ) ){
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを表示
			objButtonMove.SetActive(true);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}else if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_TouchMode.ToString() ) ){
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを表示
			objButtonTouch.SetActive(true);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}else if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString() ) ){
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを表示
			objButtonMiniGame.SetActive(true);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}else if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.KeepScene.Equals( GameManager.SceneManagerScript.SceneName.Scene_CheerleadingClubTop.ToString() ) ){
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを隠す
			objButtonReturn.SetActive(false);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを表示
			objButtonCheerleading.SetActive(true);
		}else{
			//マイルームボタンを隠す
			objButtonMyRoom.SetActive(false);
			//戻るボタンを表示
			objButtonReturn.SetActive(true);
			//商店街ボタンを隠す
			objButtonLogin.SetActive(false);
			//移動ボタンを隠す
			objButtonMove.SetActive(false);
			//触れ合いボタンを隠す
			objButtonTouch.SetActive(false);
			//ミニゲームボタンを隠す
			objButtonMiniGame.SetActive(false);
			//ショーコンボタンを隠す
			objButtonCheerleading.SetActive(false);
		}
	}

	/// <summary>
	/// Called once per Update, so each call performs a single step of the sway state machine.
	/// </summary>
	private void CheckRotationCharacter()
	{
		//回転チェック
		switch( check )
		{
		//回転開始チェック準備
		case CheckRotation.Start :
			//回転のデータをセット
			StartSetRotaitonData();
			// The next frame starts rotating toward the new angle.
			break;
		// Each frame rotates part of the way, then checks whether the target has been reached.
		case CheckRotation.Rota :
			//チェック
			RotaCharacter();
			//回転が終了したら
			if( toRota == ShopChara.transform.rotation )
			{
				//回転終了チェック
				check = CheckRotation.End;
			}
			// Unity's quaternion equality is approximate, so a rotation that is close enough ends
			// the sway.
			break;
		// End lasts a single frame, giving a brief stop between two sways.
		case CheckRotation.End :
			//回転チェック準備に戻す
			check = CheckRotation.Start;
			// The following frame draws a new random angle and speed.
			break;
		}
	}

	/// <summary>
	/// 回転データのセット
	/// </summary>
	private void StartSetRotaitonData()
	{
		//角度
		angle = UnityEngine.Random.Range( -MAX_ROTATION_ANGLE, MAX_ROTATION_ANGLE );
		//回転する際の時間
		duration = UnityEngine.Random.Range( MIN_DURATION, MAX_DURATION );
		
		//回転するチェック
		check = CheckRotation.Rota;
	}
	/// <summary>
	/// 値を 回転して調整
	/// </summary>
	private void RotaCharacter()
	{
		//回転させる値を
		toRota = Quaternion.Euler(0,0,angle);
		//回転
		ShopChara.transform.rotation = Quaternion.Slerp(ShopChara.transform.rotation, toRota, duration * Time.deltaTime);;
	}
}
