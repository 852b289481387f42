/*
 * Runs the play-settings screen: loading config from the server, switching tabs, and saving
 * settings before returning to the previous scene. On start it waits for a download check, then
 * fetches the item list, play data and player data in one request and stores them in the game
 * parameter singleton. It then refreshes the scenario settings, picks the first tab and fades in.
 * Tab changes and the return button both poll the public HandleNameState while it is Change; code
 * outside this class has to move it on. Saving sends config first and costume ids second, and the
 * scene changes only when both requests return JSON.
 */
using System.Collections;
using UnityEngine;

public class Scene_PlaySettingScript : BaseClass.Scene_BaseScript<Scene_PlaySettingScript>
{
    /// <summary>
    /// Index in toggles of the handle name tab. It is re-checked when a pending name change ends in
    /// Complete or Error, so the user stays on that tab.
    /// </summary>
    const int HandleNameSettingNo = 1;

    // シナリオ設定script
    [SerializeField]
    ScenarioSetting scenarioSetting;

    // シナリオ設定タブ
    [SerializeField]
    UIToggle toggleScenarioSetting;

    // コスチューム/プレイ設定タブ
    [SerializeField]
    UIToggle toggleCostumePlaySetting;

    // シナリオ設定/コスチューム/プレイ設定の設定オブジェクト
    [SerializeField]
    GameObject[] SettingObj;

    // 各タブのToggle
    [SerializeField]
    UIToggle[] toggles;

    /// <summary>
    /// Opens the confirmation window for a pending handle name change.
    /// </summary>
    [SerializeField]
    HandleNameSettingScript handleNameSetting;

    // 名前変更状態
    public ChangeHandleNameState HandleNameState;

    // 前回の変更日
    public string ChangedDate;

    // 変更前のトグル番号
    int ActiveToggleNo = -1;

    // 名前変更管理状態
    public enum ChangeHandleNameState
    {
        /// <summary>
        /// The state waits only while it is Change. Complete and Error each get their own branch,
        /// and every other value is reset to None.
        /// </summary>
        None = 0,       // 通常
        Cansel,         // キャンセル
        Change,         // 変更中
        Complete,       // 変更完了
        Error,          // エラー
    }

    // ===========================================

    private void Start()
    {
        // The wait sequence is a coroutine so it can yield across frames while downloads, HTTP
        // access and the fade finish.
        StartCoroutine(CoWaitOpen());
    }

    // ===========================================

    /// <summary>
    /// Init待ち
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoWaitOpen()
    {
        // This waits for the whole scenario and sound pack download check before any server
        // request is made.
        yield return StartCoroutine(GameManager.DownloadManagerScript.instance.CheckScenarioAndSoundPackALLDownLoad(false));

        // One StartConfig request carries three flags, each set to "1", so config, characters and
        // player data arrive in a single response.
        Hashtable param = new Hashtable();
        // プレイ設定とキャラクター設定を同時に取得
        param.Add("get_itemlist", "1");
        param.Add("get_playdata", "1");
        param.Add("get_player", "1");

        GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.StartConfig, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        // Polls once per frame until the access manager reports completion. This loop has no
        // timeout.
        while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return 0;
        }

        // When the response is null, no parameters are updated, but the screen is still refreshed,
        // a tab is selected and the fade-in runs.
        var json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson();
        if (json != null)
        {
            var item_list = json.GetField("item_list");
            var play_data = json.GetField("play_data");
            var player_data = json.GetField("player_data");

            GameManager.GameParameterManegerScript.instance.CreateItemList(item_list);
            GameManager.GameParameterManegerScript.instance.SetConfigDataFromJson(json);
            if (GameManager.GameParameterManegerScript.instance.SetCharcterDataFromJson(play_data))
            {

            }

            // ハンドルネーム関係の日付を取得
            if (player_data != null)
            {
                // If change_name_date is absent, ChangedDate keeps its previous value.
                var change_name_date = player_data.GetField("change_name_date");
                if (change_name_date != null)
                {
                    ChangedDate = change_name_date.str;
                }
            }
        }

        // 画面更新
        scenarioSetting.SetConfigData();

        // Called after SetConfigData, so the first visible tab already shows the loaded values.
        InitSelectTab();

        // フェードイン
        GameManager.ScreenFadeManagerScript.instance.FadeIn();
        while (GameManager.ScreenFadeManagerScript.instance.CheckFade())
        {
            yield return 0;
        }

        // チュートリアル
        TutorialWindowManagerScript.instance.OpenWindowFirstForTutorial(GameManager.TutorialFlgType.tut_007);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void ReturnButton()
    {
        // The sound plays at once, while saving and leaving the scene happen asynchronously in the
        // save sequence.
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        StartCoroutine(SaveSettingSequence());
    }

