/// <summary>
/// TextAdvManagerScript.cs
/// シナリオ (Utage) のエンジンを管理する
/// </summary>
using System.Collections;
using UnityEngine;
using Utage;

namespace GameManager
{
	public class TextAdvManagerScript : SingletonMonoBehaviourScript<TextAdvManagerScript>
	{
		[SerializeField]
		private AdvEngine advEngine;
		[SerializeField]
		private AdvEngineStarter advEngineStarter;

		//シナリオのエンジン
		public AdvEngine AdvEngine {
			get { return advEngine; }
		}

		//エンジンの起動 (初回ダウンロード後に有効にする)
		public AdvEngineStarter AdvEngineStarter {
			get { return advEngineStarter; }
		}

		//===============================================
		//	シナリオの再生 (シナリオモード)
		//===============================================

		//タッチモードの会話 (終わりはタッチモードが見る)
		private const string TouchModeScenarioLabel = "TouchMode";
		//回想のタッチモードの最初の台詞 (終わりは回想のタッチモードが見る)
		private const string MemoryTouchStartScenarioLabel = "Start";
		//シナリオの終わりを送るAPI
		private const string EndScenarioApiPath = "adv/end_scenario.php";

		/// <summary>
		/// CoDownload sets this while the engine is boot-loading or loading, and DownloadCheck
		/// returns its inverse.
		/// </summary>
		private bool isDownload;			//読み込み中
		private bool isWaitStartScenario;	//シナリオを始めている途中
		/// <summary>
		/// It starts empty, so IsMainScenario works before any scenario runs.
		/// SavetoServerForEndScenerio sends it as scenario_key and adds it to the gallery.
		/// </summary>
		private string scenarioLabel = string.Empty;	//再生しているシナリオ

		//シナリオを始めている途中か
		public bool IsWaitStartScenario {
			get { return isWaitStartScenario; }
		}

		//再生しているのがヒロインの本編か (w_hal001 ...)
		public bool IsMainScenario {
			get { return scenarioLabel.StartsWith(defineManagerScript.StorySerchStr[(int)StoryType.Main]); }
		}

		//シナリオ解析 (起動データの読み込み)
		public void InitDataDownloadStart(string label = "") {
			// The label argument is unused. Both download starters run the same wait on whatever
			// the engine is currently loading.
			StartCoroutine(CoDownload());
		}

		//シナリオのリソースの読み込み
		public void ScenarioDataDownloadStart(string label) {
			StartCoroutine(CoDownload());
		}

		//読み込みが終わったか
		public bool DownloadCheck() {
			return !isDownload;
		}

		private IEnumerator CoDownload() {
			isDownload = true;
			while (advEngine.IsWaitBootLoading || advEngine.IsLoading) {
				yield return 0;
			}
			isDownload = false;
		}

		/// <summary>
		/// シナリオを始める (ラベルが無ければ false)。終わったらサーバーに送って次のシーンへ
		/// </summary>
		public bool StartScenario(string label) {
			if (string.IsNullOrEmpty(label)) {
				return false;
			}
			scenarioLabel = label;
			// The flag is raised before the coroutine starts, so callers polling
			// IsWaitStartScenario see the wait at once. It is lowered when the label finishes
			// loading.
			isWaitStartScenario = true;
			StartCoroutine(CoPlayScenario(label));
			return true;
		}

		private IEnumerator CoPlayScenario(string label) {
			advEngine.JumpScenario(label);
			while (advEngine.IsLoading) {
				yield return 0;
			}
			isWaitStartScenario = false;
			// For TouchMode and Start, the coroutine stops after loading, with no end report and
			// no scene change. Every other label waits for IsEndScenario, then runs
			// SavetoServerForEndScenerio(false), which changes the scene.
			if (label == TouchModeScenarioLabel || label == MemoryTouchStartScenarioLabel) {
				yield break;
			}
			while (!advEngine.IsEndScenario) {
				yield return 0;
			}
			yield return StartCoroutine(SavetoServerForEndScenerio(false));
		}

		/// <summary>
		/// シーン回想としてシナリオを始める (ラベルが無ければ false)。終わりは呼び出し側が見る
		/// </summary>
		public bool StartSceneGallery(string label) {
			if (string.IsNullOrEmpty(label)) {
				return false;
			}
			scenarioLabel = label;
			isWaitStartScenario = true;
			StartCoroutine(CoStartSceneGallery(label));
			return true;
		}

