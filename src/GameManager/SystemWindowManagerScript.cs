/*
 * Drives the game-wide overlays: the system dialog, scenario reward windows, a network indicator
 * and a download progress window. It also spawns touch and release effects and rescales the
 * windows when the screen orientation changes. The OpenWindow overloads fill in defaults and
 * funnel into one full overload, which sets isOpenWindow, activates the window, enables
 * UtageCollider and plays a sound. CloseWindow reverses each of those steps. The network indicator
 * methods set EffextStop, which TouchEffect checks on every frame that Update calls it. Update
 * refreshes the cached orientation only after TouchEffect has run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameManager
{
	/// <summary>
	/// システムウィンドウ管理スクリプト
	/// </summary>
	public class SystemWindowManagerScript : SingletonMonoBehaviourScript<SystemWindowManagerScript>
	{
		/// <summary>
		/// Both constants are indices into defineManagerScript.SEResourcePath, so they must stay
		/// inside that array's bounds.
		/// </summary>
		private const int showSE = 11;
		private const int closeSE = 12;

		/// <summary>
		/// Enabled while the system window is open and disabled again by CloseWindow.
		/// </summary>
		public BoxCollider2D UtageCollider;

		/// <summary>
		/// システムウィンドウ
		/// </summary>
		public SystemWindowScript SystemWindow;

		/// <summary>
		/// ウィンドウ獲得スクリプト
		/// </summary>
		public WindowGetScenarioClearRewardScript windowGetScenarioClearRewardScript;

		/// <summary>
		/// ネットワーク中である事を示すインジケーター
		/// </summary>
		public GameObject NetworkIndicator;

		public DownLoadProgressWindowScript DownLoadProgressWindow;

		[SerializeField]
		private Camera touchEffectTargetCamera;
		[SerializeField]
		private GameObject touchEffecttTargetPanel;
		[SerializeField]
		private GameObject touchEffectPrefab;
		[SerializeField]
		private GameObject releaseEffectPrefab;
		/// <summary>
		/// Set true while the network indicator is shown and false when it closes. While it is
		/// true, TouchEffect spawns no effects.
		/// </summary>
		private bool EffextStop;

		/// <summary>
		/// Tracks only the system window. The reward and download windows never change it.
		/// </summary>
		[SerializeField]
		private bool isOpenWindow;

		/// <summary>
		/// Caches the last orientation that Update applied. Because it starts as LandscapeLeft, a
		/// device that launches in LandscapeLeft gets no scale change on the first frame, and the
		/// windows keep their authored scale. A device that launches in Portrait gets
		/// portraitWindowSize applied on the first Update.
		/// </summary>
		[SerializeField]
		private ScreenOrientation screenorietntation = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// One value is applied uniformly on all three axes of all three windows.
		/// </summary>
		[SerializeField]
		private float landscapeWindowSize = 1.0f;
		[SerializeField]
		private float portraitWindowSize = 1.0f;

		[SerializeField]
		private float landscapetouchSize = 1.0f;
		/// <summary>
		/// Multiplies the effect prefab's scale in portrait. For example, a prefab scale of 1
		/// becomes 0.5625.
		/// </summary>
		[SerializeField]
		private float portraittouchSize = 0.5625f;

		[SerializeField]
		private bool onTouchEffect = true;

		private bool OnTouchEffect {
			get { return onTouchEffect; }
			set { onTouchEffect = value; }
		}
		/// <summary>
		/// Reads the flag from the singleton's instance field, so it reports only whether the
		/// system dialog is open.
		/// </summary>
		public static bool IsOpenWindow
		{
			get { return instance.isOpenWindow; }
		}

		#region SystemWindow
		#region OpenWindow
		/// <summary>
		/// ウィンドウを開く関数
		/// </summary>
		public void OpenWindow(string messagetext){
			// The overloads supply defaults as needed (empty title, Center alignment, OK_BUTTON,
			// width and height 0) and all end in the six-argument overload.
			OpenWindow (string.Empty,messagetext);
		}
		public void OpenWindow(string messagetext,int width,int height){
			OpenWindow (string.Empty,messagetext,width,height);
		}
		public void OpenWindow(string messagetext,SystemWindowScript.MessageTextAlignmentID alignment){
			// Goes through the alignment-plus-button overload, which in turn calls the full
			// overload with an empty title.
			OpenWindow (messagetext,alignment,SetButtonID.OK_BUTTON);
		}
		public void OpenWindow(string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,int width,int height){
			OpenWindow(messagetext,alignment,SetButtonID.OK_BUTTON,width,height);
		}
		public void OpenWindow(string messagetext,SetButtonID setButtonID){
			OpenWindow (messagetext,SystemWindowScript.MessageTextAlignmentID.Center,setButtonID);
		}
		public void OpenWindow(string messagetext,SetButtonID setButtonID,int width,int height){
			OpenWindow(messagetext,SystemWindowScript.MessageTextAlignmentID.Center,setButtonID,width,height);
		}
		public void OpenWindow(string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,SetButtonID setButtonID){
			OpenWindow (string.Empty,messagetext,alignment,setButtonID,0,0);
		}
		public void OpenWindow(string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,SetButtonID setButtonID,int width,int height){
			OpenWindow(string.Empty,messagetext,alignment,setButtonID,width,height);
		}
		public void OpenWindow(string titletext,string messagetext){
			OpenWindow(titletext,messagetext,SetButtonID.OK_BUTTON,0,0);
		}
		public void OpenWindow(string titletext,string messagetext,int width,int height){
			OpenWindow(titletext,messagetext,SetButtonID.OK_BUTTON,width,height);
		}
		public void OpenWindow(string titletext,string messagetext,SystemWindowScript.MessageTextAlignmentID alignment){
			OpenWindow(titletext,messagetext,alignment,SetButtonID.OK_BUTTON,0,0);
		}
		public void OpenWindow(string titletext,string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,int width,int height){
			OpenWindow(titletext,messagetext,alignment,SetButtonID.OK_BUTTON,width,height);
		}
		public void OpenWindow(string titletext,string messagetext,SetButtonID setButtonID){
			OpenWindow (titletext,messagetext,SystemWindowScript.MessageTextAlignmentID.Center,setButtonID,0,0);
		}
		public void OpenWindow(string titletext,string messagetext,SetButtonID setButtonID,int width,int height){
			OpenWindow(titletext,messagetext,SystemWindowScript.MessageTextAlignmentID.Center,setButtonID,width,height);
		}
		/// <summary>
		/// The flag is set and the GameObject activated before SystemWindow.OpenWindow runs. A null
		/// texture is passed, so this path never shows an image. gameObject.gameObject resolves to
		/// the same GameObject.
		/// </summary>
		public void OpenWindow(string titletext,string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,SetButtonID setButtonID,int width,int height){
			isOpenWindow = true;
			SystemWindow.gameObject.gameObject.SetActive(true);
			UtageCollider.enabled = true;
			SystemWindow.OpenWindow(titletext,messagetext,alignment,setButtonID,width,height,null);
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[showSE],1);
		}
		/// <summary>
		/// Identical to the full OpenWindow except that it forwards the texture. No overload routes
		/// here, so callers must pass every argument.
		/// </summary>
		public void OpenWindowTex(string titletext,string messagetext,SystemWindowScript.MessageTextAlignmentID alignment,SetButtonID setButtonID,int width,int height,Texture2D texture){
			isOpenWindow = true;
			SystemWindow.gameObject.gameObject.SetActive(true);
			UtageCollider.enabled = true;
			SystemWindow.OpenWindow(titletext,messagetext,alignment,setButtonID,width,height,texture);
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[showSE],1);
		}
		#endregion
		#region CloseWindow
		/// <summary>
		/// ウィンドウを閉める関数
		/// </summary>
		public void CloseWindow(){
			// Runs unconditionally: even when no window is open, SystemWindow.CloseWindow is
			// called and the close sound plays.
			isOpenWindow = false;
			SystemWindow.CloseWindow();
			SystemWindow.gameObject.gameObject.SetActive(false);
			UtageCollider.enabled = false;
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[closeSE],1);
		}
		/// <summary>
		/// シナリオの報酬ウインドウを開く関数
		/// JSONの'clear_reward'が適応されてる前提
		/// </summary>
		/// <returns>The open window get scenario clear reward.</returns>
		/// <param name="json">JSON.</param>
		public IEnumerator CoOpenWindowGetScenarioClearReward(JSONObject json){
			// Must be started as a coroutine. If the JSON cannot be parsed into the list, the
			// method ends without yielding and leaves the list as it was. Otherwise it shows the
			// rewards one at a time, each in turn: three entries produce three windows in
			// sequence. Null entries are skipped.
			if (GameParameterManegerScript.instance.CreateRewordParametersListFromJSON (json)) {
				for (int i = 0; i < GameParameterManegerScript.instance.RewordParametersList.Count; i++) {
					stRewordParameters param = GameParameterManegerScript.instance.RewordParametersList [i];
					if (param != null) {
						// UIを開いて
						instance.OpenWindowGetScenarioClearReward (param.titleText, param.reasonText, param.messageText, param.itemKey);
						// ウインドウが閉じるのを待つ
						while (instance.IsOpenWindowGetScenarioClearReward ()) {
							// Yields one frame per iteration until the reward window reports it is
							// closed, so the next reward opens only after the previous one is
							// dismissed.
							yield return 0;
						}
					}
				}
				// Cleared only after every entry has been shown, so a later call does not show the
				// same rewards again.
				GameParameterManegerScript.instance.RewordParametersList.Clear();
			}
		}
		#endregion
		#region WindowGetScenarioClearReward
		/// <summary>
		/// シナリオの報酬ウインドウを開く関数
		/// </summary>
		public void OpenWindowGetScenarioClearReward(string titleText,string reasonText,string messageText,string itemkey){
			windowGetScenarioClearRewardScript.OpenWindow (titleText, reasonText, messageText, itemkey);
		}
		public bool IsOpenWindowGetScenarioClearReward(){
			return windowGetScenarioClearRewardScript.IsOpen;
		}
		#endregion
		#endregion
		#region NetworkIndicator
		/// <summary>
		/// Shows the indicator and suppresses touch effects until one of the Close methods runs.
		/// </summary>
		public void OpenNetworkIndicator(){
			NetworkIndicator.SetActive (true);
			EffextStop = true;
		}
		
		/// <summary>
		/// Hides the indicator's sprites before showing it. Only CloseNetworkIndicator_View1 turns
		/// them back on, so closing with plain CloseNetworkIndicator leaves the sprites hidden for
		/// the next open.
		/// </summary>
		public void OpenNetworkIndicator_View1(){
			NetworkIndicator.GetComponent<NetworkIndicatorScript>().SetActiveSprites(false);
			NetworkIndicator.SetActive (true);
			EffextStop = true;
		}
		
		public void CloseNetworkIndicator(){
			NetworkIndicator.SetActive (false);
			EffextStop = false;
		}
		
		public void CloseNetworkIndicator_View1(){
			NetworkIndicator.GetComponent<NetworkIndicatorScript>().SetActiveSprites(true);
			NetworkIndicator.SetActive (false);
			EffextStop = false;
		}
		#endregion 
		#region DownLoadProgressWindow
		/// <summary>
		/// The cancel button's visibility follows the argument, which defaults to false.
		/// CloseDownLoadProgressWindow always hides it again.
		/// </summary>
		public void OpenDownLoadProgressWindow(bool CancelButtonOn = false){
			DownLoadProgressWindow.gameObject.SetActive (true);
			DownLoadProgressWindow.CancelButton.SetActive (CancelButtonOn);
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[showSE],1);
		}
		
		public void CloseDownLoadProgressWindow(){
			DownLoadProgressWindow.gameObject.SetActive (false);
			DownLoadProgressWindow.CancelButton.SetActive (false);
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[closeSE],1);
		}
		
		/// <summary>
		/// Passes the value on unchanged. No range is enforced here.
		/// </summary>
		public void SetValueDownLoadProgressWindow(float value){
			DownLoadProgressWindow.ProgressValue = value;
		}
		
		/// <summary>
		/// Reports the progress window's own button state, separate from the system window's
		/// GetButtonID.
		/// </summary>
		public ButtonID GetButtonIDForDownLoadProgressWindow(){
			return DownLoadProgressWindow.GetButtonID();
		}
		#endregion 
		#region GetButtonID
		public ButtonID GetButtonID(){
			return SystemWindow.GetButtonID();
		}
		#endregion
		/// <summary>
		/// Each frame it walks Input.touches. It uses break rather than continue, so once
		/// EffextStop or a fade is detected, the rest of that frame's touches are skipped as well.
		/// The size comes from the cached orientation, which Update refreshes after this call, so
		/// on the frame of a rotation the previous orientation's size is used. Orientations outside
		/// the four cases keep a size of 1.0.
		/// </summary>
		private void TouchEffect(){
			if( !onTouchEffect ){
				return;
			}
			foreach (var touch in Input.touches) {
				if( EffextStop ){
					break;
				}
				
				if( ScreenFadeManagerScript.instance.CheckFade() ){
					break;
				}
				
				float _touchSize = 1.0f;
				switch(screenorietntation){
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					_touchSize = landscapetouchSize;
					break;
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					_touchSize = portraittouchSize;
					break;
				}
				
				// Only Began and Ended spawn effects. Moved, Stationary and Canceled touches
				// produce nothing, so a canceled touch gets no release effect.
				switch(touch.phase){
				case TouchPhase.Began:
					// If any of the three references is unassigned, the effect is skipped without
					// error.
					if( touchEffectTargetCamera != null
						&& touchEffecttTargetPanel != null
						&& touchEffectPrefab != null ){
						
						Vector3 worldPoint = touchEffectTargetCamera.ScreenToWorldPoint(touch.position);	// 画面上のポインタを中心にワールド座標を求める
						// The camera-local point becomes the effect's localPosition under the
						// panel. The effect therefore lines up with the finger only as far as the
						// panel's transform matches the camera's.
						Vector3 localPoint = touchEffectTargetCamera.transform.InverseTransformPoint(worldPoint);
						GameObject touchEffectGmaeObject = (GameObject)Instantiate(touchEffectPrefab);
						// Parenting happens before localPosition and localScale are set, so both
						// values are relative to the panel.
						touchEffectGmaeObject.transform.parent = touchEffecttTargetPanel.transform;
						touchEffectGmaeObject.transform.localPosition = localPoint;
						touchEffectGmaeObject.transform.localRotation = Quaternion.identity;
						// For example, a prefab scale of (2,2,2) in portrait with the default
						// portraittouchSize gives (1.125,1.125,1.125).
						touchEffectGmaeObject.transform.localScale = touchEffectPrefab.transform.localScale * _touchSize;
						
						// Each effect destroys itself after 0.3 seconds, so rapid taps create
						// short-lived objects rather than piling up.
						Destroy(touchEffectGmaeObject, 0.3f);
					}
					break;
					
				case TouchPhase.Ended:
					if( touchEffectTargetCamera != null
						&& touchEffecttTargetPanel != null
						&& releaseEffectPrefab != null ){
						
						Vector3 worldPoint = touchEffectTargetCamera.ScreenToWorldPoint(touch.position);	// 画面上のポインタを中心にワールド座標を求める
						Vector3 localPoint = touchEffectTargetCamera.transform.InverseTransformPoint(worldPoint);
						GameObject releaseEffectGameObject = (GameObject)Instantiate(releaseEffectPrefab);
						releaseEffectGameObject.transform.parent = touchEffecttTargetPanel.transform;
						releaseEffectGameObject.transform.localPosition = localPoint;
						releaseEffectGameObject.transform.localRotation = Quaternion.identity;
						releaseEffectGameObject.transform.localScale = releaseEffectPrefab.transform.localScale * _touchSize;
						
						Destroy(releaseEffectGameObject, 0.3f);
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// The lifecycle overrides and Start have empty bodies. Every reference this class uses
		/// comes from Inspector-assigned fields.
		/// </summary>
		public override void OnInitialize(){
		}
		
		public override void OnFinalize(){
		}
		
		private void Start(){
		}
		
		/// <summary>
		/// Scaling runs only on the frame the orientation changes. For example, a rotation from
		/// LandscapeLeft to Portrait with portraitWindowSize 0.8 sets all three windows to
		/// (0.8,0.8,0.8). An orientation outside the four cases resets them to 1.0.
		/// </summary>
		private void Update(){
			TouchEffect();
			
			float _windowScale = 1.0f;
			// Comparing against the cached value keeps the scale writes to the frame where
			// Screen.orientation actually changes.
			if( screenorietntation != Screen.orientation ){
				screenorietntation = Screen.orientation;
				switch(screenorietntation){
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					_windowScale = landscapeWindowSize;
					break;
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					_windowScale = portraitWindowSize;
					break;
				}
				SystemWindow.transform.localScale = new Vector3(_windowScale, _windowScale, _windowScale);
				DownLoadProgressWindow.transform.localScale = new Vector3(_windowScale, _windowScale, _windowScale);
				windowGetScenarioClearRewardScript.transform.localScale = new Vector3(_windowScale, _windowScale, _windowScale);
			}
		}
	}
}
