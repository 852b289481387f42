/*
 * Drives a two-step location popup: first a heroine picker, then a start-or-resume choice for the
 * chosen scenario. Reset hides the whole popup and every icon and button, and Start calls it.
 * OpenWindowCharaSelect shows the window, after which callers place one icon per heroine with
 * SetCharaIcon. OpenWindowScenarioSelect then reuses the same two labels and window sprite, hiding
 * the icon row and swapping the buttons. In both steps the campaign wording is chosen whenever the
 * current scene is the event location-move scene.
 */
using UnityEngine;
using GameManager;

public class Scene_LocationWindow : MonoBehaviour
{
	//テキスト
	private const string TEXT_O1 = "イベント開放！";

	private const string TEXT_O1cp = "キャンペーンシナリオ開放！";
	private const string TEXT_O2 = "どのヒロインのシナリオを読みますか？";
	private const string TEXT_O3a = "イベントシナリオがあります。";
	private const string TEXT_O3b = "イベントシナリオの中断データがあります。";
	private const string TEXT_O4 = "[ef810f]{0}[-]のシナリオを読みますか？";

	//キャラアイコンのy座標
	private const int POS_Y_CHARAICON =-8;

	//キャラアイコンのx座標プラス値
	private const int POS_X_CHARAICON_ADD = 5;
	private const int SIZE_W_CHARAICON = 126;

	//テキストのy座標
	private const int POS_Y_TEXT01 = 150;
	private const int POS_Y_TEXT02 = 102;
	private const int POS_Y_TEXT03 = 82;
	private const int POS_Y_TEXT04 = 29;

	//ウィンドウのサイズ
	private Vector2 WIN_SIZE_01=new Vector2(830,430);
	private Vector2 WIN_SIZE_02a=new Vector2(1042,330);
	private Vector2 WIN_SIZE_02b=new Vector2(770,330);

	[SerializeField]
	private GameObject objMaster;
	[SerializeField]
	private GameObject objIconAll;
	[SerializeField]
	private GameObject objUIText1;
	[SerializeField]
	private GameObject objUIText2;
	[SerializeField]
	private GameObject objUIWindow;
	[SerializeField]
	private GameObject[] objUICharaIcon;
	[SerializeField]
	private GameObject ButBeginning;
	[SerializeField]
	private GameObject ButContinued;
	[SerializeField]
	private GameObject ButCancell1;
	[SerializeField]
	private GameObject ButCancell2;
	[SerializeField]
	private GameObject ButGoToucMode;

	/// <summary>
	/// Starting x for a row of max icons, indexed by max-1. Each entry moves left by 68, half the
	/// 136 step between icons (126 width plus a 5 margin on each side), so the row stays centered
	/// on 0.
	/// </summary>
	private int[] POS_X_CHARAICON = new int[] {0,-68,-136,-204,-272};

