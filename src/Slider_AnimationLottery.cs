/*
 * Runs a lottery reveal in one of two ways. PlayAnimation starts an Animator sequence that Update
 * advances as a state machine: state 0 waits for a drag of 100 units, state 1 waits about a second
 * and then calls MiniGameManager.PlayLottery, and states 100 and 101 alternate rotate and reject
 * clips, one ball for each entry in MinigameRewardList, logging each ball to the history row. Play
 * instead chains iTween callbacks: box spins, ball drop, slide, then fade. Both paths end in
 * CompleteFade, which sends the stored callback and hides the object.
 */
using UnityEngine;
using System.Collections;
using MinigameManager;

[RequireComponent(typeof(Animator))]
public class AnimationLottery : MonoBehaviour
{
    //ボールのランク
    enum Rank
    {
        Blue,
        Silver,
        Gold,
        Rainbow,
        /// <summary>
        /// Blue to Rainbow are 0 to 3, the integers Play's switch compares against; Max (4) matches
        /// no case there.
        /// </summary>
        Max,
    }

	//プレイジェスチャー判定に必要なX距離
	private const float PLAY_GESTURE_RANGE = 100.0f;

	public GameObject box;
	public Transform boxTransform;
	public Transform ball_Start_Pos;
	public Transform ball_Landing_Pos;
	public Transform ball_End_Pos;
	public GameObject ball_Blue;
	public GameObject ball_Silver;
	public GameObject ball_Gold;
	public GameObject ball_Rainbow;
	public UIWidget fadeWidget;
	public SpriteRenderer fadeRenderer;
	public ParticleSystem particle_Silver;
	public ParticleSystem particle_Gold;
	
	/// <summary>
	/// Set in Play and read later by PlayFade to choose particles.
	/// </summary>
	private int				rank;
	/// <summary>
	/// Counts finished box spins: the first completion queues another full turn, and the second
	/// queues a half turn and then the ball drop.
	/// </summary>
	private int				rotateCount;
	private GameObject		ballObj;
	private bool			isFade = false;
	private Hashtable 		tweenBox;
	private Hashtable 		tweenBall;
	private Hashtable 		tweenFade;
	private string 			callBack;
	private GameObject 		target;
	
	////////////////////////////////////////////////
    // 20160830 演出変更対応

    /// <summary>ボールの画像</summary>
    [SerializeField]
    private UISprite ballSprite;

    /// <summary>取得履歴UIのルート</summary>
    [SerializeField]
    private GameObject historyRoot;

    /// <summary>過去に取得したルートUI</summary>
    [SerializeField]
    private UISprite[] historyBallSprite;

    /// <summary>UI用アトラス1</summary>
    [SerializeField]
    private UIAtlas ui1Atlas;

    /// <summary>UI用アトラス2</summary>
    [SerializeField]
    private UIAtlas ui2Atlas;

    /// <summary>
    /// Assigned only in PlayAnimation, and states 100 and 101 use it, so PlayAnimation must run
    /// before Update reaches those states.
    /// </summary>
    private Animator animator;

    /// <summary>
    /// Indexed by a rank clamped to 0–3; the sprite at index 3 is taken from ui2Atlas and the
    /// others from ui1Atlas.
    /// </summary>
    private readonly string[] BALL_SPRITE_NAME = new string[] { "ui_minigame_g_02", "ui_minigame_g_01", "ui_minigame_g_00", "ui_minigame_g_02b" };

    /// <summary>現在のステート</summary>
    private int state = 0;

    /// <summary>再生中のアニメーション名</summary>
    private string animationName = string.Empty;

    /// <summary>待機のカウンタ</summary>
    private int waitCount = 0;

    /// <summary>ボールの上限数</summary>
    private int ballCount = 0;

    private InputMgr inputMgr_;

