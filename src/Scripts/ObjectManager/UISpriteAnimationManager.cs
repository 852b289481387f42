/*
 * Pauses a sprite animation while the game is not in play, resumes it afterwards, and deactivates
 * its object once it stops playing; Play shows it and restarts it.
 */
using UnityEngine;

public class UISpriteAnimationManager : MonoBehaviour {

    public UISpriteAnimation spriteAnimation;

    private bool isPause;

    void Update()
    {
        if (SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Pause
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Start
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.Clear
            || SingletonMonoBehaviourScript<MinigameManager.MinigameParameterManager>.instance.StateGame == MinigameManager.GameState.GameOver)
        {
            if (spriteAnimation.gameObject.activeSelf)
            {
                if (spriteAnimation.isPlaying)
                {
                    spriteAnimation.Pause();
                    // Set only when something was actually paused, so the resume branch runs just
                    // for animations this class stopped.
                    isPause = true;
                }
            }

            return;
        }

        if (isPause)
        {
            if (spriteAnimation.gameObject.activeSelf)
            {
                if (!spriteAnimation.isPlaying)
                {
                    spriteAnimation.Play();
                    isPause = false;
                }
            }

            return;
        }

        if (spriteAnimation.gameObject.activeSelf)
        {
            if (!spriteAnimation.isPlaying)
            {
                // A non-playing animation here is treated as finished; the isPause branch above
                // keeps a paused animation from being hidden.
                spriteAnimation.gameObject.SetActive(false);
            }

            return;
        }
    }

    public void Play()
    {
        if (!spriteAnimation.gameObject.activeSelf)
            {
                spriteAnimation.gameObject.SetActive(true);
            }
        spriteAnimation.ResetToBeginning();
    }
}
