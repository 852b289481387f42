/*
 * Plays the animated result screen for campaign-mode minigame runs, filling every label and sprite
 * from the shared player parameters. Init fills in the final values, picks sprite sets by clear
 * flag and reward rank, and then runs UpdateResultScene. UpdateResultScene reveals the counts one
 * group at a time, each spinning through random numbers before showing its real value. It then
 * animates the total score and opens the reward window if one is pending. The enumerators of the
 * running coroutines are kept in fields so that OnClickTouchSkipButton can stop them and jump
 * straight to the finished screen.
 */
using UnityEngine;
using System.Collections;

public class MinigameResultCampaign : MonoBehaviour
{
    /// <summary>
    /// Tint applied in Init to the coin, convert, fragment, score and total score labels; the rank
    /// and character score labels keep their own colour.
    /// </summary>
    [SerializeField]
    private Color labelColor;
    [SerializeField]
    private UITexture logoTexture;
    [SerializeField]
    private UISprite charaSprite;
    [SerializeField]
    private UILabel coinCountLabel;
    [SerializeField]
    private UILabel convertCountLabel;
    [SerializeField]
    private UILabel fragmentCountLabel;
    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private UILabel totalScoreLabel;
    [SerializeField]
    private UILabel totalScoreRankLabel;
    [SerializeField]
    private UILabel charaScoreLabel;
    [SerializeField]
    private UILabel charaScoreRankLabel;
    [SerializeField]
    private UISprite ballSprite;
    /// <summary>
    /// Together these two show the convert rate as an integer part and one decimal digit; Init
    /// swaps their sprite header to match the reward rank.
    /// </summary>
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript rateTenCount;
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript rateOneCount;
    [SerializeField]
    private UISprite rateXObject;
    [SerializeField]
    private UISprite ratePointObject;
    [SerializeField]
    private GameObject touchSkipButton;
    [SerializeField]
    private GameObject[] rankObjects;
    [SerializeField]
    private GameObject[] coinRateObjects;
    [SerializeField]
    private GameObject[] scoreRateObjects;
    /// <summary>
    /// Both pairs below are filled in Init with MiniGameUsePoint in the ten slot and 0 in the one
    /// slot.
    /// </summary>
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript pointRateTenCount;
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript pointRateOneCount;

    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript pointRateTenCount2;
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript pointRateOneCount2;


    /// <summary>
    /// Set once by the skip button; it makes the reveal loop skip its remaining steps and blocks a
    /// second skip from running.
    /// </summary>
    private bool isSkipFlag = false;

    /// <summary>
    /// The {0} placeholder is filled with CommonCampaignParameters.CampaignKey in
    /// LoadTextureCampaignLogo.
    /// </summary>
    readonly string CAMPAGIN_LOGO_TEXTURE_PATH = "/Resources/texture/ui_{0}_title.png";
    /// <summary>
    /// Indexed by casting MiniGameCharacterName to int, so the enum values in use must fall within
    /// these five entries.
    /// </summary>
    readonly string[] CHARA_SPRITE_NAME = new string[]{
        "ui_minigame_i_11",
        "ui_minigame_i_12",
        "ui_minigame_i_13",
        "ui_minigame_i_14",
        "ui_minigame_i_15"
    };

