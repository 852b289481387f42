/*
 * Runs the minigame result scene, showing the normal layout or the campaign layout depending on
 * MiniGameMode. In campaign mode it gives control to the MinigameResultCampaign component on the
 * same object. In normal mode it fills in the character icon, area name, score and reward list,
 * and then asks the server for the current character's run point. When the reply is valid, Init
 * updates the point stickers and the retry button, and shows an over-limit window if the run's get
 * flag is 1. Failed requests are repeated once any error window closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Both required components are fetched from this GameObject: the campaign component in Start and
/// the WWW loader by the campaign logo loader.
/// </summary>
[RequireComponent(typeof(GameManager.ResourceLoadForWWWScript))]
[RequireComponent(typeof(MinigameResultCampaign))]
public class Scene_MinigameResultScript : BaseClass.Scene_BaseScript<Scene_MinigameResultScript>
{
    [SerializeField]
    private GameObject NormalGameRoot;
    [SerializeField]
    private GameObject CampaignGameRoot;
    [SerializeField]
    private GameObject[] itemObjectList;

    public GameObject[] character;			//	キャラクターアイコン
    public int minFukubikiPt;				//	福引きを実行する金額
    public GameObject[] fukubikiPtEnable;	//	福引きの挑戦回数のシールのアクティブのオブジェ
    public GameObject[] fukubikiPtDisable;	//	福引きの挑戦回数のシールのノンアクティブのオブジェ	
    public GameObject[] areaName;			//	エリア名
    public CreateGraphicFontNumberObjectForNGUIScript score;
    public GameObject newRecord;			//	新記録
    public UILabel getItem;					//	取得したアイテム
    public GameObject retryButtonEnable;	//	リトライボタンのアクティブのオブジェ
    public GameObject retryButtonDisable;	//	リトライボタンのノンアクティブのオブジェ

    public GameObject overItemWindow;		//	アイテム付与多過ぎオーバーウィンドウ

    /// <summary>
    /// Starts at 0 in FirstInit and is overwritten by the server reply in FukubikiAccess before
    /// Init reads it.
    /// </summary>
    private int fukubikiPt;					//	福引きの挑戦回数を格納する

    MinigameResultCampaign campaignResult;


    public override void OnInitialize()
    {
	
    }

    /// <summary>
    /// The layout roots are switched before initialisation, so only the matching branch's objects
    /// are active when its setup runs.
    /// </summary>
    void Start()
    {
        if(IsCampaign())
        {
            NormalGameRoot.SetActive(false);
            CampaignGameRoot.SetActive(true);
        }
        else
        {
            NormalGameRoot.SetActive(true);
            CampaignGameRoot.SetActive(false);
        }

        // Caps the frame rate for this scene; the count spin in the campaign component is paced by
        // Time.deltaTime, so it still lasts about one second.
        Application.targetFrameRate = 30;

        // Campaign mode plays no background music here; the campaign component starts it later in
        // its own reveal sequence.
        if(IsCampaign())
        {
            campaignResult = GetComponent<MinigameResultCampaign>();
            StartCoroutine(campaignResult.Init());
        }
        else
        {
            PlayBGM();
            FirstInit();
        }
    }

    void PlayBGM()
    {
        Utage.SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MyRoom);
    }

    /// <summary>
    /// The reward window opened here runs alongside the point request, so it can appear before the
    /// stickers and retry button are updated.
    /// </summary>
    void FirstInit()
    {

        //	大まかに情報をセットする
        SetCharacterIcon(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName);
        SetAreeName(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind);
        SetScore(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore);

        // Shows one item row per reward, up to the number of row objects; extra rewards are not
        // shown and unused rows are hidden. With 3 rows and 2 rewards, rows 0 and 1 are filled and
        // row 2 is hidden.
        for (int a = 0; a < itemObjectList.Length; a++)
        {
            if (a < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Count)
            {
                itemObjectList[a].SetActive(true);
                itemObjectList[a].GetComponentInChildren<UILabel>().text = string.Format("「{0}」×{1}", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[a].name, SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[a].num.ToString());
            }
            else
            {
                itemObjectList[a].SetActive(false);
            }
        }

        //	リザルト画面での福引チケットの数を0に
        fukubikiPt = 0;
        // Init is called from this coroutine only after a valid server reply, so the stickers and
        // retry button stay in their scene defaults until then.
        StartCoroutine(FukubikiAccess());

        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData != null)
        {
            StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData));
        }
    }

    /// <summary>
    /// Runs after fukubikiPt has been filled in from the server reply.
    /// </summary>
    void Init()
    {
        //	細かく情報をセットする
        SetFukubikiPoint(fukubikiPt);
        SetRetryButton(fukubikiPt);
        // The window is opened only when MiniGameGetFlag is exactly 1; any other value leaves it
        // closed.
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetFlag == 1)
        {
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
            overItemWindow.SetActive(true);
        }
    }

    public void CloseOverItemWindow()
    {
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
        overItemWindow.SetActive(false);
    }

    private enum GetFlag
    {
        Get,
        Present
    }

    private enum HighScreFlag
    {
        Normal,
        New
    }

    /// <summary>
    /// Hides any active icon and then activates the one at the enum's integer value, which must be
    /// a valid index into the character array.
    /// </summary>
    private void SetCharacterIcon(CheerleadingClubInfoScript.CharacterName index)
    {

        //	キャラクター表示を更新する
        for (int a = 0; a < character.Length; a++)
        {
            if (character[a].activeSelf)
            {
                character[a].SetActive(false);
            }
        }
        character[(int)index].SetActive(true);
    }

    /// <summary>
    /// Turns on the first "point" stickers and turns off the rest. With 5 stickers and point 3,
    /// stickers 0 to 2 are on and 3 to 4 are off; zero or a negative point turns them all off.
    /// fukubikiPtDisable must be at least as long as fukubikiPtEnable.
    /// </summary>
    public void SetFukubikiPoint(int point)
    {
        //	残りの福引き回数を表すシールを現在のポイントから更新する
        for (int a = 0; a < fukubikiPtEnable.Length; a++)
        {
            // Each lit sticker uses up one point, so the count is spent from the front of the
            // array.
            if (point > 0)
            {
                if (!fukubikiPtEnable[a].activeSelf)
                    fukubikiPtEnable[a].SetActive(true);
                if (fukubikiPtDisable[a].activeSelf)
                    fukubikiPtDisable[a].SetActive(false);
                point--;
            }
            else
            {
                if (fukubikiPtEnable[a].activeSelf)
                    fukubikiPtEnable[a].SetActive(false);
                if (!fukubikiPtDisable[a].activeSelf)
                    fukubikiPtDisable[a].SetActive(true);
            }
        }
    }

    private void SetAreeName(CheerleadingClubInfoScript.StageKind index)
    {
        //	エリア名を更新する
        for (int a = 0; a < areaName.Length; a++)
        {
            if (areaName[a].activeSelf)
                areaName[a].SetActive(false);
        }
        areaName[(int)index].SetActive(true);
    }

    /// <summary>
    /// This method only ever switches the new-record marker on, never off, so its inactive state
    /// must come from the scene.
    /// </summary>
    private void SetScore(long point)
    {
        //	スコアをセットする
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameHighScoreFlag == 1)
        {
			//	新記録なら新記録の文字をアクティブにする
            newRecord.SetActive(true);
        }

        score.ValueForLong = point;
    }

    /// <summary>
    /// Uses the same format as the reward rows built in FirstInit.
    /// </summary>
    private void SetGetItem(string name, int num)
    {
		//	獲得したアイテムとその個数をセットする
        getItem.text = string.Format("「{0}」×{1}", name, num.ToString());
    }

    /// <summary>
    /// The button is enabled only when the point is strictly greater than minFukubikiPt; with
    /// minFukubikiPt 1, a point of 1 leaves it disabled and a point of 2 enables it.
    /// </summary>
    private void SetRetryButton(int point)
    {

        //	リトライボタンの状態を更新する
		if ( point > minFukubikiPt )
		{
			if( !retryButtonEnable.activeSelf )
            {
                retryButtonEnable.SetActive(true);
            }
            if( retryButtonDisable.activeSelf )
            {
                retryButtonDisable.SetActive( false );
            }
		}
		else
		{
			if( retryButtonEnable.activeSelf )
            {
                retryButtonEnable.SetActive(false);
            }
            if( !retryButtonDisable.activeSelf )
            {
                retryButtonDisable.SetActive( true );
            }
		}
	}

	/// <summary>
	/// In campaign mode both retry and return lead to character select; in normal mode retry goes
	/// to stage select.
	/// </summary>
	public void OnClickRetry()
	{
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        if(IsCampaign())
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MinigameCharacterSelect.ToString());
        }
        else
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString());
        }
	}

	/// <summary>
	/// In normal mode this leads to the minigame title scene.
	/// </summary>
	public void OnClickReturn()
	{
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);
        if(IsCampaign())
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MinigameCharacterSelect.ToString());
        }
        else
        {
            SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(GameManager.SceneManagerScript.SceneName.Scene_MinigameTitle.ToString());
        }
	}

	/// <summary>
	/// Sends a CheckLogin request, polls each frame until it completes, and reads the run point of
	/// the current character from rungame_state. A reply counts as failed when it is missing, when
	/// API_STATE is not OK, or when any of the five point fields is absent.
	/// </summary>
	private IEnumerator FukubikiAccess()
	{
        //	リザルト画面での福引き回数のアクセス
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        // This flag asks the server to include rungame_state in the CheckLogin reply.
        param.Add("get_rungame", "1");
        SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // Polls once per frame until the API manager reports that the request has finished.
        while (!SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck())
            yield return 0;

        JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

        bool isError = false;

        if (json != null)
        {
            // A non-OK state still lets the fields be parsed, but the error flag sends the request
            // round again instead of calling Init.
            if (json.GetField("API_STATE").str != GameManager.ErrorCode.OK.ToString())
            {
                isError = true;
            }

            JSONObject rungame_state = json.GetField("rungame_state");
            if (rungame_state != null)
            {
                JSONObject hal_run_point = rungame_state.GetField("hal_run_point");
                JSONObject miy_run_point = rungame_state.GetField("miy_run_point");
                JSONObject sak_run_point = rungame_state.GetField("sak_run_point");
                JSONObject hib_run_point = rungame_state.GetField("hib_run_point");
                JSONObject kyo_run_point = rungame_state.GetField("kyo_run_point");
                // All five fields must be present, even though only the current character's field
                // is read.
                if (hal_run_point != null && miy_run_point != null && sak_run_point != null && hib_run_point != null && kyo_run_point != null)
                {
                    switch (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName)
                    {
                        case CheerleadingClubInfoScript.CharacterName.遙香:
                            fukubikiPt = (int)hal_run_point.n;
                            break;
                        case CheerleadingClubInfoScript.CharacterName.美夢:
                            fukubikiPt = (int)miy_run_point.n;
                            break;
                        case CheerleadingClubInfoScript.CharacterName.咲美:
                            fukubikiPt = (int)sak_run_point.n;
                            break;
                        case CheerleadingClubInfoScript.CharacterName.響:
                             fukubikiPt = (int)hib_run_point.n;
                            break;
                        case CheerleadingClubInfoScript.CharacterName.恭子:
                            fukubikiPt = (int)kyo_run_point.n;
                            break;
                        // A character outside these five cases leaves fukubikiPt at its current
                        // value, 0 on the first attempt.
                        default:
                            break;
                    }
                }
                else
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }
        }
        else
        {
            isError = true;
        }

        // Init runs only on success, so the stickers and retry button are never updated from a
        // failed reply.
        if (!isError)
        {
            Init();
        }
        else
        {
            // The retry waits until the API manager's error window is closed, then starts a new
            // copy of this coroutine. There is no limit on the number of retries.
            while (SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.isOpenWindow)
                yield return 0;

            StartCoroutine(FukubikiAccess());
        }
	}

    /// <summary>
    /// Both layout selection and scene navigation depend on this check, which reads the mode stored
    /// in the player parameters.
    /// </summary>
    public bool IsCampaign()
    {
        return SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == GameManager.MiniGameModeKind.Campaign;
    }

    public string GetCampaignKey()
    {
        return SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
    }
}
