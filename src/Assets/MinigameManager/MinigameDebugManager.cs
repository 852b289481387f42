using UnityEngine;
using GameManager;
using MinigameManager;

namespace MinigameManager
{
	/// <summary>
	/// MinigameDebugを操作するクラス
	/// </summary>
	public class MinigameDebugManager : SingletonMonoBehaviourScript<MinigameDebugManager>
	{
		public GameObject debugObject;
		public GameObject debugRetryButton;
		public UILabel debugTimer;
		public UILabel debugSpeed;
		public UILabel debugItem;
		public UILabel debugStage;
		public UILabel debugKinematic;

		public GameObject debugButton;
		public GameObject debugLabel;
		public GameObject debugWindow;
		public UIInput input01;
		public UIInput input02;
		public UIInput input03;
		public UIInput input04;
		public UIInput input05;
		public UIInput input06;
		public UIInput input07;
		public UIInput input08;
		public UIInput input09;

		private bool nowKinematic;
		public  bool NowKinematic { get { return nowKinematic; } }
		private bool kinematicDebug;
		public  bool KinematicDebug { get { return kinematicDebug; } }

		public bool IsShowDebugWindow { get { return debugWindow.activeInHierarchy; } }

		/// <summary>
		/// 初度の実行処理
		/// </summary>
		public void FirstStart()
		{
#if UNITY_EDITOR
#else
			// 製品版の場合のみ非表示
			if( debugObject.activeSelf ) { debugObject.SetActive( false ); }
#endif
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			nowKinematic = false;
			kinematicDebug = false;
			debugSpeed.text = "スピード : " + MinigameParameterManager.instance.MoveSpeed.ToString();
			debugItem.text = "アイテム : " + MinigameParameterManager.instance.ItemCount.ToString();
			debugStage.text = "ステージ : " + MinigameParameterManager.instance.StageEndCount.ToString();
			debugKinematic.text = "Kinematic : OFF";
			HideUI();
		}

		/// <summary>
		/// Update
		/// </summary>
		void Update()
		{
			if( Input.GetKeyDown( KeyCode.Q ) ) {
				if( !debugObject.activeSelf ) {
					debugObject.SetActive( true );
				} else {
					debugObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// デパッグ用タイマーUI
		/// </summary>
		public void DisplayDebugTimer()
		{
			debugTimer.text = string.Format( "{0:00}:{1:00}:{2:00}", Mathf.Floor( MinigameParameterManager.instance.Timer / 60 ),
			Mathf.Floor( MinigameParameterManager.instance.Timer % 60 ), Mathf.Floor( ( ( MinigameParameterManager.instance.Timer % 1 ) * 100 ) ) );
		}

		/// <summary>
		/// スピードをもとに戻す
		/// </summary>
		public void ResetSpeed()
		{
			MinigameParameterManager.instance.MoveSpeed = 1.0f;
			debugSpeed.text = "スピード : " + MinigameParameterManager.instance.MoveSpeed.ToString();
		}

		/// <summary>
		/// スピードアップ
		/// </summary>
		public void SpeedUp()
		{
			MinigameParameterManager.instance.MoveSpeed += 0.1f;
			debugSpeed.text = "スピード : " + MinigameParameterManager.instance.MoveSpeed.ToString( "f1" );
		}
				
		/// <summary>
		/// スピードダウン
		/// </summary>
		public void SpeedDown()
		{
			MinigameParameterManager.instance.MoveSpeed -= 0.1f;
			debugSpeed.text = "スピード : " + MinigameParameterManager.instance.MoveSpeed.ToString( "f1" );
		}

		/// <summary>
		/// 現在のスピードを呼び出す
		/// </summary>
		public void NowSpeed()
		{
			debugSpeed.text = "スピード : " + MinigameParameterManager.instance.MoveSpeed.ToString();
		}

		/// <summary>
		/// アイテム数表示
		/// </summary>
		public void ItemCount()
		{
			debugItem.text = "アイテム : " + MinigameParameterManager.instance.ItemCount.ToString();
		}

		/// <summary>
		/// ステージ進行数表示
		/// </summary>
		public void StageCount()
		{
			debugStage.text = "ステージ : " + MinigameParameterManager.instance.StageEndCount.ToString();
		}

		/// <summary>
		/// ゲームのKinemaricを切り替える
		/// </summary>
		public void SwitchKinematic( bool debug )
		{
			string str = string.Empty;

			if( !debug )
			{
				str = "OFF";
				nowKinematic = false;
			} else {
				str = "ON";
				nowKinematic = true;
			}

			debugKinematic.text = "Kinematic : " + str;
		}

		/// <summary>
		/// デバック用のボタンをもう一度押したボタンを押すと判定ボタンのみ表示にする。
		/// </summary>
		public void DebugSwitch()
		{
			if( debugButton.activeSelf )
			{
				debugButton.SetActive( false );
				debugLabel.SetActive( false );
			}else{
				debugButton.SetActive( true );
				debugLabel.SetActive( true );
			}
		}

		/// <summary>
		/// デバック用画面のボタンを常に非表示にする。
		/// </summary>
		public void HideUI()
		{
			debugTimer.gameObject.SetActive( false );
			debugSpeed.gameObject.SetActive( false );
			debugItem.gameObject.SetActive( false );
			debugStage.gameObject.SetActive( false );
			debugKinematic.gameObject.SetActive( false );
		}
	}
}
