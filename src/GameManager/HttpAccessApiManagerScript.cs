/*
 * Sends form POST requests to the game's HTTP API one at a time and parses each reply into a
 * JSONObject that callers fetch after polling. A caller invokes HttpAccessStart, which adds the
 * shared player parameters and starts the HttpAccessApi coroutine. The caller then waits until
 * AccessCheck returns true and reads GetDataToJson. isAccess is the single busy flag these methods
 * share, and httpDirectory and hashTable keep the last request so failures and timeouts can resend
 * it. Replies are also screened for a newer app version, maintenance, a changed download-data
 * version and server error codes; each of these shows a system window instead of handing the data
 * back.
 */
using System.Collections;
using UnityEngine;

namespace GameManager
{
	/// <summary>
	/// Httpアクセス管理
	/// </summary>
	public class HttpAccessApiManagerScript : SingletonMonoBehaviourScript<HttpAccessApiManagerScript> {

		// インジケーター表示
		public enum IndicatorViewType {
			/// <summary>
			/// NONE shows no indicator; DEFAULT and VIEW_1 choose which network indicator
			/// OpenIndicatorView and CloseIndicatorView use, and Max matches neither.
			/// </summary>
			NONE,
			DEFAULT,
			VIEW_1,
			Max,
		}
		/// <summary>
		/// Busy flag: set when HttpAccessApi starts and cleared only once a reply has been parsed,
		/// so while it is true HttpAccessStart refuses new requests.
		/// </summary>
		[SerializeField]
		private bool isAccess = false;
		[SerializeField]
		private Hashtable hashTable = null;
		/// <summary>
		/// Full URL of the current request, kept with hashTable so that retries resend the same
		/// form.
		/// </summary>
		[SerializeField]
		private string httpDirectory = string.Empty;
		/// <summary>
		/// Result of the last completed request; it is null after any reply handled by a warning or
		/// error window.
		/// </summary>
		[SerializeField]
		private JSONObject json = null;
		/// <summary>
		/// Seconds ResponceCheckForTimeOutWWW waits for a reply before giving up on it.
		/// </summary>
		[SerializeField]
		private float timeErrorSeconds = 30f;

		//===============================================
		//	プロパティ
		//===============================================

		// アクセス先取得
		public string HttpHeader {
			get {
				return defineManagerScript.HttpAPIHeader;
			}
		}
		// ウィンドウ表示判定
		public bool isOpenWindow {
			get {
				return SystemWindowManagerScript.IsOpenWindow;
			}
		}
		//===============================================
		//	公開メソッド
		//===============================================

		/// <summary>
		/// Http直接アクセス
		/// </summary>
		public bool HttpAccessStart(HTTPAccessType type, Hashtable param, IndicatorViewType viewType = IndicatorViewType.DEFAULT) {

			// API番号付加
			param.Add("api_no",((int)type).ToString());
			// The endpoint path comes from HTTPAccessPath indexed by the enum's integer value, and
			// api_no carries that same number.
			return HttpAccessStart(defineManagerScript.HTTPAccessPath[(int)(type)], param, viewType);
		}

		/// <summary>
		/// Http直接アクセス
		/// </summary>
		public bool HttpAccessStart(string directory, Hashtable param, IndicatorViewType viewType = IndicatorViewType.DEFAULT) {

			// 処理中でなければ開始
			if (isAccess == false) {

				// 共通パラメ―タ付加
				param.Add("unique_code", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UniqueId);
				// Hashtable.Add throws on a duplicate key, so param must not already hold these
				// keys; a table reused from an earlier call fails here.
				param.Add("player_id", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UserId);
				param.Add("now_date", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.NowDate);
				param.Add("client", 1.ToString());

				hashTable = param;

				// Prefixes the configured API header, so "config/start_character_config.php"
				// becomes HttpHeader + "/config/start_character_config.php".
				httpDirectory = string.Format("{0}/{1}", HttpHeader, directory);

				// Http通信開始
				StartCoroutine(HttpAccessApi(httpDirectory, hashTable, viewType));
				// StartCoroutine runs HttpAccessApi up to its first yield immediately, so isAccess
				// is already true when this returns and an immediate AccessCheck returns false.
				return true;
			}
			// While a request is in progress the new one is not queued, and param is left
			// unchanged.
			return false;
		}

		/// <summary>
		/// アクセスの確認
		/// </summary>
		public bool AccessCheck() {
			return !isAccess;
		}

		/// <summary>
		/// Json取得
		/// </summary>
		public JSONObject GetDataToJson() {

			return json;
		}

		//===============================================
		//	通信(WWW直接アクセス用)
		//===============================================

