/// <summary>
/// ScreenFadeManager.cs
/// 画面のフェードを制御
/// </summary>
using UnityEngine;
using System.Collections;
namespace GameManager
{
	public class ScreenFadeManagerScript : SingletonMonoBehaviourScript<ScreenFadeManagerScript>
	{
		//フェードインアウトの間隔
		float defaultwaittime = 0.3f;

		//フェードイメージ
		Texture2D blackTexture;

		//αの値
		float fadeAlpha;

		enum FadeState{
			None,
			FadeIn,
			FadeOut
		}
		//フェードの状態
		FadeState fadeState = FadeState.None;

		//フェード用のコンポーネント
		public UI2DSprite fadeSprite;

		//フェード時にコリダが引っかかっているので消す
		public GameObject ScreenFadeCollider;

        /// <summary>
        /// フェード処理中かどうか
        /// </summary>
        /// <returns><c>true</c>, if fade was checked, <c>false</c> otherwise.</returns>
		public bool CheckFade(){
			if (fadeState != FadeState.None) {
				return true;
			}
			return false;
		}
        /// <summary>
        /// フェードイン処理
        /// </summary>
		public bool FadeIn(){
			return FadeIn(defaultwaittime);
		}
        /// <summary>
        /// フェードイン 第1関数は秒数
        /// フェードインは画面が見えるようになる処理
        /// </summary>
        /// <param name="waittime">Waittime.</param>
		//秒数
		//フェードイン
		public bool FadeIn(float waittime){
			// A new fade starts only from the idle state; while one runs this returns false. It
			// still returns true when alpha is already 0 and nothing starts.
			if (fadeState == FadeState.None) {
				if (this.fadeAlpha > 0.0f) {
					this.fadeState = FadeState.FadeIn;
					this.fadeAlpha = 1.0f;
					StartCoroutine (FadeUpdate (0.0f, 1.0f, waittime));	
				}
				return true;
			}
			return false;
		}
        /// <summary>
        /// フェードアウト
        /// </summary>
		public bool FadeOut(){
			return FadeOut(defaultwaittime);
		}
        /// <summary>
        /// フェードアウト 第1関数は秒数
        /// フェードアウトは画面が見えなくなってくる処理
        /// </summary>
        /// <param name="waittime">Waittime.</param>
		//フェードアウト
		public bool FadeOut(float waittime){
			if (fadeState == FadeState.None) {//シーン切りが正常に終了していたなら切り替えなければ切り替え不可(AssetBundleを利用したとき必要)
				// Skipped when alpha is already 1, so a FadeOut on a black screen completes at
				// once and CheckFade stays false.
				if (this.fadeAlpha < 1.0f) {
					this.fadeState = FadeState.FadeOut;
					this.fadeAlpha = 0.0f;
					StartCoroutine (FadeUpdate (1.0f, 0.0f, waittime));	
				}
				return true;
			}
			return false;
		}
        /// <summary>
        /// フェードの状態を一発でセットする
        /// </summary>
        /// <param name="alpha">Alpha.</param>
		public void FadeSet(float alpha){
			// Stopping the coroutines cancels any running fade, so fadeState must be reset here or
			// CheckFade would stay true.
			StopAllCoroutines();
			fadeState = FadeState.None;
			this.fadeAlpha = alpha;
			this.fadeSprite.alpha =  this.fadeAlpha;
			if (this.fadeAlpha > 0.0f) {
				ScreenFadeCollider.SetActive(true);
			} else {
				ScreenFadeCollider.SetActive(false);
			}
		}
        /// <summary>
        /// フェード更新処理 コルーチン
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="to">To. どこまで</param>
        /// <param name="from">From. どこから</param>
        /// <param name="waittime">Waittime. フェードする時間</param>
		IEnumerator FadeUpdate (float to, float from, float waittime) {

			// The collider blocks input for the whole fade and is released only at the end.
			this.ScreenFadeCollider.SetActive(true);

			//時間を0に
			var time = 0.0f;

			//最大時間繰り返す
			while (time <= waittime) {
				//フェードの値を更新
				this.fadeAlpha = Mathf.Lerp(from, to, time / waittime);

				//時間を加算
				time += Time.deltaTime;

				//フェードの値をセット
				this.fadeSprite.alpha = this.fadeAlpha;

				yield return 0;
			}
			// The last loop step can stop short of the target, so alpha is snapped to exactly 0 or
			// 1 here.
			switch (fadeState) {
			case FadeState.FadeIn:
				this.fadeAlpha = 0.0f;
				break;
			case FadeState.FadeOut:
                    this.fadeAlpha = 1.0f;
				break;
			}
			//フェードの状態をセットしておく
			this.fadeSprite.alpha = this.fadeAlpha;
			this.fadeState = FadeState.None;

			this.ScreenFadeCollider.SetActive(false);

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInitialize ()
		{

		}

		public override void OnFinalize ()
		{
		}

		// Use this for initialization
		void Start ()
		{
			
		}

		// Update is called once per frame
		void Update ()
		{
		}

		//DontDestroyOnLoadしているので一番下でまとめておく＆音楽のFadeが同時に行われるので注意
		void LateUpdate(){

		}

	}
}
