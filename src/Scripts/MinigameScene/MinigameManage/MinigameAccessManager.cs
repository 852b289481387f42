/*
 * Runs the minigame's server round trips as Unity coroutines. Each public method builds a
 * Hashtable of request parameters from shared singleton state
 * (GameParameterManegerScript.PlayerParameters and MinigameParameterManager) and starts a request
 * through HttpAccessApiManagerScript. It then polls AccessCheck one frame at a time, reads the
 * reply with GetDataToJson, and writes results back into those singletons or passes them to
 * MiniGameManager, MinigameUIManager and the ticket managers. The run code that StartAccess or
 * StartCampaignRunAccess stores in CampaignDataCode is sent back, with a ConvertMD5 suffix, by
 * EndAccess or EndCampaignRunAccess, so a start call must succeed before its matching end call;
 * CampaignInitAccess likewise stores CampaignItemKey for UseItemAccess. On failure most methods
 * wait for the communication error window to close and then change scene, restart themselves or
 * simply return, while BuyAccess reports to FinishBuyError.
 */
using UnityEngine;
using GameManager;
using System.Collections;

namespace MinigameManager
{
    /// <summary>
    /// Holds no fields of its own; every value it sends or receives lives in other singletons, and
    /// the retry paths restart methods with this MonoBehaviour's StartCoroutine, so they stop if
    /// this object is disabled or destroyed.
    /// </summary>
    public class MinigameAccessManager : SingletonMonoBehaviourScript<MinigameAccessManager>
    {
        /// <summary>
        /// Starts a normal run, optionally consuming a stage item first. It sends a start request
        /// and keeps the returned run code for EndAccess. Any failure, in either request, sends the
        /// player back to the stage select scene.
        /// </summary>
        public IEnumerator StartAccess()
        {
            Hashtable param = new Hashtable();
            JSONObject json = null;

            //アイテムがあった場合
            if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum > 1)
            {
                // The item key depends on the stage: the index is StageNum - 2, so StageNum 2
                // selects the first key and StageNum 5 selects the last. StageNum must therefore
                // stay between 2 and 5 whenever this branch runs.
                string[] keyList = new string[]
                {
                        "itm_b011",
                        "itm_b012",
                        "itm_b013",
                        "itm_b014"
                };
                // Worked example: with StageNum 3 the index is 1, so the second key in the list is
                // sent as item_key.
                param.Add("item_key", keyList[SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum - 2]);

                // Waits one frame at a time until AccessCheck returns true before starting the
                // request, so this request does not begin while the HTTP manager is still busy.
                while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
                {
                    yield return 0;
                }
                SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("item/process_item.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

                // The same check is polled after sending; only once it returns true is the reply
                // read.
                while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
                {
                    yield return 0;
                }

                // The item step fails when the reply is null, has no API_STATE, or has an
                // API_STATE other than ErrorCode.OK's name; the null checks come first so the
                // field is never read from a missing object.
                json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

                //エラー判定
                if (json == null || json.GetField("API_STATE") == null || json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    //通信エラーウィンドウが消えるまで待機
                    while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                    {
                        yield return 0;
                    }

                    // A failed item request ends the whole coroutine here, so the start request is
                    // never sent.
                    SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString());
                    yield break;
                }

                // Empties the table so item_key from the item request is not sent again with the
                // start request that reuses param.
                param.Clear();
            }

