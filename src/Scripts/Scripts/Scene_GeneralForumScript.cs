/*
 * Controls the forum scene's entry sequence, screen orientation and word search. OnInitialize
 * hides the main and common panels and starts a coroutine that waits on the handle-name manager.
 * Once a handle name exists or has just been registered, a usage window opens with the UIRoot
 * height fixed at 640; declining to register moves to My Room instead. The usage window's OK
 * button restores the 1138 height and the panels, saves the current orientation and locks
 * portrait, then opens a list window by SendMessage according to the previous scene. OnFinalize
 * puts back the saved orientation, and the search button sends the input text to a thread search
 * or a post search, chosen by screenMode.
 */
using UnityEngine;
using System.Collections;
using GameManager;

public class Scene_GeneralForumScript : BaseClass.Scene_BaseScript<Scene_GeneralForumScript>
{

    /// <summary>
    /// 画面装置方向
    /// </summary>
    public enum ScreenDirection
    {
        /// <summary>
        /// The explicit values fix each direction's underlying number. The static
        /// curScreenDirection below is shared by every instance and keeps its value across scene
        /// loads.
        /// </summary>
        Portrait = 0,
        Landscape = 1,
    }
	
	/// <summary>
	/// 画面モード
	/// </summary>
	public enum ScreenMode
	{
		/// <summary>
		/// ThreadList is the default mode, so searches go to the thread list until SetScreenMode
		/// selects SubmissionList.
		/// </summary>
		ThreadList,
		SubmissionList
	}
	
	/// <summary>
	/// 通常表示時のUIRoot高さ
	/// </summary>
	private const int UI_ROOT_HEIGHT_USE = 1138;

    /// <summary>
    /// 操作説明表示時のUIRoot高さ
    /// </summary>
    private const int UI_ROOT_HEIGHT_NAVIGATE = 640;

	/// <summary>
	/// ワード検索ボタン
	/// </summary>
	[SerializeField] GameObject buttonSearchWord;
	
	/// <summary>
	/// ワード検索ウィンドウ
	/// </summary>
	[SerializeField] GameObject inputWindowSearchWord;
	
	/// <summary>
	/// マイルーム
	/// </summary>
	[SerializeField] GameObject buttonGoToMyRoom;
	
	/// <summary>
	/// 掲示板背景シート
	/// </summary>
	[SerializeField] GameObject backSheetBbs;
	
	/// <summary>
	/// 掲示板タイトル
	/// </summary>
	[SerializeField] GameObject titleBbs;
	
	/// <summary>
	/// スレッド検索ボタン
	/// </summary>
	[SerializeField] GameObject buttonSearchThreadWord;
	
	/// <summary>
	/// スレッド検索入力ウィンドウ
	/// </summary>
	[SerializeField] GameObject windowSearchThreadInput;
	
	/// <summary>
	/// 全般ワード検索入力フォーム
	/// </summary>
	[SerializeField] UIInput inputSearchWord;

    /// <summary>
    /// 縦画面レイアウト
    /// </summary>
    [SerializeField] GameObject uiPanelPortLate;

    /// <summary>
    /// 共通UIPanel
    /// </summary>
    [SerializeField] GameObject commonUiPanel;

    /// <summary>
    /// 操作説明ウィンドウ
    /// </summary>
    [SerializeField] GameObject windowUseNavigateGeneralForm;

    /// <summary>
    /// UIRoot リサイズのため
    /// </summary>
    [SerializeField] UIRoot uiRootGereralForm;
	
	/// <summary>
	/// Scene_GeneralForumメインウィンドウ
	/// </summary>
	[SerializeField] GameObject objPanelMainWindow;

    /// <summary>
    /// 共通UIPanel
    /// </summary>
    [SerializeField] GameObject objPanelCommonUi;

	/// <summary>
	/// 現在の画面向き
	/// </summary>
	ScreenOrientation curScreenOrientation;

    /// <summary>
    /// 現在の向き
    /// </summary>
    public static ScreenDirection curScreenDirection  = ScreenDirection.Portrait;

	/// <summary>
	/// 画面モード
	/// </summary>
	ScreenMode screenMode = ScreenMode.ThreadList;
	