    /// <summary>
    /// Each coroutine is kept in a field because StopCoroutine needs the same enumerator instance
    /// that was passed to StartCoroutine.
    /// </summary>
    IEnumerator updateResultSceneCoroutine;
    IEnumerator updateCountSceneCoroutine;
    IEnumerator updateCountSceneCoroutine2;
    IEnumerator playSECoroutine;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Started by Scene_MinigameResultScript.Start in campaign mode; it completes only after the
    /// whole reveal sequence in UpdateResultScene has finished.
    /// </summary>
    public IEnumerator Init()
    {
        // The logo load is started without being awaited, so the texture may appear partway
        // through the reveal.
        StartCoroutine(LoadTextureCampaignLogo());

        // Reuses the scene's sticker display and passes CampaignRunPoint directly, with no server
        // request.
        SingletonMonoBehaviourScript<Scene_MinigameResultScript>.instance.SetFukubikiPoint(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.CampaignRunPoint);
        charaSprite.spriteName = CHARA_SPRITE_NAME[(int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName];
        coinCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetCoin.ToString();
        convertCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertPieces.ToString();
        fragmentCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetPieces.ToString();
        scoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore.ToString();
        totalScoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalScore.ToString();
        // Centred, presumably so the label stays aligned when its animation scales it.
        totalScoreLabel.pivot = UIWidget.Pivot.Center;
        totalScoreRankLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalRank.ToString();
        charaScoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScore.ToString();
        charaScoreRankLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScoreRank.ToString();

        coinCountLabel.color = labelColor;
        convertCountLabel.color = labelColor;
        fragmentCountLabel.color = labelColor;
        scoreLabel.color = labelColor;
        totalScoreLabel.color = labelColor;

        // A run that was not cleared hides the ball and uses the "p" number sprites. Otherwise the
        // rank of the first reward picks the ball and digit sprite set: rank 2 uses "n", rank 1
        // uses "o" and any other rank uses "p". This path needs MinigameRewardList to hold at
        // least one entry.
        if (!SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameClearFlag)
        {
            ballSprite.enabled = false;
            rateXObject.spriteName = "ui_std_number_p_10";
            ratePointObject.spriteName = "ui_std_number_p_11";
            rateTenCount.SpriteNameHeader = "ui_std_number_p_";
            rateOneCount.SpriteNameHeader = "ui_std_number_p_";
        }
        else if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[0].rank == 2)
        {
            ballSprite.spriteName = "ui_minigame_g_00";
            rateXObject.spriteName = "ui_std_number_n_10";
            ratePointObject.spriteName = "ui_std_number_n_11";
            rateTenCount.SpriteNameHeader = "ui_std_number_n_";
            rateOneCount.SpriteNameHeader = "ui_std_number_n_";
        }
        else if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[0].rank == 1)
        {
            ballSprite.spriteName = "ui_minigame_g_01";
            rateXObject.spriteName = "ui_std_number_o_10";
            ratePointObject.spriteName = "ui_std_number_o_11";
            rateTenCount.SpriteNameHeader = "ui_std_number_o_";
            rateOneCount.SpriteNameHeader = "ui_std_number_o_";

        }
        else
        {
            ballSprite.spriteName = "ui_minigame_g_02";
            rateXObject.spriteName = "ui_std_number_p_10";
            ratePointObject.spriteName = "ui_std_number_p_11";
            rateTenCount.SpriteNameHeader = "ui_std_number_p_";
            rateOneCount.SpriteNameHeader = "ui_std_number_p_";
        }

        // When the integer part of the rate has two or more digits, for example 12.3, the multiply
        // sign is moved to x = -50 to make room for the extra digit.
        if (((int)SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate).ToString().Length >= 2)
        {
            var tempPos = rateXObject.transform.localPosition;
            tempPos.x = -50;
            rateXObject.transform.localPosition = tempPos;
        }

        // Truncates the rate to one decimal place. For example, 2.57 becomes 25.7, which floors to
        // 25 and scales back to 2.5; the ten slot then gets 2 and the one slot gets (2.5 - 2) * 10
        // = 5.
        double rate_temp = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate * 10;
        double rate = System.Math.Floor(rate_temp);
        rate *= 0.1;
        rateTenCount.ValueForInt = (int)(rate);
        rateOneCount.ValueForInt = (int)((rate - System.Math.Floor(rate)) * 10);

        //	サポーター使用回数を仮で表示しておく

        pointRateTenCount.ValueForInt = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameUsePoint;
        // The use-point counter fills the same two pairs of digit objects in the same way.
        pointRateOneCount.ValueForInt = 0;

        pointRateTenCount2.ValueForInt = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameUsePoint;
        pointRateOneCount2.ValueForInt = 0;

