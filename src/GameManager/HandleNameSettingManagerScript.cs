/*
 * Runs the handle-name registration flow. CheckHandleNameSetting first asks the server whether the
 * player already has a name. Only if none is found does it walk the player through a chain of
 * windows (pre-confirm, input, confirm entry, result) wired to the OnClick handlers. Each OK or
 * Cancel hides the current window and opens the next or previous one. Server calls go through the
 * HttpAccessApiManagerScript singleton: start a request, poll AccessCheck each frame, then read
 * GetDataToJson. isOpenWindow and resultHandleNameSettingState record whether the flow is still
 * running and whether it ended with a registered name.
 */
using System.Collections;
using UnityEngine;
using GameManager;

/// <summary>
/// ハンドルネーム設定管理 (完成版)
/// </summary>

public class HandleNameSettingManagerScript : SingletonMonoBehaviourScript<HandleNameSettingManagerScript> {

	//===============================================
	//	変数
	//===============================================

	// 処理状態
	public enum ResultHandleNameSettingState {
		Setting,
		NotSetting,
	}
	/// <summary>
	/// Outcome of the flow. It is reset to NotSetting when a check starts and on Cancel in the
	/// pre-confirm window, and set to Setting only when the player closes the registration-result
	/// window.
	/// </summary>
	private ResultHandleNameSettingState resultHandleNameSettingState;

	// ハンドルネームタスク
	private enum HandleNameTaskKind {
		CheckNgWordOnly,
		Entry,
	}
	private HandleNameTaskKind handleNameTaskKind;

	[SerializeField]
	private GameObject windowCheckSettingHandleName;
	[SerializeField]
	private GameObject windowInputHandleName;
	[SerializeField]
	private GameObject windowCheckEntryHandleName;
	[SerializeField]
	private GameObject windowResultEntryHandleName;
	[SerializeField]
	private GameObject windowNgWordEntryHandleName;
	[SerializeField]
	private GameObject windowNotInputHandleName;
	
	[SerializeField]
	private UIInput uiInputInputHandleName;

	[SerializeField]
	private UILabel uiLabelCheckEntryHandleName;
	[SerializeField]
	private UILabel uiLabelResultEntryHandleName;
	[SerializeField]
	private UILabel uiLabelNgWordHandleName;

	/// <summary>
	/// Becomes true when a check starts or the pre-confirm window opens, and false only when the
	/// player cancels at pre-confirm or dismisses the result window.
	/// </summary>
	private bool isOpenWindow;
	public bool IsOpenWindow {
		get {
			return isOpenWindow;
		}
		set {
			isOpenWindow = value;
		}
	}
	//===============================================
	//	プロパティ
	//===============================================

	public ResultHandleNameSettingState ResultHandleNameSetting {
		get {
			return resultHandleNameSettingState;
		}
		set {
			resultHandleNameSettingState = value;
		}
	}

	/// <summary>
	/// True while the server lookup started by CheckStartHandleNameSetting is pending;
	/// CoroutineCheckHandleNameSetting spins on it each frame and continues only once
	/// CheckJsonResultHandleNameSetting clears it.
	/// </summary>
	private bool enableCheckHandleNameState;
	public bool EnableCheckHandleNameState {
		get {
			return enableCheckHandleNameState;
		}
		set {
			enableCheckHandleNameState = value;
		}
	}

	/// <summary>
	/// Set to true by CheckJsonResultHandleNameSetting only when the server returned a non-empty
	/// name; if it is still false after the check, the pre-confirm window is opened.
	/// </summary>
	private bool enableHandleNameSetting;
	public bool EnableHandleNameSetting {
		get {
			return enableHandleNameSetting;
		}
		set {
			enableHandleNameSetting = value;
		}
	}

	//===============================================
	//	メソッド
	//===============================================

	/// <summary>
	/// 初期化
	/// </summary>
	void Start(){

	}
	void Update() {

	}
	//===============================================
	//	基礎部分
	//===============================================

	/// <summary>
	/// 初期化
	/// </summary>
	public override void OnInitialize() {


	}
	/// <summary>
	/// 終了
	/// </summary>
	public override void OnFinalize() {
	}

	//===============================================
	//	ハンドルネーム登録前確認
	//===============================================

