/*
 * Plays one conversation scenario when the scene starts. GetScenarioName runs first; it picks the
 * opening, a campaign scenario or the next main story of the encountered heroine, and it can set
 * tutorialProgressFlag. Start then optionally reports tutorial progress and fetches the tutorial
 * state from the server. If touch mode has just ended, it posts the next state. Between requests
 * it polls AccessCheck until true. Then it downloads scenario init data and resources through
 * TextAdvManagerScript, stops the BGM and starts the scenario, going back to the previous scene if
 * the scenario cannot start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;

public class Scene_ScenarioModeScript : BaseClass.Scene_BaseScript<Scene_ScenarioModeScript>
{
    /// <summary>
    /// Filled from player_data.tutorial by CheckResultTutorialData; it keeps its default when the
    /// response is missing or not OK.
    /// </summary>
    TutorialProgressState tutorialProgressState;

    /// <summary>
    /// Set only by GetScenarioName when the tutorial scenario flag is unset, so GetScenarioName
    /// must run before this flag is read.
    /// </summary>
    bool tutorialProgressFlag = false;

	IEnumerator Start ()
    {
        // Called before the flag check because it is what sets tutorialProgressFlag.
        string ScenarioName = GetScenarioName();

        //チュートリアル進捗状態判定を行う
        if (tutorialProgressFlag)
        {
            yield return StartCoroutine(TutorialUtility.TutorialProgressSequence(TutorialProgressState.OpScenarioDownLoadStart));
            while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
            {
                yield return null;
            }
            tutorialProgressFlag = false;
        }
        yield return StartCoroutine(APIRequestMyTutorialData());

        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return null;
        }

        if (tutorialProgressState == TutorialProgressState.TouchModeEnd )
        {
            // Started without yield; the AccessCheck loop below is what waits for this update
            // request to finish.
            StartCoroutine(APIRequestUpdateTutorialState(TutorialProgressState.FirstPlayScenario));
        }

        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return null;
        }

        //最初に通常パートにしておく
        AdvUiMessageWindow.SetWindowMode(AdvUiMessageWindow.WindowMode.Normal);
        // シナリオ解析処理を実行
        SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.InitDataDownloadStart(ScenarioName);
        // Download runs in two stages, init data and then scenario resources, and each stage is
        // waited out before the next starts.
        while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.DownloadCheck() == false)
        {
            yield return 0;
        }

        // リソース取得
        SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.ScenarioDataDownloadStart(ScenarioName);
        while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.DownloadCheck() == false)
        {
            yield return 0;
        }

        // BGMの停止を行う
        Utage.SoundManager.GetInstance().Stop(Utage.SoundManager.StreamType.Bgm, 1f);

        // テキストウィンドウ非表示フラグを解除する
        SingletonMonoBehaviourScript<CharacterManager>.instance.TextWindoOffFlag = false;

        // シナリオ開始
        if (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.StartScenario(ScenarioName) == true)
        {
            // 会話シナリオの終了まで待つ
            while (SingletonMonoBehaviourScript<GameManager.TextAdvManagerScript>.instance.IsWaitStartScenario)
            {
                yield return 0;
            }
        }
        else
        {
            // 会話シナリオがなければ、遷移元シーンへ戻る
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeBeforeScene();
        }
    }

    IEnumerator APIRequestMyTutorialData()
    {
        Hashtable param = new Hashtable();

        // ユーザーリサーチAPI引数
        param.Add("get_player", "1");

        // チュートリアル状態確認
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(
            GameManager.HTTPAccessType.CheckLogin, param,
            GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        // A response counts only if it is non-null and carries API_STATE; otherwise
        // tutorialProgressState is left unchanged.
        bool isError = true;
        if (json != null &&
            json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
            CheckResultTutorialData(json);
        }
    }

    /// <summary>
    /// 受信データの結果チェック
    /// </summary>
    /// <param name="json"></param>
    private void CheckResultTutorialData(JSONObject json)
    {
        // 通信正常
        if (json.GetField("API_STATE").str == ErrorCode.OK.ToString())
        {
            // チュートリアル状態を取得する
            JSONObject player = json.GetField("player_data");
            // The tutorial field arrives as a string and is parsed as an int before the cast, so a
            // non-numeric value throws.
            tutorialProgressState = (TutorialProgressState)int.Parse(player.GetField("tutorial").str);
        }
    }

    /// <summary>
    /// API通信：チュートリアル状態を更新
    /// </summary>
    /// <returns></returns>
    IEnumerator APIRequestUpdateTutorialState(TutorialProgressState tutorialProgressState)
    {
        Hashtable param = new Hashtable();

        // ユーザーリサーチAPI引数
        param.Add("set_tutorial", ((int)tutorialProgressState).ToString());

        // チュートリアル状態更新
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(
            GameManager.HTTPAccessType.CheckLogin, param,
            GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() == false)
        {
            yield return 0;
        }

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = true;
        if (json != null &&
            json.GetField("API_STATE") != null)
        {
            isError = false;
        }

        if (isError == false)
        {
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
	
	/// <summary>
    /// 実行するシナリオ名を取得する
    /// </summary>
    /// <returns></returns>
	private string GetScenarioName()
    {
        // Priority order: the opening "w_op" while the tutorial scenario is unseen, then the
        // campaign scenario key, then the main story of the encountered heroine.
        string ScenarioName = string.Empty;

        //チュートリアルシナリオを見ていなければ、オープニングシナリオを実行する
        if (!SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CheckTutorialFlg(TutorialFlgType.TutorialScenario))
        {
            tutorialProgressFlag = true;
            ScenarioName = "w_op";
            return ScenarioName;
        }

        // キャンペーンシナリオを再生する場合はそのシナリオ名を使用する
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.IsPlayCampaignScenario)
        {
            return SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CampaignScenarioKey;
        }

        // 出会ったキャラクターを特定
        GameManager.CharacterType encountCharacterType =
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.EncountHeroineType;

        GameManager.stCharacterParameters characterParameter =
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(encountCharacterType);

        // シナリオ読み込み引数に使用するレベル
        int level = 1;
        // Level is the next scenario level capped at 20. Examples: ScenarioLevel 5 gives 6 (for
        // Miyu, "w_miy006"); 19 gives 20; 20 or more stays 20.
        if (characterParameter.ScenarioLevel < 20)
        {
            level = characterParameter.ScenarioLevel + 1;
        }
        else
        {
            level = 20;
        }
        ScenarioName = Scene_ScenarioStartManager.MakeScenarioName(StoryType.Main, encountCharacterType, level);
        // MakeScenarioName returns empty for a character type outside the five it knows, and the
        // fixed name is used in that case.
        if (ScenarioName.Length > 0)
        {
        }
        else
        {
            // シナリオ名が作成できなければ既定のシナリオ名にする
            ScenarioName = "ScenarioMode";
        }
        return ScenarioName;

    }
}