    /// <summary>
    /// タブボタン
    /// </summary>
    public void TabButton()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 保存シーケンス
    /// </summary>
    /// <returns></returns>
    private IEnumerator SaveSettingSequence()
    {
        // A pending handle name change must be confirmed before anything is saved.
        if(HandleNameState == ChangeHandleNameState.Change)
        {
            handleNameSetting.OpenConfirmChangeHandleNameWindow();

            // This loop waits until something outside this coroutine moves HandleNameState away
            // from Change.
            while(HandleNameState == ChangeHandleNameState.Change)
            {
                yield return 0;
            }

            // キャンセル「以前の状態に戻す」クリックの場合操作を許可
            if(HandleNameState == ChangeHandleNameState.Complete)
            {
                HandleNameState = ChangeHandleNameState.None;
                yield break;
            }

            // エラーの場合はトグルへ戻る
            if(HandleNameState == ChangeHandleNameState.Error)
            {
                // Error sets the state back to Change, so the next press of the return button
                // opens the confirmation window again.
                HandleNameState = ChangeHandleNameState.Change;
                yield break;
            }

            // Any other outcome, such as Cansel, clears the state and continues with saving.
            HandleNameState = ChangeHandleNameState.None;
        }

        // configデータを保存
        Hashtable param = new Hashtable();

        // プレイ設定データ
        float CalcDecimal = 9;
        // Maps the speed to a 1-based level by truncation. For example, 0.5 × 9 = 4.5, which
        // becomes 4, plus 1 gives 5. A value of 0 gives 1 and a value of 1 gives 10.
        var textspeed = (int)(GameManager.GameParameterManegerScript.instance.Config.MessageSpeed * CalcDecimal) + 1;
        param.Add("text_speed", textspeed.ToString());
        // The sent flag is inverted: true is sent as "0" and false as "1". The voice flags and
        // quality below follow the same pattern.
        if (GameManager.GameParameterManegerScript.instance.Live2DAnime)
        {
            param.Add("animetion", "0");
        }
        else
        {
            param.Add("animetion", "1");
        }

        // ミュート(マスター音量が0の場合はフラグON、それ以外はOFF)
        if (GameManager.GameParameterManegerScript.instance.Config.SoundMasterVolume == 0f)
        {
            param.Add("sound", "1");
        }
        else
        {
            param.Add("sound", "0");
        }

        // BGM, voice and SE volumes use the same ×9, truncate, +1 formula as text speed.
        var bgmvolume = (int)(GameManager.GameParameterManegerScript.instance.Config.BgmVolume * CalcDecimal) + 1;
        param.Add("bgm_volume", bgmvolume.ToString());
        var voicevolume = (int)(GameManager.GameParameterManegerScript.instance.Config.VoiceVolume * CalcDecimal) + 1;
        param.Add("voice_volume", voicevolume.ToString());
        var sevolume = (int)(GameManager.GameParameterManegerScript.instance.Config.SeVolume * CalcDecimal) + 1;
        param.Add("se_volume", sevolume.ToString());
        if (GameManager.GameParameterManegerScript.instance.Config.FemaleVoiceActive)
        {
            param.Add("woman_voice", "0");
        }
        else
        {
            param.Add("woman_voice", "1");
        }
        if (GameManager.GameParameterManegerScript.instance.Config.MaleVoiceActive)
        {
            param.Add("man_voice", "0");
        }
        else
        {
            param.Add("man_voice", "1");
        }
        if (GameManager.GameParameterManegerScript.instance.SoundQuality)
        {
            param.Add("quality", "0");
        }
        else
        {
            param.Add("quality", "1");
        }
        switch (GameManager.GameParameterManegerScript.instance.VoiceDownloadSetting)
        {
            // Only NODATA sends 1. DownLoad and every other value fall through to 0.
            case GameManager.DownLoadSettingID.DownLoadSettingID_NODATA:
                param.Add("voice_state", 1.ToString());
                break;
            case GameManager.DownLoadSettingID.DownLoadSettingID_DownLoad:
            default:
                param.Add("voice_state", 0.ToString());
                break;
        }

        // API通信
        GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.SetScenarioConfig, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        // Polls once per frame until the SetScenarioConfig request finishes.
        while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return 0;
        }

