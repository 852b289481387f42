/*
 * Holds the state of one touch session: it parses the server's setup JSON into a table of touch
 * reactions, resolves a touched level and type to a reaction key and a point gain, logs counted
 * touches with a timestamp based on server time, and sends those logs to the server in coroutines.
 * SetUp must run after Start and before any lookup, because Start clears every field and most
 * methods log an error while the character key is still null. Interrupt and ApiTouchEnd clear and
 * then set a completion flag that callers poll through IsAPILoadEnd. CheckAchievement compares
 * reaction keys with the server's list of owned keys and with a list of count checkpoints.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using Live2D;
using System.Collections.Generic;
using System.Globalization;

namespace TouchParam
{
    public class Scene_TouchParam : MonoBehaviour
    {
        /// <summary>
        /// All session state; SetUp fills it and the other methods read or update it.
        /// </summary>
        private TouchRootData    data;
        /// <summary>
        /// False while a request coroutine is running and true once it has finished; callers read
        /// it through IsAPILoadEnd.
        /// </summary>
        private bool             bEnd;
        /// <summary>
        /// Achievement data from the last successful Interrupt response; it stays null until then.
        /// </summary>
        private JSONObject       AchievementJson;

        //----------------------------------------
        void Start()
        {
            // Resets the session to an empty state, so anything SetUp stored before Start runs is
            // cleared here.
            bEnd = false;
            data.sCharaKye = null;      //キャラクタキー
            data.iCount    = -1;        //タッチ数
            data.iCountMax = -1;        //タッチ数(MAX)
            data.iCountNow = -1;        //タッチ数(今回分)
            data.iLoveLevel = -1;
            data.iLovePoint = -1;
            data.time = 0;
            data.iNextPoint = 0;
            data.sTouchKey = null;
            data.Table = null;

            AchievementJson = null;
            data.new_reactionkey_list  = new List<string>();
            // Six per-category reaction counters that start at zero; AddDetailCount and
            // SetDetailCount accept only indices 0 to 5.
            data.reaction_count_detail = new int[6];
            for( int ii = 0; ii < data.reaction_count_detail.Length; ii++ )
            {
                data.reaction_count_detail[ii] = 0;
            }

            // Placeholder start time; until SetStartTime replaces it, GetDifferenceTime measures
            // from this epoch value.
            data.StartTime  = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

            // A type of -1 means no surprise has been received from the server yet.
            data.sSurpriseData.type = -1;
        }

        //----------------------------------------
        void Update()
        {
        }

        //----------------------------------------
        //----------------------------------------
        /// <summary>
        /// JSONデータをパース。
        /// </summary>
        public bool SetUp(JSONObject json)
        {
            // Only surprise_item_id and c_touch_root_data are checked for absence, so every other
            // field read below is expected to be present.
            data.sCharaKye = json.GetField("character_key").str;
            data.sTouchKey = json.GetField("touch_key").str;
            data.time = 0;

            JSONObject json_touch_root_data  = json.GetField("touch_root_data");
            
            // In the event touch scene, level and points come from the c_ prefixed fields and
            // touch_count is not read; the touch limit is set later from the collab levels.
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() ) {
                data.iLoveLevel  = (int)(json.GetField("c_impression_level").n);
                data.iLovePoint  = (int)(json.GetField("c_impression").n);
            }
            else {
                data.iLoveLevel  = (int)(json.GetField("impression_level").n);
                data.iLovePoint  = (int)(json.GetField("impression").n);
                data.iCountMax   = (int)(json.GetField("touch_count").n);
            }

            // Both counters restart at zero on every SetUp, whatever touch count the server
            // reports.
            data.iCount    = 0;
            data.iCountNow = 0;

            int                    iLength = json_touch_root_data.Count;
            JSONObject             json_c_touch_root_data = null;
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() ) {
                json_c_touch_root_data = json.GetField("c_touch_root_data");
                if( json_c_touch_root_data != null ) {
                    iLength += json_c_touch_root_data.Count;
                }
            }
            // Six slots are reserved per level across both sources, and slots left unfilled keep
            // their default values. Example: 3 levels give 18 slots, so 18 list entries fit and a
            // 19th throws.
            data.Table = new TouchkeyTable[ iLength * 6 ];

            //今回データ
            int      index = 0;
            JSONObject json_keyType, json_keyData;
            // The keys of touch_root_data are level numbers and the keys of each list are type
            // numbers, so both must parse as integers.
            for( int in_level = 0; in_level < json_touch_root_data.Count; in_level++ ) {
                json_keyType = json_touch_root_data.GetField( json_touch_root_data.keys[in_level] );
                // Only the presence of surprise_item_id matters: when a level has it, every type
                // of that level gets the drop flag.
                JSONObject  json_keyDrop    = json_keyType.GetField("surprise_item_id");

                json_keyType  = json_keyType.GetField("list");
                for( int in_type = 0; in_type < json_keyType.Count; in_type++ ) {
                    json_keyData = json_keyType.GetField( json_keyType.keys[in_type] );

                    data.Table[index].level        = int.Parse( json_touch_root_data.keys[in_level] );
                    data.Table[index].type         = int.Parse( json_keyType.keys[in_type] );
                    data.Table[index].reaction_key = json_keyData.GetField("reaction_key").str;
                    data.Table[index].up_point     = (int)json_keyData.GetField("up_point").n;
                    data.Table[index].dorpflag     = false;
                    if( json_keyDrop != null ) {
                        data.Table[index].dorpflag = true;
                    }
                    index++;
                }
            }
            //コラボ
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() && json_c_touch_root_data != null ) {
                // Collab entries are appended after the regular ones and never set the drop flag,
                // so it keeps the default value of the new array.
                for( int in_level = 0; in_level < json_c_touch_root_data.Count; in_level++ ) {
                    json_keyType = json_c_touch_root_data.GetField( json_c_touch_root_data.keys[in_level] );
                    json_keyType  = json_keyType.GetField("list");
                    for( int in_type = 0; in_type < json_keyType.Count; in_type++ ) {
                        json_keyData = json_keyType.GetField( json_keyType.keys[in_type] );

                        data.Table[index].level        = int.Parse( json_c_touch_root_data.keys[in_level] );
                        data.Table[index].type         = int.Parse( json_keyType.keys[in_type] );
                        data.Table[index].reaction_key = json_keyData.GetField("reaction_key").str;
                        data.Table[index].up_point     = (int)json_keyData.GetField("up_point").n;
                        index++;
                    }
                }

                // In event mode the touch limit becomes the number of collab levels, so 5 collab
                // levels allow 5 counted touches.
                data.iCountMax = json_c_touch_root_data.Count;
            }

            // Log capacity is the touch limit plus four. In event mode without collab data the
            // limit keeps its earlier value, which is -1 after Start and gives 3 slots.
            data.KeyLog    = new TouchLog[ data.iCountMax + 4 ];

            JSONObject json_reactionkey_list = json.GetField("reactionkey_list");
            // Reaction keys the player already owns; CheckAchievement never treats these as new.
            data.reactionkey_list = new string[json_reactionkey_list.Count];
            for( int ii = 0; ii < json_reactionkey_list.Count; ii++ ) {
                data.reactionkey_list[ii] = json_reactionkey_list[ii].str;
            }

            // Reaction totals that trigger an achievement, separated by commas: "5,10,20" gives
            // three checkpoints, and each one must parse as an integer when CheckAchievement reads
            // it.
            data.achievement_checkpoint = json.GetField("achievement_checkpoint").str.Split( new char[] { ',' } );

            // Number of distinct reactions obtained so far; CheckAchievement compares this value
            // plus one with the checkpoints.
            data.reaction_count = (int)json.GetField("reaction_count").n;

            return true;
        }

        //--------------------------------------------
        /// <summary>
        /// キャラクタ情報
        /// </summary>
        public GameManager.CharacterType GetCharacter()
        {
            // A null key only logs an error; the lookup continues and returns the default.
            if( data.sCharaKye == null )     Debug.LogError("error");
            // A key that matches none of the five characters, or a null key, falls back to Haruka.
            GameManager.CharacterType eCharChapter = GameManager.CharacterType.Haruka;
            if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_hal.ToString() ) {
                eCharChapter = GameManager.CharacterType.Haruka;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_hib.ToString() ) {
                eCharChapter = GameManager.CharacterType.Hibiki;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_sak.ToString() ) {
                eCharChapter = GameManager.CharacterType.Sakumi;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_miy.ToString() ) {
                eCharChapter = GameManager.CharacterType.Miyu;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_kyo.ToString() ) {
                eCharChapter = GameManager.CharacterType.Kyouko;
            }
            return eCharChapter;
        }

        //---------------------------------------------
        private bool AddCount()
        {
            // Advances both the session total and the per-request counter, and returns true once
            // the total reaches iCountMax; with a maximum of 10, it returns true when the total
            // goes from 9 to 10.
            if( data.sCharaKye == null )     Debug.LogError("error");
            data.iCount++;
            data.iCountNow++;
            if( data.iCountMax <= data.iCount ) {
                return true;
            }
            return false;
        }

        //---------------------------------------------
        public bool IsTouchEnd()
        {
            if( data.sCharaKye == null )     Debug.LogError("error");
            // Applies the same limit test as AddCount without counting, so it is true as soon as
            // iCount is at or above iCountMax, including when the maximum is 0.
            if( data.iCountMax <= data.iCount ) {
                return true;
            }
            return false;
        }

        //---------------------------------------------
        public string GetTouchkey( int level, int type )
        {
            string sTouchData = null;

            if( data.sCharaKye == null )
            {
                Debug.LogError("error");
                return sTouchData;
            }

            // Searches the table in order and stops at the first entry with this level and type;
            // when nothing matches, nothing is logged and null is returned.
            int iLoveLength = data.Table.Length;
            for( int ii = 0; ii < iLoveLength; ii++ ) {
                if( data.Table[ii].level == level && data.Table[ii].type == type ) {

                    // The slot at iCountNow is written for every match, but iCountNow advances
                    // only for counted levels. An uncounted touch is therefore overwritten by the
                    // next match and lies outside the range that Interrupt and ApiTouchEnd send.
                    data.KeyLog[data.iCountNow].level = level;
                    data.KeyLog[data.iCountNow].type  = type;
                    
                    // The timestamp is the server time plus the local seconds elapsed since
                    // SetStartTime: server time 12:00:00 with 90 s elapsed gives 12:01:30. The
                    // invariant format keeps the text independent of the device's culture.
                    DateTime since = data.ServerTime;
                    since = since.AddSeconds(GetDifferenceTime(DateTime.Now));
                    String temp = since.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    data.KeyLog[data.iCountNow].time = temp;

                    // Drops the first four characters of the reaction key and returns the rest; a
                    // key of exactly four characters yields an empty string and a shorter one
                    // throws.
                    sTouchData = data.Table[ii].reaction_key.Substring(4); //XXXX-001等
                    // This touch's point gain, which GetUpPoint returns until the next match.
                    data.iNextPoint = data.Table[ii].up_point;

                    // Only levels 11 to 100 count toward the touch limit: level 11 counts, and
                    // levels 10 and 101 do not.
                    if( 11 <= level && level < 101 ) {
                        AddCount();
                    }

                    break;
                }
            }
            return sTouchData;
        }

        //---------------------------------------------
        public bool GetVoiceDropFlag( int level, int type )
        {
            bool bFlag = false;

            if( data.sCharaKye == null ) {
                Debug.LogError("error");
                return bFlag;
            }

            // Uses the same first-match search as GetTouchkey but changes nothing, and returns
            // false when no entry matches.
            int iLoveLength = data.Table.Length;
            for( int ii = 0; ii < iLoveLength; ii++ ) {
                if( data.Table[ii].level == level && data.Table[ii].type == type ) {
                    bFlag = data.Table[ii].dorpflag;
                    break;
                }
            }

            return bFlag;
        }

        //---------------------------------------------
        public int GetUpPoint()
        {
            if( data.sCharaKye == null ) {
                Debug.LogError("error");
                return 0;
            }
            // Point gain of the last matched touch, or 0 before any match.
            return data.iNextPoint;
        }

        //---------------------------------------------
        public IEnumerator Interrupt()
        {
            // The flag is cleared first, so IsAPILoadEnd reports false until the response has been
            // handled.
            bEnd = false;
            if( data.sCharaKye == null )     Debug.LogError("error");
            Hashtable param  = null;
            param = new Hashtable();
            param.Add( "get_playerstatus",    "1" );
            JSONObject postjson = new JSONObject( JSONObject.Type.ARRAY );

            // Sends only the first iCountNow log entries, each keyed by its level and holding the
            // type and the timestamp.
            for( int ii = 0; ii < data.iCountNow; ii++ )
            {
                JSONObject leveljson = new JSONObject();
                leveljson.AddField( "type", data.KeyLog[ii].type.ToString() );
                leveljson.AddField( "time", data.KeyLog[ii].time );

                postjson.AddField( data.KeyLog[ii].level.ToString(), leveljson );
            }

            // The log and the per-request counter are reset before the request goes out, so these
            // touches are not sent again even if the request fails. iCount is kept, so the touch
            // limit still applies.
            data.KeyLog = new TouchLog[ data.iCountMax + 4 ];

            data.iCountNow = 0;
            var encodedString = postjson.Print( false );
            param.Add( "touch_root_data", encodedString );

            SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( GameManager.HTTPAccessType.ProcessTouchMode, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT );
            // Yields one frame at a time until the HTTP manager reports that the access has
            // finished.
            while( !SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() )
                yield return 0;

            JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();
            bool isError = true;
            // A response counts as successful only when it is present and carries API_STATE;
            // otherwise the achievement, status and surprise data keep their previous values.
            if( json != null && json.GetField( "API_STATE" ) != null ) {
                isError = false;
            }
            if( !isError ) {    //API通信でエラーがなかったら

                //実績情報更新
                AchievementJson = json.GetField("achievement_data");

                //ステータスの更新
                JSONObject jsonPlayerStatus = json.GetField("playerstatus_data");
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson( jsonPlayerStatus, false );

                //サプライズ演出を取得
                JSONObject jsonSurpriseData = json.GetField("surprise_data");
                // Surprise data is optional, and when it is absent the earlier surprise, or type
                // -1, stays in place.
                if( jsonSurpriseData != null ) {
                    data.sSurpriseData.type  = (int)jsonSurpriseData.GetField("type").n;
                    data.sSurpriseData.title = jsonSurpriseData.GetField("title").str;
                    data.sSurpriseData.msg   = jsonSurpriseData.GetField("msg").str;
                }
            }

            // Set even after an error, so callers must check the results themselves, for example
            // that GetAchievement is not null.
            bEnd = true;
        }

        //---------------------------------------------
        public IEnumerator ApiTouchEnd()
        {
            // The screen fades out first, and the final request starts only after the fade has
            // finished.
            bEnd = false;
            SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeOut();
            while( SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade() )
                yield return 0;

            if( data.sCharaKye == null )     Debug.LogError("error");
            Hashtable param  = null;
            param = new Hashtable();
            // Unlike Interrupt, this sends touch_end and the session's touch key, and it leaves
            // the log and the counters as they are.
            param.Add( "touch_end",    "1" );
            param.Add( "touch_key",    data.sTouchKey );

            JSONObject Josnlist = new JSONObject( JSONObject.Type.ARRAY );

            for( int ii = 0; ii < data.iCountNow; ii++ )
            {
                JSONObject JosnData = new JSONObject( JSONObject.Type.OBJECT );
                JosnData.AddField( "type", data.KeyLog[ii].type.ToString() );
                JosnData.AddField( "time", data.KeyLog[ii].time );
                Josnlist.AddField( data.KeyLog[ii].level.ToString(), JosnData );
            }

            var encodedString = Josnlist.Print( false );

            param.Add( "touch_root_data", encodedString );


            SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( GameManager.HTTPAccessType.ProcessTouchMode, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT );
            while( !SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck() )
                yield return 0;

            JSONObject json = SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

            // Completion is marked whatever the response holds.
            bEnd = true;    //通信終了
        }

        //----------------------
        public bool IsAPILoadEnd() {
            //キャラじゃないとだめ
            if( data.sCharaKye == null ) {
                // Before SetUp stores a character key this never reports completion, whatever
                // value bEnd holds.
                return false;
            }
            return bEnd;
        }

        //---------------------------
        public void SetTouchCount( int val ) {
            // Negative values are ignored and leave the current count as it is.
            if( val >= 0 ) {
                data.iCount = val;
            }
        }

        //-----------------
        public int CheckAchievement( string reaction_key ) {
            // Returns 0 for a key that is already owned or already seen this session. For a new
            // key it records the key, raises reaction_count, and returns the checkpoint value if
            // the new total hits one, else 0. Example: with checkpoints 5,10,20 and reaction_count
            // 9, a new key returns 10 and reaction_count becomes 10; the same key again returns 0.
            int number = 1; //最初の一度はかならずいける
            // Cleared on every call, so IsNewTouch reflects only the latest check.
            data.bNewTouchKey = false;
            for( int ii = 0; ii < data.reactionkey_list.Length; ii++ ) {
                if( data.reactionkey_list[ii] == reaction_key ) {
                    number = 0;
                    break;
                }
            }
            //新しく獲得した
            if( data.new_reactionkey_list.Contains( reaction_key ) ) {
                number = 0;
            }

            //名簿取っていないものであるかどうか
            if( number == 1 ) {
                number = 0;
                for( int ii = 0; ii < data.achievement_checkpoint.Length; ii++ ) {
                    int count = int.Parse( data.achievement_checkpoint[ii] );   //チェックポイントにあるか？
                    int throycount = data.reaction_count + 1 ;
                    if( count == throycount ) {
                        number = count;
                        break;
                    }
                }
                data.bNewTouchKey = true;
                data.new_reactionkey_list.Add( reaction_key );
                data.reaction_count++;
            }

            return number;
        }

        //---------------
        public JSONObject GetAchievement() { return AchievementJson; }

        //---------------
        public int AddDetailCount( int ii ) {
            // ii must be 0 to 5; the method returns the count after the increment.
            data.reaction_count_detail[ii]++;
            return data.reaction_count_detail[ii];
        }
        public void SetDetailCount( int ii, int val ) {
            data.reaction_count_detail[ii] = val;
        }

        //-------------------
        public bool IsNewTouch() { return data.bNewTouchKey; }

        //--------------------------
        public void SetServerTime( JSONObject json )
        {
            // Parsed with the current culture's rules; a string that cannot be parsed throws.
            data.ServerTime = DateTime.Parse( json.str );
        }

        //--------------------------
        public DateTime GetServerTime()
        {
            return data.ServerTime;
        }

        //--------------------------
        public void SetStartTime( DateTime now )
        {
            data.StartTime = now;
        }

        //--------------------------
        public double GetDifferenceTime( DateTime now )
        {
            // The argument is only compared with the start time. When it differs, the elapsed
            // seconds are measured from the stored start time to the current local clock, and
            // equal values give 0.
            double difference = 0;
            DateTime startTime = System.DateTime.Now;
            if( now != data.StartTime )
            {
                difference = startTime.Subtract( data.StartTime ).TotalSeconds;
            }
            return difference;
        }

        //--------------------------
        public SurpriseData SurpriseData() {
            // Returns the last surprise received, with type -1 when there is none.
            return data.sSurpriseData;
        }
    }
}   //Namespace
