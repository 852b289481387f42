/*
 * Builds per-character encounter tables from a downloaded JSON resource and answers which
 * characters can be met at a given location. JsonDownLoad fills a jagged array indexed first by
 * character and then by scenario level. MakeNowEncountTable, or its Cp variant, then walks each
 * character's saved level and collects the on and off flag strings into HaveFlags, which enables
 * lookups. GetEncountChara works out each character's next scenario level from save data and
 * compares that row's place name with the requested location. Calls must run in this order: Start,
 * JsonDownLoad until End reports true, a Make call, then queries; before Make runs, lookups fall
 * back to false or CLASSROOM.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GameManager;

public class Scene_LocationEncounterTable : MonoBehaviour
{



	//本にjsonテキストファイル
	[SerializeField] private ResourceLoadForWWWScript	resourceLoadForWWWScript;

	/// <summary>
	/// Path handed to the loader's Load call in JsonDownLoad.
	/// </summary>
	public string resourcePath = string.Empty;				//リソースのパス
	public string jsonTagName = string.Empty;               //Jsonタグ名


	/// <summary>
	/// Character count: 0 until Start sets it to 5, so before Start every per-character loop does
	/// nothing. It is both the outer array length and the loop bound.
	/// </summary>
	int CHARA_INDEX = 0;

	/// <summary>
	/// Levels 0 to 20 are valid rows in CheckEncounterLocation; GetScenarioNowLv treats a scenario
	/// level of 20 or more as the maximum.
	/// </summary>
	int MaxLv = 21;

	/// <summary>
	/// Set after the JSON is parsed and read through End, so a caller can poll for completion of
	/// the coroutine.
	/// </summary>
	public bool isEnd = false;



	//jsonから作る遭遇テーブル
	private struct EncontTable
	{
		/// <summary>
		/// One row of the table. The row's position in its array is the level used by every lookup;
		/// charaType repeats the outer index.
		/// </summary>
		public int charaType;
		public string scriptID;
		public LocationType locType;	//場所
		public string locName;			//場所文字列
		/// <summary>
		/// Parsed from a JSON string and stored, but the lookups here index by row position rather
		/// than by this value.
		/// </summary>
		public int lv;					//開き具合
		public string on_flag;
		public string off_flag;
		public string lock_flag;
	}


	/// <summary>
	/// Stored as [character][level]. The outer length comes from Start and each inner length from
	/// the JSON list.
	/// </summary>
	[SerializeField] private EncontTable[][] EncontTableList= null;



	//発生フラグをセットしたかどうか
	private bool bSetHaveFlag = false;



	/// <summary>
	/// Every flag added is appended without a duplicate check, so repeated Make calls produce
	/// repeated entries.
	/// </summary>
	[SerializeField] private List<string> HaveFlags = null;





	// Use this for initialization
	void Start ()
	{

		CHARA_INDEX = 5;

		EncontTableList = new EncontTable[CHARA_INDEX][];

		bSetHaveFlag = false;


		HaveFlags = new List<string>();


	}

	// Update is called once per frame
	void Update ()
	{
		
	}



	/// <summary>
	/// Coroutine that adds a fresh loader component on each call. It yields one frame at a time
	/// while IsAccess stays true, then parses the text.
	/// </summary>
	public IEnumerator JsonDownLoad()
	{
		//ダウンロードスクリプトアタッチ
		resourceLoadForWWWScript = gameObject.AddComponent<ResourceLoadForWWWScript>();

		//ダウンロードするファイル指定
		resourceLoadForWWWScript.Load(resourcePath);

		//ダウンロード完了待ち
		while (resourceLoadForWWWScript.IsAccess)
		{
			yield return 0;
		}


		JSONObject json = new JSONObject(resourceLoadForWWWScript.GetJsonText());

		if (json != null)
		{
			var alllist = json.GetField("encount_table");


			JSONObject list = null;
			// Entries in encount_table are taken by position, so the JSON must list the characters
			// in enum order. The cast picks that character's table key.
			for (int no = 0; no < CHARA_INDEX; no++)
			{
				switch ((CharacterType)no)
				{
					case CharacterType.HALKA:
						list = alllist[no].GetField("01hal_table");
						break;
					case CharacterType.MIYABI:
						list =alllist[no].GetField("02miy_table");
						break;
					case CharacterType.SAKURA:
						list = alllist[no].GetField("03sak_table");
						break;
					case CharacterType.HIBIKI:
						list = alllist[no].GetField("04hib_table");
						break;
					case CharacterType.KYOKA:
						list = alllist[no].GetField("05kyo_table");
						break;
				}


				// The inner array is sized to the JSON list, so the number of rows caps the level
				// that can be looked up.
				EncontTableList[no] = new EncontTable[list.Count];

				for (int ii = 0; ii < list.Count; ii++)
				{
					EncontTableList[no][ii].scriptID = list[(int)ii].GetField("name").str;



					EncontTableList[no][ii].locName = list[(int)ii].GetField("place").str;
					// The level arrives as a string; int.Parse throws FormatException if it is not
					// numeric.
					EncontTableList[no][ii].lv = int.Parse(list[(int)ii].GetField("lv").str);
					EncontTableList[no][ii].lock_flag = null;
					EncontTableList[no][ii].on_flag = null;
					EncontTableList[no][ii].off_flag = null;
					EncontTableList[no][ii].charaType = no;
					// JSONObject converts to false when the field is absent, so a missing key
					// leaves the flag null.
					if ((bool)list[(int)ii].GetField("lock_flag"))
					{
						EncontTableList[no][ii].lock_flag = list[(int)ii].GetField("lock_flag").str;
					}
					if ((bool)list[(int)ii].GetField("on_flag"))
					{
						EncontTableList[no][ii].on_flag = list[(int)ii].GetField("on_flag").str;
					}
					if ((bool)list[(int)ii].GetField("off_flag"))
					{
						EncontTableList[no][ii].off_flag = list[(int)ii].GetField("off_flag").str;
					}

				}

				isEnd = true;
			}
		}



	}





	public bool End()
	{
		return isEnd;
	}






	//場所の設定
	LocationType CheckEncounterLocation(CharacterType charatype, int lv)
	{
		// CLASSROOM is the fallback when flags are not built, the level is outside 0..20, the
		// table is missing or the name matches no location.
		LocationType ret = LocationType.CLASSROOM;

		if (bSetHaveFlag == false)
		{
			return ret;
		}

		if (lv < 0 || lv >= MaxLv)
		{
			return ret;
		}

		if (EncontTableList == null)
		{
			return ret;
		}



		//キャラごと検索
		int charano = (int)charatype;
		//lvどのレベルか
		string locname = EncontTableList[charano][lv].locName;

		// An exact, case-sensitive match against enum names, for example "ROOFTOP" gives ROOFTOP.
		if (locname == LocationType.NON.ToString())
		{
			ret = LocationType.NON;
		}
		else if (locname == LocationType.CLASSROOM.ToString())
		{
			ret = LocationType.CLASSROOM;
		}
		else if (locname == LocationType.STAIRS.ToString())
		{
			ret = LocationType.STAIRS;
		}
		else if (locname == LocationType.SCHOOLYARD.ToString())
		{
			ret = LocationType.SCHOOLYARD;
		}
		else if (locname == LocationType.ROOFTOP.ToString())
		{
			ret = LocationType.ROOFTOP;
		}
		else if (locname == LocationType.CORRIDOR.ToString())
		{
			ret = LocationType.CORRIDOR;
		}
		else if (locname == LocationType.COURTYARD.ToString())
		{
			ret = LocationType.COURTYARD;
		}
		else if (locname == LocationType.LIBRARYROOM.ToString())
		{
			ret = LocationType.LIBRARYROOM;
		}
		else if (locname == LocationType.GYMNASIUM.ToString())
		{
			ret = LocationType.GYMNASIUM;
		}
		else if (locname == LocationType.MUSICROOM.ToString())
		{
			ret = LocationType.MUSICROOM;
		}
		else if (locname== LocationType.AIDROOM.ToString())
		{
			ret = LocationType.AIDROOM;
		}
		else if (locname == LocationType.OUTOFSCHOOL.ToString())
		{
			ret = LocationType.OUTOFSCHOOL;
		}



		return ret;
	}





	//Lvシナリオの取得表示　
	//現在のレベルからシーンがあるか返す
	public int GetScenarioNowLv(int ScenarioLv , int loveLv, bool clearflag)
	{
		// 0 means no scene. Example: ScenarioLv 3 with loveLv 3 gives 4 if cleared and 0 if not;
		// ScenarioLv 3 with loveLv 5 gives 4. A loveLv of 0 or less still proceeds when clearflag
		// is true.
		int nextlv = 0;

		if (loveLv <= 0 && clearflag == false)
		{
			//シーン開始ではない
			return nextlv;
		}


		//シナリオはMAXであるが愛情度は上がりうる
		//愛情度完全にMAXになるのはシナリオMAXのシーン終了後の愛情度変動
		//シーンまでMAXにくることはあり得ない
		if (ScenarioLv >= (MaxLv-1))
		{
			//シーンがMAX
			//レベルが上がることはないがシーンは見れる場合がある
			nextlv = 0;

		}
		else
		{

			if (ScenarioLv == loveLv)
			{
				//終了時
				if (clearflag == false)
				{
					nextlv = 0;
				}
				else
				{
					nextlv = loveLv + 1;
				}

			}
			else if (ScenarioLv > loveLv)
			{
				nextlv =  ScenarioLv + 1;

			}
			else if (ScenarioLv < loveLv)
			{
				nextlv = ScenarioLv + 1;
			}
		}

		return nextlv;
	}



	//cp専用
	public int GetScenarioNowLvCp(int ScenarioLv, int loveLv)
	{
		// Cp rules: the cap is 10 rather than MaxLv-1, and equal levels always give 0 because
		// there is no clear flag.
		int next_scenariolv = 0;

		if (loveLv <= 0)
		{
			//シーン開始ではない
			return 0;
		}



		//終了
		if (ScenarioLv >= 10)
		{
			next_scenariolv = 0;

		}
		else
		{

			if (ScenarioLv == loveLv)
			{
				next_scenariolv = 0;

			}
			else if (ScenarioLv > loveLv)
			{
				next_scenariolv = ScenarioLv + 1;

			}
			else if (ScenarioLv < loveLv)
			{
				next_scenariolv = ScenarioLv + 1;
			}
		}

		return next_scenariolv;
	}











	//シナリオスクリプトがジョブにあるかチェック
	public bool CheckScenarioFlag(CharacterType chara, int ScenarioLv)
	{


		if (EncontTableList == null)
		{
			return false;
		}



		if (bSetHaveFlag == false)
		{
			return false;
		}



		// ScenarioLv indexes the row directly, so it must be below that character's row count or
		// indexing throws.
		int charano = (int)chara;
		int scenarioScriptNo = ScenarioLv;


		//キャラ検索
		if (EncontTableList[charano][scenarioScriptNo].charaType == charano)
		{
			bool isWork = true;
			for (int workcount = 0; workcount < HaveFlags.Count; workcount++)
			{

			}

			return isWork;
		}

		return false;

	}


	//基本lvのテーブルからフラグを作る
	//今までのシーン終了時点
	public void MakeNowEncountTable()
	{
		//作る作業
		for (int charano = 0; charano < CHARA_INDEX; charano++)
		{
			//セーブのキャラのレベル
			GameManager.stCharacterParameters parasave = GameParameterManegerScript.instance.GetCharacterParameter((CharacterType)charano);

			//レベルを取得
			int endlv = parasave.ScenarioLevel;

			//フラグに登録
			for (int lvcount = 0; lvcount <= endlv; lvcount++)
			{
				// Levels 0 to the saved level inclusive are collected; for example, ScenarioLevel
				// 2 adds flags from rows 0, 1 and 2. On and off flags go into the same list, and
				// lock_flag is not read.
				if (EncontTableList[charano][lvcount].on_flag != null)
				{
					AddHaveFlag(EncontTableList[charano][lvcount].on_flag);
				}
				if (EncontTableList[charano][lvcount].off_flag != null)
				{
					AddHaveFlag(EncontTableList[charano][lvcount].off_flag);
				}
			}



		}


		// Lookups in CheckEncounterLocation and CheckScenarioFlag stay disabled until this is set.
		bSetHaveFlag = true;




	}



	//cp専用
	public void MakeNowEncountTableCp()
	{
		//作る作業
		for (int charano = 0; charano < CHARA_INDEX; charano++)
		{
			//セーブのキャラのレベル
			GameManager.stCharacterParameters parasave = GameParameterManegerScript.instance.GetCharacterParameter((CharacterType)charano);

			//レベルを取得
			int endlv = parasave.CpScenarioLevel;

			// Same walk as MakeNowEncountTable, but bounded by CpScenarioLevel.
			for (int lvcount = 0; lvcount <= endlv; lvcount++)
			{
				if (EncontTableList[charano][lvcount].on_flag != null)
				{
					AddHaveFlag(EncontTableList[charano][lvcount].on_flag);
				}
				if (EncontTableList[charano][lvcount].off_flag != null)
				{
					AddHaveFlag(EncontTableList[charano][lvcount].off_flag);
				}
			}
		}

		bSetHaveFlag = true;
	}









	//場所を指定してキャラを返す。
	public void GetEncountChara(LocationType locid, ref List<CharacterType> charalist)
	{


		//登場判定
		//セーブから取る
		for (int charano = 0; charano < CHARA_INDEX; charano++)
		{
			//セーブのキャラのレベル
			GameManager.stCharacterParameters parasave = GameParameterManegerScript.instance.GetCharacterParameter((CharacterType)charano);


			//セーブから取る
			//愛情度レベル
			int loveLv = parasave.LoveLevel;
			//ルート進行度
			int scenarioLv = parasave.ScenarioLevel;
			//今のルートをクリアしている
			bool endflg = parasave.ScenarioEndFlg;

			//次で行う予定のシナリオレベル
			int scenarioNextLv = GetScenarioNowLv(scenarioLv, loveLv, endflg);


			// Even a next level of 0 is checked, against row 0. charalist is appended to and not
			// cleared, in character-index order.
			if (CheckScenarioFlag((CharacterType)charano, scenarioNextLv))
			{
				//指定した場所を探す
				if (CheckEncounterLocation((CharacterType)charano, scenarioNextLv) == locid)
				{
					charalist.Add((CharacterType)charano);
				}
			}
		}
	}




	//cp専用
	public void GetEncountCharaCp(LocationType locid, ref List<CharacterType> charalist)
	{


		//登場判定
		//セーブから取る
		for (int charano = 0; charano < CHARA_INDEX; charano++)
		{
			//セーブのキャラのレベル
			GameManager.stCharacterParameters parasave = GameParameterManegerScript.instance.GetCharacterParameter((CharacterType)charano);


			//セーブから取る
			//愛情度レベル
			int loveLv = parasave.CpLevel;
			//ルート進行度
			int scenarioLv = parasave.CpScenarioLevel;

			//次で行う予定のシナリオレベル
			int scenarioNextLv = GetScenarioNowLvCp(scenarioLv, loveLv);


			// Uses CpLevel and CpScenarioLevel, with no end flag.
			if (CheckScenarioFlag((CharacterType)charano, scenarioNextLv))
			{
				//指定した場所を探す
				if (CheckEncounterLocation((CharacterType)charano, scenarioNextLv) == locid)
				{
					charalist.Add((CharacterType)charano);
				}
			}
		}
	}






	//フラグの追加
	private void AddHaveFlag(string flagname)
	{
		HaveFlags.Add(flagname);
	}

	private void DelHaveFlag(string flagname)
	{
		// List.Remove removes only the first matching entry, so duplicates added by repeated Make
		// calls survive a single delete.
		HaveFlags.Remove(flagname);
	}







	//登録されているかチェックして返す
	private bool IsHaveFlag(string flagname)
	{
		// A linear search that is true if any copy of the flag is present.
		return HaveFlags.Contains(flagname);
	}




}