        var json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson();
        // On a null response no local data is written and no costume request is sent, so the user
        // stays on this screen.
        if (json != null)
        {
            // 保存に成功したらキャッシュ内容も書き換える
            GameManager.GameParameterManegerScript.instance.UtageEngine.WriteSystemData();

            // コスプレのhttp設定
            StartCoroutine(HttpAccessUpdeteCostumeSequence());
        }
    }

    /// <summary>
    /// コスプレのhttp設定
    /// </summary>
    /// <returns></returns>
    private IEnumerator HttpAccessUpdeteCostumeSequence()
    {
        Hashtable param = new Hashtable();
        // Ten entries: the uniform id and the standard cloth id for each of the five characters,
        // under cosplay_2 and cosplay_3 keys respectively.
        param.Add("cosplay_2[cha_hal]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Haruka).ItemIdForUniform);
        param.Add("cosplay_3[cha_hal]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Haruka).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_miy]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Miyu).ItemIdForUniform);
        param.Add("cosplay_3[cha_miy]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Miyu).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_sak]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Sakumi).ItemIdForUniform);
        param.Add("cosplay_3[cha_sak]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Sakumi).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_hib]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Hibiki).ItemIdForUniform);
        param.Add("cosplay_3[cha_hib]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Hibiki).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_kyo]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Kyouko).ItemIdForUniform);
        param.Add("cosplay_3[cha_kyo]",
            GameManager.GameParameterManegerScript.instance.GetCharacterParameter(GameManager.CharacterType.Kyouko).ItemIdForStandardCloth);

        GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.SetCosplayConfig, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
        {
            yield return 0;
        }
        var json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson();

        // The only error condition checked is a null response.
        bool isError = true;
        if (json != null)
        {
            isError = false;
        }

        if (!isError)
        {
            // シーン遷移
            GameManager.SceneManagerScript.instance.ChangeBeforeScene();
        }
    }

    /// <summary>
    /// タブのpos
    /// </summary>
    private void InitSelectTab()
    {
        // BeforeScene is compared as a string with the enum name. Arriving from Scene_TradeShop
        // opens the costume/play tab, and any other scene opens the scenario tab.
        if (GameManager.SceneManagerScript.instance.BeforeScene == GameManager.SceneManagerScript.SceneName.Scene_TradeShop.ToString())
        {
            toggleCostumePlaySetting.value = true;
        }
        else
        {
            toggleScenarioSetting.value = true;
        }
    }

    /// <summary>
    /// チェック
    /// </summary>
    public void ToggleCheck()
    {
        // Toggle events that do not change which tab is checked are ignored. For example, a tab
        // being unchecked, or the already active tab being checked again, causes no sound and no
        // redraw.
        if (!OnChangeActiveToggle())
        {
            return;
        }

        StartCoroutine(ConfirmHandleNameWindow());

        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
    }

    /// <summary>
    /// 変更されたトグルチェック
    /// </summary>
    /// <returns></returns>
    private bool OnChangeActiveToggle()
    {
        // Iterates over SettingObj.Length while indexing toggles, so toggles needs at least that
        // many entries. The first checked toggle decides the result. ActiveToggleNo starts at -1,
        // so the first checked tab always counts as a change.
        for(int i = 0; i < SettingObj.Length; i ++)
        {
            if(toggles[i].value)
            {
                if(i != ActiveToggleNo)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// ハンドルネーム変更ウィンドウ
    /// </summary>
    /// <returns></returns>
    private IEnumerator ConfirmHandleNameWindow()
	{
        // Uses the same confirmation flow as saving, except that Complete or Error put the user
        // back on the handle name tab.
        if (HandleNameState == ChangeHandleNameState.Change)
        {
            handleNameSetting.OpenConfirmChangeHandleNameWindow();

            while (HandleNameState == ChangeHandleNameState.Change)
            {
                yield return 0;
            }

            // キャンセル「以前の状態に戻す」クリックの場合操作を許可
            if (HandleNameState == ChangeHandleNameState.Complete)
            {
                // Re-checks the handle name tab and ends before the redraw, so the other tab's
                // object is not shown.
                toggles[HandleNameSettingNo].value = true;
                HandleNameState = ChangeHandleNameState.None;
                yield break;
            }

            // エラーの場合はトグルへ戻る
            if (HandleNameState == ChangeHandleNameState.Error)
            {
                // Keeps the state at Change, so the next tab switch or return press asks for
                // confirmation again.
                toggles[HandleNameSettingNo].value = true;
                HandleNameState = ChangeHandleNameState.Change;
                yield break;
            }

            // Any other outcome clears the state, and the newly checked tab is then displayed.
            HandleNameState = ChangeHandleNameState.None;
        }

        // 描画切替
        for (int i = 0; i < SettingObj.Length; i ++)
        {
            if (toggles[i].value)
            {
                SettingObj[i].SetActive(true);
                ActiveToggleNo = i;
            }
            else
            {
                SettingObj[i].SetActive(false);
            }
        }
	}
}
