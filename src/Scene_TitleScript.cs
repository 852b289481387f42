/*
 * Runs the title screen: on start it fades, may play the opening movie, asks the server for the
 * app state and inquiry mode, starts the title BGM and a timed background swap, then fades in.
 * Pressing start branches on whether a player ID exists. A new player is registered through
 * FirstPlaySequence, and an existing one logs in through LoginSequence. Both paths reach
 * RuleCheckSequence, then the terms window or CheckPlayerSequence, then the download prompt or
 * DownLoadSequence, and finally StartTutorialScenario, which picks the next scene. Every server
 * call goes through the one HttpAccessApiManagerScript instance: start a request, poll AccessCheck
 * each frame, then read GetDataToJson, so requests are issued one at a time. The take-over buttons
 * post a password and, on success, wipe the local save data before storing the returned player ID.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

public class Scene_TitleScript : BaseClass.Scene_BaseScript<Scene_TitleScript>
{
    //同意するかの窓
    [SerializeField]
    GameObject agreementWindow;
    //同意する項目
    [SerializeField]
    UILabel agreementLabel;
    /// <summary>
    /// Reset by RuleViewSequence each time the terms text is replaced, so a new document is shown
    /// from its top rather than at the old scroll offset.
    /// </summary>
    [SerializeField]
    UIScrollView agreementScrollView;
    //招待IDを入力する窓
    [SerializeField]
    GameObject inputInvitationIDWindow;
    //ダウンロード承認用の窓
    [SerializeField]
    GameObject QuestionWindowFirstDownLoad;
    //ダウンロード承認用の窓(初期化有：新規プレイ用)
    [SerializeField]
    GameObject QuestionWindowForNewPlaying;
    //ダウンロード承認用の窓(初期化有)
    [SerializeField]
    GameObject QuestionWindowDeleteDownLoadData;
    //プレイヤーID引き継ぎウインドウ
    [SerializeField]
    GameObject inputTakeOverWindow;
    //プレイヤーID引き継ぎ成功時のウインドウ
    [SerializeField]
    GameObject SuccessTakeOverWindow;
    //プレイヤーID引き継ぎ失敗時のウインドウ
    [SerializeField]
    GameObject FailedTakeOverWindow;
    //プレイヤーID引き継ぎチェック時のウインドウ
    [SerializeField]
    GameObject CheckTakeOverWindow;
    /// <summary>
    /// Its value is sent as the login_password in TakeOverSequence when the player confirms a
    /// take-over.
    /// </summary>
    [SerializeField]
    UIInput inputTakeOver;
    //バージョン表記
    [SerializeField]
    UILabel VersionLabel;
    //背景画像
    [SerializeField]
    UISprite uiSpriteBackGround;
    /// <summary>
    /// Shown by default; ToggleBackGroundBirthDay hides it and shows objBackGroundChange only when
    /// a listed entry's date window contains the current time.
    /// </summary>
    [SerializeField]
    GameObject objBackGroundDefault;
    /// <summary>
    /// Must carry a UITexture component, because LoadTextureBackGround writes the downloaded
    /// texture and its size into it.
    /// </summary>
    [SerializeField]
    GameObject objBackGroundChange;
    /// <summary>
    /// Filled from the server's "ver" field in RuleViewSequence and sent back unchanged by
    /// RuleAgreementSequence, so agreeing records the version that was actually displayed; it stays
    /// empty if the window was shown without a complete agreement entry.
    /// </summary>
    private string RuleVersion = string.Empty;
    /// <summary>
    /// Shared by ToggleBackGroundBirthDay and LoadTextureBackGround; each call to Load is polled
    /// via IsAccess before its result is read, so the two loads must not overlap.
    /// </summary>
    ResourceLoadForWWWScript resourceLoadForWWW;

    private void Start()
    {
        // Read from this same GameObject, so the scene object must also carry a
        // ResourceLoadForWWWScript or the background coroutine will fail.
        resourceLoadForWWW = gameObject.GetComponent<GameManager.ResourceLoadForWWWScript>();
        // Cleared on every title visit so the continuous-login handling elsewhere starts from a
        // known state.
        GameParameterManegerScript.instance.InitPassContinuousLoginFlag = false;
        //フレームレート設定
        Application.targetFrameRate = 30;
        // Sets the fade to 1.0 up front; FadeIn runs only at the end of CoWaitOpen, after the
        // server checks and request, so the scene stays behind the fade until then.
        GameManager.ScreenFadeManagerScript.instance.FadeSet(1.0f);
        StartCoroutine(CoWaitOpen());
    }

    /// <summary>
    /// Startup chain: optional movie, then the app-state check, then the StartTitle request, then
    /// BGM, background swap and fade-in. Each network step is awaited so that only one request is
    /// in flight on the shared HTTP manager.
    /// </summary>
    private IEnumerator CoWaitOpen()
    {
        //初回起動したらOPムービー再生
        if (GameParameterManegerScript.instance.CheckTutorialFlg(GameManager.TutorialFlgType.FirstDownLoad) &&
            GameParameterManegerScript.instance.CheckTutorialFlg(GameManager.TutorialFlgType.TutorialScenario) &&
            GameParameterManegerScript.instance.InitOpenOPMovieFlag==false)
        {
            // Plays only when both tutorial flags check true and the movie has not been marked as
            // played; CancelOnInput lets a tap end it early.
            Handheld.PlayFullScreenMovie(GameManager.defineManagerScript.OPMovieResourcePath, Color.black, FullScreenMovieControlMode.CancelOnInput);
            // Marks the movie as played so a later pass through this scene, with the same flag
            // value, skips it.
            GameParameterManegerScript.instance.InitOpenOPMovieFlag = true;
            // Gives the display a second after the movie before the network indicator and requests
            // begin.
            yield return new WaitForSeconds(1.0f);
        }

        // Awaited so that the app state, which may switch the HTTP header and version colour, is
        // applied before the StartTitle request is sent.
        yield return StartCoroutine(CoCheckServerAcceess());

        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();

        // Sends StartTitle with an empty parameter table; the response is read below but nothing
        // from it is used.
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.StartTitle,
                                                              param, 
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // Polls once per frame until the shared manager reports the request finished;
        // GetDataToJson is only meaningful after this.
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }
        //使わない
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {

        }

        //タイトルBGM再生
        SoundManager.GetInstance().Play(SoundManager.StreamType.Bgm, defineManagerScript.BGMResourcePath[0], true);

        // Started without waiting, so the fade-in below does not depend on the birthday list or
        // texture download.
        StartCoroutine(ToggleBackGroundBirthDay());

        // Lifts the fade set to 1.0 in Start, now that the startup requests have completed.
        ScreenFadeManagerScript.instance.FadeIn();

        // Read here rather than in Start because CoCheckServerAcceess may have changed VerCoror to
        // blue for the UnPublished state.
        VersionLabel.color = defineManagerScript.VerCoror;

    }
     

    /// <summary>
    /// Sends the app version to CheckAppState and applies two results: the app state, which can
    /// redirect later requests, and the inquiry mode. A null response leaves both the header and
    /// the inquiry mode as they were.
    /// </summary>
    private IEnumerator CoCheckServerAcceess()
    {
        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        // The app version is a fixed string here, independent of
        // GameParameterManegerScript.AppStoreVersion shown in the version label.
        param.Add("app_ver", "1.13");
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckAppState,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // Waits frame by frame for the CheckAppState reply before reading it.
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }


        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {
            //アプリ状態
            JSONObject state = json.GetField("state");

            // The numeric "state" field is truncated to int and cast straight to the enum; a value
            // matching none of the cases below falls through the switch with no effect.
            JsonAppState appState = (JsonAppState)(int)state.n;

            switch (appState)
            {
                // OK and OLD both leave the settings untouched; only UnPublished changes anything.
                case JsonAppState.OK:
                    break;
                case JsonAppState.OLD:
                    break;
                case JsonAppState.UnPublished:
                    // Replaces the HTTP header used for every later request, and marks the build
                    // by turning the version label blue (applied in CoWaitOpen).
                    defineManagerScript.HttpHeader = "http://api.review.example/";
                    defineManagerScript.VerCoror = Color.blue;
                    break;
            }
            //お問い合わせモード
            JSONObject InquiryMode = json.GetField("game_state");

            if (InquiryMode != null)
            {
                // Only a non-null mail_type changes the mode; if game_state or mail_type is
                // absent, the current InquiryMode stays as it is.
                if (InquiryMode.GetField("mail_type").IsNull == false)
                {
                    //0はメールモード、0以外はフォームモード
                    if (InquiryMode.GetField("mail_type").n != 0)
                    {
                        // Any non-zero mail_type, for example 2, selects the form mode; exactly 0
                        // selects the mail mode below.
                        GameParameterManegerScript.instance.InquiryMode = defineManagerScript.INPUIRY_MODE_FORM;
                    }
                    else
                    {
                        GameParameterManegerScript.instance.InquiryMode = defineManagerScript.INPUIRY_MODE_MAIL;
                    }
                }
            }
        }



    }

    /// <summary>
    /// Rebuilds the label every frame, so changes to either version value, such as DLVersion after
    /// a download, appear without any explicit refresh.
    /// </summary>
    private void Update()
    {
        // Produces text such as "Ver 1.0-5" from AppStoreVersion and DLVersion joined by a hyphen.
        VersionLabel.text = "Ver " + GameParameterManegerScript.instance.AppStoreVersion + "-"+ GameParameterManegerScript.instance.DLVersion;
    }

    /// <summary>
    /// タイトルからスタートを押した時の処理
    /// </summary>
    public void StartButton()
    {
        // A UserId of "0" means no player exists on this device yet, so a new one is registered
        // instead of logging in.
        if (isEnableFirstPlay() == true)
        {
            StartCoroutine(FirstPlaySequence());
        }
        else
        {
            StartCoroutine(LoginSequence());
        }

        // Plays regardless of which branch started, since both coroutines are only launched here
        // and run over later frames.
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
    }

    //プレイヤーID引き継ぎボタン
    public void TakeOverButton()
    {
        // Only opens the input window; nothing is sent until OnOkTakeOverWindow.
        inputTakeOverWindow.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
    }

    /// <summary>
    /// 同意しない
    /// </summary>
    public void NotAgreeButton()
    {            
            //窓を閉じる
            agreementWindow.SetActive(false);
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc036], 1);
    }

    /// <summary>
    /// 同意する
    /// </summary>
    public void AgreeButton()
    {
        //続きにいく
        agreementWindow.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
        // Closes the window first, then records consent for the version that was displayed and
        // continues to CheckPlayerSequence.
        StartCoroutine(RuleAgreementSequence());
    }

    /// <summary>
    /// 標準画像を利用するボタンを押した時の処理
    /// </summary>
    public void CancelButton()
    {
        // Skips invitation entry and goes straight to the scene choice made by
        // StartTutorialScenario.
        StartTutorialScenario();
        //先に進む
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);

    }

    /// <summary>
    /// 招待IDを入力して決定ボタン　を押した時の処理
    /// </summary>
    public void OKButton()
    {     
        // Proceeds identically to CancelButton; the invitation ID input is not read here.
        StartTutorialScenario();
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
    }

    /// <summary>
    /// プレイヤーID引き継ぎウインドウ OKボタン
    /// </summary>
    public void OnOkTakeOverWindow()
    {
        // With a player already on the device, a take-over would replace it, so a confirmation
        // window is shown first. Only OnOKCheckSuccessTakeOver then starts TakeOverSequence.
        if (isEnableFirstPlay() == false)
        {
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
            // Also hides any success window that is still open, so the confirmation is not shown
            // on top of it.
            CheckTakeOverWindow.SetActive(true);
            SuccessTakeOverWindow.SetActive(false);
        }
        else
        {
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
            // A device without a player has nothing to overwrite, so the take-over runs
            // immediately.
            StartCoroutine(TakeOverSequence());
        }
    }

    /// <summary>
    /// ダウンローオーケー
    /// </summary>
    public void OnOKQuestionWindowFirstDownLoad()
    {
        QuestionWindowFirstDownLoad.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);

        // Starts the base pack download, which ends in StartTutorialScenario.
        StartCoroutine(DownLoadSequence());

    }

    /// <summary>
    /// ダウンロードキャンセル
    /// </summary>
    public void OnCancelQuestionWindowFirstDownLoad()
    {
        QuestionWindowFirstDownLoad.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);
    }

    /// <summary>
    /// 新規プレイオーケー
    /// </summary>
    public void OnOKQuestionWindowForNewPlaying()
    {
        QuestionWindowForNewPlaying.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
        // The order matters: tutorial flags, the local save data and the user ID, then the
        // downloaded data are all reset before registration. DeleteSystemData sets UserId back to
        // "0", so FirstPlaySequence starts a fresh player.
        GameParameterManegerScript.instance.ClearTutorialFlgALL();
        DeleteSystemData();
        DownloadManagerScript.instance.DeleteDownloadData();

        StartCoroutine(FirstPlaySequence());
    }

    /// <summary>
    /// 新規プレイキャンセル
    /// </summary>
    public void OnCancelQuestionWindowForNewPlaying()
    {
        QuestionWindowForNewPlaying.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);
    }

    /// <summary>
    /// プレイヤーID引き継ぎウインドウを閉じる
    /// </summary>
    public void OnCloseTakeOverWindow()
    {
        inputTakeOverWindow.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);

    }

    /// <summary>
    /// 引継ぎ成功
    /// </summary>
    public void OnOkSuccessTakeOver()
    {
        // Closes every take-over window; that helper plays its own cancel sound before the OK
        // sound below.
        OnCloseAllTakeOverWindow();
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
    }

    /// <summary>
    /// 引継ぎ失敗
    /// </summary>
    public void OnOkFailedTakeOver()
    {
        FailedTakeOverWindow.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
    }

    /// <summary>
    /// 引継ぎ確認OK
    /// </summary>
    public void OnOKCheckSuccessTakeOver()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);

        // Confirmed by the player, so the take-over now replaces the player on this device.
        StartCoroutine(TakeOverSequence());

    }

    /// <summary>
    /// 引継ぎ確認キャンセル
    /// </summary>
    public void OnCancelCheckSuccessTakeOver()
    {
        CheckTakeOverWindow.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);

    }


    /// <summary>
    /// プレイヤーID引き継ぎウインドウを全て閉じる
    /// </summary>
    private void OnCloseAllTakeOverWindow()
    {
        inputTakeOverWindow.SetActive(false);
        SuccessTakeOverWindow.SetActive(false);
        FailedTakeOverWindow.SetActive(false);
        CheckTakeOverWindow.SetActive(false);
        // Every take-over window is switched off, so this can be called whichever of them is open.
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);
    }

    /// <summary>
    /// ダウンロードデータの削除ボタン
    /// </summary>
    private void OnDeleteDownLoadDataButton()
    {
        // Only opens the confirmation; the data is deleted in
        // OnOKForQuestionWindowDeleteDownLoadData.
        QuestionWindowDeleteDownLoadData.SetActive(true);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
    }

    public void OnOKForQuestionWindowDeleteDownLoadData()
    {

        // Removes the downloaded data without changing the first-download flag here.
        DownloadManagerScript.instance.DeleteDownloadData();
        QuestionWindowDeleteDownLoadData.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc035], 1);
    }
    public void OnCancelForQuestionWindowDeleteDownLoadData()
    {

        QuestionWindowDeleteDownLoadData.SetActive(false);
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);
    }

    /// <summary>
    /// Returns true only when UserId is exactly "0", the value DeleteSystemData writes; any other
    /// ID, including an empty string, counts as an existing player.
    /// </summary>
    private bool isEnableFirstPlay()
    {
        // Equals is called on UserId itself, so UserId must not be null here.
        if (GameParameterManegerScript.instance.UserId.Equals("0"))
        {
            return true;
        }

        return false;
    }

    //ログインシークエンス
    private IEnumerator LoginSequence()
    {
        // Logs in an existing player and loads player, status, item, config and play data in one
        // request. Only when all five parse does it go on to receipts and the rule check.
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("get_player", "1");
        param.Add("get_playerstatus", "1");
        param.Add("get_itemlist", "1");
        param.Add("get_config", "1");
        param.Add("get_playdata", "1");
        //HTTP アクセス スタート
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckLogin,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        // Waits for the CheckLogin reply before reading it.
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }

        // A null response ends the coroutine with no window or scene change, leaving the title
        // screen as it was.
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

    
        if(json !=null)
        {
            //プレイヤーデータ
            JSONObject player_data = json.GetField("player_data");
            //プレイヤーステータスデータ
            JSONObject playerstatus_data = json.GetField("playerstatus_data");
            //持ってるアイテム一覧
            JSONObject item_list = json.GetField("item_list");
            //系課amネタ
            JSONObject config_list = json.GetField("config_list");
            //新規ユーザーならば
            JSONObject createnewplayer = json.GetField("createnewplayer");

            // The && chain stops at the first setter that returns false; for example, if
            // CreateItemList fails, the config and play data are not applied and the else branch
            // runs.
            if (GameParameterManegerScript.instance.SetPlayerDataFromJson(player_data) &&
                GameParameterManegerScript.instance.SetPlayerStatusDataFromJson(playerstatus_data, false) &&
                GameParameterManegerScript.instance.CreateItemList(item_list) &&
                GameParameterManegerScript.instance.SetConfigDataFromJson(config_list) &&
                GameParameterManegerScript.instance.SetCharcterDataFromJson(json.GetField("play_data")))
            {




                //レシートの送信ができれば
                yield return StartCoroutine(BillingManagerScript.instance.SendReceiptToServerALLCheck());
                // Pending purchase receipts are sent and awaited before the rule check begins; the
                // rule check is started as a separate coroutine and this one ends.
                StartCoroutine(RuleCheckSequence());
                yield break;


            }
            else
            {
                //新規ユーザー
                if (createnewplayer != null)
                {
                    // If the login data is incomplete but the server flags the player as new, the
                    // player is offered a full reset and fresh start. Otherwise nothing further
                    // happens.
                    QuestionWindowForNewPlaying.SetActive(true);
                    Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
                    yield break;
                }
            }

        }
    }

    /// <summary>
    /// Asks whether the terms of use must be shown. A non-zero state opens the terms window; zero
    /// goes straight to CheckPlayerSequence; a null response or missing state stops the chain.
    /// </summary>
    private IEnumerator RuleCheckSequence()
    {
        // Waits until any earlier request on the shared manager has finished, because this
        // coroutine is started right after other network steps.
        while(HttpAccessApiManagerScript.instance.AccessCheck()!=true)
        {
            yield return null;
        }

        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        // The agreement type is sent as its integer value in string form.
        param.Add("type", ((int)AgreementType.TERMS_OF_USE).ToString());
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckAgreement,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {
            //表示するかいなか
            JSONObject state = json.GetField("state");

            // Any non-zero state, not just 1, shows the terms window.
            if (state != null)
            {
                //1で表示
                if ((int)state.n != 0)
                {
                    StartCoroutine(RuleViewSequence());
                }
                else
                {
                    StartCoroutine(CheckPlayerSequence());
                }
            }
        }


    }


    //表示ルール確認
    private IEnumerator RuleViewSequence()
    {
        // Fetches the terms text and shows it. The flow only continues when the player presses
        // Agree or Not Agree.
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("type", ((int)AgreementType.TERMS_OF_USE).ToString());

        //HTTP アクセス スタート
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.StartAgreement,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {

            //ルール
            JSONObject list = json.GetField("agreement_list");

            // Stays empty unless all three fields are present, in which case the window opens with
            // a blank label and RuleVersion keeps its previous value.
            string ruleTexts = string.Empty;

            if (list != null)
            {
                //バージョン
                JSONObject ver = list.GetField("ver");
                //本文
                JSONObject document = list.GetField("document");
                //同意状態
                JSONObject user_check = list.GetField("user_check");

                // user_check is required to be present, but its value is not used.
                if (ver != null && document != null && user_check != null)
                {
                    // Stored so RuleAgreementSequence can report which version was agreed to.
                    RuleVersion = ver.str;
                    //ルールの文字列連結
                    ruleTexts += document.str + "\n\n";

                }

                //ルールのラベル更新
                agreementLabel.text = ruleTexts;

                // The window is shown whenever agreement_list exists, even if its fields were
                // incomplete.
                agreementWindow.SetActive(true);
                // Called after activation so the scroll view is measured with the new text.
                agreementScrollView.ResetPosition();
                Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
            }
        }

    }

    /// <summary>
    /// Records the ConsentAgreement tutorial step, then sends SetAgreement with the stored version.
    /// Any non-null reply continues to CheckPlayerSequence.
    /// </summary>
    private IEnumerator RuleAgreementSequence()
    {
        // Awaited before SetAgreement, and followed by an idle check, so the two requests never
        // overlap on the shared manager.
        yield return StartCoroutine(TutorialUtility.TutorialProgressSequence(GameManager.TutorialProgressState.ConsentAgreement));

        while (HttpAccessApiManagerScript.instance.AccessCheck() != true)
        {
            yield return null;
        }

        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("type", ((int)AgreementType.TERMS_OF_USE).ToString());
        // If RuleVersion was never filled by RuleViewSequence, an empty string is sent here.
        param.Add("ver", RuleVersion);
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.SetAgreement,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }


        // The reply's contents are ignored; only a null result stops the flow.
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {



            //うまくいったらプレイヤーチェックへ
            StartCoroutine(CheckPlayerSequence());


        }

    }


    /// <summary>
    /// Sends the device model, OS type and OS version, reloads player, status and config data, and
    /// then either asks about the first download or starts it straight away.
    /// </summary>
    public IEnumerator CheckPlayerSequence()
    {
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        //機種名
        param.Add("model", GameParameterManegerScript.instance.DeviceModelName);
        //OSタイプ
        param.Add("os", ((int)OSType.ANDROID).ToString());
        //OSバージョン
        param.Add("os_ver", GameParameterManegerScript.instance.OSName);
        // Unlike LoginSequence, items and play data are not requested here.
        param.Add("get_player", "1");
        param.Add("get_playerstatus", "1");
        param.Add("get_config", "1");

        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.CheckPlayer,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }

        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {
            //プレイヤーデータ
            JSONObject player_data = json.GetField("player_data");
            //プレイヤーステータスデータ
            JSONObject playerstatus_data = json.GetField("playerstatus_data");
            //系課amネタ
            JSONObject config_list = json.GetField("config_list");

            // Any setter returning false stops the chain here with no window or scene change.
            if (GameParameterManegerScript.instance.SetPlayerDataFromJson(player_data) &&
                GameParameterManegerScript.instance.SetPlayerStatusDataFromJson(playerstatus_data, false) &&
                GameParameterManegerScript.instance.SetConfigDataFromJson(config_list))
            {
                //最初のダウンロードをしていなかったら
                if (GameParameterManegerScript.instance.CheckFirstDLFlg() == false)
                {
                    // Shown when the first-download flag is not yet set; the player's OK then
                    // starts DownLoadSequence, and Cancel leaves the title screen as it is.
                    QuestionWindowFirstDownLoad.SetActive(true);
                    Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);
                }
                //DLしたら
                else
                {
                    // Once the first download has been done, the base pack step runs without
                    // asking.
                    StartCoroutine(DownLoadSequence());
                }
            }
        }
    }


    /// <summary>
    /// Downloads the base pack, lets the adventure engine finish its boot loading, sets the
    /// first-download flag, and moves to the next scene. Each stage is awaited in this order.
    /// </summary>
    public IEnumerator DownLoadSequence()
    {

        // Records the FirstDownLoadStart tutorial step before any download begins.
        yield return StartCoroutine(TutorialUtility.TutorialProgressSequence(GameManager.TutorialProgressState.FirstDownLoadStart));

        // Ensures the tutorial request has finished before the download uses the network.
        while (HttpAccessApiManagerScript.instance.AccessCheck() != true)
        {
            yield return null;
        }

        // Awaited, so the engine start below only begins after the base pack download coroutine
        // ends.
        yield return StartCoroutine(DownloadManagerScript.instance.StartBasePackDownLoad());

        // Kept open across the engine boot, which can take several frames, and closed after it.
        SystemWindowManagerScript.instance.OpenNetworkIndicator();
        //アドベンチャーのエンジンが作られてたら
        if (TextAdvManagerScript.instance.AdvEngine != null && TextAdvManagerScript.instance.AdvEngineStarter != null)
        {
            // Enabling the starter triggers the engine's boot; the frame yield that follows gives
            // it a chance to begin before IsWaitBootLoading is polled.
            TextAdvManagerScript.instance.AdvEngineStarter.enabled = true;

            yield return 0;

            //初回ダウンロード処理待ち
            while (TextAdvManagerScript.instance.AdvEngine.IsWaitBootLoading)
            {
                yield return 0;
            }

            // The starter's whole GameObject is destroyed once boot loading ends, so this block
            // runs only while the starter still exists.
            Destroy(TextAdvManagerScript.instance.AdvEngineStarter.gameObject);
        }

        SystemWindowManagerScript.instance.CloseNetworkIndicator();
        //一個も処置をしていなかったら
        if (GameParameterManegerScript.instance.CheckFirstDLFlg() == false)
        {
            // Set only after the download and boot finish, so an interruption earlier leaves the
            // flag unset and the prompt will appear again next time.
            GameParameterManegerScript.instance.SetFirstDLFlg();
        }
        // Runs even if the adventure engine or its starter was missing and the boot block was
        // skipped.
        StartTutorialScenario();

    }

    //初回起動チェック
    private IEnumerator FirstPlaySequence()
    {
        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        //機種名
        param.Add("model", GameParameterManegerScript.instance.DeviceModelName);
        //OSタイプ
        param.Add("os", ((int)OSType.ANDROID).ToString());
        //OSバージョン
        param.Add("os_ver", GameParameterManegerScript.instance.OSName);

        // Registers a new player with the device details. Only a reply containing player_id
        // continues to the rule check.
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.SetNewplayer,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {
            //プレイヤー作成API帰ってきたら
            JSONObject player_id = json.GetField("player_id");
            // Without player_id, UserId stays "0", so the next Start press tries registration
            // again.
            if (player_id != null)
            {
                // Stored before SendUserID so the tracking call and every later request use the
                // new ID.
                GameParameterManegerScript.instance.UserId = player_id.str;
                TrackingSystemManagerScript.SendUserID();


                StartCoroutine(RuleCheckSequence());
            }

        }

    }


    /// <summary>
    /// Posts the entered password to take over a player. On a non-null reply it wipes local data,
    /// stores the returned ID and name, and marks all tutorial flags as done; a null reply shows
    /// the failure window.
    /// </summary>
    private IEnumerator TakeOverSequence()
    {
        //HTTP アクセス スタート
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        //自端末と共有出来る端末から引き継ぐ 
        param.Add("action", "1");
        // The raw input value is sent as is; an empty field is sent as an empty string.
        param.Add("login_password", inputTakeOver.value);
        HttpAccessApiManagerScript.instance.HttpAccessStart(GameManager.HTTPAccessType.ProcessChangePlayer,
                                                              param,
                                                              GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!(HttpAccessApiManagerScript.instance.AccessCheck() == true))
        {
            yield return 0;
        }

        // A null reply is treated as failure, whatever the cause.
        JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();

        if (json != null)
        {




            //引き継いだのでセーブデータを削除する。
            DeleteSystemData();

            // DeleteSystemData above sets UserId to "0", so it must run before the new ID is
            // assigned; reversing the order would leave the device with no player.
            JSONObject player_id = json.GetField("player_id");
            JSONObject name = json.GetField("name");

            // If the reply lacks player_id, UserId stays "0" after the wipe.
            if (player_id != null)
            {
                GameParameterManegerScript.instance.UserId = player_id.str;
                TrackingSystemManagerScript.SendUserID();
            }

            // The handle name is only overwritten when the reply includes it.
            if (name != null)
            {
                GameParameterManegerScript.instance.HandleName = name.str;
            }

            CheckTakeOverWindow.SetActive(false);
            SuccessTakeOverWindow.SetActive(true);
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc050], 1);

            // Marks every tutorial as done, so StartTutorialScenario will send the taken-over
            // player to the continuous-login scene rather than the scenario.
            GameParameterManegerScript.instance.SetTutorialFlgALL();

        }
        else
        {
            // Hides both the success and confirmation windows so that only the failure window
            // remains open.
            Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEType.wc060], 1);
            SuccessTakeOverWindow.SetActive(false);
            CheckTakeOverWindow.SetActive(false);
            FailedTakeOverWindow.SetActive(true);

        }
    }

    /// <summary>
    /// Picks the next scene from the TutorialScenario flag: the scenario scene while it is unset,
    /// otherwise the continuous-login scene.
    /// </summary>
    private void StartTutorialScenario()
    {
        //チュートリアルシナリオ行ってないならば
        if (GameParameterManegerScript.instance.CheckTutorialFlg(GameManager.TutorialFlgType.TutorialScenario) == false)
        {
            // The scene is given by its enum name as a string.
            SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ScenarioMode.ToString());
            //なっていたらログインボーナスシーン
        }
        else
        {
                SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
        }
    }

    /// <summary>
    /// Clears the adventure engine's system save, gallery, all save slots and config, then every
    /// PlayerPrefs key. Finally it sets UserId to "0", which makes isEnableFirstPlay return true.
    /// </summary>
    private void DeleteSystemData()
    {
        //セーブデータを削除する。
        TextAdvManagerScript.instance.AdvEngine.SystemSaveData.Delete();
        TextAdvManagerScript.instance.AdvEngine.SystemSaveData.GalleryData.AllClear();
        TextAdvManagerScript.instance.AdvEngine.SaveManager.DeleteAllSaveData();
        TextAdvManagerScript.instance.AdvEngine.Config.InitDefaultAll();

        // Removes all PlayerPrefs keys, not only those written by this scene.
        PlayerPrefs.DeleteAll();

        // Assigned after DeleteAll so the reset ID is not affected by the PlayerPrefs wipe.
        GameManager.GameParameterManegerScript.instance.UserId = "0";

    }

    /// <summary>
    /// Loads a JSON list of dated backgrounds and shows the first entry whose download version is
    /// satisfied and whose date window contains the current time.
    /// </summary>
    private IEnumerator ToggleBackGroundBirthDay()
    {
        // Captured once before the load, so the date check uses the time the coroutine started.
        DateTime nowDate = DateTime.Now;

        // Uses the shared loader; the texture load below must wait until this JSON load is read.
        resourceLoadForWWW.Load(defineManagerScript.BirthDayTitleBackGroundResourcePath);

        while (resourceLoadForWWW.IsAccess == true)
        {
            yield return 0;
        }

        // The JSON is built from the loader's text once IsAccess turns false.
        JSONObject json = new JSONObject(resourceLoadForWWW.GetJsonText());

        if (json != null)
        {
            JSONObject jsonBirthDayList = json.GetField("birthday_list");

            if (jsonBirthDayList != null)
            {
                for (int count = 0; count < jsonBirthDayList.Count; count++)
                {
                    JSONObject jsonBirthDayInfo = jsonBirthDayList[count];

                    JSONObject jsonDownLoadVer = jsonBirthDayInfo.GetField("dlc_ver");

                    // A plain string comparison. With DLVersion "2.0" and dlc_ver "1.5", compState
                    // is positive and the entry is eligible; with DLVersion "1.0" it is negative
                    // and the entry is skipped.
                    int compState = GameParameterManegerScript.instance.DLVersion.CompareTo(jsonDownLoadVer.str);

                    //ダウンロードしたバージョンデータより大きい
                    if (0 <= compState)
                    {

                        JSONObject jsonShowStartDate = jsonBirthDayInfo.GetField("show_start_date");
                        JSONObject jsonShowEndDate = jsonBirthDayInfo.GetField("show_end_date");

                        // Parsed with the current culture, and a missing or malformed date throws
                        // here, ending the coroutine.
                        DateTime dateShowStart = DateTime.Parse(jsonShowStartDate.str);
                        DateTime dateShowEnd = DateTime.Parse(jsonShowEndDate.str);

                        // Both bounds are exclusive: a time exactly equal to show_start_date or
                        // show_end_date does not match.
                        if (nowDate.CompareTo(dateShowStart) > 0 && nowDate.CompareTo(dateShowEnd) < 0)
                        {
                            // The default background is switched off before the texture arrives,
                            // so the change object is shown even if the load fails.
                            objBackGroundDefault.SetActive(false);
                            objBackGroundChange.SetActive(true);

                            // The file name is passed straight to the shared loader, and the
                            // coroutine waits for the texture before stopping.
                            yield return StartCoroutine(LoadTextureBackGround(jsonBirthDayInfo.GetField("file_name").str,
                                                          objBackGroundChange.GetComponent<UITexture>()));
                            // Stops at the first match, so when date windows overlap the earlier
                            // list entry wins.
                            break;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Loads a texture through the shared loader and applies it, with its pixel size, to the given
    /// UITexture. A null texture leaves the widget unchanged.
    /// </summary>
    private IEnumerator LoadTextureBackGround(string filePath, UITexture uiTexBackGround)
    {
        // Reuses resourceLoadForWWW, so this must not run while another load is still pending.
        resourceLoadForWWW.Load(filePath);

        while (resourceLoadForWWW.IsAccess == true)
        {
            yield return 0;
        }

        // The texture is read only after IsAccess reports the load has finished.
        Texture2D tex2dItem = resourceLoadForWWW.GetTexture2D();

        if (tex2dItem != null)
        {
            uiTexBackGround.mainTexture = tex2dItem;
            // The widget is resized to the texture's pixel size, for example 1136 by 640, so the
            // image is shown at its native size.
            uiTexBackGround.width = tex2dItem.width;
            uiTexBackGround.height = tex2dItem.height;
        }
    }
}
