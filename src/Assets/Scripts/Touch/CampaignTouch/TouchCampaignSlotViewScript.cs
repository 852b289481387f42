/*
 * Keeps a row of up to three slot items and plays the slot game on it. The first list fills the
 * row once; after that each touch adds an item at the next free slot, or, when the row is full,
 * shifts all items one slot, drops the oldest and flies the new one into the last slot. When three
 * item types match, CheckComplete starts either a fever that lasts until IsFever is set to false,
 * or an action point recovery that sends one item to a bar target. slotState is None only when
 * idle; new touches and fever starts are accepted only then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchCampaignSlotViewScript : MonoBehaviour
{
	//------------------------ Define ------------------------
	public enum SlotPosEnum
	{
		/// <summary>
		/// These values index SlotPositionX and SlotPositionY; index 0 is the rightmost slot.
		/// </summary>
		Right = 0,
		Center,
		Left,
	}

	public enum SlotState
	{
		None,
		StartTouch,
		MoveItem,
		CheckComplete,
		RecoverActionPoint,
		Fever,
		EndFever,
	}

	//------------------------ Define ------------------------

	//------------------------ Variable ------------------------
	public static readonly float[] SlotPositionX = new float[]{ -215f, -215f - 120f, -215f - 120f * 2 };

	/// <summary>
	/// The x values are -215, -335 and -455, so moving the item at index i by +SlotDistanceX puts
	/// it on index i-1, and index 0 lands at -95.
	/// </summary>
	public static readonly float[] SlotPositionY = new float[]{ -430f + 215, -430f + 215, -430f + 215 };
	const float SlotDistanceX = 120f;
	const int SlotCount = 3;
	/// <summary>
	/// Shows the flow: a touch goes StartTouch → MoveItem → CheckComplete, and then back to None,
	/// or on to Fever or RecoverActionPoint.
	/// </summary>
	[SerializeField]
	TouchCampaignSlotViewScript.SlotState slotState = TouchCampaignSlotViewScript.SlotState.None;
	[SerializeField]
	GameObject FeverAnime;
	[SerializeField]
	Transform FrameTransformParent;
	[SerializeField]
	Transform ClipTransformParent;
	[SerializeField]
	GameObject SlotItemPrefab;
	[SerializeField]
	Transform ActionPointBarTarget;
	[SerializeField]
	List<GameObject> SlotItemList = new List<GameObject>();
	/// <summary>
	/// Set to true until the first list arrives; after that only touches can add items.
	/// </summary>
	[SerializeField]
	bool isInit = true;
	//------------------------ Variable ------------------------

	//------------------------ Property ------------------------
	public bool IsFever{
		get{
			if (slotState != SlotState.Fever)
			{
				return false;
			}
			return true;
		}
		// Turning it on only works while idle with a full row; turning it off only works during
		// Fever.
		set
		{
			if (value)
			{
				if (slotState == SlotState.None)
				{
					if (SlotItemList.Count == SlotCount)
					{
						StartCoroutine(StartFever());
					}
				}
			}
			else
			{
				if (slotState == SlotState.Fever)
				{
					StartCoroutine(EndFever());
					// EndFever runs up to its first yield inside StartCoroutine, so the items are
					// already destroyed here, and EndFever keeps touches blocked for one frame.
					slotState = SlotState.EndFever;
				}
			}
		}
	}
	//------------------------ Property ------------------------

	//---------------------------------------------
	//
	// public
	//
	//---------------------------------------------

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public bool SetSlotParametersList(List<GameManager.stSlotParameters> list)
	{
		// Only the first call builds the row; later calls return false.
		if (isInit)
		{
			CreateViewInit(list);

			isInit = false;
			return true;
		}
		return false;
	}
	public bool SetSlotParameters(GameManager.stSlotParameters param, Vector3 touchPos)
	{
		// A touch is refused before the first list or while any animation or fever runs.
		if (!isInit)
		{
			if (slotState == SlotState.None)
			{
				slotState = SlotState.StartTouch;
				StartCoroutine(StartMoveItem(param, touchPos));
				return true;
			}
		}
		return false;
	}

	//---------------------------------------------
	//
	// private
	//
	//---------------------------------------------
	//---------------------------------------------
	//
	// void
	//
	//---------------------------------------------
	void CreateViewInit(List<GameManager.stSlotParameters> list)
	{
		// At most SlotCount items are created; any extra entries are ignored.
		int count = list.Count;
		if (count >= SlotCount)
		{
			count = SlotCount;
		}
		for (int i = 0; i < count; i++)
		{
			CreateSlotItem(list[i],
				new Vector3(SlotPositionX[i], SlotPositionY[i], 0f));

		}

		slotState = SlotState.CheckComplete;
		StartCoroutine(CheckComplete());
	}

	bool CreateSlotItem(GameManager.stSlotParameters param, Vector3 pos
		, TouchCampaignSlotItemPrefabScript.SlotItemMode slotItemMode = TouchCampaignSlotItemPrefabScript.SlotItemMode.None
		, Vector3 touchPos = new Vector3())
	{
		// The item is added to SlotItemList only after its script accepts the parameter; otherwise
		// the instance is destroyed and false is returned.
		GameObject obj = Instantiate(SlotItemPrefab) as GameObject;

		obj.transform.parent = ClipTransformParent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = Quaternion.identity;
		obj.SetActive(true);
		TouchCampaignSlotItemPrefabScript script = obj.GetComponent<TouchCampaignSlotItemPrefabScript>();
		if (script != null)
		{
			if (script.SetSlotParameter(param, slotItemMode, touchPos, FrameTransformParent, ClipTransformParent))
			{
				SlotItemList.Add(obj);
				return true;
			}
		}
		GameObject.Destroy(obj);
		return false;
	}

	IEnumerator StartMoveItem(GameManager.stSlotParameters param, Vector3 touchPos)
	{
		slotState = SlotState.MoveItem;
		int count = SlotItemList.Count;

		// With a free slot, the new item flies from the touch point to index count.
		if (count < SlotCount)
		{
			CreateSlotItem(param
				, new Vector3(SlotPositionX[count], SlotPositionY[count], 0f)
				, TouchCampaignSlotItemPrefabScript.SlotItemMode.TouchCreate
				, touchPos);
			TouchCampaignSlotItemPrefabScript script = SlotItemList[count].GetComponent <TouchCampaignSlotItemPrefabScript>();

			while (script.isAnimePlay)
			{
				yield return null;
			}
		}
		else
		{
			// With a full row, index 0 moves right to -95 and is destroyed, indices 1 and 2 move
			// onto 0 and 1, and the new item takes index 2.
			bool isfirst = true;
			for (int i = 0; i < count; i++)
			{
				TouchCampaignSlotItemPrefabScript script = SlotItemList[i].GetComponent
					<TouchCampaignSlotItemPrefabScript>();
				TouchCampaignSlotItemPrefabScript.SlotItemMode mode = TouchCampaignSlotItemPrefabScript.SlotItemMode.Move;

				if (isfirst == true)
				{
					mode = TouchCampaignSlotItemPrefabScript.SlotItemMode.MoveAndDestory;
					isfirst = false;
				}
				script.MoveItem(mode, new Vector3(SlotPositionX[i] + SlotDistanceX, SlotPositionY[i], 0f));
			}
			// The leaving item is removed from the list right away, while its move and destroy
			// keep running on their own.
			SlotItemList.RemoveAt(0);
			CreateSlotItem(param
				, new Vector3(SlotPositionX[count-1], SlotPositionY[count-1], 0f)
				, TouchCampaignSlotItemPrefabScript.SlotItemMode.TouchCreate
				, touchPos);
			// After the removal and the add, index count-1 is the new item; only its fly-in is
			// awaited.
			TouchCampaignSlotItemPrefabScript script2 = SlotItemList[count-1].GetComponent <TouchCampaignSlotItemPrefabScript>();

			while (script2.isAnimePlay)
			{
				yield return null;
			}
		}
		yield return null;
		slotState = SlotState.CheckComplete;
		yield return StartCoroutine(CheckComplete());
	}

	IEnumerator CheckComplete()
	{
		int count = SlotItemList.Count;
		bool isfirst = true;
		bool isCompleted = true;
		// This value is overwritten by the first item whenever the row is full, and the match is
		// checked only then.
		GameManager.SlotItemType BeforeSlotItemType = GameManager.SlotItemType.Fever;

		if (count == SlotCount)
		{
			for (int i = 0; i < count; i++)
			{
				TouchCampaignSlotItemPrefabScript script = SlotItemList[i].GetComponent
					<TouchCampaignSlotItemPrefabScript>();

				if(isfirst == true)
				{
					BeforeSlotItemType = script.SlotParameter.slotItemType;
					isfirst = false;
				}
				else
				{
					if (BeforeSlotItemType != script.SlotParameter.slotItemType)
					{
						isCompleted = false;
						break;
					}
				}
			}
		}
		else
		{
			isCompleted = false;
		}

		// All three types match: Fever and RecoverActionPoint get their effects, and any other
		// type just returns to idle.
		if (isCompleted)
		{
			switch (BeforeSlotItemType)
			{
				case GameManager.SlotItemType.Fever:
					yield return StartCoroutine(StartFever());
					break;

				case GameManager.SlotItemType.RecoverActionPoint:
					yield return StartCoroutine(StartRecoverActionPoint());
					break;

				default:
					slotState = SlotState.None;
					break;
			}
		}
		else
		{
			slotState = SlotState.None;
		}
	}

	// スロット完了、フィバー開始
	IEnumerator StartFever()
	{
		// The items stay in the list during the fever, and EndFever destroys them.
		slotState = SlotState.Fever;

		for (int i = 0; i < SlotItemList.Count; i++)
		{
			TouchCampaignSlotItemPrefabScript script = SlotItemList[i].GetComponent
				<TouchCampaignSlotItemPrefabScript>();

			script.StartFeverAnime();			
		}
		//フィーバー開始演出終了待ち
		TouchCampaignSlotItemPrefabScript checkscript = SlotItemList[0].GetComponent
							<TouchCampaignSlotItemPrefabScript>();

		// Only the first item is polled; all items start the same punch together.
		while (checkscript.isAnimePlay)
		{
			yield return null;
		}

		// フィーバー演出
		FeverAnime.SetActive(true);
	}

	// スロット完了、フィバー終了
	IEnumerator EndFever()
	{
		//フィーバー演出終了
		FeverAnime.SetActive(false);

		// Every item is destroyed and the list is emptied, so the next touch starts a new row.
		for (int i = 0; i < SlotItemList.Count; i++)
		{
			TouchCampaignSlotItemPrefabScript script = SlotItemList[i].GetComponent
				<TouchCampaignSlotItemPrefabScript>();

			script.EndFeverAnime();
		}
		SlotItemList.Clear();

		yield return null;
		slotState = SlotState.None;
	}

	// スロット完了、AP回復演出
	IEnumerator StartRecoverActionPoint()
	{
		slotState = SlotState.RecoverActionPoint;
		TouchCampaignSlotItemPrefabScript centerScript = null;

		for (int i = 0; i < SlotItemList.Count; i++)
		{
			TouchCampaignSlotItemPrefabScript script = SlotItemList[i].GetComponent
				<TouchCampaignSlotItemPrefabScript>();

			bool isDestroy = true;
			// Only the centre item survives the collect; the others destroy themselves once they
			// arrive.
			if (i == (int)SlotPosEnum.Center)
			{
				isDestroy = false;
				centerScript = script;
			}
			script.StartCollectAnime(new Vector3(SlotPositionX[(int)SlotPosEnum.Center],
				SlotPositionY[(int)SlotPosEnum.Center], 0f),
				isDestroy);
		}

		//演出終了待ち
		TouchCampaignSlotItemPrefabScript checkscript = SlotItemList[0].GetComponent
							<TouchCampaignSlotItemPrefabScript>();
		// The first item's script is taken before the list is cleared, so it can still be polled.
		SlotItemList.Clear();
		while (checkscript.isAnimePlay)
		{
			yield return null;
		}

		// HPバーに向かう演出
		centerScript.StartMoveForRecoverActionPoint(ActionPointBarTarget.localPosition);
		// Once the centre item has flown to the bar target and destroyed itself, the view goes
		// back to idle.
		while (centerScript.isAnimePlay)
		{
			yield return null;
		}
		slotState = SlotState.None;
	}
}
