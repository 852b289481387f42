/*
 * Binds the scenario settings sliders and toggles to the shared game configuration and drives the
 * popups for saving and downloading voice data. Start waits until the engine's boot loading ends,
 * copies the config into the controls with SetConfigData, and only then lets Update run. Update
 * converts each slider into a whole step by dividing by calcslider, and writes to the config with
 * a sound effect only when that step changes. Each toggle handler writes the inverse of its
 * button's IsEnabled to the config. The voice-save and download-all handlers open question windows
 * whose OK and cancel handlers set VoiceDownloadSetting, reset the toggle, and start or clear
 * downloads through the download manager.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 音声設定クラス
/// </summary>
public class ScenarioSetting : MonoBehaviour
{
	/// <summary>
	/// テキスト速度変更用のスライダー
	/// </summary>
	[SerializeField]
	private UISlider textAutoSpeedSlider;

	/// <summary>
	/// テキスト速度変更用のスライダー
	/// </summary>
	[SerializeField]
	private UISlider textSpeedSlider;

	/// <summary>
	/// 音声変更用のスライダー
	/// </summary>
	[SerializeField]
	private UISlider voiceSlider;

	/// <summary>
	/// BGM変更用のスライダー
	/// </summary>
	[SerializeField]
	private UISlider bgmSlider;

	/// <summary>
	/// SE変更用のスライダー
	/// </summary>
	[SerializeField]
	private UISlider seSlider;

	/// <summary>
	/// サウンドのオンオフスイッチ
	/// </summary>
	[SerializeField]
	private ToggleSpriteButton soundToggleButton;

	/// <summary>
	/// アニメーションのオンオフスイッチ
	/// </summary>
	[SerializeField]
	private ToggleSpriteButton animationToggleButton;

	/// <summary>
	/// 音声を保存するかしないか
	/// </summary>
	#region dialog
	[SerializeField]
	private ToggleSpriteButton voiceSaveToggleButton;
	#endregion /* dialog */

	/// <summary>
	/// 高音質のオンオフスイッチ
	/// </summary>
	#region dialog
	[SerializeField]
	private ToggleSpriteButton highResolutionToggleButton;
	#endregion /* dialog */

	/// <summary>
	/// 女性ボイスのオンオフスイッチ
	/// </summary>
	[SerializeField]
	private ToggleSpriteButton femaleVoiceToggleButton;

	/// <summary>
	/// 男性ボイスのオンオフスイッチ
	/// </summary>
	[SerializeField]
	private ToggleSpriteButton maleVoiceToggleButton;

	/// <summary>
	/// 音声データを全DL
	/// </summary>
	#region dialog
	[SerializeField]
	private UIButton voiceDataDownLoadAllButton;
	#endregion /* dialog */

	/// <summary>
	/// 音声データを全SpriteのText
	/// </summary>
	#region dialog
	[SerializeField]
	private UISprite voiceDataDownLoadAllButtonTextSprite;
	#endregion /* dialog */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	// DLしないでスタイルを変更しようとしたときの確認ウィンドウ
	[SerializeField]
	private GameObject QuestionWindowChangeVoiceDataStyleForNoData;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	// DL済み状態からスタイルを変更しようとしたときの確認ウィンドウ
	[SerializeField]
	private GameObject QuestionWindowChangeVoiceDataStyleForSaveData;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	// 音声データを全てダウンロードしますか？
	[SerializeField]
	private GameObject QuestionWindowVoiceDataDownLoadAll;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	// 音声データを全てダウンロードしますか？Lable
	[SerializeField]
	private UILabel LabelForWindowVoiceDataDownLoadAll;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	// 音声保存状態から音声スタイル変更しようとしたときPOPUP
	[SerializeField]
	private GameObject OKWindowChangeVoiceDataStyleForNoData;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	// DL済み状態から音声スタイル変更しようとしたときPOPUP
	[SerializeField]
	private GameObject OKWindowChangeVoiceDataStyleForSaveData;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	// wifi以外でダウンロードしようとしたとき
	[SerializeField]
	private GameObject NotWindowDownloadForNotWIFI;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	// ダウンロードが完了したとき
	[SerializeField]
	private GameObject CompleteWindowDownload;
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	/// <summary>
	/// スライダーの数値が初期値を超えたとき送信する
	/// </summary>
	private bool isStart;

	/// <summary>
	/// These five ints cache each slider's step, computed as value divided by calcslider and
	/// rounded away from zero; Update compares the live step against them. SerializeField exposes
	/// them in the inspector.
	/// </summary>
	[SerializeField]
	private int iAutoBrPageSpeed;

	[SerializeField]
	private int iMessageSpeed;

	[SerializeField]
	private int iVoiceVolume;

	[SerializeField]
	private int iBgmVolume;

	[SerializeField]
	private int iSeVolume;

	/// <summary>
	/// Step width for the sliders. A value of 1.0 gives 1.0 / 0.1111 ≈ 9.0009, which rounds to 9,
	/// and 0.0 gives 0, so a slider running from 0 to 1 yields steps 0 through 9. A value of 0.5
	/// gives 4.5005, which rounds to 5.
	/// </summary>
	private float calcslider = 0.1111f;

	#region Start

	/// <summary>
	/// 初期化
	/// </summary>
	IEnumerator Start()
	{
		// Yields one frame at a time while the engine is still boot loading; SetConfigData runs
		// only after this flag clears.
		while (GameManager.GameParameterManegerScript.instance.UtageEngine.IsWaitBootLoading)
			yield return null;

		SetConfigData();
		// Set last, so Update, which returns early until then, never compares sliders against step
		// caches that are still unfilled.
		isStart = true;
	}

	/// <summary>
	/// 設定データを元に初期値をセットする
	/// </summary>
	public void SetConfigData()
	{
		// Slider values are set directly from the config floats before the step caches are derived
		// from them.
		textAutoSpeedSlider.value = GameManager.GameParameterManegerScript.instance.Config.AutoBrPageSpeed;
		textSpeedSlider.value = GameManager.GameParameterManegerScript.instance.Config.MessageSpeed;
		voiceSlider.value = GameManager.GameParameterManegerScript.instance.Config.VoiceVolume;
		bgmSlider.value = GameManager.GameParameterManegerScript.instance.Config.BgmVolume;
		seSlider.value = GameManager.GameParameterManegerScript.instance.Config.SeVolume;

		// スライダーの値を保存する
		iAutoBrPageSpeed = (int)Math.Round(textAutoSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero);
		// The caches are computed from the sliders just set. The first Update after isStart
		// therefore finds no change and neither plays a sound nor writes the config.
		iMessageSpeed = (int)Math.Round(textSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero);
		iVoiceVolume = (int)Math.Round(voiceSlider.value / calcslider, MidpointRounding.AwayFromZero);
		iBgmVolume = (int)Math.Round(bgmSlider.value / calcslider, MidpointRounding.AwayFromZero);
		iSeVolume = (int)Math.Round(seSlider.value / calcslider, MidpointRounding.AwayFromZero);

		// The sound toggle shows enabled only at full master volume; any lower value, such as 0.5,
		// shows it disabled. SwitchSound only ever writes 0.0 or 1.0.
		if (GameManager.GameParameterManegerScript.instance.Config.SoundMasterVolume < 1.0f)
			soundToggleButton.IsEnabled = false;
		else
			soundToggleButton.IsEnabled = true;

		animationToggleButton.IsEnabled = GameManager.GameParameterManegerScript.instance.Live2DAnime;

		#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
		// NODATA shows the voice-save toggle as enabled and DownLoad shows it as disabled; any
		// other setting leaves the toggle as it was.
		switch (GameManager.GameParameterManegerScript.instance.VoiceDownloadSetting)
		{
			// 何ももっていないとき
			case GameManager.DownLoadSettingID.DownLoadSettingID_NODATA:
				voiceSaveToggleButton.IsEnabled = true;
				break;

			// DL済みのとき
			case GameManager.DownLoadSettingID.DownLoadSettingID_DownLoad:
				voiceSaveToggleButton.IsEnabled = false;
				break;

			default:
				break;
		}
		#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

		highResolutionToggleButton.IsEnabled = GameManager.GameParameterManegerScript.instance.SoundQuality;
		femaleVoiceToggleButton.IsEnabled = GameManager.GameParameterManegerScript.instance.Config.FemaleVoiceActive;
		maleVoiceToggleButton.IsEnabled = GameManager.GameParameterManegerScript.instance.Config.MaleVoiceActive;

		#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
		// The download-all button is enabled only while the download manager does not report every
		// download finished.
		VoiceDataDownLoadAllButtonOn(!GameManager.DownloadManagerScript.IsEndAllDownload);
		#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */
	}

	#endregion

	#region Update

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Nothing is compared or written until Start has loaded the config into the controls.
		if (!isStart)
			return;

		#region サウンド
		// ボイスボリュームが変更されたとき
		if ((int)Math.Round(voiceSlider.value / calcslider, MidpointRounding.AwayFromZero) != iVoiceVolume)
		{
			// A change is detected only when the slider crosses into another step. Going from 0.50
			// (4.50 → 5) to 0.56 (5.04 → 5) writes nothing, while 0.62 (5.58 → 6) triggers a
			// write.
			iVoiceVolume = (int)Math.Round(voiceSlider.value / calcslider, MidpointRounding.AwayFromZero);
			// Plays the sound effect at index 16 once for every frame in which the step changed.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[16], 1);
			// Writes the raw slider value, rounded to eight decimal places. Later moves within the
			// same step leave this value as written until the step changes again.
			GameManager.GameParameterManegerScript.instance.Config.VoiceVolume = (float)Math.Round(voiceSlider.value, 8, MidpointRounding.AwayFromZero);
		}

		// BGMボリュームが変更されたとき
		if ((int)Math.Round(bgmSlider.value / calcslider, MidpointRounding.AwayFromZero) != iBgmVolume)
		{
			// Same step check, cache update and write as the voice slider, applied to BGM volume.
			iBgmVolume = (int)Math.Round(bgmSlider.value / calcslider, MidpointRounding.AwayFromZero);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[16], 1);
			GameManager.GameParameterManegerScript.instance.Config.BgmVolume = (float)Math.Round(bgmSlider.value, 8, MidpointRounding.AwayFromZero);
		}

		// SEボリュームが変更されたとき
		if ((int)Math.Round(seSlider.value / calcslider, MidpointRounding.AwayFromZero) != iSeVolume)
		{
			// Same step check, cache update and write, applied to SE volume.
			iSeVolume = (int)Math.Round(seSlider.value / calcslider, MidpointRounding.AwayFromZero);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[16], 1);
			GameManager.GameParameterManegerScript.instance.Config.SeVolume = (float)Math.Round(seSlider.value, 8, MidpointRounding.AwayFromZero);
		}
		#endregion

		#region 読み進め

		// テキストスピードが変更されたとき
		if ((int)Math.Round(textSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero) != iMessageSpeed)
		{
			// Same step check as the volume sliders, applied to message speed.
			iMessageSpeed = (int)Math.Round(textSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[16], 1);
			#region dialog
			GameManager.GameParameterManegerScript.instance.Config.MessageSpeed = (float)Math.Round(textSpeedSlider.value, 8, MidpointRounding.AwayFromZero);
			#endregion /* dialog */
		}

		// 自動停止がきまったとき
		if ((int)Math.Round(textAutoSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero) != iAutoBrPageSpeed)
		{
			// Same step check, applied to the auto page-advance speed.
			iAutoBrPageSpeed = (int)Math.Round(textAutoSpeedSlider.value / calcslider, MidpointRounding.AwayFromZero);
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[16], 1);
			GameManager.GameParameterManegerScript.instance.Config.AutoBrPageSpeed = (float)Math.Round(textAutoSpeedSlider.value, 8, MidpointRounding.AwayFromZero);
		}
		#endregion
	}

	#endregion

	#region SwitchSound

	/// <summary>
	/// 全体の音量を変更
	/// </summary>
	public void SwitchSound()
	{
		// Plays the sound effect at index 0 before changing the setting, as each toggle handler
		// here does.
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Writes the opposite of the toggle's current IsEnabled: enabled gives master volume 0.0
		// and disabled gives 1.0. This matches SetConfigData, which shows any volume below 1.0 as
		// disabled.
		if (soundToggleButton.IsEnabled)
			GameManager.GameParameterManegerScript.instance.Config.SoundMasterVolume = 0.0f;
		else
			GameManager.GameParameterManegerScript.instance.Config.SoundMasterVolume = 1.0f;
	}

	#endregion

	#region SwitchAnimation

	/// <summary>
	/// リップアニメーションを変更する
	/// </summary>
	public void SwitchAnimation()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Stores the inverse of the toggle's IsEnabled, the same pattern used by the quality and
		// voice toggles below.
		GameManager.GameParameterManegerScript.instance.Live2DAnime = !animationToggleButton.IsEnabled;
	}

	#endregion

	#region SwitchHighResolution

	/// <summary>
	/// 高音質の再生を変更する
	/// </summary>
	public void SwitchHighResolution()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		GameManager.GameParameterManegerScript.instance.SoundQuality = !highResolutionToggleButton.IsEnabled;

		#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
		// Any quality change clears the all-downloaded flag, so the refresh below always enables
		// the download-all button, whatever its state was before.
		GameManager.DownloadManagerScript.IsEndAllDownload = false;

		// 音声データを全てダウンロードボタンを有効化
		VoiceDataDownLoadAllButtonOn(!GameManager.DownloadManagerScript.IsEndAllDownload);
		#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */
	}

	#endregion

	#region SwitchFemaleVoice

	/// <summary>
	/// 女性ボイスの再生/停止を変更する
	/// </summary>
	public void SwitchFemaleVoice()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Inverse of the female voice toggle goes to the config, as in the other toggle handlers.
		GameManager.GameParameterManegerScript.instance.Config.FemaleVoiceActive = !femaleVoiceToggleButton.IsEnabled;
	}

	#endregion

	#region SwitchMaleVoice

	/// <summary>
	/// 男性ボイスの再生/停止を変更する
	/// </summary>
	public void SwitchMaleVoice()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Inverse of the male voice toggle goes to the config.
		GameManager.GameParameterManegerScript.instance.Config.MaleVoiceActive = !maleVoiceToggleButton.IsEnabled;
	}

	#endregion

	#region SwitchVoiceSave

	/// <summary>
	/// 音声を保存するかしないかをダウンロード設定で行う
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void SwitchVoiceSave()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// A disabled toggle opens the question for switching to NODATA; an enabled one opens the
		// question for switching to DownLoad. Neither setting changes until that window's OK
		// handler runs.
		if (!voiceSaveToggleButton.IsEnabled)
		{
			// 保存しないボタンを押したときの処理
			QuestionWindowChangeVoiceDataStyleForNoData.SetActive(true);
		}
		else
		{
			// 保存するボタンを押したときの処理
			QuestionWindowChangeVoiceDataStyleForSaveData.SetActive(true);
		}
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */
	#endregion

	#region VoiceDataDownLoadAllButton

	/// <summary>
	/// 音声データを全てダウンロードボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	public void VoiceDataDownLoadAllButton()
	{
		// WiFiかどうかチェック
		if (GameManager.DownloadManagerScript.IsWifi)
		{
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
			// The estimate text depends on SoundQuality: high quality shows the longer estimate,
			// otherwise the shorter one.
			if (GameManager.GameParameterManegerScript.instance.SoundQuality)
				LabelForWindowVoiceDataDownLoadAll.text = "ダウンロードの目安時間\n3G回線 約60分　Wi-Fi又はLTE 約20分";
			else
				LabelForWindowVoiceDataDownLoadAll.text = "ダウンロードの目安時間\n3G回線 約30分　Wi-Fi又はLTE 約10分";
			QuestionWindowVoiceDataDownLoadAll.SetActive(true);
		}
		else
		{
			// Off WiFi, the sound effect at index 1 plays and only the notice window opens; no
			// download setting changes.
			Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
			NotWindowDownloadForNotWIFI.SetActive(true);
		}
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */
	#endregion

	#region VoiceDataDownLoadAllButtonOn

	/// <summary>
	/// 音声データを全てダウンロードボタンの有効/無効化
	/// </summary>
	public void VoiceDataDownLoadAllButtonOn(bool on)
	{
		// Every caller passes the negation of IsEndAllDownload, so the button is enabled exactly
		// while not all data is downloaded. The text sprite switches between two fixed sprite
		// names to match.
		if (on)
		{
			voiceDataDownLoadAllButton.isEnabled = true;
			voiceDataDownLoadAllButtonTextSprite.spriteName = "ui_setup_c_12";
		}
		else
		{
			voiceDataDownLoadAllButton.isEnabled = false;
			voiceDataDownLoadAllButtonTextSprite.spriteName = "ui_setup_c_11";
		}
	}

	#endregion

	#region OKButtonForQuestionWindowChangeVoiceDataStyleForNoData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void OKButtonForQuestionWindowChangeVoiceDataStyleForNoData()
	{
		// Confirming the switch to NODATA closes the question window, sets the setting and opens
		// the follow-up notice window.
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		QuestionWindowChangeVoiceDataStyleForNoData.SetActive(false);
		GameManager.GameParameterManegerScript.instance.VoiceDownloadSetting = GameManager.DownLoadSettingID.DownLoadSettingID_NODATA;
		OKWindowChangeVoiceDataStyleForNoData.SetActive(true);
		// The all-downloaded flag is cleared before the button refresh, which makes download-all
		// available again. Only after that is the saved voice data deleted through the download
		// manager.
		GameManager.DownloadManagerScript.IsEndAllDownload = false;

		// 音声データを全てダウンロードボタンを有効化
		VoiceDataDownLoadAllButtonOn(!GameManager.DownloadManagerScript.IsEndAllDownload);

		// 音声保存スタイルを変更する
		GameManager.DownloadManagerScript.instance.DeleteVoiceData();
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region CancelButtonForQuestionWindowChangeVoiceDataStyleForNoData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// キャンセルボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void CancelButtonForQuestionWindowChangeVoiceDataStyleForNoData()
	{
		// Cancel leaves VoiceDownloadSetting unchanged and sets the toggle to disabled, the state
		// SetConfigData shows for DownLoad.
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
		QuestionWindowChangeVoiceDataStyleForNoData.SetActive(false);
		voiceSaveToggleButton.IsEnabled = false;
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region OKButtonForQuestionWindowChangeVoiceDataStyleForSaveData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void OKButtonForQuestionWindowChangeVoiceDataStyleForSaveData()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		QuestionWindowChangeVoiceDataStyleForSaveData.SetActive(false);
		// Only the setting changes here; no download starts until the download-all flow runs.
		GameManager.GameParameterManegerScript.instance.VoiceDownloadSetting = GameManager.DownLoadSettingID.DownLoadSettingID_DownLoad;
		OKWindowChangeVoiceDataStyleForSaveData.SetActive(true);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region CancelButtonForQuestionWindowChangeVoiceDataStyleForSaveData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// キャンセルボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void CancelButtonForQuestionWindowChangeVoiceDataStyleForSaveData()
	{
		// Cancel sets the toggle to enabled, the state SetConfigData shows for NODATA, and leaves
		// the setting as it was.
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
		QuestionWindowChangeVoiceDataStyleForSaveData.SetActive(false);
		voiceSaveToggleButton.IsEnabled = true;
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region OKButtonForQuestionWindowVoiceDataDownLoadAll

	/// <summary>
	/// ポーズ画面ー音声設定-音声データを全てダウンロードボタンを押した時のポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	public void OKButtonForQuestionWindowVoiceDataDownLoadAll()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		QuestionWindowVoiceDataDownLoadAll.SetActive(false);
		// The setting becomes DownLoad, and the toggle is set to disabled to match it before the
		// download begins.
		GameManager.GameParameterManegerScript.instance.VoiceDownloadSetting = GameManager.DownLoadSettingID.DownLoadSettingID_DownLoad;
		voiceSaveToggleButton.IsEnabled = false;
		// The download runs in a coroutine, so this handler returns at once.
		StartCoroutine(StartDownLoad());
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#endregion

	#region CancelButtonForQuestionWindowVoiceDataDownLoadAll

	/// <summary>
	/// ポーズ画面ー音声設定-音声データを全てダウンロードボタンを押した時のポップアップ
	/// Cancelボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	public void CancelButtonForQuestionWindowVoiceDataDownLoadAll()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[1], 1);
		// Closing the question without confirming leaves the setting and the button untouched.
		QuestionWindowVoiceDataDownLoadAll.SetActive(false);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#endregion

	#region OKButtonForOKWindowChangeVoiceDataStyleForNoData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void OKButtonForOKWindowChangeVoiceDataStyleForNoData()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		OKWindowChangeVoiceDataStyleForNoData.SetActive(false);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region OKButtonForOKWindowChangeVoiceDataStyleForSaveData

	/// <summary>
	/// ポーズ画面ー音声設定-保存しないボタンを押したときのポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave
	public void OKButtonForOKWindowChangeVoiceDataStyleForSaveData()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		OKWindowChangeVoiceDataStyleForSaveData.SetActive(false);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.SwitchVoiceSave */

	#endregion

	#region OKButtonForNotWindowDownloadForNotWIFI

	/// <summary>
	/// ポーズ画面ー音声設定-第四段
	/// WiFi未検出ボタンを押したときのポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	public void OKButtonForNotWindowDownloadForNotWIFI()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Closes the notice shown when download-all was pressed off WiFi.
		NotWindowDownloadForNotWIFI.SetActive(false);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#endregion

	#region OKButtonForCompleteWindowDownload

	/// <summary>
	/// ポーズ画面ー音声設定-第四段
	/// ダウンロードが完了したポップアップ
	/// OKボタンを押したときの処理
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadALLButton
	public void OKButtonForCompleteWindowDownload()
	{
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
		// Closes the completion window that StartDownLoad opens.
		CompleteWindowDownload.SetActive(false);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadALLButton */

	#endregion

	#region StartDownLoad

	/// <summary>
	/// 音声データをダウンロードする
	/// </summary>
	#region jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton
	private IEnumerator StartDownLoad()
	{
		// Waits for the download manager's full scenario and sound pack coroutine to finish before
		// reading its result.
		yield return StartCoroutine(GameManager.DownloadManagerScript.instance.StartScenarioAndSoundPackALLDownLoad());
		// The completion window opens only when the manager then reports everything downloaded.
		// Otherwise it stays hidden and the refresh below keeps the button enabled.
		CompleteWindowDownload.SetActive(GameManager.DownloadManagerScript.IsEndAllDownload);
		// 音声データを全てダウンロードボタンを有効化
		VoiceDataDownLoadAllButtonOn(!GameManager.DownloadManagerScript.IsEndAllDownload);
	}
	#endregion /* jp.co.alnolix.muvmanage39.details.scenarioSetting.VoiceDataDownLoadAllButton */

	#endregion
}
