/*
 * Runs one mini game scene through loading, stage start, pause, clear, game over and continue,
 * driving the other mini game singletons and the server access manager. Start launches Init. On
 * its first run Init sets up parameters, campaign data, UI, stage, characters and music, and on
 * every run it builds the current stage. On a first campaign run it then asks about the campaign
 * item, and otherwise it calls StageStart. Most later steps are callbacks handed to confirmation
 * windows or access coroutines, so window buttons pick the next method. Game state is shared
 * through MinigameParameterManager.StateGame.
 */
using System.Collections;
using UnityEngine;
using GameManager;
using Message;
using SimpleJSON;
using Utage;

namespace MinigameManager
{
	public class MiniGameManager : SingletonMonoBehaviourScript<MiniGameManager>
	{
		public Camera mainCamera;
 
		/// <summary>
		/// Set active to block input while Resume waits out its delay and after GameClear.
		/// WaitResume and NextStage deactivate it again.
		/// </summary>
		public GameObject disableButtonArea;//ポーズ以外でのゲーム停止等を行うエリア

		/// <summary>
		/// False until Init has finished its first run and true from then on. Init uses it to run
		/// the one-time setup once, so the later Init calls made by NextStage skip that setup.
		/// </summary>
		private bool isFirstStart = false;

		/// <summary>
		/// True from DisplayStart until StartGame, which is while the start countdown is shown.
		/// WaitResume reads it to return to the Start state instead of Play after a pause.
		/// </summary>
		private bool isStart = false;
		/// <summary>
		/// Set by GameOver and cleared by every Init. It only chooses which sound
		/// ReturnAreaSelectScene plays.
		/// </summary>
		private bool isGameover = false;

		/// <summary>
		/// Points read for the current character in CheckContinueWindow and compared with the bet
		/// point in ContinueWindow. Init resets it to 0.
		/// </summary>
		private int runPoint = 0;
		/// <summary>
		/// Taken from params1 of the itm_a006 entry in the item list and shown by ResultUseTicket.
		/// It stays 0 when no such entry exists.
		/// </summary>
		private int ticketPlusPointSilver = 0;

		/// <summary>
		/// Write-only. When set to true, the next StageStart plays the cancel sound once and clears
		/// the flag.
		/// </summary>
		public bool IsUseCampaignItem{set{ isUseCampaignItem = value;}}

		#region//ゲーム開始
		/// <summary>
		/// Index into both BGMResourcePath and BGM_No, chosen in GetAssetFile. It stays 0 for a
		/// character that the switch does not list.
		/// </summary>
		private int bgmNo = 0;
		/// <summary>
		/// Music loaded by GetAssetFile. While it is null, PlayCharacterBGM falls back to PlayBGM
		/// with bgmNo.
		/// </summary>
		private AssetFile assetFile;
		private bool isUseCampaignItem = false;
		/// <summary>
		/// Set by the first normal-mode StageStart, so StartAccess is requested once per instance
		/// of this component. Later normal stages go straight to DisplayStart.
		/// </summary>
		private bool runAccessFlag = false;

		// Use this for initialization
		private void Start()
		{
			//ゲームスタート時にBGMを停止して再生する(本来ならSoundmanager.Initで行う）
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm);

			// Reset here so that Init runs its first-run setup and StageStart sees no item choice
			// left over.
			isFirstStart = false;
			isUseCampaignItem = false;

			StartCoroutine(Init());
		}

		private void GetAssetFile()
		{
			// The stored character value is cast to Character and mapped to a music index from 1
			// to 5. For example, Miyu gives 2, so BGMResourcePath[2] is loaded.
			Character character = (Character)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
			switch(character){
			case Character.Haruka:
				bgmNo = 1;
				break;
			case Character.Miyu:
				bgmNo = 2;
				break;
			case Character.Sakumi:
				bgmNo = 3;
				break;
			case Character.Hibiki:
				bgmNo = 4;
				break;
			case Character.Kyoko:
				bgmNo = 5;
				break;
			}
			// The load is requested once, on the first Init. Later stages reuse the same
			// assetFile.
			assetFile = AssetFileManager.Load(defineManagerScript.BGMResourcePath[bgmNo],SoundManager.GetInstance());

		}

