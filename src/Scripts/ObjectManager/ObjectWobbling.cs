/*
 * Bobs an object up and down with a TweenPosition, moving between its starting local position and
 * a point moveOffset higher, after a random delay between minDelay and maxDelay. When the game
 * leaves play, the tween is disabled and isPause records that it must be re-enabled once play
 * returns.
 */
using UnityEngine;

public class ObjectWobbling : MonoBehaviour {

    public TweenPosition tween;

    /// <summary>
    /// 上下に動くときの移動量、　移動秒数
    /// </summary>
    public float moveOffset;
    public float duration = 1.0f;

    /// <summary>
    /// ランダムで~秒止める
    /// x <= seconds <= y
    /// </summary>
    public float minDelay;
    public float maxDelay;

    private Vector3 defaultPos;
    private bool isPause;

    private void Awake()
    {
        // Cached in Awake, before any tween moves the object, so later Init calls reuse the true
        // rest position.
        defaultPos = transform.localPosition;
        isPause = false;
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Tweenを動かしている間にActivateのOnOffが切り替わった時初期化する必要があるので
    /// TweenPositionの値を変動するときはまたこの関数を実行するようにする
    /// </summary>
    private void Init()
    {
        tween.enabled = true;
        tween.from = defaultPos;
        // z is forced to 0; e.g. defaultPos (10, 20, 5) with moveOffset 8 gives to = (10, 28, 0).
        tween.to = new Vector3(defaultPos.x, defaultPos.y + moveOffset, 0);
        tween.duration = duration;
        tween.delay = Random.Range(minDelay, maxDelay);
    }

    void Update()
    {
        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Pause)
        {
            if (!isPause)
            {
                isPause = true;
            }

            if (tween.enabled)
            {
                tween.enabled = false;
            }

            return;
        }

        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Start
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Clear
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.GameOver)
        {
            if (tween.enabled)
            {
                tween.enabled = false;
                // Unlike Pause, these states set isPause only if the tween was running, so
                // resuming restores exactly what was stopped.
                isPause = true;
            }

            return;
        }

        if (isPause)
        {
            isPause = false;

            if (!tween.enabled)
            {
                tween.enabled = true;
            }

            return;
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so Init is applied twice then, and a
        // fresh delay is drawn each time.
        Init();
    }

    private void OnDisable()
    {
        isPause = false;
        //TweenPositionのenabledをOFFにすると、
        //TweenPosition.PlayForwardに設定されたFrom to の位置に戻る
        tween.enabled = false;
    }
}
