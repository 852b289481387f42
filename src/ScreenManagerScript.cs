/// <summary>
/// ScreenManager.cs
/// 全体の画面操作を行っています
/// 例）縦表示ロック、振動、Utageカメラの管理など
/// </summary>
using UnityEngine;
using System.Collections;
namespace GameManager
{
    /// <summary>
    /// Stores the requested screen orientation and shakes three Utage cameras through iTween,
    /// putting each camera back at its local origin once its shake stops updating;
    /// SceneManagerScript reaches it through the singleton instance to call ResetShake before
    /// loading a scene.
    /// </summary>
    public class ScreenManagerScript : SingletonMonoBehaviourScript<ScreenManagerScript>
    {
        //Utageのカメラ
        [SerializeField] private GameObject utagecameraALL;
        //Textがいるカメラ
        [SerializeField] private Camera utagecameraText;
        //CG専用のカメラ
        [SerializeField] private Camera utagecameraCharCG;

        //ウォーミングを出す画面(横にしてくれってやつ)
        [SerializeField] private GameObject ScreenChageWarnig;
        //ウォーミングの文章
        [SerializeField] private UILabel ScreenChageWarnigLabel;
        //Utageのコリダの管理(ウォーミングが出たらUtageは出来ないように)
        [SerializeField] private BoxCollider2D ScreenChageWarnigCollider2DForUtage;

        //振動に使っている変数
        //Textのもの
        enum TweenState{
            /// <summary>
            /// No shake is running, or the camera has already been put back at its origin.
            /// </summary>
            None,
            /// <summary>
            /// The iTween update callback fired since the last LateUpdate, so the shake is still
            /// moving the camera.
            /// </summary>
            Play,
            /// <summary>
            /// One LateUpdate has passed with no update callback in between, so the next LateUpdate
            /// treats the shake as finished.
            /// </summary>
            End
        }
        /// <summary>
        /// Each camera keeps its own state so its end is detected separately; the three states are
        /// only cleared together by ResetShake.
        /// </summary>
        TweenState TweenStateForScreenShakeText = TweenState.None;
        //CharCGのもの
        TweenState TweenStateForScreenShakeCharaCG = TweenState.None;
        //ALLのもの
        TweenState TweenStateForScreenShakeALL = TweenState.None;



        //縦横制御にもう少し融通を聞かせたい
        [SerializeField]	private ScreenOrientation screenorietntation = ScreenOrientation.LandscapeLeft;

