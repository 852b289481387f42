/*
 * Builds and shows the item shop. CoOpenWindow asks the server for player, play and item data,
 * rebuilds shopList in descending SortID order with blank entries spliced in, passes the rest to
 * GameParameterManegerScript, and instantiates the window prefab under CreateTargetParent between
 * a screen fade-out and fade-in. CloseWindow destroys that window, and BuyItem sends one purchase
 * request and refreshes the same game data from the reply. The isOpen and isCoroutine flags keep
 * an open and a close from running at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace GameManager
{
	/// <summary>
	/// ショップ管理スクリプト
	/// 
	/// [修正履歴]2013.12.16
	/// 　・ショップリストの作成がサーバレスポンスデータの受信時に行われていたのをOpenWindow関数開始時に行うように処理を変更
	/// </summary>
	public class ShopManagerScript : SingletonMonoBehaviourScript<ShopManagerScript>
	{
		[SerializeField]
		private GameObject ShopWindowPrefab;
		/// <summary>
		/// When unset, the prefab is still instantiated but never parented or assigned to
		/// shopWindowScript.
		/// </summary>
		[SerializeField]
		private Transform CreateTargetParent;
		/// <summary>
		/// Set by a successful open; CloseWindow, OpenQuestionBuyWindow and a successful purchase
		/// all dereference it.
		/// </summary>
		private ShopWindowScript shopWindowScript;
		[SerializeField]
		private List<stShopItemsParameters> shopList = new List<stShopItemsParameters>();
		public List<stShopItemsParameters> ShopList { get { return shopList; } }
		private bool isOpen = false;
		public bool IsOpen { get { return isOpen; } }
		/// <summary>
		/// True while an open or close routine runs; both public entry points refuse to start
		/// another meanwhile.
		/// </summary>
		private bool isCoroutine = false;

		public void OpenWindow( bool isFade = true )
		{
			if( !IsOpen && !isCoroutine )
				StartCoroutine(CoOpenWindow( isFade ));
		}

		public void CloseWindow( bool isFade = true )
		{
			if( IsOpen && !isCoroutine )
				StartCoroutine(CoCloseWindow( isFade ));
		}

		private IEnumerator CoOpenWindow( bool isFade )
		{
			//コルーチン開始
			isCoroutine = true;

			//リストを初期化
			shopList.Clear();

			//***** 追加 フキダシ 2013.12.16 *****
			//サーバから情報習得
			Hashtable param = new Hashtable();
			param.Add("get_playerstatus", "1");
			param.Add("get_playdata", "1");
			param.Add("get_itemlist", "1");
			HTTPAccessType resultType = HTTPAccessType.StartItemShop;
			HttpAccessApiManagerScript.instance.HttpAccessStart( resultType, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

			// Polls once per frame until the HTTP manager reports the access done, then reads the
			// reply from that same manager.
			while (!HttpAccessApiManagerScript.instance.AccessCheck())
				yield return 0;
			//***** 追加 終り 2013.12.16 *****

			//サーバからのレスポンスデータをJSONに変更
			JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
			// A null reply skips list building and window creation and runs the else branch.
			if( json != null )
			{
				isOpen = true;

				//ショップ画面を表示するのに必要なデータをレスポンスデータから取得
				if( isFade )
					ScreenFadeManagerScript.instance.FadeOut();	//フェードアウト開始

				JSONObject shopitem_list = json.GetField( "shopitem_list" );
				JSONObject space_list = json.GetField( "space_list" );
				JSONObject playerstatus_data = json.GetField( "playerstatus_data" );
				JSONObject play_data = json.GetField( "play_data" );
				JSONObject item_list = json.GetField( "item_list" );

				// Every field must exist and every setter must return true before any list is
				// built; && stops at the first failure, so later setters are not called. On
				// failure shopList stays empty, yet the window below is still created.
				if( shopitem_list != null
				&&  GameParameterManegerScript.instance.SetPlayerStatusDataFromJson( playerstatus_data, false ) 
				&&  play_data != null 
				&&  space_list != null 
				&&  item_list != null 
				&&  GameParameterManegerScript.instance.SetPlayerStatusDataFromJson( playerstatus_data, false ) 
				&&  GameParameterManegerScript.instance.SetCharcterDataFromJson( play_data ) )
				{
					//アイテム情報をリストに保存
					for( int i = 0; i < shopitem_list.Count; i++ )
					{
						stShopItemsParameters shopparam = new stShopItemsParameters();
						if( shopparam.CreateShopItemJsonData( shopitem_list[i] ) )
						{
							int target = -1;
							for( int cnt = 0; cnt < shopList.Count; cnt++ )
							{
								// Inserts before the first entry with a smaller SortID, keeping
								// descending order with equal IDs after existing ones. Example:
								// list 9,5,2 and new 6 inserts at index 1, giving 9,6,5,2; a new 5
								// then lands at index 3, after the old 5.
								if(  shopparam.SortID > shopList[cnt].SortID )
								{
									target = cnt;
									break;
								}
							}
							//リストに登録
							if( target >= 0 )
								shopList.Insert( target, shopparam );
							else
								shopList.Add( shopparam );
						}
					}

					//***** 追加 開始 2013.12.16 修正 *****
					//余白パラメータをアイテム情報リストに保存
					for( int i = 0; i < space_list.Count; i++ )
					{
						JSONObject category = space_list[i].GetField( "category" );
						JSONObject space = space_list[i].GetField( "space" );
						
						int addcnt = 0;
						
						if( category != null 
						&&  space != null 
						&&  !space.str.Equals( string.Empty ) )
						{

							// The numbers are absolute indexes into shopList; a blank is inserted
							// only where the entry at that index has the same category, so
							// unmatched numbers add nothing.
							string[] blankNumber = space.str.Split(',');
							
							for( int j = 0; j  < blankNumber.Length; j++)
							{
								stShopItemsParameters shopparam = new stShopItemsParameters();
								shopparam.CreateBlankShopItem( ( ShopItems_CategoryId )( int )category.n );
								
								int target = -1;
								for( int cnt =  0; cnt < shopList.Count; cnt++ )
								{
									if( ( int )category.n == ( int )shopList[cnt].CategoryId && CalcManagerScript.GetIntFromString( blankNumber[j] ) == cnt )
									{
										// addcnt shifts later blanks past those already inserted
										// for this entry. Example: space "3,5" with matches at
										// indexes 3 and 5 inserts at 3, then at 5 + 1 = 6.
										target = cnt + addcnt;
										break;
									}
								}
								
								if( target >= 0 )
								{
									shopList.Insert( target, shopparam );
									addcnt++;
								}
							}
						}
					}
					//***** 追加 終り 2013.12.16 修正 *****

					GameParameterManegerScript.instance.CreateItemList( item_list );
				}
				
				if( isFade )
				{
					//フェードアウト終了待ち
					while( ScreenFadeManagerScript.instance.CheckFade() ) yield return 0;
				}

				//ショップ表示に必要なオブジェクト作成
				GameObject go = Instantiate( ShopWindowPrefab ) as GameObject;

				if( go != null && CreateTargetParent != null )
				{
					// The window takes the parent's own local position, scale and layer rather
					// than a zeroed offset.
					go.transform.parent = CreateTargetParent;
					go.transform.localScale = CreateTargetParent.localScale;
					go.transform.localPosition = CreateTargetParent.localPosition;
					go.transform.localRotation = Quaternion.identity;
					go.layer = CreateTargetParent.gameObject.layer;
					shopWindowScript = go.GetComponent<ShopWindowScript>();

					shopWindowScript.CheckTopButtonListAll();

				}
				//フェードイン開始
				ScreenFadeManagerScript.instance.FadeIn();
				
				//チュートリアル用ポップアップウィンドウを優先表示
				if(  TutorialWindowManagerScript.instance.OpenWindowFirstForTutorial( TutorialFlgType.tut_011 ) )
				{
					
				}
			}
			else
			{
				// On a null reply the window stays closed, and ChangeKeepScene is called only when
				// the current scene is Scene_Shop.
				isOpen = false;

				//フェードアウトした場合は画面を戻す
				if( SceneManagerScript.instance.NowScene == SceneManagerScript.SceneName.Scene_Shop.ToString() )
				{
					SceneManagerScript.instance.ChangeKeepScene();
				}
			}

			//コルーチン終了
			isCoroutine = false;

		}

		/// <summary>
		/// ショップウィンドウを消去する
		/// </summary>
		/// <returns>The close window.</returns>
		/// <param name="isFade">If set to <c>true</c> is fade.</param>
		private IEnumerator CoCloseWindow( bool isFade )
		{
			//コルーチン開始
			isCoroutine = true;

			//フェードアウト
			if( isFade )
				ScreenFadeManagerScript.instance.FadeOut();
			//フェードアウト終了待ち
			while( ScreenFadeManagerScript.instance.CheckFade() ) yield return 0;

			// Needs shopWindowScript from a successful open; the fade wait above runs even when
			// isFade is false.
			Destroy( shopWindowScript.gameObject );
			//フェードイン開始
			if( isFade )
				ScreenFadeManagerScript.instance.FadeIn();
			
			isOpen = false;

			//コルーチン終了
			isCoroutine = false;
		}

		/// <summary>
		/// 購入確認画面を表示する
		/// </summary>
		public void OpenQuestionBuyWindow( ShopListItemPrefabScript script )
		{
			shopWindowScript.OpenQuestionBuyWindow( script );
		}

		/// <summary>
		/// アイテムを購入する
		/// </summary>
		/// <param name="param">パラメータ</param>
		public void BuyItem( stShopItemsParameters param )
		{
			// No busy flag guards this, so each call sends its own purchase request.
			StartCoroutine( BuyItemSequence( param ) );
		}

		/// <summary>
		/// アイテム購入シーケンス 
		/// </summary>
		private IEnumerator BuyItemSequence( stShopItemsParameters shopparam )
		{
			//通信パラメータ 
			Hashtable param	=	new Hashtable();
			param.Add( "shopitem_id", shopparam.ShopId );
			param.Add( "num", "1" );
			param.Add( "get_playerstatus", "1" );
			param.Add( "get_itemlist", "1" );
			param.Add( "get_playdata", "1" );
			
			//通信 
			HttpAccessApiManagerScript.instance.HttpAccessStart(	
			                                                    HTTPAccessType.ProcessItemShop,
			                                                    param,
			                                                    HttpAccessApiManagerScript.IndicatorViewType.DEFAULT 
			                                                    );
			
			//応答待ち 
			while ( HttpAccessApiManagerScript.instance.AccessCheck() == false ) yield return 0;

			//購入成功フラグ 
			bool isError = true;
			
			//応答 
			JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
			// Success is decided by a non-null reply alone; the setter results below do not change
			// it.
			if( json != null )
			{
				//成功通信 
				JSONObject playerstatus_data = json.GetField( "playerstatus_data" );
				JSONObject item_list = json.GetField( "item_list" );
				JSONObject play_data = json.GetField( "play_data" );
				

				//購入成功 
				isError = false;
				
				//プレイヤーステータス情報 
				if( !GameParameterManegerScript.instance.SetPlayerStatusDataFromJson( playerstatus_data, false ) 
				)
				{
					//エラー 
					//0表示 
				}
				
				//アイテムリスト 
				if( !GameParameterManegerScript.instance.CreateItemList( item_list ) )
				{
					//エラー 
					//0表示 
				}

				//キャラクター情報更新
				if( !GameParameterManegerScript.instance.SetCharcterDataFromJson( play_data ) )
				{
					//エラー 
					//0表示 
				}

				// Counts one more purchase on the passed parameters after every non-null reply.
				shopparam.PurchaseNum++;	//***** 追加 2013.12.16 ****

			}
			
			if( !isError )
			{
				//成功時ポップ 
				shopWindowScript.OpenQuestionOKBuyWindow();
			}

		}
		
	
		private void Start()
		{
		
		}
		
		private void Update()
		{
		
		}
	}
}
