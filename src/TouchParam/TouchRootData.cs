using System;
using System.Collections.Generic;

namespace TouchParam
{
	//-------------------------------------------------
	// タッチモードのデータ (Scene_TouchParam / Event_TouchParam が持つ)
	//-------------------------------------------------
	public struct TouchRootData
	{
		public string sCharaKye;					// キャラクタキー
		public string sTouchKey;					// タッチキー
		public int iCount;							// タッチ数
		public int iCountMax;						// タッチ数(MAX)
		public int iCountNow;						// タッチ数(今回分)
		public int iLoveLevel;						// 好感度レベル
		public int iLovePoint;						// 好感度ポイント
		public int iNextPoint;						// 次に上がるポイント
		public int time;
		public TouchkeyTable[] Table;				// リアクションテーブル
		public TouchLog[] KeyLog;					// 送信するタッチの記録
		public string[] reactionkey_list;			// 獲得済みのリアクション
		public List<string> new_reactionkey_list;	// 今回新しく獲得したリアクション
		public string[] achievement_checkpoint;		// 達成報酬のリアクション数
		public int reaction_count;					// 獲得リアクション数
		public int[] reaction_count_detail;			// 部位ごとの獲得数
		public bool bNewTouchKey;					// 新しいリアクションか
		public DateTime ServerTime;					// サーバー時刻
		public DateTime StartTime;					// 開始時刻
		public SurpriseData sSurpriseData;			// サプライズ演出
	}

	// リアクションテーブルの1行 (レベルと種類からリアクションキーと上がるポイント)
	public struct TouchkeyTable
	{
		public int level;
		public int type;
		public string reaction_key;
		public int up_point;
		public bool dorpflag;						// ボイスドロップあり
	}

	// タッチの記録 (レベル・種類・時刻)
	public struct TouchLog
	{
		public int level;
		public int type;
		public string time;
	}

	// サプライズ演出 (type -1 は無し、0 はボイスドロップ)
	public struct SurpriseData
	{
		public int type;
		public string title;
		public string msg;
	}
}