	// Use this for initialization
	void Start ()
	{
		Reset();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//ヒロインのアイコンを引数に応じてセット
	public void SetCharaIcon(CharacterType type,bool newIcon,bool bookIcon,int count, int max, int number)
	{
		int intId = (int)type;
		GameObject obj = objUICharaIcon[intId];
		obj.SetActive (true);
		obj.transform.FindChild ("New").gameObject.SetActive(newIcon);
		obj.transform.FindChild ("Bookmark").gameObject.SetActive(bookIcon);
		obj.transform.FindChild ("Label").gameObject.GetComponent<UILabel>().text=string.Format("{0}話",number);
		// In the campaign scene this replaces the plain episode label just set with a
		// "CP"-prefixed one.
		if (isCampaignEvent())
		{
			obj.transform.FindChild ("Label").gameObject.GetComponent<UILabel>().text=string.Format("CP{0}話", number);
		}
		// Example: max=3 gives a start of -136, so count 0, 1 and 2 land at -136, 0 and 136. max
		// must be 1 to 5 and count below max, or the icon falls outside the centered row or the
		// index fails.
		int posX = POS_X_CHARAICON[max-1] + (POS_X_CHARAICON_ADD * 2 * count)  + (SIZE_W_CHARAICON * count);
		obj.transform.localPosition = new Vector3 (posX,POS_Y_CHARAICON, 0);
	}

	//ウィンドウ全体を非表示にする
	public void Reset()
	{
		objMaster.SetActive (false);
		ButCancell1.SetActive (false);
		ButGoToucMode.SetActive (false);
		ButBeginning.SetActive (false);
		ButContinued.SetActive (false);
		ButCancell2.SetActive (false);

		// Icons stay hidden until SetCharaIcon shows them one by one.
		for (int count = 0; count < objUICharaIcon.Length;count++) {
			objUICharaIcon [count].SetActive (false);
		}
	}

	//キャラ選択ウィンドウを開く(使用ボタンは戻るのみ)
	public void OpenWindowCharaSelect(bool touch_mode)
	{
		objMaster.SetActive (true);
		objIconAll.SetActive (true);
		objUIText1.GetComponent<UILabel>().text = TEXT_O1;
		if (isCampaignEvent())
		{
			objUIText1.GetComponent<UILabel>().text = TEXT_O1cp;
		}
		objUIText2.GetComponent<UILabel>().text = TEXT_O2;
		objUIText1.transform.localPosition = new Vector3(0,POS_Y_TEXT01,0);
		objUIText2.transform.localPosition = new Vector3(0,POS_Y_TEXT02,0);
		ButCancell1.SetActive (true);
		// With the touch-mode button shown, the back button moves left to -160 to share the row.
		// Otherwise it is centered.
		if(touch_mode)
		{
			ButGoToucMode.SetActive (true);
			ButCancell1.transform.localPosition = new Vector3(-160,-132,0);
		}else
		{
			ButGoToucMode.SetActive (false);
			ButCancell1.transform.localPosition = new Vector3(0,-132,0);
		}

		// Buttons from the scenario step are hidden so reopening this step after it shows only the
		// back button.
		ButBeginning.SetActive (false);
		ButContinued.SetActive (false);
		ButCancell2.SetActive (false);
		objUIWindow.GetComponent<UISprite>().width = (int)WIN_SIZE_01.x;
		objUIWindow.GetComponent<UISprite>().height = (int)WIN_SIZE_01.y;

	}

	//キャラ選択のウィンドウを閉じる
	public void CloseWindowCharaSelect()
	{
		objMaster.SetActive (false);
	}

	//シナリオの選択ウィンドウを開く
	public void OpenWindowScenarioSelect(string name, bool Continued)
	{
		// objMaster is not enabled here, so the popup must already be open from the character
		// step.
		if(!Continued)
		{
			objUIText1.GetComponent<UILabel>().text = TEXT_O3a;
		}else
		{
			objUIText1.GetComponent<UILabel>().text = TEXT_O3b;
		}
		objUIText2.GetComponent<UILabel>().text = string.Format(TEXT_O4,name);
		objUIText1.transform.localPosition = new Vector3(0,POS_Y_TEXT03,0);
		objUIText2.transform.localPosition = new Vector3(0,POS_Y_TEXT04,0);
		// The icon row is hidden, and the labels move down to the lower text positions.
		objIconAll.SetActive (false);

		ButCancell1.SetActive (false);
		ButGoToucMode.SetActive (false);

		ButBeginning.SetActive (true);
		ButCancell2.SetActive (true);

		int posY = -64;
		// Resume data adds a third button: three buttons 300 apart in the wider window. Otherwise
		// two buttons sit at ±160 in the narrower window.
		if (Continued) {
			ButContinued.SetActive (true);
			ButCancell2.transform.localPosition = new Vector3 (-300, posY, 0);
			ButContinued.transform.localPosition = new Vector3 (0, posY, 0);
			ButBeginning.transform.localPosition = new Vector3 (300, posY, 0);
			objUIWindow.GetComponent<UISprite>().width = (int)WIN_SIZE_02a.x;
			objUIWindow.GetComponent<UISprite>().height = (int)WIN_SIZE_02a.y;
		} else {
			ButContinued.SetActive (false);
			ButCancell2.transform.localPosition = new Vector3 (-160, posY, 0);
			ButBeginning.transform.localPosition = new Vector3 (160, posY, 0);
			objUIWindow.GetComponent<UISprite>().width = (int)WIN_SIZE_02b.x;
			objUIWindow.GetComponent<UISprite>().height = (int)WIN_SIZE_02b.y;
		}
	}

	bool isCampaignEvent()
	{
		// Compares the current scene's name string with the enum member's name.
		if (SceneManagerScript.instance.NowScene == GameManager.SceneManagerScript.SceneName.Scene_EventLocMove.ToString())
		{
			return true;
		}
		return false;
	}
}
