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

		//シナリオを途中でやめたときのセーブ (シナリオ名ごとに端末に保存)
		private const string KEY_INTERRUPTION_SAVE = "InterruptionSave_";

		//シナリオを最初から始めるか (続きからなら false)
		public bool IsFirstStartScenario;

		//scenarioName の中断データがあるか
		public bool CheckInterruptionSave(string scenarioName) {
			return PlayerPrefs.HasKey(KEY_INTERRUPTION_SAVE + scenarioName);
		}
	}
}