        // The enumerator is stored before it is started so that the skip handler can stop this
        // exact instance.
        updateResultSceneCoroutine = UpdateResultScene();
        yield return StartCoroutine(updateResultSceneCoroutine);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Waits for the loader on this GameObject to become idle, requests the logo, waits again, and
    /// then applies the texture and its native size. A missing texture leaves the logo unchanged.
    /// </summary>
    IEnumerator LoadTextureCampaignLogo()
    {
        var resourceLoadForWWW = GetComponent<GameManager.ResourceLoadForWWWScript>();
        // Waiting first keeps this request from overlapping one already in flight on the same
        // loader.
        while (resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }

        var path = string.Format(CAMPAGIN_LOGO_TEXTURE_PATH, SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);
        resourceLoadForWWW.Load(path);
        while (resourceLoadForWWW.IsAccess)
        {
            yield return null;
        }

        var texture = resourceLoadForWWW.GetTexture2D();
        // The widget is resized to the texture's pixel size so the logo is not stretched.
        if (texture != null)
        {
            logoTexture.mainTexture = texture;
            logoTexture.width = texture.width;
            logoTexture.height = texture.height;
        }
    }

    /// <summary>
    /// Plays sound effect 22 after the given delay; the skip handler can stop it before it fires.
    /// </summary>
    IEnumerator WaitPlaySE(float time)
    {
        yield return new WaitForSeconds(time);
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[22], 1);
    }

    /// <summary>
    /// The background music starts after a delay and does not depend on the reveal having finished.
    /// </summary>
    IEnumerator WaitPlayBGM(float time)
    {
        yield return new WaitForSeconds(time);
        Utage.SoundManager.GetInstance().PlayBGM(GameManager.BGM_No.MyRoom);
    }

    /// <summary>
    /// Hides every result element, then reveals them in order: coin, convert, fragment, and the
    /// score together with the character score. After that it plays the total score animation,
    /// shows the total rank, and finally opens any pending reward window.
    /// </summary>
    IEnumerator UpdateResultScene()
    {
        // Every element is hidden here, after Init has already filled in its text, so nothing
        // shows before its own reveal step.
        SetActiveArray(rankObjects, false);
        SetActiveArray(coinRateObjects, false);
        SetActiveArray(scoreRateObjects, false);

        coinCountLabel.enabled = false;
        convertCountLabel.enabled = false;
        fragmentCountLabel.enabled = false;
        scoreLabel.enabled = false;
        totalScoreLabel.enabled = false;
        totalScoreRankLabel.enabled = false;

        charaScoreLabel.enabled = false;
        charaScoreRankLabel.enabled = false;


        // The fifth label is never reached as its own loop step; index 3 handles it together with
        // the score and then breaks out of the loop.
        UILabel[] labelList = new UILabel[5];
        labelList[0] = coinCountLabel;
        labelList[1] = convertCountLabel;
        labelList[2] = fragmentCountLabel;
        labelList[3] = scoreLabel;
        labelList[4] = charaScoreLabel;

        long[] numList = new long[5];
        numList[0] = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetCoin;
        numList[1] = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertPieces;
        numList[2] = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetPieces;
        numList[3] = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore;
        numList[4] = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScore;

        // The sound is scheduled one second after the reveal starts and runs alongside the first
        // count.
        playSECoroutine = WaitPlaySE(1f);
        StartCoroutine(playSECoroutine);

        for (int a = 0; a < labelList.Length; a++)
        {
            // Once a skip has happened, the remaining steps do nothing.
            if (isSkipFlag)
                continue;

            // Each group's decoration appears with its first count: the coin rate objects with
            // index 0, the rank objects with index 2 and the score rate objects with index 3.
            // Index 1 shows no extra objects.
            if (a == 0)
                SetActiveArray(coinRateObjects, true);
            else if (a == 2)
                SetActiveArray(rankObjects, true);
            else if (a == 3)
                SetActiveArray(scoreRateObjects, true);

            // The score and the character score spin together so that both finish at the same
            // moment.
            if (a == 3)
                updateCountSceneCoroutine = UpdateCountScene(labelList[3], numList[3], labelList[4], numList[4]);
            else
                updateCountSceneCoroutine = UpdateCountScene(labelList[a], numList[a]);

            yield return StartCoroutine(updateCountSceneCoroutine);

            // The character rank is only a static label, so it is switched on after the character
            // score has settled.
            if (a == 3)
            {

                charaScoreRankLabel.enabled = true;
                break;
            }
        }

        // Setting the trigger before enabling the label starts the entrance animation on the
        // label's first visible frame.
        var animator = totalScoreLabel.GetComponent<Animator>();
        animator.SetTrigger("in");
        totalScoreLabel.enabled = true;

        // The short wait comes before the first normalizedTime check, so the check reads the state
        // entered after the trigger.
        yield return new WaitForSeconds(0.1f);
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }

        totalScoreRankLabel.enabled = true;

        // The background music is started one second after this wait, two seconds after the total
        // rank appears.
        yield return new WaitForSeconds(1f);
        StartCoroutine(WaitPlayBGM(1f));

        // The reward window is awaited here, so the skip button stays active until the window's
        // coroutine finishes.
        if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData != null)
        {
            yield return StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData));
        }
        touchSkipButton.SetActive(false);
    }

    /// <summary>
    /// Shows the label or labels and, for about one second of frame time, writes a new random
    /// number in [10000, 999999) each frame. Both labels show the same random value. The real
    /// values replace them at the end. A second value is only used when label2 is non-null.
    /// </summary>
    IEnumerator UpdateCountScene(UILabel label, long num, UILabel label2 = null, long num2 = 0)
    {
        label.enabled = true;
        if (label2 != null)
        {
            label2.enabled = true;
        }

        int ram = 0;

        float time = 0;
        while (time < 1f)
        {
            time += Time.deltaTime;
            // Random.Range with int arguments excludes the maximum, so at most six digits appear
            // while spinning.
            ram = Random.Range(10000, 999999);
            label.text = ram.ToString();
            if (label2 != null)
            {
                label2.text = ram.ToString();
            }
            yield return null;
        }
        label.text = num.ToString();
        if (label2 != null)
        {
            label2.text = num2.ToString();
        }
    }

    /// <summary>
    /// Stops the stored coroutines and puts the screen straight into its final state: real texts,
    /// every label and decoration visible, total score animation on "loop", sound effects cut and
    /// background music scheduled. It then opens any pending reward window without waiting for it.
    /// </summary>
    public void OnClickTouchSkipButton()
    {
        // The flag makes the handler run only once, however many times the button is pressed.
        if (!isSkipFlag)
        {
            isSkipFlag = true;
            // All three enumerators are stopped, including the SE delay, so the reveal sound
            // cannot play after the skip.
            StopCoroutine(updateCountSceneCoroutine);
            StopCoroutine(updateResultSceneCoroutine);
            StopCoroutine(playSECoroutine);

            coinCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetCoin.ToString();
            convertCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertPieces.ToString();
            fragmentCountLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetPieces.ToString();
            scoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore.ToString();
            totalScoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalScore.ToString();
            totalScoreRankLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalRank.ToString();

            charaScoreLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScore.ToString();
            charaScoreRankLabel.text = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScoreRank.ToString();


            coinCountLabel.enabled = true;
            convertCountLabel.enabled = true;
            fragmentCountLabel.enabled = true;
            scoreLabel.enabled = true;
            totalScoreLabel.enabled = true;

            // Switches the total score animator straight to its looping state instead of replaying
            // the entrance animation.
            totalScoreLabel.GetComponent<Animator>().SetTrigger("loop");
            totalScoreLabel.enabled = true;
            totalScoreRankLabel.enabled = true;

            charaScoreLabel.enabled = true;
            charaScoreRankLabel.enabled = true;

            SetActiveArray(rankObjects, true);
            SetActiveArray(coinRateObjects, true);
            SetActiveArray(scoreRateObjects, true);

            // Clears any effect already playing before the delayed background music starts.
            Utage.SoundManager.GetInstance().StopSeAll();
            StartCoroutine(WaitPlayBGM(1f));

            // Unlike the normal reveal path, the reward window is started here but not awaited, so
            // the skip button is hidden immediately.
            if (SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData != null)
            {
                StartCoroutine(SingletonMonoBehaviourScript<GameManager.SystemWindowManagerScript>.instance.CoOpenWindowGetScenarioClearReward(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData));
            }
            touchSkipButton.SetActive(false);
        }
    }

    /// <summary>
    /// Calls SetActive on every element in order; the array and its elements must not be null.
    /// </summary>
    void SetActiveArray(GameObject[] objs, bool flag)
    {
        for (int a = 0; a < objs.Length; a++)
        {
            objs[a].SetActive(flag);
        }
    }
}
