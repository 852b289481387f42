/*
 * Builds and scrolls the minigame's side-scrolling world: three sky panels, three background
 * panels and three stage segments sit 1138 units apart, and each segment's object parent is filled
 * with tiles and items read from MinigameStageManager's stageData rows. Start must run before
 * Init, because Init's AddPool writes into objectPoolList, which only Start creates; Init empties
 * the background lists, so SetBackground must follow it before Update or CreateStage index them.
 * CreateStartStageData fills all three segments, then each CreateStage call recycles the leftmost
 * segment into the pool, moves the leftmost background and stage panels to the right end and
 * refills that segment. SetObject and AddPool share the pool and match objects by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MinigameManager {
/// <summary>
/// Reads game state, stage type and stage counts from MinigameParameterManager and tile rows from
/// MinigameStageManager through their singleton instances.
/// </summary>
public class MinigameObjectManager : SingletonMonoBehaviourScript<MinigameObjectManager> {

	/// <summary>
	/// Instantiated FAVORITE_EFFECT_COUNT times in Start under effectRoot and reused by
	/// SetMoveEraseObject.
	/// </summary>
	[SerializeField]private GameObject favoriteEffectPrefab;
	/// <summary>
	/// Its world x and y are the destination of every effect tween.
	/// </summary>
	[SerializeField]private GameObject favoriteMovePoint;
	[SerializeField] private GameObject effectRoot;
	public GameObject bgSkyParent;
	public GameObject[] bgSky;
	public GameObject[] bgSkyEvening;
	public GameObject bgParent;
	public GameObject[] bgTown;
	public GameObject[] bgTownEvening;
	public GameObject[] bgBridge;
	public GameObject[] bgBridgeEvening;
	public GameObject[] bgShop;
	/// <summary>
	/// Needs at least three entries, since CreateStage indexes bgStageList[0] and [2]; Init spaces
	/// them 1138 apart in array order.
	/// </summary>
	public GameObject[] stageObject;
	/// <summary>
	/// Exactly three segment parents, indexed by stageNo - 1 where stageNo runs 1 to 3.
	/// </summary>
	public GameObject[] objectParent;
	/// <summary>
	/// Three start areas; Init shows only index 1, and CreateStage switches them on in the order 2,
	/// 0, 1.
	/// </summary>
	public GameObject[] startArea;

	/// <summary>
	/// Parent for inactive recycled objects; SetObject searches its children by name.
	/// </summary>
	public GameObject objectPool;
	public GameObject groundCPrefab;
	public GameObject groundLPrefab;
	public GameObject groundRPrefab;
	public GameObject blockTopPrefab;
	public GameObject blockUnderPrefab;
	public GameObject blockPrefab;
	public GameObject cloudCPrefab;
	public GameObject cloudLPrefab;
	public GameObject cloudRPrefab;
	public GameObject cloudOnlyPrefab;
	public GameObject cloudRainPrefab;
	public GameObject carPrefab;
	public GameObject cheesePrefab;
	public GameObject sabaPrefab;
	public GameObject hamburgerPrefab;

	public GameObject omuricePrefab;
	public GameObject cakePrefab;
	public GameObject coinPrefab;
	public GameObject speedUpPrefab;
	public GameObject goalPrefab;

	/// <summary>
	/// Each list is kept ordered left to right, so index 0 is always the panel that gets moved to
	/// the right end.
	/// </summary>
	private List<GameObject> bgSkyList;
	private List<GameObject> bgObjectList;
	private List<GameObject> bgStageList;

	/// <summary>
	/// Distance per second passed to Translate for each sky panel.
	/// </summary>
	private float skyMoveSpeed;
	/// <summary>
	/// Which segment parent (1 to 3) the next fill goes into; advances 1, 2, 3, 1 after each fill.
	/// </summary>
	private int stageNo;
	/// <summary>
	/// Number of segments filled so far, compared with StageLastNum to choose normal or end data.
	/// </summary>
	private int stageCount;
	/// <summary>
	/// Together with stageOrderOrder, selects the stageData rows for the next fill; stageOrderOrder
	/// alternates 1 and 2, and stageOrder rises after each 2.
	/// </summary>
	private int stageOrder;
	private int stageOrderOrder;
	/// <summary>
	/// Set once end data has been placed; from then on CreateStage hides the passed segment instead
	/// of pooling its objects.
	/// </summary>
	private bool isStageCreateEnd;
	/// <summary>
	/// Index of the start area switched on by the next CreateStage.
	/// </summary>
	private int startAreaNo;
	/// <summary>
	/// New or reactivated objects in the current SetStageObject run; the run waits a frame after
	/// more than 20.
	/// </summary>
	private int setObjectCount;
	/// <summary>
	/// Pooled objects available for reuse, appended by AddPool and removed by SetObject.
	/// </summary>
	private List<GameObject> objectPoolList;
		
	/// <summary>
	/// Effect objects for SetMoveEraseObject; an inactive object is free to use.
	/// </summary>
	List<MoveEraseObject> moveEraseObjectList = new List<MoveEraseObject>();
	readonly int FAVORITE_EFFECT_COUNT = 2;
	
	int moveEraseIndex = 0;

	/// <summary>
	/// Resets the stage counters and rebuilds the three panel lists; bgSkyList and bgObjectList
	/// stay empty until SetBackground refills them.
	/// </summary>
	public override void OnInitialize() {
		bgSkyList = new List<GameObject>();
		bgObjectList = new List<GameObject>();
		bgStageList = new List<GameObject>();
		for (int i = 0; i < stageObject.Length; i++) {
			bgStageList.Add(stageObject[i]);
		}
		skyMoveSpeed = 0.4f;
		stageNo = 1;
		stageCount = 0;
		stageOrder = 1;
		stageOrderOrder = 1;
		isStageCreateEnd = false;
		// Makes the first CreateStage switch on startArea[2].
		startAreaNo = 2;
		setObjectCount = 0;
	}

	void Start () {
		// Created here and not in OnInitialize, so pooled objects survive Init.
		objectPoolList = new List<GameObject>();
		moveEraseObjectList.Clear();
		for ( int i = 0 ; i < FAVORITE_EFFECT_COUNT ; i++ ) {
			// Each copy is parented and zeroed so it starts at effectRoot's origin; eulerAngles
			// resets the world rotation.
			GameObject go = Instantiate ( favoriteEffectPrefab ) as GameObject;
			go.transform.parent = effectRoot.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.eulerAngles = Vector3.zero;
			MoveEraseObject obj = new MoveEraseObject ();
			obj.obj = go;
			obj.obj.SetActive ( false );
			moveEraseObjectList.Add ( obj );
		}
	}

	/**
	 * 背景設定
	 */
	public void SetBackground () {
		GameObject[] sky = new GameObject[3];
		GameObject[] backGround = new GameObject[3];
		// Stage types 1 to 5 choose the sky and background sets; in campaign play Random.Range(0,
		// 5) gives 0 to 4, so the +1 reaches every case from 1 to 5.
		int bgType = SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType;
		if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCampaign ) {	bgType = Random.Range ( 0, 5 ) + 1; }	// ランダムで表示
		switch (bgType) {
		case 1: sky = bgSky; backGround = bgTown; break;
		case 2: sky = bgSkyEvening; backGround = bgTownEvening; break;
		case 3: sky = bgSky; backGround = bgShop; break;
		case 4: sky = bgSky; backGround = bgBridge; break;
		case 5: sky = bgSkyEvening; backGround = bgBridgeEvening; break;
		default: sky = bgSky; backGround = bgTown; break;
		}

		// Destroy takes effect later in the frame, so childCount does not drop inside this loop
		// and every old panel is visited.
		for (int i = 0; i < bgSkyParent.transform.childCount;i++) {
			GameObject obj = bgSkyParent.transform.GetChild(i).gameObject;
			Destroy(obj);
		}
		bgSkyList.Clear();
		float addPos = 0;
		// Assumes each chosen array has at least three prefabs; panels land at x = 0, 1138 and
		// 2276.
		for (int i=0; i<3; i++) {
			GameObject obj = NGUITools.AddChild(bgSkyParent, sky[i]);
			// Prefabs may be stored inactive, so the copy is switched on.
			if (obj.activeSelf == false) {  obj.SetActive(true);	}
			Vector3 pos = obj.transform.localPosition;
			pos.x = addPos;
			obj.transform.localPosition = pos;
			addPos += 1138;
			// Gives the copy the prefab's name.
			obj.name = obj.name.Replace("(Clone)" , string.Empty);
			bgSkyList.Add(obj);
		}

		for (int i = 0; i < bgParent.transform.childCount; i++) {
			GameObject obj = bgParent.transform.GetChild(i).gameObject;
			Destroy(obj);
		}
		bgObjectList.Clear();
		addPos = 0;
		for (int i=0; i<3; i++) {
			GameObject obj = NGUITools.AddChild(bgParent, backGround[i]);
			if (obj.activeSelf == false) {  obj.SetActive(true);	}
			Vector3 pos = obj.transform.localPosition;
			pos.x = addPos;
			obj.transform.localPosition = pos;
			addPos += 1138;
			obj.name = obj.name.Replace("(Clone)" , string.Empty);
			bgObjectList.Add(obj);
		}	
	}

	/**
	 * 初期化・再配置
	 */
	public void Init() {
		// Resets counters first, then returns every placed object of all three segments to the
		// pool.
		OnInitialize();
		for (int i = 0; i < objectParent.Length; i++) {
			// AddPool reparents the child at once, so childCount shrinks and GetChild(0) always
			// reaches the next child; an index loop would skip every other child.
			while (objectParent[i].transform.childCount != 0) {
				GameObject obj = objectParent[i].transform.GetChild(0).gameObject;
				AddPool(obj);
			}
		}

		// Only the middle start area is visible after a reset.
		if (startArea[0].activeSelf) {	startArea[0].SetActive(false);	}
		if (!startArea[1].activeSelf) {	startArea[1].SetActive(true);	}
		if (startArea[2].activeSelf) {	startArea[2].SetActive(false);}

		// Segments go back to x = 0, 1138 and 2276, matching the order OnInitialize copied into
		// bgStageList.
		float addPos = 0;
		for (int i=0; i<stageObject.Length; i++) {
			Vector3 pos = stageObject[i].transform.localPosition;
			pos.x = addPos;
			stageObject[i].transform.localPosition = pos;
			addPos += 1138;
		}

	}
			
	void Update () {
		// The sky scrolls only while the game is running.
		if (
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Pause ||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Start ||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Clear ||
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.GameOver ) {
			return;
		}
		bool isSkyReset = false;
		// Every panel moves left; reaching -1138, one panel width past the origin, marks the
		// leftmost panel for wrapping.
		for (int i=0; i<bgSkyList.Count; i++) {
			bgSkyList[i].transform.Translate(Vector3.left * skyMoveSpeed * Time.deltaTime);
			Vector3 pos = bgSkyList[i].transform.localPosition;
			if (pos.x <= -1138) {	isSkyReset = true;	}
		}

		if (isSkyReset) {
			Vector3 pos = bgSkyList[0].transform.localPosition;
			// For panels at -1138, 0 and 1138, the first moves to 2276; at most one panel wraps
			// per frame.
			pos.x = bgSkyList[2].transform.localPosition.x + 1138;
			bgSkyList[0].transform.localPosition = pos;
			bgSkyList.Add(bgSkyList[0]);
			bgSkyList.RemoveAt(0);
			isSkyReset = false;
		}
	}

	/// <summary>
	/// Advances the segment cycle by one: recycles the passed segment, moves the leftmost
	/// background and stage panels to the right end and fills the freed parent.
	/// </summary>
	public void CreateStage() {
		SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageEndCount += 1;
		// Once the incremented StageEndCount reaches StageLastNum - 1, the call changes nothing
		// else.
		if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageEndCount >= SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageLastNum - 1 ) {
			return;
		}
		// Pools the segment's objects while end data is not yet placed, or when stageCount equals
		// StageLastNum; otherwise the whole parent is hidden.
		if (!isStageCreateEnd || stageCount == SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageLastNum) {
			while (objectParent[stageNo-1].transform.childCount != 0) {
				GameObject obj = objectParent[stageNo-1].transform.GetChild(0).gameObject;
				AddPool(obj);
			}
		} else {
			objectParent[stageNo-1].gameObject.SetActive(false);
		}
		// Same left-to-right rotation as the sky wrap in Update: with panels at 0, 1138 and 2276,
		// the first moves to 3414.
		Vector3 pos = bgObjectList[0].transform.localPosition;
		pos.x = bgObjectList[2].transform.localPosition.x + 1138;
		bgObjectList[0].transform.localPosition = pos;
		bgObjectList.Add(bgObjectList[0]);
		bgObjectList.RemoveAt(0);

		pos = bgStageList[0].transform.localPosition;
		pos.x = bgStageList[2].transform.localPosition.x + 1138;
		bgStageList[0].transform.localPosition = pos;
		bgStageList.Add(bgStageList[0]);
		bgStageList.RemoveAt(0);

		// The assignment in the next line gives the order 2, 0, 1, 2.
		startArea[startAreaNo].SetActive(true);
		startAreaNo = startAreaNo == 2 ? 0 : startAreaNo += 1;
		// Normal data while stageCount is below StageLastNum - 1; at StageLastNum - 1 or
		// StageLastNum, end data; above that, nothing is filled.
		if ( stageCount < SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageLastNum -1 ) {
			CreateStageData();
		} else if ( stageCount < SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageLastNum || stageCount == SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageLastNum ) {
			CreateEndStageData();
			isStageCreateEnd = true;
		}
	}

	/// <summary>
	/// Fills parents 1 to 3 with rows (1,1), (2,1) and (2,2). After Init stageCount is 0 while
	/// these coroutines run, so SetStageObject never yields and all three fills finish within this
	/// call. stageNo stays 1 and stageOrderOrder stays 1, so the next fill puts rows (3,1) into
	/// parent 1.
	/// </summary>
	public void CreateStartStageData() {
		StartCoroutine(SetStageObject(1, 1, 1));
		StartCoroutine(SetStageObject(2, 2, 1));
		StartCoroutine(SetStageObject(3, 2, 2));
		stageCount = 3;
		stageOrder = 3;
	}

	/// <summary>
	/// After the start fills, successive calls use (3,1), (3,2), (4,1) and so on, each in the next
	/// parent.
	/// </summary>
	public void CreateStageData() {
		StartCoroutine(SetStageObject(stageNo, stageOrder, stageOrderOrder));
		if (stageOrderOrder == 1) {
			stageOrderOrder = 2;
		} else if (stageOrderOrder == 2) {
			stageOrder += 1;
			stageOrderOrder = 1;
		}
		stageNo = stageNo == 3 ? 1 : stageNo += 1;
		stageCount += 1;
	}
	/// <summary>
	/// Does not advance stageOrder or stageOrderOrder, so a second end fill reuses the same rows in
	/// the next parent.
	/// </summary>
	public void CreateEndStageData() {
		StartCoroutine(SetStageObject(stageNo, stageOrder, stageOrderOrder));
		stageNo = stageNo == 3 ? 1 : stageNo += 1;
		stageCount += 1;
	}
	/// <summary>
	/// The parameter stageOrder hides the field of the same name inside this method; parentNum
	/// outside 1 to 3 leaves parent null.
	/// </summary>
	private IEnumerator SetStageObject(int parentNum, int stageOrder, int order) {
		GameObject parent = null;
		switch (parentNum) {
		case 1: parent = objectParent[0]; break;
		case 2: parent = objectParent[1]; break;
		case 3: parent = objectParent[2]; break;
		}

		setObjectCount = 0;
		string itemID = string.Empty;
		int heightNum = 0;
		GameObject obj = null;
		bool isGroundFirst = false;
		bool isGroundCenterFirst = false;
		// Scans all rows and keeps those whose stageOrder and order match. Runs are found by
		// comparing each row with the next, so each row's tiles must sit together in increasing x.
		for (int i = 0; i < SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData.Count; i++) {
			// Reads the field stageCount at each step, so the first three segments are built in a
			// single frame.
			if (setObjectCount > 20 && stageCount > 3) {
				yield return 0;
				setObjectCount = 0;
			}
			if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].stageOrder == stageOrder && SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].order == order) {
				// A new y starts a new row, so runs never carry over between rows.
				if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y != heightNum) {
					heightNum = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y;
					itemID = string.Empty;
					isGroundFirst = false;
					isGroundCenterFirst = false;
				}

				// Ground runs become one left piece, one centre piece that widens by 36 per
				// further tile, and one right piece. For F at x = 5 to 9: x5 makes FL, x6 the
				// centre, x7 and x8 widen it by 72, x9 makes FR. Stage types 4 and 5 use block
				// pieces instead.
				if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID == "F") {
					// First tile of a run, except at x = 1, which counts as continuing from the
					// previous segment and falls through to the centre case.
					if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID != itemID && SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x != 1) {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 4 || SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 5 ) {
							SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "J";
						} else {
							SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "FL";
						}
						// On type 4 or 5 a block at column 32, y 17 or 18, is not placed.
						if (!isGroundFirst) {
							bool isBlock = false;
							if ( SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID == "J" ) {
								if ( SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x == 32 ) { 
									if ( SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y == 17|| 
									     SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y == 18 ) {
										isBlock = true;
									}
								}
							}
							if ( isBlock == false ) {
								obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
								obj.collider2D.enabled = true;
								isGroundFirst = true;
							}
						}
					} else if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x == 32) {
						// Column 32 is the last one laid out here, so a run reaching it gets no
						// right piece.
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 4 || SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 5 ) {
							SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "J";
						}
						if (!isGroundFirst) {
							obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
							obj.collider2D.enabled = true;
						} else {
							if (!isGroundCenterFirst) {
								obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
								obj.collider2D.enabled = true;
							} else {
								// obj is still the centre piece from the previous tile on this
								// row, so it is widened instead of adding an object.
								UIWidget widget = obj.GetComponent<UIWidget>();
								widget.width += 36;
							}
							NGUITools.UpdateWidgetCollider(obj);
						}
					} else if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x + 1 != SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i + 1].x 
					           || SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID != SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i +1].itemID) {
						// The next row is not the adjacent column or holds another ID, so this
						// tile ends the run; clearing itemID lets the next F on this row start a
						// new left piece.
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 4 || SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 5 ) {
							SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "J";
						} else {
							SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "FR";
						}
						itemID = string.Empty;
						obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
						obj.collider2D.enabled = true;
						isGroundFirst = false;
						isGroundCenterFirst = false;
					} else {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						if ( SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 4 || SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectStageType == 5 ) {
							// On type 4 or 5 the centre uses top blocks on y 15 and under blocks
							// on y 16; other rows keep the ground centre.
							if ( SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y == 15 ) {
								SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "JT";							
							} else if ( SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].y == 16 ) {
								SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "JU";							
							}
						}
						if (!isGroundFirst) {
							obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
							obj.collider2D.enabled = true;
							isGroundFirst = true;
							isGroundCenterFirst = true;
						} else {
							if (!isGroundCenterFirst) {
								obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
								obj.collider2D.enabled = true;
								isGroundCenterFirst = true;
							} else {
								UIWidget widget = obj.GetComponent<UIWidget>();
								widget.width += 36;
							}
							NGUITools.UpdateWidgetCollider(obj);
						}
					}
					// Restores the shared row, whose ID was rewritten only to choose a prefab, so
					// later fills read it as ground again.
					SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "F";
				} else if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID == "B") {
					// Cloud runs place one object per tile: BL for the first, BR at column 32 or
					// at the run's end, plain B between.
					if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID != itemID) {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "BL";
					} else if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x == 32) {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "BR";
					} else if (SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].x + 1 != SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i + 1].x 
					           || SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID != SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i +1].itemID) {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
						SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "BR";
						itemID = string.Empty;
					} else {
						itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
					}
					obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
					obj.collider2D.enabled = true;
					SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID = "B";
				} else {
					// Any other ID is placed as a single object, and recording it as itemID makes
					// a following F or B start a new run.
					itemID = SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i].itemID;
					obj = CreateObject(parent, SingletonMonoBehaviourScript<MinigameStageManager>.instance.stageData[i]);
					obj.collider2D.enabled = true;
				}
			}
		}
	}
			
	/// <summary>
	/// Maps grid cells to local positions: x = 3, y = 2 gives (71.6, -35.5), so higher y goes down;
	/// z comes from the prefab. An ID with no case returns null.
	/// </summary>
	private GameObject CreateObject(GameObject parent, MinigameStageManager.StageData data) {
		float x = (data.x - 1) * 35.8f;
		float y = (data.y - 1) * -35.5f;
		GameObject obj = null;

		switch (data.itemID) {
		case "F": obj = SetObject(parent, groundCPrefab, x, y, groundCPrefab.transform.localPosition.z); break;
		case "FL": obj = SetObject(parent, groundLPrefab, x, y, groundLPrefab.transform.localPosition.z); break;
		case "FR": obj = SetObject(parent, groundRPrefab, x, y, groundRPrefab.transform.localPosition.z); break;
		case "J": obj = SetObject(parent, blockPrefab, x, y, blockPrefab.transform.localPosition.z); break;
		case "JT": obj = SetObject(parent, blockTopPrefab, x, y, blockTopPrefab.transform.localPosition.z); break;
		case "JU": obj = SetObject(parent, blockUnderPrefab, x, y, blockUnderPrefab.transform.localPosition.z); break;
		case "B": obj = SetObject(parent, cloudCPrefab, x, y, cloudCPrefab.transform.localPosition.z); break;
		case "BL": obj = SetObject(parent, cloudLPrefab, x, y, cloudLPrefab.transform.localPosition.z); break;
		case "BR": obj = SetObject(parent, cloudRPrefab, x, y, cloudRPrefab.transform.localPosition.z); break;
		case "W": obj = SetObject(parent, cloudOnlyPrefab, x, y, cloudOnlyPrefab.transform.localPosition.z); break;
		case "L": obj = SetObject(parent, cloudRainPrefab, x, y, cloudRainPrefab.transform.localPosition.z); break;
		case "Z": obj = SetObject(parent, carPrefab, x, y, carPrefab.transform.localPosition.z); break;
		case "T": obj = SetObject(parent, cheesePrefab, x, y, cheesePrefab.transform.localPosition.z); break;
		case "S": obj = SetObject(parent, sabaPrefab, x, y, sabaPrefab.transform.localPosition.z); break;
		case "H": obj = SetObject(parent, hamburgerPrefab, x, y, hamburgerPrefab.transform.localPosition.z); break;
		case "O": obj = SetObject(parent, omuricePrefab, x, y, omuricePrefab.transform.localPosition.z); break;
		case "K": obj = SetObject(parent, cakePrefab, x, y, cakePrefab.transform.localPosition.z); break;
		case "C": obj = SetObject(parent, coinPrefab, x, y, coinPrefab.transform.localPosition.z); break;
		case "U": obj = SetObject(parent, speedUpPrefab, x, y, speedUpPrefab.transform.localPosition.z); break;
		// "R" picks one of the five food prefabs at random.
		case "R": 
			GameObject rObj = SelectRandomItem();
			obj = SetObject(parent, rObj, x, y, rObj.transform.localPosition.z); break;
		case "G": obj = SetObject(parent, goalPrefab, x, y, goalPrefab.transform.localPosition.z); break;
		}

		return obj;
	}
	
	private GameObject SelectRandomItem() {
		GameObject obj = null;
		// Random.Range with ints excludes 5, so cases 0 to 4 are equally likely.
		int random = Random.Range(0, 5);
		switch (random) {
		case 0:	obj = cheesePrefab; break;
		case 1:	obj = sabaPrefab; break;
		case 2:	obj = hamburgerPrefab; break;
		case 3:	obj = omuricePrefab; break;
		case 4:	obj = cakePrefab; break;
		}
		return obj;
	}

	/// <summary>
	/// Reuses a pooled object with the prefab's name when one exists, else instantiates under
	/// parent.
	/// </summary>
	private GameObject SetObject(GameObject parent, GameObject prefab, float x, float y, float z) {
		GameObject createObj = null;
		for (int i = 0; i < objectPool.transform.childCount; i++) {
			GameObject obj = objectPool.transform.GetChild(i).gameObject;
			if (obj.name == prefab.name) {
				createObj = obj;
				break;
			}
		}
		// A match in objectPoolList overrides one found among objectPool's children and is removed
		// from the list.
		for (int i = 0; i < objectPoolList.Count; i++) {
			if (objectPoolList[i].name == prefab.name) {
				createObj = objectPoolList[i];
				objectPoolList.RemoveAt(i);
				break;
			}
		}
		if (createObj == null) {
			// New copies take the prefab's name so pool lookups and AddPool's name checks match
			// them later.
			createObj = NGUITools.AddChild(parent, prefab);
			createObj.name = createObj.name.Replace("(Clone)" , string.Empty);
			setObjectCount += 1;
		} else {
			createObj.transform.parent = parent.transform;
		}
		createObj.transform.localPosition = new Vector3(x, y, z);
		// Reactivations and new instances both count toward the throttle in SetStageObject.
		if (createObj.activeSelf == false) {  NGUITools.SetActive(createObj, true); setObjectCount += 1;	}
		return createObj;
	}
	
	/// <summary>
	/// Returns an object to the pool and undoes the changes a fill may have made to it.
	/// </summary>
	public void AddPool(GameObject obj) {
		obj.transform.parent = objectPool.transform;
		objectPoolList.Add(obj);
		// Widened centre pieces go back to the 36 width of one tile.
		if (obj.name == "Ground_Center" || obj.name == "Block_Top" || obj.name == "Block_Under" ) {
			UIWidget widget = obj.GetComponent<UIWidget>();
			widget.width = 36;
		}
		// Ground collider size and centre go back to DefineMinigame's defaults.
		if (SingletonMonoBehaviourScript<DefineMinigame>.instance.GroundName.Contains ( obj.name ) ) {
			BoxCollider2D col = (BoxCollider2D)obj.collider2D;
			col.size = SingletonMonoBehaviourScript<DefineMinigame>.instance.DEFAULT_GROUND_COLLIDER_SIZE;
			col.center = SingletonMonoBehaviourScript<DefineMinigame>.instance.DEFAULT_GROUND_COLLIDER_CENTER;
		}
		if (obj.activeSelf == true) {  NGUITools.SetActive(obj, false);	}
	}

	/// <summary>
	/// Uses the first inactive effect object; when both are busy the call does nothing. iTween
	/// moves it from startPos to favoriteMovePoint's x and y over time seconds.
	/// </summary>
	public void SetMoveEraseObject ( Vector3 startPos, float time ) {
		bool isError = true;
		for ( int i = 0 ; i < moveEraseObjectList.Count ; i++ ) {
			if ( !moveEraseObjectList[i].obj.activeSelf ) {
				moveEraseObjectList[i].obj.SetActive ( true );
				moveEraseObjectList[i].obj.transform.position = startPos;

				Hashtable param = new Hashtable();
				param.Add("x", favoriteMovePoint.transform.position.x);
				param.Add("y", favoriteMovePoint.transform.position.y);
				param.Add("time", time);
				// iTween sends this message to the moved object when the tween ends.
				param.Add("oncomplete", "CompleteEraseObject");
				
				iTween.MoveTo(moveEraseObjectList[i].obj, param);
				break;
			}
		}
	}

	/// <summary>
	/// Wraps one effect object; its active state marks it as in use.
	/// </summary>
	private class MoveEraseObject{
		public GameObject obj;
		public Vector3 targetPos = Vector3.zero;
		public float time;

		public Vector3 vel = Vector3.zero;
		public float count;
	}

	}
}