	/// <summary>
	/// シーン遷移前の画面の向きを保存
	/// </summary>
	ScreenOrientation prevSceneOrientation;

    void Update()
    {

    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void OnInitialize()
    {

        //スレッド一覧、レス一覧とも、ハンドルネーム設定状況確認を行ってから画面表示を行う。
        //ハンドルネーム未設定の場合は、ハンドルネーム設定ウィンドウを表示する。

        DisablePanelGeralForm();

        //ハンドルネーム設定状態を確認し、コールバック設定
        StartCoroutine(CoroutineCheckHandleNameSetting());
    }

    /// <summary>
    /// Runs when the scene ends and restores the orientation that was saved when portrait was
    /// locked.
    /// </summary>
    public override void OnFinalize()
	{
        ChangeScreenDirectionPrev();
    }

    /// <summary>
    /// スクリーン方向設定(縦向き固定)
    /// </summary>
    void ChangeScreenDirectionPortLate()
    {
        // スクリーンの向きを保存
        prevSceneOrientation = SingletonMonoBehaviourScript<ScreenManagerScript>.instance.Orientation;
        //スクリーン向きを縦に変更
        SingletonMonoBehaviourScript<ScreenManagerScript>.instance.Orientation = ScreenOrientation.Portrait;
    }

    /// <summary>
    /// スクリーン方向設定(保存向き)
    /// </summary>
    void ChangeScreenDirectionPrev()
    {
        // If the usage window's OK button was never pressed, prevSceneOrientation was never saved
        // and still holds its default value, which is what gets applied here.
        SingletonMonoBehaviourScript<ScreenManagerScript>.instance.Orientation = prevSceneOrientation;
    }

    /// <summary>
    /// ウィンドウ操作説明
    /// </summary>
    void OpenWindowUseNavigateGeneralForm()
    {
        //UIRoot リサイズ
        uiRootGereralForm.minimumHeight = UI_ROOT_HEIGHT_NAVIGATE;
        // Setting both bounds to the same value makes the UIRoot use exactly this height while the
        // usage window is shown; CloseWindowUseNavigateGeneralForm sets both back to 1138.
        uiRootGereralForm.maximumHeight = UI_ROOT_HEIGHT_NAVIGATE;

        windowUseNavigateGeneralForm.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[11], 1);
    }