		public IEnumerator Init()
		{

			// Polls once per frame until the player parameters exist, because everything below
			// reads them.
			while(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters == null){
				yield return 0;
			}

			// One-time setup, done only before isFirstStart has been set at the end of the first
			// run.
			if (!isFirstStart) {

				//MinigameParameterManagerの初期化
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.FirstStart();

				//キャンペーンパラメーターの設定
				if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCampaign){
					JSONObject json = null;
					// The loader is added as a temporary component. It is polled until IsAccess
					// turns false, its text is parsed as JSON, and then the component is
					// destroyed.
					ResourceLoadForWWWScript resourceLoadForWWW = gameObject.AddComponent<ResourceLoadForWWWScript>();
					resourceLoadForWWW.Load("/Resources/data/CampaignMinigameData.json", GameManager.ResourceLoadForWWWScript.LoadType.Local);

					while(resourceLoadForWWW.IsAccess){
						yield return 0;
					}
					json = new JSONObject(resourceLoadForWWW.GetJsonText());	
					Destroy(resourceLoadForWWW);
					// Campaign values are applied before CampaignInitAccess starts. The coroutine
					// waits for that access to finish before it continues with the UI and stage
					// setup.
					SetCampaignParam(json);

					yield return StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.CampaignInitAccess());

				}
				else{
					// Normal mode starts from the player's saved stage count. Campaign mode leaves
					// StageNum unchanged here.
					SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameStageCount;
				}
				
				//MinigameUIManagerの初期化
				SingletonMonoBehaviourScript<MinigameUIManager>.instance.FirstStart();

				//MinigameStageManagerの初期化
				yield return StartCoroutine(SingletonMonoBehaviourScript<MinigameStageManager>.instance.FirstStart());

				//MinigameCharacterManagerの初期化
				SingletonMonoBehaviourScript<MinigameCharacterManager>.instance.FirstStart();

				GetAssetFile();

