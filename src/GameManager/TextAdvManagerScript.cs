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
		//	シナリオの読み込みと回想 (記憶の回廊)
		//===============================================

		private bool isDownload;			//読み込み中
		private bool isWaitStartScenario;	//シナリオを始めている途中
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

		private IEnumerator CoStartSceneGallery(string label) {
			advEngine.StartSceneGallery(label);
			while (advEngine.IsLoading) {
				yield return 0;
			}
			isWaitStartScenario = false;
		}

		/// <summary>
		/// シナリオの終わり: 回想では見たシナリオをギャラリーに残すだけ (サーバーへの報告はシナリオモードのもの)
		/// </summary>
		public IEnumerator SavetoServerForEndScenerio(bool isSceneGallery) {
			advEngine.SystemSaveData.GalleryData.AddSceneLabel(scenarioLabel);
			advEngine.WriteSystemData();
			yield break;
		}
	}
}
