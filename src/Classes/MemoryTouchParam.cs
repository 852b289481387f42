/*
 * Loads a JSON definition table into in-memory lists of locations, costumes and favorability
 * levels, and answers lookups on them. It also builds per-character touch reaction rows from
 * separately supplied JSON. JsonDownLoad is a coroutine, and the lookup methods find data only
 * after it finishes; IsSetupEnd reports that. SetTouchReactionDataFormJson fills TouchTable and
 * Touch_Recovery, which GetTouchReactionKey and GetTouchRecovery then read. GetTouchReactionKey
 * writes a per-type counter back into TouchTable, so repeated calls cycle through a character's
 * reactions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utage;
using GameManager;

public class MemoryTouchParam : MonoBehaviour
{
	[SerializeField]
	ResourceLoadForWWWScript resourceLoadForWWWScript;
	private string resourcePath;
	private bool isEnd = false;

	// 取得表示に使うテーブル
	public struct LocationList
	{
		public string key;	// 取得キー
		public string name;	// 地名
		public string id;	// 番号
		public int use;		// 使用可能：1 使用不可：0
		public int def;		// 初期取得はo
	}
	private List<LocationList> LocationTable;

	public struct CostumeList
	{
		public string key;		// 取得キー
		public string name;		// 制服名
		public string text;		// 説明テキスト
		public string id;		// 番号
		public int def;			// 初期取得はo
	}
	private List<CostumeList> CostumeTable;

	public struct FavorableList
	{
		public string key;			// 取得キー
		public string name;			// 好感度属性名
		public string id;			// 属性番号
		public int level_low;		// 選択に必要な好感度
		public int level_hi;		// 上位属性の場合好感度差分必要
	}
	private List<FavorableList> FavorabTable;

	public struct ReactionList
	{
		public string reaction_key;
		public int type_key;
	}
	public struct TouchList
	{
		public string chara_key;// リアクションを変更するキャラ
		public string touch_key;//変更先値
		public List<ReactionList> reactionTable;
		public int[] touchcount;
		public int[] touchcountMax;
	}
	private List<TouchList> TouchTable;
	
	public int[] Touch_Recovery = new int[5];// 回復数

	public struct NameAndKey
	{
		public string key;
		public string name;
	}

	// ----------------------------------------------------------------------------
	// Unityイベント
	// ----------------------------------------------------------------------------
	void Awake()
	{
		// The lists are created once here. JsonDownLoad and SetTouchReactionDataFormJson only
		// append to them, so calling either twice duplicates entries.
		isEnd = false;
		resourcePath = "/Resources/data/HatsuutaDefineTable.json";
		LocationTable = new List<LocationList>();
		CostumeTable = new List<CostumeList>();
		FavorabTable = new List<FavorableList>();
		TouchTable = new List<TouchList>();
		for (int cnt = 0; cnt < 5; ++cnt) // タッチリアクション種類
		{
			Touch_Recovery[cnt] = 0;
		}
	}

	void Update()
	{

	}
	
	// ----------------------------------------------------------------------------
	// 定義テーブルの読み込み
	// ----------------------------------------------------------------------------
	public IEnumerator JsonDownLoad()
	{
		// A new loader component is added on each call, and the coroutine yields one frame at a
		// time until its IsAccess flag turns false.
		resourceLoadForWWWScript = this.gameObject.AddComponent<ResourceLoadForWWWScript>();
		resourceLoadForWWWScript.Load(resourcePath);
		
		while (resourceLoadForWWWScript.IsAccess == true)
		{
			yield return 0;
		}
		JSONObject json = new JSONObject(resourceLoadForWWWScript.GetJsonText());
		
		if(json != null)
		{
			// ロケーション定義情報-----
			JSONObject DefineList = json.GetField("DefineList");
			// Each element must carry every field read below. The JSON field "used" feeds the use
			// flag, and numeric fields are truncated to int.
			JSONObject LocationList_json = DefineList.GetField("LocationList");
			for (int no = 0; no < LocationList_json.Count; ++no)
			{
				LocationList data;
				data.id = LocationList_json[no].GetField("id").str;
				data.name = LocationList_json[no].GetField("name").str;
				data.key = LocationList_json[no].GetField("key").str;
				data.use = (int)LocationList_json[no].GetField("used").n;
				data.def = (int)LocationList_json[no].GetField("def").n;
				LocationTable.Add(data);
			}
			
			// 制服情報-----
			JSONObject CostumeList_json = DefineList.GetField("CostumeList");
			for (int no = 0; no < CostumeList_json.Count; ++no)
			{
				CostumeList data;
				data.id = CostumeList_json[no].GetField("id").str;
				data.name = CostumeList_json[no].GetField("name").str;
				data.text = CostumeList_json[no].GetField("text").str;
				data.key = CostumeList_json[no].GetField("key").str;
				data.def = (int)CostumeList_json[no].GetField("def").n;
				CostumeTable.Add(data);
			}

			// 好感度定義情報-----
			JSONObject FavorableList_json = DefineList.GetField("FavorableList");
			for (int no = 0; no < FavorableList_json.Count; ++no)
			{
				FavorableList data;
				data.id = FavorableList_json[no].GetField("id").str;
				data.name = FavorableList_json[no].GetField("name").str;
				data.key = FavorableList_json[no].GetField("key").str;
				data.level_low = (int)FavorableList_json[no].GetField("level_low").n;
				data.level_hi = (int)FavorableList_json[no].GetField("level_hi").n;
				FavorabTable.Add(data);
			}
			// Set only after all three tables are filled, so IsSetupEnd returning true means the
			// lookups are ready.
			isEnd = true;
		}
	}
	public bool IsSetupEnd()
	{
		return isEnd;
	}
	/// <summary>
	/// Returns the key of the location at position no in file order. With three locations, no = 3
	/// or no = -1 gives an empty string.
	/// </summary>
	public string GetBgTex(int no)
	{
		if(no >= 0 && no < LocationTable.Count)
		{
			return LocationTable[no].key;
		}
		return string.Empty;
	}
	/// <summary>
	/// For each name in CharaSerchStr it walks every JSON entry and appends one row, so the table
	/// ends with names × entries rows. Only rows whose character_key equals the "cha_"-prefixed
	/// name get reactions; the rest keep zero maxima. Returns false only for a null argument.
	/// </summary>
	public bool SetTouchReactionDataFormJson(JSONObject touch_data)
	{
		if(touch_data != null)
		{
			for (int cnt = 0; cnt < GameManager.defineManagerScript.CharaSerchStr.Length; ++cnt)
			{
				string tmp = "cha_" + GameManager.defineManagerScript.CharaSerchStr[cnt];
				for (int no = 0; no < touch_data.Count; ++no)
				{
					var jsonCha = touch_data[no].GetField ("character_key");
					var jsonKey = touch_data[no].GetField ("touch_key");
					var jsonReact = touch_data[no].GetField ("reaction_list");
					TouchList	data;
					data.chara_key = tmp;
					data.touch_key = jsonKey.str;
					data.reactionTable = new List<ReactionList>();
					// There are ten slots per row, and a reaction's type is used directly as the
					// index, so types must lie in 0 to 9.
					data.touchcount = new int[10];
					data.touchcountMax = new int[10];
					
					for (int cnt2 = 0; cnt2 < 10; ++cnt2)
					{
						data.touchcount[cnt2] = 0;
						data.touchcountMax[cnt2] = 0;
					}
					if (jsonCha.str == tmp)
					{	// キャラ単位のタッチ情報
						for (int n = 0; n < jsonReact.Count; ++n)
						{	// タッチ時のリアクション
							int type = (int)jsonReact[n].GetField ("type").n;
							ReactionList	redata;
							redata.reaction_key = jsonReact [n].GetField ("reaction_key").str;
							redata.type_key = type;
							data.reactionTable.Add (redata);
							// Counts the reactions of each type in the row. For example, types 0,
							// 0, 2 give slot 0 the value 2 and slot 2 the value 1.
							data.touchcountMax[type] ++;
							Touch_Recovery[cnt]++;
						}
					}
					TouchTable.Add(data);
				}
			}
			return true;
		}
		return false;
	}
	// 使用できるロケーション一覧取得
	public List<NameAndKey> GetUsedLocationList()
	{
		// Keeps only rows whose use equals 1, in file order.
		List<NameAndKey> data = new List<NameAndKey>();
		for (int cnt = 0; cnt < LocationTable.Count; ++cnt)
		{
			NameAndKey tmp;
			if (LocationTable[cnt].use == 1)
			{	// 使用可能 
				tmp.key = LocationTable[cnt].key;
				tmp.name = LocationTable[cnt].name;
				data.Add(tmp);
			}
		}
		return data;	
	}
	/// <summary>
	/// Returns every row whose level_low is at or below lovelevel, with the row id placed in the
	/// result's key field. Rows with level_low 0, 50 and 100 and a lovelevel of 60 yield the first
	/// two.
	/// </summary>
	public List<NameAndKey> GetUsedFavorabList(int lovelevel)
	{
		List<NameAndKey> data = new List<NameAndKey>();
		for (int cnt = 0; cnt < FavorabTable.Count; ++cnt)
		{
			NameAndKey tmp;
			if (lovelevel >= FavorabTable[cnt].level_low)	// 好感度要素の最低値よりも高い値であれば添字
			{	// 使用可能 
				tmp.key = FavorabTable[cnt].id;
				tmp.name = FavorabTable[cnt].name;
				data.Add(tmp);
			}
		}
		return data;	
	}
	/// <summary>
	/// Returns the level_low of the first row whose id parses to favtype, or 0 if none matches.
	/// int.Parse throws on a non-numeric id.
	/// </summary>
	public int GetFavorabToLevel(int favtype)
	{
		int data = 0;
		for (int cnt = 0; cnt < FavorabTable.Count; ++cnt)
		{
			FavorableList tmp = (FavorableList)FavorabTable [cnt];
			if (int.Parse (tmp.id) == favtype)		// IDが同じ
			{	// 使用可能 
				data = FavorabTable[cnt].level_low;
				break;
			}
		}
		return data;	
	}
	/// <summary>
	/// There is no bounds check, so no must be 0 to 4.
	/// </summary>
	public int GetTouchRecovery(int no)
	{
		return Touch_Recovery [no];
	}
	// キャラの状態でリアクションを取得する
	public string GetTouchReactionKey(GameManager.CharacterType charaType, int point, int FavorabType)
	{
		// The row keys are built from the character: "cha_" plus the search string, and the search
		// string plus "_t0" plus FavorabType (3 gives "_t03"). Only the first matching row is
		// used; if none matches, the result is empty.
		string data = string.Empty;
		//キャラクター情報の取得
		int charano = (int)charaType;
		string chaname = "cha_" + GameManager.defineManagerScript.CharaSerchStr[charano];
		string message = GameManager.defineManagerScript.CharaSerchStr[charano] + "_t0" + FavorabType.ToString();
		for (int cnt = 0; cnt < TouchTable.Count; ++cnt)
		{
			TouchList tmp = (TouchList)TouchTable [cnt];
			if (tmp.chara_key == chaname && tmp.touch_key == message)
			{	// キャラ名で探して、リアクションの種類で分け、想定回数で並べ替える
				if (TouchTable [cnt].touchcountMax [point] == 0)
				{	// 0の場合除外(普通はありえない)
					// Leaving here also prevents the modulo by zero on the next line.
					return data;
				}
				// Takes the chacount-th reaction of type point and stores chacount + 1. With a
				// maximum of 3, the stored counter goes 1, 2, 3, and then 3 % 3 = 0 starts over.
				int chacount = TouchTable [cnt].touchcount [point] % TouchTable [cnt].touchcountMax [point];	// 現在位置
				int no = 0;
				for (int cnt2 = 0; cnt2 < TouchTable [cnt].reactionTable.Count; ++cnt2)
				{
					ReactionList tmp2 = TouchTable[cnt].reactionTable[cnt2];
					if (tmp2.type_key == point)
					{
						if (no == chacount)
						{
							data = TouchTable [cnt].reactionTable [cnt2].reaction_key.Substring (4);	// 最初のcha_の4文字以外
							TouchTable [cnt].touchcount [point] = chacount + 1;
							break;
						}
						no++;
					}
				}
				break;
			}
		}
		return data;	
	}
	// 制服名取得
	public string GetCostumeName(string itemkey)
	{
		// Linear search by key. The fixed fallback string is returned when the key is absent or
		// the table is empty.
		string data = "制服";
		for (int cnt = 0; cnt < CostumeTable.Count; ++cnt)
		{
			if (itemkey == CostumeTable [cnt].key)
			{
				data = CostumeTable [cnt].name;
				break;
			}
		}
		return data;
	}
	
	// 制服説明テキスト取得
	public string GetCostumeText(string itemkey)
	{
		// Same search and fallback as GetCostumeName, but it returns the description text.
		string data = "制服";
		for (int cnt = 0; cnt < CostumeTable.Count; ++cnt)
		{
			if (itemkey == CostumeTable [cnt].key)
			{
				data = CostumeTable [cnt].text;
				break;
			}
		}
		return data;
	}
}
