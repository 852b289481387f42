/*
 * Lets the player edit a handle name, confirm it in a popup and send it to the server, while
 * keeping three things in step: the change button, a state value shared on the play-settings
 * script, and the next-change date labels. The input starts from the stored name.
 * ChangeHandleNameButton opens the confirmation window only when the entry differs from a
 * non-empty stored name, and either OK handler runs the request coroutine. That coroutine polls
 * the HTTP manager each frame. On a non-null JSON reply it stores the new name and shows the
 * result window; on a null reply it closes the windows and sets a Change or Error state.
 * CheckButtonTouched, set when the confirmation window is opened, decides which state a cancel or
 * failure leaves behind.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ハンドルネーム設定スクリプト
/// </summary>
public class HandleNameSettingScript : MonoBehaviour
{
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.changehandlename.confirmchangehandlename
	/// <summary>
	/// Format template whose {0} receives the entered name when OpenConfirmChangeHandleNameWindow
	/// fills the summary label.
	/// </summary>
	const string CONFIRM_CHANGE_HANDLE_NAME = "ハンドルネームを「{0}」に変更しますか？";
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.changehandlename.confirmchangehandlename */

	#region jp.co.alnolix.muvmanage39.details.setting_play.handlename.change.confirmwindow.message
	/// <summary>
	/// Date template used whenever ChangedDate holds anything other than the literal text "null".
	/// </summary>
	const string CAN_CHANGE_DATE = "変更可能日時: {0}";
	/// <summary>
	/// Shown in place of the date template when ChangedDate equals the literal text "null".
	/// </summary>
	const string CHANGE_ANY_TIME = "変更可能日時: いつでも";
	#endregion /* jp.co.alnolix.muvmanage39.details.setting_play.handlename.change.confirmwindow.message */

	#region jp.co.alnolix.muvmanage39.details.setting_play.handlename.change.correctwindow.input
	/// <summary>
	/// Hidden by its cancel handler and by both outcomes of the request coroutine; no code in this
	/// class shows it.
	/// </summary>
	public GameObject CheckEntryHandleNameWindow;
	#endregion /* jp.co.alnolix.muvmanage39.details.setting_play.handlename.change.correctwindow.input */

	#region jp.co.alnolix.muvmanage39.details.setting_play.handlename.cangedresult.message
	/// <summary>
	/// Shown after a successful request and hidden again by OKButtonForCheckResultWindow.
	/// </summary>
	public GameObject CheckResultWindow;
	#endregion /* jp.co.alnolix.muvmanage39.details.setting_play.handlename.cangedresult.message */

	#region setting_play.handlename.change.confirmwindow.message
	public UILabel HandleNameLabelForCheckEntryHandleNameWindow;
	#endregion /* setting_play.handlename.change.confirmwindow.message */

	#region setting_play.handlename.cangedresult.message
	public UILabel HandleNameLabelForCheckChangeHandleNameWindow;
	#endregion /* setting_play.handlename.cangedresult.message */

	#region detailsetting.playsetting.name
	/// <summary>
	/// Receives the newly stored name after a successful request.
	/// </summary>
	public UILabel HandleNameLabelForCheckResultWindow;
	#endregion /* detailsetting.playsetting.name */

	#region detailsetting.playsetting.name
	/// <summary>
	/// Holds the candidate name. It is compared with the stored name to decide whether a change is
	/// pending, and it is sent as the "name" request parameter.
	/// </summary>
	public UIInput inputLabel;
	#endregion /* detailsetting.playsetting.name */

	/// <summary>
	/// PlayDataのスクリプト
	/// </summary>
	[SerializeField]
	private Scene_PlaySettingScript playSettingScript;

	/// <summary>
	/// OKボタン
	/// </summary>
	[SerializeField]
	private UIButton HandleNameChangeButton;

	/// <summary>
	/// ボタンのトゥイーンスケール
	/// </summary>
	[SerializeField]
	private TweenScale twScale;

	/// <summary>
	/// 確認ウィンドウ
	/// </summary>
	#region detailsetting.playsetting.name
	[SerializeField]
	private GameObject ConfirmChangeHandleNameWindow;
	#endregion /* detailsetting.playsetting.name */

	#region detailsetting.playsetting.name
	/// <summary>
	/// Confirmation message, filled from CONFIRM_CHANGE_HANDLE_NAME each time the confirmation
	/// window opens.
	/// </summary>
	[SerializeField]
	private UILabel summary;
	#endregion /* detailsetting.playsetting.name */

	#region detailsetting.playsetting.name
	/// <summary>
	/// Date label inside the confirmation window, refreshed on every opening.
	/// </summary>
	[SerializeField]
	private UILabel ChangeDate;
	#endregion /* detailsetting.playsetting.name */

	#region detailsetting.playsetting.name
	/// <summary>
	/// Date label on the main screen, set in Start and refreshed after a successful change.
	/// </summary>
	[SerializeField]
	private UILabel CanChangeLabelText;
	#endregion /* detailsetting.playsetting.name */

	#region detailsetting.playsetting.name
	/// <summary>
	/// True only from the moment ChangeHandleNameButton opens the confirmation window until the
	/// next cancel or request result, each of which resets it to false. While it is true, a cancel
	/// or failure leaves the state at Change instead of Cansel or Error.
	/// </summary>
	bool CheckButtonTouched;
	#endregion /* detailsetting.playsetting.name */

	#region OnEnable

	/// <summary>
	/// コンポーネントがアクティベートされたときの処理
	/// </summary>
	void OnEnable()
	{
		// ハンドルネームの状態が未設定状態のとき
		if (playSettingScript.HandleNameState == Scene_PlaySettingScript.ChangeHandleNameState.None)
			inputLabel.value = GameManager.GameParameterManegerScript.instance.HandleName;
	}

	#endregion

	#region Start

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		// ハンドルネームを呼び出す
		inputLabel.value = GameManager.GameParameterManegerScript.instance.HandleName;

		#region detailsetting.playsetting.name
		// 変更可能日時が「null」でないとき
		if (playSettingScript.ChangedDate != "null")
			CanChangeLabelText.text = string.Format(CAN_CHANGE_DATE, playSettingScript.ChangedDate);
		// 変更可能日時が「null」のとき
		else
			CanChangeLabelText.text = CHANGE_ANY_TIME;
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion

	#region Update

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
	}

	#endregion

	#region ChangeHandleNameButton

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定
	/// ハンドルネーム設定を変更するボタンを押した時の処理
	/// </summary>
	public void ChangeHandleNameButton()
	{
		// ハンドルネームが空白のままの時
		if (inputLabel.value.Equals(string.Empty) || inputLabel.value.Equals(GameManager.GameParameterManegerScript.instance.HandleName))
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);

		// ハンドルネームが空白以外の時
		else
		{
			// ハンドルネームの初期値が空白の時
			if (GameManager.GameParameterManegerScript.instance.HandleName.Equals(string.Empty))
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
			#region detailsetting.playsetting.name
			// ハンドルネームの初期値が空白以外の時
			else
			{
				// 確認ウィンドウを表示する
				Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
				// Remembered so that a later cancel or failed request restores Change, which keeps
				// the edited name pending.
				CheckButtonTouched = true;
				OpenConfirmChangeHandleNameWindow();
			}
			#endregion /* detailsetting.playsetting.name */
		}
	}

	#endregion

	#region OKButtonForCheckEntryHandleNameWindow

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定ー確認画面
	/// OKボタンを押したときの処理
	/// </summary>
	public void OKButtonForCheckEntryHandleNameWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		#region detailsetting.playsetting.name
		// Runs the request as a coroutine so this handler returns at once; the windows close only
		// when the reply has been read.
		StartCoroutine(APIEntryHandleNameSequence());
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion

	#region CancelButtonForCheckEntryHandleNameWindow

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定ー確認画面
	/// キャンセルボタンを押したときの処理
	/// </summary>
	public void CancelButtonForCheckEntryHandleNameWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
		CheckEntryHandleNameWindow.SetActive(false);
	}

	#endregion

	#region OKButtonForCheckChangeHandleNameWindow

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定
	/// OKボタンを押したときの処理
	/// </summary>
	public void OKButtonForCheckChangeHandleNameWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		#region detailsetting.playsetting.name
		// Same coroutine as the other OK handler, so both confirmation paths share one success and
		// failure handling.
		StartCoroutine(APIEntryHandleNameSequence());
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion

	#region CancelButtonForCheckChangeHandleNameWindow

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定
	/// キャンセルボタンを押したときの処理
	/// </summary>
	public void CancelButtonForCheckChangeHandleNameWindow()
	{
		#region detailsetting.playsetting.name
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
		// A cancel after ChangeHandleNameButton opened the window keeps Change. Otherwise the
		// state becomes Cansel, which InputUpdate never promotes back to Change.
		if (CheckButtonTouched)
			playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Change;
		else
			playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Cansel;
		// Reset so the next opening of the window starts with a cleared flag.
		CheckButtonTouched = false;
		ConfirmChangeHandleNameWindow.SetActive(false);
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion

	#region OKButtonForCheckResultWindow

	/// <summary>
	/// ポーズ画面ーオーディオ設定ーハンドルネーム設定
	/// OKButtonを押したときの処理
	/// </summary>
	public void OKButtonForCheckResultWindow()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
		CheckResultWindow.SetActive(false);
	}

	#endregion

	#region APIEntryHandleNameSequence

	/// <summary>
	/// 名前変更するときのリクエスト実行
	/// </summary>
	private IEnumerator APIEntryHandleNameSequence()
	{
		// Request parameters are the entered name plus the fixed values "1" for both "action" and
		// "get_player".
		Hashtable param = new Hashtable();
		param.Add("name", inputLabel.value);
		param.Add("action", "1");
		param.Add("get_player", "1");
		// Starts the request with the default indicator; the reply is read only after AccessCheck
		// reports completion.
		GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.SetPlayernameConfig, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		// Polls once per frame until the HTTP manager reports the access finished.
		while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
			yield return 0;

		JSONObject json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson();
		// Success is decided only by whether any JSON came back; a reply without player_data still
		// counts as success.
		bool isError = true;
		if (json != null)
		{
			isError = false;

			// ユーザーデータを取得
			JSONObject player_data = json.GetField("player_data");
			if (player_data != null)
			{
				// When present, change_name_date replaces ChangedDate, which feeds every date
				// label in this class.
				JSONObject change_name_date = player_data.GetField("change_name_date");
				if (change_name_date != null)
					playSettingScript.ChangedDate = change_name_date.str;
			}
		}

		// 変更が完了したとき
		if (!isError)
		{
			// The name is stored before InputUpdate runs, so the input now equals it. InputUpdate
			// therefore disables the button and writes None, and the Complete assignment below
			// then overrides that state.
			GameManager.GameParameterManegerScript.instance.HandleName = inputLabel.value;
			HandleNameLabelForCheckResultWindow.text = GameManager.GameParameterManegerScript.instance.HandleName;
			InputUpdate();
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
			CheckEntryHandleNameWindow.SetActive(false);
			CheckResultWindow.SetActive(true);
			// Must follow InputUpdate; placed earlier, it would be overwritten by the None that
			// InputUpdate writes.
			playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Complete;
			CheckButtonTouched = false;
			ConfirmChangeHandleNameWindow.SetActive(false);

			#region detailsetting.playsetting.name
			// 変更可能日時が「null」でないとき
			if (playSettingScript.ChangedDate != "null")
				CanChangeLabelText.text = string.Format(CAN_CHANGE_DATE, playSettingScript.ChangedDate);
			// 変更可能日時が「null」のとき
			else
				CanChangeLabelText.text = CHANGE_ANY_TIME;
			#endregion /* detailsetting.playsetting.name */
		}
		else
		{
			// On a null reply the entered text is kept. If it still differs from the stored name,
			// InputUpdate re-enables the button when the state was None, Error or Complete.
			CheckEntryHandleNameWindow.SetActive(false);
			InputUpdate();
			// Change when the flow began from ChangeHandleNameButton, otherwise Error. Error is
			// one of the states InputUpdate turns back into Change on the next edit.
			if (CheckButtonTouched)
				playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Change;
			else
				playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Error;
			CheckButtonTouched = false;
			ConfirmChangeHandleNameWindow.SetActive(false);
		}
	}

	#endregion

	#region InputUpdate
	/// <summary>
	/// ハンドルネームの入力内容に応じてボタンボタンを変更する
	/// </summary>
	public void InputUpdate()
	{
		// 入力されていない時
		if (inputLabel.value.Equals(string.Empty) || inputLabel.value.Equals(GameManager.GameParameterManegerScript.instance.HandleName))
		{
			// ボタンを解除
			HandleNameChangeButton.isEnabled = false;
			// Empty input, or input equal to the stored name, leaves nothing to send, so the state
			// returns to None.
			playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.None;
			// Stops the button's scale tween while the button is disabled.
			twScale.enabled = false;
		}

		#region detailsetting.playsetting.name
		// 入力されている時
		else
		{
			// ボタンを押すことができるように
			// 〇未設定のとき
			if (playSettingScript.HandleNameState == Scene_PlaySettingScript.ChangeHandleNameState.None ||

				// ×エラー時
				playSettingScript.HandleNameState == Scene_PlaySettingScript.ChangeHandleNameState.Error ||

				// ✩変更完了時
				playSettingScript.HandleNameState == Scene_PlaySettingScript.ChangeHandleNameState.Complete)
			{
				// Only None, Error and Complete are promoted to Change; an existing Change or
				// Cansel is left alone. After a Cansel, the button is re-enabled only once the
				// input has first gone back to empty or to the stored name.
				HandleNameChangeButton.isEnabled = true;
				playSettingScript.HandleNameState = Scene_PlaySettingScript.ChangeHandleNameState.Change;
				twScale.enabled = true;
			}
		}
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion

	#region OpenConfirmChangeHandleNameWindow

	/// <summary>
	/// 確認画面を表示させる
	/// </summary>
	public void OpenConfirmChangeHandleNameWindow()
	{
		// 確認画面を表示する
		ConfirmChangeHandleNameWindow.SetActive(true);

		#region detailsetting.playsetting.name
		// メッセージの更新
		summary.text = string.Format(CONFIRM_CHANGE_HANDLE_NAME, inputLabel.value);

		// 変更可能日時が「null」でないとき
		if (playSettingScript.ChangedDate != "null")
			ChangeDate.text = string.Format(CAN_CHANGE_DATE, playSettingScript.ChangedDate);
		// 変更可能日時が「null」のとき
		else
			ChangeDate.text = CHANGE_ANY_TIME;
		#endregion /* detailsetting.playsetting.name */
	}

	#endregion
}
