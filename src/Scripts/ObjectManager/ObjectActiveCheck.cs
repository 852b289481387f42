/*
 * Each frame, pauses an object's sprite animation while the minigame is not in play and resumes it
 * during play. During play it also reads the object's horizontal position in the main camera's
 * viewport, where 0 is the left edge and 1 the right. It compares that position with the
 * thresholds to deactivate the object, hide its sprite or switch off its colliders.
 */
using UnityEngine;

public class ObjectActiveCheck : MonoBehaviour {

    public UISprite uiSprite;
    public Collider2D[] collider_2D;
    public UISpriteAnimation spriteAnimation;

    /// <summary>
    /// Effectの表示制御
    /// </summary>
    public float disableSpriteScreenPosLeft;
    public float disableSpriteScreenPosRight;

    /// <summary>
    /// Colliderの表示制御
    /// </summary>
    public float disableColliderScreenPosLeft;
    public float disableColliderScreenPosRight;

    /// <summary>
    /// Objectを画面外で消す
    /// </summary>
    public float deactiveScreenPos;

    private void Update()
    {
        // The state is read from the parameter manager every frame; a state matching neither this
        // check nor Play leaves everything as it is.
        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Pause
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Start
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Clear
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.GameOver)
        {
            if (spriteAnimation != null)
            {
                if (spriteAnimation.isPlaying)
                {
                    spriteAnimation.Pause();
                }
            }
            return;
        }

        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Play)
        {
            // Runs before the animation resumes, so an object deactivated by the screen check
            // still reaches the animation step this frame with its object already off.
            IsOutOfScreen();

            if (spriteAnimation != null)
            {
                if (!spriteAnimation.isPlaying)
                {
                    spriteAnimation.Play();
                }
            }
        }
    }

    /// <summary>
    /// Objectが画面外から出ていないかチェック
    /// </summary>
    private void IsOutOfScreen()
    {
        //スクリーン座標を0 ~ 1の値に正規化
        Vector3 screenPos = SingletonMonoBehaviourScript<MinigameManager.MiniGameManager>.instance.mainCamera.WorldToViewportPoint(transform.position);
        
        //画面から出た時にObjectを消す
        if (screenPos.x <= deactiveScreenPos && deactiveScreenPos < 0)
        {
            // Reached only when deactiveScreenPos is negative, so a zero or positive value turns
            // deactivation off; e.g. -0.2 hides an object whose viewport x is -0.25.
            gameObject.SetActive(false);
            return;
        }

        //EffectのActivateの制御
        if (screenPos.x <= disableSpriteScreenPosLeft || screenPos.x >= disableSpriteScreenPosRight)
        {
            // The sprite stays enabled only strictly between the two thresholds; e.g. left -0.1
            // and right 1.1 keep x = 0.5 shown but hide x = 1.1.
            if (uiSprite != null && uiSprite.enabled)
            {
                uiSprite.enabled = false;
            }
        }
        else
        {
            if (uiSprite != null && !uiSprite.enabled)
            {
                uiSprite.enabled = true;
            }
        }

        //ColliderのActivateの制御
        if (screenPos.x <= disableColliderScreenPosLeft || screenPos.x >= disableColliderScreenPosRight)
        {
            // Null entries in collider_2D are skipped; the same strictly-between rule applies
            // using the collider thresholds.
            for (int i = 0; i < collider_2D.Length; i++)
            {
                if (collider_2D[i] != null && collider_2D[i].enabled)
                {
                    collider_2D[i].enabled = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < collider_2D.Length; i++)
            {
                if (collider_2D[i] != null && !collider_2D[i].enabled)
                {
                    collider_2D[i].enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// 再度オブジェクトが使用された時に一番初めに表示されるスプライトを設定
    /// </summary>
    private void OnEnable()
    {
        if (spriteAnimation != null)
        {
            // Restarts the animation from its first frame when a pooled object is reused.
            spriteAnimation.ResetToBeginning();
        }
    }
}
