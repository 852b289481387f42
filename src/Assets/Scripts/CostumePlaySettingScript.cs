/*
 * Drives the lobby costume settings panel. Ten label buttons show the equipped uniform and
 * standard-cloth item names for five characters, and each button opens a scrolling list of that
 * character's costumes. Picking an entry in the list equips it through the
 * GameParameterManegerScript singleton and refreshes the matching label. Two name arrays hold a
 * baseline of equipped names captured on enable. IsChanged compares the live equipment against
 * that baseline and decides whether the update button is enabled. The update button posts all ten
 * item IDs to the server, and confirming the resulting window resets the baseline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using Utage;

public class CostumePlaySettingScript : MonoBehaviour
{
    #region Serialize Fields
    /// <summary>
    /// Enabled only while IsChanged reports a difference from the baseline. Its state is set in
    /// OnEnable, after each successful equip, and after the post-save confirmation.
    /// </summary>
    [SerializeField]
    private UIButton updateCostumeButton;
    #endregion

    #region Public Fields
    /// <summary> 衣装の変更画面 </summary>
    public GameObject ChangeCostumeWindow;
    /// <summary> 更新しなかった場合にでるウィンドウ </summary>
    public GameObject OKWindowForUpdateButton;
    /// <summary>
    /// Scrolling list that costume entries are added to; its centred child is what
    /// OKButtonForChangeCostumeWindow equips.
    /// </summary>
    public RollListForNGUIScript rollListForNGUIScript;
    /// <summary>
    /// Instantiated once per list entry, and must carry a CostumeRollItemPrefabScript, since
    /// CreateCostumeList and the OK handler fetch it with GetComponent.
    /// </summary>
    public GameObject itemPrefab;
    /// <summary> Lobby下部のメインキャラの衣装名文に使用するラベル </summary>
    public UILabel LabelHarukaButtonForUniform;
    public UILabel LabelHarukaButtonForStandardCloth;
    public UILabel LabelMiyuButtonForUniform;
    public UILabel LabelMiyuButtonForStandardCloth;
    public UILabel LabelSakumiButtonForUniform;
    public UILabel LabelSakumiButtonForStandardCloth;
    public UILabel LabelHibikiButtonForUniform;
    public UILabel LabelHibikiButtonForStandardCloth;
    public UILabel LabelKyoukoButtonForUniform;
    public UILabel LabelKyoukoButtonForStandardCloth;
    #endregion

    /// <summary>
    /// ロビー画面で、メインキャラを変更する機能としてメインキャラのキャラタイプを記憶
    /// </summary>
    [SerializeField]
    private CharacterType targetCharacterType;

    /// <summary>
    /// ロビー画面で、メインキャラを変更する機能としてメインキャラの衣装タイプを記憶
    /// </summary>
    [SerializeField]
    private CharacterCostumeType targetCharacterCostumeType;

    /// <summary>
    /// 始めの衣装構成にあるキャラの衣装名
    /// </summary>
    [SerializeField]
    private string[] TempNameForUniform = new string[5];
    /// <summary>
    /// 始めの衣装構成にあるキャラの衣装名
    /// </summary>
    [SerializeField]
    private string[] TempNameForStandardCloth = new string[5];
    /// <summary>
    /// 衣装が変更されたかどうか
    /// </summary>
    private bool isChanged;
    /// <summary>
    /// Reading compares, for each of the five character slots and both costume types, the currently
    /// equipped item name against the baseline arrays, and returns true at the first mismatch.
    /// Slots whose baseline is null, or whose equipped parameter is null, are skipped. Assigning
    /// any value only re-captures the baseline from the current equipment, so a read straight after
    /// an assignment returns false whatever value was assigned.
    /// </summary>
    public bool IsChanged
    {
        get
        {
            // ヘッダー衣装構成にあるキャラの衣装をとってくる
            isChanged = false;
            // The loop casts 0 to 4 to CharacterType, while OnEnable fills slots by name in the
            // order Haruka, Miyu, Sakumi, Hibiki, Kyouko. The arrays line up only if those enum
            // values are 0 to 4.
            for (int count = 0; count < 5; count++)
            {
                GameManager.stItemsParameters harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume((CharacterType)count, CharacterCostumeType.Uniform);
                // Example: with baseline "A" and equipped "B" this returns true; after equipping
                // "A" again the slot matches and the loop moves on.
                if (harderParameter != null && this.TempNameForUniform[count ] != null && !this.TempNameForUniform[count ].Equals(harderParameter.ItemName))
                {
                    return true;
                }
                harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume((CharacterType)count, CharacterCostumeType.StandardCloth);
                if (harderParameter != null && this.TempNameForStandardCloth[count] != null && !this.TempNameForStandardCloth[count].Equals(harderParameter.ItemName))
                {
                    return true;
                }
            }
            // isChanged was cleared at the top of the getter, so reaching here yields false.
            return isChanged;
        }

        set
        {
            // The stored flag is overwritten by the getter on the next read; the lasting effect of
            // assigning is the baseline refresh below.
            isChanged = value;
            for (int count = 0; count < 5; count++)
            {
                GameManager.stItemsParameters harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume((CharacterType)count, CharacterCostumeType.Uniform);
                // A null parameter leaves that slot's previous baseline in place.
                if (harderParameter != null)
                {
                    this.TempNameForUniform[count] = harderParameter.ItemName;
                }
                harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume((CharacterType)count, CharacterCostumeType.StandardCloth);
                if (harderParameter != null)
                {
                    this.TempNameForStandardCloth[count] = harderParameter.ItemName;
                }
            }
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        // Starting every slot as an empty string rather than null is what lets OnEnable call
        // Equals(string.Empty) to detect an uncaptured baseline. It also replaces any values
        // serialized on the arrays.
        for (int count = 0; count < 5; count++)
        {
            TempNameForUniform[count] = string.Empty;
            TempNameForStandardCloth[count] = string.Empty;
        }
    }
    /// <summary>
    /// 初期化処理
    /// </summary>
    void Start()
    {}
    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update ()
	{}

    /// <summary>
    /// Prefabをアクティブにするとき
    /// </summary>
    void OnEnable()
	{
        // Each of the ten blocks below shows the equipped item name on its label and, only if that
        // slot's baseline is still empty, records it as the baseline. Later enables therefore keep
        // the first-captured names until the IsChanged setter refreshes them.
        GameManager.stItemsParameters harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Haruka, CharacterCostumeType.Uniform);
        // If no item is returned, the label keeps its previous text and the baseline slot stays
        // empty.
        if (harderParameter != null)
        {
            this.LabelHarukaButtonForUniform.text = harderParameter.ItemName;
            if (this.TempNameForUniform[0].Equals(string.Empty))
            {
                this.TempNameForUniform[0] = harderParameter.ItemName;
            }
        }
        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Haruka, CharacterCostumeType.StandardCloth);
        if (harderParameter != null)
        {
            this.LabelHarukaButtonForStandardCloth.text = harderParameter.ItemName;
            if (this.TempNameForStandardCloth[0].Equals(string.Empty))
            {
                this.TempNameForStandardCloth[0] = harderParameter.ItemName;
            }
        }

        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Miyu, CharacterCostumeType.Uniform);
        if (harderParameter != null)
        {
            this.LabelMiyuButtonForUniform.text = harderParameter.ItemName;
            if (this.TempNameForUniform[1].Equals(string.Empty))
            {
                this.TempNameForUniform[1] = harderParameter.ItemName;
            }
        }
        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Miyu, CharacterCostumeType.StandardCloth);
        if (harderParameter != null)
        {
            this.LabelMiyuButtonForStandardCloth.text = harderParameter.ItemName;
            if (this.TempNameForStandardCloth[1].Equals(string.Empty))
            {
                this.TempNameForStandardCloth[1] = harderParameter.ItemName;
            }
        }

        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Sakumi, CharacterCostumeType.Uniform);
        if (harderParameter != null)
        {
            this.LabelSakumiButtonForUniform.text = harderParameter.ItemName;
            if (this.TempNameForUniform[2].Equals(string.Empty))
            {
                this.TempNameForUniform[2] = harderParameter.ItemName;
            }
        }
        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Sakumi, CharacterCostumeType.StandardCloth);
        if (harderParameter != null)
        {
            this.LabelSakumiButtonForStandardCloth.text = harderParameter.ItemName;
            if (this.TempNameForStandardCloth[2].Equals(string.Empty))
            {
                this.TempNameForStandardCloth[2] = harderParameter.ItemName;
            }
        }

        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Hibiki, CharacterCostumeType.Uniform);
        if (harderParameter != null)
        {
            this.LabelHibikiButtonForUniform.text = harderParameter.ItemName;
            if (this.TempNameForUniform[3].Equals(string.Empty))
            {
                this.TempNameForUniform[3] = harderParameter.ItemName;
            }
        }
        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Hibiki, CharacterCostumeType.StandardCloth);
        if (harderParameter != null)
        {
            this.LabelHibikiButtonForStandardCloth.text = harderParameter.ItemName;
            if (this.TempNameForStandardCloth[3].Equals(string.Empty))
            {
                this.TempNameForStandardCloth[3] = harderParameter.ItemName;
            }
        }

        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Kyouko, CharacterCostumeType.Uniform);
        if (harderParameter != null)
        {
            this.LabelKyoukoButtonForUniform.text = harderParameter.ItemName;
            if (this.TempNameForUniform[4].Equals(string.Empty))
            {
                this.TempNameForUniform[4] = harderParameter.ItemName;
            }
        }
        harderParameter = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetItemParameterForEquipCharCostume(GameManager.CharacterType.Kyouko, CharacterCostumeType.StandardCloth);
        if (harderParameter != null)
        {
            this.LabelKyoukoButtonForStandardCloth.text = harderParameter.ItemName;
            if (this.TempNameForStandardCloth[4].Equals(string.Empty))
            {
                this.TempNameForStandardCloth[4] = harderParameter.ItemName;
            }
        }

        // Runs after the baselines are filled, so on a first enable every captured slot matches
        // and the button starts disabled. A later enable that follows an equip with no save
        // re-enables it, because the old baseline is kept.
        this.updateCostumeButton.isEnabled = this.IsChanged;
    }

    #region ChangeCostumeBottomButton
    /// <summary>
    /// Each of these ten handlers is a UI button target that opens the costume list for one fixed
    /// character and costume type.
    /// </summary>
    public void HarukaButtonForUniform()
    {
        this.OpenChangeCostumeWindow(CharacterType.Haruka, CharacterCostumeType.Uniform);
    }
    public void HarukaButtonForStandardCloth()
    {
        this.OpenChangeCostumeWindow(CharacterType.Haruka, CharacterCostumeType.StandardCloth);
    }
    public void MiyuButtonForUniform()
    {
        this.OpenChangeCostumeWindow(CharacterType.Miyu, CharacterCostumeType.Uniform);
    }
    public void MiyuButtonForStandardCloth()
    {
        this.OpenChangeCostumeWindow(CharacterType.Miyu, CharacterCostumeType.StandardCloth);
    }
    public void SakumiButtonForUniform()
    {
        this.OpenChangeCostumeWindow(CharacterType.Sakumi, CharacterCostumeType.Uniform);
    }
    public void SakumiButtonForStandardCloth()
    {
        this.OpenChangeCostumeWindow(CharacterType.Sakumi, CharacterCostumeType.StandardCloth);
    }
    public void HibikiButtonForUniform()
    {
        this.OpenChangeCostumeWindow(CharacterType.Hibiki, CharacterCostumeType.Uniform);
    }
    public void HibikiButtonForStandardCloth()
    {
        this.OpenChangeCostumeWindow(CharacterType.Hibiki, CharacterCostumeType.StandardCloth);
    }
    public void KyoukoButtonForUniform()
    {
        this.OpenChangeCostumeWindow(CharacterType.Kyouko, CharacterCostumeType.Uniform);
    }
    public void KyoukoButtonForStandardCloth()
    {
        this.OpenChangeCostumeWindow(CharacterType.Kyouko, CharacterCostumeType.StandardCloth);
    }
    #endregion

    #region ChangeCostumeWindowButton

    /// <summary>
    /// 変更可能な衣装リストを表示するウィンドウを開く
    /// </summary>
    public void OpenChangeCostumeWindow(CharacterType chartype, CharacterCostumeType costumetype)
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
        this.ChangeCostumeWindow.SetActive(true);
        // The list is filled by a coroutine, so the window is already visible while entries are
        // added over the next frames.
        StartCoroutine(CreateCostumeList(chartype, costumetype));
    }

    /// <summary>
    /// Remembers the target pair for the OK handler and clears the list. It then waits a frame
    /// before instantiating one entry per item that GetCostumeListItemsParameters returns for the
    /// character.
    /// </summary>
    private IEnumerator CreateCostumeList(CharacterType chartype, CharacterCostumeType characterCostumeType)
    {
        this.targetCharacterType = chartype;
        this.targetCharacterCostumeType = characterCostumeType;
        this.rollListForNGUIScript.ResetListItem();

        // Yielding 0 resumes on the next frame, so the new entries are added one frame after the
        // reset.
        yield return 0;

        List<GameManager.stItemsParameters> items = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.GetCostumeListItemsParameters(chartype);
        for (int count = 0; count < items.Count; count++)
        {
            GameObject obj = Instantiate(this.itemPrefab) as GameObject;
            obj.GetComponent<CostumeRollItemPrefabScript>().SetItemsParameter(items[count]);
            rollListForNGUIScript.AddListItem(obj);
        }

        // Lists of three or fewer items get three more copies of every item, so each item appears
        // four times. For example, 2 items give 2 + 3 × 2 = 8 entries, while an empty list stays
        // empty.
        if (items.Count <= 3)
        {
            for (int count2 = 0; count2 < 3; count2++)
            {
                for (int count = 0; count < items.Count; count++)
                {
                    GameObject obj = Instantiate(this.itemPrefab) as GameObject;
                    obj.GetComponent<CostumeRollItemPrefabScript>().SetItemsParameter(items[count]);
                    rollListForNGUIScript.AddListItem(obj);
                }
            }
        }

        // Sorting, wrapping and recentring each run one frame apart, in that order.
        this.rollListForNGUIScript.RollList.SortAlphabetically();
        yield return 0;
        this.rollListForNGUIScript.RollList.WrapContent();
        yield return 0;
        this.rollListForNGUIScript.RollListCenterOnChild.Recenter();

        // OnSound is set only at the end, after the list has been recentred.
        rollListForNGUIScript.OnSound = true;
    }

    /// <summary>
    /// 変更可能な衣装リストを表示するウィンドウで決定を押した時の処理
    /// </summary>
    public void OKButtonForChangeCostumeWindow()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        this.ChangeCostumeWindow.SetActive(false);

        // The chosen costume is whatever list entry is centred when OK is pressed; a centred entry
        // carrying CostumeRollItemPrefabScript must exist here.
        GameManager.stItemsParameters targetItem = rollListForNGUIScript.GetCenterGameObject().GetComponent<CostumeRollItemPrefabScript>().itemsParameters;
        // 衣装の名前を変更、メインキャラを変更
        if (!SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.EquipCostumeForCharacter(this.targetCharacterType, targetCharacterCostumeType, targetItem.ItemId))
        {
            // If equipping fails, the window is already closed, but the label and update button
            // keep their previous state.
            return;
        }
        // Updates only the one label matching the pair stored by CreateCostumeList; the other
        // labels keep their text.
        switch (targetCharacterType)
        {
            case GameManager.CharacterType.Haruka:
                switch (targetCharacterCostumeType)
                {
                    case CharacterCostumeType.Uniform:
                        this.LabelHarukaButtonForUniform.text = targetItem.ItemName;
                        break;
                    case CharacterCostumeType.StandardCloth:
                        this.LabelHarukaButtonForStandardCloth.text = targetItem.ItemName;
                        break;
                }
                break;
            case GameManager.CharacterType.Miyu:
                switch (targetCharacterCostumeType)
                {
                    case CharacterCostumeType.Uniform:
                        this.LabelMiyuButtonForUniform.text = targetItem.ItemName;
                        break;
                    case CharacterCostumeType.StandardCloth:
                        this.LabelMiyuButtonForStandardCloth.text = targetItem.ItemName;
                        break;
                }
                break;
            case GameManager.CharacterType.Sakumi:
                switch (targetCharacterCostumeType)
                {
                    case CharacterCostumeType.Uniform:
                        this.LabelSakumiButtonForUniform.text = targetItem.ItemName;
                        break;
                    case CharacterCostumeType.StandardCloth:
                        this.LabelSakumiButtonForStandardCloth.text = targetItem.ItemName;
                        break;
                }
                break;
            case GameManager.CharacterType.Hibiki:
                switch (targetCharacterCostumeType)
                {
                    case CharacterCostumeType.Uniform:
                        this.LabelHibikiButtonForUniform.text = targetItem.ItemName;
                        break;
                    case CharacterCostumeType.StandardCloth:
                        this.LabelHibikiButtonForStandardCloth.text = targetItem.ItemName;
                        break;
                }
                break;
            case GameManager.CharacterType.Kyouko:
                switch (targetCharacterCostumeType)
                {
                    case CharacterCostumeType.Uniform:
                        this.LabelKyoukoButtonForUniform.text = targetItem.ItemName;
                        break;
                    case CharacterCostumeType.StandardCloth:
                        this.LabelKyoukoButtonForStandardCloth.text = targetItem.ItemName;
                        break;
                }
                break;
        }
        // Re-evaluates against the baseline, so equipping a slot's baseline item again disables
        // the button.
        this.updateCostumeButton.isEnabled = this.IsChanged;
    }

    /// <summary>
    /// 変更可能な衣装リストを表示するウィンドウで中止を押した時の処理
    /// </summary>
    public void CancellButtonForChangeCostumeWindow()
    {
        // Closes the window without equipping; the stored target pair stays set until the next
        // list is opened.
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[12], 1);
        this.ChangeCostumeWindow.SetActive(false);
    }
    #endregion


    #region UpdateCostumeButton
    /// <summary>
    /// 変更した衣装情報をサーバーへアクセスして保存する
    /// </summary>
    public void UpdateCostumeButton()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        // The save runs as a coroutine that waits on the HTTP singleton.
        StartCoroutine(HttpAccessUpdeteCostumeSequence());
    }

    /// <summary>
    /// Confirms the save-result window. Assigning IsChanged re-captures the current equipment as
    /// the new baseline, so the following read returns false and the update button stays disabled
    /// until another change.
    /// </summary>
    public void OKButtonForOKWindowForUpdateButton()
    {
        SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[0], 1);
        this.IsChanged = true;
        this.updateCostumeButton.isEnabled = this.IsChanged;
        this.OKWindowForUpdateButton.SetActive(false);
    }

    private IEnumerator HttpAccessUpdeteCostumeSequence()
    {
        // The form pairs each character code with cosplay_2 for its uniform item ID and cosplay_3
        // for its standard-cloth item ID, ten fields in all.
        Hashtable param = new Hashtable();
        param.Add("cosplay_2[cha_hal]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Haruka).ItemIdForUniform);
        param.Add("cosplay_3[cha_hal]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Haruka).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_miy]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Miyu).ItemIdForUniform);
        param.Add("cosplay_3[cha_miy]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Miyu).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_sak]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Sakumi).ItemIdForUniform);
        param.Add("cosplay_3[cha_sak]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Sakumi).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_hib]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Hibiki).ItemIdForUniform);
        param.Add("cosplay_3[cha_hib]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Hibiki).ItemIdForStandardCloth);
        param.Add("cosplay_2[cha_kyo]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Kyouko).ItemIdForUniform);
        param.Add("cosplay_3[cha_kyo]", SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter(CharacterType.Kyouko).ItemIdForStandardCloth);
        SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.SetCosplayConfig, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        // Polls once per frame until the access reports completion.
        while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) { yield return 0; }
        JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

        // A null JSON response counts as an error. In that case nothing is shown, and the baseline
        // and button stay as they were.
        bool isError = true;
        if (json != null)
        {
            isError = false;
        }

        if (!isError)
        {
            SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[11], 1);
            // This confirmation window is closed by OKButtonForOKWindowForUpdateButton, which also
            // resets the baseline.
            this.OKWindowForUpdateButton.SetActive(true);
        }
    }
    #endregion
}
