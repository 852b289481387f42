/// <summary>
/// TextAdvManagerScript.cs
/// シナリオ (Utage) のエンジンを管理する
/// </summary>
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

		//シナリオの章のデータ (TouchMode など) の読み込み。データはアプリに入っているのですぐ終わる
		private string initDataName = string.Empty;

		public void InitDataDownloadStart(string name) {
			initDataName = name;
		}

		public bool DownloadCheck() {
			return initDataName.Length > 0;
		}
	}
}