	public void OpenWindowCheckSettingHandleName() {
		// Marks the flow as active again; the input window's Cancel also comes back here, so going
		// back re-opens this window.
		isOpenWindow = true;
		// ハンドルネーム設定前確認ウィンドウ表示
		windowCheckSettingHandleName.SetActive(true);
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	/// <summary>
	/// ハンドルネーム設定前確認ウィンドウOKボタン押下時イベント
	/// </summary>
	public void OnClickWindowCheckSettingHandleNameOk() {
		// ハンドルネーム設定前確認ウィンドウ非表示
		windowCheckSettingHandleName.SetActive(false);
		// ハンドルネーム入力ウィンドウ表示処理
		OpenWindowInputHandleName();
	}
	/// <summary>
	/// ハンドルネーム設定前確認ウィンドウCancelボタン押下時イベント
	/// </summary>
	public void OnClickWindowCheckSettingHandleNameCancel() {
		// Declining at the first window ends the flow without a name, and nothing is sent to the
		// server.
		isOpenWindow = false;
		// 処理結果
		resultHandleNameSettingState = ResultHandleNameSettingState.NotSetting;
		
		// ハンドルネーム設定前確認ウィンドウ非表示
		windowCheckSettingHandleName.SetActive(false);
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}
	
	//===============================================
	//	ハンドルネーム入力
	//===============================================

	public void OpenWindowInputHandleName() {
		// ハンドルネーム入力ウィンドウ表示
		windowInputHandleName.SetActive(true);
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	//ハンドルネーム入力ウィンドウOKボタン押下時イベント
	public void OnClickWindowInputHandleNameOk() {
		// ハンドルネーム入力ウィンドウ非表示
		windowInputHandleName.SetActive(false);

		// Together the three tests only require a non-empty string, so a name made only of spaces
		// passes and is sent as it is.
		if(uiInputInputHandleName.value != null && uiInputInputHandleName.value != string.Empty && uiInputInputHandleName.value.Length > 0) {
			// ハンドルネーム確認登録ウィンドウ表示処理
			OpenWindowCheckEntryHandleName();
		}
		else {
			// 入力無しウィンドウ表示
			OpenWindowNotInputHandleName();
		}

		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	//ハンドルネーム入力ウィンドウCancelボタン押下時イベント
	public void OnClickWindowInputHandleNameCancel() {
		// ハンドルネーム入力ウィンドウ非表示
		windowInputHandleName.SetActive(false);
		// ハンドルネーム確認前の確認処理
		OpenWindowCheckSettingHandleName();
	}
	
	//===============================================
	//	ハンドルネーム確認登録
	//===============================================

	public void OpenWindowCheckEntryHandleName() {
		// ハンドルネーム確認登録ウィンドウ表示
		windowCheckEntryHandleName.SetActive(true);
		// ハンドルネーム表示
		uiLabelCheckEntryHandleName.text = uiInputInputHandleName.value; 
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	//ハンドルネーム確認登録OKボタン押下時イベント
	public void OnClickWindowCheckEntryHandleNameOk() { 

		// ハンドルネーム登録API発行
		StartCoroutine("APIRequestHandleNameSetting", HandleNameTaskKind.Entry);
	}
	//ハンドルネーム確認登録Cancelボタン押下時イベント
	public void OnClickWindowCheckEntryHandleNameCancel() {
		// ハンドルネーム確認登録ウィンドウ非表示
		windowCheckEntryHandleName.SetActive(false);
		// ハンドルネーム入力ウィンドウ表示処理
		OpenWindowInputHandleName();
	}
	
	//===============================================
	//	ハンドルネーム登録結果
	//===============================================

	public void OpenWindowResultEntryHandleName() { 
		// ハンドルネーム登録結果ウィンドウ表示
		windowResultEntryHandleName.SetActive(true);
		// ハンドルネーム表示
		uiLabelResultEntryHandleName.text = uiInputInputHandleName.value; 
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	//ハンドルネーム登録結果ウィンドウOKボタン押下時イベント
	public void OnClickWindowResultEntryHandleNameOk() {
		// The only place that sets the result to Setting; it runs after the entry API reported OK
		// and the result window was shown.
		isOpenWindow = false;
		// 処理結果
		resultHandleNameSettingState = ResultHandleNameSettingState.Setting;

		// ハンドルネーム登録結果ウィンドウ非表示
		windowResultEntryHandleName.SetActive(false);
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
	}
	
	//===============================================
	//	入力無し
	//===============================================

	private void OpenWindowNotInputHandleName() {
		// ハンドルネーム入力ウィンドウ非表示
		windowInputHandleName.SetActive(false);
		// 入力無しウィンドウ表示
		windowNotInputHandleName.SetActive(true);
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	// 入力無しウィンドウOKボタン押下時イベント
	public void OnClickWindowNotInputHandleNameOk() { 
		// 入力無しウィンドウ非表示
		windowNotInputHandleName.SetActive(false);

		// ハンドルネーム入力ウィンドウ表示処理
		OpenWindowInputHandleName();
	}

	//===============================================
	//	ハンドルネーム登録確認
	//===============================================

	/// <summary>
	/// ハンドルネーム登録確認
	/// </summary>
	public void CheckHandleNameSetting() {

		// Entry point for callers: runs the whole server check, then opens the pre-confirm window
		// if no name is registered.
		StartCoroutine(CoroutineCheckHandleNameSetting());
	}

	/// <summary>
	/// コルーチン
	/// </summary>
	private IEnumerator CoroutineCheckHandleNameSetting() {
	
		// Must run before the loop below because it sets enableCheckHandleNameState to true;
		// without it the loop would exit at once and read a stale enableHandleNameSetting.
		CheckStartHandleNameSetting();
		
		while(enableCheckHandleNameState) {

			// Waits one frame per pass until the result coroutine clears the flag.
			yield return 0;
		}

		if(!enableHandleNameSetting) {

			// ハンドルネーム設定前確認ウィンドウ表示
			OpenWindowCheckSettingHandleName();
		}
	}

	/// <summary>
	/// ハンドルネーム登録確認開始
	/// </summary>
	public void CheckStartHandleNameSetting() {
	
		// Clears text left from an earlier run so the input window starts empty; the null check
		// lets the lookup run even when no input field is assigned.
		if (uiInputInputHandleName != null) {
			// ハンドルネーム入力値初期化
			uiInputInputHandleName.value = string.Empty;
		}
		// ハンドルネーム登録確認開始
		enableCheckHandleNameState = true;
		// ハンドルネーム登録有無
		enableHandleNameSetting = false;
		isOpenWindow = true;
		// 処理状況
		resultHandleNameSettingState = ResultHandleNameSettingState.NotSetting;

		// Starts the lookup without waiting for it; CoroutineCheckHandleNameSetting does the
		// waiting through enableCheckHandleNameState.
		StartCoroutine(APIRequestCheckHandleNameSetting());
	}

	//===============================================
	//	通信
	//===============================================
	
	/// <summary>
	/// ハンドルネーム登録確認:API発行
	/// </summary>
	private IEnumerator APIRequestCheckHandleNameSetting() {
		
		//接続先・配布先
		string url = "config/start_character_config.php";
		
		// http接続させるパラメータ設定
		Hashtable param = null;
		param = new Hashtable();
			// Requests player data from the config endpoint; the reply is read below as
			// player_data.name.
			param.Add("get_player",1.ToString());

		// Http通信開始
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);
		
		// アクセスが完了するまで待機
		while(HttpAccessApiManagerScript.instance.AccessCheck() == false){
			 // AccessCheck turns true once HttpAccessApiManagerScript clears its busy flag, which
			 // happens before any warning window it shows has been closed.
			 yield return 0;
		}
		
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

		// A reply is usable only when it parsed and has an API_STATE field. HttpAccessApi sets its
		// json to null for server errors, maintenance and forced updates, so all of those land in
		// the error branch.
		bool isError = true;
		if(json != null){
			if(json.GetField("API_STATE") != null){
				isError = false;
			}
		}
		
		if (isError == false) {

			// Yields on the nested coroutine, so this one ends only after the result, including
			// its 0.1 s wait, has been applied.
			yield return StartCoroutine(CheckJsonResultHandleNameSetting(json));				
		} else {

			// 取得失敗
			ErrorApiCheckHandleNameSetting();
		}
	}
	/// <summary>
	/// ハンドルネーム登録確認:API結果
	/// </summary>
	private IEnumerator CheckJsonResultHandleNameSetting(JSONObject json) {
		// ウェイト
		yield return new WaitForSeconds(0.1f);

		// ハンドルネーム登録無し
		enableHandleNameSetting = false;

		// API_STATE is compared as a string with the name of ErrorCode.OK; any other state counts
		// as a failure and leads to the scene change to My Room.
		if(json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
			JSONObject jsonPlayerData = json.GetField("player_data");
			JSONObject jsonHandleName = jsonPlayerData.GetField("name");
			// A name counts as registered only when the field exists and its string is non-empty.
			if (jsonHandleName != null && jsonHandleName.str.Length > 0 && jsonHandleName.str != string.Empty) {
				// ハンドルネーム登録有り
				enableHandleNameSetting = true;
			}
			
			// ハンドルネーム登録確認終了
			enableCheckHandleNameState = false;
		} else {
			
			// ハンドルネーム登録確認終了
			enableCheckHandleNameState = false;
			
			// 取得失敗
			ErrorApiCheckHandleNameSetting();
		}
	}

	/// <summary>
	/// ハンドルネーム登録/NGワード確認API:API発行
	/// </summary>
	private IEnumerator APIRequestHandleNameSetting(HandleNameTaskKind handleNameTaskKind) {
		
		//接続先・配布先
		string url = "config/set_playername_config.php";
		
		// http接続させるパラメータ設定
		Hashtable param = new Hashtable();
		// CheckNgWordOnly sends an empty name; Entry sends the text currently in the input field.
		if(handleNameTaskKind == HandleNameTaskKind.CheckNgWordOnly) {
			param.Add("name", string.Empty);
		}
		else if(handleNameTaskKind == HandleNameTaskKind.Entry) {
			param.Add("name", uiInputInputHandleName.value);
		}
		
		// Sends the enum value as a number: CheckNgWordOnly gives "0" and Entry gives "1", so
		// reordering the enum changes what the server receives.
		param.Add("action", ((int)handleNameTaskKind).ToString());

		// Http通信開始
		HttpAccessApiManagerScript.instance.HttpAccessStart(url, param);
		
		// アクセスが完了するまで待機
		while(HttpAccessApiManagerScript.instance.AccessCheck() == false){
			 yield return 0;
		}
		
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

		bool isError = true;
		if(json != null){
			if(json.GetField("API_STATE") != null){
				isError = false;
			}
		}
		
		// Unusable replies are dropped here with no window change, so after a failed entry the
		// confirm-entry window stays open.
		if (isError == false) {
			if(handleNameTaskKind == HandleNameTaskKind.CheckNgWordOnly) {
				CheckResultHandleNameSettingNgWord(json);
			}
			else if(handleNameTaskKind == HandleNameTaskKind.Entry) {
				CheckResultHandleNameSetting(json);
			}
		}
	}	

	/// <summary>
	/// ハンドルネーム登録/NGワード確認API用:API結果
	/// </summary>
	private void CheckResultHandleNameSetting(JSONObject json) {

		// On OK the confirm window is replaced by the result window, which shows the same input
		// text; any other state leaves the confirm window open.
		if(json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
			// ハンドルネーム確認登録ウィンドウ非表示
			windowCheckEntryHandleName.SetActive(false);
			// ハンドルネーム設定登録結果ウィンドウ表示
			OpenWindowResultEntryHandleName();
		}
	}	
	/// <summary>
	/// ハンドルネーム登録/NGワード確認API用:API結果
	/// </summary>
	private void CheckResultHandleNameSettingNgWord(JSONObject json) {
		
		// Unlike the entry result, this only hides the confirm window on OK and opens nothing
		// else.
		if(json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
			// ハンドルネーム確認登録ウィンドウ非表示
			windowCheckEntryHandleName.SetActive(false);
		}
	}	

	/// <summary>
	/// エラー確認のAPI
	/// </summary>
	private void ErrorApiCheckHandleNameSetting(){
	
		// 異常・例外 SE
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
		
		// マイルームへ
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
	}

	//===============================================
	//	NGワード
	//===============================================

	private void OpenWindowNgWordHandleName(string ngWord) {
		 // ハンドルネーム確認登録ウィンドウ非表示
		windowCheckEntryHandleName.SetActive(false);
		// NGワードウィンドウ表示
		windowNgWordEntryHandleName.SetActive(true);
		// NGワード表示
		uiLabelNgWordHandleName.text = ngWord; 
		
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
	}
	
	// NGワードウィンドウOKボタン押下時イベント
	public void OnClickWindowNgWordHandleNameOk() { 
		// NGワードウィンドウ非表示
		windowNgWordEntryHandleName.SetActive(false);
		
		// ハンドルネーム入力ウィンドウ表示処理
		OpenWindowInputHandleName();
	}
}
