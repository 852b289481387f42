/*
 * Runs the coin purchase window. It animates open and closed, and rebuilds the product list from
 * the billing manager on every open. It fills a rules pane from a server agreement request and
 * keeps the coin counter equal to the player's coin total each frame. isOpen and isPlayAnime
 * together gate OpenWindow and CloseWindow, so a request made during an animation is dropped. Both
 * coroutines wait for AnimeEnd, the tween's finish callback, to clear isPlayAnime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameManager;
using SoundState;

/// <summary>
/// 課金ウィンドウ制御
/// </summary>
public class BillingWindowScript : MonoBehaviour
{
	[SerializeField]
	private GameObject bg;
	[SerializeField]
	private List<stBillngItemsParameters> listitem;
	[SerializeField]
	private GameObject itemPrefab;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIGrid uigrid;
    [SerializeField]
    private GameObject ruleWindow;
    [SerializeField]
    private UIGrid ruleGrid;
    [SerializeField]
    private UIScrollView ruleScrollView;
    [SerializeField]
    private UILabel ruleText;


    [SerializeField]
    private UIPlayTween moveWindow;
    [SerializeField]
    private CreateGraphicFontNumberObjectForNGUIScript CoinValueView;
    private bool isOpen = false;
	[SerializeField]
	private bool isPlayAnime = false;

    public bool IsOpen
    {
        get { return isOpen; }
    }

    public bool IsPlayAnime
    {
        get { return isPlayAnime; }
    }
    public void OpenWindow()
    {
        // isOpen is set before the coroutine starts, so a second call in the same frame is
        // refused.
        if (!isOpen && !isPlayAnime)
        {
            isOpen = true;
            StartCoroutine(CoOpenWindow());
        }
    }

    public void CloseWindow()
    {
        if (isOpen && !isPlayAnime)
        {
            StartCoroutine(CoCloseWindow());
        }
    }

    IEnumerator CoOpenWindow()
    {
        isPlayAnime = true;
		bg.SetActive(true);
        CreateList();
        // EventDelegate.Set replaces any existing handlers. The close coroutine registers nothing
        // and depends on this registration from the last open.
        EventDelegate.Set(moveWindow.onFinished, AnimeEnd);
        moveWindow.Play(true);
        // If the tween never raises onFinished, isPlayAnime stays true and both open and close
        // stay blocked.
        while (isPlayAnime)
        {
            yield return 0;
        }
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Open]);
    }
    IEnumerator CoCloseWindow()
    {
        isPlayAnime = true;
		moveWindow.Play(false);
        while (isPlayAnime)
        {
            yield return 0;
        }
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Close]);
		bg.SetActive(false);
        // isOpen is cleared only after the close animation and sound, so OpenWindow is refused
        // until then.
        isOpen = false;
    }

	public void AnimeEnd(){
		isPlayAnime = false;
	}
	public void ClearList(){
		GameObject parentViewObject = uigrid.transform.gameObject;
		Transform parent = parentViewObject.transform;
		// Each child is unparented before Destroy because Destroy takes effect at the end of the
		// frame; without the unparenting, childCount would not drop and this loop would not end.
		while( parent.childCount > 0 )
		{ 
			var transChild = parent.GetChild(0);
			transChild.parent = null;
			GameObject.Destroy(transChild.gameObject);   
		}
	}
	public void CreateList(){
		ClearList();
		GameObject parentViewObject = uigrid.transform.gameObject;
		Transform parent = uigrid.transform;
		// The serialized list is replaced by the manager's list on every build.
		listitem = SingletonMonoBehaviourScript<BillingManagerScript>.instance.BillingShopList;
		int iCount = 0;
		for(int i=0; i<listitem.Count; i++) {
			// Rejected items are skipped but keep their index, so the item names can skip numbers,
			// such as 0, 2, 3.
			if(!SingletonMonoBehaviourScript<BillingManagerScript>.instance.CheckBillingItem(listitem[i].PaymentId)){
				continue;
			}
			GameObject listItemPrefab = Instantiate(itemPrefab) as GameObject;
			if (listItemPrefab != null && parentViewObject != null){
				listItemPrefab.name = i.ToString() ;
                listItemPrefab.transform.parent = parent;
				listItemPrefab.transform.localScale = parent.localScale;
				listItemPrefab.transform.localPosition = parent.localPosition;
                listItemPrefab.transform.localRotation = Quaternion.identity;
				listItemPrefab.layer = parentViewObject.gameObject.layer;

				// itemPrefab must carry a BillingListItemPrefabScript, because the result is used
				// without a null check.
				BillingListItemPrefabScript script = listItemPrefab.GetComponent<BillingListItemPrefabScript>();
                
				script.CreateView(listitem[i]);

				iCount++;
			}
		}

	}

	private IEnumerator NotBuyCoinForError()
	{
		// Shows the EA_022 error dialog and polls GetButtonID every frame until it returns OK,
		// then closes the dialog.
		SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.OpenWindow(
			SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeTitle(ErrorCode.EA_022),
			SingletonMonoBehaviourScript<SystemMesssageManagerScript>.instance.GetErrorCodeMessageText(ErrorCode.EA_022));
		while ((SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.GetButtonID() 
		        != ButtonID.OK)){
			yield return 0;
		}
		
		SingletonMonoBehaviourScript<SystemWindowManagerScript>.instance.CloseWindow();
	}

	public void ReturnButton(){
		Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Decide]);
        SingletonMonoBehaviourScript<BillingManagerScript>.instance.CloseWindow();
	}

    public void RuleButton(){
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Decide]);
        StartCoroutine(RuleHTTPAccess());
    }
    public void ReturnButtonForRuleWindow()
    {
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Close]);
        ruleWindow.SetActive(false);
    }

    /// <summary>
    /// The rules text is filled only when agreement_list has ver, document and user_check;
    /// otherwise the pane opens with an empty string. Only document is shown.
    /// </summary>
    private IEnumerator RuleHTTPAccess()
    {
        string ruleTexts = string.Empty;

        Hashtable param = new Hashtable();
        param.Add("type", ((int)AgreementType.Other).ToString());
        SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.StartAgreement, param, HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
        while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck())
        {
            yield return 0;
        }
        JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();

        if (json != null)
        {
            JSONObject list = json.GetField("agreement_list");
            if (list != null)
            {
                JSONObject ver = list.GetField("ver");
                JSONObject document = list.GetField("document");
                JSONObject user_check = list.GetField("user_check");
                if (ver != null && document != null && user_check != null)
                {
                    // ruleTexts is still empty here, so the result is the document with two line
                    // breaks before and after it.
                    ruleTexts = "\n\n" + ruleTexts + document.str + "\n\n";
                }
            }
        }
        Utage.SoundManager.GetInstance().PlaySE(defineManagerScript.SEResourcePath[(int)SEState.Open]);
        ruleText.text = ruleTexts;
        ruleWindow.SetActive(true);
        // These run after the text changes so that the pane lays out the new text and opens
        // scrolled to its start.
        ruleGrid.Reposition();
        ruleScrollView.ResetPosition();
        ruleScrollView.SetDragAmount(0, 0, false);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The value is compared before it is assigned, because the setter rebuilds the digit
        // sprites; the display redraws only when the coin total changes.
        if (CoinValueView.ValueForLong != SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.Coin) {
            CoinValueView.ValueForLong = SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.Coin;
        }
	}
}
