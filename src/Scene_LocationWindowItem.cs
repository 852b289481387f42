/*
 * Runs a popup for choosing and using owned items (stamina, amulet, present and one campaign slot)
 * on either a location-move scene or a touch-mode scene. The ImageLoad coroutines put icon
 * textures into the icon arrays. The IsHave* methods read owned counts from
 * GameParameterManegerScript into HaveCounts and enable or gray out each row. OpneWindowUseItem
 * lays out the window for an ITEM_TYPE. A click starts UsedItem, which hands the item key to
 * ItemUseManagerScript, and ColItemUseRoutine then waits for that window to close and refreshes
 * counts before resuming the active scene controller. UsedItem ignores a click until the matching
 * IsHave* call has stored a positive count.
 */
using GameManager;
using System.Collections;
using UnityEngine;

/// <summary>
/// Serialized references are wired in the Unity inspector. The normal and event variants of the
/// location and touch controllers are chosen by comparing the current scene name, so usually only
/// one of each pair is used at a time.
/// </summary>
public class Scene_LocationWindowItem : MonoBehaviour
{

    /// <summary>
    /// アイテム一覧
    /// </summary>
    public enum ITEM_LIST
    {
        //表示順です
        STAMINA_01 = 0,  //体力
        /// <summary>
        /// Ordinals are used directly as indexes into ItemKey and HaveCounts, so inserting or
        /// reordering members shifts every lookup: STAMINA uses 0–2, AMULET 3–12 and PRESENT 13–22.
        /// </summary>
        STAMINA_02,
        STAMINA_03,
        AMULET_01,  //おまじない
        AMULET_02,
        AMULET_03,
        AMULET_04,
        AMULET_05,
        AMULET_06,
        AMULET_07,
        AMULET_08,
        AMULET_09,
        AMULET_10,
        PRESENT_01,  //プレゼント
        PRESENT_02,
        PRESENT_03,
        PRESENT_04,
        PRESENT_05,
        PRESENT_06,
        PRESENT_07,
        PRESENT_08,
        PRESENT_09,
        PRESENT_10,
        /// <summary>
        /// CAMPAIGN_01 is ordinal 23, the ItemKey slot that ImageLoad(string) overwrites;
        /// ImageLoad(string) and IsHaveCampaignItem hard-code 23, so it must remain in this
        /// position.
        /// </summary>
        CAMPAIGN_01,

    }

    private const int ItemCnt = 5;

    /// <summary>
    /// アイテムアイコンテクスチャパス　※パス構成(Const)
    /// </summary>
    private const string PREFIX_ITEM_TEXTURE_PATH = "/Resources/texture/";
    /// <summary>
    /// Appended to every icon path in both ImageLoad overloads, after ItemIconResourcePath and the
    /// item key.
    /// </summary>
    private const string SUFFIX_ITEM_TEXTURE_PATH = ".png";

    //テキスト位置
    private const int POS_Y_TEXT01 = 144;
    /// <summary>
    /// Y offsets for the Summary1 label in OpneWindowUseItem: TEXT01 for stamina, TEXT02 for all
    /// three NON_* cases, TEXT03 for amulet and TEXT04 for present.
    /// </summary>
    private const int POS_Y_TEXT02 = 50;
    private const int POS_Y_TEXT03 = 235;
    private const int POS_Y_TEXT04 = 120;
    //ボタン位置
    private const int POS_Y_BUTTON01 = -132;
    /// <summary>
    /// The cancel and shop buttons always share one of these Y values and sit mirrored at x = -163
    /// and x = 163.
    /// </summary>
    private const int POS_Y_BUTTON02 = -132;
    private const int POS_Y_BUTTON03 = -226;
    private const int POS_Y_BUTTON04 = -120;

    //テキスト
    private const string TEXT_O1 = "使用するアイテムを選んでください。";
    /// <summary>
    /// Prepended to TEXT_O1 on its own line when OpneWindowUseItem is called with add set to true
    /// for STAMINA; the leading spaces indent it on the label.
    /// </summary>
    private const string TEXT_O1b = "\u3000\u3000 \u3000体力がありません！";
    private const string TEXT_O1p = "プレゼントするアイテムを選んでください";
    /// <summary>
    /// The embedded \n breaks each message over two lines; TEXT_O2a, O2b and O2c go with
    /// NON_STAMINA, NON_AMULET and NON_PRESENT.
    /// </summary>
    private const string TEXT_O2a = "体力回復アイテムを\n持っていません。";
    private const string TEXT_O2b = "おまじないアイテムを\n持っていません。";
    private const string TEXT_O2c = "プレゼントアイテムを\n持っていません。";

    [SerializeField]
    private bool ModePresent;

    // 使用タイプ
    public enum ITEM_TYPE
    {
        /// <summary>
        /// Only STAMINA, AMULET and PRESENT load icons in ImageLoad; the NON_ values only choose a
        /// message layout in OpneWindowUseItem.
        /// </summary>
        STAMINA = 0,  //体力
        AMULET,  //おまじない
        PRESENT,//プレゼント
        NON_STAMINA, //体力アイテム非所持
        NON_AMULET,//おまじない非所持
        NON_PRESENT,//プレゼント非所持
    }

