/*
 * Holds item, shop, coin-charge and related records parsed from server JSON, plus the rules for
 * reading them. stItemsParameters keeps its numeric fields within fixed ranges and reads its three
 * param strings differently for each CategoryId. It also asks the game parameter singleton and the
 * Utage gallery save data whether a costume or unlock item may still be bought.
 * stShopItemsParameters describes a shop listing: its sale type, purchase limits and the item keys
 * it bundles. stBillngItemsParameters describes a coin charge product. The smaller record classes
 * only fill public fields from JSON, and each leaves its fields untouched unless every required
 * key is present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utage;
using System.Linq;

namespace GameManager
{
    // ===========================================================================
    /// <summary>
    /// アイテム情報
    /// </summary>
    /// <see cref="GameManager/Item/Const/ItemParameters"/>
    [System.Serializable]
    public class stItemsParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        [SerializeField]
        string itemId;
        /// <summary>
        /// Only CreateShopItemJsonData fills this; CreateItemJsonData leaves whatever value the
        /// object already had.
        /// </summary>
        [SerializeField]
        string shopId;
        [SerializeField]
        string itemIconId;
        [SerializeField]
        public string ItemName;
        [SerializeField]
        Items_CategoryId categoryid;
        /// <summary>
        /// The Num setter keeps this between 0 and 99, and both JSON loaders assign through Num, so
        /// a loaded value never leaves that range.
        /// </summary>
        [SerializeField]
        int num;            //保持数
        /// <summary>
        /// Written through CoinPrice, which keeps it between 0 and 9,999,999,999; only the shop
        /// loader sets it.
        /// </summary>
        [SerializeField]
        long coinPrice;
        /// <summary>
        /// Neither JSON loader here sets this field; it is written only through TradeRate, which
        /// keeps it between 0 and 99,999,999.
        /// </summary>
        [SerializeField]
        long tradeRate; // 買取金額
        [SerializeField]
        int yenPrice;
        [SerializeField]
        public Boolean ShopSalesFlag;
        [SerializeField]
        public Boolean ShopAddFlag;
        [SerializeField]
        public Boolean ShopAddDeleteFlag;
        [SerializeField]
        public bool SpecialFlag;
        [SerializeField]
        public bool NewFlag;
        [SerializeField]
        public bool UniqueFlag;
        [SerializeField]
        public string ItemDescription;      // 説明
        [SerializeField]
        public string UseDescription;       // 話数等の購入対象
        [SerializeField]
        string paymentid;
        /// <summary>
        /// The three param strings mean different things depending on CategoryId; the getters below
        /// decide which one to read. They start as empty strings, so Split and Equals have a value
        /// to work on when a record never supplied params3.
        /// </summary>
        [SerializeField]
        string param1 = string.Empty;
        [SerializeField]
        string param2 = string.Empty;
        [SerializeField]
        string param3 = string.Empty;

        //==========================================================
        // json
        //==========================================================
        /// <summary>
        /// アイテム用
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public bool CreateItemJsonData(JSONObject json)
        {
            // パラメータがNULLなら何もせずリターン
            if (json == null){
                return false;
            }

            // Every value is fetched before anything is checked. A key missing from the record
            // gives null here, and the check below relies on that.
            var StrItemKey = json.GetField("item_key");                 //アイテムキー
            var StrCategoryId = json.GetField("category");              //カテゴリID
            var StrItemName = json.GetField("name");                    //アイテム名
            var StrItemText = json.GetField("remarks");                 //原神アイテム説明文
            var strNum = json.GetField("num");                          //個数最大値
            var StrUniqueFlag = json.GetField("unique_flag");           //ユニークフラグ
            var StrFlag = json.GetField("get_data");                    //差分アイテムフラグ
            var strParams1 = json.GetField("params1");                  //特別なパラメータ１
            var strParams2 = json.GetField("params2");                  //特別なパラメータ２
            var strParams3 = json.GetField("params3");                  //特別なパラメータ３

            // All keys except get_data and params3 are required. If any is null, nothing is
            // assigned and the method returns false, so a half-filled object cannot come from this
            // path.
            if (StrItemKey != null && StrCategoryId != null && StrItemName != null && StrItemText != null &&
                strNum != null && StrUniqueFlag != null && strParams1 != null && strParams2 != null){
                itemId = StrItemKey.str;
                // The icon id is the item key itself, so icon lookups use the same string as
                // ItemId.
                this.ItemIconId = StrItemKey.str;
                // The cast accepts any integer, so an unknown category number becomes an enum
                // value with no name and falls to the default branch of every category switch.
                this.CategoryId = (Items_CategoryId)CalcManagerScript.GetIntFromString(StrCategoryId.str);
                this.ItemName = StrItemName.str;
                this.ItemDescription = StrItemText.str;
                // Both descriptions come from remarks on this path; the shop loader fills
                // UseDescription from shop_remarks instead.
                this.UseDescription = StrItemText.str;
                // Goes through the Num setter, so a record num of 150 is stored as 99 and -3 as 0.
                this.Num = CalcManagerScript.GetIntFromString(strNum.str);

                // Any positive number marks the item unique: "1" or "2" gives true, "0" gives
                // false.
                this.UniqueFlag = CalcManagerScript.GetIntFromString(StrUniqueFlag.str) > 0;
                if(StrFlag != null) {
                }

                this.Param1 = strParams1.str;
                this.Param2 = strParams2.str;
                // params3 is optional. When it is absent, Param3 keeps its previous value, which
                // is the empty string on a new object.
                if (strParams3 != null)
                {
                    this.Param3 = strParams3.str;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Shop-side loader for the same item type. Compared with CreateItemJsonData it also
        /// requires shopitem_id and price. It takes the use text from the optional shop_remarks and
        /// sets ShopId and CoinPrice. It returns false and assigns nothing unless every required
        /// key is present.
        /// </summary>
        public bool CreateShopItemJsonData(JSONObject json)
        {
            // パラメータがNULLなら何もせずリターン
            if (json == null)
            {
                return false;
            }

            var StrShopItemsKey = json.GetField("shopitem_id");            //アイテムキー
            var StrItemKey = json.GetField("item_key");                     //アイテムキー
            var StrCategoryId = json.GetField("category");                  //カテゴリID
            var StrItemName = json.GetField("name");                        //アイテム名
            var StrItemText = json.GetField("remarks");                     //原神アイテム説明文
            var StrUseItemText = json.GetField("shop_remarks");             //原神アイテム説明文
            var StrCoinPrice = json.GetField("price");                      //価格
            var strNum = json.GetField("num");                              //個数最大値
            var StrUniqueFlag = json.GetField("unique_flag");               //ユニークフラグ
            var strParams1 = json.GetField("params1");                      //特別なパラメータ１
            var strParams2 = json.GetField("params2");                      //特別なパラメータ２
            var strParams3 = json.GetField("params3");                      //特別なパラメータ３

            // shop_remarks and params3 are the only optional keys. Every other missing key aborts
            // the load before any field changes.
            if (StrShopItemsKey != null && StrItemKey != null && StrCategoryId != null && StrItemName != null &&
                StrItemText != null && StrCoinPrice != null && strNum != null && StrUniqueFlag != null &&
                strParams1 != null && strParams2 != null)
            {
                this.shopId = StrShopItemsKey.str;
                this.itemId = StrItemKey.str;
                this.ItemIconId = StrItemKey.str;
                this.CategoryId = (Items_CategoryId)CalcManagerScript.GetIntFromString(StrCategoryId.str);
                this.ItemName = StrItemName.str;
                this.ItemDescription = StrItemText.str;
                // Without shop_remarks, UseDescription keeps its earlier value, which may be null
                // on a new object.
                if (StrUseItemText != null) { this.UseDescription = StrUseItemText.str; }
                // The price is parsed as an int and then kept between 0 and 9,999,999,999 by
                // CoinPrice, so negative prices are stored as 0.
                this.CoinPrice = CalcManagerScript.GetIntFromString(StrCoinPrice.str);
                this.Num = CalcManagerScript.GetIntFromString(strNum.str);
               
                // Same rule as in CreateItemJsonData: the flag is true only when the parsed number
                // is greater than zero.
                if(CalcManagerScript.GetIntFromString(StrUniqueFlag.str) > 0){
                    this.UniqueFlag = true;
                }else{
                    this.UniqueFlag = false;
                }
                this.Param1 = strParams1.str;
                this.Param2 = strParams2.str;
                if (strParams3 != null)
                {
                    this.Param3 = strParams3.str;
                }

                return true;
            }

            return false;
        }

        //==========================================================
        // getter/setter
        //==========================================================
        public string ItemId
        {
            get { return itemId; }
            set
            {
                itemId = value;
            }
        }

        public string ShopId
        {
            get { return shopId; }
            set
            {
                shopId = value;
            }
        }

        public string ItemIconId
        {
            get { return itemIconId; }
            set
            {
                itemIconId = value;
            }
        }

        public Items_CategoryId CategoryId
        {
            get { return categoryid; }
            set { categoryid = value; }
        }

        /// <summary>
        /// The held count is kept between 0 and 99: 150 becomes 99, -3 becomes 0, and 42 stays 42.
        /// </summary>
        public int Num
        {
            get { return num; }
            set
            {
                if (value < 0)
                {
                    num = 0;
                }
                else if (value > 99)
                {
                    num = 99;
                }
                else
                {
                    num = value;
                }
            }
        }
        /// <summary>
        /// Kept between 0 and 9,999,999,999, which needs a long; the literal is larger than
        /// int.MaxValue.
        /// </summary>
        public long CoinPrice
        {
            get { return coinPrice; }
            set
            {
                if (value < 0)
                {
                    coinPrice = 0;
                }
                else if (value > 9999999999)
                {
                    coinPrice = 9999999999;
                }
                else
                {
                    coinPrice = value;
                }
            }
        }
        /// <summary>
        /// Kept between 0 and 99,999,999; out-of-range values snap to the nearest bound rather than
        /// throwing.
        /// </summary>
        public long TradeRate
        {
            get { return tradeRate; }
            set
            {
                if (value < 0)
                {
                    tradeRate = 0;
                }
                else if (value > 99999999)
                {
                    tradeRate = 99999999;
                }
                else
                {
                    tradeRate = value;
                }
            }
        }
        /// <summary>
        /// Kept between 0 and 99,999.
        /// </summary>
        public int YenPrice
        {
            get { return yenPrice; }
            set
            {
                if (value < 0)
                {
                    yenPrice = 0;
                }
                else if (value > 99999)
                {
                    yenPrice = 99999;
                }
                else
                {
                    yenPrice = value;
                }
            }
        }
        /// <summary>
        /// ターゲットキャラクターの取得
        /// </summary>
        public Items_TargetCharacterId TargetCharacter
        {
            get
            {
                // The result stays None when the category carries no target character, or when the
                // param text matches no enum member name.
                Items_TargetCharacterId result = Items_TargetCharacterId.None;
                switch (CategoryId)
                {
                    // param1がターゲットのカテゴリ
                    case Items_CategoryId.EncounterRate:
                    case Items_CategoryId.LovePoint:
                    case Items_CategoryId.Costume:
                    case Items_CategoryId.Scenario:
                    case Items_CategoryId.CostumePieces:
                        // Casts each index from 0 up to the number of enum names and compares that
                        // member's name with param1. For example, param1 "cha_miy" matches cha_miy
                        // if that member's value lies within this range. The comparison is exact
                        // and case-sensitive.
                        for (int i = 0; i < Enum.GetNames(typeof(Items_TargetCharacterId)).Length; i++)
                        {
                            if (((Items_TargetCharacterId)i).ToString().Equals(param1))
                            {
                                result = (Items_TargetCharacterId)i;
                            }
                        }
                        break;
                    // param2がターゲットのカテゴリ
                    case Items_CategoryId.SystemLimitOpen:
                        for (int i = 0; i < Enum.GetNames(typeof(Items_TargetCharacterId)).Length; i++)
                        {
                            if (((Items_TargetCharacterId)i).ToString().Equals(param2))
                            {
                                result = (Items_TargetCharacterId)i;
                            }
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 親密度上げ量を取得
        /// </summary>
        public int UpLovePoint
        {
            get
            {
                // For LovePoint items, param1 names the character (see TargetCharacter) and param2
                // holds the amount; every other category gives 0.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.LovePoint:
                        result = CalcManagerScript.GetIntFromString(param2);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// エンカウントレートを取得
        /// </summary>
        public int EncounterRate
        {
            get
            {
                // For EncounterRate items the rate comes from param2 while param1 names the
                // character; every other category gives 0.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.EncounterRate:
                        result = CalcManagerScript.GetIntFromString(param2);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 回復するAPの量を取得
        /// </summary>
        public int RecoverActionPoint
        {
            get
            {
                // Only AddActionPoint items carry a recovery amount, read from param1.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.AddActionPoint:
                        result = CalcManagerScript.GetIntFromString(param1);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 上げるAPの量を取得
        /// </summary>
        public int UpActionPointMax
        {
            get
            {
                // Only AddActionPointMax items raise the maximum, by the number read from param1.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.AddActionPointMax:
                        result = CalcManagerScript.GetIntFromString(param1);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// 追加するコイン量を取得
        /// </summary>
        public long AddCoin
        {
            get
            {
                // Parsed as an int and widened to long on return, so the amount never exceeds the
                // int range.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.Coin:
                        result = CalcManagerScript.GetIntFromString(param1);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 追加するSスロチケット
        /// </summary>
        public long AddLotteryPoint
        {
            get
            {
                // For Lottery items param1 holds the ticket count; TargetItem reads param2 of the
                // same record.
                int result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.Lottery:
                        result = CalcManagerScript.GetIntFromString(param1);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 交換するアイテム
        /// </summary>
        public string TargetItem
        {
            get
            {
                // For Lottery items param2 holds the key of the item handed out; every other
                // category gives an empty string.
                string result = string.Empty;
                switch (CategoryId)
                {
                    case Items_CategoryId.Lottery:
                        result = param2;
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 購入に必要な親密度量を取得
        /// </summary>
        public int LovePointForBuying
        {
            get
            {
                // 指定が無かった場合は親密度MaXを返す
                int result = 100;
                switch (CategoryId)
                {
                    case Items_CategoryId.Scenario:
                        result = CalcManagerScript.GetIntFromString(param2);
                        // For Scenario items param2 is the love level needed. "30" gives 30, and a
                        // parsed 0 is replaced by 100, the same value used when the category is
                        // not Scenario.
                        if(result == 0)
                        {
                            result = 100;
                        }
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 開けるシナリオのIDを取得
        /// </summary>
        public List<string> OpenScenarioIdList
        {
            get
            {
                // A new list is built on every read, so callers may change the result freely.
                // Split(',') does not trim, so "a, b" gives "a" and " b". An empty param gives a
                // list with one empty string.
                List<string> result = new List<string>();
                switch (CategoryId)
                {
                    case Items_CategoryId.Scenario:
                        // Scenario items keep their ids in param3, because param1 and param2
                        // already hold the character and the love level.
                        result = new List<string>(param3.Split(','));
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 開けるキャンペーンシナリオのIDを取得
        /// </summary>
        public List<string> OpenCampaignScenarioIdList
        {
            get
            {
                List<string> result = new List<string>();
                switch (CategoryId)
                {
                    case Items_CategoryId.CampaignScenario:
                        // Campaign scenario ids come from param1 as a comma-separated list.
                        result = new List<string>(param1.Split(','));
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 開けるCGのIDを取得
        /// </summary>
        public List<string> OpenCGIdList
        {
            get
            {
                List<string> result = new List<string>();
                switch (CategoryId)
                {
                    // CGギャラリーに登録
                    case Items_CategoryId.CG:
                        // CG ids come from param1; CheckIsBuyingScenarioCG checks each one against
                        // the gallery CG labels.
                        result = new List<string>(param1.Split(','));
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 開けるBGMのIDを取得
        /// </summary>
        public List<string> OpenBGMIdList
        {
            get
            {
                List<string> result = new List<string>();
                switch (CategoryId)
                {
                    // BGMギャラリーに登録
                    case Items_CategoryId.BGM:
                        // BGM ids come from param1 and are checked against the gallery sound
                        // labels.
                        result = new List<string>(param1.Split(','));
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 開けるスタンプのIDを取得
        /// </summary>
        public List<string> OpenStampIdList
        {
            get
            {
                List<string> result = new List<string>();
                switch (CategoryId)
                {
                    // スタンプギャラリーに登録
                    case Items_CategoryId.Stamp:
                        // Stamp ids come from param1 in the same comma-separated form.
                        result = new List<string>(param1.Split(','));
                        break;
                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// 追加する原神のかけらの量を取得
        /// </summary>
        public long AddPiece
        {
            get
            {
                // This is the only amount getter that parses with GetLongFromString, so a pieces
                // value may go beyond the int range.
                long result = 0;
                switch (CategoryId)
                {
                    case Items_CategoryId.Pieces:
                        result = CalcManagerScript.GetLongFromString(param1);
                        break;

                    default:
                        break;
                }

                return result;
            }
        }
        /// <summary>
        /// Count for CampaignRunItem items, read from param1; every other category gives 0.
        /// </summary>
        public long AddCampaignRunItem
        {
            get
            {
                int result = 0;

                switch (CategoryId)
                {
                    case Items_CategoryId.CampaignRunItem:
                        result = CalcManagerScript.GetIntFromString(param1);
                        break;

                    default:
                        break;

                }
                return result;
            }
        }

        /// <summary>
        /// 解放機能を取得
        /// </summary>
        public string SystemLimitOpenId
        {
            get
            {
                // For SystemLimitOpen items param1 names the feature to unlock, and param2 names
                // the character (see TargetCharacter).
                string result = string.Empty;
                switch (CategoryId)
                {
                    case Items_CategoryId.SystemLimitOpen:
                        result = param1;
                        break;

                    default:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// param1の取得・設定
        /// </summary>
        public string Param1
        {
            get { return param1; }
            // Unlike the Param setters in stShopItemsParameters, these store null as given.
            set { param1 = value; }
        }

        /// <summary>
        /// param2の取得・設定
        /// </summary>
        public string Param2
        {
            get { return param2; }
            set { param2 = value; }
        }

        /// <summary>
        /// param3の取得・設定
        /// </summary>
        public string Param3
        {
            get { return param3; }
            set { param3 = value; }
        }

        /// <summary>
        /// 内課金のIDを取得
        /// </summary>
        public string PaymentId
        {
            get { return paymentid; }
            set { paymentid = value; }
        }

        /// <summary>
        /// 衣装購入をチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckIsBuyingCostume()
        {
            // A costume can be bought only while GetItemParameter finds no entry for this itemId.
            // Owned costumes and all other categories give false.
            switch (CategoryId)
            {
                case Items_CategoryId.Costume:
                    // すでにこのアイテムが購入していた場合はFalse
                    if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(itemId) != null)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 下取りが可能かどうか
        /// </summary>
        /// <returns></returns>
        public bool CheckIsTradingCostume()
        {
            // Uses the same test as CheckIsBuyingCostume: true only for a Costume that
            // GetItemParameter does not yet report.
            switch (CategoryId)
            {
                case Items_CategoryId.Costume:
                    // すでにこのアイテムを持っていた場合はFalse
                    if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(itemId) != null)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 記念回想モードの購入可能かどうか
        /// </summary>
        /// <returns></returns>
        public bool CheckIsBuyingScenarioCG()
        {
            // Starts true and is cleared at the first id the gallery does not report as open. So
            // true after a loop means every listed id is already unlocked.
            bool allOpenFlag = true;
            switch (CategoryId)
            {
                // シナリオ
                case Items_CategoryId.Scenario:
                    // Each scenario id is looked up in the Utage system save gallery. The loop
                    // stops at the first one not yet recorded.
                    foreach (string scenarioId in OpenScenarioIdList)
                    {
                        if (!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UtageEngine.SystemSaveData.GalleryData.CheckSceneLabels(scenarioId))
                        {
                            allOpenFlag = false;
                            break;
                        }
                    }
                    //　すべてが開放されている場合
                    if (allOpenFlag)
                    {
                        return false;
                    }
                    else
                    {
                        // With at least one scenario still locked, the item also needs the target
                        // character's LoveLevel to reach LovePointForBuying. A LoveLevel of 45
                        // against a requirement of 30 gives true; 20 against 30 falls through to
                        // false.
                        switch (TargetCharacter)
                        {
                            case Items_TargetCharacterId.cha_hal:
                                if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Haruka).LoveLevel >= this.LovePointForBuying)
                                {
                                    // 親密度が指定値以上だったらTrue
                                    return true;
                                }
                                break;
                            case Items_TargetCharacterId.cha_miy:
                                if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Miyu).LoveLevel >= this.LovePointForBuying)
                                {
                                    // 親密度が指定値以上だったらTrue
                                    return true;
                                }
                                break;
                            case Items_TargetCharacterId.cha_sak:
                                if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Sakumi).LoveLevel >= this.LovePointForBuying)
                                {
                                    // 親密度が指定値以上だったらTrue
                                    return true;
                                }
                                break;
                            case Items_TargetCharacterId.cha_hib:
                                if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Hibiki).LoveLevel >= this.LovePointForBuying)
                                {
                                    // 親密度が指定値以上だったらTrue
                                    return true;
                                }
                                break;
                            case Items_TargetCharacterId.cha_kyo:
                                if (SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Kyouko).LoveLevel >= this.LovePointForBuying)
                                {
                                    // 親密度が指定値以上だったらTrue
                                    return true;
                                }
                                break;
                            // A target of None, or any character not listed above, leaves the
                            // switch and ends at the final return false.
                            default:
                                break;
                        }
                    }
                    break;
                // キャンペーンシナリオ
                case Items_CategoryId.CampaignScenario:
                    // Campaign scenarios need no love level: one locked id is enough to allow
                    // buying.
                    foreach (string scenarioId in OpenCampaignScenarioIdList)
                    {
                        if (!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UtageEngine.SystemSaveData.GalleryData.CheckSceneLabels(scenarioId))
                        {
                            allOpenFlag = false;
                            break;
                        }
                    }
                    //　すべてが開放されている場合
                    if (allOpenFlag)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                // CG
                case Items_CategoryId.CG:
                    // CG ids are checked with CheckCgLabel rather than CheckSceneLabels; any
                    // locked id allows buying.
                    foreach (string openId in OpenCGIdList)
                    {
                        if (!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UtageEngine.SystemSaveData.GalleryData.CheckCgLabel(openId))
                        {
                            allOpenFlag = false;
                            break;
                        }
                    }
                    //　すべてが開放されている場合
                    if (allOpenFlag)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                // BGM
                case Items_CategoryId.BGM:
                    // BGM ids are checked with CheckSoundLabels; any locked id allows buying.
                    foreach (string openId in OpenBGMIdList)
                    {
                        if (!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.UtageEngine.SystemSaveData.GalleryData.CheckSoundLabels(openId))
                        {
                            allOpenFlag = false;
                            break;
                        }
                    }
                    //　すべてが開放されている場合
                    if (allOpenFlag)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                // スタンプ
                case Items_CategoryId.Stamp:
                    //　すべてが開放されている場合
                    if (allOpenFlag)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
            }
            // Reached by categories without a case here, and by Scenario items whose character's
            // love level is too low.
            return false;
        }
    }

    // ===========================================================================
    /// <summary>
    /// ショップアイテムのパラメータ情報
    /// </summary>
    /// <see cref="GameManager/Item/Const/ShopItemParameters"/>
    [System.Serializable]
    public class stShopItemsParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        [SerializeField]
        string shopId;
        /// <summary>
        /// Also serves as the icon id: ShopIconId returns this value.
        /// </summary>
        [SerializeField]
        string shopKey;
        public string ShopName;
        [SerializeField]
        ShopItems_CategoryId categoryid;
        [SerializeField]
        long coinPrice;
        [SerializeField]
        string shopDescription;
        /// <summary>
        /// Filled from short_remarks; shown as given, without the wrapping that ShopDescription
        /// adds.
        /// </summary>
        public string ShopIconText;
        public ShopItems_SaleType SaleType;               // セール状況
        /// <summary>
        /// Not serialized, and only ever set to true, by the loader when a bundled key contains
        /// "itm_e".
        /// </summary>
        bool isMainScenarioItem;            // 本編シナリオアイテム
        [SerializeField]
        string param1 = string.Empty;
        [SerializeField]
        string param2 = string.Empty;
        [SerializeField]
        string startDate = string.Empty;
        [SerializeField]
        string endDate = string.Empty;
        /// <summary>
        /// Stays -1 until a record is loaded, so blank entries made by CreateBlankShopItem keep -1.
        /// </summary>
        [SerializeField]
        int sortID = -1;
        /// <summary>
        /// Keys of the items bundled in this listing; IsSetSale counts them.
        /// </summary>
        [SerializeField]
        List<string> itemList = new List<string>();
        [SerializeField]
        int purchaseNum;
        [SerializeField]
        public ShopItems_SaleStateType ShopSalesState;
        /// <summary>
        /// Set only by CreateBlankShopItem, to mark a placeholder entry that has a category but no
        /// shop data.
        /// </summary>
        [SerializeField]
        public Boolean IsBlank;

        //==========================================================
        // json
        //==========================================================
        public bool CreateShopItemJsonData(JSONObject json)
        {
            // パラメータがNULLなら何もせずリターン
            if (json == null)
            {
                return false;
            }

            // Every key is fetched first; the check below decides whether anything is written.
            var StrShopKey = json.GetField("shopitem_id");                  //ショップアイテムID
            var StrItemKey = json.GetField("shopitem_key");                 //ショップアイテムキー
            var StrName = json.GetField("name");                            //ショップアイテム名
            var StrCategoryId = json.GetField("category");                  //カテゴリ
            var StrCoinPrice = json.GetField("price");                      //価格
            var StrShopRemarks = json.GetField("shop_remarks");             //ショップアイテム説明文
            var StrShortRemarks = json.GetField("short_remarks");           //ショップアイテム短縮説明文
            var StrShopType = json.GetField("type");                        //セール情報
            var strParams1 = json.GetField("params1");
            var strParams2 = json.GetField("params2");
            var strStartDate = json.GetField("start_date");
            var strEndDate = json.GetField("end_date");
            var strSortNum = json.GetField("sort");
            var strSaleFlag = json.GetField("sale");
            var strPurchaseNum = json.GetField("purchase_num");
            var StrItemList = json.GetField("item_list");                   //ショップアイテムに含まれるアイテムリスト

            // Fifteen keys are required; only item_list may be missing. One null aborts the load
            // with no field changed.
            if (StrShopKey != null && StrItemKey != null && StrName != null && StrCategoryId != null &&
                StrCoinPrice != null && StrShopRemarks != null && StrShortRemarks != null && StrShopType != null && strParams1 != null &&
                strParams2 != null && strStartDate != null && strEndDate != null && strSortNum != null && strSaleFlag != null && strPurchaseNum != null)
            {
                this.shopId = StrShopKey.str;
                this.shopKey = StrItemKey.str;
                this.ShopName = StrName.str;
                this.categoryid = (ShopItems_CategoryId)CalcManagerScript.GetIntFromString(StrCategoryId.str);
                // Parsed as an int, then kept between 0 and 9,999,999,999 by CoinPrice.
                this.CoinPrice = CalcManagerScript.GetIntFromString(StrCoinPrice.str);
                this.ShopDescription = StrShopRemarks.str;
                this.ShopIconText = StrShortRemarks.str;
                // SaleType controls how NumBuyLimit and IsLimitedIcon read Param1 and Param2.
                this.SaleType = (ShopItems_SaleType)CalcManagerScript.GetIntFromString(StrShopType.str);
                this.Param1 = strParams1.str;
                this.Param2 = strParams2.str;
                this.startDate = strStartDate.str;
                this.endDate = strEndDate.str;
                this.sortID = CalcManagerScript.GetIntFromString(strSortNum.str);
                // These two keys are read as JSON numbers (.n) and truncated to int, while the
                // other numeric keys are parsed from their string form.
                this.ShopSalesState = (ShopItems_SaleStateType)(int)strSaleFlag.n;
                // Goes through PurchaseNum, so a value of 120 is stored as 99.
                this.PurchaseNum = (int)strPurchaseNum.n;

                // Item keys are appended to the existing list without clearing it, so loading
                // twice into one object lists each key twice. Entries that are null or lack
                // item_key are skipped.
                if (StrItemList != null)
                {
                    for (int i = 0; i < StrItemList.Count; i++)
                    {
                        if (StrItemList[i] != null) {
                            var StrItemKeyNow = StrItemList[i].GetField("item_key");
                            if (StrItemKeyNow != null)
                            {
                                this.itemList.Add(StrItemKeyNow.str);

                                // 本編シナリオ
                                if (StrItemKeyNow.str.Contains("itm_e"))
                                {
                                    isMainScenarioItem = true;
                                }
                            }
                        }
                    }
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Produces a placeholder for a category slot. Only the category and IsBlank change; the
        /// other fields keep their defaults, such as sortID -1 and an empty item list.
        /// </summary>
        public void CreateBlankShopItem(ShopItems_CategoryId shopItems_CategoryId)
        {
            categoryid = shopItems_CategoryId;
            IsBlank = true;
        }

        //==========================================================
        // getter/setter
        //==========================================================
        /// <summary>
        /// ID
        /// </summary>
        public string ShopId
        {
            get { return this.shopId; }
            set
            {
                this.shopId = value;
            }
        }
        /// <summary>
        /// ShopIcon
        /// </summary>
        public string ShopIconId
        {
            // No separate icon field exists; the icon is looked up by the shop key.
            get { return this.ShopKey; }
        }
        /// <summary>
        /// オリジナルId
        /// </summary>
        public string ShopKey
        {
            get { return this.shopKey; }
            set
            {
                this.shopKey = value;
            }
        }
        /// <summary>
        /// カテゴリID
        /// </summary>
        public ShopItems_CategoryId CategoryId
        {
            get { return this.categoryid; }
            set { this.categoryid = value; }
        }
        /// <summary>
        /// 使用される通貨額
        /// </summary>
        public long CoinPrice
        {
            // Same bounds as stItemsParameters.CoinPrice: below 0 becomes 0, above 9,999,999,999
            // becomes that value.
            get { return this.coinPrice; }
            set
            {
                if (value < 0)
                {
                    this.coinPrice = 0;
                }
                else if (value > 9999999999)
                {
                    this.coinPrice = 9999999999;
                }
                else
                {
                    this.coinPrice = value;
                }
            }
        }

        /// <summary>
        /// アイテム説明設定
        /// </summary>
        public string ShopDescription
        {
            // The getter wraps the stored text between "[000000]" and "[-]" while the setter
            // stores it raw. Writing a read value back therefore wraps it a second time.
            get { return "[000000]" + shopDescription + "[-]"; }
            set
            {
                this.shopDescription = value;
            }
        }

        public string Param1
        {
            get { return param1; }
            set
            {
                // A null value is ignored, so Param1 keeps its previous value, or the empty
                // string, and later Equals calls have a string to work on.
                if(value != null)
                {
                    param1 = value;
                }
            }
        }

        public string Param2
        {
            get { return param2; }
            set
            {
                // Same null guard as Param1; IsLimitedIcon calls Equals on this value.
                if(value != null)
                {
                    param2 = value;
                }
            }
        }

        //======================
        // 計算
        //======================

        public int NumBuyLimit
        {
            get
            {
                // Only NumBuyLimit sales carry a limit, read from Param1. "3" gives 3, while "0",
                // a negative number or any other sale type gives 0.
                int result;
                switch (SaleType)
                {
                    case ShopItems_SaleType.NumBuyLimit:
                        result = CalcManagerScript.GetIntFromString(Param1);
                        if (result > 0)
                        {
                            return result;
                        }
                        break;
                    default:
                        break;
                }
                return 0;
            }
        }

        public bool IsLimitedIcon
        {
            get
            {
                // True only for a NumBuyLimit sale whose Param2 is exactly "1"; "01" or " 1" does
                // not match.
                if (SaleType == ShopItems_SaleType.NumBuyLimit && Param2.Equals("1"))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsMainScenarioItem
        {
            // Derived once while loading item_list; see the itm_e check in CreateShopItemJsonData.
            get { return isMainScenarioItem; }
        }
        
        public string StartDate
        {
            // Dates are kept as the raw strings from the record; nothing in this class parses or
            // compares them.
            get { return this.startDate; }
            set
            {
                this.startDate = value;
            }
        }

        public string EndDate
        {
            get { return this.endDate; }
            set
            {
                this.endDate = value;
            }
        }

        public int SortID
        {
            get { return this.sortID; }
            set
            {
                this.sortID = value;
            }
        }

        public List<string> ItemList
        {
            // Returns the live list, so changes made by a caller also change this listing and
            // IsSetSale.
            get { return itemList; }
        }

        public bool IsSetSale
        {
            get
            {
                // A listing with two or more item keys counts as a set; one key or none does not.
                if (ItemList.Count > 1)
                {
                    return true;
                }
                return false;
            }
        }

        public int PurchaseNum
        {
            // Kept between 0 and 99, like stItemsParameters.Num.
            get { return purchaseNum; }
            set
            {
                if (value < 0)
                {
                    purchaseNum = 0;
                }
                else if (value > 99)
                {
                    purchaseNum = 99;
                }
                else
                {
                    purchaseNum = value;
                }
            }
        }

    }

    // ===========================================================================
    /// <summary>
    /// チャージ情報
    /// </summary>
    [Serializable]
    public class stBillngItemsParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        [SerializeField]
        string coinId;
        /// <summary>
        /// Filled from coin_key during loading.
        /// </summary>
        [SerializeField]
        string coinIconId;
        [SerializeField]
        public string ShopName;
        /// <summary>
        /// After a successful load this is always Items_CategoryId.Coin, whatever the record says.
        /// </summary>
        [SerializeField]
        Items_CategoryId categoryid;
        [SerializeField]
        long addCoin;
        [SerializeField]
        int yenPrice;
        [SerializeField]
        string paymentid;
        [SerializeField]
        public Boolean ShopSalesFlag;
        [SerializeField]
        public Boolean ShopAddFlag;
        [SerializeField]
        public Boolean ShopAddDeleteFlag;
        [SerializeField]
        public bool SpecialFlag;
        [SerializeField]
        public bool NewFlag;
        [SerializeField]
        public bool UniqueFlag;

        //==========================================================
        // json
        //==========================================================
        //コイン用
        /// <summary>
        /// コイン用
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public bool CreateBillngItemJsonData(JSONObject json)
        {
            // パラメータがNULLなら何もせずリターン
            if (json == null)
            {
                return false;
            }

            // coin_key is fetched with the rest, but only id, num, price and payment_id are
            // required by the check below.
            var StrId = json.GetField("id");                    //アイテムキー
            var StrKey = json.GetField("coin_key");             //アイテムキー
            var StrAddCoin = json.GetField("num");              //追加するコインの量
            var StrYenPrice = json.GetField("price");           //価格
            var strPaymentId = json.GetField("payment_id");     //内課金のID

            if (StrId != null && StrAddCoin != null && StrYenPrice != null && strPaymentId != null)
            {
                this.CoinId = StrId.str;
                // Parsed with GetIntFromString, so the stored amount stays within the int range.
                this.addCoin = CalcManagerScript.GetIntFromString(StrAddCoin.str);
                // Goes through YenPrice, so the price is kept between 0 and 99,999.
                this.YenPrice = CalcManagerScript.GetIntFromString(StrYenPrice.str);
                this.PaymentId = strPaymentId.str;
                CategoryId = Items_CategoryId.Coin;

                coinIconId = StrKey.str;
                // Builds the display name from the amount, so num "500" gives "500コイン".
                ShopName = this.AddCoin.ToString() + "コイン";

                return true;
            }
            return false;
        }
        /// <summary>
        /// コイン画像名を作成
        /// </summary>
        /// <param name="addcoin"></param>
        /// <returns></returns>
        private string CreateCoinTextureName(long addcoin)
        {
            // Picks an icon tier by amount: below 10 gives itm_z001, 10 to 99 itm_z002, 100 to 499
            // itm_z003, 500 to 999 itm_z004, and 1000 or more itm_z005. For example, 250 gives
            // itm_z003, and a negative amount gives itm_z001.
            string path = "itm_z001";
            if (addcoin < 10)
            {
                path = "itm_z001";
            }
            else if (addcoin < 100)
            {
                path = "itm_z002";
            }
            else if (addcoin < 500)
            {
                path = "itm_z003";
            }
            else if (addcoin < 1000)
            {
                path = "itm_z004";
            }
            else if (addcoin >= 1000)
            {
                path = "itm_z005";
            }
            return path;
        }

        //==========================================================
        // getter/setter
        //==========================================================
        /// <summary>
        /// コインアイテム情報
        /// </summary>
        public string CoinId
        {
            get { return this.coinId; }
            set {
                this.coinId = value;
            }
        }

        /// <summary>
        /// コインIcon
        /// </summary>
        public string CoinIconId
        {
            get { return this.coinIconId; }
            set {
                this.coinIconId = value;
            }
        }

        /// <summary>
        /// カテゴリID
        /// </summary>
        public Items_CategoryId CategoryId
        {
            get { return this.categoryid; }
            set { this.categoryid = value; }
        }

        /// <summary>
        /// Kept between 0 and 9,999,999,999.
        /// </summary>
        public long AddCoin
        {
            get { return addCoin; }
            set
            {
                if (value < 0)
                {
                    this.addCoin = 0;
                }
                else if (value > 9999999999)
                {
                    this.addCoin = 9999999999;
                }
                else
                {
                    this.addCoin = value;
                }
            }
        }

        /// <summary>
        /// Same 0 to 99,999 bounds as stItemsParameters.YenPrice.
        /// </summary>
        public int YenPrice
        {
            get { return yenPrice; }
            set
            {
                if (value < 0)
                {
                    this.yenPrice = 0;
                }
                else if (value > 99999)
                {
                    this.yenPrice = 99999;
                }
                else
                {
                    this.yenPrice = value;
                }
            }
        }
        public string PaymentId
        {
            get { return this.paymentid; }
            set { this.paymentid = value; }
        }
    }
    // ===========================================================================
    /// <summary>
    /// スロット情報
    /// </summary>
    /// <see cref="Scripts/StartManagerScript"/>
    [Serializable]
    public class stSlotParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        public SlotItemType slotItemType;
        public string Id = string.Empty;       // roulette_list2のslot_item_setの_keyを指定してください。
        /// <summary>
        /// SerializeField lets Unity save this private field, and code reaches it through
        /// TextureResourcePath.
        /// </summary>
        [SerializeField]
        string textureResourcePath = string.Empty;
        public string TextureResourcePath
        {
            get { return textureResourcePath; }
            set { textureResourcePath = value; }
        }
    }

    // ===========================================================================
    [Serializable]
    public class LocationParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        /// <summary>
        /// キーID
        /// </summary>
        public string key = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// サーバー用ID
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// 使用フラグ
        /// </summary>
        public int use = -1;
        /// <summary>
        /// デフォルトフラグ
        /// </summary>
        public int def = -1;
        /// <summary>
        /// プロフィールデフォルトフラグ
        /// </summary>
        public int profileDef = -1;

        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            // A null record, or one missing any of the six keys, returns false and leaves the -1
            // and empty-string defaults in place.
            if (json != null)
            {
                var strKey = json.GetField("key");
                var strName = json.GetField("name");
                var strId = json.GetField("id");
                // The server key is "used", while the field is named use.
                var strUse = json.GetField("used");
                var strDef = json.GetField("def");
                var strProfileDef = json.GetField("profile_def");

                if (strKey != null && strName != null && strId != null && strUse != null && strDef != null && strProfileDef != null)
                {
                    key = strKey.str;
                    name = strName.str;
                    id = strId.str;
                    // The three flags are read as JSON numbers and truncated to int, so 1.0
                    // becomes 1.
                    use = (int)strUse.n;
                    def = (int)strDef.n;
                    profileDef = (int)strProfileDef.n;
                    return true;
                }
            }
            return false;
        }
    }

    // ===========================================================================
    [Serializable]
    public class CostumeParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        /// <summary>
        /// キーID
        /// </summary>
        public string key = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// テキスト
        /// </summary>
        public string text = string.Empty;
        /// <summary>
        /// サーバー用ID
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// デフォルトフラグ
        /// </summary>
        public int def = -1;


        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            if (json != null)
            {
                var strKey = json.GetField("key");
                var strName = json.GetField("name");
                var strText = json.GetField("text");
                var strId = json.GetField("id");
                var strDef = json.GetField("def");

                // All five keys are required; def is read as a number and truncated, while the
                // other fields are stored as strings.
                if (strKey != null && strName != null && strText != null && strId != null && strDef != null)
                {
                    key = strKey.str;
                    name = strName.str;
                    text = strText.str;
                    id = strId.str;
                    def = (int)strDef.n;
                    return true;
                }
            }
            return false;
        }
    }

    // ===========================================================================
    [Serializable]
    public class FavorableParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        /// <summary>
        /// キーID
        /// </summary>
        public string key = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// サーバー用ID
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// 好感度レベル low
        /// </summary>
        public int level_low = -1;
        /// <summary>
        /// 好感度レベル hi
        /// </summary>
        public int level_hi = -1;
        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            if (json != null)
            {
                var strKey = json.GetField("key");
                var strName = json.GetField("name");
                var strId = json.GetField("id");
                var strLevelLow = json.GetField("level_low");
                var strLevelHi = json.GetField("level_hi");

                // All five keys must be present; otherwise the method returns false and the -1
                // level defaults stay in place.
                if (strKey != null && strName != null && strId != null && strLevelLow != null && strLevelHi != null)
                {
                    key = strKey.str;
                    name = strName.str;
                    id = strId.str;
                    // Both bounds are truncated from JSON numbers; nothing here checks that
                    // level_low is at most level_hi.
                    level_low = (int)strLevelLow.n;
                    level_hi = (int)strLevelHi.n;
                    return true;
                }
            }
            return false;
        }
    }

    // ===========================================================================
    [Serializable]
    public class PoseParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        public string id = string.Empty;
        public string key = string.Empty;
        public string name = string.Empty;
        public int def = 0;
        public int replay = 0;

        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            if (json != null)
            {
                var strId = json.GetField("id");
                var strKey = json.GetField("key");
                var strName = json.GetField("name");
                var strDef = json.GetField("def");
                var strReplay = json.GetField("replay");

                // def and replay are read as JSON numbers; the other three fields are stored as
                // strings. Any missing key leaves every field unchanged.
                if (strId != null && strKey != null && strName != null && strDef != null && strReplay != null)
                {
                    id = strId.str;
                    key = strKey.str;
                    name = strName.str;
                    def = (int)strDef.n;
                    replay = (int)strReplay.n;
                    return true;
                }
            }
            return false;
        }
    }

    // ===========================================================================
    [Serializable]
    public class FaceParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        public string id = string.Empty;
        public string key = string.Empty;
        public string name = string.Empty;
        public int def = 0;

        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            if (json != null)
            {
                var strId = json.GetField("id");
                var strKey = json.GetField("key");
                var strName = json.GetField("name");
                var strDef = json.GetField("def");

                // Same pattern as PoseParameters without replay: four required keys, with def
                // truncated to int.
                if (strId != null && strKey != null && strName != null && strDef != null)
                {
                    id = strId.str;
                    key = strKey.str;
                    name = strName.str;
                    def = (int)strDef.n;
                    return true;
                }
            }
            return false;
        }
    }

    // ===========================================================================
    [Serializable]
    public class stRewordParameters
    {
        //================================================================
        // メンバ変数
        //================================================================
        public int itemNum;
        public string itemKey = string.Empty;
        public string itemName = string.Empty;
        public string titleText = string.Empty;
        public string reasonText = string.Empty;

        //================================================================
        // 初期化
        //================================================================
        public bool CreateParamFromJsonData(JSONObject json)
        {
            if (json != null)
            {
                var strTitle = json.GetField("title");
                var strItemKey = json.GetField("item_key");
                var strName = json.GetField("name");
                var strItemNum = json.GetField("num");
                var strReason = json.GetField("msg");

                // title is fetched but is not among the keys this check requires.
                if (strItemKey != null && strName != null && strItemNum != null && strReason != null)
                {
                    itemKey = strItemKey.str;
                    itemName = strName.str;
                    // num is read as a JSON number and truncated, so 2.0 gives 2.
                    itemNum = (int)strItemNum.n;
                    titleText = strTitle.str;
                    reasonText = strReason.str;
                    return true;
                }
            }
            return false;
        }

        public string messageText
        {
            get
            {
                // More than one item adds the count, so an item named Ticket with itemNum 3 gives
                // "Ticket\n3個獲得！". A count of 1 or 0 gives "Ticket\n獲得！".
                if(itemNum > 1)
                {
                    return itemName + "\n" + itemNum.ToString() + "個獲得！";
                }
                else
                {
                    return itemName + "\n獲得！";
                }
            }
        }
    }

     /// <summary>
     /// Plain string holder with no loader or Serializable attribute; every field starts as an
     /// empty string until a caller assigns it.
     /// </summary>
     public class LoginPanelData
    {
		public string id = string.Empty;
		public string cg_key = string.Empty;
		public string file_path = string.Empty;
		public string open_date = string.Empty;
		public string close_date = string.Empty;
		public string panel_list = string.Empty;
    }
}
