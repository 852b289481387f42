/*
 * Drives a profile screen that shows one player's character, background, favorite and run-game
 * scores and campaign ranks, and, for the local player, lets them restyle the character and edit a
 * short message. A list of Phase objects indexed by PhaseID forms a state machine: Unity's Update
 * forwards to the current phase, and ChangePhase calls End on the old phase and Begin on the new
 * one, remembering the previous id so the editing phases can return to it. InitPhase fetches
 * profile data through a queued coroutine request whose JSON lands in jsonList for polling, and
 * InitProfileData fills the profile and the per-character option lists. The select* fields then
 * hold unsaved edits, which CheckCostume either sends to the server or rolls back. Button handlers
 * mostly flip flags or change phase, while coroutines do the loading and the waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

public class Scene_ProfileScript : BaseClass.Scene_BaseScript<Scene_ProfileScript>
{
	/// <summary>
	/// Endpoint paths indexed by (int)APIRequestID, so their order must follow that enum: get
	/// profile, set profile, set message.
	/// </summary>
	private readonly string[] PHP_NAME = new string[]
	{
			"profile/start_profile.php",
			"profile/set_profile.php",
			"profile/set_profile_msg.php"
	};

	/// <summary>
	/// Title and body of the yes/no window that CheckCostume opens when the selection differs from
	/// the saved profile.
	/// </summary>
	private readonly string CHECK_COSTUME_TITLE = "確認";//@STRING
	private readonly string CHECK_COSTUME_TEXT = "着せ替えを保存しますか？";//@STRING

	/// <summary>
	/// Local offsets for crown marks under a label: ONE for a per-character rank below 10, TEN for
	/// 10 and above, TOTAL for the campaign's total rank.
	/// </summary>
	private readonly Vector3 CROWN_MARK_POS_ONE = new Vector3( 103.0f, 1.0f, 0.0f );
	private readonly Vector3 CROWN_MARK_POS_TEN = new Vector3( 113.0f, 1.0f, 0.0f );
	private readonly Vector3 CROWN_MARK_POS_TOTAL = new Vector3( 20.0f, 2.0f, 0.0f );
	/// <summary>
	/// Crown tiers, tested in ascending order: ranks 1 to 10 get gold, 11 to 20 silver, and 21 to
	/// 50 copper. Rank 15, for example, fails the gold test and passes the silver one.
	/// </summary>
	private readonly int GOLD_CROWN_RANK = 10;
	private readonly int SILVER_CROWN_RANK = 20;
	private readonly int COPPER_CROWN_RANK = 50;
	private readonly string GOLD_CROWN_SPRITE_NAME = "ui_std_ic_j_04";
	private readonly string SILVER_CROWN_SPRITE_NAME = "ui_std_ic_j_05";
	private readonly string COPPER_CROWN_SPRITE_NAME = "ui_std_ic_j_06";

	/// <summary>
	/// DEFAULT_BG_KEY is the background shown while there is no profile (handle-name entry or a
	/// not-found result). The face and pose defaults go to every character except the saved one in
	/// InitSelectData, and they are the fallback when a server id matches no entry.
	/// </summary>
	private readonly string DEFAULT_BG_KEY = "bac_a012";
	private readonly string DEFAULT_FACE_KEY = "f01";
	private readonly string DEFAULT_POSE_KEY = "m01";

	/// <summary>
	/// Normal and highlighted sprite names for the menu buttons. The per-icon arrays are indexed by
	/// MenuButtonImageChangeID, so each needs four entries in that enum's order.
	/// </summary>
	private readonly string MENU_DISABLE_BUTTON = "ui_std_button_b_13";
	private readonly string MENU_ENABLE_BUTTON = "ui_std_button_b_13b";
	private readonly string[] MENU_DISABLE_SPRITE = new string[]
	{
			"ui_std_button_b_08",
			"ui_std_button_b_09",
			"ui_std_button_b_10",
			"ui_std_button_b_12"
	};
	private readonly string[] MENU_ENABLE_SPRITE = new string[]
	{
			"ui_std_button_b_08b",
			"ui_std_button_b_09b",
			"ui_std_button_b_10b",
			"ui_std_button_b_12b"
	};

	/// <summary>
	/// Campaign keys whose balloon title shows only the campaign name, without the total-rank text.
	/// </summary>
	private readonly string[] HIDE_TOTAL_RANKING = new string[]
	{
		"c_505",
		"c_506"
	};

	/// <summary>
	/// Layout used when the collected-costume grid holds fewer cells than one row: the frame's y
	/// and height, then window and point y values indexed by the selected character's index.
	/// </summary>
	private readonly float COLLECT_COSTUME_SPRITE_POSY_FIRST = 133.0f;
	private readonly int COLLECT_COSTUME_SPRITE_HEIGHT_FIRST = 182;
	private readonly float[] COLLECT_COSTUME_WINDOW_Y_FIRST = new float[]
	{
		5.0f, -30.0f, 5.0f, -60.0f, 5.0f,
	};
	private readonly float[] COLLECT_COSTUME_POINT_Y_FIRST = new float[]
	{
		-60.0f, -60.0f, -60.0f, -60.0f, -35.0f,
	};

	/// <summary>
	/// Layout for at least one full row but fewer than two; the arrays are again indexed by
	/// character index.
	/// </summary>
	private readonly float COLLECT_COSTUME_SPRITE_POSY_SECOND = 73.0f;
	private readonly int COLLECT_COSTUME_SPRITE_HEIGHT_SECOND = 302;
	private readonly float[] COLLECT_COSTUME_WINDOW_Y_SECOND = new float[]
	{
		5.0f, 5.0f, 5.0f, 5.0f, 5.0f,
	};
	private readonly float[] COLLECT_COSTUME_POINT_Y_SECOND = new float[]
	{
		0.0f, -30.0f, 5.0f, -70.0f, 0.0f, 25.0f,
	};

	/// <summary>
	/// Window and point y values once the cell count reaches two full rows.
	/// </summary>
	private readonly float[] COLLECT_COSTUME_WINDOW_Y = new float[]
	{
		5.0f, 5.0f, 5.0f, 5.0f, 5.0f,
	};
	private readonly float[] COLLECT_COSTUME_POINT_Y = new float[]
	{
		65.0f, 35.0f, 75.0f, 5.0f, 95.0f,
	};

	/// <summary>
	/// The order must match the order in which OnInitialize adds phases, because ChangePhase
	/// indexes phaseList with the enum value.
	/// </summary>
	private enum PhaseID
	{
		Init,
		MyProfilePlay,
		Favorite,
		RungameScore,
		CampaignRank,
		CostumeChange,
		HideUI,
		SerifUI,
		OtherProfilePlay,
		CollectCostume,
		Release,

		/// <summary>
		/// Max means "no phase". It is the starting value of phaseID and beforePhaseID, and
		/// ChangePhase ignores it.
		/// </summary>
		Max
	}

	/// <summary>
	/// Each value indexes PHP_NAME and tags the response stored in jsonList, so at most one unread
	/// result exists per kind.
	/// </summary>
	private enum APIRequestID
	{
		GetProfileData,
		SetProfileData,
		SetProfileMsg,

		Max
	}

	/// <summary>
	/// Indexes into the serialized viewRootList array, so this order must match that array's order
	/// in the inspector.
	/// </summary>
	private enum ViewRootID
	{
		CommonView,
		MenuView,
		BalloonView,
		BalloonBigView,
		VisualView,
		OtherView,
		HideUICollider,
		CollectCostumeView,
		SideBGView,
		SerifEditView,

		Max
	}

	/// <summary>
	/// Slots of balloonPanelList; Max sets that array's length.
	/// </summary>
	private enum BalloonPanelID
	{
		FavoritePanel,
		RungamePanel,
		CampaignPanel,
		BigBalloonPanel,

		Max
	}

	/// <summary>
	/// Indexes into menuViewButtons, menuViewSprites, otherViewButtons, otherViewSprites and both
	/// MENU_*_SPRITE arrays.
	/// </summary>
	private enum MenuButtonImageChangeID
	{
		Favorite,
		RungameScore,
		Campaign,
		CollectCostume,

		Max
	}

	// @Override
	public override void OnInitialize()
	{
		// Builds the phase list only once. The add order is the PhaseID order; a missing or
		// reordered phase would make ChangePhase start the wrong one.
		if (false == initializeFlag)
		{
			this.phaseList.Add(new InitPhase(this));
			this.phaseList.Add(new MyProfilePlayPhase(this));
			this.phaseList.Add(new FavoritePhase(this));
			this.phaseList.Add(new RungameScorePhase(this));
			this.phaseList.Add(new CampaignRankPhase(this));
			this.phaseList.Add(new CostumeChangePhase(this));
			this.phaseList.Add(new HideUIPhase(this));
			this.phaseList.Add(new SerifPhase(this));
			this.phaseList.Add(new OtherProfilePlayPhase(this));
			this.phaseList.Add(new CollectCostumePhase(this));
			this.phaseList.Add(new ReleasePhase(this));

			this.initializeFlag = true;
		}
	}

	// @Override
	public override void OnFinalize()
	{
		// Drops unread API results once. After this, jsonList is null.
		if (false == this.finalizeFlag)
		{
			if (null != this.jsonList)
			{
				this.jsonList.Clear();
				this.jsonList = null;
			}

			this.finalizeFlag = true;
		}
	}

	//-------------------------------------------------------------------

	private abstract class Phase
	{
		/// <summary>
		/// Base for every screen state. Each phase keeps the owning script so that, as a nested
		/// class, it can reach the script's private fields and helpers. Begin runs on entry, Update
		/// once per frame while the phase is current, and End on exit.
		/// </summary>
		protected Scene_ProfileScript orner;

		public Phase(Scene_ProfileScript ornerObject)
		{
			this.orner = ornerObject;
		}

		public abstract void Begin();
		public abstract void Update();
		public abstract void End();
	}

	/// <summary>
	/// Current phase, null until Start calls ChangePhase(Init); Update does nothing while it is
	/// null.
	/// </summary>
	private Phase phase;
	private List<Phase> phaseList = new List<Phase>();
	private PhaseID phaseID = PhaseID.Max;
	/// <summary>
	/// Phase that was active before the latest ChangePhase. Leaving HideUI, SerifUI or the costume
	/// check returns to it.
	/// </summary>
	private PhaseID beforePhaseID = PhaseID.Max;

	/// <summary>
	/// Entering InitPhase here means its Begin runs before the first Update reaches the phase.
	/// </summary>
	private void Start()
	{
		// フェイズ
		this.ChangePhase(PhaseID.Init);
	}

	/// <summary>
	/// Undoes InitCharacter's camera change by turning the Live2D projection flag back on. It looks
	/// up the camera by name first in case InitCharacter never cached it, as on the not-found and
	/// handle-name-error paths.
	/// </summary>
	private void Release()
	{
		if (null == this.charaCamera)
		{
			this.charaCamera = GameObject.Find("CharaCamera");
		}

		// 2D用のカメラ設定をもとに戻す
		this.charaCamera.GetComponent<Live2DCamera>().SetProjection(true);
	}

	//-------------------------------------------------------------------

	//-------------------------------------------------------------------

	public RollListForNGUIScript rollListForNGUIScript;
	/// <summary>
	/// Picker lists for the background, face and pose windows; the costume window uses
	/// rollListForNGUIScript. Each list is filled by its Create*List coroutine and read through
	/// GetCenterGameObject when OK is pressed.
	/// </summary>
	public RollListForNGUIScript rollListForLoc;
	public RollListForNGUIScript rollListForFace;
	public RollListForNGUIScript rollListForPose;

	//着せ替えウィンドウ
	public GameObject ChangeCostumeWindow;
	public GameObject ChangeLocatioWindow;
	public GameObject ChangeFaceWindow;
	public GameObject ChangePoseWindow;

	/// <summary>
	/// Labels naming the current costume, background, face and pose. ChangeCharacter, ChangeFace,
	/// ChangePose and the location handlers keep them in step with the select* state.
	/// </summary>
	public UILabel itemLabel;
	public UILabel LocLabel;
	public UILabel FaceLabel;
	public UILabel PoseLabel;

	//着せ替えボタンスクロール内Prefab
	public GameObject itemPrefabLoc;

	//-------------------------------------------------------------------

	private bool APIRequestFlag = false;
	/// <summary>
	/// Set false at the start of InitCharacter and true at its end; InitPhase's InitData_1 state
	/// waits on it.
	/// </summary>
	private bool initCharacterFlag = false;

	/// <summary>
	/// Also decides which button arrays ChangeMenuButtonImage repaints.
	/// </summary>
	private bool myProfileFlag = false; // true:自分のプロフィール/false:他人のプロフィール
	private GameObject[] balloonPanelList; // バルーンパネルリスト

	private bool costumeCheckFlag = false; // 確認中フラグ
	/// <summary>
	/// While this is true, the location, costume, face and pose buttons are ignored, and the
	/// character buttons accept no new request.
	/// </summary>
	private bool changeCharacterFlag = false; // 着せ替え切替中
	/// <summary>
	/// Character chosen by the last accepted character button; CostumeChangePhase reads it.
	/// </summary>
	private CharacterType changeCharacterType = CharacterType.Haruka;
	private GameObject charaCamera;
	/// <summary>
	/// Also blocks the picker windows and a second shuffle until SuffleData finishes.
	/// </summary>
	private bool shuffleFlag = false; // シャッフル中フラグ

	//-------------------------------------------------------------------

	private class JsonData
	{
		/// <summary>
		/// Pairs a raw response with the request kind that produced it, so pollers can find it by
		/// kind.
		/// </summary>
		public JSONObject json = null;
		public APIRequestID apiID = APIRequestID.Max;
	}

	/// <summary>
	/// Responses waiting to be read. APIRequest adds or overwrites an entry, and callers poll by id
	/// and remove the entry after use.
	/// </summary>
	private List<JsonData> jsonList = new List<JsonData>();

	private ProfileData profile; // プロフィールデータ

	/// <summary>
	/// Edited, unsaved selection; profile keeps the saved state. The costume, face and pose arrays
	/// hold one entry per character index 0 to 4, so switching characters keeps each one's picks.
	/// CheckCostume compares only the selected character's entries with profile.
	/// </summary>
	private string selectBgKey;
	private string[] selectCostumeList;
	private string[] selectFaceList;
	private string[] selectPoseList;
	private CharacterType selectCharaType;

	/// <summary>
	/// Found among the children by InitCharacter or LoadDefaultBg; the later background loads rely
	/// on one of those having run.
	/// </summary>
	private BackgroundTextureManager objBgTex;

	/// <summary>
	/// Options the pickers and the shuffle can choose from, all built by InitProfileData.
	/// Backgrounds form one flat list; the others have one inner list per character index.
	/// </summary>
	private List<GameManager.LocationParameters> bgDataList = new List<GameManager.LocationParameters>();
	private List<List<GameManager.CostumeParameters>> costumeDataList = new List<List<GameManager.CostumeParameters>>();
	private List<List<GameManager.FaceParameters>> faceDataList = new List<List<GameManager.FaceParameters>>();
	private List<List<GameManager.PoseParameters>> poseDataList = new List<List<GameManager.PoseParameters>>();

	//-------------------------------------------------------------------

	private class InitPhase : Phase
	{
		/// <summary>
		/// States of the profile load. The CheckHandleName states run only for the player's own
		/// profile; the NotFoundData states run only when the server reports no profile.
		/// </summary>
		private enum StateID
		{
			Begin,

			CheckHandleName_1, // ハンドル名設定画面開始判定
			CheckHandleName_2, // ハンドル名設定画面判定
			CheckHandleName_3, // バックグラウンドロード開始
			CheckHandleName_4, // バックグラウンドロード待ち

			PHPAccess_1, // GET_PROFILE_DATAアクセス
			PHPAccess_2, // GET_PROFILE_DATAアクセス待ち

			NotFoundData_1, // データがねぇよ開始
			NotFoundData_2, // データがねぇよ表示

			InitData_1, // データ初期化
			InitData_2, // フェード開始
			InitData_3, // フェード待ち

			InitEnd,
			Max
		}

		private StateID state = StateID.Begin;

		/// <summary>
		/// "0" is sent when viewing one's own profile. For another user it is replaced by the
		/// searched id, unless that id is empty.
		/// </summary>
		private string check_player_id = "0";

		public InitPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			this.orner.loadingImage.SetActive(false);

			// 自分のプロフィールか判断
			if (GameManager.GameParameterManegerScript.instance.SearchUserID == GameManager.GameParameterManegerScript.instance.UserId)
			{
				// The own-profile path starts with the handle-name check. Another user's profile
				// goes straight to the request.
				this.orner.myProfileFlag = true;
				this.check_player_id = "0";
				this.state = StateID.CheckHandleName_1;
			}
			else
			{
				// With an empty search id, check_player_id keeps "0".
				if (string.IsNullOrEmpty(GameManager.GameParameterManegerScript.instance.SearchUserID) == false)
				{
					this.check_player_id = GameManager.GameParameterManegerScript.instance.SearchUserID;
				}

				this.orner.myProfileFlag = false;
				this.state = StateID.PHPAccess_1;
			}

			// The front camera stays off during loading; End turns it back on.
			this.orner.frontCamera.enabled = false;
		}

		public override void Update()
		{
			// States are handled in two chains. The handle-name chain runs first, then a separate
			// if chain, so a state that is switched to PHPAccess_1 here sends its request in the
			// same frame.
			if (this.state == StateID.CheckHandleName_1)
			{
				// Starts the manager's check, which is asynchronous. The next state waits until
				// EnableCheckHandleNameState turns false.
				HandleNameSettingManagerScript.instance.CheckHandleNameSetting();
				this.state = StateID.CheckHandleName_2;
			}
			else if (this.state == StateID.CheckHandleName_2)
			{
				if (HandleNameSettingManagerScript.instance.EnableCheckHandleNameState == false)
				{
					// When the manager reports EnableHandleNameSetting, the request follows at
					// once. Otherwise the menu view is prepared with an empty name and the default
					// background, and handle-name input runs before the request.
					if (HandleNameSettingManagerScript.instance.EnableHandleNameSetting == true)
					{
						this.state = StateID.PHPAccess_1;
					}
					else
					{
						this.orner.nameLabel.text = string.Empty;

						this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
						this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);

						this.orner.StartCoroutine(this.orner.LoadDefaultBg());
						this.state = StateID.CheckHandleName_3;
					}
				}
			}
			else if (this.state == StateID.CheckHandleName_3)
			{
				// Waits for the default background before fading in. inputHandleNameFlag is reset
				// before InputHandleName starts, so a true value from an earlier run cannot pass
				// the next state.
				if (this.orner.defaultBgLoadEndFlag == true)
				{
					GameManager.ScreenFadeManagerScript.instance.FadeIn();
					this.orner.inputHandleNameFlag = false;
					this.orner.StartCoroutine(this.orner.InputHandleName());
					this.state = StateID.CheckHandleName_4;
				}
			}
			else if (this.state == StateID.CheckHandleName_4 && this.orner.inputHandleNameFlag == true)
			{
				// handleNameError is set by InputHandleName when no name was set; the scene is
				// then left through ReleasePhase.
				if (this.orner.handleNameError == false)
				{
					this.state = StateID.PHPAccess_1;
				}
				else
				{
					this.orner.ChangePhase(PhaseID.Release);
					this.state = StateID.InitEnd;
				}
			}

			if (this.state == StateID.PHPAccess_1)
			{
				// Sends the player id chosen in Begin, with get_itemlist set to "1".
				Hashtable param = new Hashtable();
				param.Add("check_player_id", this.check_player_id);
				param.Add("get_itemlist", "1");

				this.orner.StartCoroutineAPIRequest(APIRequestID.GetProfileData, param);

				this.state = StateID.PHPAccess_2;
			}
			else if (this.state == StateID.PHPAccess_2)
			{
				// Null until APIRequest has stored the response, so this state simply polls each
				// frame.
				JsonData data = this.orner.GetAPIRequestData(APIRequestID.GetProfileData);

				if (null != data)
				{
					// If CheckJson fails, the scene is left. If InitProfileData returns false
					// (server state 1), the default background and a not-found dialog are shown.
					// On success, the selection and the character are loaded.
					if (true == CheckJson(data.json))
					{
						if (true == this.orner.InitProfileData(data.json))
						{
							this.orner.InitSelectData();
							this.orner.StartCoroutine(this.orner.InitCharacter());
							this.state = StateID.InitData_1;
						}
						else
						{
							this.orner.nameLabel.text = string.Empty;

							this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
							this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
							this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
							this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(false);
							this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);

							this.orner.StartCoroutine(this.orner.LoadDefaultBg());
							this.state = StateID.NotFoundData_1;
						}
					}
					else
					{
						this.orner.ChangePhase(PhaseID.Release);
					}

					// Removed in every branch once received, so a later GetProfileData poll cannot
					// pick up this response.
					this.orner.RemoveAPIRequestData(APIRequestID.GetProfileData);
				}
			}
			else if (this.state == StateID.NotFoundData_1)
			{
				// Same wait as CheckHandleName_3: fade in only after the default background has
				// loaded.
				if (this.orner.defaultBgLoadEndFlag == true)
				{
					GameManager.ScreenFadeManagerScript.instance.FadeIn();
					// OK-only dialog; the next state polls its button each frame.
					GameManager.SystemWindowManagerScript.instance.OpenWindow("確認", "ユーザー情報がありませんでした。", SetButtonID.OK_BUTTON);
					this.state = StateID.NotFoundData_2;
				}
			}
			else if (this.state == StateID.NotFoundData_2)
			{
				ButtonID buttonID = GameManager.SystemWindowManagerScript.instance.GetButtonID();

				if (buttonID == ButtonID.OK)
				{
					GameManager.SystemWindowManagerScript.instance.CloseWindow();
					this.orner.ChangePhase(PhaseID.Release);
				}
			}
			else if (this.state == StateID.InitData_1)
			{
				// Waits for InitCharacter to finish before filling the name and balloons and
				// choosing the view set for an own or other profile.
				if (this.orner.initCharacterFlag == true)
				{
					this.orner.nameLabel.text = this.orner.profile.handleName;
					this.orner.CreateBalloon();

					if (this.orner.myProfileFlag == true)
					{
						this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
						this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);
					}
					else
					{
						this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(true);
						this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(false);
						this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);

						// Only other players' profiles build the collected-costume grid and start
						// loading its textures.
						this.orner.CreateCostumeCollectList();
						this.orner.StartCoroutine(this.orner.CreateCostumeCollectTexture());
					}

					// CreateBalloon leaves the balloon roots as they were, so both are hidden here
					// and the next phase's Begin shows the one it needs.
					this.orner.HideBalloon();
					this.orner.HideBigBalloon();

					this.state = StateID.InitData_2;
				}
			}
			else if (this.state == StateID.InitData_2)
			{
				// FadeIn is started once; the next state waits until CheckFade reports it
				// finished.
				GameManager.ScreenFadeManagerScript.instance.FadeIn();
				this.state = StateID.InitData_3;
			}
			else if (this.state == StateID.InitData_3)
			{
				// After the fade ends, the screen opens on the favorite balloon for any profile.
				bool FadeFlag = GameManager.ScreenFadeManagerScript.instance.CheckFade();

				if (false == FadeFlag)
				{
					if (this.orner.myProfileFlag == true)
					{
						this.orner.ChangePhase(PhaseID.Favorite);
					}
					else
					{
						this.orner.ChangePhase(PhaseID.Favorite);
					}

					this.state = StateID.InitEnd;
				}
			}
		}

		public override void End()
		{
			// Undoes Begin's camera change and makes sure the HideUI tap collider starts inactive.
			this.orner.frontCamera.enabled = true;

			this.orner.viewRootList[(int)ViewRootID.HideUICollider].SetActive(false);
		}
	}

	private class MyProfilePlayPhase : Phase
	{
		public MyProfilePlayPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
		}

		public override void Update()
		{
		}

		public override void End()
		{
		}
	}

	private class FavoritePhase : Phase
	{
		public FavoritePhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// The favorite, run-game and campaign phases each show one balloon panel and highlight
			// their menu button; End undoes both, so the next phase starts without leftovers.
			this.orner.ShowBalloon();
			this.orner.ChangeBalloonPanel(BalloonPanelID.FavoritePanel);
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.Favorite, true);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.Favorite, false);
			this.orner.HideBalloon();
		}
	}

	private class RungameScorePhase : Phase
	{
		public RungameScorePhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			this.orner.ShowBalloon();
			this.orner.ChangeBalloonPanel(BalloonPanelID.RungamePanel);
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.RungameScore, true);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.RungameScore, false);
			this.orner.HideBalloon();
		}
	}

	private class CampaignRankPhase : Phase
	{
		public CampaignRankPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// The campaign panel sits under bigBalloonRoot, so this phase uses the big balloon.
			// ChangeBalloonPanel also deactivates the favorite and run-game panels.
			this.orner.ShowBigBalloon();
			this.orner.ChangeBalloonPanel(BalloonPanelID.CampaignPanel);
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.Campaign, true);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			this.orner.HideBigBalloon();
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.Campaign, false);
		}
	}

	private class CostumeChangePhase : Phase
	{
		public CostumeChangePhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		/// <summary>
		/// state 0 waits for a character-button request; state 1 counts frames before the swap.
		/// </summary>
		private int state = 0;
		private int count = 0;

		public override void Begin()
		{
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(true);
			this.orner.HideBalloon();
		}

		public override void Update()
		{
			if (this.state == 0)
			{
				if (this.orner.changeCharacterFlag == true)
				{
					// Highlights the new button and unloads the current character at once, showing
					// the loading image. The new character is loaded some frames later.
					this.orner.ChangeCharacterButton(this.orner.changeCharacterType);
					CharacterManager.instance.CleanData();
					this.orner.loadingImage.SetActive(true);

					this.state = 1;
				}
			}
			else if (this.state == 1)
			{
				// With the pre-increment, frames 1 to 6 in state 1 leave count at 1 to 6, and on
				// the seventh frame count becomes 7 and the swap runs.
				if (++this.count > 6)
				{
					// ChangeCharacter hides the loading image. Clearing the flag lets the
					// character and picker buttons act again.
					this.orner.ChangeCharacter(this.orner.changeCharacterType);
					this.orner.changeCharacterFlag = false;
					this.count = 0;

					this.state = 0;
				}
			}
		}

		public override void End()
		{
			// Restores the menu view on leaving; the Other and Visual roots stay off.
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
		}
	}

	private class HideUIPhase : Phase
	{
		public HideUIPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// Hides every view except the full-screen collider; tapping it calls
			// OnClickHideUIColiderButton, which returns to the previous phase.
			this.orner.viewRootList[(int)ViewRootID.HideUICollider].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.CommonView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.BalloonView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.BalloonBigView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.SideBGView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			// Restores the menu, common and side views and removes the tap collider.
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.CommonView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.HideUICollider].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.SideBGView].SetActive(true);
		}
	}

	private class SerifPhase : Phase
	{
		public SerifPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// SetSerif snapshots the current message first; SaveSerif later compares the edited
			// text against that snapshot.
			this.orner.SetSerif();
			this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.HideUICollider].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.CommonView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.BalloonView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.BalloonBigView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.VisualView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.OtherView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.SideBGView].SetActive(false);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			this.orner.viewRootList[(int)ViewRootID.SerifEditView].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.MenuView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.CommonView].SetActive(true);
			this.orner.viewRootList[(int)ViewRootID.HideUICollider].SetActive(false);
			this.orner.viewRootList[(int)ViewRootID.SideBGView].SetActive(true);
		}
	}

	private class OtherProfilePlayPhase : Phase
	{
		public OtherProfilePlayPhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
		}

		public override void Update()
		{
		}

		public override void End()
		{
		}
	}

	private class CollectCostumePhase : Phase
	{
		public CollectCostumePhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// Each time the view opens, the grid is repositioned and the scroll reset before the
			// "in" triggers start the animations.
			this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(true);
			this.orner.costumeCollectGrid.Reposition();
			this.orner.costumeCollectScroll.ResetPosition();

			this.orner.CollectCostumeFrameAnimator.SetTrigger("in");
			this.orner.CollectCostumeScrollAnimator.SetTrigger("in");

			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.CollectCostume, true);
		}

		public override void Update()
		{
		}

		public override void End()
		{
			this.orner.viewRootList[(int)ViewRootID.CollectCostumeView].SetActive(false);
			this.orner.ChangeMenuButtonImage(MenuButtonImageChangeID.CollectCostume, false);
		}
	}

	private class ReleasePhase : Phase
	{
		public ReleasePhase(Scene_ProfileScript ornerObject) : base(ornerObject) { }

		public override void Begin()
		{
			// Restores the camera, unloads the character, hides both balloons, and returns to the
			// previous scene.
			this.orner.Release();
			CharacterManager.instance.CleanData();
			this.orner.HideBalloon();
			this.orner.HideBigBalloon();

			SceneManagerScript.instance.ChangeBeforeScene();
		}

		public override void Update()
		{
		}

		public override void End()
		{
		}
	}

	//-------------------------------------------------------------------

	private void Update()
	{
		// Unity calls this every frame; all per-frame phase work goes through here.
		if (null != this.phase)
		{
			this.phase.Update();
		}
	}

	private void ChangePhase(PhaseID id)
	{
		// Max is ignored, so ChangePhase(beforePhaseID) does nothing while no earlier phase
		// exists. Otherwise the old phase's End runs before the new phase's Begin, and
		// beforePhaseID takes the old id.
		if (PhaseID.Max != id)
		{
			if (null != this.phase)
			{
				this.phase.End();
			}

			this.phase = this.phaseList[(int)id];
			this.beforePhaseID = this.phaseID;
			this.phaseID = id;

			this.phase.Begin();
		}
	}

	private void StartCoroutineAPIRequest(APIRequestID apiID, Hashtable param)
	{
		// Returns at once; the result appears later in jsonList, and callers poll
		// GetAPIRequestData for it.
		this.StartCoroutine(this.APIRequest(apiID, param));
	}

	private IEnumerator APIRequest(APIRequestID apiID, Hashtable param)
	{
		// Waits until no other request from this script is in flight and the HTTP manager is idle.
		// APIRequestFlag makes these coroutines send one at a time.
		while (true == this.APIRequestFlag || false == GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
		{
			yield return null;
		}

		this.APIRequestFlag = true;

		GameManager.HttpAccessApiManagerScript.instance.HttpAccessStart(
			this.PHP_NAME[(int)apiID],
			param,
			GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

		// After sending, polls until the manager is idle again, which is taken as the response
		// being ready.
		while (false == GameManager.HttpAccessApiManagerScript.instance.AccessCheck())
		{
			yield return 0;
		}

		// The response is stored under apiID before APIRequestFlag is released, so the next queued
		// request cannot start until this response has been collected.
		JsonData data = new JsonData();
		data.json = GameManager.HttpAccessApiManagerScript.instance.GetDataToJson();
		data.apiID = apiID;
		this.AddAPIRequestData(data);

		this.APIRequestFlag = false;
	}

	/// <summary>
	/// Returns the first stored result with this id, or null while none has arrived.
	/// </summary>
	private JsonData GetAPIRequestData(APIRequestID id)
	{
		for (int i = 0; i < this.jsonList.Count; ++i)
		{
			if (id == this.jsonList[i].apiID)
			{
				return this.jsonList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// An existing entry with the same id has its json replaced instead of a second entry being
	/// added, which keeps at most one entry per id.
	/// </summary>
	private void AddAPIRequestData(JsonData data)
	{
		if (null == data)
		{
			return;
		}

		for (int i = 0; i < this.jsonList.Count; ++i)
		{
			if (data.apiID == this.jsonList[i].apiID)
			{
				this.jsonList[i].json = data.json;
				return;
			}
		}

		this.jsonList.Add(data);
	}

	/// <summary>
	/// Removes by reference; a null argument is ignored.
	/// </summary>
	private void RemoveAPIRequestData(JsonData data)
	{
		if (null == data)
		{
			return;
		}

		this.jsonList.Remove(data);
	}

	/// <summary>
	/// Removes only the first entry with this id; AddAPIRequestData keeps ids unique, so that is
	/// the only one.
	/// </summary>
	private void RemoveAPIRequestData(APIRequestID id)
	{
		for (int i = 0; i < this.jsonList.Count; ++i)
		{
			if (id == this.jsonList[i].apiID)
			{
				this.jsonList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Success only when the response has an API_STATE field whose string equals ErrorCode.OK's
	/// name. A null response or a missing field counts as failure.
	/// </summary>
	private static bool CheckJson(JSONObject json)
	{
		if ((null != json) && (null != json.GetField("API_STATE") && json.GetField("API_STATE").str == ErrorCode.OK.ToString()))
		{
			return true;
		}

		return false;
	}

	private bool InitProfileData(JSONObject json)
	{
		// A server state of 1 means there is no profile; the caller then shows the not-found
		// dialog.
		int state = (int)this.GetFieldSafe(json, "state").n;
		if (state == 1)
		{
			return false;
		}

		//-------------------------------------------------------------------

		int charaNum = 5;

		// プロフィール取得
		JSONObject objName = this.GetFieldSafe(json, "name");
		this.profile.handleName = objName.str;

		// マイデータ取得
		this.profile.fanclubList = new bool[charaNum];
		// Per-character arrays have charaNum (5) slots indexed by CharacterType value. Slots the
		// server does not fill stay null.
		this.profile.favoritePointList = new string[charaNum];
		this.profile.favoritePointRankList = new string[charaNum];

		JSONObject impList = this.GetFieldSafe(json, "impression_list");
		for (int i = 0; i < impList.Count; ++i)
		{
			// Each impression entry is placed by its character key. Unmatched keys map to Other,
			// and any type whose index is 5 or more is skipped. A fanclub_flag of "1" becomes true
			// and anything else becomes false.
			CharacterType type = this.GetCharacterType(this.GetFieldSafe(impList[i], "character_key").str);
			if ((int)type < charaNum)
			{
				string check_flag = this.GetFieldSafe(impList[i], "fanclub_flag").str;
				this.profile.fanclubList[(int)type] = (check_flag == "1") ? true : false;

				this.profile.favoritePointList[(int)type] = ((int)this.GetFieldSafe(impList[i], "point").n).ToString();
				this.profile.favoritePointRankList[(int)type] = ((int)this.GetFieldSafe(impList[i], "rank").n).ToString();
			}
		}

		this.profile.rungamePointList = new string[charaNum];
		this.profile.rungamePointRankList = new string[charaNum];

		JSONObject runList = this.GetFieldSafe(json, "rungame_list");
		for (int i = 0; i < runList.Count; ++i)
		{
			// Area ids from the server start at 1, so area 1 fills slot 0 and area 5 fills slot 4.
			// Ids above 5 are skipped.
			int runAreaID = (int)this.GetFieldSafe(runList[i], "area").n;
			// サーバーの返すAREAIDは1xエリアの為-1する
			--runAreaID;
			if (runAreaID < charaNum)
			{
				this.profile.rungamePointList[runAreaID] = ((int)this.GetFieldSafe(runList[i], "point").n).ToString();
				this.profile.rungamePointRankList[runAreaID] = ((int)this.GetFieldSafe(runList[i], "rank").n).ToString();
			}
		}

		// Campaign period text is the start year, month and day followed by the end month and day.
		// It stays empty if either date fails to parse.
		string dateFormat = "{0}/{1}/{2}〜{3}/{4}";

		this.profile.campaignKeyList = new List<string>();
		this.profile.campaignTotalRankList = new List<string>();
		this.profile.campaignPointList = new List<string[]>();
		this.profile.campaignPointRankList = new List<string[]>();
		this.profile.campaignDayList = new List<string>();
		this.profile.campaignNameList = new List<string>();

		JSONObject campaignList = this.GetFieldSafe(json, "campaign_list");
		// All campaign lists stay parallel by index i, because each campaign adds exactly one
		// entry to each of them.
		for (int i = 0; i < campaignList.Count; ++i)
		{
			this.profile.campaignKeyList.Add(this.GetFieldSafe(campaignList[i], "campaign_key").str);
			this.profile.campaignNameList.Add(this.GetFieldSafe(campaignList[i], "title").str);

			System.DateTime startDate = new System.DateTime();
			System.DateTime endDate = new System.DateTime();
			string dateString = string.Empty;
			if (System.DateTime.TryParse(GetFieldSafe(campaignList[i], "start_date").str, out startDate) &&
				System.DateTime.TryParse(GetFieldSafe(campaignList[i], "end_date").str, out endDate))
			{
				dateString = string.Format(dateFormat, startDate.Year, startDate.Month, startDate.Day, endDate.Month, endDate.Day);
			}
			this.profile.campaignDayList.Add(dateString);

			this.profile.campaignPointList.Add(new string[charaNum]);
			this.profile.campaignPointRankList.Add(new string[charaNum]);

			JSONObject charaRankingList = this.GetFieldSafe(campaignList[i], "chara_ranking_list");
			for (int j = 0; j < charaRankingList.Count; ++j)
			{
				CharacterType type = this.GetCharacterType(this.GetFieldSafe(charaRankingList[j], "character_key").str);

				if ((int)type < charaNum)
				{
					this.profile.campaignPointList[i][(int)type] = ((int)this.GetFieldSafe(charaRankingList[j], "point").n).ToString();
					this.profile.campaignPointRankList[i][(int)type] = ((int)this.GetFieldSafe(charaRankingList[j], "rank").n).ToString();
				}
			}

			JSONObject totalRanking = this.GetFieldSafe(campaignList[i], "total_ranking");
			// The total rank is stored as text and keeps the server's "-1" for an unranked result,
			// which CreateBalloon checks for.
			this.profile.campaignTotalRankList.Add(((int)this.GetFieldSafe(totalRanking, "rank").n).ToString());
		}

		this.profile.costumeCollectList = new List<GameManager.stItemsParameters>();

		// Collected costumes keep only the item key and name; CreateCostumeCollectList later
		// filters them by name.
		JSONObject cosList = this.GetFieldSafe(json, "cosplay_list");

		for ( int i = 0; i < cosList.Count; ++i )
		{
			GameManager.stItemsParameters data = new stItemsParameters();
			data.ItemId = this.GetFieldSafe( cosList[i], "item_key" ).str; 
			data.ItemName = this.GetFieldSafe( cosList[i], "name" ).str;

			this.profile.costumeCollectList.Add( data );
		}

		// 着せ替え情報取得

		// 制服はアイテムNOの為特定する必要あり
		// 遙香	itm_d016
		// 美夢	itm_d017
		// 咲美	itm_d018
		// 響	itm_d019
		// 恭子	itm_d020
		JSONObject optionList = this.GetFieldSafe(json, "option_list");

		// キャラタイプ
		this.profile.charaType = this.GetCharacterType(this.GetFieldSafe(optionList, "character_key").str);
		// An unknown character key falls back to CharacterType.Haruka, so the later lookups
		// indexed by charaType stay in range.
		if (this.profile.charaType == CharacterType.Other)
		{
			this.profile.charaType = CharacterType.Haruka;
		}

		// 背景キー
		this.profile.bgKey = this.GetFieldSafe(optionList, "backcg_key").str;

		// コスチュームキー
		this.profile.costumeKey = this.GetFieldSafe(optionList, "item_key").str;

		// 表情キー
		// 選んでもらった表情IDから表情名を取得(f01など)
		string faceID = this.GetFieldSafe(optionList, "face_key").str;
		// The server sends a face id. This loop maps it to the face key in the saved character's
		// list and keeps DEFAULT_FACE_KEY when nothing matches, so it must run after charaType is
		// resolved.
		string faceKey = DEFAULT_FACE_KEY;
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType].Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType][i].id == faceID)
			{
				faceKey = GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType][i].key;
				break;
			}
		}
		this.profile.faceKey = faceKey;

		// ポーズキー
		// 選んでもらったポーズIDからポーズ名を取得(m01など)
		string poseID = this.GetFieldSafe(optionList, "pause_key").str;
		// Same mapping for the pose; the server field is named pause_key.
		string poseKey = DEFAULT_POSE_KEY;
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType].Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType][i].id == poseID)
			{
				poseKey = GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType][i].key;
				break;
			}
		}
		this.profile.poseKey = poseKey;

		this.profile.bgList = new List<string>();

		JSONObject bgList = this.GetFieldSafe(json, "profback_list");
		// Empty keys are skipped, so only owned backgrounds are listed.
		for (int i = 0; i < bgList.Count; ++i)
		{
			string key = this.GetFieldSafe(bgList[i], "profback_key").str;
			if (string.IsNullOrEmpty(key) == false)
			{
				this.profile.bgList.Add(key);
			}
		}

		this.bgDataList.Clear();
		// Backgrounds whose profileDef is 1 are always offered. Others are offered only when their
		// key is in the owned list. The order follows LocationParametersList.
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.LocationParametersList.Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.LocationParametersList[i].profileDef == 1)
			{
				// プロフィールデフォだったらリストに追加
				this.bgDataList.Add(GameManager.GameParameterManegerScript.instance.LocationParametersList[i]);
			}
			else
			{
				for (int j = 0; j < this.profile.bgList.Count; ++j)
				{
					if (GameManager.GameParameterManegerScript.instance.LocationParametersList[i].key == this.profile.bgList[j])
					{
						// プロフィール背景リストのキーがあったら追加
						this.bgDataList.Add(GameManager.GameParameterManegerScript.instance.LocationParametersList[i]);
						break;
					}
				}
			}
		}

		this.profile.faceList = new List<string>();

		JSONObject faceList = this.GetFieldSafe(json, "face_list");
		for (int i = 0; i < faceList.Count; ++i)
		{
			string key = this.GetFieldSafe(faceList[i], "face_key").str;
			if (string.IsNullOrEmpty(key) == false)
			{
				this.profile.faceList.Add(key);
			}
		}

		this.faceDataList.Clear();
		// One inner list per row of FaceParametersList. Faces with def 1 are always included;
		// others only when their id, not their key, appears in the owned face list.
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.FaceParametersList.Count; ++i)
		{
			this.faceDataList.Add(new List<GameManager.FaceParameters>());
			for (int j = 0; j < GameManager.GameParameterManegerScript.instance.FaceParametersList[i].Count; ++j)
			{
				if (GameManager.GameParameterManegerScript.instance.FaceParametersList[i][j].def == 1)
				{
					// プロフィールデフォだったらリストに追加
					this.faceDataList[i].Add(GameManager.GameParameterManegerScript.instance.FaceParametersList[i][j]);
				}
				else
				{
					foreach (string id in this.profile.faceList)
					{
						if (id == GameManager.GameParameterManegerScript.instance.FaceParametersList[i][j].id)
						{
							// プロフィール感情リストのキーがあったら追加
							this.faceDataList[i].Add(GameManager.GameParameterManegerScript.instance.FaceParametersList[i][j]);
							break;
						}
					}
				}
			}
		}

		this.profile.poseList = new List<string>();

		JSONObject poseList = this.GetFieldSafe(json, "pause_list");
		for (int i = 0; i < poseList.Count; ++i)
		{
			string key = this.GetFieldSafe(poseList[i], "pause_key").str;
			if (string.IsNullOrEmpty(key) == false)
			{
				this.profile.poseList.Add(key);
			}
		}

		this.poseDataList.Clear();
		// Same rule for poses: def 1 always, others only when their id is in the owned pose list.
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.PoseParametersList.Count; ++i)
		{
			this.poseDataList.Add(new List<GameManager.PoseParameters>());
			for (int j = 0; j < GameManager.GameParameterManegerScript.instance.PoseParametersList[i].Count; ++j)
			{
				if (GameManager.GameParameterManegerScript.instance.PoseParametersList[i][j].def == 1)
				{
					// プロフィールデフォだったらリストに追加
					this.poseDataList[i].Add(GameManager.GameParameterManegerScript.instance.PoseParametersList[i][j]);
				}
				else
				{
					foreach (string id in this.profile.poseList)
					{
						if (id == GameManager.GameParameterManegerScript.instance.PoseParametersList[i][j].id)
						{
							// プロフィールポーズリストのキーがあったら追加
							this.poseDataList[i].Add(GameManager.GameParameterManegerScript.instance.PoseParametersList[i][j]);
							break;
						}
					}
				}
			}
		}

		JSONObject itemList = this.GetFieldSafe( json, "item_list" );

		// CreateItemList must run before GetCostumeListItemsParameters, which the loop below reads
		// for each character.
		GameManager.GameParameterManegerScript.instance.CreateItemList( itemList );

		this.costumeDataList.Clear();

		// For each of the five character indexes, keeps the costumes whose CostumeParametersList
		// key matches an owned item id. Owned items with no matching parameter entry are dropped.
		for ( int i = 0; i < 5; ++i )
		{
			this.costumeDataList.Add( new List<GameManager.CostumeParameters>() );

			List<GameManager.stItemsParameters> parameterList = GameParameterManegerScript.instance.GetCostumeListItemsParameters( (CharacterType)i );

			for ( int j = 0; j < parameterList.Count; ++j )
			{
				for ( int k = 0; k < GameParameterManegerScript.instance.CostumeParametersList.Count; ++k )
				{
					if ( GameParameterManegerScript.instance.CostumeParametersList[k].key == parameterList[j].ItemId )
					{
						// 所持衣装のキーがあったら追加
						this.costumeDataList[i].Add( GameParameterManegerScript.instance.CostumeParametersList[k] );
						break;
					}
				}
			}
		}

		// こめんと取得
		this.profile.serif = this.GetFieldSafe(optionList, "msg").str;

		return true;
	}

	/// <summary>
	/// Returns the type whose index in CharacterKey holds this key, taking the first match, or
	/// Other when none does.
	/// </summary>
	private CharacterType GetCharacterType(string charaKey)
	{
		CharacterType type = CharacterType.Other;

		for (int i = 0; i < GameManager.defineManagerScript.CharacterKey.Length; ++i)
		{
			if (GameManager.defineManagerScript.CharacterKey[i] == charaKey)
			{
				type = (CharacterType)i;
				break;
			}
		}

		return type;
	}

	/// <summary>
	/// Never returns null. A missing object or field yields a new empty JSONObject, so the chained
	/// lookups in InitProfileData do not need null checks.
	/// </summary>
	private JSONObject GetFieldSafe(JSONObject json, string fieldName)
	{
		JSONObject result = null;
		if (null != json)
		{
			JSONObject field = json.GetField(fieldName);
			if (null != field)
			{
				result = field;
			}
		}

		if (null == result)
		{
			result = new JSONObject();
		}

		return result;
	}

	private void InitSelectData()
	{
		// Uniform item keys indexed by character index; they go to every character except the
		// saved one.
		string[] costumeID = new string[]
		{
		"itm_d016",
		"itm_d017",
		"itm_d018",
		"itm_d019",
		"itm_d020"
		};

		int max = 5;

		this.selectCostumeList = new string[max];
		this.selectFaceList = new string[max];
		this.selectPoseList = new string[max];

		// The saved character gets its saved costume, face and pose; the others start in uniform
		// with the default face and pose.
		this.selectBgKey = this.profile.bgKey;
		this.selectCharaType = this.profile.charaType;

		for (int i = 0; i < max; ++i)
		{
			if (i != (int)this.selectCharaType)
			{
				// 選択キャラ以外は制服データ入れとく
				this.selectCostumeList[i] = costumeID[i];
				this.selectFaceList[i] = DEFAULT_FACE_KEY;
				this.selectPoseList[i] = DEFAULT_POSE_KEY;
			}
			else
			{
				// 着せ替え
				this.selectCostumeList[i] = this.profile.costumeKey;
				this.selectFaceList[i] = this.profile.faceKey;
				this.selectPoseList[i] = this.profile.poseKey;
			}
		}
	}

	/// <summary>
	/// Loads text data, then the background, then the character, and last adjusts the camera.
	/// initCharacterFlag brackets the whole sequence.
	/// </summary>
	private IEnumerator InitCharacter()
	{
		this.initCharacterFlag = false;

		this.objBgTex = this.gameObject.GetComponentInChildren<BackgroundTextureManager>();

		// テキスト
		GameManager.TextAdvManagerScript.instance.InitDataDownloadStart("TouchMode");
		// Starts and waits for the TouchMode text data download before any other loading.
		while (!GameManager.TextAdvManagerScript.instance.DownloadCheck())
		{
			yield return 0;
		}

		// 背景
		string locTex = this.selectBgKey + ".png";
		// Waits for the selected background to finish loading before the label lookup and the
		// character load.
		this.StartCoroutine(this.objBgTex.ImageLoad(locTex));
		while (!this.objBgTex.IsLoadEnd)
		{
			yield return 0;
		}
		// The label takes the last matching name. If nothing matches, it keeps its previous text.
		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.LocationParametersList.Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.LocationParametersList[i].key == this.selectBgKey)
			{
				this.LocLabel.text = GameManager.GameParameterManegerScript.instance.LocationParametersList[i].name;
			}
		}

		// キャラクター
		this.ChangeCharacter(this.selectCharaType);

		if (null == this.charaCamera)
		{
			this.charaCamera = GameObject.Find("CharaCamera");
		}

		// 2D用のカメラ設定がこのRoomのLive2DCameraのみ影響している為
		// 無効にしてもキャラが表示されなくなる事象が発生する
		this.charaCamera.GetComponent<Live2DCamera>().SetProjection( false );

		// カメラ設定書き換えによる表示消え対応
		this.charaCamera.GetComponent<Camera>().enabled = false;
		this.charaCamera.GetComponent<Camera>().enabled = true;

		// InitPhase's InitData_1 state moves on once this is set.
		this.initCharacterFlag = true;
	}

	/// <summary>
	/// Same background step as InitCharacter but with DEFAULT_BG_KEY. InitPhase polls
	/// defaultBgLoadEndFlag.
	/// </summary>
	private IEnumerator LoadDefaultBg()
	{
		this.defaultBgLoadEndFlag = false;

		this.objBgTex = this.gameObject.GetComponentInChildren<BackgroundTextureManager>();

		// 背景
		string locTex = this.DEFAULT_BG_KEY + ".png";
		this.StartCoroutine(this.objBgTex.ImageLoad(locTex));
		while (!this.objBgTex.IsLoadEnd)
		{
			yield return 0;
		}

		this.defaultBgLoadEndFlag = true;
	}

	/// <summary>
	/// Loads the character before the face and pose, because both are sent as commands to the
	/// loaded character. The last steps refresh the costume label, move the balloon anchors, hide
	/// the loading image and stop any playing voice.
	/// </summary>
	private void ChangeCharacter(CharacterType type)
	{
		this.selectCharaType = type;
		ChangeCharacterButton(type);
		CharacterManager.instance.CleanData();
		this.LoadCharacter(this.selectCharaType);
		this.ChangeFace(this.selectFaceList[(int)this.selectCharaType]);
		this.ChangePose(this.selectPoseList[(int)this.selectCharaType]);
		this.UpdateCostumeLabel();

		this.ChangeBalloonPointPos(type);
		this.loadingImage.SetActive(false);

		// キャラクター着せ替え時の立ち絵切り替えの声を殺す
		Utage.SoundManager.GetInstance().Stop(SoundManager.StreamType.Voice);
	}

	/// <summary>
	/// Loads the character in the selected costume and places it, then shows it through
	/// SetCharaDisp.
	/// </summary>
	private void LoadCharacter(CharacterType type)
	{
		// コントラクトキャラだろたぶん
		string CharaID = CharacterManager.instance.CharaType2ID(type);

		// キャラクター着せ替え
		string cosName = this.GetCostumeName(this.selectCostumeList[(int)this.selectCharaType]);
		CharacterManager.instance.Load_Chara(CharaID, cosName);

		// キャラクター立ち位置
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetPosition_L2D(CharaID, cosName, "中央", "", "");

		SetCharaDisp(true);
	}

	/// <summary>
	/// Returns the costume's name, which is used to load and address the character model. Unknown
	/// keys fall back to the uniform name.
	/// </summary>
	private string GetCostumeName(string cosKey)
	{
		string key = "制服";

		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.CostumeParametersList.Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.CostumeParametersList[i].key == cosKey)
			{
				key = GameManager.GameParameterManegerScript.instance.CostumeParametersList[i].name;
				break;
			}
		}
		return key;
	}

	/// <summary>
	/// Like GetCostumeName but returns the display text used for itemLabel and the costume picker.
	/// Unknown keys again fall back to the uniform name.
	/// </summary>
	private string GetCostumeText(string cosKey)
	{
		string label = "制服";

		for (int i = 0; i < GameManager.GameParameterManegerScript.instance.CostumeParametersList.Count; ++i)
		{
			if (GameManager.GameParameterManegerScript.instance.CostumeParametersList[i].key == cosKey)
			{
				label = GameManager.GameParameterManegerScript.instance.CostumeParametersList[i].text;
				break;
			}
		}

		return label;
	}

	/// <summary>
	/// Shows or hides the current character, found by its id and costume name. Touch display is
	/// turned on in either case.
	/// </summary>
	private void SetCharaDisp(bool flag)
	{
		// キャラクター着せ替え
		string cosName = this.GetCostumeName(this.selectCostumeList[(int)this.selectCharaType]);

		// コントラクトキャラだろたぶん
		string CharaID = CharacterManager.instance.CharaType2ID(selectCharaType);
		CharacterManager.instance.SetDisp(CharaID, cosName, flag);

		CharacterManager.instance.SetTouchDisp( true );
	}

	/// <summary>
	/// Stores the key for the current character and reloads the whole character with it.
	/// </summary>
	private void ChangeCostume(string cosKey)
	{
		this.selectCostumeList[(int)this.selectCharaType] = cosKey;

		this.ChangeCharacter(this.selectCharaType);
	}

	private void UpdateCostumeLabel()
	{
		this.itemLabel.text = GetCostumeText(this.selectCostumeList[(int)this.selectCharaType]);
	}

	/// <summary>
	/// Stores the key and sends the face command under the character's display name. The label
	/// takes the last matching entry's name and stays unchanged if the key is not in the list.
	/// </summary>
	private void ChangeFace(string faceKey)
	{
		this.selectFaceList[(int)this.selectCharaType] = faceKey;
		CharacterManager.instance.ReceiveCommand(CharacterManager.eCOMMAND.CharaFace.ToString(), GetCharaName(selectCharaType), faceKey, "", "", "", "");

		var dataList = GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.selectCharaType];

		for (int i = 0; i < dataList.Count; ++i)
		{
			if (dataList[i].key == faceKey)
			{
				this.FaceLabel.text = dataList[i].name;
			}
		}
	}

	/// <summary>
	/// Same as ChangeFace for poses. The picker cancel handlers also call this to reapply the
	/// current pose after showing the character again.
	/// </summary>
	private void ChangePose(string poseKey)
	{
		this.selectPoseList[(int)this.selectCharaType] = poseKey;
		CharacterManager.instance.ReceiveCommand(CharacterManager.eCOMMAND.CharaMot.ToString(), GetCharaName(selectCharaType), poseKey, "", "", "", "");

		var dataList = GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.selectCharaType];

		for (int i = 0; i < dataList.Count; ++i)
		{
			if (dataList[i].key == poseKey)
			{
				this.PoseLabel.text = dataList[i].name;
			}
		}
	}

	//-------------------------------------------------------------------

	// キャラクターパネルクリック

	public void onClicChara_01Hal()
	{
		// Only records the request; CostumeChangePhase performs the swap, and only while it is the
		// current phase. The request is ignored if this character is already shown or another swap
		// is pending.
		if (this.selectCharaType != CharacterType.Haruka && this.changeCharacterFlag == false)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
			this.changeCharacterFlag = true;
			this.changeCharacterType = CharacterType.Haruka;
		}
	}

	public void onClicChara_02miy()
	{
		if (this.selectCharaType != CharacterType.Miyu && this.changeCharacterFlag == false)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
			this.changeCharacterFlag = true;
			this.changeCharacterType = CharacterType.Miyu;
		}
	}

	public void onClicChara_03sak()
	{
		if (this.selectCharaType != CharacterType.Sakumi && this.changeCharacterFlag == false)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
			this.changeCharacterFlag = true;
			this.changeCharacterType = CharacterType.Sakumi;
		}
	}

	public void onClicChara_04hib()
	{
		if (this.selectCharaType != CharacterType.Hibiki && this.changeCharacterFlag == false)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
			this.changeCharacterFlag = true;
			this.changeCharacterType = CharacterType.Hibiki;
		}
	}

	public void onClicChara_05kyo()
	{
		if (this.selectCharaType != CharacterType.Kyouko && this.changeCharacterFlag == false)
		{
			Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0]);
			this.changeCharacterFlag = true;
			this.changeCharacterType = CharacterType.Kyouko;
		}
	}

	/// <summary>
	/// Highlights the button whose index equals the type and turns every other button off.
	/// </summary>
	private void ChangeCharacterButton(CharacterType type)
	{
		for (int i = 0; i < this.oCharaBtn.Length; ++i)
		{
			if (i != (int)type)
			{
				this.oCharaBtn[i].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = false;
			}
			else
			{
				this.oCharaBtn[i].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = true;
			}
		}
	}

	/// <summary>
	/// Fills the background picker starting at the current background, rotating the list so that it
	/// comes first, then sets up the roll list over several frames.
	/// </summary>
	private IEnumerator CreateLocationList()
	{
		this.rollListForLoc.ResetListItem();
		yield return 0;

		// とりあえず配置したい背景のINDEX探し
		int index = 0;
		// If the current key is not in bgDataList, index stays 0 and the list keeps its order.
		for (int i = 0; i < this.bgDataList.Count; ++i)
		{
			if (this.selectBgKey == this.bgDataList[i].key)
			{
				index = i;
				break;
			}
		}

		// INDEXからリストを再構成する
		List<GameManager.LocationParameters> bgList = new List<LocationParameters>();
		// Rotation example: with 5 backgrounds and the current one at index 3, the order becomes
		// 3, 4, 0, 1, 2. An empty list adds nothing.
		while (this.bgDataList.Count != bgList.Count)
		{
			bgList.Add(this.bgDataList[index]);

			// +1して末尾まで来ていたら先頭に戻す
			++index;
			if (index < this.bgDataList.Count)
			{
				continue;
			}

			index = 0;
		}

		for (int i = 0; i < bgList.Count; ++i)
		{
			GameObject cell = GameObject.Instantiate(this.itemPrefabLoc) as GameObject;
			cell.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(bgList[i].key, bgList[i].name);
			this.rollListForLoc.AddListItem(cell);
		}

		// 要素数が位置決めに足りなかったら複製
		if (bgList.Count <= 3)
		{
			for (int i = 0; i < 3; ++i)
			{
				for (int j = 0; j < bgList.Count; ++j)
				{
					GameObject cell = GameObject.Instantiate(this.itemPrefabLoc) as GameObject;
					cell.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter(bgList[j].key, bgList[j].name);
					this.rollListForLoc.AddListItem(cell);
				}
			}
		}

		// Sorts, wraps and recenters, letting one frame pass before wrapping and one before
		// recentering. Sound is turned on only after recentering.
		this.rollListForLoc.RollList.SortAlphabetically();

		yield return 0;
		this.rollListForLoc.RollList.WrapContent();

		yield return 0;

		this.rollListForLoc.RollListCenterOnChild.Recenter();

		this.rollListForLoc.OnSound = true;
	}

	/// <summary>
	/// Waits for the FadeOut that the caller started to finish, loads the new background, then
	/// fades back in, so the swap happens behind the fade.
	/// </summary>
	private IEnumerator ColBgLaod()
	{
		string locTex = this.selectBgKey + ".png";

		// フェードアウト完了待ち
		while (GameManager.ScreenFadeManagerScript.instance.CheckFade())
		{
			yield return 0;
		}

		this.StartCoroutine(this.objBgTex.ImageLoad(locTex));

		while (!this.objBgTex.IsLoadEnd)
		{
			yield return 0;
		}

		GameManager.ScreenFadeManagerScript.instance.FadeIn();
	}

	public void OpenChangeCostumeWindow(CharacterCostumeType costumetype)
	{
		// Hides the character while the picker is open; OK or cancel shows it again.
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11]);
		this.ChangeCostumeWindow.SetActive(true);
		this.SetCharaDisp(false);

		this.StartCoroutine(this.CreateCostumeList(costumetype));
	}

	private IEnumerator CreateCostumeList(CharacterCostumeType characterCostumeType)
	{
		this.rollListForNGUIScript.ResetListItem();
		yield return 0;

		// とりあえず配置したい衣装のINDEX探し
		List<GameManager.CostumeParameters> costumeListTemp = this.costumeDataList[(int)this.selectCharaType];
		int index = 0;
		for ( int i = 0; i < costumeListTemp.Count; ++i )
		{
			if ( this.selectCostumeList[(int)this.selectCharaType] == costumeListTemp[i].key )
			{
				index = i;
				break;
			}
		}

		// INDEXからリストを再構成する
		List<GameManager.CostumeParameters> costumeList = new List<CostumeParameters>();
		while ( costumeListTemp.Count != costumeList.Count )
		{
			costumeList.Add( costumeListTemp[index] );

			// +1して末尾まで来ていたら先頭に戻す
			++index;
			if ( index < costumeListTemp.Count )
			{
				continue;
			}

			index = 0;
		}

		for ( int i = 0; i < costumeList.Count; ++i )
		{
			GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
			go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( costumeList[i].key, costumeList[i].text );
			this.rollListForNGUIScript.AddListItem( go );
		}

		// 要素数が位置決めに足りなかったら複製
		if ( costumeList.Count <= 3 )
		{
			for ( int i = 0; i < 3; ++i )
			{
				for ( int j = 0; j < costumeList.Count; ++j )
				{
					GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
					go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( costumeList[j].key, costumeList[j].text );
					this.rollListForNGUIScript.AddListItem( go );
				}
			}
		}

		this.rollListForNGUIScript.RollList.SortAlphabetically();

		yield return 0;
		this.rollListForNGUIScript.RollList.WrapContent();
		yield return 0;

		this.rollListForNGUIScript.RollListCenterOnChild.Recenter();

		this.rollListForNGUIScript.OnSound = true;
	}

	private IEnumerator CreateFaceList()
	{
		this.rollListForFace.ResetListItem();
		yield return 0;

		// とりあえず配置したい感情のINDEX探し
		List<GameManager.FaceParameters> faceListTemp = this.faceDataList[(int)this.selectCharaType];
		int index = 0;
		for ( int i = 0; i < faceListTemp.Count; ++i )
		{
			if ( this.selectFaceList[(int)this.selectCharaType] == faceListTemp[i].key )
			{
				index = i;
				break;
			}
		}

		// INDEXからリストを再構成する
		List<GameManager.FaceParameters> faceList = new List<FaceParameters>();
		while ( faceList.Count != faceListTemp.Count )
		{
			faceList.Add( faceListTemp[index] );

			// +1して末尾まで来ていたら先頭に戻す
			++index;
			if ( index < faceListTemp.Count )
			{
				continue;
			}

			index = 0;
		}

		for ( int i = 0; i < faceList.Count; ++i )
		{
			GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
			go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( faceList[i].key, faceList[i].name );
			this.rollListForFace.AddListItem( go );
		}

		// 要素数が位置決めに足りなかったら複製
		if ( faceList.Count <= 3 )
		{
			for ( int i = 0; i < 3; ++i )
			{
				for ( int j = 0; j < faceList.Count; ++j )
				{
					GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
					go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( faceList[j].key, faceList[j].name );
					this.rollListForFace.AddListItem( go );
				}
			}
		}

		this.rollListForFace.RollList.SortAlphabetically();

		yield return 0;
		this.rollListForFace.RollList.WrapContent();
		yield return 0;

		this.rollListForFace.RollListCenterOnChild.Recenter();

		this.rollListForFace.OnSound = true;
	}

	private IEnumerator CreatePoseList()
	{
		this.rollListForPose.ResetListItem();
		yield return 0;

		// とりあえず配置したいポーズのINDEX探し
		List<GameManager.PoseParameters> poseListTemp = this.poseDataList[(int)this.selectCharaType];
		int index = 0;
		for ( int i = 0; i < poseListTemp.Count; ++i )
		{
			if ( this.selectPoseList[(int)this.selectCharaType] == poseListTemp[i].key )
			{
				index = i;
				break;
			}
		}

		// INDEXからリストを再構成する
		List<GameManager.PoseParameters> poseList = new List<PoseParameters>();
		while ( poseList.Count != poseListTemp.Count )
		{
			poseList.Add( poseListTemp[index] );

			// +1して末尾まで来ていたら先頭に戻す
			++index;
			if ( index < poseListTemp.Count )
			{
				continue;
			}

			index = 0;
		}

		for ( int i = 0; i < poseList.Count; ++i )
		{
			GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
			go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( poseList[i].key, poseList[i].name );
			this.rollListForPose.AddListItem( go );
		}

		// 要素数が位置決めに足りなかったら複製
		if ( poseList.Count <= 3 )
		{
			for ( int i = 0; i < 3; ++i )
			{
				for ( int j = 0; j < poseList.Count; ++j )
				{
					GameObject go = GameObject.Instantiate( this.itemPrefabLoc ) as GameObject;
					go.GetComponent<LocationRollItemPrefabScript>().SetItemsParameter( poseList[j].key, poseList[j].name );
					this.rollListForPose.AddListItem( go );
				}
			}
		}

		this.rollListForPose.RollList.SortAlphabetically();

		yield return 0;
		this.rollListForPose.RollList.WrapContent();
		yield return 0;

		this.rollListForPose.RollListCenterOnChild.Recenter();

		this.rollListForPose.OnSound = true;
	}

	public void OnClickFavoriteButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
		// Menu handlers play the sound and change phase only when they are not already in the
		// target phase, so Begin does not run twice.
		if ( this.phaseID != PhaseID.Favorite )
		{
			this.ChangePhase( PhaseID.Favorite );
		}
	}

	public void OnClickRungameScoreButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
		if ( this.phaseID != PhaseID.RungameScore )
		{
			this.ChangePhase( PhaseID.RungameScore );
		}
	}

	public void OnClickCampaignRankButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
		if ( this.phaseID != PhaseID.CampaignRank )
		{
			this.ChangePhase( PhaseID.CampaignRank );
		}
	}

	public void OnClickVisualButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
		if ( this.phaseID != PhaseID.CostumeChange )
		{
			this.ChangePhase( PhaseID.CostumeChange );
		}
	}

	public void OnClickHideButton()
	{
		// The hide, message and collection buttons play their sound only when the phase actually
		// changes.
		if ( this.phaseID != PhaseID.HideUI )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangePhase( PhaseID.HideUI );
		}
	}

	public void OnClickSerifButton()
	{
		if ( this.phaseID != PhaseID.SerifUI )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangePhase( PhaseID.SerifUI );
		}
	}

	public void OnClickSerifReturnButton()
	{
		if ( this.phaseID == PhaseID.SerifUI )
		{
			// SaveSerif runs up to its first yield right away, so it reads serifLabel before
			// SerifPhase.End hides the edit view. ChangePhase then returns to the phase before
			// SerifUI.
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
			StartCoroutine( this.SaveSerif() );
			this.ChangePhase( this.beforePhaseID );
		}
	}

	public void OnClickCollectCostumeButton()
	{
		if ( this.phaseID != PhaseID.CollectCostume )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangePhase( PhaseID.CollectCostume );
		}
	}

	public void OnClickReturnButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
		if ( this.phaseID != PhaseID.Release )
		{
			this.ChangePhase( PhaseID.Release );
		}
	}

	public void OnClickReturnMenuButton()
	{
		// costumeCheckFlag stays true while CheckCostume runs, so repeated taps cannot open a
		// second check.
		if ( false == this.costumeCheckFlag )
		{
			this.StartCoroutine( this.CheckCostume() );
		}
	}

	public void OnClickLocationButton()
	{
		// Ignored during a character swap or a shuffle, both of which reload the character.
		if ( this.changeCharacterFlag == false && this.shuffleFlag == false )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangeLocatioWindow.SetActive( true );
			this.SetCharaDisp( false );

			StartCoroutine( CreateLocationList() );
		}
	}

	public void OnClickOKLocationButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[0] );
		this.ChangeLocatioWindow.SetActive( false );

		// Takes the key of the centered cell. The background is reloaded only when the key
		// differs: fade out, update the label, then ColBgLaod swaps it.
		string key = this.rollListForLoc.GetCenterGameObject().GetComponent<LocationRollItemPrefabScript>().LocationKey;

		if ( key != this.selectBgKey )
		{
			this.selectBgKey = key;
			string name = this.rollListForLoc.GetCenterGameObject().GetComponent<LocationRollItemPrefabScript>().LocationNameLabel.text;

			GameManager.ScreenFadeManagerScript.instance.FadeOut();
			this.LocLabel.text = name;
			this.StartCoroutine( this.ColBgLaod() );
		}

		// The character is shown again whether or not the background changed.
		this.SetCharaDisp( true );
	}

	public void OnClickCancelLocationButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
		this.SetCharaDisp( true );
		// Shows the character again and reapplies the current pose before closing the window.
		this.ChangePose( this.selectPoseList[(int)this.selectCharaType] );
		this.ChangeLocatioWindow.SetActive( false );
	}

	public void OnClickCostumeButton()
	{
		if ( this.changeCharacterFlag == false && this.shuffleFlag == false )
		{
			this.OpenChangeCostumeWindow( CharacterCostumeType.Uniform );
		}
	}

	private IEnumerator CheckCostume()
	{
		// Compares the selection with the saved profile. If they differ, it asks with a yes/no
		// window: yes sends the selection, no restores the saved look. Both answers end by
		// returning to the previous phase.
		this.costumeCheckFlag = true;

		// 着せ替えを保存しない場合のチェック
		if (
			this.selectCharaType == this.profile.charaType &&
			this.selectBgKey == this.profile.bgKey &&
			this.selectCostumeList[(int)this.selectCharaType] == this.profile.costumeKey &&
			this.selectFaceList[(int)this.selectCharaType] == this.profile.faceKey &&
			this.selectPoseList[(int)this.selectCharaType] == this.profile.poseKey
			)
		{
			// Nothing changed for the selected character and the background, so the check returns
			// without a dialog.
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
			this.ChangePhase( this.beforePhaseID );
			this.costumeCheckFlag = false;

			yield break;
		}

		SystemWindowManagerScript.instance.OpenWindow(this.CHECK_COSTUME_TITLE, this.CHECK_COSTUME_TEXT, SetButtonID.YESNO_BUTTON);

		// Reads the button once right after opening the window, then polls every frame until OK or
		// Cancel is returned.
		ButtonID buttonID = SystemWindowManagerScript.instance.GetButtonID();

		while (buttonID != ButtonID.OK && buttonID != ButtonID.Cancel)
		{
			buttonID = SystemWindowManagerScript.instance.GetButtonID();
			yield return 0;
		}

		if (buttonID == ButtonID.OK)
		{
			SystemWindowManagerScript.instance.CloseWindow();

			// The saved state is updated before the request is sent.
			this.profile.charaType = this.selectCharaType;
			this.profile.bgKey = this.selectBgKey;
			this.profile.costumeKey = this.selectCostumeList[(int)this.selectCharaType];
			this.profile.faceKey = this.selectFaceList[(int)this.selectCharaType];
			this.profile.poseKey = this.selectPoseList[(int)this.selectCharaType];

			Hashtable param = new Hashtable();
			param.Add("character_key", GameManager.defineManagerScript.CharacterKey[(int)this.profile.charaType]);
			param.Add("backcg_key", this.profile.bgKey);
			param.Add("item_key", this.profile.costumeKey);

			// 表情キーが選択状態ではなくIDが入る様になったので変換する
			string faceID = string.Empty;
			// Keys are converted back to server ids through the saved character's lists. A key
			// with no entry sends an empty id.
			for (int i = 0; i < GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType].Count; ++i)
			{
				if (GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType][i].key == this.profile.faceKey)
				{
					faceID = GameManager.GameParameterManegerScript.instance.FaceParametersList[(int)this.profile.charaType][i].id;
					break;
				}
			}
			param.Add("face_key", faceID);

			// ポーズも同様
			string poseID = string.Empty;
			for (int i = 0; i < GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType].Count; ++i)
			{
				if (GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType][i].key == this.profile.poseKey)
				{
					poseID = GameManager.GameParameterManegerScript.instance.PoseParametersList[(int)this.profile.charaType][i].id;
					break;
				}
			}
			param.Add("pause_key", poseID);

			// APIRequest may first wait for an earlier request, so the result is polled each frame
			// until it appears and is removed once read.
			this.StartCoroutineAPIRequest(APIRequestID.SetProfileData, param);

			JsonData data = this.GetAPIRequestData(APIRequestID.SetProfileData);

			while (data == null)
			{
				data = this.GetAPIRequestData(APIRequestID.SetProfileData);
				yield return null;
			}

			// 保存はレスポンスとか特に無い
			if (CheckJson(data.json))
			{
			}

			this.RemoveAPIRequestData(APIRequestID.SetProfileData);
		}
		else if (buttonID == ButtonID.Cancel)
		{
			// The change flags are computed before restoring, because restoring selectCharaType
			// changes which array entries the comparisons would read.
			bool changeCharaFlag = (this.selectCharaType != this.profile.charaType) ? true : false;
			bool changeBgFlag = (this.selectBgKey != this.profile.bgKey) ? true : false;
			bool changeCostumeFlag = (this.selectCostumeList[(int)this.selectCharaType] != this.profile.costumeKey) ? true : false;
			bool changeFaceFlag = (this.selectFaceList[(int)this.selectCharaType] != this.profile.faceKey) ? true : false;
			bool changePoseFlag = (this.selectPoseList[(int)this.selectCharaType] != this.profile.poseKey) ? true : false;

			// Restores the selected character's entries from the saved profile; other characters'
			// entries keep their edits.
			this.selectCharaType = this.profile.charaType;
			this.selectBgKey = this.profile.bgKey;
			this.selectCostumeList[(int)this.selectCharaType] = this.profile.costumeKey;
			this.selectFaceList[(int)this.selectCharaType] = this.profile.faceKey;
			this.selectPoseList[(int)this.selectCharaType] = this.profile.poseKey;

			// A changed background gets its label restored and a reload started; the wait for the
			// reload comes after the character is restored.
			if (changeBgFlag == true)
			{
				for (int i = 0; i < GameManager.GameParameterManegerScript.instance.LocationParametersList.Count; ++i)
				{
					if (GameManager.GameParameterManegerScript.instance.LocationParametersList[i].key == this.selectBgKey)
					{
						this.LocLabel.text = GameManager.GameParameterManegerScript.instance.LocationParametersList[i].name;
					}
				}

				string path = this.selectBgKey + ".png";
				this.StartCoroutine(this.objBgTex.ImageLoad(path));
			}

			// A character or costume change needs a full reload, which also reapplies the face and
			// pose. Otherwise only a changed face or pose is sent again.
			if (changeCharaFlag || changeCostumeFlag)
			{
				this.ChangeCharacter(this.selectCharaType);
			}
			else
			{
				if (changeFaceFlag)
				{
					this.ChangeFace(this.selectFaceList[(int)this.selectCharaType]);
				}
				if (changePoseFlag)
				{
					this.ChangePose(this.selectPoseList[(int)this.selectCharaType]);
				}
			}

			if (changeBgFlag == true)
			{
				// Waits for the restored background before closing the dialog.
				while (!this.objBgTex.IsLoadEnd)
				{
					yield return null;
				}
			}

			SystemWindowManagerScript.instance.CloseWindow();
		}

		// Both answers return to the phase shown before CostumeChange and allow the check again.
		this.ChangePhase( this.beforePhaseID );
		this.costumeCheckFlag = false;
	}

	public void OnClickOKCostumeButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[0] );
		this.ChangeCostumeWindow.SetActive( false );

		string cosKey = this.rollListForNGUIScript.GetCenterGameObject().GetComponent<LocationRollItemPrefabScript>().LocationKey;

		// Reloads only when the centered costume differs from the current one.
		if (cosKey != this.selectCostumeList[(int)this.selectCharaType])
		{
			this.ChangeCostume(cosKey);
		}

		this.SetCharaDisp( true );
	}

	public void OnClickCancelCostumeButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
		this.SetCharaDisp( true );
		this.ChangePose( this.selectPoseList[(int)this.selectCharaType] );
		this.ChangeCostumeWindow.SetActive( false );
	}

	public void OnClickFaceButton()
	{
		if ( this.changeCharacterFlag == false && this.shuffleFlag == false )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangeFaceWindow.SetActive( true );
			this.SetCharaDisp( false );

			StartCoroutine( CreateFaceList() );
		}
	}

	public void OnClickOKFaceButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[0] );
		this.ChangeFaceWindow.SetActive( false );

		string key = this.rollListForFace.GetCenterGameObject().GetComponent<LocationRollItemPrefabScript>().LocationKey;

		if (key != this.selectFaceList[(int)this.selectCharaType])
		{
			this.ChangeFace(key);
		}

		this.SetCharaDisp( true );
	}

	public string GetCharaName(CharacterType type)
	{
		// Display names indexed by character index, so the type must be 0 to 4. Face and pose
		// commands address the character by these names.
		string[] chrName = { "遙香", "美夢", "咲美", "響", "恭子" };//@STRING
		return chrName[(int)type];
	}

	public void OnClickCancelFaceButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
		this.SetCharaDisp( true );
		this.ChangePose( this.selectPoseList[(int)this.selectCharaType] );
		this.ChangeFaceWindow.SetActive( false );
	}

	public void OnClickPoseButton()
	{
		if ( this.changeCharacterFlag == false && this.shuffleFlag == false )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[11] );
			this.ChangePoseWindow.SetActive( true );
			this.SetCharaDisp( false );

			StartCoroutine( CreatePoseList() );
		}
	}

	public void OnClickOKPoseButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[0] );
		this.ChangePoseWindow.SetActive( false );

		string key = this.rollListForPose.GetCenterGameObject().GetComponent<LocationRollItemPrefabScript>().LocationKey;

		if (key != this.selectPoseList[(int)this.selectCharaType])
		{
			this.ChangePose(key);
		}

		this.SetCharaDisp( true );
	}

	public void OnClickCancelPoseButton()
	{
		Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
		this.SetCharaDisp( true );
		this.ChangePose( this.selectPoseList[(int)this.selectCharaType] );
		this.ChangePoseWindow.SetActive( false );
	}

	public void OnClickHideUIColiderButton()
	{
		// The tap collider exists only in HideUI; tapping it returns to the phase before.
		if ( this.phaseID == PhaseID.HideUI )
		{
			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[12] );
			this.ChangePhase( this.beforePhaseID );
		}
	}

	public void OnClickTouchActionButton()
	{
	}

	public void OnClickShuffleButton()
	{
		// shuffleFlag stays true until SuffleData finishes, so taps during a shuffle are ignored.
		if ( false == this.shuffleFlag )
		{
			this.shuffleFlag = true;

			Utage.SoundManager.GetInstance().PlaySE( defineManagerScript.SEResourcePath[0] );

			StartCoroutine( this.SuffleData() );
		}
	}

	private IEnumerator SuffleData()
	{
		// ロード中を表示
		this.loadingImage.SetActive(true);

		// Only the current character's entries are shuffled.
		int charaIndex = (int)this.selectCharaType;

		// 背景はランダム
		int ram = 0;
		string bgName = string.Empty;
		// Each category is shuffled only when it has more than one option. Random.Range with int
		// bounds excludes the upper bound, and the draw repeats until it lands on a key other than
		// the current one. With 3 backgrounds and the current one at index 1, draws of 1 are
		// retried until 0 or 2 comes up.
		if (this.bgDataList.Count > 1)
		{
			do
			{
				ram = Random.Range(0, this.bgDataList.Count);
			}
			while (this.selectBgKey == this.bgDataList[ram].key);
			this.selectBgKey = this.bgDataList[ram].key;
			bgName = this.bgDataList[ram].name;
		}

		// 着せ替えランダム
		if (this.costumeDataList[charaIndex].Count > 1)
		{
			do
			{
				ram = Random.Range(0, this.costumeDataList[charaIndex].Count);
			}
			while (this.selectCostumeList[charaIndex] == this.costumeDataList[charaIndex][ram].key);
			this.selectCostumeList[charaIndex] = this.costumeDataList[charaIndex][ram].key;
		}

		// 表情ランダム
		if (this.faceDataList[charaIndex].Count > 1)
		{
			do
			{
				ram = Random.Range(0, this.faceDataList[charaIndex].Count);
			}
			while (this.selectFaceList[charaIndex] == this.faceDataList[charaIndex][ram].key);
			this.selectFaceList[charaIndex] = this.faceDataList[charaIndex][ram].key;
		}

		// ポーズランダム
		if (this.poseDataList[charaIndex].Count > 1)
		{
			do
			{
				ram = Random.Range(0, this.poseDataList[charaIndex].Count);
			}
			while (this.selectPoseList[charaIndex] == this.poseDataList[charaIndex][ram].key);
			this.selectPoseList[charaIndex] = this.poseDataList[charaIndex][ram].key;
		}

		// ロード中だったりするともう一回読み込み解放ができない事象を防ぐため
		CharacterManager.instance.CleanData();
		// 背景ロード
		string locTex = this.selectBgKey + ".png";
		// The character is unloaded first, then the new background loads and is waited for. After
		// that, the label is set and ChangeCostume reloads the character, which applies the new
		// costume, face and pose together before the shuffle flag is cleared.
		this.StartCoroutine(this.objBgTex.ImageLoad(locTex));
		while (!this.objBgTex.IsLoadEnd)
		{
			yield return null;
		}

		// 背景名変更
		this.LocLabel.text = bgName;

		// キャラ変更
		this.ChangeCostume(this.selectCostumeList[charaIndex]);

		// シャッフルボタンクリックOKに
		// 表情とかポーズとか変えるとプレビューで詰まる事象を直した
		this.shuffleFlag = false;
	}

	//-------------------------------------------------------------------

	private List<GameObject> costumeCellList = new List<GameObject>();
	/// <summary>
	/// Parallel to costumeCellList: path i belongs to cell i. Both are filled together by
	/// CreateCostumeCollectList and read by CreateCostumeCollectTexture.
	/// </summary>
	private List<string> costumeCellPathList = new List<string>();

	/// <summary>
	/// Indexed by ViewRootID, so it needs one entry per value before Max.
	/// </summary>
	[SerializeField]
	private GameObject[] viewRootList;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UIScrollView costumeCollectScroll;
	[SerializeField]
	private UIGrid costumeCollectGrid;
	[SerializeField]
	private GameObject costumeCellPrefab;
	[SerializeField]
	private GameManager.ResourceLoadForWWWScript resourceLoadForWWW;
	/// <summary>
	/// Text colors indexed by character index; the balloon code reads entries 0 to 4.
	/// </summary>
	[SerializeField]
	private Color[] charaColor;
	[SerializeField]
	private GameObject campaignBalloonCellPrefab;
	[SerializeField]
	private GameObject balloonRoot;
	[SerializeField]
	private GameObject bigBalloonRoot;
	[SerializeField]
	private GameObject favoritePanelPrefab;
	[SerializeField]
	private GameObject rungamePanelPrefab;
	[SerializeField]
	private GameObject campaignPanelPrefab;
	[SerializeField]
	private GameObject bigBalloonPanelPrefab;
	[SerializeField]
	private GameObject campaignTitleLabelPrefab;
	[SerializeField]
	private GameObject balloonPoint;
	[SerializeField]
	private GameObject bigBalloonPoint;
	[SerializeField]
	private Camera frontCamera;
	[SerializeField]
	private GameObject crownMarkPrefab;
	[SerializeField]
	private Animator balloonFrameAnimator;
	[SerializeField]
	private Animator bigBalloonFrameAnimator;
	[SerializeField]
	private UISprite CollectCostumeFrameSprite;
	[SerializeField]
	private Animator CollectCostumeFrameAnimator;
	[SerializeField]
	private Animator CollectCostumeScrollAnimator;
	[SerializeField]
	private GameObject[] menuViewButtons;
	[SerializeField]
	private UISprite[] menuViewSprites;
	[SerializeField]
	private GameObject[] otherViewButtons;
	[SerializeField]
	private UISprite[] otherViewSprites;
	/// <summary>
	/// Character buttons indexed by CharacterType value, each needing a SpriteOnOffForNGUIScript.
	/// </summary>
	[SerializeField]
	private GameObject[] oCharaBtn;
	[SerializeField]
	private GameObject collectCostumePoint;
	[SerializeField]
	private UILabel serifLabel;
	[SerializeField]
	private UILabel serifNameLabel;
	[SerializeField]
	private UIInput serifInput;
	[SerializeField]
	private GameObject loadingImage;

	private bool initializeFlag = false;
	private bool finalizeFlag = false;

	private bool inputHandleNameFlag = false; // ユーザー名入力待ちフラグ
	private bool handleNameError = false; // ユーザー名エラーフラグ

	/// <summary>
	/// Set by LoadDefaultBg; InitPhase waits on it before fading in.
	/// </summary>
	private bool defaultBgLoadEndFlag = false;

	/// <summary>
	/// Builds one grid cell per collected costume and records its texture path, then sizes and
	/// places the window from the cell count and the selected character.
	/// </summary>
	private void CreateCostumeCollectList()
	{
		// Texture path pattern filled with the costume's item id.
		string TEXTURE_PATH = "/Resources/texture/{0}.png";
		string SKIN_NAME = "制服";
		string PRIVATE_NAME = "私服";

		for ( int i = 0; i < this.profile.costumeCollectList.Count; ++i )
		{
			// Costumes named as the uniform or as private clothes get no cell.
			if ( this.profile.costumeCollectList[i].ItemName == SKIN_NAME || this.profile.costumeCollectList[i].ItemName == PRIVATE_NAME )
			{
				continue;
			}

			GameObject go = GameObject.Instantiate( this.costumeCellPrefab ) as GameObject;
			go.transform.parent = this.costumeCollectGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.eulerAngles = Vector3.zero;

			this.costumeCellList.Add( go );

			string path = string.Format( TEXTURE_PATH, this.profile.costumeCollectList[i].ItemId );
			this.costumeCellPathList.Add( path );

			// 重ならないように再配置
			this.costumeCollectGrid.Reposition();
		}

		//一番上に戻す
		this.costumeCollectScroll.ResetPosition();

		// キャラ別にウィンドウの高さと位置を調整する
		if ( this.costumeCellList.Count < this.costumeCollectGrid.maxPerLine )
		{
			// 3つ以下のキャラがいない
			Vector3 pos = this.CollectCostumeFrameSprite.transform.localPosition;
			// The layout depends on the cell count compared with the grid's maxPerLine. Fewer than
			// one row uses the FIRST values, fewer than two rows the SECOND values, and anything
			// more the last arrays. With a maxPerLine of 3, for example, 2 cells use FIRST, 4 use
			// SECOND and 6 use the last layout.
			pos.y = this.COLLECT_COSTUME_SPRITE_POSY_FIRST;
			this.CollectCostumeFrameSprite.transform.localPosition = pos;
			this.CollectCostumeFrameSprite.height = this.COLLECT_COSTUME_SPRITE_HEIGHT_FIRST;

			Vector3 pos2 = this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition;
			pos2.y = this.COLLECT_COSTUME_WINDOW_Y_FIRST[(int)this.selectCharaType];
			this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition = pos2;

			Vector3 pos3 = this.collectCostumePoint.transform.localPosition;
			pos3.y = this.COLLECT_COSTUME_POINT_Y_FIRST[(int)this.selectCharaType];
			this.collectCostumePoint.transform.localPosition = pos3;
		}
		else if ( this.costumeCellList.Count < this.costumeCollectGrid.maxPerLine * 2 )
		{
			// 4つか5ついる
			Vector3 pos = this.CollectCostumeFrameSprite.transform.localPosition;
			pos.y = this.COLLECT_COSTUME_SPRITE_POSY_SECOND;
			this.CollectCostumeFrameSprite.transform.localPosition = pos;
			this.CollectCostumeFrameSprite.height = this.COLLECT_COSTUME_SPRITE_HEIGHT_SECOND;

			Vector3 pos2 = this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition;
			pos2.y = this.COLLECT_COSTUME_WINDOW_Y_SECOND[(int)this.selectCharaType];
			this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition = pos2;

			Vector3 pos3 = this.collectCostumePoint.transform.localPosition;
			pos3.y = this.COLLECT_COSTUME_POINT_Y_SECOND[(int)this.selectCharaType];
			this.collectCostumePoint.transform.localPosition = pos3;
		}
		else
		{
			// 6人全員いる
			Vector3 pos2 = this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition;
			pos2.y = this.COLLECT_COSTUME_WINDOW_Y[(int)this.selectCharaType];
			this.viewRootList[(int)ViewRootID.CollectCostumeView].transform.localPosition = pos2;

			Vector3 pos3 = this.collectCostumePoint.transform.localPosition;
			pos3.y = this.COLLECT_COSTUME_POINT_Y[(int)this.selectCharaType];
			this.collectCostumePoint.transform.localPosition = pos3;
		}
	}

	/// <summary>
	/// Loads the cell textures one at a time, waiting for each load to finish before starting the
	/// next. Each cell must have a child named Texture with a UITexture.
	/// </summary>
	private IEnumerator CreateCostumeCollectTexture()
	{
		for ( int i = 0; i < this.costumeCellList.Count; ++i )
		{
			this.resourceLoadForWWW.Load( this.costumeCellPathList[i] );

			while ( this.resourceLoadForWWW.IsAccess )
			{
				yield return 0;
			}

			Texture2D tex2dItem = this.resourceLoadForWWW.GetTexture2D();

			UITexture texture = this.costumeCellList[i].transform.FindChild( "Texture" ).GetComponent<UITexture>();
			texture.mainTexture = tex2dItem;
		}
	}

	/// <summary>
	/// Creates the three balloon panels from the profile data: favorite points, run-game scores,
	/// and one campaign cell per campaign. Each panel is parented under its balloon root with an
	/// identity local transform and stored in balloonPanelList.
	/// </summary>
	private void CreateBalloon()
	{
		string[] charaNameList = {
			"チーズ",
			"鯖　　",
			"ﾊﾝﾊﾞｰｶﾞ",
			"ｵﾑﾗｲｽ ",
			"ケーキ"
		};
		// Rank text uses FavoriteRankFormat in all three panels. A rank of "-1" from the server is
		// shown as out of ranking.
		string FavoriteNameFormat = "{0}：";
		string FavoriteScoreFormat = "{0}pt";
		string RungameScoreFormat = "{0}m";
		string FavoriteRankFormat = "{0}位";
		string OutOfRankRank = "圏外";

		string CampaignRankFormat = "{0}：総合 {1}";
		string CampaignSubRankFormat = "{0}：{1}位";
		string CampaignSubOutOfRankRank = "{0}：圏外";

		// Sized by BalloonPanelID.Max, so every panel slot exists even if it stays null.
		this.balloonPanelList = new GameObject[(int)BalloonPanelID.Max];

		{
			// 好感度
			GameObject go = GameObject.Instantiate( this.favoritePanelPrefab ) as GameObject;
			this.balloonPanelList[(int)BalloonPanelID.FavoritePanel] = go;

			// Each character's row is a child named after its CharacterType value; a missing child
			// is skipped.
			for ( int i = 0; i < 5; ++i )
			{
				Transform t = go.transform.FindChild( ( (CharacterType)i).ToString() );
				if ( null == t )
				{
					continue;
				}

				UILabel name = t.FindChild( "Name" ).GetComponent<UILabel>();
				UILabel score = t.FindChild( "Score" ).GetComponent<UILabel>();
				UILabel rank = t.FindChild( "Rank" ).GetComponent<UILabel>();
				UISprite mark = t.FindChild( "Mark" ).GetComponent<UISprite>();

				string nameString = ( (CheerleadingClubInfoScript.CharacterName)i ).ToString();
				// One-character names get a full-width space inserted after the first character,
				// so they take the same width as two-character names.
				if ( nameString.Length < 2 )
				{
					nameString = nameString.Insert( 1, "　" );
				}
				name.text = string.Format( FavoriteNameFormat, nameString );
				score.text = string.Format( FavoriteScoreFormat, this.profile.favoritePointList[i] );
				if ( this.profile.favoritePointRankList[i] != "-1" )
				{
					rank.text = string.Format( FavoriteRankFormat, this.profile.favoritePointRankList[i] );
				}
				else
				{
					rank.text = OutOfRankRank;
				}

				name.color = this.charaColor[i];
				score.color = this.charaColor[i];
				rank.color = this.charaColor[i];

				// The fanclub mark shows only for characters whose flag was "1".
				mark.enabled = this.profile.fanclubList[i] ? true : false;
			}
		}

		{
			// スコア
			GameObject go = GameObject.Instantiate( this.rungamePanelPrefab ) as GameObject;
			this.balloonPanelList[(int)BalloonPanelID.RungamePanel] = go;

			for ( int i = 0; i < 5; ++i )
			{
				// Rows are named after RunGameAreaID values and read slot i of the run-game lists.
				// The rows use the fixed charaNameList labels rather than character names.
				Transform t = go.transform.FindChild( ( (RunGameAreaID)i ).ToString() );
				if ( null == t )
				{
					continue;
				}

				UILabel name = t.FindChild( "Name" ).GetComponent<UILabel>();
				UILabel score = t.FindChild( "Score" ).GetComponent<UILabel>();
				UILabel rank = t.FindChild( "Rank" ).GetComponent<UILabel>();
				// The unit label is only recolored; its text comes from the prefab.
				UILabel unit = t.FindChild( "Ten" ).GetComponent<UILabel>();

				name.text = charaNameList[i];
				score.text = string.Format( RungameScoreFormat, this.profile.rungamePointList[i] );

				if ( this.profile.rungamePointRankList[i] != "-1" )
				{
					rank.text = string.Format( FavoriteRankFormat, this.profile.rungamePointRankList[i] );
				}
				else
				{
					rank.text = OutOfRankRank;
				}

				name.color = this.charaColor[i];
				score.color = this.charaColor[i];
				rank.color = this.charaColor[i];
				unit.color = this.charaColor[i];
			}
		}

		{
			// Campaign cells are collected here and moved into the campaign panel's grid after
			// that panel exists.
			List<GameObject> grid = new List<GameObject>();
			for ( int i = 0; i < this.profile.campaignDayList.Count; ++i )
			{
				GameObject go = GameObject.Instantiate( this.campaignBalloonCellPrefab ) as GameObject;
				grid.Add( go );

				UILabel titleName = go.transform.FindChild( "Title" ).GetComponent<UILabel>();

				string totalRankString = this.profile.campaignTotalRankList[i];
				// Rank "-1" shows the out-of-ranking text; any other value goes through
				// FavoriteRankFormat.
				if ( this.profile.campaignTotalRankList[i] == "-1" )
				{
					totalRankString = OutOfRankRank;
				}
				else
				{
					totalRankString = string.Format( FavoriteRankFormat, totalRankString );
				}

				// A key listed in HIDE_TOTAL_RANKING drops the total-rank text from the title.
				bool flag = false;
				for ( int j = 0; j < this.HIDE_TOTAL_RANKING.Length; ++j )
				{
					if ( this.HIDE_TOTAL_RANKING[j] == this.profile.campaignKeyList[i] )
					{
						flag = true;
					}
				}

				if ( false == flag )
				{
					titleName.text = string.Format( CampaignRankFormat, this.profile.campaignNameList[i], totalRankString );
				}
				else
				{
					titleName.text = this.profile.campaignNameList[i];
				}

				// Size is fitted to the text before the pivot moves to the right edge.
				titleName.MakePixelPerfect();
				titleName.pivot = UIWidget.Pivot.Right;

				int totalRank = 0;
				if ( true == int.TryParse( this.profile.campaignTotalRankList[i], out totalRank ) )
				{
					// A crown is added only for a parsed total rank from 1 to 50, so "-1" gets
					// none. The tier follows the constants: 7 gets gold and 35 gets copper.
					if ( 1000 > totalRank && 0 < totalRank && this.COPPER_CROWN_RANK >= totalRank )
					{
						GameObject go2 = GameObject.Instantiate( this.crownMarkPrefab ) as GameObject;

						if ( null != go2 )
						{
							go2.transform.parent = titleName.transform;
							if ( totalRank < 10 )
							{
								go2.transform.localPosition = this.CROWN_MARK_POS_TOTAL;
							}
							else
							{
								go2.transform.localPosition = this.CROWN_MARK_POS_TOTAL;
							}
							go2.transform.localScale = Vector3.one;
							go2.transform.eulerAngles = Vector3.zero;

							if ( totalRank <= this.GOLD_CROWN_RANK )
							{
								go2.GetComponent<UISprite>().spriteName = this.GOLD_CROWN_SPRITE_NAME;
							}
							else if ( totalRank <= this.SILVER_CROWN_RANK )
							{
								go2.GetComponent<UISprite>().spriteName = this.SILVER_CROWN_SPRITE_NAME;
							}
							else
							{
								go2.GetComponent<UISprite>().spriteName = this.COPPER_CROWN_SPRITE_NAME;
							}
						}
					}
				}

				for ( int j = 0; j < 5; ++j )
				{
					// Each campaign cell must have a child label named after every CharacterType
					// value from 0 to 4; the lookup has no null check.
					UILabel subTitleName = go.transform.FindChild( ( (CharacterType)j ).ToString() ).GetComponent<UILabel>();

					string nameString = ( (CheerleadingClubInfoScript.CharacterName)j ).ToString();
					if ( nameString.Length < 2 )
					{
						nameString = nameString.Insert( 1, "　" );
					}

					int subRank = 0;
					string subRankString = this.profile.campaignPointRankList[i][j];
					// "-1", an unparsable value, or a rank of 1000 or more shows the
					// out-of-ranking text. Otherwise the rank is shown, and ranks 1 to 50 get a
					// crown at POS_ONE below 10 or at POS_TEN from 10 upward.
					if ( subRankString == "-1" )
					{
						subTitleName.text = string.Format( CampaignSubOutOfRankRank, nameString );
					}
					else if ( true == int.TryParse( subRankString, out subRank ) && 1000 > subRank )
					{
						subTitleName.text = string.Format( CampaignSubRankFormat, nameString, this.profile.campaignPointRankList[i][j] );

						if ( 0 < subRank && this.COPPER_CROWN_RANK >= subRank )
						{
							GameObject go2 = GameObject.Instantiate( this.crownMarkPrefab ) as GameObject;

							if ( null != go2 )
							{
								go2.transform.parent = subTitleName.transform;
								if ( subRank < 10 )
								{
									go2.transform.localPosition = this.CROWN_MARK_POS_ONE;
								}
								else
								{
									go2.transform.localPosition = this.CROWN_MARK_POS_TEN;
								}
								go2.transform.localScale = Vector3.one;
								go2.transform.eulerAngles = Vector3.zero;

								if ( subRank <= this.GOLD_CROWN_RANK )
								{
									go2.GetComponent<UISprite>().spriteName = this.GOLD_CROWN_SPRITE_NAME;
								}
								else if ( subRank <= this.SILVER_CROWN_RANK )
								{
									go2.GetComponent<UISprite>().spriteName = this.SILVER_CROWN_SPRITE_NAME;
								}
								else
								{
									go2.GetComponent<UISprite>().spriteName = this.COPPER_CROWN_SPRITE_NAME;
								}
							}
						}
					}
					else
					{
						subTitleName.text = string.Format( CampaignSubOutOfRankRank, nameString );
					}

					subTitleName.color = this.charaColor[j];
				}
			}

			// The campaign panel goes under bigBalloonRoot. The BigBalloonPanel slot stays null,
			// and ChangeBalloonPanel skips null slots.
			GameObject campaignPanel = GameObject.Instantiate( this.campaignPanelPrefab ) as GameObject;
			campaignPanel.transform.parent = this.bigBalloonRoot.transform;
			campaignPanel.transform.localPosition = Vector3.zero;
			campaignPanel.transform.localScale = Vector3.one;
			campaignPanel.transform.eulerAngles = Vector3.zero;

			this.balloonPanelList[(int)BalloonPanelID.CampaignPanel] = campaignPanel;
			this.balloonPanelList[(int)BalloonPanelID.BigBalloonPanel] = null;

			UIScrollView scroll = campaignPanel.GetComponentInChildren<UIScrollView>();
			UIGrid grid2 = campaignPanel.GetComponentInChildren<UIGrid>();

			// The favorite and run-game panels share balloonRoot; ChangeBalloonPanel decides which
			// one is active.
			this.balloonPanelList[( int )BalloonPanelID.FavoritePanel].transform.parent = this.balloonRoot.transform;
			this.balloonPanelList[( int )BalloonPanelID.FavoritePanel].transform.localPosition = Vector3.zero;
			this.balloonPanelList[( int )BalloonPanelID.FavoritePanel].transform.localScale = Vector3.one;
			this.balloonPanelList[( int )BalloonPanelID.FavoritePanel].transform.eulerAngles = Vector3.zero;

			this.balloonPanelList[( int )BalloonPanelID.RungamePanel].transform.parent = this.balloonRoot.transform;
			this.balloonPanelList[( int )BalloonPanelID.RungamePanel].transform.localPosition = Vector3.zero;
			this.balloonPanelList[( int )BalloonPanelID.RungamePanel].transform.localScale = Vector3.one;
			this.balloonPanelList[( int )BalloonPanelID.RungamePanel].transform.eulerAngles = Vector3.zero;

			// Cells are moved into the panel's grid, then the grid is laid out and the scroll
			// reset so the list starts at its top.
			for ( int i = 0; i < grid.Count; ++i )
			{
				grid[i].transform.parent = grid2.transform;
				grid[i].transform.localPosition = Vector3.zero;
				grid[i].transform.localScale = Vector3.one;
				grid[i].transform.eulerAngles = Vector3.zero;
			}

			grid2.Reposition();
			scroll.ResetPosition();
		}
	}

	private void ChangeBalloonPanel(BalloonPanelID nextID)
	{
		// Activates the chosen panel and fires its "in" trigger, and deactivates every other
		// non-null panel. Every active panel needs an Animator.
		for ( int i = 0; i < this.balloonPanelList.Length; ++i )
		{
			if ( null != this.balloonPanelList[i] )
			{
				if ( i != (int)nextID )
				{
					this.balloonPanelList[i].SetActive(false);
				}
				else
				{
					this.balloonPanelList[i].SetActive(true);
					this.balloonPanelList[i].GetComponent<Animator>().SetTrigger("in");
				}
			}
		}
	}
	
	private void ChangeBalloonPointPos( CharacterType type )
	{
		// Per-character y offsets for the two balloon anchors, indexed by type 0 to 4.
		float[] balloon = { 0.0f, -30.0f, 10.0f, -60.0f, 30.0f };
		float[] bigBalloon = { 60.0f, 30.0f, 70.0f, 0.0f, 90.0f };

		Vector3 pos = this.balloonPoint.transform.localPosition;
		pos.y = balloon[( int )type];
		this.balloonPoint.transform.localPosition = pos;

		Vector3 pos2 = this.bigBalloonPoint.transform.localPosition;
		pos2.y = bigBalloon[( int )type];
		this.bigBalloonPoint.transform.localPosition = pos2;
	}

	private void ShowBalloon()
	{
		// Both Show methods set the front camera's depth to 3; nothing in this class lowers it
		// again.
		this.frontCamera.depth = 3.0f;
		this.balloonRoot.gameObject.SetActive(true);
		this.balloonFrameAnimator.SetTrigger( "in" );
	}

	private void HideBalloon()
	{
		this.balloonRoot.gameObject.SetActive(false);
	}

	private void ShowBigBalloon()
	{
		this.frontCamera.depth = 3.0f;
		this.bigBalloonRoot.gameObject.SetActive(true);
		this.bigBalloonFrameAnimator.SetTrigger("in");
	}

	private void HideBigBalloon()
	{
		this.bigBalloonRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits for the handle-name window to close. If the result is NotSetting, handleNameError is
	/// set so InitPhase leaves the scene. inputHandleNameFlag marks the end in either case.
	/// </summary>
	private IEnumerator InputHandleName()
	{
		// ハンドル名入力待ち開始
		while (HandleNameSettingManagerScript.instance.IsOpenWindow == true)
		{
			yield return 0;
		}

		// ハンドル名入力結果チェック
		if (HandleNameSettingManagerScript.instance.ResultHandleNameSetting == HandleNameSettingManagerScript.ResultHandleNameSettingState.NotSetting)
		{
			// ロビーに戻る
			this.handleNameError = true;
		}

		// ハンドル名入力完了
		this.inputHandleNameFlag = true;
	}

	//-------------------------------------------------------------------

	private void ChangeMenuButtonImage(MenuButtonImageChangeID id, bool enableFlag)
	{
		// The enum value indexes both the button arrays and the sprite-name arrays. Enabling and
		// disabling swap the button's sprite and normal sprite plus the icon sprite, on the menu
		// set for one's own profile or the other set otherwise.
		int index = (int)id;

		if (true == enableFlag)
		{
			// ボタン有効
			if (this.myProfileFlag == true)
			{
				this.menuViewButtons[index].GetComponent<UISprite>().spriteName = this.MENU_ENABLE_BUTTON;
				this.menuViewButtons[index].GetComponent<UIButton>().normalSprite = this.MENU_ENABLE_BUTTON;
				this.menuViewSprites[index].spriteName = this.MENU_ENABLE_SPRITE[index];
			}
			else
			{
				this.otherViewButtons[index].GetComponent<UISprite>().spriteName = this.MENU_ENABLE_BUTTON;
				this.otherViewButtons[index].GetComponent<UIButton>().normalSprite = this.MENU_ENABLE_BUTTON;
				this.otherViewSprites[index].spriteName = this.MENU_ENABLE_SPRITE[index];
			}
		}
		else
		{
			// ボタン無効
			if (this.myProfileFlag == true)
			{
				this.menuViewButtons[index].GetComponent<UISprite>().spriteName = this.MENU_DISABLE_BUTTON;
				this.menuViewButtons[index].GetComponent<UIButton>().normalSprite = this.MENU_DISABLE_BUTTON;
				this.menuViewSprites[index].spriteName = this.MENU_DISABLE_SPRITE[index];
			}
			else
			{
				this.otherViewButtons[index].GetComponent<UISprite>().spriteName = this.MENU_DISABLE_BUTTON;
				this.otherViewButtons[index].GetComponent<UIButton>().normalSprite = this.MENU_DISABLE_BUTTON;
				this.otherViewSprites[index].spriteName = this.MENU_DISABLE_SPRITE[index];
			}
		}
	}

	private void SetSerif()
	{
		// beforeSerif keeps the message as it was when editing began, for SaveSerif to compare
		// with.
		this.beforeSerif = this.profile.serif;
		this.serifLabel.text = this.profile.serif;
		this.serifInput.defaultText = this.profile.serif;
		this.serifNameLabel.text = this.GetCharaName(this.selectCharaType);
	}

	private IEnumerator SaveSerif()
	{
		// Sends the message only when the label text differs from the snapshot. profile.serif is
		// updated first, and the response is polled each frame until it appears, then removed.
		if (this.beforeSerif != this.serifLabel.text)
		{
			this.profile.serif = this.serifLabel.text;

			//-------------------------------------------------------------------
			// APIアクセス

			Hashtable param = new Hashtable();
			param.Add("msg", this.profile.serif);

			this.StartCoroutineAPIRequest(APIRequestID.SetProfileMsg, param);

			JsonData data = null;

			while (data == null)
			{
				data = this.GetAPIRequestData(APIRequestID.SetProfileMsg);
				yield return null;
			}

			// 保存はレスポンスとか特に無い
			if (CheckJson(data.json))
			{
			}

			this.RemoveAPIRequestData(APIRequestID.SetProfileMsg);
		}
	}

	/// <summary>
	/// Snapshot set by SetSerif; empty until the message editor is first opened.
	/// </summary>
	private string beforeSerif = string.Empty;
	
}
