/*
 * Runs a resizable NGUI dialog. BaseOpenWindow resets the widgets, shows either the OK button or
 * the Yes/No pair, enlarges the window to fit the message, then shifts the title up and the
 * buttons down from the centre. The touch handlers record which button was pressed, and
 * GetButtonID returns that value once and then clears it, so callers poll it after opening the
 * window.
 */
using UnityEngine;

public class SystemWindowScript : MonoBehaviour {
	
	public UILabel TitleText;
	public GameObject TitleTextPos;
	public UILabel MessageText;
	public GameObject MessageTextPos;
	public GameObject OKButton;
	public GameObject YesButton;
	public GameObject NoButton;
	public GameObject ButtonPos;	
	public enum MessageTextAlignmentID
	{
		Center,
		LeftTop,
		Top,
	}
	public UISprite WindowSprite;
	public GameObject IconSprite;
	[SerializeField]
	private GameManager.ButtonID buttoonID;

	/// <summary>
	/// Minimum window size: smaller requested widths or heights are raised to these values.
	/// </summary>
	private float windowMiniWidth = 720;
	private float windowMiniHeight = 250;
	/// <summary>
	/// Horizontal margin taken from the window width to get the message width, e.g. 720 - 70 = 650.
	/// </summary>
	private float MessageTextWidthCalc = 70;

	void ResetWindow() {
		TitleText.text = string.Empty;
		MessageText.text = string.Empty;
		MessageText.alignment = NGUIText.Alignment.Center;
		MessageText.width = (int)windowMiniWidth - (int) MessageTextWidthCalc;
		TitleTextPos.transform.localPosition = new Vector3(0,0,0);
		MessageTextPos.transform.localPosition = new Vector3(0,0,0);
		ButtonPos.transform.localPosition = new Vector3(0,0,0);
		WindowSprite.width = (int)windowMiniWidth;
		WindowSprite.height = (int)windowMiniHeight;
		OKButton.SetActive(false);
		YesButton.SetActive(false);
		NoButton.SetActive(false);
		IconSprite.SetActive(false);
		
	}

	void BaseOpenWindow(
					string titletext,
					string messagetext,
					MessageTextAlignmentID	alignment,
					GameManager.SetButtonID	setButtonID,
					int width,
					int height,
					Texture2D texture = null
					) 
	{
		float titleHeight;
		float buttonHeight;
		float messageHeight;
		ResetWindow();
		switch(setButtonID) {
		// Unknown button sets fall back to the OK button.
		default:
		case GameManager.SetButtonID.OK_BUTTON:
			OKButton.SetActive(true);
			break;
		case GameManager.SetButtonID.YESNO_BUTTON:
			YesButton.SetActive(true);
			NoButton.SetActive(true);
			break;
		}
		// タイトルと本文をセット
		TitleText.text = titletext;
		// The height check below reads MessageText.height after the text is set, but at the reset
		// width of 650, because the final width is only applied further down.
		MessageText.text = messagetext; 
		
		// ウィンドウ幅をNGUIの計算でセットする
		if( windowMiniWidth > width)
			width = (int)windowMiniWidth;
		
		// ウィンドウ高さをNGUIの計算でセットする
		if( windowMiniHeight + (MessageText.height) > height)
			height = (int)windowMiniHeight +(int)MessageText.height;
		
		// ウィンドウ高さの変化による中心補正
		WindowSprite.width = width;
		WindowSprite.height = height;
		
		// Half of the extra height goes to each offset: with height 350, (350 - 250) / 2 = 50, so
		// the title moves up 50 and the buttons move down 50.
		titleHeight = (height - windowMiniHeight)/2;
		messageHeight = 0;
		buttonHeight = (height - windowMiniHeight)/2;
		
		TitleTextPos.transform.localPosition = new Vector3(0,titleHeight,0);
		ButtonPos.transform.localPosition = new Vector3(0,-buttonHeight,0);
				
		switch(alignment) {
		case MessageTextAlignmentID.LeftTop:
			MessageText.alignment=NGUIText.Alignment.Left;
			// Left-aligned text sits 25 above the title offset, and Top sits 10 above it; Center
			// keeps the message at 0.
			messageHeight = titleHeight + 25;
			break;
		case MessageTextAlignmentID.Top:
			messageHeight = titleHeight +10;
			break;
		case MessageTextAlignmentID.Center:	
		default:
			break;
		}
		MessageText.width =  width -(int) MessageTextWidthCalc;
		MessageTextPos.transform.localPosition = new Vector3(0,messageHeight,0);

		if (texture != null) {
			//アイコンのテクスチャを変更する
			IconSprite.SetActive(true);
			IconSprite.GetComponent<UITexture>().mainTexture = texture;
			// The icon is only placed and shown when a texture is given; ResetWindow hides it
			// again.
			IconSprite.transform.localPosition = new Vector3(0,-5,0);
		}
		
	}
		
	/// <summary>
	/// システムウィンドウを拡張して表示する
	/// </summary>
	public void OpenWindow(	string 	titletext,
							string 	messagetext, 
							MessageTextAlignmentID alignment,
							GameManager.SetButtonID	setButtonID,
							int width,
							int height,
							Texture2D texture = null
							) 
	{
		BaseOpenWindow( 	titletext,
							messagetext, 
							alignment,
							setButtonID,
							width,
							height,
							texture
		);	
	}	
	
	public void CloseWindow () {
		ResetWindow();
	}
		
	// Use this for initialization
	void Start () {		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Returns the last press and resets it to Empty, so each press is reported only once.
	/// </summary>
	public GameManager.ButtonID GetButtonID() {
		GameManager.ButtonID ret = buttoonID;
		buttoonID = GameManager.ButtonID.Empty;
		return ret;
	}
	
	//各ボタンタッチ用のスクリプト
	void TouchOK() {
		buttoonID = GameManager.ButtonID.OK;
	}
	
	void TouchYes() {
		// Yes reports OK, the same value as the OK button.
		buttoonID = GameManager.ButtonID.OK;
	}
	void TouchNo() {
		buttoonID = GameManager.ButtonID.Cancel;
	}
}