        //画面の向き設定 状態がかわったらスクリーンの向きも変える
        public ScreenOrientation Orientation{
            // Reads the real screen orientation rather than the stored field, so it can differ
            // from the last value assigned.
            get{
                return Screen.orientation;
            }
            set{
                // The comparison is against the stored field, so assigning the same value again
                // does nothing even if Screen.orientation was changed elsewhere; with the default
                // field of LandscapeLeft, a first LandscapeLeft assignment is ignored.
                if (this.screenorietntation != value) {

                    this.screenorietntation = value;

                    //画面の向きを設定
                    switch (screenorietntation) {
                    case ScreenOrientation.AutoRotation:

                        Screen.autorotateToPortrait = true;
                        Screen.autorotateToLandscapeLeft = true;
                        Screen.autorotateToLandscapeRight = true;
                        Screen.autorotateToPortraitUpsideDown = false;

                        // Portrait and both landscape sides are allowed before switching to
                        // AutoRotation, while upside-down portrait stays excluded.
                        Screen.orientation = ScreenOrientation.AutoRotation;
                        break;
                    case ScreenOrientation.Portrait:


                        Screen.orientation = ScreenOrientation.Portrait;
                        break;
                    case ScreenOrientation.PortraitUpsideDown:


                        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                        break;
                    case ScreenOrientation.LandscapeRight:

                        // Because this.Orientation reads the real screen, a device already showing
                        // LandscapeLeft stays on that side instead of flipping; coming from
                        // Portrait, the screen is set to LandscapeRight.
                        if (this.Orientation == ScreenOrientation.LandscapeLeft) {
                            Screen.orientation = ScreenOrientation.LandscapeLeft;
                        } else {
                            Screen.orientation = ScreenOrientation.LandscapeRight;
                        }
                        Screen.autorotateToPortrait = false;
                        Screen.autorotateToLandscapeLeft = true;
                        Screen.autorotateToLandscapeRight = true;
                        Screen.autorotateToPortraitUpsideDown = false;

                        // Switching to AutoRotation last lets the device turn only between the two
                        // landscape sides enabled just above, starting from the side fixed first.
                        Screen.orientation = ScreenOrientation.AutoRotation;
                        break;
                    case ScreenOrientation.LandscapeLeft:
                        // Mirror of the LandscapeRight case: a device already on LandscapeRight
                        // keeps that side, otherwise LandscapeLeft is set before landscape-only
                        // auto rotation.
                        if (this.Orientation == ScreenOrientation.LandscapeRight) {
                            Screen.orientation = ScreenOrientation.LandscapeRight;
                        } else {
                            Screen.orientation = ScreenOrientation.LandscapeLeft;
                        }
                        Screen.autorotateToPortrait = false;
                        Screen.autorotateToLandscapeLeft = true;
                        Screen.autorotateToLandscapeRight = true;
                        Screen.autorotateToPortraitUpsideDown = false;

                        Screen.orientation = ScreenOrientation.AutoRotation;
                        break;
                    }
                }
            }
        }
        //振動機能
        public void ScreenShake(GameManager.ScreenShakeType type,float time,float val = 0.0f,ScreenShakeCameraType cameratype = ScreenShakeCameraType.ALL){
            // Non-positive inputs fall back to defaults; for example ScreenShake(Horizontally, 0,
            // 0) shakes for 1 second with x = 0.1 and y = 0.
            if (time <= 0.0f) {
                time = 1f;
            }
            if (val <= 0.0f) {
                val = 0.1f;
            }
            float x = val;
            float y = val;

            // Called with no target, iTween.Stop halts all running tweens, not only camera shakes.
            iTween.Stop();

            // Shake types other than Horizontally and Vertically keep val on both axes.
            switch (type) {
            //横
            case ScreenShakeType.Horizontally:
                y = 0.0f;
                break;
            //縦
            case ScreenShakeType.Vertically:
                x = 0.0f;
                break;
            }

            ScreenShake (x, y, time, cameratype);
        }
        public void ScreenShake(float x,float y,float time,ScreenShakeCameraType cameratype = ScreenShakeCameraType.ALL){
            // A camera type not matched by these cases starts no shake.
            switch (cameratype) {
            case ScreenShakeCameraType.Text:
                ScreenShakeText (x, y, time);
                break;
            case ScreenShakeCameraType.CharCG:
                ScreenShakeCharaCG (x, y, time);
                break;
            case ScreenShakeCameraType.ALL:
                ScreenShakeALL (x, y, time);
                break;
            }
        }
        //テキストに振動をあげる
        private void ScreenShakeText(float x,float y,float time){
            // ResetShake stops and re-centres all three cameras, so starting a shake on one camera
            // cancels a shake running on any other.
            ResetShake ();
            System.Collections.Hashtable arg = new System.Collections.Hashtable ();
            arg.Add ("x", x);
            arg.Add ("y", y);
            arg.Add ("time", time);
            // iTween calls this method by name on the onupdatetarget object, this manager, on
            // every tween update; renaming UpdateHandlerText breaks end detection without a
            // compile error.
            arg.Add ("onupdate", "UpdateHandlerText");
            arg.Add ("onupdatetarget", gameObject);
            Hashtable hash = arg;
            iTween.ShakePosition (utagecameraText.gameObject, hash);
        }
        //キャラに振動をあげる
        private void ScreenShakeCharaCG(float x,float y,float time){
            ResetShake ();
            System.Collections.Hashtable arg = new System.Collections.Hashtable ();
            arg.Add ("x", x);
            arg.Add ("y", y);
            arg.Add ("time", time);
            arg.Add ("onupdate", "UpdateHandlerCharCG");
            arg.Add ("onupdatetarget", gameObject);
            Hashtable hash = arg;
            iTween.ShakePosition (utagecameraCharCG.gameObject, hash);
        }
        //全てに振動をあげる
        private void ScreenShakeALL(float x,float y,float time){
            ResetShake ();
            System.Collections.Hashtable arg = new System.Collections.Hashtable ();
            arg.Add ("x", x);
            arg.Add ("y", y);
            arg.Add ("time", time);
            arg.Add ("onupdate", "UpdateHandlerALL");
            arg.Add ("onupdatetarget", gameObject);
            Hashtable hash = arg;
            iTween.ShakePosition (utagecameraALL.gameObject, hash);
        }