		/// <summary>
		/// Unlike CoPlayScenario, this never waits for the end and never calls the server, so the
		/// end report is left to the caller, for example through SavetoServerForEndScenerio(true).
		/// </summary>
		private IEnumerator CoStartSceneGallery(string label) {
			advEngine.StartSceneGallery(label);
			while (advEngine.IsLoading) {
				yield return 0;
			}
			isWaitStartScenario = false;
		}

		/// <summary>
		/// シナリオの終わりをサーバーに送る: ヒロインのシナリオレベルが進み、クリア報酬を見せる。
		/// 回想 (isSceneGallery) でなければ次のシーンへ: チュートリアルのシナリオは連続ログインへ、ほかは遷移元へ
		/// </summary>
		public IEnumerator SavetoServerForEndScenerio(bool isSceneGallery) {
			//見たシナリオは回想に残す
			advEngine.SystemSaveData.GalleryData.AddSceneLabel(scenarioLabel);
			// The gallery entry is written to system data before the request, so it is kept
			// whatever the server answers.
			advEngine.WriteSystemData();
			Hashtable param = new Hashtable();
			param.Add("scenario_key", scenarioLabel);
			HttpAccessApiManagerScript.instance.HttpAccessStart(EndScenarioApiPath, param);
			// This polls once per frame until the request manager reports the access finished.
			while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
				yield return 0;
			}
			JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
			// The level update and reward window happen only when the response is non-null and its
			// API_STATE string equals the name of ErrorCode.OK. Otherwise the code goes straight
			// to the gallery check and scene change.
			if (json != null && json.GetField("API_STATE") != null && json.GetField("API_STATE").str == ErrorCode.OK.ToString()) {
				JSONObject characterKey = json.GetField("character_key");
				JSONObject scenarioLevel = json.GetField("scenario_level");
				if (characterKey != null && scenarioLevel != null) {
					// The character is the position of character_key in
					// defineManagerScript.CharacterKey, cast to CharacterType. A key not in that
					// array gives -1.
					CharacterType type = (CharacterType)System.Array.IndexOf(defineManagerScript.CharacterKey, characterKey.str);
					GameParameterManegerScript.instance.GetCharacterParameter(type).ScenarioLevel = int.Parse(scenarioLevel.str);
				}
				yield return StartCoroutine(SystemWindowManagerScript.instance.CoOpenWindowGetScenarioClearReward(json));
			}
			// A gallery end stops here, leaving the current scene to the caller.
			if (isSceneGallery) {
				yield break;
			}

			//チュートリアルのシナリオ (w_op) を見終わった
			if (!GameParameterManegerScript.instance.CheckTutorialFlg(TutorialFlgType.TutorialScenario)) {
				GameParameterManegerScript.instance.SetTutorialFlg(TutorialFlgType.TutorialScenario);
				yield return StartCoroutine(TutorialUtility.TutorialProgressSequence(TutorialProgressState.FirstContinueLogin));
				SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_ContinuousLogin.ToString());
				yield break;
			}
			//チュートリアルの最初のシナリオなら、その終わりへ進める
			yield return StartCoroutine(TutorialUtility.TutorialProgressSequence(TutorialProgressState.FirstPlayScenarioEnd));
			SceneManagerScript.instance.ChangeBeforeScene();
		}

		//シナリオを途中でやめたときのセーブ (シナリオ名ごとに端末に保存)
		private const string KEY_INTERRUPTION_SAVE = "InterruptionSave_";

		//シナリオを最初から始めるか (続きからなら false)
		public bool IsFirstStartScenario;

		//scenarioName の中断データがあるか
		public bool CheckInterruptionSave(string scenarioName) {
			// Keys are KEY_INTERRUPTION_SAVE plus the scenario name, so w_hal001 is stored under
			// InterruptionSave_w_hal001. Only the key's presence is checked, not its content.
			return PlayerPrefs.HasKey(KEY_INTERRUPTION_SAVE + scenarioName);
		}

		//体力の最大値が上がったときのウィンドウ (タッチモードのレベルアップ)
		public LoginBonusWindowForActionPointScript LoginBonusWindowForActionPointScript;
	}
}