    /// <summary>
    /// ウィンドウ操作説明クローズ
    /// </summary>
    void CloseWindowUseNavigateGeneralForm()
    {
        // The panels hidden in OnInitialize first become visible here, so they stay hidden through
        // the handle-name check and the usage window.
        EnablePanelGeralForm();
        //UIRoot リサイズ
        uiRootGereralForm.minimumHeight = UI_ROOT_HEIGHT_USE;
        uiRootGereralForm.maximumHeight = UI_ROOT_HEIGHT_USE;

        windowUseNavigateGeneralForm.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[12], 1);
    }

    /// <summary>
    /// ウィンドウ操作説明OKボタンタップ
    /// </summary>
    public void OnClickButtonseNavigateGeneralFormOk()
    {
        CloseWindowUseNavigateGeneralForm();

        // Runs after the window is closed. It saves the orientation in use before forcing
        // portrait, so a second call would save portrait itself and OnFinalize could no longer
        // restore the earlier orientation.
        ChangeScreenDirectionPortLate();

		// プロフィール画面から戻りの場合
		string beforeSceneName = SingletonMonoBehaviourScript<SceneManagerScript>.instance.BeforeScene;
		// The scene name is compared as the enum member's string. Returning from Scene_Profile
		// reopens the post list only when all three PlayerPrefs keys exist; missing any one opens
		// the top page instead, and every other previous scene opens OpenWindowUseAllAgreementBbs.
		if(beforeSceneName == SceneManagerScript.SceneName.Scene_Profile.ToString()) {
			//プロフィールからの戻りパラメータのkeyが無ければ、通常のトップページを表示する。
			if (PlayerPrefs.HasKey("KeyProfileReturnParamThreadId")
			    && PlayerPrefs.HasKey("KeyProfileReturnParamSubmissionId")
				&& PlayerPrefs.HasKey("KeyProfileReturnParamSubmissionNo")
			    )
			{
				//プロフィール戻りの場合、プロフィールからの戻りパラメータを使用してレス一覧を表示する。
				gameObject.SendMessage("OpenWindowSubmissionListReturnProfile");
			}
			else
			{
				//通常は、全スレッド一覧を表示する。
				gameObject.SendMessage("OpenWindowAllBbsThreadTopPage");
			}
		}
		else
		{
			//通常は、全スレッド一覧を表示する。
			gameObject.SendMessage("OpenWindowUseAllAgreementBbs");
		}
    }

    /// <summary>
    /// 全体ページの画面構成UIを活性
    /// </summary>
    void EnablePanelGeralForm()
    {
        objPanelMainWindow.SetActive(true);
        objPanelCommonUi.SetActive(true);
    }

    /// <summary>
    /// 全体ページの画面構成UIを非活性
    /// </summary>
    void DisablePanelGeralForm()
    {
        objPanelMainWindow.SetActive(false);
        objPanelCommonUi.SetActive(false);
    }


    /// <summary>
    /// ハンドルネーム設定状態を確認し、コールバック設定
    /// </summary>
    IEnumerator CoroutineCheckHandleNameSetting()
    {
        //ハンドルネーム設定状態を確認する
        SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.CheckHandleNameSetting();
        // Yields one frame at a time while EnableCheckHandleNameState is true, and reads the
        // result only after it turns false.
        while (SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.EnableCheckHandleNameState)
        {
            yield return 0;
        }
        // When a handle name is already set, the usage window opens at once.
        if (SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.EnableHandleNameSetting)
        {
            //ハンドルネームが設定されている場合
            OpenWindowUseNavigateGeneralForm();
        }
        else
        {
            //ハンドルネームが未設定の場合
            //ウィンドウが表示中は掲示板画面を表示しない
            while (SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.IsOpenWindow)
            {
                // Waits until the handle-name window closes before reading
                // ResultHandleNameSetting. Setting opens the usage window and NotSetting moves to
                // My Room; any other value does neither and leaves the panels hidden.
                yield return 0;
            }

            //コールバック結果確認
            if (SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.ResultHandleNameSetting == HandleNameSettingManagerScript.ResultHandleNameSettingState.Setting)
			{
				//ハンドルネームを登録した場合
                OpenWindowUseNavigateGeneralForm();
			}
			else if(SingletonMonoBehaviourScript<HandleNameSettingManagerScript>.instance.ResultHandleNameSetting == HandleNameSettingManagerScript.ResultHandleNameSettingState.NotSetting)
			{
				//入力せずにマイルームへ遷移する
                SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
			}
        }
    }


    /// <summary>
    /// マイルームボタンをタップし移動
    /// </summary>
    public void OnClickGoToMyRoom()
	{
		// SE再生
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
		// マイルームへ移動
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MyRoom.ToString());
		
		return;
	}

    /// <summary>
    /// ボタン検索開始
    /// </summary>
    public void OnClickButtonSearchWord()
	{
		// screenMode decides which search message receives the current input text; the receivers
		// are components on this GameObject.
		switch(screenMode)
		{
		case ScreenMode.ThreadList:
			gameObject.SendMessage("SearchThreadList", inputSearchWord.value);
			break;
		case ScreenMode.SubmissionList:
			gameObject.SendMessage("SearchSubmissionList", inputSearchWord.value);
			break;
		}
	}

	/// <summary>
	/// 画面モードを設定する
	/// </summary>
	/// <param name="screenMode">Screen mode.</param>
	public void SetScreenMode(ScreenMode screenMode)
	{
		// Only changes where the next search is sent; nothing on screen is updated.
		this.screenMode = screenMode;
	}

	/// <summary>
	/// 入力ウィンドウ検索クリア
	/// </summary>
	public void ResetSearchWordInput()
	{
		// The null check lets these helpers be called when no input field is assigned; in that
		// case they do nothing.
		if (inputSearchWord != null)
		{
			inputSearchWord.value = string.Empty;
		}
	}
	
	/// <summary>
	/// 入力ウィンドウ検索セット
	/// </summary>
	/// <param name="searchWord">Search word.</param>
	public void SetWearchWordInput(string searchWord)
	{
		if (inputSearchWord != null)
		{
			inputSearchWord.value = searchWord;
		}
	}
}
