/*
 * Plays a staff roll from data files. LoadStaffRollData reads one CSV chosen by ScrollScriptKind
 * and a shared credit text through this object's ResourceLoadForWWWScript, configures the credit
 * label's TweenPosition and spawns one StaffRollScript image per image row. PlayStaffRoll waits
 * for that load, waits the CSV delay, fades the screen out through the Utage engine, then shows
 * the credits and starts each image's fade. Update ends the roll once the credit tween and every
 * image fade have stopped; DestroyStaffRollResource removes the images so another load can run.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;
using UnityEngine;


namespace GameManager
{
	/// <summary>
	/// スタッフロール管理
	/// </summary>
	public class StaffRollManagerScript : SingletonMonoBehaviourScript<StaffRollManagerScript>
	{
		/// <summary>
		/// スクロールするCSVスクリプトのファイル
		/// </summary>
		public static readonly string[] STAFF_ROLL_CSV_FILE_NAME = new string[]{ 
			"Resources/script/StaffRoll/StaffRollEditHaruka.csv"
			,"Resources/script/StaffRoll/StaffRollEditMiyu.csv"
			,"Resources/script/StaffRoll/StaffRollEditSakumi.csv"
			,"Resources/script/StaffRoll/StaffRollEditHibiki.csv"
			,"Resources/script/StaffRoll/StaffRollEditKyoko.csv"
		};

		/// <summary>
		/// スクロールするスクリプトデータの種類
		/// </summary>
		public enum ScrollScriptKind{
			/// <summary>
			/// Used as the index into STAFF_ROLL_CSV_FILE_NAME, so these five values must keep the
			/// array's order.
			/// </summary>
			遙香
			,美夢
			,咲美
			,響
			,恭子
		}

		/// <summary>
		/// スタッフロールの再生状態
		/// </summary>
		public enum StaffRollPlayState
		{
			/// <summary>
			/// Moves None, PlayWait, Play, PlayEnd, then back to None once EndStaffRoll starts.
			/// </summary>
			None,
			Play,
			PlayWait,
			PlayEnd
		}
		
		private const float SECOND_BASE_TIME = 60f;
		private const string PREFIX__LOCAL_PATH = "file://";
		private const string CSV_STAFF_ROLL_STRING_PATH =  "Resources/script/StaffRoll/StaffRollCredit.txt";
		/// <summary>
		/// Column indexes in CSV row 4, the credit tween settings.
		/// </summary>
		private const int INDEX_STAFF_ROLL_ALL_PLAY_TIME = 0;
		private const int INDEX_STAFF_ROLLPLAY_WAIT_TIME = 1;
		private const int INDEX_STAFF_ROLL_POS_X = 2;
		private const int INDEX_STAFF_ROLL_FONT_SIZE = 3;
		/// <summary>
		/// One-based CSV row numbers of header lines that are skipped.
		/// </summary>
		private const int PARAM_HEADER_PLAY_WAIT_TIME = 1;
		private const int PARAM_HEADER_NO_STAFF_CREDIT = 3;
		private const int PARAM_HEADER_NO_CG = 5;
		private const int PARAM_HEADER_NO_STAFF_ROLL_STRING = 1;

		private readonly Vector3 STAFF_CREDIT_FROM_POS = new Vector3(0,-323,0);
		private readonly Vector3 SCREEN_DESIGN_SIZE = new Vector3 (0, 640, 0);
		private readonly Vector3 CREATE_TEXTURE_ROLL_POS = new Vector3(0,0,0);
		[SerializeField]
		private GameObject staffCredit;
		[SerializeField]
		private GameObject prefabTextureStaffRoll;
		[SerializeField]
		private GameObject bgSprite;
		[SerializeField]
		private GameObject bgStaffRollTapArea;
		[SerializeField]
		private Utage.AdvEngine engine;
		private TweenPosition tweenPositionStaffCredit;
		private StaffRollPlayState staffRollPlayState;
		/// <summary>
		/// Only DestroyStaffRollResource returns this to None, which LoadStaffRollData requires.
		/// </summary>
		private LoadState loadState;
		private bool isPlayState;
		private UILabel uiLabelCredit;
		private List<GameObject> listStaffRollObj = new List<GameObject>();
		private float playWaitTime;
		/// <summary>
		/// Used as the screen fade-out duration in StartFade; read from CSV row 2, column 1.
		/// </summary>
		private float fadeOutTimeStart;
		private float FADE_OUT_TIME_END = 1;
		
		/// <summary>
		/// Both fades are started by name via StartCoroutine(string), so renaming these methods
		/// breaks the lookup without a compile error.
		/// </summary>
		IEnumerator StartFade()
		{
			engine.TransitionManager.FadeOut(fadeOutTimeStart, Color.black);
			while (engine.TransitionManager.IsWait) yield return 0;
		}
		IEnumerator EndFade()
		{
			engine.TransitionManager.FadeIn(FADE_OUT_TIME_END, Color.black);
			while (engine.TransitionManager.IsWait) yield return 0;
		}

		/// <summary>
		/// スタッフロールのパラメータ初期化
		/// </summary>
		private void initStaffRollParam()
		{
			uiLabelCredit = staffCredit.GetComponent<UILabel>();
			tweenPositionStaffCredit = staffCredit.GetComponent<TweenPosition>();
		}
		
		private void Start()
		{
			initStaffRollParam();
			
		}
		
		private void Update()
		{
			// EndStaffRoll sets the state to None at once, so this fires once per finished roll.
			if(CheckPlayStarffRollState() == StaffRollPlayState.PlayEnd) 
			{
				StopEndingStaffRoll();
			}
			
		}
		
		/// <summary>
		/// ストッフロールの状態をリセットする
		/// </summary>
		private void ResetStaffRollState()
		{
			bgSprite.SetActive(false);
			staffCredit.SetActive(false);
			tweenPositionStaffCredit.ResetToBeginning();
			foreach(var obj in listStaffRollObj){
				obj.GetComponent<StaffRollScript>().StartFade();
			}
		}
		
		/// <summary>
		/// ストッフロール用のCSVファイルからの情報を取得する
		/// </summary>
		/// <returns></returns>
		/// <param name="textFileName">スクリプトファイル名</param>
		private IEnumerator LoadStaffRollScript(string textFileName)
		{
			string txtBuffer = string.Empty;
			StringReader txtReader = null;

			string tmpPath = null;
			// Requires a ResourceLoadForWWWScript on this GameObject; both files load through it
			// in turn.
			ResourceLoadForWWWScript resourceLoadForWWWScript = this.gameObject.GetComponent<ResourceLoadForWWWScript>();
			
			//スクロールするキャラごとに読み込むスクリプトを分けている
			tmpPath = "/" + textFileName;
			resourceLoadForWWWScript.Load(tmpPath);
			//データ取得待機
			while (resourceLoadForWWWScript.IsAccess)
				yield return 0;
			
			//CSVのテキストファイル内容を改行ごとに配列のデータとして取得
			txtReader = new StringReader(resourceLoadForWWWScript.GetText());
			
			//テキストフォーマットに沿って文字列パラメータを初期化
			int rowNo = 0;
			while((txtBuffer = txtReader.ReadLine()) != null)
			{
				++rowNo;

				// Rows 1, 3 and 5 are headers, row 2 holds the play wait and fade times, row 4 the
				// credit tween, and each row from 6 on one image.
				if ( rowNo == PARAM_HEADER_PLAY_WAIT_TIME || rowNo == PARAM_HEADER_NO_STAFF_CREDIT || rowNo == PARAM_HEADER_NO_CG)
				{
					//処理なし
				}
				else if ( rowNo > PARAM_HEADER_NO_CG)
				{	//画像部分のCSVのテキストファイル内容を初期化
					//ストッフロールにて上げる画像を作成しリストに追加する			
					GameObject objTextureStaff = (GameObject)Instantiate(prefabTextureStaffRoll, CREATE_TEXTURE_ROLL_POS, Quaternion.identity);		//生成
					// Images accumulate here until DestroyStaffRollResource; each row is parsed by
					// StaffRollScript.SetRollState.
					listStaffRollObj.Add(objTextureStaff);													//リストに追加
					objTextureStaff.transform.parent = this.gameObject.transform;							//親にセット
					objTextureStaff.transform.localScale = Vector3.one;										//１倍にスケール固定
					objTextureStaff.GetComponent<StaffRollScript>().SetRollState(txtBuffer);				//パラメータをセット
				}
				else if (rowNo > PARAM_HEADER_NO_STAFF_CREDIT)
				{	//クレジットのTweenのパラメータの初期化
					string[] staffCreditParams = txtBuffer.Split(',');
					
					// Parse throws on malformed text and fewer than four columns throw on
					// indexing, either way ending the load before loadState reaches Complete.
					tweenPositionStaffCredit.duration = float.Parse(staffCreditParams[INDEX_STAFF_ROLL_ALL_PLAY_TIME]);
					tweenPositionStaffCredit.delay = float.Parse(staffCreditParams[INDEX_STAFF_ROLLPLAY_WAIT_TIME]);
					tweenPositionStaffCredit.from.x = float.Parse(staffCreditParams[INDEX_STAFF_ROLL_POS_X]);
					// from.x and to.x get the same value, so the credit only moves vertically.
					tweenPositionStaffCredit.to.x = float.Parse(staffCreditParams[INDEX_STAFF_ROLL_POS_X]);
					uiLabelCredit.fontSize = int.Parse(staffCreditParams[INDEX_STAFF_ROLL_FONT_SIZE]);
					
				}
				else if (rowNo > PARAM_HEADER_PLAY_WAIT_TIME)
				{	//開始から終了までの時間、フェードインを開始する時間の初期化
					string[] staffCreditParams = txtBuffer.Split(',');
					
					playWaitTime = float.Parse(staffCreditParams[0]);
					fadeOutTimeStart = float.Parse(staffCreditParams[1]);
				}
			}
			
			//クレジットテキストの取得
			tmpPath = "/" + CSV_STAFF_ROLL_STRING_PATH;
			resourceLoadForWWWScript.Load(tmpPath);
			
			//データ取得待機
			while (resourceLoadForWWWScript.IsAccess)
				yield return 0;
			
			//クレジットテキストのパラメータ初期化
			uiLabelCredit.text = resourceLoadForWWWScript.GetText();
			tweenPositionStaffCredit.from.y = STAFF_CREDIT_FROM_POS.y;
			// The credit rises by its own height plus 640. Example: label height 2000 gives from.y
			// -323 and to.y -323 + 2640 = 2317.
			tweenPositionStaffCredit.to = tweenPositionStaffCredit.from + new Vector3(0, uiLabelCredit.height + SCREEN_DESIGN_SIZE.y);
			
			loadState = LoadState.Complete;
		}
		
		/// <summary>
		/// スタッフロールスタート
		/// </summary>
		public void PlayStaffRoll()
		{
			if( !isPlayState )
			{
				StartCoroutine(PlayStaffRollCoroutine());
			}
		}
		
		/// <summary>
		/// スタッフロール再生のコルーチン
		/// </summary>
		private IEnumerator PlayStaffRollCoroutine()
		{
			staffRollPlayState = StaffRollPlayState.PlayWait;
			isPlayState = true;
			// Checked once per second, so playback can start up to a second after loading; without
			// a load it waits indefinitely.
			while ( loadState != LoadState.Complete)
				yield return new WaitForSeconds(1f);
			
			yield return new WaitForSeconds(playWaitTime);
			yield return StartCoroutine( "StartFade" );
			while (engine.TransitionManager.IsWait) yield return 0;
			
			bgStaffRollTapArea.SetActive(true);
			bgSprite.SetActive(true);
			staffCredit.SetActive(true);
			tweenPositionStaffCredit.enabled = true;
			tweenPositionStaffCredit.ResetToBeginning();
			tweenPositionStaffCredit.Play(true);
			
			foreach(var objTex in listStaffRollObj){
				objTex.SetActive(true);
				objTex.GetComponent<StaffRollScript>().StartFade();
			}
			// Only from here does CheckPlayStarffRollState test whether the tweens have finished.
			staffRollPlayState = StaffRollPlayState.Play;
			
		}
		
		/// <summary>
		/// スタッフロールの終了
		/// </summary>
		public void StopEndingStaffRoll()
		{
			StartCoroutine(EndStaffRoll());
		}

		private IEnumerator EndStaffRoll()
		{
			staffRollPlayState = StaffRollPlayState.None;
			yield return StartCoroutine( "EndFade" );
			while (engine.TransitionManager.IsWait) yield return 0;

			bgStaffRollTapArea.SetActive(false);
			bgSprite.SetActive(false);
			tweenPositionStaffCredit.enabled = false;
			staffCredit.SetActive(false);
			foreach(var objTex in listStaffRollObj){
				// StopFade rewinds and disables both fade tweens before each image is hidden.
				objTex.GetComponent<StaffRollScript>().StopFade();
				objTex.SetActive(false);
			}
			isPlayState = false;
		}

		/// <summary>
		/// スタッフロールが終了状態なのかをチェックする
		/// </summary>
		/// <returns>スタッフロールの再生状態を返す</returns>
		public StaffRollPlayState CheckPlayStarffRollState()
		{
			// Outside Play the stored state is returned unchanged. During Play the roll counts as
			// running while the credit tween or any image's fade tween is enabled, relying on
			// those tweens disabling themselves when done.
			if( isPlayState && staffRollPlayState == StaffRollPlayState.Play )
			{
				bool isPlaying = false;
				isPlaying |= tweenPositionStaffCredit.enabled;
				foreach(var obj in listStaffRollObj)
					isPlaying |= obj.GetComponent<StaffRollScript>().CheckFadeState();
				
				if( !isPlaying )
				{
					staffRollPlayState = StaffRollPlayState.PlayEnd;
				}
			}
			
			return staffRollPlayState;
		}

		public enum LoadState
		{
			None,
			Wait,
			Complete
		}

		/// <summary>
		/// スタッフロールのデータの読み込み
		/// </summary>
		public void LoadStaffRollData( StaffRollManagerScript.ScrollScriptKind scrollScriptKind )
		{
			// Ignored unless loadState is None, so reloading needs DestroyStaffRollResource first.
			if( loadState == LoadState.None)
			{
				loadState = LoadState.Wait;
				staffRollPlayState = StaffRollPlayState.None;
				// Started by name with one argument, the file path picked by the enum value.
				StartCoroutine("LoadStaffRollScript", StaffRollManagerScript.STAFF_ROLL_CSV_FILE_NAME[(int)scrollScriptKind]);
			}
			
		}
		
		/// <summary>
		/// スタッフロールで使用したリソースを削除する
		/// </summary>
		public void DestroyStaffRollResource()
		{
			for(int cnt = 0; cnt < listStaffRollObj.Count; cnt++)
			{
				GameObject obj = listStaffRollObj[cnt];
				Destroy(obj);
			}
			loadState = LoadState.None;
			listStaffRollObj.Clear();
			isPlayState = false;
			staffRollPlayState = StaffRollPlayState.None;
		}
		
		/// <summary>
		/// Ends the roll early through the same path Update takes when it finishes.
		/// </summary>
		public void OnClickTapAreaStopEnding()
		{
			StopEndingStaffRoll();
		}

	}
}