            //チームが選択されているはず
            int intTeamNum = (int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
            //縦に伸びるキーだったら、該当のチーム名キーを指定する
            string teamKey = defineManagerScript.CharacterKey[intTeamNum];
            // MiniGameCharacterName is cast to int and used as an index into
            // defineManagerScript.CharacterKey, so the selected character must already be set to a
            // value inside that array.
            param.Add("character_key", teamKey);

            // Stage kinds count from zero but the server's area counts from one: a
            // MiniGameStageKind of 0 is sent as "1", and 2 as "3".
            string strStageNo = (((int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind) + 1).ToString();

            param.Add("area", strStageNo);

            // The bet amount is sent as the ticket count to spend on this run.
            param.Add("use_ticket", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint.ToString());

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            // The start request uses the character_key, area and use_ticket built above.
            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("rungame/start_run.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            // Unlike the item step, this check does not test for a missing API_STATE; a null reply
            // or a state other than OK sets the error flag.
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                //ランID取得
                string code = GetFieldSafe(json, "code").str;
                // A reply can report OK and still fail here: an empty or absent code counts as an
                // error. Because GetFieldSafe never returns null, reading .str cannot fail on the
                // returned object.
                if (!string.IsNullOrEmpty(code))
                {
                    // This code is later prefixed to the MD5 suffix in EndAccess, so it must
                    // survive until the run ends.
                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignDataCode = code;

                    //演出再生
                    StartCoroutine(SingletonMonoBehaviourScript<MiniGameManager>.instance.DisplayStart(0.5f));
                }
                else
                {
                    isError = true;
                }
            }
            //エラー処理
            if (isError)
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return 0;
                }

                // Start failures, including a missing code, return the player to the stage select
                // scene after the error window closes.
                SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameStageSelect.ToString());
            }
        }

        /// <summary>
        /// Sends the continue request for the current character, area and bet. On success it tells
        /// MiniGameManager to play the continue. On any failure it waits for the error window to
        /// close and then starts itself again as a new coroutine, repeating as often as the request
        /// keeps failing.
        /// </summary>
        public IEnumerator ContinueAccess()
        {

            Hashtable param = new Hashtable();

            //チームが選択されているはず
            int intTeamNum = (int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
            //縦に伸びるキーだったら、該当のチーム名キーを指定する
            string teamKey = defineManagerScript.CharacterKey[intTeamNum];
            param.Add("character_key", teamKey);

            string strStageNo = (((int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind) + 1).ToString();

            param.Add("area", strStageNo);

            param.Add("use_ticket", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint.ToString());

            // Unlike StartAccess, this does not wait for AccessCheck before sending.
            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("rungame/continue_run.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            // (No comment; line is unnumbered.)
            if (!isError)
            {
                //演出再生
                SingletonMonoBehaviourScript<MiniGameManager>.instance.PlayContinue();

            }
            else    //エラー処理
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return 0;
                }

                //再度通信を行ってみる
                StartCoroutine(ContinueAccess());
            }
        }

        /// <summary>
        /// コンティニュウ前の福引ポイントチケット所持数チェック
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckFukubikiPointAndTicketAccess()
        {
            // Fetches the player's item list, run state and status before a continue, checks that
            // every expected section is present, stores the total coin count, and only then opens
            // the continue window. On error the coroutine restarts itself after the error window
            // closes.
            Hashtable param = new Hashtable();

            // Asks for the item list, run-game state and player status, and sends "0" for item
            // data.
            param.Add("get_itemlist", "1");
            param.Add("get_rungame", "1");
            param.Add("get_itemdata", "0");
            param.Add("get_playerstatus", "1");

            // Unlike most methods here, this uses the HTTPAccessType.CheckLogin request type
            // instead of a script path.
            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.CheckLogin, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }

                // The run-game state must contain all five run-point fields; a missing block or
                // any missing field marks the reply as an error.
                JSONObject rungame_state = json.GetField("rungame_state");

                if (rungame_state != null)
                {
                    JSONObject hal_run_point = rungame_state.GetField("hal_run_point");
                    JSONObject miy_run_point = rungame_state.GetField("miy_run_point");
                    JSONObject sak_run_point = rungame_state.GetField("sak_run_point");
                    JSONObject hib_run_point = rungame_state.GetField("hib_run_point");
                    JSONObject kyo_run_point = rungame_state.GetField("kyo_run_point");

                    if (hal_run_point == null || miy_run_point == null ||
                        sak_run_point == null || hib_run_point == null ||
                        kyo_run_point == null)
                    {
                        isError = true;
                    }
                }
                else
                {
                    isError = true;
                }

                // The reply must also carry item_data_list, even though this method never reads
                // its contents; the whole json is passed to CheckContinueWindow instead.
                JSONObject item_data_list = json.GetField("item_data_list");

                if (item_data_list == null)
                {
                    isError = true;
                }

                JSONObject player_data = json.GetField("playerstatus_data");

                //ゴールドチケット取得
                if (player_data != null)
                {
                    int pay_coin = 0;
                    int free_coin = 0;

                    // int.TryParse writes 0 on failure, so a bad value sets the error flag and
                    // adds nothing. For example, pay_coin "120" and free_coin "30" give GameCoin
                    // 150, while "120" and "x" give 120 with the error flag set.
                    if (!int.TryParse(player_data.GetField("pay_coin").str, out pay_coin))
                    {
                        isError = true;
                    }
                    if (!int.TryParse(player_data.GetField("free_coin").str, out free_coin))
                    {
                        isError = true;
                    }

                    // GameCoin is written even when one of the parses has already marked the reply
                    // as an error.
                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameCoin = pay_coin + free_coin;
                }
                else
                {
                    isError = true;
                }

            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                // CheckContinueWindow receives the whole reply, so it can read the sections
                // validated above.
                SingletonMonoBehaviourScript<MiniGameManager>.instance.CheckContinueWindow(json);
            }
            else    //エラー処理
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return 0;
                }

                // Retry: the check is started again from scratch as a new coroutine after the
                // error window closes.
                StartCoroutine(CheckFukubikiPointAndTicketAccess());
            }
        }

        /// <summary>
        /// Spends the ticket item named by ticketKey for the selected character. On success it
        /// reports the same key to MiniGameManager.ResultUseTicket; on failure it retries with the
        /// same key after the error window closes.
        /// </summary>
        public IEnumerator UseFukubikiTicket(string ticketKey)
        {
            Hashtable param = new Hashtable();
            param.Add("item_key", ticketKey);

            int intTeamNum = (int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
            //縦に伸びるキーだったら、該当のチーム名キーを指定する
            string characterKey = defineManagerScript.CharacterKey[intTeamNum];

            // The character key goes in the generic parameter1 slot of the item request, looked up
            // from MiniGameCharacterName in the same way as in StartAccess.
            param.Add("parameter1", characterKey);

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("item/process_item.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                // ResultUseTicket is called only after an OK reply, so the manager is told about a
                // ticket the server accepted.
                SingletonMonoBehaviourScript<MiniGameManager>.instance.ResultUseTicket(ticketKey);
            }
            else
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return 0;
                }

                StartCoroutine(UseFukubikiTicket(ticketKey));
            }
        }

        /// <summary>
        /// Fetches the per-stage reward lists and opens a reward window for the current stage under
        /// parent. On error it only waits for the error window to close; it neither retries nor
        /// changes scene.
        /// </summary>
        public IEnumerator GetItemListAccess(GameObject parent, GameObject getLotteryItemWindow)
        {
            Hashtable param = new Hashtable();

            // reward_flag "1" asks the start_rungame request for the reward lists read below.
            param.Add("reward_flag", "1");

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("rungame/start_rungame.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }
            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                JSONObject reward_list = json.GetField("reward_list");

                // Each entry's position in reward_list is treated as a stage kind. The loop acts
                // only on the entry whose index equals MiniGameStageKind, so kind 2 uses
                // reward_list[2]; if the list is shorter than the kind, no window opens.
                for (int i = 0; i < reward_list.Count; i++)
                {
                    //該当のステージが一致した場合
                    if ((int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind == i)
                    {
                        if (parent != null)
                        {
                            // NGUITools.AddChild instantiates getLotteryItemWindow under parent; a
                            // null parent skips window creation entirely.
                            GameObject go = NGUITools.AddChild(parent, getLotteryItemWindow);

                            //一時非表示にしているので表示
                            if (!go.activeSelf)
                            {
                                // The prefab can be inactive, so the new instance is activated
                                // before it is initialised.
                                go.SetActive(true);
                            }

                            if (go != null)
                            {
                                // The area label is the StageKind enum name for index i.
                                string area = ((CheerleadingClubInfoScript.StageKind)i).ToString();
                                // The window receives the area name, that stage's reward entry,
                                // and StageNum - 1 as a zero-based stage number (StageNum 1
                                // becomes 0).
                                go.GetComponent<GetLotteryItemListWindow>().Init(area, reward_list[i],
                                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum - 1);

                                // Stops after the first window so only one reward window is
                                // created per call.
                                break;
                            }
                        }

                    }
                }


            }
            else    //エラー処理
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return 0;
                }
            }
        }

        /// <summary>
        /// Reports the end of a normal run: character, area, stage, score and a check code built
        /// from the run code. It fills the reward list, high score flag, present flag and
        /// achievement data from the reply, then opens the lottery screen. On failure it retries
        /// itself after the error window closes.
        /// </summary>
        public IEnumerator EndAccess()
        {
            Hashtable param = new Hashtable();

            //チームが選択されているはず
            int intTeamNum = (int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName;
            //縦に伸びるキーだったら、該当のチーム名キーを指定する
            string teamKey = defineManagerScript.CharacterKey[intTeamNum];
            param.Add("character_key", teamKey);

            // Same one-based area as in StartAccess: kind 0 becomes "1".
            string strStageNo = (((int)SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameStageKind) + 1).ToString();
            param.Add("area", strStageNo);

            //ステージ番号
            strStageNo = (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.StageNum).ToString();
            // The stage is sent as StageNum unchanged, with no offset.
            param.Add("stage", strStageNo);

            //ポイント
            SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore = (long)SingletonMonoBehaviourScript<MinigameParameterManager>.instance.ScorePoint;
            // The score is cast to long, which drops any fractional part (1234.9 becomes 1234). It
            // is stored in MiniGameScore before the request is sent.
            strStageNo = ((long)SingletonMonoBehaviourScript<MinigameParameterManager>.instance.ScorePoint).ToString();
            param.Add("scoa", strStageNo);

            //コード 
            string md5 = ConvertMD5("app_" + SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint.ToString());
            // The code is CampaignDataCode from StartAccess followed by the 32-character MD5 hex
            // of "app_" plus the bet. For example, a bet of 3 hashes "app_3", and that hex is
            // appended to the stored run code.
            param.Add("code", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignDataCode + md5);

            // No AccessCheck wait comes before this send, unlike StartAccess.
            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart("rungame/end_run.php", param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = false;

            if (json != null)
            {
                if (json.GetField("API_STATE").str != ErrorCode.OK.ToString())
                {
                    isError = true;
                }

                //プレゼントが付与されたかどうか
                bool get_present = false;

                //報酬リスト
                JSONObject reward_data = json.GetField("reward_data");
                if (reward_data != null)
                {
                    // The previous reward list is cleared before parsing, so a failed parse can
                    // leave it partly filled.
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Clear();

                    for (int i = 0; i < reward_data.Count; i++)
                    {
                        GameManager.MinigameRewardData data = new GameManager.MinigameRewardData();

                        // A reward without a name ends parsing and marks an error; entries before
                        // it stay in the list.
                        data.name = GetFieldSafe(reward_data[i], "name").str;
                        if (string.IsNullOrEmpty(data.name))
                        {
                            isError = true;
                            break;
                        }

                        // num must parse as an int string; on failure parsing stops and the error
                        // flag is set, so the retry rebuilds the list from the start.
                        if (!int.TryParse(GetFieldSafe(reward_data[i], "num").str, out data.num))
                        {
                            isError = true;
                            break;
                        }

                        // rank is read as a number; no presence check is made, so a missing rank
                        // is not treated as an error.
                        data.rank = (int)GetFieldSafe(reward_data[i], "rank").n;

                        //プレゼントが君に付与されたかどうか
                        if ((int)GetFieldSafe(reward_data[i], "get_flag").n == 1)
                        {
                            // If any reward has get_flag 1, the whole run counts as having granted
                            // a present.
                            get_present = true;
                        }

                        // An entry is added only after its name and num have been checked.
                        SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Add(data);
                    }
                }
                else
                {
                    isError = true;
                }

                //ハイスコアかどうか
                JSONObject high_scoa_flag = json.GetField("high_scoa_flag");

                if (high_scoa_flag != null)
                {
                    // A missing high_scoa_flag is an error, but the reward list and other values
                    // are still written.
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameHighScoreFlag = (int)high_scoa_flag.n;
                }
                else
                {
                    isError = true;
                }

                //プレゼントをもらったかどうか
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetFlag =
                    (get_present) ? 1 : 0;

                //達成状況データ数が取れていなかったら、エラーではなく、取れてないことにしよう
                JSONObject achievement_data = json.GetField("achievement_data");
                // Achievement data is optional: when absent it is set to null instead of failing
                // the request.
                if (achievement_data != null)
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData = achievement_data;
                }
                else
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData = null;
                }
            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                //くじ引き画面を開く
                SingletonMonoBehaviourScript<MinigameUIManager>.instance.lottery.gameObject.SetActive(true);
            }
            //エラー処理
            else
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    // After the error window closes, EndAccess is restarted, which recomputes the
                    // score, code and reward list from current state.
                    yield return 0;
                }

                //失敗したらもう一度
                StartCoroutine(EndAccess());
            }
        }

        /// <summary>
        /// 開催記念ランゲームの初期化用
        /// </summary>
        public IEnumerator CampaignInitAccess()
        {
            // Prepares the campaign run: it sends the campaign key, stores the lottery item key
            // the server returns, and rebuilds the player's item list. Failure shows a network
            // popup and returns to the previous scene.
            Hashtable param = new Hashtable();

            param.Add("campaign_key", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignKey);

            // get_itemlist "1" requests the item_list that is passed to CreateItemList below.
            param.Add("get_itemlist", "1");

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(
                "campaign_gate/start_campaign_rungame.php",
                param,
                HttpAccessApiManagerScript.IndicatorViewType.DEFAULT
                );

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return null;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

            // Starts as an error so that a null reply falls straight to the scene change.
            // API_STATE is not checked here at all.
            bool isError = true;
            if (json != null)
            {
                isError = false;

                //獲得くじ引きアイテムキー
                string itemKey = GetFieldSafe(json, "campaign_item_key").str;
                // Only the campaign item key decides success; an empty key marks an error.
                if (!string.IsNullOrEmpty(itemKey))
                {
                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignItemKey = itemKey;
                }
                else
                {
                    isError = true;
                }

                //所持アイテム情報
                JSONObject item_list = GetFieldSafe(json, "item_list");
                // CreateItemList runs even when the item key was missing; GetFieldSafe hands it an
                // empty JSONObject rather than null if item_list is absent.
                GameParameterManegerScript.instance.CreateItemList(item_list);

                //エラーならポップアップ
                if (isError)
                {
                    // The popup is shown by this method itself, and the loop below waits until the
                    // player presses OK before closing it.
                    SystemWindowManagerScript.instance.OpenWindow("ネットワークエラー", "電波の良い場所で再度お試し下さい");
                    while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK)
                    {
                        yield return 0;
                    }
                    SystemWindowManagerScript.instance.CloseWindow();
                }
            }

            //エラー処理
            if (isError)
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return null;
                }

                // After the popup and any communication error window close, the player returns to
                // the previous scene.
                SceneManagerScript.instance.ChangeBeforeScene();
            }
        }

        /// <summary>
        /// Uses the campaign item whose key CampaignInitAccess stored, then runs
        /// MinigameUIManager.UseCampaignItem. Any failure returns to the previous scene.
        /// </summary>
        public IEnumerator UseItemAccess()
        {
            Hashtable param = new Hashtable();

            // CampaignItemKey must already be set by a successful CampaignInitAccess.
            param.Add("item_key", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignItemKey);

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(
                "item/process_item.php",
                param,
                HttpAccessApiManagerScript.IndicatorViewType.DEFAULT
                );

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

            bool isError = true;
            // Success needs only a reply that has an API_STATE field; its value is not compared
            // with OK.
            if (json != null && json.GetField("API_STATE") != null)
            {
                isError = false;
            }

            //エラー処理
            if (isError)
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return null;
                }

                // The yield break that follows stops the coroutine, so UseCampaignItem is reached
                // only on success.
                SceneManagerScript.instance.ChangeBeforeScene();
                yield break;
            }


            //アイテム使用時の処理を実行
            SingletonMonoBehaviourScript<MinigameUIManager>.instance.UseCampaignItem();
        }

        /// <summary>
        /// 開催記念ランの開始
        /// </summary>
        public IEnumerator StartCampaignRunAccess()
        {
            // Starts a campaign run and keeps the returned code for EndCampaignRunAccess. On
            // success it plays the start effect; on failure it shows a popup and then returns to
            // the character select scene.
            Hashtable param = new Hashtable();

            param.Add("campaign_key", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignKey);
            // The character index comes from MinigameParameterManager.SelectCharacter here, not
            // from PlayerParameters as in the normal run methods.
            param.Add("character_key", defineManagerScript.CharacterKey[SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectCharacter]);
            param.Add("use_ticket", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameBetPoint.ToString());

            // Waits for AccessCheck before sending, as StartAccess does.
            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return null;
            }

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(
                "campaign_gate/start_campaign_run.php",
                param,
                HttpAccessApiManagerScript.IndicatorViewType.DEFAULT
                );

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return null;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

            bool isError = true;

            if (json != null)
            {
                isError = false;

                //コードを保存
                string code = GetFieldSafe(json, "code").str;
                // An empty or missing code is the only reply content that marks an error;
                // API_STATE is not read.
                if (!string.IsNullOrEmpty(code))
                {
                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignDataCode = code;
                }
                else
                {
                    isError = true;
                }

                //演出再生
                if (!isError)
                {   
                    // DisplayStart runs on this object's coroutine runner, with the same 0.5f
                    // argument as StartAccess.
                    StartCoroutine(SingletonMonoBehaviourScript<MiniGameManager>.instance.DisplayStart(0.5f));
                }
                else
                {
                    SystemWindowManagerScript.instance.OpenWindow("ネットワークエラー", "電波の良い場所で再度お試し下さい");
                    while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK)
                    {
                        yield return 0;
                    }
                    SystemWindowManagerScript.instance.CloseWindow();
                }
            }

            //エラー処理
            if (isError)
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return null;
                }

                // A failed start returns to character select rather than to the previous scene.
                SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_MinigameCharacterSelect.ToString());
            }
        }

        /// <summary>
        /// 開催記念ランの終了
        /// </summary>
        public IEnumerator EndCampaignRunAccess()
        {
            // Ends a campaign run: it sends score, coins, clear flag and the check code, then
            // stores the reward, conversion rate, score, coins, fragments, tickets, rankings, run
            // point and achievement data in PlayerParameters. Only a null reply counts as an
            // error, which returns to the previous scene.
            Hashtable param = new Hashtable();

            param.Add("campaign_key", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignKey);
            param.Add("character_key", defineManagerScript.CharacterKey[SingletonMonoBehaviourScript<MinigameParameterManager>.instance.SelectCharacter]);
            // Besides the minigame's own campaign key, this sends the common campaign key as
            // get_campaign_rungame.
            param.Add("get_campaign_rungame", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey);


            // The check code here hashes "app_" plus the coin count, where EndAccess hashes the
            // bet. With 12 coins it hashes "app_12", and the hex is appended to CampaignDataCode.
            string md5 = ConvertMD5("app_" + SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CoinCount.ToString());
            param.Add("code", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CampaignDataCode + md5);
            // The score is cast to int here, while EndAccess uses long.
            param.Add("scoa", ((int)SingletonMonoBehaviourScript<MinigameParameterManager>.instance.ScorePoint).ToString());
            param.Add("coin", SingletonMonoBehaviourScript<MinigameParameterManager>.instance.CoinCount.ToString());
            // GameClearFlag becomes "1" for a clear and "0" otherwise.
            string clear_flag = ((SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameClearFlag) ? 1 : 0).ToString();
           
            param.Add("clear_flag", clear_flag);

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return null;
            }

            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(
                "campaign_gate/end_campaign_run.php",
                param,
                HttpAccessApiManagerScript.IndicatorViewType.DEFAULT
                );

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return null;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

            bool isError = true;
            if (json != null)
            {
                isError = false;

                // Every fragment value below is read through GetFieldSafe, so a missing
                // fragment_info or field gives an empty JSONObject instead of null and does not
                // set the error flag.
                JSONObject fragment_info = GetFieldSafe(json, "fragment_info");

                // The reward rank and conversion rate are taken from the reply only on a clear;
                // otherwise the rate is reset to 1.0f and the reward list is left as it was.
                if (SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameClearFlag)
                {
                    //報酬リスト
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Clear();
                    GameManager.MinigameRewardData data = new GameManager.MinigameRewardData();

                    // Builds a single reward entry that carries only a rank; its name and num are
                    // not set.
                    data.rank = (int)GetFieldSafe(fragment_info, "rank").n;
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MinigameRewardList.Add(data);

                    //ガチャチャレンジの時のみレートが変更する
                    float rate = 1.0f;
                    // If the magnification text does not parse, float.TryParse writes 0 into rate,
                    // so the 1.0f starting value does not remain.
                    float.TryParse(GetFieldSafe(fragment_info, "magnification").str, out rate);
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate = rate;

                }
                else
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertRate = 1.0f;
                }

                //ポイントを取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameScore = (long)GetFieldSafe(fragment_info, "view_scoa").n;
                //クリアフラグ保存
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameClearFlag = SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameClearFlag;
                //獲得したコインを取得(獲得したパーツ数)
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetCoin = (int)GetFieldSafe(fragment_info, "view_coin").n;

                //交換必要ポイントを取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameConvertPieces = (int)GetFieldSafe(fragment_info, "rate_fragment").n;
                //プレゼント交換で郵便が交換できるパーツ数を取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameGetPieces = (int)GetFieldSafe(fragment_info, "fragment").n;


                //チケット枚数を取得
                int ticketCount = 0;

                // A ticket count that does not parse is stored as 1.
                if (int.TryParse(GetFieldSafe(fragment_info, "use_ticket").str, out ticketCount))
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameUsePoint = ticketCount;
                }
                else
                {
                    //1で固定しておこう
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameUsePoint = 1;
                }

                //今回のランの参加者ランキングポイント取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalScore = (long)GetFieldSafe(json, "total_scoa").n;
                //自身の参加者順位を取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameTotalRank = (int)GetFieldSafe(json, "total_rank").n;
                //キャラの参加者ポイントを取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScore = (long)GetFieldSafe(json, "chara_scoa").n;
                //キャラの参加者順位を取得
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharaScoreRank = (int)GetFieldSafe(json, "chara_rank").n;


                JSONObject campaign_rungame_state = GetFieldSafe(json, "campaign_rungame_state");
                // run_point is read from campaign_rungame_state, which also comes through
                // GetFieldSafe.
                SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.CampaignRunPoint = (int)GetFieldSafe(campaign_rungame_state, "run_point").n;

                //達成状況データ数が取れていなかったら、エラーではなく、取れてないことにしよう
                JSONObject achievement_data = json.GetField("achievement_data");
                if (achievement_data != null)
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData = achievement_data;
                }
                else
                {
                    SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameAchievementData = null;
                }

                //エラーならポップアップ
                if (isError)
                {
                    SystemWindowManagerScript.instance.OpenWindow("ネットワークエラー", "電波の良い場所で再度お試し下さい");
                    while (SystemWindowManagerScript.instance.GetButtonID() != ButtonID.OK)
                    {
                        yield return 0;
                    }
                    SystemWindowManagerScript.instance.CloseWindow();
                }
            }

            //エラー処理
            if (isError)
            {
                //通信エラーウィンドウが消えるまで待機
                while (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.isOpenWindow)
                {
                    yield return null;
                }

                // Returns to the previous scene after any error window has closed.
                SceneManagerScript.instance.ChangeBeforeScene();
            }
        }

        /// <summary>
        /// Buys one shop item with fixed parameters, updates the count of one specific item and the
        /// coin total from the reply, and then either shows a completion window or calls
        /// FinishBuyError. It does not wait for any error window.
        /// </summary>
        public IEnumerator BuyAccess()
        {
            Hashtable param = new Hashtable();
            // The shop item id and quantity are fixed strings; get_playerstatus "1" asks for the
            // playerstatus_data read below.
            param.Add("shopitem_id", "6");
            param.Add("num", "1");
            param.Add("get_playerstatus", "1");

            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            // Uses the HTTPAccessType.ProcessItemShop request type instead of a script path.
            SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.ProcessItemShop, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
            while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
            {
                yield return 0;
            }

            JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

            bool isError = false;

            // Only a null reply is an error; API_STATE is not checked.
            if (json != null)
            {
                //アイテムリストサーバーから持ってくる
                JSONObject item_list = GetFieldSafe(json, "item_list");

                // Scans item_list for the first entry whose item_key matches. If none matches, the
                // ticket count is left unchanged.
                for (int i = 0; i < item_list.Count; i++)
                {
                    if (GetFieldSafe(item_list[i], "item_key").str == "itm_a007")
                    {
                        // The matching entry's num is passed to SetGoldTicketCount.
                        SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.SetGoldTicketCount((int)GetFieldSafe(item_list[i], "num").n);
                        break;
                    }
                }

                JSONObject player_data = json.GetField("playerstatus_data");

                //コインとチケットを取ってくる
                if (player_data != null)
                {
                    int pay_coin = 0;
                    int free_coin = 0;

                    // Parse results are ignored here: a bad value adds 0 to the total without
                    // marking an error, unlike CheckFukubikiPointAndTicketAccess.
                    int.TryParse(player_data.GetField("pay_coin").str, out pay_coin);
                    int.TryParse(player_data.GetField("free_coin").str, out free_coin);

                    // If playerstatus_data is absent, GameCoin keeps its previous value.
                    SingletonMonoBehaviourScript<MinigameParameterManager>.instance.GameCoin = pay_coin + free_coin;
                }
            }
            else
            {
                isError = true;
            }

            if (!isError)
            {
                //金の福引券購入ウィンドウを閉じて完了ウィンドウを開いて完了させる
                SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.CloseBuyWindow();
                // FinishBuy is passed as the OK callback, so it runs when the player dismisses the
                // completion window, after the buy window has already closed.
                SingletonMonoBehaviourScript<MinigameWindowManager>.instance.OpenOnlyOKWindow
                    ("金の福引券を1つ購入しました", SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.FinishBuy, MinigameWindow.LabelType.Default);
            }
            else
            {
                //処理終了
                SingletonMonoBehaviourScript<MinigameFukubikiTicketManager>.instance.FinishBuyError();
            }

        }

        /// <summary>
        /// 指定したフィールドがあるか確認して取得する
        /// </summary>
        JSONObject GetFieldSafe(JSONObject json, string fieldName)
        {
            // Returns the named child of json, or a new empty JSONObject when json is null or the
            // field is missing, so the result is never null and callers can chain .str or .n onto
            // it.
            JSONObject result = null;

            if (json != null)
            {
                JSONObject temp = json.GetField(fieldName);

                if (temp != null)
                {
                    result = temp;
                }
            }

            //存在しない時は空のJSONObjectを返すように
            if (result == null)
            {
                // The empty object is created per call, so callers get a fresh, unshared instance.
                result = new JSONObject();
            }

            return result;
        }

        ///<summary>
        ///MD5に変換する
        ///</summary>
        /// <param name="srcStr">対象の文字列</param>
        public static string ConvertMD5(string srcStr)
        {
            // MD5CryptoServiceProviderオブジェクト 
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // byte型配列に変換
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(srcStr);

            // byte型配列を変換　
            byte[] bs = md5.ComputeHash(buffer);

            // byte型配列を16進数の文字列に変換し、connectStrに格納
            var connectStr = new System.Text.StringBuilder();
            // Each of the 16 MD5 bytes becomes two lowercase hex digits through the "x2" format;
            // for example, byte 10 becomes "0a" and byte 255 becomes "ff".
            foreach (byte b in bs)
            {
                connectStr.Append(b.ToString("x2"));
            }

            // The result is always 32 characters long and is appended to the run code by the
            // end-of-run methods.
            return connectStr.ToString();
        }

    }
}