    /// <summary>
    /// objMaster is the popup root that is shown on open and hidden in CloseWindow; Summary1 is
    /// looked up under it by name on every layout change.
    /// </summary>
    [SerializeField]
    GameObject objMaster;
    [SerializeField]
    GameObject objIconStamina;
    [SerializeField]
    GameObject objIconAmulet;
    /// <summary>
    /// objUIWindow2's UISprite width and height are set per type from the SIZE_WINDOW vectors.
    /// </summary>
    [SerializeField]
    GameObject objUIWindow1;
    [SerializeField]
    GameObject objUIWindow2;
    [SerializeField]
    GameObject ButGoShop;
    [SerializeField]
    GameObject ButCancell1;
    [SerializeField]
    GameObject ButCancell2;
    /// <summary>
    /// Only its BoxCollider is switched, by SetStaminaButton, so the button stays visible while
    /// disabled.
    /// </summary>
    [SerializeField]
    GameObject ButStamina;

    /// <summary>
    /// ImageLoad(ITEM_TYPE) adds a new loader component on every call; ImageLoad(string) adds one
    /// only when none is set yet.
    /// </summary>
    [SerializeField]
    GameManager.ResourceLoadForWWWScript resourceLoadForWWWScript;

    /// <summary>
    /// False while either ImageLoad coroutine is running; callers poll IsEnd to know when the
    /// textures are in place.
    /// </summary>
    bool isLoadEnd = false;

    bool bOpenWindow = false;
    /// <summary>
    /// Set true by OpneWindowUseItem and false by CloseWindow; nothing else in this class changes
    /// it.
    /// </summary>
    public bool IsOpenWindow
    {
        get { return bOpenWindow; }
        set { bOpenWindow = value; }
    }

    /// <summary>
    /// テクスチャファイル名称
    /// </summary>
    private string[] ItemKey = new string[] {
        "itm_a001", "itm_a002", "itm_a003",
        "itm_b001", "itm_b002", "itm_b003", "itm_b004", "itm_b005", "itm_b006", "itm_b007", "itm_b008", "itm_b009", "itm_b010",
        "itm_c001", "itm_c002", "itm_c003", "itm_c004", "itm_c005", "itm_c006", "itm_c007", "itm_c008", "itm_c009", "itm_c010", string.Empty
    };
    /// <summary>
    /// ItemKey above lines up one-to-one with ITEM_LIST ordinals (24 entries). CampaignKey and
    /// ItemKey[23] are both set by ImageLoad(string), and IsHaveCampaignItem looks up stock with
    /// CampaignKey.
    /// </summary>
    private string CampaignKey = string.Empty;

    /// <summary>
    /// Rows are indexed like ITEM_LIST for stamina (0–2) and amulet (3–12). IsHavePresent reuses
    /// rows 3–12 for the ten presents, and IsHaveCampaignItem uses the last element.
    /// </summary>
    [SerializeField]
    GameObject[] ObjItem;

    /// <summary>
    /// ImageLoad fills these in order: oIconTexA needs at least 10 elements, oIconTexS at least 4
    /// (three stamina icons plus the campaign icon at index 3), and oIconTexP at least 10.
    /// </summary>
    [SerializeField]
    GameObject[] oIconTexA;

    [SerializeField]
    GameObject[] oIconTexS;

    [SerializeField]
    GameObject[] oIconTexP;


    /// <summary>
    /// Indexed by the CharacterType value cast to int and by that value plus 5, so it holds two
    /// groups of per-character objects; for PRESENT, OpneWindowUseItem leaves only one pair active.
    /// </summary>
    [SerializeField]
    GameObject[] oGameObjectP;

    /// <summary>
    /// oMainLoc serves any scene except Scene_EventLocMove, which uses oMainLocCp; isLocMode is
    /// true when the one for the current scene is assigned.
    /// </summary>
    [SerializeField]
    Scene_LocationMoveScript oMainLoc;
    [SerializeField]
    Event_LocMoveScript oMainLocCp;

    /// <summary>
    /// oMainTouch serves any scene except Scene_EventTouchMode, which uses oMainTouchCp; every
    /// touch helper below picks between them the same way.
    /// </summary>
    [SerializeField]
    Scene_TouchMode oMainTouch;
    [SerializeField]
    Event_TouchMode oMainTouchCp;

    /// <summary>
    /// Played one after the other after a present is used successfully in touch mode; both are
    /// hidden again at the end.
    /// </summary>
    [SerializeField]
    GameObject Effect_Present;
    [SerializeField]
    GameObject Effect_Present2;

    /// <summary>
    /// Stored by IsHavePresent so that ColItemUseRoutine can refresh the same character's presents
    /// after a use.
    /// </summary>
    GameManager.CharacterType CharaType = CharacterType.Other;

    /// <summary>
    /// Width and height of objUIWindow2 per layout; z is unused because only x and y are cast to
    /// int and assigned.
    /// </summary>
    private Vector3 SIZE_WINDOW_NON = new Vector3(830, 430, 0);
    private Vector3 SIZE_WINDOW_STAMINA = new Vector3(700, 430, 0);
    private Vector3 SIZE_WINDOW_AMULET = new Vector3(980, 600, 0);
    private Vector3 SIZE_WINDOW_PREZENT = new Vector3(800, 400, 0);

