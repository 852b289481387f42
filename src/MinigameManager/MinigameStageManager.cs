/*
 * Loads the stage layout CSV for one area and turns it into row objects in three steps: the
 * FirstStart coroutine fetches the file text and sets IsLoad, ReadAreaData keeps the rows for one
 * area, and ReadStageData keeps the rows for one stage. Each step depends on the data left by the
 * one before it. While parsing, it writes MaxAreaNum, SelectStageType and StageLastNum into
 * MinigameParameterManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GameManager;

namespace MinigameManager
{
	// Minigameシーンで何度も使うパラメータ管理　InGameのオブジェクトを
	// Destroy対象→Minigameシーンに移動させてここで管理
	public class MinigameStageManager : SingletonMonoBehaviourScript<MinigameStageManager> 
    {
		public List<AreaData> areaData;
		public List<StageData> stageData;
		/// <summary>
		/// Raw CSV text for the whole file; it is filled by FirstStart or TestPlay and parsed by
		/// ReadAreaData.
		/// </summary>
		private string stageEditData;
		/// <summary>
		/// Stays false until the text is stored, so callers should wait for IsLoad before calling
		/// ReadAreaData.
		/// </summary>
		private bool isLoad = false;

		public bool IsLoad {
			get {
				return isLoad;
			}
		}

		public class AreaData 
        {
			public int stageType;
			public int stageNo;
            /// <summary>10/17追加　ステージNOOrder[チェックポイント用(x2する）]</summary>
            public int stageOrder;
            public string stageID;
			public int order;
			public int x;
			public int y;
			public string itemID;

			public string ToString()
			{
				return "stageType=" + stageType + ",stageNo=" + stageNo + ",stageOrder=" + stageOrder  + ",stageID=" + stageID +",order=" + order + ",x=" + x + ",y=" + y + ",itemID=" + itemID;

			}
		}

		public class StageData
        {
            /// <summary>10/17追加　ステージNOOrder[チェックポイント用(x2する）]</summary>
            public int stageOrder;
            public string stageID;
			public int order;
			public int x;
			public int y;
			public string itemID;
			public string ToString()
			{
				return "stageOrder=" + stageOrder + ",stageID=" + stageID +",order=" + order + ",x=" + x + ",y=" + y + ",itemID=" + itemID;

			}
		}

		/// <summary>
		/// Clears both lists and the two counters it later derives, then adds a new loader
		/// component to this object on each call.
		/// </summary>
		public IEnumerator FirstStart() {
			areaData = new List<AreaData>();
			stageData = new List<StageData>();
			isLoad = false;
			MinigameParameterManager.instance.MaxAreaNum = 0;
			MinigameParameterManager.instance.StageLastNum = 0;
			ResourceLoadForWWWScript resource = gameObject.AddComponent<ResourceLoadForWWWScript>();
			string path = string.Empty;
			// In campaign mode the file number comes from CampaignAreaNumber and is also written
			// into SelectArea; otherwise it is MiniGameStageKind plus 1, the same 1-based area
			// that MinigameParameterManager.FirstStart uses.
			if (MinigameParameterManager.instance.IsCampaign) {
				path = string.Format("/Resources/data/Minigame_StageEdit_{0}.csv",MinigameParameterManager.instance.CampaignAreaNumber);
				MinigameParameterManager.instance.SelectArea = MinigameParameterManager.instance.CampaignAreaNumber;
			} else {
				path = string.Format("/Resources/data/Minigame_StageEdit_{0}.csv"
				                     	, (int)GameParameterManegerScript.instance.PlayerParameters.MiniGameStageKind + 1);
			}
			// リソース(コンフィグ情報)取得中
			while (resource.IsAccess) {
				yield return 0;
			}
			bool isWww = resource.Load(path, ResourceLoadForWWWScript.LoadType.Local);
			// リソース(コンフィグ情報)取得中
			while (resource.IsAccess) {
				yield return 0;
			}		
			StringReader txtReader = new StringReader(resource.GetText());
		    stageEditData = txtReader.ReadToEnd();
		    isLoad = true;
		}

		/// <summary>
		/// Loads synchronously through Resources from a different folder path and sets isLoad
		/// immediately, with no frame wait.
		/// </summary>
		private void TestPlay() {
			MinigameParameterManager.instance.SelectArea = MinigameParameterManager.instance.CampaignAreaNumber;
			TextAsset data = (TextAsset)Resources.Load("MinigameData/Stage/Minigame_StageEdit_" + MinigameParameterManager.instance.SelectArea);
			stageEditData = data.text;
			isLoad = true;
		}

		// 選択されたエリアの全ステージを読み込む
		public void ReadAreaData(int areaNo) {
			areaData = new List<AreaData>();
			// With overlapping separators, Split takes them in array order, so "\r\n" is matched
			// first and does not leave an extra empty line.
			string[] dilim = new string[] {"\r\n", "\r", "\n"};
			string[] lines = stageEditData.Split(dilim, System.StringSplitOptions.None);
			List<string[]> AreaDatas = new List<string[]>();
			for (int i = 0; i < lines.Length; i++) {
				AreaDatas.Add(lines[i].Split(',')); 
			}
			for (int i = 0; i < AreaDatas.Count; i++) {
				// Columns are area, stageType, stageNo, stageOrder, stageID, order, x, y and
				// itemID. Blank or non-matching rows are skipped. A matching row needs all nine
				// columns, with integers where they are parsed, or it throws.
				if (AreaDatas[i][0] == areaNo.ToString()) {
					AreaData ad = new AreaData();
					ad.stageType = int.Parse(AreaDatas[i][1]);
					ad.stageNo = int.Parse(AreaDatas[i][2]);
                    /*10/17 追加*/
					ad.stageOrder = int.Parse(AreaDatas[i][3]);
                    ad.stageID = AreaDatas[i][4];
                    ad.order = int.Parse(AreaDatas[i][5]);
					ad.x = int.Parse(AreaDatas[i][6]);
					ad.y = int.Parse(AreaDatas[i][7]);
					ad.itemID = AreaDatas[i][8];
					areaData.Add(ad);
					// areaEditDataNoは0スタートだから、入っている値以上にすれば最大値
					MinigameParameterManager.instance.MaxAreaNum = int.Parse(AreaDatas[i][2]);


				}
			}
		}
		
		// 選択された地域の特定のステージのステージデータを読み込む
		public void ReadStageData(int stageNo) {
			// Values below 1 are clamped, e.g. 0 reads stage 1.
			stageNo = stageNo >= 1 ? stageNo : 1;
			stageData = new List<StageData>();
			for (int i = 0; i < areaData.Count; i++) {
				if (areaData[i].stageNo == stageNo) {
					StageData sd = new StageData();
                    /*10/17 追加*/
					sd.stageOrder = areaData[i].stageOrder;
                    sd.stageID = areaData[i].stageID;
					sd.order = areaData[i].order;
					sd.x = areaData[i].x;
					sd.y = areaData[i].y;
					sd.itemID = areaData[i].itemID;
					stageData.Add(sd);

					// The last matching row wins for both values; for example, a stageOrder of 3
					// gives a StageLastNum of 3 * 2 - 2 = 4. If no row matches, stageData stays
					// empty and both values are left as they were.
					MinigameParameterManager.instance.SelectStageType = areaData[i].stageType;
                    // 最終CP仕様変更(4/16)
                    MinigameParameterManager.instance.StageLastNum = areaData[i].stageOrder * 2 - 2;
				}
			}
		}
	}
}