		private IEnumerator HttpAccessApi(string url, Hashtable param, IndicatorViewType viewType = IndicatorViewType.DEFAULT) {
			
			// On a retry isAccess is still true, so the indicator is not opened a second time.
			if (isAccess == false) {
				isAccess = true;

				// インジケータ開く
				OpenIndicatorView(viewType);
			}

			// HTTP通信
			var form = new WWWForm();
			
			if (param != null) {
				foreach (string key in param.Keys) {
					// Each value is cast to string, so every parameter must be added as a string,
					// as the callers do with ToString.
					form.AddField(key, (string)param[key]);	
				}
			}

			//本アクセス先設定
			WWW httpAccess = new WWW(url, form);

			// タイムアウト確認
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(httpAccess, timeErrorSeconds));

			// A transport error shows EN_001, waits for OK and then resends the stored request;
			// isAccess stays true throughout, so callers keep waiting.
			if (httpAccess.error != null) {

				Debug.LogWarning("Apiアクセスエラー: " + httpAccess.error);

				// サーバーエラー表示
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenWindow(
				SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EN_001),
				SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(ErrorCode.EN_001));
				
		
				while (SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.GetButtonID() != ButtonID.OK) {
					yield return 0;
				}

				// システムウィンドウ閉じ
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseWindow();

				// 再アクセス
				StartCoroutine(HttpAccessApi(httpDirectory, hashTable, viewType));
			}
			else if (httpAccess.isDone) {
			
				// データ解析
				string strErrorCode = "E999";
				bool isDownLoadApp = false; // アプリダウンロード必要
				bool isDownLoadToTitle = false; // 強制でタイトルへ
				bool isMaintenance = false; // メンテナンス

				string MaintenanceText = string.Empty; // 表示するメンテナンス文言

				ErrorCode errorCode = ErrorCode.EN_999;
				
				// ウインドウ(JSON)に表示する文字
				string titleText = string.Empty;
				string messageText = string.Empty;

				// The reply text is unescaped before parsing, and the result is stored in json at
				// once; later branches may replace it.
				json = new JSONObject(StringManagerScript.Unescape(httpAccess.text), -2, false, false);
					

				if (json != null && json.ToString() != null) {
					
					JSONObject API_STATE = json.GetField("API_STATE");
					JSONObject game_state = json.GetField("game_state");
					JSONObject TITLE = json.GetField("TITLE");
					JSONObject MESSAGE = json.GetField("MESSAGE");
					
					if (API_STATE != null) {
						// If API_STATE is missing the code stays "E999" and is looked up like any
						// other code.
						strErrorCode = API_STATE.str;
					}

					if (game_state != null) {
						
						JSONObject app_ver = game_state.GetField("app_ver");
						JSONObject dldata_ver = game_state.GetField("dldata_ver");
						JSONObject dldata_level = game_state.GetField("dldata_level");
						JSONObject maintenance = game_state.GetField("maintenance");

						// アプリバージョン確認
						if(app_ver != null) {
							
							// アプリのバージョン情報
							float nowVer = CalcManagerScript.GetFloatFromString(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.AppVersion);
							// サーバー上の最新のバージョン情報
							float apiVer = CalcManagerScript.GetFloatFromString(app_ver.str);

							// Both versions are converted with GetFloatFromString and compared as
							// numbers; only a server value strictly greater than the app's sets
							// isDownLoadApp.
							if(nowVer < apiVer) {
								isDownLoadApp = true;
							} else {
								isDownLoadApp = false;
							}
						}

						// Any string difference from the stored DLVersion counts, not only a newer
						// one; what happens then depends on dldata_level.
						if(dldata_ver != null) {
							//  DLデータのバージョン
							if(!(dldata_ver.str.Equals(GameParameterManegerScript.instance.DLVersion))){

								// DLしたデータのバージョンが異なる

								// アプリが起動していない時の 強制ダウン要請は 強制的にタイトルへ
								if(dldata_level != null) {

									switch(CalcManagerScript.GetIntFromString(dldata_level.str)) {

									case (int)CommonDefineManagerScript.DLDataUpdate.EMERGENCY:
										// EMERGENCY forces a return to the title only outside the
										// title and touch-mode scenes; NEGOTIABLE and other levels
										// change nothing.
										if(IsNotEmergencyUpdate() == false) {

											// 緊急更新 表示
											isDownLoadToTitle = true;
										}
										break;
									case (int)CommonDefineManagerScript.DLDataUpdate.NEGOTIABLE:
										break;
									}
								}
							}
						}

						// メンテナンス
						if(maintenance != null) {
							// The mere presence of a maintenance object triggers maintenance; msg
							// only supplies the text, which stays empty if it is absent.
							isMaintenance = true;
							JSONObject msg = maintenance.GetField("msg");
							if(msg != null) {
								MaintenanceText = msg.str;
							}
						}
					}

					if (TITLE != null) {
						titleText = TITLE.str;
					}
					
					if (MESSAGE != null) {
						messageText = MESSAGE.str;
					}
				} else {
					
					// JSONフォーマットが変だった場合
					titleText = SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EN_999);
					messageText = SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(ErrorCode.EN_999);
				}

