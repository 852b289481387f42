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
	}
}