    /// <summary>
    /// Fetches InputMgr from the same GameObject on first use and caches it for later calls.
    /// </summary>
    private InputMgr inputMgr {
        get{
                if (inputMgr_ != null) {
                    return inputMgr_;
                } else {
                    return inputMgr_ = GetComponent<InputMgr> ();
                }
            }
    }
    private bool AnimationStart = false;
    /// <summary>
    /// 開始時の座標
    /// </summary>
    private Vector3 startPos = Vector3.zero;
    // 正しいスワイプをしたかどうか
    private bool CorrctTouchHandle = true;

    [SerializeField]
    private GameObject LotteryAnnounce;

    /// <summary>
    /// アニメーション開始イベント
    /// </summary>
    void Start()
    {
		// History slots and their root start hidden, and ShowHistory reveals them one at a time.
		foreach(UISprite history in historyBallSprite)
		{
			history.gameObject.SetActive (false);
		}

		historyRoot.SetActive (false);
    }

    /// <summary>
    /// 更新関数
    /// </summary>
    void Update()
    {
        // ステートによって何かをさせる
        if (state == 0)
        {
            //ジェスチャー判定のべスト
            if (inputMgr.CheckBegin())
            {
                // The press position is the reference for the drag distance, and each new press
                // replaces it.
                startPos = inputMgr.GetPos();
            }

            //ジェスチャー判定のムーブ
            if (inputMgr.CheckMoved() && CorrctTouchHandle)
            {
                Vector3 endPos = inputMgr.GetPos();
                // Only the distance counts, not the direction: a drag from (0,0) to (60,80) has a
                // magnitude of 100, which is enough to start the sequence.
                Vector3 velocity = startPos - endPos;

                //移動量が再生範囲を超えていたらホーム画面再生へ
                if (velocity.magnitude >= PLAY_GESTURE_RANGE)
                {
                    // ステートを進行する
                    state = 1;

                    // カウンタを初期化する
                    waitCount = 0;

                    // 効果音を追加する
                    Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[0], 1);

                    LotteryAnnounce.SetActive(false);

                    AnimationStart = true;
                }
            }
        }
        else if (state == 1)
        {
            // The count is raised before the comparison, so at 60 fps the wait ends on the 61st
            // frame; if targetFrameRate is -1 (Unity's "no target" value), the first frame already
            // passes.
            if ((waitCount += 1) > (Application.targetFrameRate * 1))
            {
                // The state changes right after this call, so PlayLottery is called only once.
                SingletonMonoBehaviourScript<MiniGameManager>.instance.PlayLottery();

                // ステートを設定
                state = 100;
            }
        }
        else if (state == 100)
        {
            // アニメーション中でないならば
            {
                // Waits until the clip named in animationName is the current one and has played
                // through once (normalizedTime ≥ 1).
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

                // 終了しているならば
                if (info.IsName(animationName))
                {
                    AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

                    if (stateInfo.normalizedTime >= 1.0f)
                    {
                        // 回転どころかボールもないので、再生しない
                        if(ballCount > 0)
                        {
                            // 効果音を追加する
                            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[23], 1);
                        }

                        // After a rotate clip, reject_ball plays and state 101 waits for it to
                        // finish; the sound effect is skipped while ballCount is 0.
                        animationName = "reject_ball";

                        animator.Play(animationName, 0, 0.0f);

                        state = 101;
                    }
                }
            }