				//Enumチェック
				for (int i = 0; i < (int)ErrorCode.Max; i++) {
					// Maps the server code to an ErrorCode by matching member names for values 0
					// up to Max; with no match errorCode stays EN_999.
					if (((ErrorCode)(i)).ToString() == strErrorCode) {
						errorCode = ((ErrorCode)(i));
						break;
					}
				}
				// 拘束解除
				isAccess = false;

				// インジケータ閉じる
				CloseIndicatorView(viewType);

				// WWW
				if (httpAccess != null) {
					httpAccess.Dispose();
					httpAccess = null;
				}

				// isAccess is already false here, so callers polling AccessCheck resume while the
				// windows below are still shown; each branch sets json to null first, so those
				// callers get no data. The checks run in this order: app update, maintenance, data
				// update, then error code.
				if(isDownLoadApp) {
					json = null;

					SystemWindowManagerScript.instance.OpenWindow(
						SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EA_001),
						SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(ErrorCode.EA_001)
						);

					// The coroutine stays in this loop, and each frame in which the button reads
					// OK calls OpenStore.
					while (true){
						
						if(SystemWindowManagerScript.instance.GetButtonID() == ButtonID.OK){
							SingletonMonoBehaviourScript<SNSManagerScript>.instance.OpenStore();
						}

						yield return 0;
					}
				} else if(isMaintenance) {
					// メンテナンス
					json = null;

					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenWindow(
						SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EA_001),
						MaintenanceText
						);

					// After OK the window is closed and the app quits.
					while (SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.GetButtonID() != ButtonID.OK){
						yield return 0;
					}

					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseWindow();
					
					// アプリ閉じる
					Application.Quit();

				} else if(isDownLoadToTitle) {
					
					json = null;
					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenWindow(
						SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EA_002),
						SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(ErrorCode.EA_002)
						);
					
					while (SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.GetButtonID() != ButtonID.OK){
						yield return 0;
					}

					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseWindow();
					// アプリ閉じる
					Application.Quit(); 
				} else if(errorCode != ErrorCode.EN_000) {
					
					if(errorCode == ErrorCode.EN_018) {
						// On the title scene EN_018 is not shown as an error; callers instead get
						// a json holding only a createnewplayer field.
						if(SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene.Equals(SceneManagerScript.SceneName.Scene_Title.ToString())) {
							
							json = new JSONObject();
							json.AddField("createnewplayer", string.Empty);
							yield break;
						}
					}

					json = null;
					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenWindow(titleText, messageText);

					while (SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.GetButtonID() != ButtonID.OK){
						yield return 0;
					}

					SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseWindow();

					// Outside the title, EN_018 sends the player to the title scene once the
					// window is closed.
					if(errorCode == ErrorCode.EN_018) {
						if(!SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene.Equals(SceneManagerScript.SceneName.Scene_Title.ToString())) {
							// タイトルへ遷移
							SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Title.ToString());
						}
					}
				}
			} else {
				// Reached when the wait ended with no error but isDone false, which is what a
				// timeout leaves; the stored request is resent.
				Debug.LogError("Apiアクセス未確認エラー!!");
				// 再アクセス
				StartCoroutine(HttpAccessApi(httpDirectory, hashTable, viewType));
			}
		}
		
		
		/// <summary>タイムアウト確認</summary>
		private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout) {
			// Uses Time.time, so the timeout counts scaled game time.
			float requestTime = Time.time;
			while (false == www.isDone) {
				if (Time.time - requestTime < timeout) {
					yield return null;
				} else {
					Debug.LogWarning("Apiアクセスタイムアウト");
					break;
				}
			}
			
			// Waits one more frame before the caller reads the request state.
			yield return null;
		}
		
		private void OpenIndicatorView(IndicatorViewType type) {
			if (type == IndicatorViewType.DEFAULT) {
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenNetworkIndicator();
			} else if (type == IndicatorViewType.VIEW_1) {
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenNetworkIndicator_View1();
			}
		}
		
		private void CloseIndicatorView(IndicatorViewType type) {
			if (type == IndicatorViewType.DEFAULT) {
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseNetworkIndicator();
			} else if (type == IndicatorViewType.VIEW_1) {
				SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseNetworkIndicator_View1();
			}
		}
		void Update(){


		}

		private bool IsNotEmergencyUpdate()
		{
			bool reVal = true;
			string scene = SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene;

			// True only in the title, event touch-mode and touch-mode scenes, where an emergency
			// data update does not force a return to the title.
			if(!scene.Equals(SceneManagerScript.SceneName.Scene_Title.ToString())
			&& !scene.Equals(SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
			&& !scene.Equals(SceneManagerScript.SceneName.Scene_TouchMode.ToString()))
			{
				reVal = false;
			}

			return reVal;
		}
	}
}
