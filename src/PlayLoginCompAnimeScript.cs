/*
 * Plays a timed login-completion effect: the sprite animation and a sound start at once, particles
 * follow one second later, and both objects are hidden after three more seconds, with IsPlay true
 * throughout.
 */
using System.Collections;
using UnityEngine;
using Utage;

public class PlayLoginCompAnimeScript : MonoBehaviour {

    public UISpriteAnimation LoginCompAnime;
    public ParticleSystem LoginCompParticle;
    private bool isPlay = false;

    public bool IsPlay {
        get { return isPlay; }
    }

    public void Play() {
        StartCoroutine (PlayAnime ());
    }

    private IEnumerator PlayAnime() {
        isPlay = true;

        // アニメーションスタート
        LoginCompAnime.gameObject.SetActive (true);
        LoginCompParticle.gameObject.SetActive (true);
        LoginCompAnime.Play();

        SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[15], MESSAGE_CALLER.SOUND);

        yield return new WaitForSeconds(1f);
        LoginCompParticle.Play ();

        // The total run is four seconds from Play before both objects are hidden again.
        yield return new WaitForSeconds (3f);
        isPlay = false;
        LoginCompAnime.gameObject.SetActive (false);
        LoginCompParticle.gameObject.SetActive (false);
    }
}
