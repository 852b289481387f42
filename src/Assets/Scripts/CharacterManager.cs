/*
 * Loads, places, animates and saves Live2D character models for an adventure-style script player,
 * in a fixed array of CharIndex slots (CharaList). Script commands arrive as strings through
 * ReceiveCommand and BranchCommand. Each handler turns a display name into a short id with the
 * lookup tables at the end, finds the matching slot and drives its LAppModelProxy/LAppModel. A
 * shown character is drawn through one of two render planes, each with its camera (indices 0 and
 * 1). GetUseCameranNo picks the plane, the slot records it in UsePlane, and Update animates plane
 * alpha for fades and mouth values for lip sync each frame. OnInitialize must run before any other
 * call, since it allocates CharaList and the fade table; save and restore go through SaveData via
 * PlayDataSave/WriteSaveData and ReadSaveData/PlayDataLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;
using System.IO;

public class CharacterManager : SingletonMonoBehaviourScript<CharacterManager>
{
	/// <summary>
	/// Serialized and public, so the inspector can set it apart from CharIndex. Load_L2D,
	/// Delete_L2D and CleanData index CharaList with values below CHARACTER_MAX, so it must stay no
	/// larger than CharIndex.
	/// </summary>
	public int CHARACTER_MAX = 5;
	/// <summary>
	/// Number of names TalkCharaName can hold at once; the two-name SetTalkChara overload fills
	/// both entries.
	/// </summary>
	private const int LipMax = 2;
	/// <summary>
	/// Length of CharaList, and the number of records PlayDataSave writes, one per slot.
	/// </summary>
	private const int CharIndex = 5;



	/// <summary>
	/// One character slot. IsUsed is set only by Load_L2D. A value of -1 (or an empty string) means
	/// the field is unset, and UsePlane -1 means no render plane is held. Because this is a struct,
	/// changes must be written through CharaList[i]; changing a local copy leaves the array as it
	/// was.
	/// </summary>
	[System.Serializable]
	public struct CharaWork
	{
		public bool IsUsed;
		public int No;
		public string CharId;
		public GameObject CharaObj;
		public int CosNo;
		public int MotNo;
		public string Face;

		public int UsePlane;
		public GameObject PlaneObj;

		/// <summary>
		/// The argument sets only IsUsed; every other field gets the same unset value that
		/// CharaDataInit writes.
		/// </summary>
		public CharaWork(  bool use  )
		{
			IsUsed	= use;
			No		= -1;
			CharId	= string.Empty;
			CharaObj= null;
			CosNo	= -1;
			MotNo	= -1;
			Face	= string.Empty;
			UsePlane	= -1;
			PlaneObj	= null;
		}
		
	}

	/// <summary>
	/// When this is set and no render plane is free, SetDisp (showing) and SetMove_L2D switch on
	/// objDebugCamera and objDebugText.
	/// </summary>
	[SerializeField]
	public bool bDebugUseFlag ;

	//デバック用カメラ
	public GameObject objDebugCamera ;
	//デバック用テキスト
	public GameObject objDebugText ;

	/// <summary>
	/// Spawn origin used by Load_L2D. Its y is also added to layer centre y values in
	/// SetPosition_L2D and SetMove_L2D, and used as the reset position in SetTouchDisp.
	/// </summary>
	[SerializeField]
	public Vector3 CharaPositionOrigin ;
	/// <summary>
	/// Multiplies every scale argument, so a script scale of 1.5 with a base of 2 gives a model
	/// scale of 3.
	/// </summary>
	public float CharaScaleBase ;
	/// <summary>
	/// Horizontal spacing per render plane: Load_L2D places a model at (plane+1)*CharaXSort, so
	/// plane 1 with the default 200 gives x = 400.
	/// </summary>
	public float CharaXSort = 200;
	/// <summary>
	/// Depth step per slot: slot i is given z = (i+1)*CharaZSort, so slot 2 with the default 3 sits
	/// at z = 9.
	/// </summary>
	public float CharaZSort =  3;
	/// <summary>
	/// Gain applied to the mean absolute sample amplitude before it becomes the mouth value; 0.05 *
	/// 20 gives 1.0.
	/// </summary>
	public float VoiceScale = 20f;
	/// <summary>
	/// Source sampled for lip sync. SetTalkChara sets it; LipSetUp clears it when the clip ends,
	/// and ResetLipsync and ResetTalkChara clear it too.
	/// </summary>
	public AudioSource TalkAudioSource ;
	/// <summary>
	/// Becomes true once lip sync has been switched on for the current clip, so LipSetUp can tell
	/// "not started yet" from "finished playing".
	/// </summary>
	private bool bTalkCharaFlag ;
	private bool IsInit;
	/// <summary>
	/// Holds display names, not ids; LipSetUp converts them with CharaName2ID. Null or empty
	/// entries are skipped.
	/// </summary>
	private string[] TalkCharaName = new string[LipMax];

	/// <summary>
	/// BranchCommand compares the incoming command text with each member's ToString(), so these
	/// member names are the literal command words scripts must use; renaming one changes the
	/// accepted input.
	/// </summary>
	public enum eCOMMAND
	{
		live2D_Debug,
		CharaLoad,
		CharaDelete,
		CharaDisp,
		CharaPos,
		CharaScale,
		CharaEyeClose,
		CharaEyePos,
		CharaFace,
		CharaMot,
		CharaCheek,
		CharaFade,
		CharaMoveTo,
		CharaShake,
		CharaPosTouch,
	};


	/// <summary>
	/// Indexed by slot number; a loaded slot's No equals its own index.
	/// </summary>
	private CharaWork[] CharaList ;
	/// <summary>
	/// Raised by Load_L2D and lowered by Delete_L2D. Update does nothing while it is zero, so fades
	/// and lip sync pause when no character is loaded.
	/// </summary>
	private int CharaCount  ;
	/// <summary>
	/// Rebuilt on every SetMove_L2D or SetShake_L2D call; its HashObjects list is read as
	/// alternating key/value entries.
	/// </summary>
	private iTweenData tweenData ;

	/// <summary>
	/// Step order matters. The save list and save manager come first, and the Live2D library is
	/// initialised before any model can load. CharaList is allocated before the loop that resets
	/// it, and sFadeData gets one entry per render plane, so fade indices equal plane indices.
	/// </summary>
	private void Init(  )
	{
		SaveData		= new List<CharacterSaveManager.CharaSaveData>();

		mCharacterSaveManager= gameObject.GetComponent<CharacterSaveManager>();

		int i = CharIndex ;
		//ライブラリ初期化処理
		InitLive2D(  );

		//作業用データ初期化
		CharaList		= new CharaWork[ i ];
		CharaCount		= 0;
		// oRenderPlane must be assigned in the inspector before OnInitialize, or this line fails.
		sFadeData		= new FadeData[oRenderPlane.Length];

		//ライブリ用データ初期化
		for(int l = 0 ; i > l ; ++l)
		{
			// A freshly allocated struct array has UsePlane 0, not -1, so each call here also
			// deactivates render plane 0 and its camera before resetting the slot to -1.
			CharaDataInit(l);
		}

		//表情差分初期化
		ResetTalkChara(  );
	}

	/// <summary>
	/// Turns off the slot's render plane before clearing, so a slot freed while shown does not
	/// leave its camera running. It does not destroy CharaObj; Delete_L2D destroys the object
	/// before calling this.
	/// </summary>
	private void CharaDataInit( int target )
	{
		//利用中Renderを停止
		if(CharaList[target].UsePlane != -1)
		{
			SetActiveRender(CharaList[target].UsePlane,false);
		}
		CharaList[ target ].IsUsed	= false;
		CharaList[ target ].No		= -1;
		CharaList[ target ].CharId	= string.Empty;
		CharaList[ target ].CharaObj= null;
		CharaList[ target ].CosNo	= -1;
		CharaList[ target ].MotNo	= -1;
		CharaList[ target ].Face	= string.Empty;

		CharaList[ target ].UsePlane	= -1;
		CharaList[ target ].PlaneObj	= null;
	}


	// Use this for initialization
	private void Start(  )
	{

	}

	[SerializeField]
	private GameObject AdvEng ;

	[SerializeField]
	private GameObject TouchMode;

	private bool TouchFlag = false ;

	// Update is called once per frame
	private void Update(  )
	{
		if(CharaCount < 1)
		{
			return;
		}

		UpdatePlaneFade(  );

		VoiceLipSync(  );
	}

	/// <summary>
	/// Draws every loaded model whose UsePlane equals the given camera number. A slot with UsePlane
	/// -1 is never drawn here.
	/// </summary>
	public void DrawWork(int useCameraNo=0)
	{
		if(CharaList != null)
		{
			for( int i = 0; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharaObj && CharaList[i].UsePlane == useCameraNo )
				{
					CharaList[i].CharaObj.GetComponent<LAppModelProxy>().Draw();
				}
			}
		}
	}

	/// <summary>
	/// The first LipCheck updates mouth values. If that pass ended a finished clip, TalkAudioSource
	/// is now null and the second call is skipped. The second call runs only when a source exists
	/// but is not playing.
	/// </summary>
	public void VoiceLipSync()
	{
		if(TalkAudioSource != null)
		{
			if(CharaCount > 0 && CharaList != null)
			{
				LipCheck();
				if( TalkAudioSource != null && !TalkAudioSource.isPlaying )
				{
					LipCheck();
				}
			}
		}
	}

	public bool TextWindoOffFlag = false ;

	private void LipCheck()
	{
		for( int i = 0; i < LipMax; ++ i )
		{
			if(TalkCharaName[i] == null)
			{
               continue ;
            }
            if (TalkCharaName[i].Length > 0)
            {
                LipSetUp(i);
			}
		}
	}

	/// <summary>
	/// CharaName2ID returns an empty string rather than null for an unknown name, so the null test
	/// passes. An empty id can only match a freed slot, which the CharaObj test then excludes.
	/// Every matching slot gets volume*VoiceScale as its mouth value each frame. On the first frame
	/// the clip plays, lip sync is switched on. Once a started clip stops, the mouth is zeroed, the
	/// source is dropped and the method returns at once, so any later slots and the second talk
	/// name wait for a new SetTalkChara.
	/// </summary>
	private void LipSetUp(int target )
	{
		string charakey = CharaName2ID(TalkCharaName[target]);
		if(charakey != null)
		{
			//ペアキー同士比べて処理を行う
			for( int i = 0; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharId == charakey && CharaList[i].CharaObj)
				{
					LAppModel model =CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
					if(model != null)
					{
						float vol ;
						vol = GetCurrentVolume(TalkAudioSource) ;
						model.setLipSyncValue(vol*VoiceScale);

						if(!bTalkCharaFlag)
						{
							if(TalkAudioSource.isPlaying)
							{
								model.setLipSync(true);
								bTalkCharaFlag = true;
							}
						}
						else
						{
							if(!TalkAudioSource.isPlaying)
							{
								model.setLipSyncValue(0f);
								TalkAudioSource = null;
								bTalkCharaFlag = false;
								return;
							}
						}
					}
				}
			}
		}

	}


	/// <summary>
	/// Zeroes the mouth of every loaded model named in TalkCharaName and releases the source. The
	/// outer test is made once, so clearing TalkAudioSource inside the loop does not stop the
	/// remaining names from being reset.
	/// </summary>
	public void ResetLipsync()
	{
		if(TalkAudioSource != null)
		{
			if(CharaCount > 0 && CharaList != null)
			{
				for( int i = 0; i < LipMax; ++ i )
				{
					if(TalkCharaName[i] == null)
					{
						continue;
					}
					string charakey = CharaName2ID(TalkCharaName[i]) ;
					if(charakey != null)
					{
						//ペアキー同士比べて処理を行う
						for( int j = 0; j < CharaList.Length ; ++ j )
		                {
			                if(CharaList[j].CharId == charakey && CharaList[j].CharaObj)
			                {
								LAppModel model =CharaList[j].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
								if(model != null)
								{
									model.setLipSyncValue(0f);
									TalkAudioSource = null;
									bTalkCharaFlag = false;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the 256 most recent output samples of channel 0 and returns their mean absolute
	/// value. For normalised audio this lies between 0 and 1; samples all at ±0.1 give 0.1. A null
	/// source gives 0.
	/// </summary>
	private float  GetCurrentVolume(AudioSource audio )
	{
		if(audio != null)
		{
		    float[] data = new float[256] ;
		    float a = 0 ;
		    audio.GetOutputData(data , 0) ;
		    float j ;
		    foreach(float i in data)
		    {
				j = (float)i ;
				a += Mathf.Abs(j) ;
		    }
		    return (a / data.Length);
		}
		return 0;
	}

	/// <summary>
	/// Must run before any LAppModelProxy.LoadData call; Init calls it before any slot can load a
	/// model.
	/// </summary>
	private void InitLive2D()
	{
		live2d.Live2D.init() ;
	}


	[SerializeField]
	public int RenderIndex = 2 ;
	/// <summary>
	/// oCamera and oRenderPlane are paired by index: SetActiveRender switches both together, and
	/// most plane helpers accept only index 0 or 1.
	/// </summary>
	[SerializeField]
	private GameObject[] oCamera;
	[SerializeField]
	private GameObject[] oRenderPlane;
	private FadeData[] sFadeData;
	/// <summary>
	/// Fade state for one render plane. FadeTimeAll holds the Time.time at which the fade started,
	/// not a duration; FadeTime is the duration in seconds. isFadeType true means fade in, and
	/// iCharaUseStorage is the slot being faded.
	/// </summary>
	private struct FadeData
	{
		public int iCharaUseStorage;
		public bool isFade;
		public bool isFadeType;
		public int FadeUseCamera;
		public float FadeTime;
		public float FadeTimeAll;
		public bool isFadeEnd;
	}


	// Use this for initialization
	public override void OnInitialize()
	{
		// Guarded by IsInit, so repeated calls leave existing slots and fades untouched.
		if(!IsInit)
		{
			Init();
			IsInit = true;
		}
	}

	public override void OnFinalize()
	{
	}


	//---ここからAdvパラメータ（Command）を使った命令抽出処理----//


	public bool ReceiveCommand( string command, string arg1 , string arg2 , string arg3 , string arg4 , string arg5,string text="")
	{
		//解析対象取得
		if ( BranchCommand( command,arg1,arg2,arg3,arg4,arg5, text) )
		{
			return true;
		}

		return false;
	}



	//入力された文字列を解析し、各処理へ
	private bool BranchCommand( string command , string arg1 , string arg2 , string arg3 , string arg4 , string arg5 ,string text="")
	{
		bool bBack = false ;
		
		if ( command == eCOMMAND.live2D_Debug.ToString() )
		{
			//デバック処理
			bBack = TestCommand( arg1 , arg2 , arg3 , arg4 , arg5);
		}
		else if ( command == eCOMMAND.CharaLoad.ToString() )
		{
			//キャラロード処理
			Load_Chara ( arg1 , arg2 , arg3 , arg4 , arg5);
		}
		else if ( command == eCOMMAND.CharaDelete.ToString() )
		{
			//キャラデリート処理
			Delete_Chara ( arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaDisp.ToString() )
		{
			//キャラ表示処理
			SetDisp_Chara( arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaFace.ToString() )
		{
			//キャラ表情処理
			SetFace_L2D( arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaMot.ToString() )
		{
			//キャラモーション処理
			SetMotion_L2D( arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaCheek.ToString() )
		{
			//キャラ頬染め処理
			SetCheek_L2D( arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaScale.ToString() )
		{
			//キャラスケール処理
			SetScale_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaPos.ToString() )
		{
			//キャラ座標変更処理
			SetPosition_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaEyeClose.ToString() )
		{
			//キャラ目つむり処理
			SetEyeClose_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaEyePos.ToString() )
		{
			//キャラ目線変更処理
			SetEyePosition_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaFade.ToString() )
		{
			//キャラフェード処理
			SetFade_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaMoveTo.ToString() )
		{
			//キャラ移動処理
			SetMove_L2D(arg1,arg2,arg3,arg4,arg5);
		}
		else if ( command == eCOMMAND.CharaShake.ToString() )
		{
			//キャラシェイク処理
			SetShake_L2D(arg1,arg2,arg3,arg4,arg5,text);
		}
		else if ( command == eCOMMAND.CharaPosTouch.ToString() )
		{
			//タッチ表示解除処理
			SetTouchDisp(false) ;
		}

		return bBack;
	}

	/// <summary>
	/// Ignores its arguments and returns true.
	/// </summary>
	private bool TestCommand( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		//機能していない場合
		return true;
	}

	//キャラロード処理
	private bool Load_Chara( string arg1 , string arg2 , string arg3 , string arg4 , string arg5 )
	{
		string charakey = CharaName2ID(arg1);
		int type = CosName2No(arg2);
		if(charakey.Length > 0 && type != -1)
		{
			if(Load_L2D_Auto(charakey , type))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Takes an id directly, skipping the display-name conversion; the costume is still given by
	/// name.
	/// </summary>
	public bool Load_Chara( string charakey , string cos)
	{
		int type = CosName2No(cos);
		if(charakey.Length > 0 && type != -1)
		{
			if(Load_L2D_Auto(charakey , type))
			{
				return true;
			}
		}

		return false;
	}

	//キャラ削除処理
	private bool Delete_Chara( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		string charaid = CharaName2ID(arg1);
		if(charaid.Length > 0)
		{
			if(Delete_L2D_Auto(charaid))
			{
				return true;
			}
		}
		return false;
	}


	public bool Delete_Chara( string charakey )
	{
		if(charakey.Length > 0)
		{
			if(Delete_L2D_Auto(charakey))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Destroys the model in each slot below CHARACTER_MAX, turns off their planes, then clears
	/// talk names and the audio source.
	/// </summary>
	public void CleanData()
	{
		for( int i = 0 ; CHARACTER_MAX > i ; ++i )
		{
			Delete_L2D( i ) ;
		}
		ResetTalkChara();
	}

	/// <summary>
	/// arg1 is used as an id as it stands, not converted; arg2 is a costume name. Returns the first
	/// slot matching both with a live object, and null for an empty id.
	/// </summary>
	public GameObject GetCharaObject( string arg1, string arg2)
	{
		string charaid = arg1;
		if(charaid == string.Empty)
		{
			return null;
		}
		int costype = CosName2No(arg2);
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charaid &&
			CharaList[i].CosNo == costype &&
			CharaList[i].CharaObj != null)
			{
				return CharaList[i].CharaObj;
			}
		}
		return null ;
	}

	//表示制御
	private bool SetDisp_Chara( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		string charakey = CharaName2ID(arg1) ;
		int type = 0 ;
		if(charakey.Length > 0 && type != -1)
		{
			bool dispflag = FlagKey2bool(arg2);

			return SetDisp_L2D_Auto( charakey , type , dispflag );
		}
		return false;
	}


	//利用ファイル名に関しては以下のように制定する
	//　001 ハルカ／002 ミユ／003 サクミ／004 ヒビキ／005 キョウコ／006 ケン／007 ユウトウ
	//  コスチューム0/1



	//表情変更処理
	private bool SetFace_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		string charakey = CharaName2ID(arg1);

		if(charakey.Length > 0)
		{
			string strFace = FaceName2ID(arg2);

			//該当キャラに命令実行
			for( int i = 0; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharId == charakey && CharaList[i].CharaObj)
				{
					LAppModel model =CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
					if(model != null)
					{
						CharaList[i].Face = strFace ;
						if(!string.IsNullOrEmpty(arg5))
						{
							// arg5 is in seconds and SetExpression takes milliseconds: "0.5"
							// becomes 500. float.Parse throws on malformed text.
							int time = (int)(float.Parse(arg5)*1000);
							model.SetExpression( strFace , time ) ;
						}
						else
						{
							model.SetExpression( strFace ) ;
						}
						// Lip sync is switched off here. If a clip is already playing,
						// bTalkCharaFlag is still set, so LipSetUp does not switch lip sync on
						// again until SetTalkChara resets the flag.
						model.setLipSync(false);
					}
					break;
				}
			}

			return true;
		}

		return false;
	}



	//モーション変更処理
	private bool SetMotion_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		string charakey = CharaName2ID(arg1);		

		if(charakey.Length > 0)
		{
			//キー名称を変更する
			string strPose = PoseName2Id(arg2) ;
			int id = PoseID2No(strPose);
			if(id == -1)
			{
				return false;
			}

			//該当キャラに命令実行
			for( int i = 0; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharId == charakey && CharaList[i].CharaObj != null)
				{
					LAppModel model =CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
					if(model != null)
					{
						if(isMotPlay())
						{
							model.StartMotion("idle",id,LAppDefine.PRIORITY_FORCE) ;
						}
					    model.setLipSync(false);
						CharaList[i].MotNo = id ;
						return true;
					}
					break;
				}
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Slot-index variant used by Reload. A negative motion number is refused.
	/// </summary>
	private bool SetMotion_L2D( int target , int motno )
	{
		if(motno < 0)
		{
			return false;
		}
		//該当キャラに命令実行
		if(CharaList[target].CharaObj != null)
		{
			LAppModel model =CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
			if(model != null)
			{
				if(isMotPlay())
				{
					model.StartMotion("idle",motno,LAppDefine.PRIORITY_FORCE) ;
				}
			    model.setLipSync(false);
				CharaList[target].MotNo = motno ;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false only when the Live2DAnime setting is off and the current scene is the scenario
	/// or memory-scenario scene; every other scene always animates.
	/// </summary>
	private bool isMotPlay()
	{
		bool bFlag = true ;
		if(!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.Live2DAnime)
		{
			if( SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene == SceneManagerScript.SceneName.Scene_ScenarioMode.ToString() ||
				SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene == SceneManagerScript.SceneName.Scene_MemoryScenario.ToString() )
			{
				bFlag = false ;
			}
		}
		return bFlag ;
	}

	//頬染めコマンド
	private bool SetCheek_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		string charakey = CharaName2ID(arg1);
		if(charakey == string.Empty)
		{
			return false;
		}
		float posvalue = float.Parse(arg2);
		//該当キャラに命令実行
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey && CharaList[i].CharaObj != null)
			{
				bool cheekflag = false ;
				if(posvalue > 0)
				{
					cheekflag = true;
				}
				CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetCheek( cheekflag , posvalue);
				return true;
			}
		}
		return false;
	}


	//座標変更コマンド
	public bool SetPosition_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bFlag = false;
		//変数設定
		string 	CharaKey 	= string.Empty;
		int  	CosType		= -1;
		bool 	PosxFlag 	= false ;
		float 	posx 		= 0;
		bool 	PosyFlag 	= false ;
		float 	posy 		= 0 ;
		bool	ScaleFlag 	= false ;
		float 	scale 		= 1 * CharaScaleBase;
		bool	HitoriFlag 	= false ;
		AdvLayer objLayer 	= null ;

		if(!string.IsNullOrEmpty(arg1))
		{
			CharaKey	= CharaName2ID(arg1);
			CosType		= CosName2No(arg2);

			//PosX値計算
			if(!string.IsNullOrEmpty(arg3))
			{
				// The layer lookup comes first. Number parsing is tried only when no layer has
				// that name, and text that is neither a layer nor a number throws.
				objLayer = Getlayer(arg3);
				if(objLayer != null)
				{
					HitoriFlag = true;
					posx 	= objLayer.LayerData.Center.x;
					PosxFlag 	= true;
					posy	= objLayer.LayerData.Center.y+CharaPositionOrigin.y;
					PosyFlag	= true;
				}
				else
				{
					posx = float.Parse(arg3);
					PosxFlag = true;
				}
			}
			//PosY値計算
			if(!string.IsNullOrEmpty(arg4)&&!HitoriFlag)
			{
				posy = float.Parse(arg4);
				PosyFlag 	= true;
			}
			//Scale値計算
			if(!string.IsNullOrEmpty(arg5)&&!HitoriFlag)
			{
				scale = float.Parse(arg5) * CharaScaleBase;
				ScaleFlag = true;
			}

			//座標変更処理が行われる場合
			if(PosxFlag || PosyFlag || ScaleFlag)
			{
				int i ;
					bFlag = false ;
					//対象キャラクターサーチ
					for( i = 0; i < CharaList.Length ; ++ i )
					{
						//対象キャラクター発見
						if(CharaList[i].CharId == CharaKey && CharaList[i].CosNo == CosType && CharaList[i].CharaObj != null)
						{
							//ひとおかんOrderとScaleを置き換える
							if(HitoriFlag && objLayer != null)
							{
								scale = objLayer.LayerData.Order * CharaScaleBase;
								CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetScale(scale);
							}
							//スレーブプレーンを探す
							int iSlavePlaneNo = CharaList[i].UsePlane;
							//もし以前の達者おらず立ち絵を探す
							if(iSlavePlaneNo == -1)
							{
								// A slot without a plane claims a free one. If both are taken the
								// result is -1, the slot is skipped and the search goes on.
								iSlavePlaneNo = GetUseCameranNo();
							}
							//カメラ1,2のどちらかのプレーンが要るとき
							if(iSlavePlaneNo != -1)
							{
								CharaList[i].UsePlane = iSlavePlaneNo;
								Vector3 BasePos = CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetBasePosition(iSlavePlaneNo);
								// Depth comes from the slot index, so slot 0 gets CharaZSort and
								// slot 1 gets twice that.
								BasePos.z = (i+1)*CharaZSort;
								CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetBasePosition( BasePos);

								//X軸とY軸の値の判定
								if(PosxFlag && PosyFlag != false)
								{
									SetRenderPlanePostionX(iSlavePlaneNo,posx);
									CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetPositionY(posy);
								}
								else if(PosxFlag)
								{
									SetRenderPlanePostionX(iSlavePlaneNo,posx);
								}
								else if(PosyFlag)
								{
									CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetPositionY(posy);
								}
								//Scaleの値判定
								if(ScaleFlag)
								{
									CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetScale( scale );
								}
								bFlag = true ;
								break ;
							}
						}
					}
			}
		}
		if(bFlag)
		{
			SortCharaPosZ();
		}
		return bFlag;
	}

	/// <summary>
	/// Refuses when CharaCount has reached CHARACTER_MAX. It moves every slot matching id and
	/// costume. A slot with UsePlane -1 only gets its y changed, since SetRenderPlanePostionX
	/// ignores -1.
	/// </summary>
	public bool SetPosition_L2D(string charakey,string cos ,float posx,float posy)
	{
		if(CharaCount >= CHARACTER_MAX)
		{
			return false;
		}
		int type = CosName2No(cos);

		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey &&
				CharaList[i].CosNo == type)
			{
				SetRenderPlanePostionX(CharaList[i].UsePlane , posx);
				CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetPositionY(posy);
			}
		}
		return false;
	}

	//目つむり値変更コマンド
	public bool SetEyeClose_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bFlag = GetSkip() ;
		string charakey = CharaName2ID(arg1);
		if(charakey == string.Empty)
		{
			return false;
		}
		bool	careLeft = false ;
		float	closeLeft = 0 ;
		bool	careRight = false ;
		float	closeRight = 0 ;
		float	time = 1 ;
		bool	result = false ;
		bool	reset = false;

		//左目の開閉の値を取得する
		if(!string.IsNullOrEmpty(arg2))
		{
			closeLeft = float.Parse(arg2);
			careLeft = true;
			reset = true;
		}
		//右目の開閉の値を取得する
		if(!string.IsNullOrEmpty(arg3))
		{
			closeRight = float.Parse(arg3);
			careRight = true;
			reset = true;
		}
		//開閉時間を取得する
		if(!string.IsNullOrEmpty(arg5))
		{
			time = float.Parse(arg5);
			if(time <= 0)
			{
				bFlag = true;
			}
		}

		//該当キャラに命令実行
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey && CharaList[i].CharaObj != null)
			{
				if(!bFlag)
				{
					Vector2 pos = CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetEyeCloseVal();
					if(careLeft)
					{
						//左目の開閉ターゲットを求める
						iTween.ValueTo(CharaList[i].CharaObj,iTween.Hash("from",pos.x,"to",closeLeft,"time",time,"onupdate","UpdateEyeCloseL"));
					}
					if(careRight)
					{
						//右目の開閉ターゲットを求める
						iTween.ValueTo(CharaList[i].CharaObj,iTween.Hash("from",pos.y,"to",closeRight,"time",time,"onupdate","UpdateEyeCloseR"));
					}
				}
				else
				{
					iTween.Stop(CharaList[i].CharaObj);
					CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetEyeClose(reset,closeLeft,closeRight);
				}
				result = true;
			}
		}
		return result ;
	}
	//目線変更
	public bool SetEyePosition_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bFlag = GetSkip() ;
		string charakey = CharaName2ID(arg1);
		if(charakey == string.Empty)
		{
			return false;
		}
		float	posx = 0 ;
		float	posy = 0 ;
		float	time = 0 ;
		bool	reset = false;

		//目線のX値を取得する
		if(!string.IsNullOrEmpty(arg2))
		{
			posx = float.Parse(arg2);
			reset = true;
		}
		//目線のY値を取得する
		if(!string.IsNullOrEmpty(arg3))
		{
			posy = float.Parse(arg3);
			reset = true ;
		}
		//目線の移動時間を取得する
		if(!string.IsNullOrEmpty(arg5))
		{
			time  = float.Parse(arg5);
			if(time <= 0)
			{
				bFlag = true;
			}
		}

		bool result = false ;
		//該当キャラに命令実行
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey && CharaList[i].CharaObj != null)
			{
				result = true ;
				if(!bFlag)
				{
					Vector2 pos = CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetEyePostion() ;
					iTween.ValueTo(CharaList[i].CharaObj,iTween.Hash("from",pos.x,"to",posx,"time",time,"onupdate","SetEyePositionX"));
					iTween.ValueTo(CharaList[i].CharaObj,iTween.Hash("from",pos.y,"to",posy,"time",time,"onupdate","SetEyePositionY"));
				}
				else
				{
					iTween.Stop(CharaList[i].CharaObj);
					CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetEyePosition(reset,posx,posy);
				}
			}
		}
		return result ;
	}

	//スケール変更コマンド
	public bool SetScale_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bFlag = false;
		//変数設定
		bool ScaleFlag 	= false ;
		float scale 		= CharaScaleBase;

		string charakey = "";

		if(!string.IsNullOrEmpty(arg1))
		{
			//キー情報取得
			charakey = CharaName2ID(arg1);

			//Scale値計算
			if(!string.IsNullOrEmpty(arg2))
			{
				scale = float.Parse(arg2) * CharaScaleBase;
				ScaleFlag = true;
			}

			//Scale値が判定が変更された場合
			if( ScaleFlag)
			{
				for( int i = 0; i < CharaList.Length ; ++ i )
				{
					if(CharaList[i].CharId == charakey && CharaList[i].CharaObj != null)
							{
						CharaList[i].CharaObj.GetComponent<LAppModelProxy>().SetScale(scale);
						bFlag = true ;
					}
				}
			}
		}
		if(bFlag)
		{
			SortCharaPosZ();
		}
		return bFlag;
	}

	//フェード処理コマンド
	public bool SetFade_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bFlag = GetSkip() ;
		bool bResult = false ;
		float time = 1f ;
		if(string.IsNullOrEmpty(arg1))
		{
			return bResult;
		}
		if(string.IsNullOrEmpty(arg2))
		{
			return bResult;
		}
		if(string.IsNullOrEmpty(arg3))
		{
			return bResult;
		}

		if(string.IsNullOrEmpty(arg5))
		{
			time = 1 ;
		}
		else
		{
			time = float.Parse(arg5);
		}
		string charakey = CharaName2ID(arg1);
		int cosid = CosName2No(arg2) ;
		bool mode = true;

		mode = FlagKey2bool(arg3) ;

		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey && CharaList[i].CosNo == cosid && CharaList[i].CharaObj != null)
			{
				//スレーブプレーンを探す
				int iSlavePlaneNo = CharaList[i].UsePlane;
				//もし以前の達者おらず立ち絵を探す
				if(iSlavePlaneNo == -1)
				{
					iSlavePlaneNo = GetUseCameranNo();
				}
				// This can be -1 when both planes are held, and SetFade then refuses the request.
				CharaList[i].UsePlane = iSlavePlaneNo;
				if(!bFlag)
				{
					SetFade( mode , time , iSlavePlaneNo , i );
				}
				else
				{
					SetDisp(i,mode);
				}
				bResult = true;
				break ;
			}
		}
		return bResult ;
	}

	//移動命令コマンド
	public bool SetMove_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5)
	{
		bool bResult = false;
		GameObject obj = null ;
		int index = -1 ;

		//キャラ指定が明確になっている場合
		if(string.IsNullOrEmpty(arg1))
		{
			return false;
		}
		if(string.IsNullOrEmpty(arg2))
		{
			return false;
		}

		//ネーム変換
		string charakey = CharaName2ID(arg1);
		string 	name = string.Empty ;

		tweenData = new iTweenData("Kaede",arg2,arg3,name);


		bool bFlag = GetSkip() ;

		//ネーム検索
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey)
			{
				obj = CharaList[i].CharaObj ;
				index = i;
				break;
			}
		}

		//ハッシュデータ作成
		Hashtable hash = new Hashtable();
		Hashtable limit = new Hashtable();	//posy用

		//ハッシュデータセット
		for (int i = 0;  i + 1 <  tweenData.HashObjects.Count; i += 2)
		{
			hash.Add(tweenData.HashObjects[i] , tweenData.HashObjects[i+1]);
		}
		//easetypeがnullなら
		if(string.IsNullOrEmpty(arg3))
		{
			hash.Add("easetype",arg3);
		}
		//少なくともtimeがnullだったら
		if(!string.IsNullOrEmpty(arg5))
		{
			hash.Add("time",float.Parse(arg5));
			limit.Add("time",float.Parse(arg5));
		}
		else
		{
			hash.Add("time",1f);
			limit.Add("time",1f);
		}
		//setteimeの確認
		if(bFlag)
		{
			if(hash.Contains("time"))
			{
				hash["time"] = 0f ;
				limit["time"] = 0f ;
			}
		}

		//キャラクター実態を保持しているかどうか
		if(obj != null)
		{
			string StartName = string.Empty ;
			string EndName = string.Empty ;
			AdvLayer oStartLayer = null;
			AdvLayer oEndLayer = null;

			//ハッシュで命令アリの場合
			if(hash.Contains("s"))
			{
				StartName =(string) hash["s"];
				oStartLayer = Getlayer(StartName);
			}
			if(hash.Contains ("e"))
			{
				EndName =(string)hash["e"];
				oEndLayer = Getlayer(EndName);
			}

			int iSlavePlaneNo = CharaList[index].UsePlane;
			if(iSlavePlaneNo == -1)
			{
				iSlavePlaneNo = GetUseCameranNo();
				if(iSlavePlaneNo == -1 && bDebugUseFlag)
				{
					objDebugCamera.SetActive(true);
					objDebugText.SetActive(true);

				}
			}

			//レンダープレーンの参照情報
			GameObject RenderPlane = GetRenderPlane(iSlavePlaneNo);
			if(!bFlag)
			{
				//設定開始情報があり、レイヤーが有効な場合
				if(oStartLayer != null)
				{
					SetRenderPlanePostionX(iSlavePlaneNo,oStartLayer.LayerData.Center.x);
					obj.GetComponent<LAppModelProxy>().SetPositionY(oStartLayer.LayerData.Center.y+CharaPositionOrigin.y);
				}
				//設定終了情報があり、レイヤーが有効な場合
				if(oEndLayer != null)
				{
					hash["x"] = oEndLayer.LayerData.Center.x ;
					limit["y"] = (oEndLayer.LayerData.Center.y+CharaPositionOrigin.y) ;
				}
				//アニメーション情報が有効な場合
				if(RenderPlane != null)
				{
					iTween.Stop(RenderPlane);
					iTween.MoveTo(RenderPlane,hash);
					iTween.MoveTo(obj, limit);
					if(oEndLayer != null)
					obj.GetComponent<LAppModelProxy>().SetOnlyPositionY(oEndLayer.LayerData.Center.y+CharaPositionOrigin.y);
					bResult = true;
				}
			}
			else if(oEndLayer != null)
			{
				SetRenderPlanePostionX(iSlavePlaneNo,oEndLayer.LayerData.Center.x);
				obj.GetComponent<LAppModelProxy>().SetPositionY( oEndLayer.LayerData.Center.y+CharaPositionOrigin.y );
			}
		}
		return bResult;
	}


	//シェイク命令コマンド
	public bool SetShake_L2D( string arg1 , string arg2 , string arg3 , string arg4 , string arg5,string text)
	{
		bool bResult = false;
		GameObject obj = null ;

		//キャラ指定が明確になっている場合
		if(string.IsNullOrEmpty(arg1))
		{
			return false;
		}
		if(string.IsNullOrEmpty(arg2))
		{
			return false;
		}
		//ネーム変換
		string charakey = CharaName2ID(arg1);
		string 	name = string.Empty ;

		tweenData = new iTweenData("Kaede",arg2,arg3,name);

		bool bFlag = GetSkip() ;

		//ネーム検索
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charakey  )
			{
				obj = GetRenderPlane(CharaList[i].UsePlane) ;//オブジェクトを描画対象に変更
				break;
			}
		}

		//ハッシュデータ作成
		Hashtable hash = new Hashtable();

		//ハッシュデータセット
		for (int i = 0;  i + 1 <  tweenData.HashObjects.Count; i += 2)
		{
			hash.Add(tweenData.HashObjects[i] , tweenData.HashObjects[i+1]);
		}

		//easetypeがnullなら
		if(string.IsNullOrEmpty(arg3))
		{
			hash.Add("easetype",arg3);
		}
		//少なくともtimeがnullだったら
		if(!string.IsNullOrEmpty(arg5))
		{
			hash.Add("time",float.Parse(arg5));
		}
		else
		{
			hash.Add("time",1f);
		}
		//setteimeの確認
		if(bFlag)
		{
			if(hash.Contains("time"))
			{
				hash["time"] = 0f ;
			}
		}

		//キャラクター実態を保持しているかどうか
		if(obj != null)
		{
			iTween.Stop(obj);
			iTween.ShakePosition(obj,hash);
		}
		return bResult;
	}

	//指定キャラクター非表示処理
	public void SetDispAll(bool flag)
	{
		for( int i = 0 ; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharaObj != null)
			{
				SetDisp(i , flag);
			}
		}
	}
	/// <summary>
	/// charaid is taken as an id, not a display name. Only the first slot matching id and costume
	/// changes.
	/// </summary>
	public void SetDisp(string charaid,string cos,bool flag)
	{
		int costype = CosName2No(cos);
		for( int i = 0 ; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charaid && CharaList[i].CosNo == costype && CharaList[i].CharaObj != null)
			{
				SetDisp(i , flag);
				break;
			}
		}
	}

	//表示切替
	private bool SetDisp(int target, bool flag)
	{
		if((target >= 0 && target < CharaList.Length) &&CharaList[target].CharaObj != null)
		{
			//使用していないCameraを選択
			int iSlavePlaneNo = CharaList[target].UsePlane;
			//もし以前の達者おらず立ち絵を探す
			if(iSlavePlaneNo == -1)
			{
				iSlavePlaneNo = GetUseCameranNo();
				if(iSlavePlaneNo == -1)
				{
					//機能実装してる途中にむりくり突破する場合用デバックカメラ起動処理
					if(flag && bDebugUseFlag)
					{
						objDebugCamera.SetActive(true);
						objDebugText.SetActive(true);
					}
				}
			}

			CharaList[target].UsePlane = iSlavePlaneNo;
			//描画有効化
			CharaList[target].CharaObj.GetComponent<LAppModelProxy>().SetVisible(flag);
			//カメラ有効化
			SetActiveRender(iSlavePlaneNo,flag);
			if(flag)
			{
				//奥行きZ軸を調整

				Vector3 BasePos = CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetBasePosition(iSlavePlaneNo);
				BasePos.z = (target+1)*CharaZSort;
				CharaList[target].CharaObj.GetComponent<LAppModelProxy>().SetBasePosition( BasePos);
				//確定カメラOpacity1
				SetRenderAlpha(iSlavePlaneNo,1f);
			}
			//表示しなくなるとき
			else
			{
				//Cameraを解放
				CharaList[target].UsePlane = -1;
				CharaList[target].PlaneObj = null;
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Unlike SetDisp(string,string,bool), charaid here is a display name and is converted first.
	/// An unloaded character reads as hidden.
	/// </summary>
	public bool GetDisp(string charaid,string cos)
	{
		string CharaKey = CharaName2ID(charaid);
		int type = CosName2No(cos);

		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == CharaKey && CharaList[i].CosNo == type && CharaList[i].CharaObj != null)
			{
				return CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetVisible();
			}
		}
		return false;
	}

	//---VOICELIPSYNC---//
	public void SetTalkChara( string name , AudioSource source)
	{
		TalkCharaName[0] = name ;
		TalkCharaName[1] = string.Empty;
		TalkAudioSource = source;
		bTalkCharaFlag = false;
	}

	public void SetTalkChara( string name1 , string name2 , AudioSource source)
	{
		TalkCharaName[0] = name1 ;
		TalkCharaName[1] = name2 ;
		TalkAudioSource = source;
		bTalkCharaFlag = false;
	}

	/// <summary>
	/// Clears the talk state without zeroing mouth values; ResetLipsync is the call that zeroes
	/// them.
	/// </summary>
	public void ResetTalkChara()
	{
		TalkCharaName[0] = string.Empty ;
		TalkCharaName[1] = string.Empty ;
		bTalkCharaFlag = false;
		TalkAudioSource = null;
	}


	/// <summary>
	/// Returns the name itself when it is one of the listed display names, and null otherwise.
	/// </summary>
	public string CheckName( string name )
	{
		string CheckKey = null ;

		string[] CheckWord = new string[]{ "遙香", "美夢", "咲美","響","恭子","健","高藤", "怜子", "玲子"};

		for(int i = 0; i < CheckWord.Length ; i++ )
		{
			if(name == CheckWord[i])
			{
				CheckKey = name;
				break;
			}
		}
		return CheckKey;
	}


	/// <summary>
	/// Sort key is (int)(scale*10000) plus the slot index, so equal scales still give distinct keys
	/// in the SortedList. Traversal runs from smallest to largest scale, and z starts at
	/// CharaZSort*CharaList.Length and drops one step each time. Example with 5 slots and
	/// CharaZSort 3: slot 0 at scale 1.0 (key 10000) and slot 1 at scale 1.2 (key 12001) get z = 15
	/// and z = 12, so the larger model gets the smaller z.
	/// </summary>
	public void SortCharaPosZ()
	{
		SortedList<int ,int > SortList = new SortedList<int, int>();
		int PosId 	= 0 ;
		int height 	= 0 ;
		int index 	= 0 ;
		for( int i = 0 ; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharaObj)
			{
				PosId = i ;
				height	= (int)(10000*CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetScale())+i;
				SortList.Add( height , PosId );
			}
		}
		int high = CharaList.Length ;
		foreach(int value in SortList.Values)
		{
			if(CharaList[value].CharaObj)
			{
				CharaList[value].CharaObj.GetComponent<LAppModelProxy>().SetPositionZ( CharaZSort*high);
			}
			high-=1;
		}
	}


	/// <summary>
	/// Builds one model from the prefab into slot no, which must be free. The prefab is loaded from
	/// Resources once and cached. The free plane found here sets the x offset and PlaneObj, but
	/// UsePlane stays -1 until SetDisp, SetPosition_L2D or SetFade claims a plane.
	/// </summary>
	private bool Load_L2D( int no , string charaid , int type )
	{		//登録データ数が不正な値の場合
		if(no < 0 || no >= CHARACTER_MAX)
		{
			return false;
		}

		CharaWork chara = new CharaWork(false) ;
		//キャラのプレハブ構築
		if(live2dprefab == null)
		{
			live2dprefab = Resources.Load("live2d/Prefabs/Live2D_Canvas" ) as GameObject ;
		}


		Vector3 pos = new Vector3();
		int prev = GetUseCameranNo();
		pos = CharaPositionOrigin ;
		pos.z = pos.z+no*CharaZSort;
		// With no free plane, prev is -1, so the x offset is 0.
		pos.x = pos.x + (prev+1)*CharaXSort;
		chara.CharaObj = Instantiate(live2dprefab,pos,new Quaternion(0,0,0,0))as GameObject;

		//キャラクター向き調整
		chara.CharaObj.transform.rotation = Quaternion.Euler(-90,0,0);

		//キャラパーツ、パラメータ読み込み処理
			int k1 = CharaID2No(charaid);
			string strK1 = k1.ToString("D2");

			string Dir = strK1+charaid;
			int costume = OptionCostume( CharaID2No(charaid) , type ) ;
			// Costume passes through OptionCostume first. Example: id "miy" (number 2) with
			// costume 1 gives the path live2d/02miy/miy001.model.json.
			string strpath = charaid + costume.ToString("D3");

		string folder= "live2d/"+Dir+"/"+strpath+".model.json" ;
		chara.CharaObj.GetComponent<LAppModelProxy>().LoadData(folder);
		chara.CharaObj.GetComponent<LAppModelProxy>().SetScale(CharaScaleBase);

		// Only models loaded while touch mode is on receive the TouchMode object.
		if(TouchFlag)
		{
			LAppModel model = chara.CharaObj.GetComponent<LAppModelProxy>().GetModel();
			model.TouchModeObject(TouchMode);
		}

		//キャラクター位置調整
		pos.z = (0) ;
		pos.y = 0 ;
		// Base position holds only the plane x offset; y is applied separately from the origin
		// next.
		pos.x = (prev+1)*CharaXSort ;
		chara.CharaObj.GetComponent<LAppModelProxy>().SetBasePosition(pos);
		chara.CharaObj.GetComponent<LAppModelProxy>().SetPositionY(CharaPositionOrigin.y);

		chara.CharId = charaid;
		chara.No = no;
		chara.CosNo = type;
		//プレーンインストールIDを取得しPlaneObjectを記述
		chara.PlaneObj = GetRenderPlane(prev);

		//キャラ情報を保存
		for( int j = 0 ; j < CharaList.Length ; ++j )
		{
			//未使用データに対してセットする
			if(CharaList[j].IsUsed == false && j == no )
			{
				CharaList[j] = chara;
				CharaList[j].IsUsed = true;
				CharaList[j].No = j;
				++CharaCount;
				//--ここからストレート飛ばし組み込み部分--//
				SortCharaPosZ( );
				//--ここまでストレート飛ばし組み込み部分--//
				return true;
			}
		}

		//万が一、空きが見つからなかった場合
		return false;

	}

	/// <summary>
	/// Outside the scenario, touch, event-touch and memory-scenario scenes the costume is returned
	/// unchanged. In those scenes, for character numbers 1 to 5, a request for either of the two
	/// compared costume names is replaced. The replacement is the costume whose key equals the item
	/// id the character has set for that costume kind, converted back to a number through its name.
	/// Any other costume, or a request with no matching list entry, stays as requested.
	/// </summary>
	public int OptionCostume(int charno , int costype )
	{
		int iCosNo = costype ;
		if(SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene != SceneManagerScript.SceneName.Scene_ScenarioMode.ToString() &&
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene != SceneManagerScript.SceneName.Scene_TouchMode.ToString() &&
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() &&
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.NowScene != SceneManagerScript.SceneName.Scene_MemoryScenario.ToString())
		{
			return iCosNo;
		}

		if(charno >= 1 && charno < 6)
		{
			// Character numbers start at 1, while CharacterType is indexed from 0.
			charno = charno -1;
			GameManager.stCharacterParameters param = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter((GameManager.CharacterType)charno );
			if(param != null)
			{
				string str = CosNo2Name(costype);
				string name = string.Empty;
				int count = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CostumeParametersList.Count;
				if("制服" == str)
				{
					//ハッシュコードに制服が含まれるものを探す
					for( int i = 0 ; i < count ; ++i )
					{
						if(param.ItemIdForUniform.Length > 0 && param.ItemIdForUniform == SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CostumeParametersList[i].key)
						{
							name = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CostumeParametersList[i].name;
							iCosNo = CosName2No(name);
							break;
						}
					}
				}
				else if( "私服" == str)
				{
					for( int j = 0 ; j < count ; ++j )
					{
						if(param.ItemIdForStandardCloth.Length > 0 && param.ItemIdForStandardCloth == SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CostumeParametersList[j].key)
						{
							name = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CostumeParametersList[j].name;
							iCosNo = CosName2No(name);
							break;
						}
					}
				}
			}
		}
		return iCosNo;
	}

	/// <summary>
	/// Picks the lowest index below CHARACTER_MAX that no slot uses as its No; freed slots hold No
	/// -1. Example: slots 0 and 1 loaded gives 2.
	/// </summary>
	private bool Load_L2D_Auto( string charaid , int type )
	{
		//登録データ数が不正な値の場合
		if(CharaCount >= CHARACTER_MAX)
		{
			return false;
		}

		//個別保存領域にキーが衝突するとき。
		int unusedNo = 0;
		for(int i=0; i < CHARACTER_MAX ;++i)
		{
			bool isUse = true;
			for(int j=0;j<CharaList.Length ; ++j)
			{
				if(CharaList[j].No == i)
				{
					isUse=false;
					break;
				}
			}
			//利用可能な情報だったら
			if(isUse)
			{
				unusedNo = i ;
				break;
			}
		}

		return Load_L2D( unusedNo , charaid , type );
	}

	/// <summary>
	/// Destroys the model, turns off its plane, resets the slot and lowers CharaCount. An unused
	/// slot is left as it is and returns false.
	/// </summary>
	private bool Delete_L2D( int no )
	{
		if(no < 0 || no >= CHARACTER_MAX)
		{
			return false;
		}

		if(CharaList != null )
		{
			if(CharaList[no].IsUsed)
			{
				Destroy(CharaList[no].CharaObj);
				//利用中Renderを停止

				//--ここからストレート飛ばし組み込み部分--//
				SetActiveRender(CharaList[no].UsePlane,false);
				//--ここまでストレート飛ばし組み込み部分--//

				CharaDataInit(no);
				--CharaCount;
				return true;
			}
		}

		return false;

	}

	/// <summary>
	/// Removes every slot whose id matches, so several costumes of one character all go.
	/// </summary>
	private bool Delete_L2D_Auto( string charaid )
	{
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			if(CharaList[i].CharId == charaid)
			{
				Delete_L2D( i );
			}
		}
		return false;
	}

	/// <summary>
	/// no must be a valid slot index, and the slot must still hold this id with a live object.
	/// </summary>
	private bool SetDisp_L2D( string charaid ,  int no , bool dispflag )
	{
		if(CharaCount == 0)
		{
			return false;
		}

		//マッチするキャラが登録内にある場合(不整合確認、ナンバリングとミスマッチング）
		if(CharaList[no].CharId == charaid && CharaList[no].CharaObj != null)
		{
			return SetDisp( no , dispflag);
		}
		return false;
	}


	/// <summary>
	/// Shows or hides every slot with the id; cosno plays no part in the search.
	/// </summary>
	private bool SetDisp_L2D_Auto( string charaid ,int cosno, bool dispflag )
	{
		//登録数オーバー制御
		if(CharaCount > CHARACTER_MAX)
		{
			return false;
		}

		//処理対象キャラクター探査
		for(int i=0 ; i < CharaList.Length; ++i )
		{
			if(CharaList[i].CharId == charaid )
			{
				SetDisp_L2D( charaid , i , dispflag );
			}
		}
		return false;
	}


	/// <summary>
	/// Hides at once with no alpha animation; time and type play no part. An empty name hides every
	/// visible model. Otherwise the name is converted and every visible slot with that id is
	/// hidden.
	/// </summary>
	public void FadeOut( string name , float time , string type = "" )
	{
		if(string.IsNullOrEmpty(name))
		{
			for( int i = 0 ; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharaObj != null)
				{
					bool ret = CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetVisible();
					if(ret)
					{
						SetDisp_L2D( CharaList[i].CharId , CharaList[i].No , false );
					}
				}
			}
		}
		else
		{
			string charid = CharaName2ID( name );
			for( int i = 0 ; i < CharaList.Length ; ++ i )
			{
				if(CharaList[i].CharId == charid )
				{
					bool ret = CharaList[i].CharaObj.GetComponent<LAppModelProxy>().GetVisible();
					if(ret)
					{
						SetDisp_L2D( CharaList[i].CharId , i , false );
					}
				}
			}
		}
	}

	//NAME値とID値を相互変換するマップ。
	public string CharaName2ID( string name )
	{
		string key = string.Empty ;

		Dictionary<string,string> map = new Dictionary<string, string>();
		map["hal"] = "遙香" ;
		map["miy"] = "美夢" ;
		map["sak"] = "咲美" ;
		map["hib"] = "響";
		map["kyo"] = "恭子";
		map["ken"] = "健";
		map["you"] = "高藤";
		map["rei"] = "玲子";

		if(name == "怜子")
		{
			return "rei";
		}

		foreach( KeyValuePair<string , string> l in map)
		{
			if(l.Value.Equals(name))
			{
				key = l.Key;
				break;
			}
		}
		return key;

	}
	//ID値をNO値に変換するメソッド
	public int CharaID2No( string id )
	{
		int value = -1;
		Dictionary<string,int> map = new Dictionary<string, int>();
		map["hal"] = 1 ;
		map["miy"] = 2 ;
		map["sak"] = 3 ;
		map["hib"] = 4;
		map["kyo"] = 5;
		map["ken"] = 6;
		map["you"] = 7;
		map["rei"] = 8;

		foreach( KeyValuePair<string , int> l in map)
		{
			if(l.Key.Equals(id))
			{
				value = l.Value;
				break;
			}
		}
		return value;
	}
	/// <summary>
	/// Only the five listed enum values map; any other value gives an empty string.
	/// </summary>
	public string CharaType2ID( CharacterType type )
	{
		string charid = string.Empty;
		switch( type )
		{
		case CharacterType.Haruka:
			charid = "hal";break;
		case CharacterType.Miyu:
			charid = "miy";break;
		case CharacterType.Sakumi:
			charid = "sak";break;
		case CharacterType.Hibiki:
			charid = "hib";break;
		case CharacterType.Kyouko:
			charid = "kyo";break;

		}
		return charid ;
	}

	/// <summary>
	/// Unknown names give -1, because the empty id fails CharaID2No.
	/// </summary>
	public int CharaName2No( string name )
	{
		string charid = CharaName2ID( name );
		int charno = CharaID2No ( charid );
		return charno ;
	}

	/// <summary>
	/// Unknown names give -1, which callers treat as "no such costume". The number becomes the
	/// three-digit file suffix in Load_L2D, so 5 gives "005".
	/// </summary>
	public int CosName2No( string name )
	{
		int value = -1;
		Dictionary<string,int> map = new Dictionary<string, int>();
		map["裸"] = 0 ;
		map["制服"] = 1 ;
		map["私服"] = 2 ;
		map["ウェディングドレス"] = 3 ;
		map["水着"] = 4 ;
		map["コスプレ"] = 5 ;
		map["中学服"] = 7 ;

		map["504服"] = 504;
		map["505服"] = 505;
		map["506服"] = 506;
		map["507服"] = 507;
		map["507服2"] = 508;
		map["508服"] = 10;
		map["508服2"] = 11;
		map["509服"] = 509;
		map["509服2"] = 12;
		map["510服"] = 510;
		map["511服"] = 511;
		map["512服"] = 512;
		map["601服"] = 510;
		map["602服"] = 511;
		map["603服"] = 512;
		map["602服"] = 513;
		map["603服"] = 514;

		foreach( KeyValuePair<string , int> l in map)
		{
			if(l.Key.Equals(name))
			{
				value = l.Value;
				break;
			}
		}
		return value;
	}

	/// <summary>
	/// Reverse lookup by scanning values; an unknown number gives null, not an empty string.
	/// </summary>
	public string CosNo2Name( int no )
	{
		string type = null;
		Dictionary<string,int> map = new Dictionary<string, int>();
		map["裸"] = 0 ;
		map["制服"] = 1 ;
		map["私服"] = 2 ;
		map["ウェディングドレス"] = 3 ;
		map["水着"] = 4 ;
		map["コスプレ"] = 5 ;
		map["中学服"] = 7 ;

		map["504服"] = 504;
		map["505服"] = 505;
		map["506服"] = 506;
		map["507服"] = 507;
		map["507服2"] = 508;
		map["508服"] = 10;
		map["508服2"] = 11;
		map["509服"] = 509;
		map["509服2"] = 12;
		map["510服"] = 510;
		map["511服"] = 511;
		map["512服"] = 512;
		map["601服"] = 510;
		map["602服"] = 511;
		map["603服"] = 512;
		map["602服"] = 513;
		map["603服"] = 514;

		foreach( KeyValuePair<string , int> l in map)
		{
			if(l.Value == no)
			{
				type = l.Key;
				break;
			}
		}
		return type;

	}

	/// <summary>
	/// Case-sensitive: only the exact listed spellings are recognised. Any other word, including
	/// empty text, gives false.
	/// </summary>
	public bool FlagKey2bool(string key)
	{
		bool flag = false ;
		Dictionary<string,bool> map = new Dictionary<string, bool>();
		map["true"] = true;
		map["1"] = true;
		map["on"] = true;
		map["ON"] = true;
		map["in"] = true;
		map["false"] = false;
		map["0"] = false;
		map["off"] = false;
		map["OFF"] = false;
		map["out"] = false;

		foreach( KeyValuePair<string , bool> l in map)
		{
			if(l.Key.Equals(key))
			{
				flag = l.Value;
				break;
			}
		}
		return flag ;
	}


	//モーションにおけるNAME_ID変換
	public string PoseID2Name(string id)
	{
		string pose = string.Empty;
		Dictionary<string,string> map = new Dictionary<string, string>();
		map["m01"] = "通常1" ;
		map["m02"] = "通常2" ;
		map["m03"] = "特殊1";
		map["m04"] = "特殊2";
		map["m05"] = "特殊3";
		map["m06"] = "特殊4";
		map["m07"] = "特殊5";
		map["m08"] = "特殊6";
		map["m09"] = "特殊7";
		map["m10"] = "特殊8";
		map["m11"] = "特殊9";
		map["m12"] = "特殊10";
		map["m13"] = "特殊11";
		map["m14"] = "特殊12";
		map["m15"] = "特殊13";
		map["m16"] = "特殊14";
		map["m17"] = "特殊15";
		map["m18"] = "特殊16";
		map["m19"] = "特殊17";
		map["m20"] = "特殊18";
		map["m21"] = "特殊19";
		map["m22"] = "特殊20";
		map["m23"] = "特殊21";
		map["m24"] = "特殊22";
		map["m25"] = "特殊23";

		foreach( KeyValuePair<string , string> l in map)
		{
			if(l.Key.Equals(id))
			{
				pose = l.Value;
				break;
			}
		}
		return pose;
	}
	/// <summary>
	/// Accepts either a motion name or an mNN id and returns the id; anything else gives an empty
	/// string, which PoseID2No turns into -1.
	/// </summary>
	public string PoseName2Id(string name)
	{
		string pose = string.Empty;
		Dictionary<string,string> map = new Dictionary<string, string>();
		map["m01"] = "通常1" ;
		map["m02"] = "通常2" ;
		map["m03"] = "特殊1";
		map["m04"] = "特殊2";
		map["m05"] = "特殊3";
		map["m06"] = "特殊4";
		map["m07"] = "特殊5";
		map["m08"] = "特殊6";
		map["m09"] = "特殊7";
		map["m10"] = "特殊8";
		map["m11"] = "特殊9";
		map["m12"] = "特殊10";
		map["m13"] = "特殊11";
		map["m14"] = "特殊12";
		map["m15"] = "特殊13";
		map["m16"] = "特殊14";
		map["m17"] = "特殊15";
		map["m18"] = "特殊16";
		map["m19"] = "特殊17";
		map["m20"] = "特殊18";
		map["m21"] = "特殊19";
		map["m22"] = "特殊20";
		map["m23"] = "特殊21";
		map["m24"] = "特殊22";
		map["m25"] = "特殊23";

		foreach( KeyValuePair<string , string> l in map)
		{
			if(l.Value.Equals(name))
			{
				pose = l.Key;
				break;
			}
			if(l.Key.Equals(name))
			{
				pose = l.Key;
				break;
			}
		}
		return pose;
	}
	//モーションにおけるIDとNOの変換
	public int PoseID2No(string id)
	{
		int mot = -1;
		Dictionary<string,int> map = new Dictionary<string, int>();
		map["m01"] = 0 ;
		map["m02"] = 1 ;
		map["m03"] = 2;
		map["m04"] = 3;
		map["m05"] = 4;
		map["m06"] = 5;
		map["m07"] = 6;
		map["m08"] = 7;
		map["m09"] = 8;
		map["m10"] = 9;
		map["m11"] = 10;
		map["m12"] = 11;
		map["m13"] = 12;
		map["m14"] = 13;
		map["m15"] = 14;
		map["m16"] = 15;
		map["m17"] = 16;
		map["m18"] = 17;
		map["m19"] = 18;
		map["m20"] = 19;
		map["m21"] = 20;
		map["m22"] = 21;
		map["m23"] = 22;
		map["m24"] = 23;
		map["m25"] = 24;

		foreach( KeyValuePair<string , int> l in map)
		{
			if(l.Key.Equals(id))
			{
				mot = l.Value;
				break;
			}
		}
		return mot;
	}


	//表情におけるNAME_ID変換
	public string FaceId2Name(string id)
	{
		string face = string.Empty;
		Dictionary<string,string> map = new Dictionary<string, string>();
		map["f01"] = "通常" ;
		map["f02"] = "笑い" ;
		map["f03"] = "不機嫌";
		map["f04"] = "怒り";
		map["f05"] = "悲しい";
		map["f06"] = "泣き";
		map["f07"] = "驚き";
		map["f08"] = "照れ";
		map["f09"] = "大照れ";
		map["f10"] = "口開け";
		map["f11"] = "困り";
		map["f12"] = "自慢げ";
		map["f13"] = "キス";
		map["f14"] = "笑い2";
		map["f15"] = "苦笑";
		map["f16"] = "きょとん";
		map["f17"] = "大照れ2";
		map["f18"] = "嬉し泣き";
		map["f19"] = "怒り泣き";
		map["f20"] = "ジト目";
		map["f21"] = "ドヤ顔";
		map["f22"] = "デレ妄想";
		map["f23"] = "デレ妄想2";
		foreach( KeyValuePair<string , string> l in map)
		{
			if(l.Key.Equals(id))
			{
				face = l.Value;
				break;
			}
		}
		return face;

	}

	/// <summary>
	/// Accepts either a face name or an fNN id and returns the id; anything else gives an empty
	/// string.
	/// </summary>
	public string FaceName2ID(string name)
	{
		string face = string.Empty;
		Dictionary<string,string> map = new Dictionary<string, string>();
		map["f01"] = "通常" ;
		map["f02"] = "笑い" ;
		map["f03"] = "不機嫌";
		map["f04"] = "怒り";
		map["f05"] = "悲しい";
		map["f06"] = "泣き";
		map["f07"] = "驚き";
		map["f08"] = "照れ";
		map["f09"] = "大照れ";
		map["f10"] = "口開け";
		map["f11"] = "困り";
		map["f12"] = "自慢げ";
		map["f13"] = "キス";
		map["f14"] = "笑い2";
		map["f15"] = "苦笑";
		map["f16"] = "きょとん";
		map["f17"] = "大照れ2";
		map["f18"] = "嬉し泣き";
		map["f19"] = "怒り泣き";
		map["f20"] = "ジト目";
		map["f21"] = "ドヤ顔";
		map["f22"] = "デレ妄想";
		map["f23"] = "デレ妄想2";

		foreach( KeyValuePair<string , string> l in map)
		{
			if(l.Value.Equals(name))
			{
				face = l.Key;
				break;
			}
			if(l.Key.Equals(name))
			{
				face = l.Key;
				break;
			}
		}
		return face;

	}

	/// <summary>
	/// Handlers read true as "apply the final state now" instead of animating. Without AdvEng this
	/// is false.
	/// </summary>
	private bool GetSkip()
	{
		if(AdvEng != null)
		{
			return AdvEng.GetComponent<AdvConfig>().IsSkip ;
		}
		return false;
	}

	//レイヤマネージャを読み込んでくるような処理
	private AdvLayer Getlayer(string name)
	{
		if(name.Length < 1)
		{
			return null;
		}
		AdvLayer layer = null;
		GameObject cmplayer = GameObject.Find("LayerManager");
		if(cmplayer != null)
		{
			return cmplayer.GetComponent<AdvLayerManager>().GetLayer(name);
		}

		return layer ;
	}

	//---TouchSystem追加要素---//
	public void SetTouchManager( GameObject obj )
	{
		TouchFlag = true ;
		TouchMode = obj;
	}

	public void EndTouch()
	{
		TouchFlag = false;
	}

	public bool GetTouchMode()
	{
		return TouchFlag ;
	}


	/// <summary>
	/// Acts on the last used slot in index order. True hides that slot's plane and camera, then
	/// scales and places the model directly for the current orientation with a zero base. False
	/// switches the plane back on, restores slot depth, origin position and base scale, and resets
	/// the plane object's local transform. Orientations other than the four listed leave the model
	/// unchanged.
	/// </summary>
	public void SetTouchDisp(bool flag)
	{
		//1人1回を想定した動きなので下記がキャラ個別データ
		int useno = 0;
		// Stays 0 when no slot is used.
		int usePlane = 0 ;
		//対象キャラクターサーチ
		for( int i = 0; i < CharaList.Length ; ++ i )
		{
			//対象キャラクター発見
			if(CharaList[i].IsUsed)
			{
				useno = i ;
				//使用Plane番号を記録
				usePlane = CharaList[i].UsePlane;
			}
		}
		Vector3 pos;
		pos = default(Vector3);

		if(flag)
		{
			//カメラ利用無効化
			SetActiveRender(usePlane , false);

			//スレーブのプレーン土台をクリア
			pos.Set(0,-6.1138f,0);
			pos.z = (useno+1)*CharaZSort ;

			if(CharaList[useno].CharaObj !=null)
			{
				switch(SingletonMonoBehaviourScript<ScreenManagerScript>.instance.Orientation)
				{
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetScale(CharaScaleBase*-4);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetPosition(pos.x,pos.y);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetBasePosition(Vector3.zero);
					break;

				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetScale(CharaScaleBase*-4);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetPosition(0,-5.945f);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetBasePosition(Vector3.zero);
					break;
				}
			}


		}
		else
		{
			if(CharaList[useno].CharaObj !=null)
			{
				SetActiveRender(usePlane,true);

				pos = CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().GetBasePosition(usePlane);
				pos.z = (useno+1)*CharaZSort ;

				if(CharaList[useno].CharaObj !=null)
				{
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetBasePosition(pos);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetPosition(CharaPositionOrigin.x,CharaPositionOrigin.y);
					CharaList[useno].CharaObj.GetComponent<LAppModelProxy>().SetScale(CharaScaleBase);
				}
				//プレーンコントローラが有効な場合
				if(CharaList[useno].PlaneObj != null)
				{
					CharaList[useno].PlaneObj.transform.localPosition = new Vector3( 0,0,5 );
					CharaList[useno].PlaneObj.transform.localScale = new Vector3( 1 , 1 , 1 );
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when no used slot holds plane 0, else 1 when none holds plane 1, else -1. Only
	/// planes 0 and 1 are considered, whatever oRenderPlane's length. Example: slot 0 on plane 0
	/// and slot 2 on -1 gives 1.
	/// </summary>
	public int GetUseCameranNo()
	{
		int ret = -1;
		//登録数オーバー制御
		if(CharaCount > CHARACTER_MAX)
		{
			return -1;
		}

		bool bFirstFlag = false ;
		bool bSecondFlag = false ;
		//処理対象キャラクター探査
		for(int i=0 ; i < CharaList.Length; ++i )
		{
			if(CharaList[i].IsUsed )
			{
				switch( CharaList[i].UsePlane)
				{
				case 0:
					bFirstFlag = true;break;
				case 1:
					bSecondFlag = true;break;
				}
			}
		}

		if(!bFirstFlag)
		{
			ret = 0;
		}
		else if(!bSecondFlag)
		{
			ret = 1;
		}
		else
		{
			ret = -1;//通常は起きない
		}
		return ret ;
	}


	/// <summary>
	/// Planes outside 0 and 1 are ignored, here and in the per-axis variants below, which replace
	/// one component before writing the position back.
	/// </summary>
	private void SetRenderPlanePostion(int use,Vector3 pos )
	{
		if(use < 0 || use > 1)
		{
			return;
		}
		oRenderPlane[ use ].transform.position = pos;
	}
	private void SetRenderPlanePostionX(int use,float posx)
	{
		if(use < 0 || use > 1)
		{
			return;
		}
		Vector3 pos = oRenderPlane[ use ].transform.localPosition;
		pos.x = posx ;
		oRenderPlane[ use ].transform.position = pos;
	}

	private void SetRenderPlanePostionY(int use,float posy)
	{
		if(use < 0 || use > 1)
		{
			return;
		}
		Vector3 pos = oRenderPlane[ use ].transform.localPosition;
		pos.y = posy ;
		oRenderPlane[ use ].transform.position = pos;
	}

	private void SetRenderPlanePostionZ(int use,float posz)
	{
		if(use < 0 || use > 1)
		{
			return;
		}
		Vector3 pos = oRenderPlane[ use ].transform.localPosition;
		pos.z = posz ;
		oRenderPlane[ use ].transform.position = pos;
	}

	private GameObject GetRenderPlane( int use )
	{
		if(use < 0 || use > 1)
		{
			return null;
		}
		return oRenderPlane[ use ];
	}

	//デフォルト座標の取得
	private Vector3 GetDefaultPlanePos(int use)
	{
		switch(use)
		{
		case 0:
			return(new Vector3(200,0,0));
		case 1:
			return(new Vector3(400,0,0));
		default:
			return(new Vector3(600,0,0));
		}
	}

	/// <summary>
	/// For each fading plane, progress is (Time.time - start) / duration. Fade in uses that as
	/// alpha, and fade out uses 1 minus it. Example: duration 2 and 0.5 s elapsed gives 0.25 in,
	/// 0.75 out. Skipping forces completion. A finished fade ends and the method returns, so other
	/// planes continue next frame. A zero duration ends on the first update, before any division.
	/// </summary>
	private void UpdatePlaneFade()
	{
		if(sFadeData == null)
		{
			return ;
		}
		bool bFlag = GetSkip() ;

		for( int i = 0 ; i < oRenderPlane.Length; ++i)
		{

			if( sFadeData[i].isFade)
			{
				//フェイド開始から終了までの間でcで計算した値
				float percent;

				//経過時間
				float ElapsedTime = Time.time - sFadeData[i].FadeTimeAll;
				//クリックされた場合
				if(bFlag)
				{
					ElapsedTime = sFadeData[i].FadeTime;
				}

				//終了判定
				if(ElapsedTime >= sFadeData[i].FadeTime)
				{
					EndFade( i );
					return;
				}

				//フェードインフェードアウトでping計算を変更
				if(sFadeData[i].isFadeType)
				{
					//　フェードイン
					percent = 1f * (ElapsedTime / sFadeData[i].FadeTime);
				}
				else
				{
					// フェードアウト
					percent = 1f * (ElapsedTime / sFadeData[i].FadeTime);
					percent = 1f - percent ;
				}

				//実値代入
				oRenderPlane[sFadeData[i].FadeUseCamera].renderer.material.color = new Color(1,1,1,percent);
			}
		}
	}

	//フェード終了時の処理群
	private void EndFade(int use)
	{
		if(sFadeData[use].isFadeType)
		{
			//フェードイン設定なら
			SetRenderAlpha( use , 1f);
		}
		else
		{
			//フェードアウト設定なら
			SetDisp(sFadeData[use].iCharaUseStorage,false);
			SetRenderAlpha( use , 1f);

			//--ここからストレート飛ばし組み込み部分--//
			SetActiveRender(use,false);
			//--ここまでストレート飛ばし組み込み部分--//
		}

		sFadeData[use].isFade = false ;
		sFadeData[use].isFadeEnd = true;
		sFadeData[use].iCharaUseStorage = -1;
		sFadeData[use].isFadeType = true ;
		sFadeData[use].FadeTime = 0f;
		sFadeData[use].FadeTimeAll = 0f;
		sFadeData[use].FadeUseCamera = -1;
	}


	//フェード処理起動
	public bool SetFade( bool type , float time , int use , int target )
	{
		//カメラ制御の範囲を超えた場合
		if(use < 0 || use >= oRenderPlane.Length)
		{
			return false;
		}
		//生存キャラ数を超える場合
		if(target >= CharaList.Length || target < 0)
		{
			return false;
		}
		//RenderTexture使用のPlaneが未設計の場合
		if(oRenderPlane[use] == null)
		{
			return false;
		}
		//RenderTexture使用のCameraが存在しない場合
		if(oCamera[use] == null)
		{
			return false;
		}

		if(sFadeData[use].isFade)
		{
			//フェード中の場合
			//フェードキャンセル処理
			//-- 即時確定させる

			EndFade( use );
		}

		//情報登録（）
		sFadeData[use].iCharaUseStorage = target;
		sFadeData[use].FadeUseCamera = use;
		sFadeData[use].isFade = true;
		sFadeData[use].isFadeType = type;
		sFadeData[use].FadeTime = time ;
		sFadeData[use].FadeTimeAll = Time.time ;

		//キャラデータフラグテスト
		SetDisp(target, true);

		//まとめたデータから。
		if(type)
		{
			SetRenderAlpha( use , 0f );
		}
		else
		{
			SetRenderAlpha( use , 1f );
		}
		return true;
	}

	/// <summary>
	/// Tint stays white and only alpha changes; out-of-range or unassigned planes are ignored.
	/// </summary>
	public void SetRenderAlpha(int use , float alpha)
	{
		if(use >= 0 && use < oRenderPlane.Length && oRenderPlane[ use ] != null)
		{
			oRenderPlane[use].renderer.material.color = new Color( 1, 1, 1, alpha);
		}
	}

	/// <summary>
	/// Plane and camera are switched together and only when both are assigned, so -1 or a missing
	/// camera does nothing.
	/// </summary>
	public void SetActiveRender( int use , bool flag )
	{
		if(use >= 0 && use < oRenderPlane.Length && oRenderPlane[ use ] != null && oCamera[ use ] != null)
		{
			oRenderPlane[use].SetActive(flag);
			oCamera[use].SetActive(flag);
		}
	}
	//--ここからストレート飛ばし組み込み部分--//
	//	データ再設定（登録）
	public void Reload( int target , CharacterSaveManager.CharaSaveData data )
	{
		Load_L2D(target,data.name,data.cos);

		//モーション適用
		if(data.motion != -1)
		{
			SetMotion_L2D(target , data.motion);
		}

		//表情を適用
		LAppModel model =CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetModel() ;
		if(model != null)
		{
			if(data.face != null && data.face.Length > 0 )
			{
				CharaList[target].Face = data.face;
				// A time of 0 makes the saved expression appear at once.
				model.SetExpression( data.face , 0);
			}
		}
		//状態有無を適用
		SetDisp(target , data.disp);

		//キャラコントローラ適用
		LAppModelProxy controller = CharaList[target].CharaObj.GetComponent<LAppModelProxy>();

		if(controller != null)
		{
			//大きさ
			controller.SetScale(data.scale);

			//頬染め変更
			controller.SetCheek(true,data.cheek);

			//土台座標変更
			controller.SetBasePosition( data.base_position );

			//描画キャラ座標
			controller.SetPosition( data.local_position );

		}
		//カメラ座標
		if(data.disp)
		{
			// UsePlane was set by the SetDisp call above.
			oRenderPlane[ CharaList[target].UsePlane ].transform.position = data.render_position;
		}

	}
	//	データ再設定
	public void GetData(int target)
	{
		CharacterSaveManager.CharaSaveData data = new CharacterSaveManager.CharaSaveData(false);

		if(!CharaList[target].IsUsed)
		{
			//使用していない状態？
			SaveData.Add(data);
			return ; //処理を終了
		}

		if(CharaList[target].CharaObj == null)
		{
			//使用していない状態？（キャラオブジェクトが実態を持っていない）
			SaveData.Add(data);
			return ; //処理を終了
		}

		//基本系形状保存
		data.use 		= true;
		data.name		= CharaList[target].CharId;
		data.cos 		= CharaList[target].CosNo;
		data.motion		= CharaList[target].MotNo;
		data.face		= CharaList[target].Face;

		//UesPlaneLV
		if(CharaList[target].UsePlane != -1)
		{
			// Displayed state is taken from holding a plane, not from the model's visible flag.
			data.disp		= true;
		}
		data.local_position	= CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetPosition();

		if (CharaList[target].UsePlane != -1)
		{
			//使用されたプレーンがある状態の場合

			//キャラ土台座標を取得する
			data.base_position	= CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetBasePosition();

			//キャラクタの描画座標から、土台との距離を計算した座標値を設定
			data.local_position = data.local_position - data.base_position;

			//該当プレーンの座標を取得
			data.render_position= oRenderPlane[CharaList[target].UsePlane].transform.position;
		}
		else
		{
			//使用プレーンがない状態であったとき

			//キャラ土台座標を取得する
			data.base_position	= CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetBasePosition();

			//描画座標は現在正確ではない
			data.local_position = data.local_position - data.base_position;
			data.render_position= Vector3.zero ;
		}
		data.scale = CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetScale();
		data.cheek = CharaList[target].CharaObj.GetComponent<LAppModelProxy>().GetModel().getLive2DModel().getParamFloat("PARAM_CHEEK");

		//データ格納
		SaveData.Add(data);
	}


	//セーブデータの送信
	//セーブを統括する管理者に分類したほうが良いが
	//ダミーデータを外部補完するので現在の方法が適用される。
	public void PlayDataSave()
	{
		// Starts a fresh list so old records are not kept.
		SaveData = new List<CharacterSaveManager.CharaSaveData>();

		for( int i = 0 ; i < CharIndex ; ++i )
		{
			GetData(i);
		}
	}

	/// <summary>
	/// Snapshots the current slots before handing them to CharacterSaveManager for writing.
	/// </summary>
	public void WriteSaveData(System.IO.BinaryWriter writer)
	{
		PlayDataSave(  );
		mCharacterSaveManager.WriteSaveData( writer , SaveData );
	}

	//元になったキャラクターの復元を行う
	public void PlayDataLoad()
	{
		for( int i = 0 ; i < SaveData.Count ; ++i )
		{
			if(SaveData[i].use)
			{
				Reload(i,SaveData[i]);
			}
		}
	}

	/// <summary>
	/// Replaces SaveData only; no model is rebuilt until PlayDataLoad.
	/// </summary>
	public void ReadSaveData(System.IO.BinaryReader reader)
	{
		mCharacterSaveManager.ReadSaveData( reader , out SaveData ) ;
	}

	//--ここまでストレート飛ばし組み込み部分--//
	private List<CharacterSaveManager.CharaSaveData> SaveData ;

	/// <summary>
	/// Taken from the same GameObject in Init.
	/// </summary>
	private CharacterSaveManager mCharacterSaveManager;
	private GameObject live2dprefab ;

	//タッチした部位 (サーバーのリアクションの type と同じ番号: 3 頭 .. 7 腕)
	public enum Pos {
		HEAD = 3,
		/// <summary>
		/// Implicit values continue from HEAD: FACE 4, STOMACH 5, FOOT 6, HAND 7.
		/// </summary>
		FACE,
		STOMACH,
		FOOT,
		HAND,
	}
}
