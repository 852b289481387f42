/*
 * Holds the state of one touch session and exchanges it with the server. SetUp turns the server
 * JSON into a table of reactions keyed by level and type, plus the player's known reaction keys.
 * GetTouchkey and GetVoiceDropFlag search that table, and each GetTouchkey hit is logged with a
 * timestamp derived from the server time. CheckAchievement tracks reaction keys seen for the first
 * time, and the Interrupt and ApiTouchEnd coroutines post the log while IsAPILoadEnd reports when
 * the reply is in. Start must run before SetUp, and SetUp before lookups, since most methods log
 * an error while no character key is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TouchParam
{
    public class Event_TouchParam : MonoBehaviour 
    {
        /// <summary>
        /// All session state lives here; Start fills sentinel values and SetUp overwrites them from
        /// the server JSON.
        /// </summary>
        TouchRootData data;

        /// <summary>
        /// Set false when a coroutine starts and true once its HTTP reply has been read;
        /// IsAPILoadEnd exposes it.
        /// </summary>
        private bool bEnd;

        /// <summary>
        /// Filled only by a successful Interrupt; GetAchievement returns null until then.
        /// </summary>
        JSONObject AchievementJson;

        // Use this for initialization
        void Start ()
        {
            bEnd=false;

            // A null character key is what the other methods treat as not set up; -1 marks
            // counters and love values not yet loaded.
            data.sCharaKye=null;
            data.iCount=-1;
            data.iCountMax=-1;
            data.iCountNow=-1;
            data.iLoveLevel=-1;
            data.iLovePoint=-1;
            data.time=0;
            data.iNextPoint=0;

            data.sTouchKey=null;
            data.Table=null;

            AchievementJson = null;


            data.new_reactionkey_list = new List<string>();
            // Six per-detail counters, indexed by AddDetailCount and SetDetailCount.
            data.reaction_count_detail = new int[ 6 ];
            for(int ii=0; ii<data.reaction_count_detail.Length; ii++)
            {
                data.reaction_count_detail[ ii ] = 0;
            }

            // Until SetStartTime runs, GetDifferenceTime measures elapsed time from the Unix
            // epoch.
            data.StartTime = new System.DateTime(1970, 1, 1, 0, 0, 0 , DateTimeKind.Utc);
            // -1 means no surprise data has been received.
            data.sSurpriseData.type = -1;        // 驚愕発生タイプ 初期化
        }
        
        // Update is called once per frame
        void Update ()
        {
        
        }
        
        public bool SetUp( JSONObject json )
        {
            data.sCharaKye = json.GetField( "character_key" ).str;
            data.sTouchKey = json.GetField( "touch_key" ).str;
            data.time = 0;

            // パラメータをゲームマネージャからコピーする

            JSONObject Json = json.GetField( "touch_root_data" );
            // In the event touch scene the c_ fields supply the love values and the touch limit
            // starts at 20; elsewhere touch_count from the JSON is the limit.
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() )
            {
                data.iLoveLevel = (int)json.GetField( "c_impression_level" ).n;
                data.iLovePoint = (int)json.GetField( "c_impression" ).n;
                
                data.iCountMax = 20;
            }
            else
            {
                data.iLoveLevel = (int)json.GetField( "impression_level" ).n;
                data.iLovePoint = (int)json.GetField( "impression" ).n;
                data.iCountMax = (int)json.GetField( "touch_count" ).n;
            }
            // The log holds four more slots than the limit, e.g. 24 for a limit of 20; entries are
            // written at iCountNow.
            data.KeyLog = new TouchLog[data.iCountMax + 4];

            data.iCount = 0;
            data.iCountNow = 0;

            int ecounter = Json.Count;

            JSONObject Json2 = null;
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() )
            {
                Json2 = json.GetField( "c_touch_root_data" );
                ecounter += Json2.Count;
            }

            // Each level group gets six slots, so a group is assumed to list at most six types;
            // e.g. 3 normal groups plus 2 event groups give 30 slots. Slots past the last filled
            // one are still scanned by GetTouchkey and GetVoiceDropFlag.
            data.Table = new TouchkeyTable[ecounter * 6];

            int ww = 0;

            // パラメータからテーブルを作る
            for(int ii=0; ii<Json.Count; ii++)
            {
                // Outer keys are level numbers and inner list keys are type numbers, both read
                // with int.Parse, so non-numeric keys throw. A level with a surprise_item_id field
                // marks every type under it with dorpflag.
                JSONObject Json0 = Json.GetField( Json.keys[ ii ] );
                JSONObject Json_surprise_item = Json0.GetField( "surprise_item_id" );
                JSONObject Json1 = Json0.GetField( "list" );
                for(int jj=0; jj<Json1.Count; jj++)
                {
                    JSONObject Json2b = Json1.GetField(Json1.keys[ jj ] );
                    data.Table[ ww ].level = int.Parse( Json.keys[ ii ] );
                    data.Table[ ww ].type = int.Parse( Json1.keys[ jj ] );
                    data.Table[ ww ].reaction_key = Json2b.GetField( "reaction_key" ).str;
                    data.Table[ ww ].up_point = (int)Json2b.GetField( "up_point" ).n;
                    data.Table[ ww ].dorpflag = false;
                    if( Json_surprise_item != null )
                    {
                        data.Table[ ww ].dorpflag = true;
                    }
                    ww += 1;
                }
            }

            // Event groups are appended after the normal ones, so the first-match search in
            // GetTouchkey prefers a normal entry with the same level and type.
            if( SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventTouchMode.ToString() )
            {
                if( Json2 != null )
                {
                    for(int ii=0; ii<Json2.Count; ii++)
                    {
                        JSONObject Json0 = Json2.GetField( Json2.keys[ ii ] );
                        JSONObject Json_surprise_item = Json0.GetField( "surprise_item_id" );
                        JSONObject Json1 = Json0.GetField( "list" );
                        for(int jj=0; jj<Json1.Count; jj++)
                        {
                            JSONObject Json2b = Json1.GetField(Json1.keys[ jj ] );
                            data.Table[ ww ].level = int.Parse( Json2.keys[ ii ] );
                            data.Table[ ww ].type = int.Parse( Json1.keys[ jj ] );
                            data.Table[ ww ].reaction_key = Json2b.GetField( "reaction_key" ).str;
                            data.Table[ ww ].up_point = (int)Json2b.GetField( "up_point" ).n;
                            data.Table[ ww ].dorpflag = false;
                            if( Json_surprise_item != null )
                            {
                                data.Table[ ww ].dorpflag = true;
                            }
                            ww += 1;
                        }
                    }
                    // Here the limit becomes the number of event groups; KeyLog keeps the size
                    // taken from the earlier limit of 20 until Interrupt reallocates it with this
                    // value.
                    data.iCountMax = Json2.Count;
                }
                
            }

            // 実績情報の処理
            JSONObject jsonPlayerAchi = json.GetField("reactionkey_list");
            data.reactionkey_list = new string[ jsonPlayerAchi.Count ];
            for( int ii = 0; ii < jsonPlayerAchi.Count; ii++ )
            {
                data.reactionkey_list[ ii ] = jsonPlayerAchi[ ii ].str;
            }

            // Checkpoints are comma-separated reaction counts; CheckAchievement parses each with
            // int.Parse.
            data.achievement_checkpoint = json.GetField( "achievement_checkpoint" ).str.Split( new Char[]{ ',' } );

            // Reactions already obtained; CheckAchievement adds one for each new key.
            data.reaction_count = (int)json.GetField( "reaction_count" ).n;
            
            return true;
        }
        /// <summary>
        /// Maps the character key to CharacterType by comparing it with the Items_TargetCharacterId
        /// names; a null key logs an error, and any key matching none of them, null included,
        /// yields Haruka.
        /// </summary>
        public GameManager.CharacterType GetCharacter()
        {
            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
            }

            GameManager.CharacterType val = GameManager.CharacterType.Haruka;

            if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_hal.ToString() )
            { 
                val = GameManager.CharacterType.Haruka;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_hib.ToString() )
            {
                val = GameManager.CharacterType.Hibiki;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_sak.ToString() )
            {
                val = GameManager.CharacterType.Sakumi;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_miy.ToString() )
            {
                val = GameManager.CharacterType.Miyu;
            }
            else if( data.sCharaKye == GameManager.Items_TargetCharacterId.cha_kyo.ToString() )
            {
                val = GameManager.CharacterType.Kyouko;
            }

            return val;
        }
        /// <summary>
        /// iCount is the running touch total checked against iCountMax and by IsTouchEnd; iCountNow
        /// is the next KeyLog slot and is reset by Interrupt. Returns true once the total reaches
        /// the limit.
        /// </summary>
        private bool AddCount()
        {
            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
            }

            data.iCount         += 1;
            data.iCountNow      += 1;

            if( data.iCountMax <= data.iCount )
            {
                return true;
            }
            return false;
            
        }
        public bool IsTouchEnd()
        {
            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
            }

            // The end test uses a fixed five touches, not iCountMax.
            if( 5 <= data.iCount )
            {
                return true;
            }
            return false;
        }
        
        public string GetTouchkey( int level, int type )
        {
            string sKey = null;

            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
                return sKey;
            }

            // Linear search; the first entry matching both level and type wins.
            int ecounter = data.Table.Length;

            
            for( int ii=0; ii<ecounter; ii++ )
            {
                if( data.Table[ ii ].level==level && data.Table[ ii ].type==type )
                {
                    data.KeyLog[ data.iCountNow ].level = level;
                    data.KeyLog[ data.iCountNow ].type = type;
                    // Timestamp is ServerTime plus the seconds elapsed since StartTime, printed
                    // with the invariant culture as yyyy-MM-dd HH:mm:ss.
                    System.DateTime dt = data.ServerTime;
                    dt = dt.AddSeconds(GetDifferenceTime(DateTime.Now));
                    string sdt = dt.ToString("yyyy-MM-dd HH:mm:ss",DateTimeFormatInfo.InvariantInfo);
                    data.KeyLog[ data.iCountNow ].time = sdt;

                    // The first four characters of reaction_key are dropped, so a key shorter than
                    // four characters throws.
                    sKey = data.Table[ ii ].reaction_key.Substring( 4 );

                    data.iNextPoint = data.Table[ ii ].up_point;

                    // Only levels 11 to 100 and 1001 upward count as touches. Other levels are
                    // logged, but iCountNow does not advance, so the next hit overwrites the same
                    // slot; a level 5 hit followed by a level 50 hit leaves one entry, for level
                    // 50.
                    if( ( level>=11 && level<101 ) || 1001<=level )
                    {
                        AddCount();
                    }
                    
                    break;
                }
            }

            // Null when no entry matches; nothing is logged then and GetUpPoint keeps its previous
            // value.
            return sKey;
        }
        public int GetUpPoint()
        {
            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
                return 0;
            }

            // up_point of the last entry GetTouchkey matched.
            return data.iNextPoint;
        }

        public IEnumerator Interrupt()
        {
            // bEnd stays false until the reply is read, so IsAPILoadEnd returns false meanwhile.
            bEnd = false;

            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
            }

            Hashtable param = null;
            param = new Hashtable();

            string cp_key = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
            param.Add( "campaign_key", cp_key );

            // 再現フラグ、失敗しても無視する
            param.Add( "get_playerstatus", "1" );

            // タッチログ
            JSONObject param2 = new JSONObject(JSONObject.Type.ARRAY);
            // Only the first iCountNow entries, those logged since the previous flush, are sent;
            // each becomes a field named by its level holding type and time.
            for( int ii=0; ii<data.iCountNow; ii++ )
            {
                JSONObject JJ = new JSONObject();
                JJ.AddField("type", data.KeyLog[ ii ].type.ToString() );
                JJ.AddField("time", data.KeyLog[ ii ].time );
                param2.AddField( data.KeyLog[ ii ].level.ToString(), JJ );
            }
            // ログクリア
            data.KeyLog = new TouchLog[data.iCountMax + 4];
            data.iCountNow = 0;

            string sparam2 = param2.Print( false );

            param.Add("c_touch_root_data", sparam2);

            SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( GameManager.HTTPAccessType.ProcessCampaignTouch, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT );
            while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()==false)
            {
		        yield return 0;
	        }

            JSONObject json =  SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

            bool isError = true;

            if( json != null )
            {
                if( json.GetField( "API_STATE" ) != null )
                {
                    isError = false;
                }
            }

            // On success the achievement data is kept for GetAchievement, the player status goes
            // to the parameter manager, and surprise data, when present, replaces sSurpriseData.
            if( isError == false )
            {
                // 実績情報の処理
                AchievementJson = json.GetField("achievement_data");

                // プレイヤーのステータスを更新する。
                JSONObject jsonPlayerStatus = json.GetField		(	"playerstatus_data"		);
                SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.SetPlayerStatusDataFromJson		(	jsonPlayerStatus, false	);

                // 驚愕タッチ Json取得
                JSONObject jsonSurpriseData = json.GetField	(	"surprise_data"		);
                if( jsonSurpriseData != null )
                {
                    data.sSurpriseData.type = (int)jsonSurpriseData.GetField	(	"type"	).n;		// 発生タイプ
                    data.sSurpriseData.title = jsonSurpriseData.GetField	(	"title"		).str;		// リアクションメッセージタイトル
                    data.sSurpriseData.msg = jsonSurpriseData.GetField	(	"msg"		).str;		// リアクションメッセージ本文
                }
            }

            // Set whether or not the request succeeded, so completion does not mean success.
            bEnd = true;
        }
        public IEnumerator ApiTouchEnd()
        {
            bEnd = false;

            // このタイミングで前のシーンをフェードアウトする
            SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.FadeOut();
            while(SingletonMonoBehaviourScript<GameManager.ScreenFadeManagerScript>.instance.CheckFade(  )==true)
            {
                yield return 0;
            }

            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
            }

            // API読込中

            Hashtable param = null;
            param = new Hashtable();

            string cp_key = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.CommonCampaignParameters.CampaignKey;
            param.Add( "campaign_key", cp_key );

            // touch_end and touch_key mark this as the closing request; the log is sent here but
            // not cleared.
            param.Add( "touch_end", "1" );

            param.Add( "touch_key", data.sTouchKey );
            
            // タッチログ
            JSONObject Josnlist = new JSONObject(JSONObject.Type.ARRAY);
            for( int ii=0; ii<data.iCountNow; ii++ )
            {
                JSONObject JosnData = new JSONObject(JSONObject.Type.OBJECT);
                JosnData.AddField("type", data.KeyLog[ ii ].type.ToString() );
                JosnData.AddField("time", data.KeyLog[ ii ].time );
                Josnlist.AddField( data.KeyLog[ ii ].level.ToString(), JosnData );
            }

            string sparam2 = Josnlist.Print( false );
            param.Add("c_touch_root_data", sparam2);
            SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.HttpAccessStart( GameManager.HTTPAccessType.ProcessCampaignTouch, param, GameManager.HttpAccessApiManagerScript.IndicatorViewType.DEFAULT );
            while(SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.AccessCheck()==false)
            {
		        yield return 0;
	        }

            JSONObject json =  SingletonMonoBehaviourScript<GameManager.HttpAccessApiManagerScript>.instance.GetDataToJson();

            
            bEnd = true;

        }
        public bool IsAPILoadEnd()
        {
            if( data.sCharaKye == null  )
            {
                // Before SetUp this returns false whatever bEnd holds.
                return false;
            }
            return bEnd;
        }


        public void SetTouchCount( int val )
        {
            // Negative values are ignored.
            if( val>=0 )
            {
                data.iCount = val;
            }
        }


        public int CheckAchievement( string reaction_key )
        {
            // タッチホールド 実績判定
            int ret = 1;

            // Cleared on every call; only a key seen for the first time sets it again, which
            // IsNewTouch reports.
            data.bNewTouchKey = false;

            // A key already in the player's list or already recorded this session returns 0.
            for(int jj=0; jj<data.reactionkey_list.Length; jj++)
            {
                if( data.reactionkey_list[ jj ] == reaction_key )
                {
                    ret = 0;
                    break;
                }
            }
            
            // 他で表示済みのものかを判定
            if( data.new_reactionkey_list.Contains( reaction_key ) )
            {
                ret = 0;
            }
            

            // とれてないものなら、何か条件みたす？
            if( ret == 1 )
            {
                ret = 0;

                // For a new key the result is the checkpoint equal to reaction_count + 1, or 0 if
                // none matches; e.g. checkpoints 10,20 with reaction_count 9 return 10 and leave
                // reaction_count at 10.
                for( int kk = 0; kk < data.achievement_checkpoint.Length; kk++ )
                {
                    int val = int.Parse( data.achievement_checkpoint[ kk ] );
                    int val2 = data.reaction_count + 1;

                    if( val == val2 )
                    {
                        ret = val;
                        break;
                    }
                }
                
                data.bNewTouchKey = true;
                data.new_reactionkey_list.Add( reaction_key );
                data.reaction_count += 1;
                
            }

            return ret;
        }

        public JSONObject GetAchievement  (	)
        {
            return AchievementJson;
        }

        public int AddDetailCount( int ii )
        {
            // Index must be 0 to 5, the six slots created in Start.
            data.reaction_count_detail[ ii ] += 1;

            return data.reaction_count_detail[ ii ];
        }
        public void SetDetailCount( int ii, int val )
        {
            data.reaction_count_detail[ ii ] = val;
        }

        public bool IsNewTouch()
        {
            return data.bNewTouchKey;
        }

        public void SetServerTime( JSONObject json )
        {
            // DateTime.Parse reads the string with the current culture.
            data.ServerTime = DateTime.Parse(json.str);
        }
        public System.DateTime GetServerTime()
        {
            return data.ServerTime;
        }
        public void SetStartTime(System.DateTime now)
        {
            data.StartTime = now;
        }
        public double GetDifferenceTime(System.DateTime now)
        {
            double ret = 0;

            // The argument is only compared with StartTime; elapsed time is measured from
            // DateTime.Now. Thirty seconds after SetStartTime this returns about 30, and passing
            // StartTime itself returns 0.
            System.DateTime dt = DateTime.Now;
            if (now != data.StartTime)
            {
                return ((TimeSpan)(dt - data.StartTime)).TotalSeconds;
            }

            return ret;
        }

        public SurpriseData SurpriseData()
        {
            // type is -1 unless a successful Interrupt received surprise_data.
            return data.sSurpriseData;
        }

        public bool GetVoiceDropFlag( int level, int type )
        {
            bool ret = false;
            if( data.sCharaKye == null  )
            {
                Debug.LogError("error");
                return ret;
            }

            int ecounter = data.Table.Length;
            
            // Same first-match search as GetTouchkey, returning the entry's dorpflag, or false
            // when nothing matches; unlike GetTouchkey it logs nothing.
            for( int ii=0; ii<ecounter; ii++ )
            {
                if( data.Table[ ii ].level==level && data.Table[ ii ].type==type )
                {
                    ret = data.Table[ ii ].dorpflag;
                    break;
                }
            }

            return ret;
        }
    }

}
