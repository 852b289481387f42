/*
 * Switches the touch-detail UI between its detail and recovery-rate panels and updates their
 * widgets for the chosen character. The character type's integer value is used as the index into
 * each per-character array. Each setter is a self-contained UI update, and the scene script
 * decides when to call them.
 */
using UnityEngine;
using GameManager;

public class Scene_TouchDetaiManagerScript : MonoBehaviour
{

	// オブジェクト
	[SerializeField]	private GameObject			MainDetail;
	[SerializeField]	private GameObject[]		DetailCharaBtn;
	[SerializeField]	private GameObject			MainRate;
	[SerializeField]	private GameObject[]		RateCharaBtn;
	[SerializeField]	private GameObject[]		RateLines;
	[SerializeField]	private GameObject[]		RateRewards;
	[SerializeField]	private GameObject			RatePercent;
	[SerializeField]	private GameObject			RatePercentDigit;
	[SerializeField]	private GameObject			RateComplete;
	[SerializeField]	private GameObject[]		RateStamp;
	[SerializeField]	private UISprite			CharaBG;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	// UIの切り替え
	public void SetDispMain(Scene_TouchDetailScript.eTouchDetailMode mode)
	{
		switch(mode){
		// Load hides both panels and leaves the character background as it is.
		case Scene_TouchDetailScript.eTouchDetailMode.Load:
			MainRate.SetActive(false);
			MainDetail.SetActive(false);
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.Detail:
			MainRate.SetActive(false);
			MainDetail.SetActive(true);
			CharaBG.gameObject.SetActive (true);
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.RecoveryRate:
			MainRate.SetActive(true);
			MainDetail.SetActive(false);
			CharaBG.gameObject.SetActive (true);
			break;
		}
	}

	// キャラボタン切り替え
	public void SetCharaButton(Scene_TouchDetailScript.eTouchDetailMode mode, GameManager.CharacterType chara){

		switch(mode){
		case Scene_TouchDetailScript.eTouchDetailMode.Load:
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.Detail:
			// Five buttons are expected; only the one whose index equals the character's value is
			// lit, so a value outside 0 to 4 leaves them all off.
			for(int ii=0;ii<5;ii++){
				if(ii == (int)chara)
					DetailCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = true;
				else
					DetailCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = false;
			}
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.RecoveryRate:
			for(int ii=0;ii<5;ii++){
				if(ii == (int)chara)
					RateCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = true;
				else
					RateCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = false;
			}
			break;
		}
		CharaBG.spriteName = GameManager.defineManagerScript.CharacterSpriteName[(int)chara];
		// MakePixelPerfect sets the sprite to its native size, so the 0.7 scale has to be applied
		// after it.
		CharaBG.MakePixelPerfect();
		CharaBG.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
	}

	public void SetCollectionRecord(int tag,float rate){
		// Looks up the child named CollectionRecord under the detail button at index tag and
		// passes it the completion rate.
		GameObject OBJ = DetailCharaBtn[tag].transform.FindChild("CollectionRecord").gameObject;
		OBJ.GetComponent<TouchCollectionRecord>().SetDisp(rate);
	}

	// キャラボタン切り替え
	public void ReSetCharaButton(Scene_TouchDetailScript.eTouchDetailMode mode){

		switch(mode){
		case Scene_TouchDetailScript.eTouchDetailMode.Load:
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.Detail:
			for(int ii=0;ii<5;ii++){
				DetailCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = false;
			}
			break;
		case Scene_TouchDetailScript.eTouchDetailMode.RecoveryRate:
			for(int ii=0;ii<5;ii++){
				RateCharaBtn[ii].GetComponent<SpriteOnOffForNGUIScript>().SpriteOn = false;
			}
			break;
		}
	}

	// リワードの切り替え
	public void SetRewards(GameManager.CharacterType chara){
		for(int ii=0;ii<RateRewards.Length;ii++){
			if(ii == (int)chara)
				RateRewards[ii].SetActive(true);
			else
				RateRewards[ii].SetActive(false);
		}
	}

	// ラインを引く
	public void SetGetLine(float rate){
		for(int ii=0;ii<RateLines.Length;ii++){
			if(((float)(ii+1) * 10) > (int)rate)
				RateLines[ii].SetActive(false);
			else
				RateLines[ii].SetActive(true);
		}
	}

	// ライン位置
	public void SetGetLinePos(){
		float sa = -38.5f;
		for(int ii=0;ii<RateLines.Length;ii++){
			RateLines[ii].transform.localPosition = new Vector3(0, ii*sa, 0);
		}
	}

	// パーセンテージ
	public void SetRatePercent(float rate){
		// Below 100 the percentage digits show the rate truncated to an integer; at 100 or more
		// the complete marker replaces them.
		if(rate < 100){
			RateComplete.SetActive(false);
			RatePercent.SetActive(true);
			RatePercentDigit.SetActive(true);
			RatePercent.GetComponent<CreateGraphicFontNumberObjectForNGUIScript>().ValueForInt = (int)rate;
		}else{
			RateComplete.SetActive(true);
			RatePercentDigit.SetActive(false);
			RatePercent.SetActive(false);
		}
	}

	/// <summary>
	/// Shows only the given character's stamp, and only when flag is true; every other stamp is
	/// hidden.
	/// </summary>
	public void SetRatePercent(GameManager.CharacterType chara, bool flag){
		for(int ii=0;ii<5;ii++){
			if(ii == (int)chara)
				RateStamp[ii].SetActive(flag);
			else
				RateStamp[ii].SetActive(false);
		}
	}
}