            // タップしていたら
            if (inputMgr.CheckEnded())
            {
                // アニメーションをスキップする
                SkipAnimation();

                // 待機状態へ
                state = 102;
            }
        }
        else if (state == 101)
        {
            // タップしていたら
            if (inputMgr.CheckEnded())
            {
                // ステートをスキップにする
                SkipAnimation();

                // 待機状態へ
                state = 102;

                // Returning right after the skip keeps the rest of this branch from acting in the
                // same frame.
                return;
            }

            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            // 終了しているならば
            if (info.IsName(animationName))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    // Tests whether another ball follows this one: with 3 rewards, ballCount 0 and
                    // 1 loop back to chain_rotate, and ballCount 2 goes to the final loop clip.
                    if ((ballCount + 1) < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Count)
                    {
                        // The ball just rejected is logged at its own index before the counter
                        // moves on.
                        ShowHistory(
                            ballCount,
                            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[ballCount ].rank
                        );

                        // The pre-increment moves to the next reward and shows its rank on the
                        // main ball.
                        ChangeBallSprite(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[++ballCount].rank);

                        animationName = "chain_rotate";

                        // Back to state 100, which waits for chain_rotate to end and then plays
                        // reject_ball again.
                        state = 100;
                    }
                    else
                    {
                        animationName = "loop";

                        // Last ball: particles for its rank, then the fade whose completion calls
                        // CompleteFade.
                        PlayParticle(
                            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[ballCount].rank
                        );

                        isFade = true;

                        iTween.FadeTo(fadeWidget.gameObject, tweenFade);

                        state = 102;
                    }

                    // Runs for both branches: chain_rotate when more balls remain, loop for the
                    // last one.
                    animator.Play(animationName, 0, 0.0f);
                }
            }
        }
        else if (state == 102)
        {
            // In state 102 the widget colour follows the renderer material that iTween is fading.
            fadeWidget.color = fadeRenderer.material.color;
        }
    }

    /// <summary>
    /// ルーレット再生
    /// </summary>
    public void PlayAnimation(string functionName, GameObject targetObject)
    {
        callBack = functionName;
        target = targetObject;

        animator = GetComponent<Animator>();

        // ボールの数を初期化する
        ballCount = 0;

        // Index 0 is read without a check, so the reward list must hold at least one entry.
        ChangeBallSprite(SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[ballCount].rank);

        // Uses the same fade settings as Play; iTween calls CompleteFade by name when the fade
        // finishes.
        tweenFade = new Hashtable();
        tweenFade.Add("alpha", 1f);
        tweenFade.Add("time", 1.0f);
        tweenFade.Add("delay", 0.2f);
        tweenFade.Add("oncomplete", "CompleteFade");
        tweenFade.Add("oncompletetarget", gameObject);

        // Both fade targets start transparent, so the later FadeTo fades them in from zero.
        fadeWidget.color = new Color(1, 1, 1, 0.0f);
        fadeRenderer.material.color = new Color(1, 1, 1, 0.0f);

        animationName = "first_rotate";

        animator.Play(animationName, 0, 0.0f);

        // 効果音を追加する
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[22], 1);
    }

    /// <summary>ボールのスプライトを変更する</summary>
    private void ChangeBallSprite(int ballRank)
    {
        // 範囲内に収める
        ballRank = Mathf.Clamp(ballRank, 0, 3);

        // スプライト
        ballSprite.spriteName = BALL_SPRITE_NAME[ballRank];

        // 世界王のボール
        if(ballRank == 3)
        {
            // Because of the clamp, a rank of 5 shows the index-3 sprite from ui2Atlas and a rank
            // of -1 shows index 0 from ui1Atlas.
            ballSprite.atlas = ui2Atlas;
        }
        else
        {
            ballSprite.atlas = ui1Atlas;
        }
    }

    /// <summary>パーティクルの再生</summary>
    private void PlayParticle(int ballRank)
    {
        // Rank 1 plays silver; ranks 2 and 3 share gold; rank 0 and any rank outside 0–3 play
        // none, since this method does not clamp.
        if(ballRank == 1)
        {
            particle_Silver.gameObject.SetActive(true);
            particle_Silver.Play();
        }
        else if((ballRank >= 2) && (ballRank <= 3))
        {
            particle_Gold.gameObject.SetActive(true);
            particle_Gold.Play();
        }
    }


    /// <summary>
    /// 取得履歴を表示する
    /// </summary>
    /// <param name="ball">Ball.</param>
    /// <param name="ballRank">Ball rank.</param>
    private void ShowHistory(int ball, int ballRank)
    {
		// The root is shown the first time any history entry is added.
		if (!historyRoot.activeSelf) 
		{
			historyRoot.SetActive(true);
		}
		
        // Spriteの数を超えていなければ表示する
        if (ball < historyBallSprite.Length)
        {
            // The length check drops balls beyond the number of history slots instead of indexing
            // past the array.
            historyBallSprite[ball].gameObject.SetActive(true);

            // 範囲内に納めて表示する
            ballRank = Mathf.Clamp(ballRank, 0, 3);
            historyBallSprite[ball].spriteName = BALL_SPRITE_NAME[ballRank];

            // 世界王のボール
            if (ballRank == 3)
            {
                historyBallSprite[ball].atlas = ui2Atlas;
            }
            else
            {
                historyBallSprite[ball].atlas = ui1Atlas;
            }
        }
    }

    /// <summary>演出スキップ</summary>
    private void SkipAnimation()
    {
        // SE止める
        Utage.SoundManager.GetInstance().StopSeAll();

        // 履歴を表示
        for (int i = 0; i < SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Count - 1; i++)
        {
            // Every reward except the last is logged in order, and the last goes on the main ball,
            // which is where the step-by-step path also ends.
            ShowHistory(
                i,
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[i].rank
            );
        }
        // 最後のみ数字が違う
        {
            // Count - 1 below is the last reward, so an empty list throws here.
            int l_idx = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Count;

         ChangeBallSprite(
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[l_idx - 1].rank
        );

        // Jumps straight to the loop clip and starts the fade, so CompleteFade still fires as it
        // does in the normal path.
        animator.Play("loop", 0, 0.0f);

        PlayParticle(
            SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[l_idx - 1].rank
        );

        isFade = true;
        iTween.FadeTo (fadeWidget.gameObject, tweenFade);

        }
        
    }

    /// <summary>
    /// ルーレット再生
    /// </summary>
    /// <param name='str'>
    /// ルーレットの結果を受け取るオブジェクトのコールバック
    /// </param>
    /// <param name='obj'>
    /// ルーレットの結果を受け取るオブジェクト
    /// </param>
	public void Play(string str, GameObject obj)
	{
		gameObject.SetActive (true);

		// Resetting the box angle gives each run the same starting orientation.
		box.transform.eulerAngles = Vector3.zero;

		rotateCount = 0;
		
		//回転
		tweenBox = new Hashtable();
		tweenBox.Add("z", -360);
		tweenBox.Add("islocal", true);
		tweenBox.Add("time", 1.2f);
        tweenBox.Add("speed", 300f);
        tweenBox.Add("delay", 0.5f);
		tweenBox.Add("easetype", iTween.EaseType.easeOutQuad);
		tweenBox.Add("onstart", "StartRotateBox");
		tweenBox.Add("onstarttarget", gameObject);
		tweenBox.Add("oncomplete", "CompleteRotateBox");
		tweenBox.Add("oncompletetarget", gameObject);
		
		//取得したランク
		rank = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetItemRank;
		switch (rank){
		case (int)Rank.Blue:
			ballObj = ball_Blue;
			break;
		case (int)Rank.Silver:
			ballObj = ball_Silver;
			break;
		case (int)Rank.Gold:
			ballObj = ball_Gold;
			break;
		case (int)Rank.Rainbow:
			ballObj = ball_Rainbow;
			break;
		default:
			break;
		}
		// The ball starts at the start point, and the first tween carries it to the landing
		// point's x and y.
		ballObj.transform.localPosition = ball_Start_Pos.localPosition;
		tweenBall = new Hashtable();
		tweenBall.Add("x", ball_Landing_Pos.localPosition.x);
		tweenBall.Add("y", ball_Landing_Pos.localPosition.y);
		tweenBall.Add("islocal", true);
		tweenBall.Add("time", 0.5f);
		tweenBall.Add("speed", 600f);
		tweenBall.Add("easetype", iTween.EaseType.linear);
		tweenBall.Add("oncomplete", "CompleteFallBall");
		tweenBall.Add("oncompletetarget", gameObject);
		
		isFade = false;
		tweenFade = new Hashtable();
		tweenFade.Add("alpha", 1f);
		tweenFade.Add("time", 1.0f);
		tweenFade.Add("delay", 0.2f);
		tweenFade.Add("oncomplete", "CompleteFade");
		tweenFade.Add("oncompletetarget", gameObject);
		fadeWidget.color = new Color(1, 1, 1, 0.0f);
		fadeRenderer.material.color = new Color(1, 1, 1, 0.0f);
		
		callBack = str;
		target = obj;
		
		// Only the spin starts here; the ball and the fade follow through the oncomplete chain.
		iTween.RotateAdd (box, tweenBox);
	}
	
	/// <summary>
	/// iTween calls this through onstart, which only the first spin's table includes, so the sound
	/// plays once per Play.
	/// </summary>
	public void StartRotateBox()
	{
		//効果音を追加する
		Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[22], 1);
	}
	
	public void CompleteRotateBox()
	{
		// Clearing and rebuilding the table drops the first spin's delay and onstart.
		tweenBox.Clear();
		//1回目か2回目か
		if (rotateCount < 1) {
			// Turns so far: -360 on the first spin, another -360 here when rotateCount is 0, then
			// -180 when it is 1, for -900 degrees in all before the ball drops.
			tweenBox.Add ("z", -360);
			tweenBox.Add ("time", 1.2f);
			tweenBox.Add ("speed", 300f);
			tweenBox.Add ("oncomplete", "CompleteRotateBox");
		} else {
			tweenBox.Add ("z", -180);
			tweenBox.Add ("time", 0.8f);
			tweenBox.Add ("speed", 200f);
			tweenBox.Add ("oncomplete", "PlayFallBall");
		}
		tweenBox.Add("islocal", true);
		tweenBox.Add("easetype", iTween.EaseType.easeOutQuad);
		tweenBox.Add("oncompletetarget", gameObject);
		iTween.RotateAdd (box, tweenBox);
		// Incremented after queuing, so the first completion sees 0 and the second sees 1.
		rotateCount++;
	}

	public void PlayFallBall()
	{
		// The ball is shown only once the spinning is done.
		ballObj.SetActive (true);
		iTween.MoveTo (ballObj, tweenBall);
	}

	public void CompleteFallBall()
	{
		// The second leg gives only x, so the ball keeps its landing y as it slides to the end
		// point.
		tweenBall.Clear();
		tweenBall.Add("x", ball_End_Pos.localPosition.x);
		tweenBall.Add("islocal", true);
		tweenBall.Add("time", 0.4f);
		tweenBall.Add("speed", 300f);
		tweenBall.Add("easetype", iTween.EaseType.linear);
		tweenBall.Add("oncomplete", "PlayFade");
		tweenBall.Add("oncompletetarget", gameObject);
		iTween.MoveTo (ballObj, tweenBall);
	}
	
	public void PlayFade()
	{
		// Only silver and gold have particles here; blue and rainbow fade without them.
		switch (rank) {
		case (int)Rank.Silver:
			particle_Silver.gameObject.SetActive(true);
			particle_Silver.Play();
			break;
		case (int)Rank.Gold:
			particle_Gold.gameObject.SetActive(true);
			particle_Gold.Play();
			break;
		default:
			break;
		}
		
		isFade = true;
		iTween.FadeTo (fadeWidget.gameObject, tweenFade);
	}

	public void CompleteFade()
	{
		// The callback is sent before deactivation, and deactivating then runs OnDisable, which
		// hides the ball and particles and stops the tweens.
		target.SendMessage (callBack);
		gameObject.SetActive (false);
	}
	
	void OnDisable()
	{
		//残ったボールの消去
		if (ballObj != null && ballObj.activeSelf) {
			ballObj.SetActive(false);
		}
		
		if (particle_Silver.gameObject.activeSelf) {
			particle_Silver.gameObject.SetActive(false);
		}
		if (particle_Gold.gameObject.activeSelf) {
			particle_Gold.gameObject.SetActive(false);
		}
		
		// Stopping the tweens on disable keeps a pending oncomplete from restarting the chain
		// after the object is hidden.
		iTween.Stop(box, "RotateAdd");
		// ballObj is set only in Play, so it is null if only the Animator path has run.
		if (ballObj != null) {
			iTween.Stop(ballObj, "MoveTo");
		}
		iTween.Stop(fadeWidget.gameObject, "FadeTo");
	}
}