        //初期化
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

        /// <summary>
        /// On each frame, a Play state set by an update callback becomes End. If the following
        /// LateUpdate still sees End, no update arrived in between. The shake is then treated as
        /// over, and the camera is snapped back to local zero.
        /// </summary>
        void LateUpdate(){
            //Unity(iTween)が更新順を決めきれていないので普段は更新しないにして、処理をここで割り込ませる
            //フレームの始めであると書き直されてしまう。
            switch(TweenStateForScreenShakeText){
                case TweenState.None:
                    break;
                case TweenState.Play:
                    TweenStateForScreenShakeText = TweenState.End;
                    break;
                case TweenState.End:
                    utagecameraText.transform.localPosition = new Vector3(0, 0, 0);
                    TweenStateForScreenShakeText = TweenState.None;
                    break;
            }
            switch(TweenStateForScreenShakeCharaCG){
                    case TweenState.None:
                        break;
                    case TweenState.Play:
                        TweenStateForScreenShakeCharaCG = TweenState.End;
                        break;
                    case TweenState.End:
                        utagecameraCharCG.transform.localPosition = new Vector3(0, 0, 0);
                        TweenStateForScreenShakeCharaCG = TweenState.None;
                        break;
            }
            switch(TweenStateForScreenShakeALL){
                        case TweenState.None:
                            break;
                        case TweenState.Play:
                            TweenStateForScreenShakeALL = TweenState.End;
                            break;
                        case TweenState.End:
                            utagecameraALL.transform.localPosition = new Vector3(0, 0, 0);
                            TweenStateForScreenShakeALL = TweenState.None;
                            break;
            }
        }

        //iTweenで更新されたときに行われるメソッド
        void UpdateHandlerText(){
            // Called on each Text tween update; LateUpdate turns Play back into End, so the state
            // stays Play only while updates keep arriving.
            TweenStateForScreenShakeText = TweenState.Play;
        }
        void UpdateHandlerCharCG(){
            TweenStateForScreenShakeCharaCG = TweenState.Play;
        }
        void UpdateHandlerALL(){
            TweenStateForScreenShakeALL = TweenState.Play;
        }

        //振動を強制的に止める
        public void ResetShake(){
            // Only utagecameraText is checked for null; the other two cameras are used as if they
            // are assigned whenever it is.
            if (utagecameraText != null) {
                iTween.Stop (utagecameraText.gameObject);
                iTween.Stop (utagecameraCharCG.gameObject);
                iTween.Stop (utagecameraALL.gameObject);
                TweenStateForScreenShakeText = TweenState.None;
                TweenStateForScreenShakeCharaCG = TweenState.None;
                TweenStateForScreenShakeALL = TweenState.None;
                // The states were just cleared to None, so LateUpdate will not re-centre these
                // cameras; their positions must be zeroed here instead.
                utagecameraText.transform.localPosition = new Vector3 (0, 0, 0);
                utagecameraCharCG.transform.localPosition = new Vector3 (0, 0, 0);
                utagecameraALL.transform.localPosition = new Vector3 (0, 0, 0);
            }
        }

        //アプリケーションがポーズしたときの挙動
        void OnApplicationPause(bool pauseStatus){
        }
	}
}