    /// <summary>
    /// Owned count per ITEM_LIST ordinal, refreshed by the IsHave* methods and read by UsedItem; 30
    /// slots cover the 24 ordinals.
    /// </summary>
    private int[] HaveCounts = new int[30];

    void Awake()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Loads icons one at a time for the inclusive ITEM_LIST range of the type into consecutive
    /// elements of the matching icon array; for example, AMULET loads ordinals 3..12 into
    /// oIconTexA[0..9]. NON_* types load nothing and just mark loading as done.
    /// </summary>
    public IEnumerator ImageLoad(ITEM_TYPE type)
    {
        isLoadEnd = false;
        resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        GameObject[] icons = null;

        int start = 0;
        int max = 3;
        bool set = false;

        if (type == ITEM_TYPE.AMULET)
        {
            start = (int)ITEM_LIST.AMULET_01;
            max = (int)ITEM_LIST.AMULET_10;
            icons = oIconTexA;
            set = true;
        }
        else if (type == ITEM_TYPE.STAMINA)
        {
            start = (int)ITEM_LIST.STAMINA_01;
            max = (int)ITEM_LIST.STAMINA_03;
            icons = oIconTexS;
            set = true;
        }
        else if (type == ITEM_TYPE.PRESENT)
        {
            start = (int)ITEM_LIST.PRESENT_01;
            max = (int)ITEM_LIST.PRESENT_10;
            icons = oIconTexP;
            set = true;
        }
        if (set)
        {
            int count = 0;
            // Each load has to finish before the next one starts because one loader is reused.
            // IsAccess stays true while a request is in flight, and each wait yields one frame.
            for (int ii = start; ii <= max; ii++)
            {
                resourceLoadForWWWScript.Load(GameManager.defineManagerScript.ItemIconResourcePath + ItemKey[ii] + SUFFIX_ITEM_TEXTURE_PATH);
                while (resourceLoadForWWWScript.IsAccess)
                {
                    yield return 0;
                }
                // count is the icon slot and starts at 0 whatever value ii starts from.
                icons[count].GetComponent<UITexture>().mainTexture = resourceLoadForWWWScript.GetTexture2D();
                count++;
            }
        }


        isLoadEnd = true;

    }

    /// <summary>
    /// Loads one icon into oIconTexS[3], the campaign slot. The key is recorded only after the load
    /// completes, so until then UsedItem(CAMPAIGN_01) and IsHaveCampaignItem still see the previous
    /// key.
    /// </summary>
    public IEnumerator ImageLoad(string img_key)
    {
        isLoadEnd = false;
        GameObject[] icons = null;
        if (resourceLoadForWWWScript == null)
        {
            resourceLoadForWWWScript = gameObject.AddComponent<GameManager.ResourceLoadForWWWScript>();
        }
        icons = oIconTexS;
        resourceLoadForWWWScript.Load(GameManager.defineManagerScript.ItemIconResourcePath + img_key + SUFFIX_ITEM_TEXTURE_PATH);
        while (resourceLoadForWWWScript.IsAccess)
        {
            yield return 0;
        }
        CampaignKey = img_key;
        ItemKey[23] = img_key;
        icons[3].GetComponent<UITexture>().mainTexture = resourceLoadForWWWScript.GetTexture2D();
        isLoadEnd = true;
    }

    /// <summary>
    /// Returns false from the start of an ImageLoad call until its last texture is assigned.
    /// </summary>
    public bool IsEnd()
    {
        return isLoadEnd;
    }

    /// <summary>
    /// Enables or disables clicks on the stamina button by switching its collider.
    /// </summary>
    public void SetStaminaButton(bool val)
    {
        ButStamina.GetComponent<BoxCollider>().enabled = val;
    }