				// Area data is read once per scene, while stage data below is read on every Init.
				SingletonMonoBehaviourScript<MinigameStageManager>.instance.ReadAreaData (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectArea);
			}

			// Runs on every Init, including those started by NextStage after it has incremented
			// StageNum, so each stage is rebuilt from this point.
			SingletonMonoBehaviourScript<MinigameStageManager>.instance.ReadStageData (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum);

			SingletonMonoBehaviourScript<MinigameObjectManager>.instance.SetBackground ();

			// Clearing iTween's global tween list drops tweens left over from the previous stage
			// before the new stage objects are created.
			iTween.tweens.Clear ();

			SingletonMonoBehaviourScript<MinigameObjectManager>.instance.CreateStartStageData ();

			SingletonMonoBehaviourScript<MinigameCharacterManager>.instance.Init ();

			// Per-stage flags are reset on every run, so a continued or next stage starts without
			// countdown or game-over state.
			isStart = false;
			isGameover = false;
			runPoint = 0;
			
			//メモリ解放
			System.GC.Collect();

			// Live play runs at 60 frames per second. Pause, clear, game over and app suspension
			// lower this to 30.
			Application.targetFrameRate = 60;
			SingletonMonoBehaviourScript<ScreenFadeManagerScript>.instance.FadeIn ();

			

			// Only the first run of a campaign offers the campaign item. Later runs, and every
			// normal-mode run, go straight to StageStart.
			if (!isFirstStart) {
				if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCampaign){
				CheckUseCampaignItem();
				}
				else{
					StageStart();
				}
			}
			else{
				StageStart();
			}

			// Marked only after the rest of Init has run, so the checks above still see the
			// first-run value.
			if (!isFirstStart) {
				isFirstStart = true;
			}
		}

		//キャンペーンパラメーターの設定
		private void SetCampaignParam(JSONObject json){
			// A null document leaves every campaign parameter as it was.
			if (json != null) {
				JSONObject array = json.GetField("list");

				for(int i=0;i<array.Count;i++){
					string key = array[i].GetField("CampaignKey").str;
					// The first entry whose CampaignKey matches wins, and the loop then breaks.
					// When no entry matches, nothing is changed.
					if (key == SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignKey){
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignAreaNumber = (int)array[i].GetField("StageArea").n;
						// DefaultLife fills both the current and the maximum love point, so a
						// campaign starts at full life. MinusLifePoint likewise fills both the
						// base and the current rate.
						int lovePoint = (int)array[i].GetField("DefaultLife").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.LovePoint = lovePoint;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.MaxLovePoint = lovePoint;
						float minusLovePoint = (float)array[i].GetField("MinusLifePoint").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.MinusLovePointBase = minusLovePoint;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.MinusLovePoint = minusLovePoint;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.FavoriteItemScore = (int)array[i].GetField("FavoriteItemScore").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.NormalItemScore = (int)array[i].GetField("NormalItemScore").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CoinScore = (int)array[i].GetField("CoinScore").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignItemPlusLife = (int)array[i].GetField("CampaignItemPlusLife").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.FavoriteItemHealLife = (int)array[i].GetField("FavoriteItemHealLife").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CloudDamge = (int)array[i].GetField("CloudDamge").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CarDamge = (int)array[i].GetField("CarDamge").n;
						SingletonMonoBehaviourScript<MinigameParameterManager>.instance.DangerLovePoint = (int)array[i].GetField("DangerLifePoint").n;
						break;
					}
				}
			}


		}

		public void CheckUseCampaignItem(){
			// The campaign item is looked up by the key held in MinigameParameterManager.
			stItemsParameters itemParam = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignItemKey);
			// Only a positive count opens the prompt. A missing item or a count of 0 starts the
			// stage at once.
			if (itemParam != null && itemParam.Num > 0) {
				SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Confirmation],1);

				string messeageText = string.Format("{0}を使用しますか？\n残り：{1}個",itemParam.ItemName,itemParam.Num);
				// Yes runs UseItem and No runs StageStart. The message shows the item name and the
				// remaining count.
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenYesNotCloseWindow(messeageText,new EventDelegate.Callback(UseItem),new EventDelegate.Callback(StageStart));
			}
			else{
				StageStart();
			}
		}

		public void UseItem(){
			// Only starts the item-use request and returns. This method itself does not start the
			// stage.
			StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.UseItemAccess());
		}

		public void StageStart(){
			// The flag is consumed here, so the cancel sound plays at most once per item use.
			if (isUseCampaignItem) {
				SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Cancel],1);
				isUseCampaignItem = false;
			}
			// Campaign mode requests a run start on every call, with no once-only guard.
			if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCampaign){
				StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.StartCampaignRunAccess());
			}
			else{
				// The first normal-mode call requests StartAccess. Every later call skips the
				// request and shows the start after a 0.5 second delay.
				if (!runAccessFlag){
					StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.StartAccess());
					runAccessFlag = true;
				}
				else{
					StartCoroutine (DisplayStart (0.5f));
				}

			}

		}

		//ゲームスタート表示
		public IEnumerator DisplayStart(float time)
		{
			// isStart is set before the state becomes Start. A pause during the countdown then
			// resumes into Start instead of Play.
			yield return new WaitForSeconds(time);
			isStart = true;
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Start;
			SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayCountdown();
		}

		//キャラクター別のBGMを再生
		public void PlayCharacterBGM()
		{
			// If the sound engine is not ready yet, playback is deferred to a coroutine that waits
			// for it.
			if(SoundManager.GetInstance().Engine != null){
				if (assetFile != null){
					// The loaded asset file takes priority over the fixed BGM number.
					SoundManager.GetInstance().Play(SoundManager.StreamType.Bgm,assetFile,true,1.0f,false,false);
				}
				else{
				SoundManager.GetInstance().PlayBGM((BGM_No)bgmNo);
				}
			}
			else{
				StartCoroutine(WaitPlayCharacterBGM(bgmNo));
			}
		}

		/// <summary>
		/// The parameter shadows the field, but callers pass the same bgmNo.
		/// </summary>
		private IEnumerator WaitPlayCharacterBGM(int bgmNo){
			while(SoundManager.GetInstance().Engine == null){
				yield return 0;
			}
			if (assetFile != null){
				SoundManager.GetInstance().Play(SoundManager.StreamType.Bgm,assetFile,true,1.0f,false,false);
			}
			else{
				SoundManager.GetInstance().PlayBGM((BGM_No)bgmNo);
			}
		}
		#endregion//ゲーム開始


		/// <summary>
		/// Ends the countdown phase, so a later Resume returns to Play.
		/// </summary>
		public void StartGame()
		{
			isStart = false;
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Play;
		}

		// Update is called once per frame
		private void Update()
		{
		}

		#region//ポーズ
		//ポーズ処理
		public void Pause()
		{
			// Pausing again, or after clear or game over, is ignored, so no second pause window
			// opens over those states.
			if(SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame==GameState.Pause  ||
			   SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame==GameState.Clear  ||
			   SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame==GameState.GameOver){
				return;
			}
			Application.targetFrameRate = 30;
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Pause],1);
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Pause;
			// iTween is paused globally. WaitResume resumes it after its delay.
			iTween.Pause();

			// In a campaign the pause window's second button leads to character select. In normal
			// mode it leads to the stage select scene.
			if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.IsCampaign){
			SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenPauseWindow("ゲームを再開しますか？",new EventDelegate.Callback(Resume),new EventDelegate.Callback(ReturnCharacterSelectScene));
			}
			else
			{
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenPauseWindow("ゲームを再開しますか？",new EventDelegate.Callback(Resume),new EventDelegate.Callback(ReturnAreaSelectScene));
			}
		}

		public void ReturnCharacterSelectScene(){
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm);
			//ポーズボタンのキャンセル音を鳴らし直す
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Cancel],1);
			SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameCharacterSelect.ToString());
		}

		//ゲーム再開
		public void Resume()
		{
			// Resume does nothing once the stage is cleared or over, so a late callback cannot put
			// a finished game back into play.
			if(SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame==GameState.Clear ||
			   SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame==GameState.GameOver){
				return;
			}
			Application.targetFrameRate = 60;

			//確認ウィンドウが開いていたら
			if(SingletonMonoBehaviourScript<MinigameWindowManager>.instance.minigameWindow.gameObject.activeSelf){
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.CloseYesNotCloseWindow();
			}

			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Cancel],1);

			// Input is blocked for the 1 second wait, and WaitResume clears the block.
			disableButtonArea.SetActive(true);

			StartCoroutine(WaitResume(1.0f));
		}

		IEnumerator WaitResume(float time){
			yield return new WaitForSeconds(time);
			//ゲームスタート表示されている最中は表示を再開
			if(!isStart){
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Play;
			}
			else{
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Start;
			}
			// iTween resumes only after StateGame is restored, then input is unblocked.
			iTween.Resume();

			disableButtonArea.SetActive(false);
		}
		#endregion//ポーズ

		//ゲームクリア
		public void GameClear()
		{
			// The stage is frozen in the Clear state with input blocked. CheckClearWindow decides
			// what comes next.
			Application.targetFrameRate = 30;
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Clear;
			disableButtonArea.SetActive(true);
		}

		public void CheckClearWindow(){
			if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Normal){
				// Reaching MaxAreaNum ends the run and goes straight to the score count, with no
				// next-stage prompt.
				if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum == SingletonMonoBehaviourScript<MinigameParameterManager>.instance.MaxAreaNum){
					SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayCountScore();
				}
				else{
					SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Confirmation],1);
					int suggestLoveLevel = 0;
					// The suggested level depends on the next stage number. StageNum 1 gives case
					// 2, which is 6, and StageNum 4 gives case 5, which is 20. Any other value
					// leaves 0.
					switch (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum + 1){
					case 2:
						suggestLoveLevel = 6;
						break;
					case 3:
						suggestLoveLevel = 10;
						break;
					case 4:
						suggestLoveLevel = 18;
						break;
					case 5:
						suggestLoveLevel = 20;
						break;
					}
					string messeageText = string.Empty;
					if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum + 1 != 5){
						// The full-width spaces push the current level to the right, and the
						// bracketed tags around it are label color markup.
						messeageText = string.Format("次のステージに進みますか？\n推奨好感度Lv：{0}\n\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000[000000]（現在：{1}）[-]",suggestLoveLevel,SingletonMonoBehaviourScript<MinigameParameterManager>.instance.LoveLevel);
					}
					else{
						messeageText = string.Format("次のステージに進みますか？\n推奨好感度Lv：{0}\n\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000[000000]（現在：{1}）[-]",suggestLoveLevel,SingletonMonoBehaviourScript<MinigameParameterManager>.instance.LoveLevel);
					}
					// Yes runs NextStage and No goes to the score count. The lottery item list
					// button is shown together with the window.
					SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenFukubikiWindow(messeageText,new EventDelegate.Callback(NextStage),new EventDelegate.Callback(SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayCountScore));
					SingletonMonoBehaviourScript<MinigameUIManager>.instance.getLotteryItemListButton.SetActive(true);
				}
			}
			else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Campaign){
				// Campaign clears mark success before counting the score. GameOverCampaign sets
				// the same flag to false.
				SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameClearFlag = true;
				SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayCountScore();
			}
		}

		public void PlayLottery(){
			// Plays the lottery animation with the character manager's object passed as the second
			// argument.
			SingletonMonoBehaviourScript<MinigameUIManager>.instance.lottery.PlayAnimation("GetLotteryItem",SingletonMonoBehaviourScript<MinigameCharacterManager>.instance.gameObject);
		}


		public void GetLotteryItemWindow(){
			if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Normal){
				string message = string.Empty;
				
				// Adds one line per reward. For example, two rewards give two lines, each with a
				// name and a count, followed by the closing text.
				for(int num=0; num<SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Count; num++){
					MinigameRewardData rewardData = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList[num];
					string messageTemp = string.Format("「{0}」×{1}\n",rewardData.name,rewardData.num);
					
					message += messageTemp;
				}
				
				// With an empty reward list, the message is only this closing text.
				message += "をゲットしました！！";
				
				// OK moves on to the result scene.
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKWindow(message,new EventDelegate.Callback(SingletonMonoBehaviourScript<MiniGameManager>.instance.ChangeResultScene),MinigameWindow.LabelType.GetItem);
			}
			else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Campaign){
				string message = string.Empty;

				// Uses an exact float comparison with 1.0. The equal-rate text has no placeholder,
				// so Format ignores the rate, while for example a rate of 1.5 fills {0} with 1.5.
				if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate == 1.0f){
					message = "カケラの獲得数は等倍です";
				}
				else{
					message = "カケラの獲得数が{0}倍になりました！！";
				}
				string messeageText = string.Format(message,SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate);
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKWindow(messeageText,new EventDelegate.Callback(SingletonMonoBehaviourScript<MiniGameManager>.instance.ChangeResultScene),MinigameWindow.LabelType.Default);
			}
		}

		//ゲームオーバー
		public void GameOver(){
			Application.targetFrameRate = 30;
			isGameover = true;
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.GameOver;
			if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Normal){
				// The string names a method of this class, and this GameObject is passed alongside
				// it. Normal mode names CheckFukubkiPointAndTicket and campaign mode names
				// OnEventGameOverCampaign, so these strings must stay in step with those method
				// names.
				SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayGameOver("CheckFukubkiPointAndTicket",this.gameObject);
			}
			else if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameMode == MiniGameModeKind.Campaign){
				SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayGameOver("OnEventGameOverCampaign",this.gameObject);
			}
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm,1.0f);
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.character_gameover],1);
		}

		public void CheckFukubkiPointAndTicket(){
			// Starts the points-and-tickets request, whose reply is handled by CheckContinueWindow
			// in this class.
			StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.CheckFukubikiPointAndTicketAccess());
		}


		//キャンペーン限定ミニゲームでゲームオーバーになったらイベントで呼び出される
		public void OnEventGameOverCampaign(){
			StartCoroutine(GameOverCampaign());
		}

		private IEnumerator GameOverCampaign(){
			// The clear flag is set to false before the end-of-run request. The scene changes only
			// after that request's coroutine finishes.
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameClearFlag = false;

			yield return StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.EndCampaignRunAccess());
			ChangeResultScene();
		}

		//コンティニュー
		public void CheckContinueWindow(JSONObject json){
			// Expects rungame_state, item_data_list and item_list fields in the server reply.
			JSONObject run_data = json.GetField("rungame_state");

			// Reset first, so a character that the switch does not list ends up with 0 points.
			runPoint = 0;
			
			// Switches on CheerleadingClubInfoScript.CharacterName, a different enum from the
			// Character cast in GetAssetFile. Each character reads its own point field.
			switch(SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName){
			case CheerleadingClubInfoScript.CharacterName.遙香:
				runPoint = (int)run_data.GetField("hal_run_point").n;
				break;
			case CheerleadingClubInfoScript.CharacterName.美夢:
				runPoint = (int)run_data.GetField("miy_run_point").n;
				break;
			case CheerleadingClubInfoScript.CharacterName.咲美:
				runPoint = (int)run_data.GetField("sak_run_point").n;
				break;
			case CheerleadingClubInfoScript.CharacterName.響:
				runPoint = (int)run_data.GetField("hib_run_point").n;
				break;
			case CheerleadingClubInfoScript.CharacterName.恭子:
				runPoint = (int)run_data.GetField("kyo_run_point").n;
				break;
			}

			string itemNameS = string.Empty;
			string itemDescriptionS = string.Empty;
			int itemNumS = 0;
			
			string itemNameB = string.Empty;
			string itemDescriptionB = string.Empty;
			int itemNumB = 0;
			ticketPlusPointSilver = 0;

			JSONObject item_data_list_array = json.GetField("item_data_list");
			// Names and descriptions come from item_data_list. If a key repeats, the later entry
			// overwrites the earlier one.
			for (int i = 0; i < item_data_list_array.Count; i++)
			{
				JSONObject itemDataObject = item_data_list_array[i];
				if (itemDataObject.GetField("item_key").str == "itm_a007")
				{
					itemNameS =  itemDataObject.GetField("name").str;
					itemDescriptionS =  itemDataObject.GetField("remarks").str;
				}
				if (itemDataObject.GetField("item_key").str == "itm_a006")
				{
					itemNameB =  itemDataObject.GetField("name").str;
					itemDescriptionB =  itemDataObject.GetField("remarks").str;
				}
			}

			JSONObject item_list_array = json.GetField("item_list");
			for (int i = 0; i< item_list_array.Count; i ++)
			{
				JSONObject itemListObject = item_list_array[i];
				if (itemListObject.GetField("item_key").str == "itm_a007")
				{
					// Counts arrive as strings. int.Parse throws FormatException if one is not an
					// integer.
					itemNumS = int.Parse(itemListObject.GetField("num").str);
				}
				if (itemListObject.GetField("item_key").str == "itm_a006")
				{
					itemNumB = int.Parse(itemListObject.GetField("num").str);
					// params1 holds the amount restored by this ticket, which ResultUseTicket
					// reports.
					ticketPlusPointSilver =  int.Parse(itemListObject.GetField("params1").str);
				}
			}

			// The ticket data is handed over before the continue prompt opens, because the ticket
			// window opened from that prompt relies on it.
			SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.SetParameter(itemNameS,itemDescriptionS,itemNumS,itemNameB,itemDescriptionB,itemNumB);

			ContinueWindow();
		}

		//ステージスタート前にコンティニューの確認ウィンドウ表示する
		public void ContinueWindow(){
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Confirmation],1);
			string messeageText = string.Format("コンティニューしますか？\n残り福引ポイント：{0}ポイント\n必要ポイント：{1}",runPoint,SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint);
			// For example, with 30 points against a bet of 50, Yes opens the ticket window. With
			// 50 or more points, Yes continues, and No always returns to stage select.
			if (runPoint >= SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint) {
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenYesNotCloseWindow(messeageText,new EventDelegate.Callback(WaitConfirmationContinue),new EventDelegate.Callback(ReturnAreaSelectScene),false);
			}
			else{
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenYesNotCloseWindow(messeageText,new EventDelegate.Callback(SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.OpenCheckFukubikiTicketWindow),new EventDelegate.Callback(ReturnAreaSelectScene),false);
			}
		}

		public void ResultUseTicket(string ticketKey){
			// Any other key opens no window. For both known keys, OK re-requests the points so the
			// continue prompt can be rebuilt.
			if (ticketKey == "itm_a007"){
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKNotCloseWindow("福引ポイントがMAX回復しました！",new EventDelegate.Callback(CheckFukubkiPointAndTicket));
			}
			else if (ticketKey == "itm_a006"){
				string message = string.Format("福引ポイントが{0}回復しました！",ticketPlusPointSilver.ToString());
				SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKNotCloseWindow(message,new EventDelegate.Callback(CheckFukubkiPointAndTicket));

			}
		}

		public void WaitConfirmationContinue(){
			StartCoroutine(ConfirmationContinue());
		}

		public IEnumerator ConfirmationContinue(){
			// Waits one frame, so the next window opens after the frame in which the Yes callback
			// ran.
			yield return 0;
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Pause],1);
			// OK runs UseRunPoint, which sends the continue request.
			SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKNotCloseWindow("福引ポイントを使いました！\nミニゲームを再開します。",new EventDelegate.Callback(UseRunPoint));
		}

		public void UseRunPoint()
		{
			StartCoroutine(SingletonMonoBehaviourScript<MinigameAccessManager>.instance.ContinueAccess());
		}

		public void PlayContinue(){

			// Restores the live-play frame rate and lets the UI and character resume before the
			// state returns to Play.
			Application.targetFrameRate = 60;
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Pause],1);
			SingletonMonoBehaviourScript<MinigameUIManager>.instance.PlayContinue ();
			SingletonMonoBehaviourScript<MinigameCharacterManager>.instance.PlayContinue ();
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame = GameState.Play;
		}

		//エリア選択シーンへ遷移
		public void ReturnAreaSelectScene(){
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm);
			// After a game over the cancel sound plays. When leaving from the pause window, the
			// pause sound plays instead.
			if (isGameover){
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Cancel],1);
			}
			else{
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Pause],1);
			}
			SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString());
		}

		public void NextStage()
		{
			// The Unity object check is false when the button is unassigned or destroyed, so
			// SetActive is skipped then.
			if (SingletonMonoBehaviourScript<MinigameUIManager>.instance.getLotteryItemListButton){
				SingletonMonoBehaviourScript<MinigameUIManager>.instance.getLotteryItemListButton.SetActive(false);
			}
			//確認ウィンドウ音を鳴らし直す
			SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Pause],1);

			disableButtonArea.SetActive(false);
			// StageNum is incremented before the managers reset and Init runs. Because
			// isFirstStart is already true, Init performs only the per-stage part and then
			// StageStart.
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum++;
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.Init();
			SingletonMonoBehaviourScript<MinigameCharacterManager>.instance.Init();
			SingletonMonoBehaviourScript<MinigameObjectManager>.instance.Init();
			SingletonMonoBehaviourScript<MinigameMoveManager>.instance.Init();
			SingletonMonoBehaviourScript<MinigameUIManager>.instance.Init();
			SingletonMonoBehaviourScript<MinigameEffectManager>.instance.Init();

			StartCoroutine(Init());
		}

		//リザルトシーンへ遷移
		public void ChangeResultScene()
		{
			// After 0.5 seconds, all music and sound effects are stopped before the result scene
			// loads.
			StartCoroutine(WaitChangeResultScene(0.5f));
		}

		private IEnumerator WaitChangeResultScene(float time)
		{
			yield return new WaitForSeconds(time);
			SoundManager.GetInstance().Stop(SoundManager.StreamType.Bgm);
			SoundManager.GetInstance().StopSeAll();

			SceneManagerScript.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameResult.ToString());
		}

		#region//noticeで言われた通りにするために追加
		private void OnApplicationPause(bool pauseStatus) {
			// Unity calls this with true when the app is suspended and with false when it returns.
			if (pauseStatus){
				Application.targetFrameRate = 30;
			}
			else{
					Application.targetFrameRate = 60;
			}
		}
		#endregion//noticeで言われた通りにするために追加

		#region//ミニゲームの速さ変更機能
		public void OnClickHiSpeedButton(){
			// Toggles the speed and refreshes the button. A sound plays only in the Play state, so
			// toggling during pause or the countdown is silent.
			SingletonMonoBehaviourScript<MinigameParameterManager>.instance.ChangeHiSpeed();
			SingletonMonoBehaviourScript<MinigameUIManager>.instance.ChangeHiSpeedButton(SingletonMonoBehaviourScript<MinigameParameterManager>.instance.HiSpeedFlag);

			if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StateGame == GameState.Play){
				if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.HiSpeedFlag){
					SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Speed],1);
				}
				else{
					SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SE_No.Cancel],1);
				}
			}
		}
		#endregion//ミニゲームの速さ変更機能
	}
}
