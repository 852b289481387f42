/// <summary>
/// RecoveryTimerManager.cs
/// 体力 (アクションポイント) が1回復するまでのタイマー。シーンをまたいで数え続ける
/// </summary>
using UnityEngine;

namespace GameManager
{
	public class RecoveryTimerManager : SingletonMonoBehaviourScript<RecoveryTimerManager>
	{
		//残り時間を出すプレハブ
		[SerializeField]
		private GameObject prefabTimer;

		/// <summary>
		/// SetTimerObject builds this label from prefabTimer, or SetObject takes it from a scene
		/// object. Until one of them runs it is null, and UpdateLabel does nothing.
		/// </summary>
		private UILabel labelTimer;
		//次に1回復するまでの秒数 (0 以下は止まっている)
		private float recoveryTime;

		//1回復した (見た側が体力を増やし、次のタイマーを掛ける)
		public bool CountEnd;

		/// <summary>
		/// 残り時間の表示を parent の pos に置き、time 秒から数え始める (0 以下なら止める)
		/// </summary>
		public void SetTimerObject(GameObject parent, Vector3 pos, int depth, int time) {
			// The label is created only once; later calls only move it and change its depth, so it
			// stays under the first parent passed.
			if (labelTimer == null) {
				GameObject obj = NGUITools.AddChild(parent, prefabTimer);
				obj.name = "RecoveryTimer";
				labelTimer = obj.GetComponent<UILabel>();
			}
			labelTimer.transform.localPosition = pos;
			labelTimer.depth = depth;
			recoveryTime = time;
			CountEnd = false;
			UpdateLabel();
		}

		//残りの秒数
		public int GetRecoveryTime() {
			// The value is rounded up, so 0.2 seconds left reads as 1 and the label stays visible
			// until the count reaches 0.
			return Mathf.CeilToInt(recoveryTime);
		}

		private void Update() {
			if (recoveryTime <= 0) {
				return;
			}
			recoveryTime -= Time.deltaTime;
			// On the frame the count crosses zero, it is clamped to 0 and CountEnd is raised.
			// CountEnd stays true until SetTimer or SetTimerObject clears it.
			if (recoveryTime <= 0) {
				recoveryTime = 0;
				CountEnd = true;
			}
			UpdateLabel();
		}

		//mm:ss (止まっていれば隠す)
		private void UpdateLabel() {
			if (labelTimer == null) {
				return;
			}
			int sec = GetRecoveryTime();
			labelTimer.gameObject.SetActive(sec > 0);
			// For example, 125 seconds gives 125 / 60 = 2 and 125 % 60 = 5, shown as 02:05.
			labelTimer.text = string.Format("{0:D2}:{1:D2}", sec / 60, sec % 60);
		}

		//残り時間を出すラベルをシーンのもの (タッチモードの ObjUiTimer) にする
		public void SetObject(GameObject obj) {
			labelTimer = obj.GetComponent<UILabel>();
		}

		//time 秒から数え始める (0 以下なら止める)
		public void SetTimer(float time) {
			recoveryTime = time;
			CountEnd = false;
			UpdateLabel();
		}
	}
}