    /// <summary>
    /// Shows objMaster and lays it out for the type: which icon group is visible, the Summary1 text
    /// and Y, the objUIWindow2 size and the button positions. add affects only STAMINA and
    /// charatype affects only PRESENT. It neither loads icons nor refreshes counts; callers do that
    /// through ImageLoad and the IsHave* methods.
    /// </summary>
    public void OpneWindowUseItem(ITEM_TYPE type,
                                  bool add = false,
                                  GameManager.CharacterType charatype = GameManager.CharacterType.Haruka)
    {
        IsOpenWindow = true;
        Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.Sound.SE_ID.CALL_MENU], 1);
        objMaster.SetActive(true);
        objUIWindow1.SetActive(true);
        objUIWindow1.SetActive(false);
        ButGoShop.SetActive(true);
        ButCancell1.SetActive(true);
        ButCancell2.SetActive(false);

        // The default case changes nothing, so the icon groups, text and sizes from the previous
        // call stay as they were.
        switch (type)
        {
            case (ITEM_TYPE.STAMINA):
                objIconStamina.SetActive(true);
                objIconAmulet.SetActive(false);
                if (add)
                {
                    objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = string.Format(TEXT_O1b + "\n" + TEXT_O1);
                }
                else
                {
                    objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O1;
                }
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT01, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_STAMINA.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_STAMINA.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON01, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON01, 0);
                break;
            case (ITEM_TYPE.AMULET):
                objIconStamina.SetActive(false);
                objIconAmulet.SetActive(true);
                objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O1;
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT03, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_AMULET.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_AMULET.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON03, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON03, 0);
                break;
            case (ITEM_TYPE.PRESENT):
                // Hides every per-character object, then shows the two for charatype; for example,
                // a type that casts to 2 leaves elements 2 and 7 active. The array must have more
                // than charatype + 5 elements.
                if (oGameObjectP != null)
                {
                    for (int ii = 0; ii < oGameObjectP.Length; ii++)
                    {
                        if (oGameObjectP[ii] != null)
                        {
                            oGameObjectP[ii].SetActive(false);
                        }
                    }
                    if (oGameObjectP[(int)charatype] != null)
                    {
                        oGameObjectP[(int)charatype].SetActive(true);
                    }
                    if (oGameObjectP[(int)charatype + 5] != null)
                    {
                        oGameObjectP[(int)charatype + 5].SetActive(true);
                    }
                }

                // The present layout reuses the amulet icon group rather than a group of its own.
                objIconStamina.SetActive(false);
                objIconAmulet.SetActive(true);
                objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O1p;
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT04, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_PREZENT.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_PREZENT.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON04, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON04, 0);
                break;
            // All three NON_* cases share SIZE_WINDOW_NON, the TEXT02 text position and the
            // stamina button row; they differ only in the message.
            case (ITEM_TYPE.NON_STAMINA):
                objIconStamina.SetActive(false);
                objIconAmulet.SetActive(false);
                objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O2a;
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT02, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_NON.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_NON.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON01, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON01, 0);
                break;
            case (ITEM_TYPE.NON_PRESENT):
                objIconStamina.SetActive(false);
                objIconAmulet.SetActive(false);
                objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O2c;
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT02, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_NON.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_NON.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON01, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON01, 0);
                break;
            case (ITEM_TYPE.NON_AMULET):
                objIconStamina.SetActive(false);
                objIconAmulet.SetActive(false);
                objMaster.transform.FindChild("Summary1").GetComponent<UILabel>().text = TEXT_O2b;
                objMaster.transform.FindChild("Summary1").transform.localPosition = new Vector3(0, POS_Y_TEXT02, 0);
                objUIWindow2.GetComponent<UISprite>().width = (int)SIZE_WINDOW_NON.x;
                objUIWindow2.GetComponent<UISprite>().height = (int)SIZE_WINDOW_NON.y;
                ButCancell1.transform.localPosition = new Vector3(-163, POS_Y_BUTTON01, 0);
                ButGoShop.transform.localPosition = new Vector3(163, POS_Y_BUTTON01, 0);
                break;

            default:
                break;
        }



    }

    /// <summary>
    /// Hides the popup and then lifts the touch controller's input block. CloseWindow on its own
    /// keeps the block, which is why the touch-mode success path lifts it later, after the restart
    /// has finished.
    /// </summary>
    public void CloseWindowUseItem()
    {
        CloseWindow();
        if (isTouchMode())
        {
            SetIoBlock(false);
        }
    }

    void CloseWindow()
    {
        IsOpenWindow = false;
        objMaster.SetActive(false);
    }


    IEnumerator SetItemCategoryList()
    {

        yield return 0;
    }




    /// <summary>
    /// Each stamina and campaign handler starts UsedItem with its ordinal; OnClic_Campaign maps to
    /// CAMPAIGN_01 (23).
    /// </summary>
    public void OnClic_itm_a001()
    {
        StartCoroutine(UsedItem(ITEM_LIST.STAMINA_01));
    }
    public void OnClic_itm_a002()
    {
        StartCoroutine(UsedItem(ITEM_LIST.STAMINA_02));
    }
    public void OnClic_itm_a003()
    {
        StartCoroutine(UsedItem(ITEM_LIST.STAMINA_03));
    }
    public void OnClic_Campaign()
    {
        StartCoroutine(UsedItem(ITEM_LIST.CAMPAIGN_01));
    }
    //
    // お守りを使用する
    // 

    public void OnClic_itm_b001()
    {
        // Amulet handlers also set the particle color at once, before the use is confirmed.
        // AMULET_01–05 and AMULET_06–10 map to the same five target ids in the same order.
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_01));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_hal);
    }
    public void OnClic_itm_b002()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_02));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_miy);
    }
    public void OnClic_itm_b003()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_03));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_sak);
    }
    public void OnClic_itm_b004()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_04));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_hib);
    }
    public void OnClic_itm_b005()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_05));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_kyo);
    }
    public void OnClic_itm_b006()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_06));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_hal);
    }
    public void OnClic_itm_b007()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_07));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_miy);
    }
    public void OnClic_itm_b008()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_08));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_sak);
    }
    public void OnClic_itm_b009()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_09));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_hib);
    }
    public void OnClic_itm_b010()
    {
        StartCoroutine(UsedItem(ITEM_LIST.AMULET_10));
        SetAmuletParticleColor(Items_TargetCharacterId.cha_kyo);
    }

    /// <summary>
    /// Prefers oMainLoc and falls back to oMainLocCp, without checking the scene name as the other
    /// helpers do; nothing happens if neither is assigned.
    /// </summary>
    void SetAmuletParticleColor(GameManager.Items_TargetCharacterId id)
    {
        if (oMainLoc != null)
        {
            oMainLoc.SetAmuletParticleColor(id);
        }
        else if (oMainLocCp != null)
        {
            oMainLocCp.SetAmuletParticleColor(id);
        }
    }


    /// <summary>
    /// Does nothing when the stored count for id is 0. In touch mode it first asks the touch
    /// controller to process pending touches and waits a frame at a time until that ends. It then
    /// opens ItemUseManagerScript's window for ItemKey[id], plays the use sound and starts
    /// ColItemUseRoutine without waiting for it.
    /// </summary>
    IEnumerator UsedItem(ITEM_LIST id)
    {
        if (HaveCounts[(int)id] > 0)
        {
            if (isTouchMode())
            {
                APIProcessTouch();
                while (!isAPIProcessTouchEnd())
                {
                    yield return 0;
                }
            }
            // Set whenever oMainTouchCp is assigned, whatever the current scene or item is.
            if (oMainTouchCp != null)
            {
                SingletonMonoBehaviourScript<ItemUseManagerScript>.instance.isCampaignMode = true;
            }
            SingletonMonoBehaviourScript<ItemUseManagerScript>.instance.OpenWindowItemUse(ItemKey[(int)id]);
            Utage.SoundManager.GetInstance().PlaySE(GameManager.defineManagerScript.SEResourcePath[(int)GameManager.Sound.SE_ID.USE_ITEM], 1);
            StartCoroutine(ColItemUseRoutine(id));
        }

    }


    /// <summary>
    /// Refreshes ordinals 0..2. Each count goes to HaveCounts and to the StockCount label as "n個",
    /// and the row is made white with an enabled collider or gray with a disabled one. Returns true
    /// if any count is above 0. A negative Num leaves the count at 0 and does not touch the row.
    /// </summary>
    public bool IsHaveStamina()
    {
        bool flag = false;

        for (int ii = 0; ii <= 2; ii++)
        {
            stItemsParameters xItem = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(ItemKey[ii]);
            HaveCounts[ii] = 0;
            if (xItem != null)
            {
                if (xItem.Num >= 0)
                {
                    HaveCounts[ii] = xItem.Num;
                    ObjItem[ii].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", xItem.Num);
                    if (xItem.Num > 0)
                    {
                        flag = true;
                        Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                        t.GetComponent<UISprite>().color = Color.white;
                        t.GetComponent<BoxCollider>().enabled = true;
                        // Child names are 1-based here: ordinal 0 uses TextureItem1 and ordinal 2
                        // uses TextureItem3.
                        t.FindChild("TextureItem" + (ii + 1).ToString()).GetComponent<UITexture>().color = Color.white;
                    }
                    else
                    {
                        Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                        t.GetComponent<UISprite>().color = Color.gray;
                        t.GetComponent<BoxCollider>().enabled = false;
                        t.FindChild("TextureItem" + (ii + 1).ToString()).GetComponent<UITexture>().color = Color.gray;
                    }
                }
            }
            else
            {
                HaveCounts[ii] = 0;
                ObjItem[ii].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", 0);
                Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                t.GetComponent<UISprite>().color = Color.gray;
                t.GetComponent<BoxCollider>().enabled = false;
                t.FindChild("TextureItem" + (ii + 1).ToString()).GetComponent<UITexture>().color = Color.gray;
            }
        }
        return flag;
    }
    /// <summary>
    /// Works like IsHaveStamina for ordinals 3..12 and also writes Param2 to the Ability label as a
    /// percentage.
    /// </summary>
    public bool IsHaveAmulet()
    {

        bool flag = false;

        for (int ii = 3; ii <= 12; ii++)
        {
            stItemsParameters xItem = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(ItemKey[ii]);
            HaveCounts[ii] = 0;
            if (xItem != null)
            {
                if (xItem.Num >= 0)
                {
                    HaveCounts[ii] = xItem.Num;
                    ObjItem[ii].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", xItem.Num);
                    ObjItem[ii].transform.FindChild("Ability").GetComponent<UILabel>().text = string.Format("{0}%", xItem.Param2);
                    if (xItem.Num > 0)
                    {
                        flag = true;
                        Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                        t.GetComponent<UISprite>().color = Color.white;
                        t.GetComponent<BoxCollider>().enabled = true;
                        // Child names are 0-based here: ordinal 3 uses TextureItem0 and ordinal 12
                        // uses TextureItem9.
                        t.FindChild("TextureItem" + (ii - 3).ToString()).GetComponent<UITexture>().color = Color.white;
                    }
                    else
                    {
                        Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                        t.GetComponent<UISprite>().color = Color.gray;
                        t.GetComponent<BoxCollider>().enabled = false;
                        t.FindChild("TextureItem" + (ii - 3).ToString()).GetComponent<UITexture>().color = Color.gray;
                    }
                }
            }
            else
            {
                HaveCounts[ii] = 0;
                ObjItem[ii].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", 0);
                // When the parameter is missing, Ability shows 50% for ordinals 3–7 (the value of
                // POS_Y_TEXT02) and 100% for ordinals 8–12.
                int val = POS_Y_TEXT02;
                if (ii >= 8)
                {
                    val = 100;
                }
                ObjItem[ii].transform.FindChild("Ability").GetComponent<UILabel>().text = string.Format("{0}%", val);
                Transform t = ObjItem[ii].transform.FindChild("ButtonItem");
                t.GetComponent<UISprite>().color = Color.gray;
                t.GetComponent<BoxCollider>().enabled = false;
                t.FindChild("TextureItem" + (ii - 3).ToString()).GetComponent<UITexture>().color = Color.gray;
            }
        }
        return flag;
    }

    /// <summary>
    /// Stores type in CharaType and scans PRESENT ordinals 13..22 into ObjItem rows 3..12. A
    /// present aimed at another character keeps count 0 and its label is left as it was. A
    /// CharacterType outside the five cases lets every present through. Unlike the other IsHave
    /// methods it never changes button colors or colliders.
    /// </summary>
    public bool IsHavePresent(CharacterType type)
    {
        CharaType = type;
        bool flag = false;

        int cnt = 3;

        for (int ii = (int)ITEM_LIST.PRESENT_01; ii <= (int)ITEM_LIST.PRESENT_10; ii++)
        {
            stItemsParameters xItem = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(ItemKey[ii]);
            HaveCounts[ii] = 0;
            // Flag marks whether this present belongs to the character; the lowercase flag is the
            // return value.
            bool Flag = true;
            if (xItem != null)
            {
                switch (type)
                {

                    case CharacterType.Haruka:
                        if (xItem.TargetCharacter != Items_TargetCharacterId.cha_hal)
                        {
                            Flag = false;
                        }
                        break;
                    case CharacterType.Miyu:
                        if (xItem.TargetCharacter != Items_TargetCharacterId.cha_miy)
                        {
                            Flag = false;
                        }
                        break;
                    case CharacterType.Sakumi:
                        if (xItem.TargetCharacter != Items_TargetCharacterId.cha_sak)
                        {
                            Flag = false;
                        }
                        break;
                    case CharacterType.Hibiki:
                        if (xItem.TargetCharacter != Items_TargetCharacterId.cha_hib)
                        {
                            Flag = false;
                        }
                        break;
                    case CharacterType.Kyouko:
                        if (xItem.TargetCharacter != Items_TargetCharacterId.cha_kyo)
                        {
                            Flag = false;
                        }
                        break;
                }

                if(Flag)
                {
                    if (xItem.Num >= 0)
                    {
                        HaveCounts[ii] = xItem.Num;
                        ObjItem[cnt].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", xItem.Num);
                        if (xItem.Num > 0)
                        {
                            flag = true;
                        }
                    }
                }

            }
            else
            {
                HaveCounts[ii] = 0;
                ObjItem[cnt].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", 0);
            }
            // cnt advances for every present, including ones that were skipped, so the row is
            // always ordinal minus 10; for example, PRESENT_01 (13) goes to row 3.
            cnt++;
        }
        return flag;
    }

    /// <summary>
    /// Looks up stock by CampaignKey and stores it in HaveCounts[23]. It updates the last ObjItem
    /// row, whose icon child is TextureItem4, and whitens or grays it like the other rows.
    /// </summary>
    public bool IsHaveCampaignItem()
    {
        bool flag = false;

        if (CampaignKey == null)
        {
            return false;
        }

        int ii = 23;
        stItemsParameters xItem = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameter(CampaignKey);
        HaveCounts[ii] = 0;
        int cnt = ObjItem.Length - 1;
        if (xItem != null)
        {
            if (xItem.Num >= 0)
            {
                HaveCounts[ii] = xItem.Num;
                ObjItem[cnt].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", xItem.Num);
                if (xItem.Num > 0)
                {
                    flag = true;
                    Transform t = ObjItem[cnt].transform.FindChild("ButtonItem");
                    t.GetComponent<UISprite>().color = Color.white;
                    t.GetComponent<BoxCollider>().enabled = true;
                    t.FindChild("TextureItem" + (4).ToString()).GetComponent<UITexture>().color = Color.white;
                }
                else
                {
                    Transform t = ObjItem[cnt].transform.FindChild("ButtonItem");
                    t.GetComponent<UISprite>().color = Color.gray;
                    t.GetComponent<BoxCollider>().enabled = false;
                    t.FindChild("TextureItem" + (4).ToString()).GetComponent<UITexture>().color = Color.gray;
                }
            }
        }
        else
        {
            HaveCounts[ii] = 0;
            ObjItem[cnt].transform.FindChild("StockCount").GetComponent<UILabel>().text = string.Format("{0}個", 0);
            Transform t = ObjItem[cnt].transform.FindChild("ButtonItem");
            t.GetComponent<UISprite>().color = Color.gray;
            t.GetComponent<BoxCollider>().enabled = false;
            t.FindChild("TextureItem" + (4).ToString()).GetComponent<UITexture>().color = Color.gray;
        }
        return flag;
    }



    //
    // プレゼント

    public void OnClic_itm_c001()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_01));
    }
    public void OnClic_itm_c002()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_02));
    }
    public void OnClic_itm_c003()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_03));
    }
    public void OnClic_itm_c004()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_04));
    }
    public void OnClic_itm_c005()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_05));
    }
    public void OnClic_itm_c006()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_06));
    }
    public void OnClic_itm_c007()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_07));
    }
    public void OnClic_itm_c008()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_08));
    }
    public void OnClic_itm_c009()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_09));
    }
    public void OnClic_itm_c010()
    {
        StartCoroutine(UsedItem(ITEM_LIST.PRESENT_10));
    }




    /// <summary>
    /// Waits until ItemUseManagerScript closes its window, then branches on ItemUseResultState. On
    /// Success in location mode it reloads user info, refreshes the used category and closes the
    /// window for some kinds of item. On Success in touch mode it computes the restart arguments,
    /// refreshes counts, plays the present effect, restarts touch and lifts the input block. On any
    /// other result only touch mode is restarted, with (0, 0).
    /// </summary>
    IEnumerator ColItemUseRoutine(ITEM_LIST id)
    {
        while (SingletonMonoBehaviourScript<ItemUseManagerScript>.instance.IsOpenWindow)
        {
            yield return 0;
        }
        if (SingletonMonoBehaviourScript<ItemUseManagerScript>.instance.ItemUseResultState == ItemUseManagerScript.ItemUseResult.Success)
        {
            // Location mode is checked first, so when both a location controller and a touch
            // controller are valid, the touch branch is skipped.
            if (isLocMode())
            {
                if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventLocMove.ToString())
                {
                    StartCoroutine(oMainLoc.APIReflectionUserInfo());
                    // Waits, one frame at a time, until the controller reports that its user-info
                    // reload has finished.
                    while (oMainLoc.bLoadEnd == false)
                    {
                        yield return 0;
                    }
                }
                else
                {
                    StartCoroutine(oMainLocCp.APIReflectionUserInfo());
                    while (oMainLocCp.bLoadEnd == false)
                    {
                        yield return 0;
                    }
                }
                // An amulet re-enables the encounter manager, refreshes the amulet rows and closes
                // the window, including its input block.
                if ((int)id >= (int)ITEM_LIST.AMULET_01 && (int)id <= (int)ITEM_LIST.AMULET_10)
                {
                    EncountCharacterLateManagerScript.instance.EnableObjEncountCharacterLateManager();
                    IsHaveAmulet();
                    CloseWindowUseItem();
                }
                // Stamina and campaign items also switch the active location controller into touch
                // mode after the window closes.
                if ((int)id >= (int)ITEM_LIST.STAMINA_01 && (int)id <= (int)ITEM_LIST.STAMINA_03)
                {
                    IsHaveStamina();
                    CloseWindowUseItem();
                    if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventLocMove.ToString())
                    {
                        oMainLoc.OnClicGoTouchMode();
                    }
                    else
                    {
                        oMainLocCp.OnClicGoTouchMode();
                    }
                }
                if (id == ITEM_LIST.CAMPAIGN_01)
                {
                    IsHaveCampaignItem();
                    CloseWindowUseItem();
                    if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventLocMove.ToString())
                    {
                        oMainLoc.OnClicGoTouchMode();
                    }
                    else
                    {
                        oMainLocCp.OnClicGoTouchMode();
                    }
                }
                // Presents used in location mode only refresh counts, and the window stays open.
                if ((int)id >= (int)ITEM_LIST.PRESENT_01 && (int)id <= (int)ITEM_LIST.PRESENT_10)
                {
                    IsHavePresent(CharaType);
                }
            }
            else if (isTouchMode())
            {
                // Restart arguments: amulet sends 0, stamina and campaign send usetype 1, and
                // presents send usetype 2 with use_id 1 for PRESENT_01–05 or 2 for PRESENT_06–10.
                // For example, PRESENT_07 (19) gives (2, 2).
                int usetype = 0;
                int use_id = 0;

                if ((int)id >= (int)ITEM_LIST.STAMINA_01 && (int)id <= (int)ITEM_LIST.STAMINA_03)
                {
                    usetype = 1;
                }

                if ((int)id >= (int)ITEM_LIST.PRESENT_01 && (int)id <= (int)ITEM_LIST.PRESENT_10)
                {
                    usetype = 2;
                    if ((int)id >= (int)ITEM_LIST.PRESENT_01 && (int)id <= (int)ITEM_LIST.PRESENT_05)
                    {
                        use_id = 1;
                    }
                    else if ((int)id > (int)ITEM_LIST.PRESENT_05 && (int)id <= (int)ITEM_LIST.PRESENT_10)
                    {
                        use_id = 2;
                    }
                }
                if (id == ITEM_LIST.CAMPAIGN_01)
                {
                    usetype = 1;
                }

                // In touch mode an amulet refreshes counts but leaves the window open.
                if ((int)id >= (int)ITEM_LIST.AMULET_01 && (int)id <= (int)ITEM_LIST.AMULET_10)
                {
                    IsHaveAmulet();
                }
                if ((int)id >= (int)ITEM_LIST.STAMINA_01 && (int)id <= (int)ITEM_LIST.STAMINA_03)
                {
                    IsHaveStamina();
                    CloseWindow();
                }

                if (id == ITEM_LIST.CAMPAIGN_01)
                {
                    IsHaveCampaignItem();
                    CloseWindow();
                }

                if ((int)id >= (int)ITEM_LIST.PRESENT_01 && (int)id <= (int)ITEM_LIST.PRESENT_10)
                {
                    IsHavePresent(CharaType);
                    CloseWindow();

                    // The first effect tweens from (0, -250) while its animation plays, and the
                    // second then plays at (-70, -77). Both are held for 0.5 s and hidden, with a
                    // 0.3 s pause before touch mode restarts.
                    Effect_Present.SetActive(true);
                    Effect_Present.GetComponent<UISpriteAnimation>().Play();
                    Effect_Present.transform.localPosition = new Vector3(0, -250, 0);
                    Effect_Present.GetComponent<TweenPosition>().ResetToBeginning();
                    Effect_Present.GetComponent<TweenPosition>().enabled = true;
                    Effect_Present.GetComponent<TweenPosition>().PlayForward();

                    while (Effect_Present.GetComponent<UISpriteAnimation>().isPlaying)
                    {
                        yield return 0;
                    }

                    Effect_Present2.SetActive(true);
                    Effect_Present2.GetComponent<UISpriteAnimation>().Play();
                    Effect_Present2.transform.localPosition = new Vector3(-70, -77, 0);

                    while (Effect_Present2.GetComponent<UISpriteAnimation>().isPlaying)
                    {
                        yield return 0;
                    }

                    yield return new WaitForSeconds(0.5f);
                    Effect_Present.SetActive(false);
                    Effect_Present2.SetActive(false);

                    yield return new WaitForSeconds(0.3f);
                }

                // The restart coroutine runs on this component. The wait uses the controller for
                // the current scene, which isTouchMode has already confirmed is assigned.
                APIReStartTouch(usetype, use_id);
                if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
                {
                    while (!oMainTouch.GetEndAPIRestartTouch())
                    {
                        yield return 0;
                    }
                }
                else
                {
                    while (!oMainTouchCp.GetEndAPIRestartTouch())
                    {
                        yield return 0;
                    }
                }
                // The input block is lifted only once the restart has finished.
                SetIoBlock(false);
            }
        }
        else
        {
            // A failed or cancelled use refreshes nothing; touch mode is still restarted with
            // usetype and id 0 so the controller can resume.
            if (isTouchMode())
            {
                APIReStartTouch(0, 0);
                if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
                {
                    while (!oMainTouch.GetEndAPIRestartTouch())
                    {
                        yield return 0;
                    }
                }
                else
                {
                    while (!oMainTouchCp.GetEndAPIRestartTouch())
                    {
                        yield return 0;
                    }
                }
            }
        }
    }


    /// <summary>
    /// True when the location controller for the current scene is assigned: oMainLocCp for
    /// Scene_EventLocMove and oMainLoc for any other scene.
    /// </summary>
    bool isLocMode()
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventLocMove.ToString())
        {
            if (oMainLoc != null)
            {
                return true;
            }
        }
        else
        {
            if (oMainLocCp != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the touch controller for the current scene is assigned: oMainTouchCp for
    /// Scene_EventTouchMode and oMainTouch otherwise.
    /// </summary>
    bool isTouchMode()
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
        {
            if (oMainTouch != null)
            {
                return true;
            }
        }
        else
        {
            if (oMainTouchCp != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the controller's item-reflection request as a coroutine owned by this component, so
    /// it runs only while this component's GameObject stays active; GetEndAPIRestartTouch reports
    /// when it ends.
    /// </summary>
    void APIReStartTouch(int usetype, int useid)
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
        {
            if (oMainTouch != null)
            {
                StartCoroutine(oMainTouch.APIReflectionItemInfo(usetype, useid));
            }
        }
        else
        {
            if (oMainTouchCp != null)
            {
                StartCoroutine(oMainTouchCp.APIReflectionItemInfo(usetype, useid));
            }
        }
    }

    /// <summary>
    /// Asks the scene's touch controller to process pending touches; does nothing when that
    /// controller is unassigned.
    /// </summary>
    void APIProcessTouch()
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
        {
            if (oMainTouch != null)
            {
                 oMainTouch.APIProcessTouch(); 
            } 
        }
        else 
        {
            if (oMainTouchCp != null)
            {
                oMainTouchCp.APIProcessTouch();
            }
        }
    }


    /// <summary>
    /// Forwards the input-block flag to the scene's touch controller, if that controller is
    /// assigned.
    /// </summary>
    void SetIoBlock(bool flag)
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
        {
            if (oMainTouch != null)
            {
                oMainTouch.SetIoBlock(flag);
            }
        }
        else
        {
            if (oMainTouchCp != null)
            {
                oMainTouchCp.SetIoBlock(flag);
            }
        }
    }

    /// <summary>
    /// Returns true when no controller is assigned for the scene, so the wait loop in UsedItem ends
    /// at once instead of waiting for ever.
    /// </summary>
    bool isAPIProcessTouchEnd()
    {
        if (SceneManagerScript.instance.NowScene != SceneManagerScript.SceneName.Scene_EventTouchMode.ToString())
        {
            if (oMainTouch != null)
            {
                return oMainTouch.GetEndAPIProcessTouch();
            }
        }
        else
        {
            if (oMainTouchCp != null)
            {
                return oMainTouchCp.GetEndAPIProcessTouch();
            }
        }
        return true;
    }
}
