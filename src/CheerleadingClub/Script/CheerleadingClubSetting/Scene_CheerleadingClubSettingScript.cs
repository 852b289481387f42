/*
 * Builds the settings screen for one cheerleading character: it sets the character's top and
 * profile sprites, then asks the server for the costumes that character owns and fills a grid with
 * one button per costume. SetCheerleadingClubSetting starts the APIReflectionCostumeInfo
 * coroutine. That coroutine waits on the shared HTTP manager, creates the buttons into
 * arrayButtonCostume and calls SortGetOrder, which moves them into gridCostume. Button clicks are
 * routed back into this class by method name through SetButtonEventHandler. The confirm and result
 * windows are opened and closed by the OnClick handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameManager;
using BaseClass;

using Live2D;
using Utage;

public class Scene_CheerleadingClubSettingScript : Scene_BaseScript<Scene_CheerleadingClubSettingScript>
{
	/**
	 * キャラクタ情報配列
	 */
	public List<string> arrayCharacterKey;	
	
	/*
	 * タスクターゲットのチアメン情報
	 */
	protected CheerleadingClubInfoScript taskTargetCheerleadingClubInfo;
	
	/**
	 * コスチューム着せ替えのタブトグル
	 */
	[SerializeField]
	private UIToggle toggleTabCosutumePlay;
	
	/**
	 * 着せ替えグリッドに追加するボタンのプレファブ
	 */
	[SerializeField]
	private GameObject prefabButtonCostume;
	/**
	 * 着せ替えグリッドボタンを保持するグリッド
	 */
	[SerializeField]
	private GameObject gridCostume;
	/**
	 * 表情設定グリッド
	 */
	[SerializeField]
	private GameObject gridExpression;

	/**
	 * 着せ替え確認ウィンドウ
	 */
	[SerializeField]
	private GameObject windowCheckCosutumeChange;
	/**
	 * 着せ替え結果ウィンドウ
	 */
	[SerializeField]
	private GameObject windowResultCosutumeChange;
	/**
	 * ヒロイン吹き出し
	 */
	[SerializeField]
	private GameObject fukidashiDressUp;
	
	/**
	 * ヒロインのプロフィールイメージスプライト
	 */
	[SerializeField]
	private UISprite heroineProfile;
	/**
	 * ヒロインのトップイメージスプライト
	 */
	[SerializeField]
	private UISprite heroineTopImage;
	/**
	 * チアメン数
	 */
	[SerializeField]
	private UILabel cheerMembersCount;
	/**
	 * 親愛度合計
	 */
	[SerializeField]
	private UILabel allLovePoint;

	/**
	 * ヒロインのトップイメージ画像リソース名
	 */
	[SerializeField]
	private List<string> arrayHeroineTopImage;
	/**
	 * ヒロインののプロフィールイメージ画像リソース名
	 */
	[SerializeField]
	private List<string> arrayHeroineProfile;
	
	private string keySettingCosplay;
	/**
	 * 着せ替えアイテムIDが格納された配列
	 */
	[SerializeField]
	private List<string> arrayButtonCostumeName;
	/**
	 * 着せ替えアイテムの種類が格納された配列
	 */
	[SerializeField]
	private List<CostumeInfoScript.CostumeButtonKind> arrayCostumeButtonKind; 
	/**
	 * 着せ替えアイテムのアトラス名が格納された配列
	 */
	[SerializeField]
	private List<string> arrayButtonCostumeAtrasId; 
	

	/**
	 * 着せ替えボタン配列
	 */
	private List<GameObject> arrayButtonCostume = new List<GameObject>();
	/**
	* 着せ替えボタンソート種類
	*/
	private enum SortCostumeKind
	{
		入手順,
		ID順,
	}

	// Use this for initialization
	void Start () {
		// Passes the mini-game character name that is stored in the shared player parameters.
		StartCoroutine("SetCheerleadingClubSetting", SingletonMonoBehaviourScript<GameParameterManegerScript>.instance.PlayerParameters.MiniGameCharacterName);
	}


	/// <summary>
	/// 設定画面設定
	/// </summary>
	/// <param name="characterName">Character name.</param>
	public void SetCheerleadingClubSetting(CheerleadingClubInfoScript.CharacterName characterName){
		// A new info object is created on every call, so nothing from a previous character carries
		// over.
		taskTargetCheerleadingClubInfo = null;
		taskTargetCheerleadingClubInfo = new CheerleadingClubInfoScript();
		taskTargetCheerleadingClubInfo.CharaName = characterName;
		
		//タブ
		toggleTabCosutumePlay.value = true;
		
		//全体設定
		heroineTopImage.spriteName = arrayHeroineTopImage[(int)characterName];
		// Both image lists are indexed by the enum's integer value, so each list needs one entry
		// per character in enum order; a value of 2 reads element 2 of each list.
		heroineProfile.spriteName = arrayHeroineProfile[(int)characterName];
		// Resizing runs after the sprite name changes, so the widget takes the new sprite's size.
		CommonCheerleadingSceneScript.ResizeUiSprite(heroineTopImage);
		CommonCheerleadingSceneScript.ResizeUiSprite(heroineProfile);

		//取得可能着せ替えを取得し生成
		StartCoroutine("APIReflectionCostumeInfo",characterName);
	}


	/// <summary>
	/// パラメータ初期化
	/// </summary>
	private void InitSettingParam(){
		windowCheckCosutumeChange.SetActive(false);
		windowResultCosutumeChange.SetActive(false);
	}


	/// <summary>
	/// ボタンに指定の関数を設定する(関数は引数にボタンオブジェクトの参照（GameObject）をもっていること)
	/// </summary>
	/// <param name="buttonObj">Button object.</param>
	/// <param name="methodName">Method name.</param>
	public void SetButtonEventHandler(GameObject buttonObj, string methodName)
	{
		// The button object must carry a UIButton; the target method is looked up by name on this
		// script.
		UIButton button = buttonObj.GetComponent<UIButton> ();
		
		List<EventDelegate> eventList = new List<EventDelegate>();
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.target = this;//対象スクリプト
		eventDelegate.methodName = methodName;//実行関数名

		eventList.Add(eventDelegate);
		
		// Once methodName is set, NGUI builds the parameter array from the target method's
		// signature. The handler therefore needs a parameter in the first slot to receive the
		// button object.
		EventDelegate.Parameter param  = eventDelegate.parameters[0];
		param.obj = buttonObj;
		
		// Assigning a new list replaces any earlier handlers, so calling this again on the same
		// button does not stack clicks.
		button.onClick = eventList;
	}

	/// <summary>
	/// 共通のクリックイベントイベント
	/// </summary>
	private void CommonOnClickStyleChange(){
		// Expression clicks and costume clicks both show the speech bubble; it is hidden again
		// only by the result window's OK button.
		fukidashiDressUp.SetActive(true);
		CommonCheerleadingSceneScript.ResizeUiSprite(heroineTopImage);
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[0], 1);
	}


	/// <summary>
	/// インフォメーション
	/// </summary>
	public void OnClickReturnToInfomation(){
		//インフォメーション画面への遷移、通常のアプリで指定の場所からインフォメーションへ戻る遷移と等しいとする
		ResetGridCostumeButton (true);
		//タップSE
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath [12]);
		// All costume buttons are destroyed before the scene change.
		SingletonMonoBehaviourScript<SceneManagerScript>.instance.ChangeNextScene (SceneManagerScript.SceneName.Scene_CheerleadingClubInformation.ToString());
	}

	/// <summary>
	/// 着せ替えタブの右下ボタン押下
	/// </summary>
	public void OnClickCosutumePlayEnter(){
		// Yes moves from the confirm window to the result window; No and the close button hide
		// both windows.
		windowCheckCosutumeChange.SetActive(true);
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[11], 1);
	}
	/// <summary>
	/// 確認ウィンドウの「はい」「いいえ」「バツ」ボタンかウィンドウ外押下
	/// </summary>
	public void OnClickCheckCostumeChangeYes(){
		windowCheckCosutumeChange.SetActive(false);
		windowResultCosutumeChange.SetActive(true);
		
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[11], 1);
	}
	public void OnClickCheckCostumeChangeNo(){
		windowCheckCosutumeChange.SetActive(false);
		windowResultCosutumeChange.SetActive(false);
		
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[12], 1);
	}
	public void OnClickWindowCloseCheckCostumeChange(){
		windowCheckCosutumeChange.SetActive(false);
		windowResultCosutumeChange.SetActive(false);
		
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[12], 1);
	}

	/// <summary>
	/// リザルト画面の「OK」ボタン押下
	/// </summary>
	public void OnClickResultCostumeChangeOk(){
		windowCheckCosutumeChange.SetActive(false);
		windowResultCosutumeChange.SetActive(false);
		fukidashiDressUp.SetActive(false);
		
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[0], 1);
	}
	
	/// <summary>
	/// クリックエモーションアイコン
	/// </summary>
	/// <param name="obj">Object.</param>
	public void OnClickExpressionIcon(GameObject obj){
		// The clicked object must carry an ExpressionInfoScript component.
		ExpressionInfoScript expInfo = obj.GetComponent<ExpressionInfoScript>();
		switch (expInfo.ExpressionKind)
		{
		case ExpressionInfoScript.ExpressionIconKind.Expression1:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression2:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression3:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression4:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression5:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression6:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression7:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression8:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression9:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression10:
			break;
		case ExpressionInfoScript.ExpressionIconKind.Expression11:
			break;
		default:
			break;
		}
		CommonOnClickStyleChange();
	}
	
	/// <summary>
	/// 着せ替えボタン押下
	/// </summary>
	public void OnClickButtonCostume(GameObject obj){
		// The button prefab must have a child named NewIcon; once hidden here it stays hidden for
		// that button.
		obj.transform.FindChild ("NewIcon").gameObject.SetActive (false);
		
		CostumeInfoScript costumeInfo = obj.GetComponent<CostumeInfoScript>();
		switch (costumeInfo.CostumeKind)
		{
		case CostumeInfoScript.CostumeButtonKind.私服:
			break;
		case CostumeInfoScript.CostumeButtonKind.制服:
			break;
		case CostumeInfoScript.CostumeButtonKind.水着:
			break;
		case CostumeInfoScript.CostumeButtonKind.メイド服:
			break;
		case CostumeInfoScript.CostumeButtonKind.パジャマ:
			break;
		case CostumeInfoScript.CostumeButtonKind.チャイナ:
			break;
		case CostumeInfoScript.CostumeButtonKind.ウェイトレス:
			break;
		case CostumeInfoScript.CostumeButtonKind.アイドル:
			break;
		case CostumeInfoScript.CostumeButtonKind.ウェディングドレス:
			break;
		default:
			break;
		}
		CommonOnClickStyleChange();
	}
	/// <summary>
	/// 表情配置ソート変更
	/// </summary>
	public void OnChangeSortButtonCostume(){
		// The popup's current text is compared with the enum member names, so popup entries must
		// spell 入手順 and ID順 exactly. Any other value leaves the grid as it is.
		if(UIPopupList.current.value == SortCostumeKind.入手順.ToString()){
			SortGetOrder();
		} else  if(UIPopupList.current.value == SortCostumeKind.ID順.ToString()){
			SortIdOrder();
		}
		// The sound plays even when no sort ran.
		SoundManager.GetInstance().PlaySE (defineManagerScript.SEResourcePath[11], 1);
	}
	/// <summary>
	/// 表情入手順ソート
	/// </summary>
	private void SortGetOrder(){
		//配置されているボタンオブジェクトを削除
		ResetGridCostumeButton (false);
		//引いている際の処理
		int indexGetOrder = 1;
		// Buttons are taken in list order and renamed 1, 2, 3 and so on. The grid then orders them
		// by name as strings, so with 12 buttons the order is 1, 10, 11, 12, 2, 3.
		foreach (var buttonCostume in arrayButtonCostume){
			buttonCostume.SetActive(true);
			buttonCostume.transform.parent = gridCostume.transform;
			buttonCostume.transform.localScale = Vector3.one;
			buttonCostume.name = indexGetOrder.ToString ();
			indexGetOrder++;
		}
		gridCostume.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Alphabetic;
		gridCostume.GetComponent<UIGrid>().Reposition();
	}
	/// <summary>
	/// 表情ID順ソート
	/// </summary>
	private void SortIdOrder(){
		//配置されているボタンオブジェクトを削除
		ResetGridCostumeButton (false);
		//引いている際の処理
		int index = 1;
		// Same steps as SortGetOrder: the grid order follows arrayButtonCostume as it currently
		// stands.
		foreach (var buttonCostume in arrayButtonCostume){
			buttonCostume.SetActive(true);
			buttonCostume.transform.parent = gridCostume.transform;
			buttonCostume.transform.localScale = Vector3.one;
			buttonCostume.name = index.ToString ();
			index++;
		}
		gridCostume.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Alphabetic;
		gridCostume.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// 着せ替え表情配置ボタン配置削除
	/// </summary>
	/// <param name="deleteChild">If set to <c>true</c> delete child.</param>
	private void ResetGridCostumeButton(bool deleteChild){
		// The loop always takes child 0, and detaching lowers childCount, so it ends once the grid
		// is empty. With false, the children survive and stay referenced in arrayButtonCostume so
		// a sort can re-parent them; with true, they are destroyed.
		while (gridCostume.transform.childCount > 0) {
			Transform tempChild = gridCostume.transform.GetChild (0);
			tempChild.parent = null;
			if(deleteChild){
				Destroy (tempChild.gameObject);
			}
			gridCostume.transform.DetachChildren ();
		}
	}
	
	/// <summary>
	/// 取得している表情情報をAPIでチェックし配置を行う
	/// </summary>
	/// <returns>The reflection expression info.</returns>
	private IEnumerator APIReflectionCostumeInfo(CheerleadingClubInfoScript.CharacterName charaName){
		//General.APIよりチアガールキャラクターデータ情報を取得し、データをセットする
		string url;
		Hashtable param;
		
		// The character key comes from arrayCharacterKey at the enum's integer value, so that list
		// must follow enum order as well.
		url = "aid/start_aid_config.php";
		param = null;
		param = new Hashtable ();
		//キャラクタキー
		param.Add ("character_key", arrayCharacterKey[(int)charaName]);

		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart (url, param);
		
		// The HTTP manager is polled once per frame until AccessCheck reports completion; this
		// loop has no timeout of its own.
		while (true) {
			if (SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck ()) {
				break;
			}
			yield return 0;
		}
		
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson ();
		// The request counts as successful only if JSON came back and it has an API_STATE field.
		// Otherwise no buttons are built and the grid keeps what it had.
		bool isError = true;
		if (json != null) {
			if (json.GetField ("API_STATE") != null) {
				isError = false;
			}
		}
		
		if (!isError) {
			//コスチューム取得済みリスト
			JSONObject listCosplay = json.GetField("cosplay_list");
			
			//キャラクター入手済みボタンリストクリア
			if (arrayButtonCostume != null) {
				// The list is emptied without destroying the old objects.
				arrayButtonCostume.Clear ();
			} else {
				arrayButtonCostume = new List<GameObject> ();
			}
			
			//取得可能着せ替え取得済み
			for (int i = 0; i < listCosplay.Count; i++) {
				//コスチューム
				GameObject buttonCostume = Instantiate (prefabButtonCostume) as GameObject;
				CostumeInfoScript costumeInfoScript = buttonCostume.GetComponent<CostumeInfoScript>();

				JSONObject cosPlayInfo = listCosplay[i];
				//ボタンキー
				string keyButtonCostume = cosPlayInfo.GetField ("item_key").str;
				//コスチュームキー、現在は着衣バージョンは取得出来ないため一旦アイテムキーを使用
				costumeInfoScript.CostumeItemKey = cosPlayInfo.GetField ("item_key").str;
				//着用した日付
				costumeInfoScript.GetDate = cosPlayInfo.GetField ("get_date").str;

				//タッチイベント
				SetButtonEventHandler(buttonCostume,"OnClickButtonCostume");
				
				// The list order equals the order of cosplay_list, and SortGetOrder lays the grid
				// out in that order.
				arrayButtonCostume.Add (buttonCostume);
				
				//最初は非表示
				buttonCostume.SetActive (false);

				//チアメン情報
				cheerMembersCount.text = "38383";
				//親愛度合計
				allLovePoint.text = "123456";

				//ボタン情報設定
				SetButtonCostumeParams(buttonCostume, keyButtonCostume);
			}
			
			//ボタン配置
			gridCostume.GetComponent<UIGrid> ().Reposition ();
			
			//入手順ソート
			SortGetOrder ();
		}
	}

	/// <summary>
	/// 衣装ボタンパラメータセット
	/// </summary>
	/// <param name="btn">Button.</param>
	/// <param name="keyItem">Key item.</param>
	private void SetButtonCostumeParams(GameObject btn,string keyItem){
		//表情の種類設定
		int arrayIndex = 0;
		// arrayButtonCostumeName, arrayCostumeButtonKind and arrayButtonCostumeAtrasId are
		// parallel lists sharing one index. A key found at index 3 takes kind
		// arrayCostumeButtonKind[3] and sprite arrayButtonCostumeAtrasId[3].
		for (arrayIndex = 0; arrayIndex < arrayButtonCostumeName.Count; arrayIndex++) {
			if(keyItem == arrayButtonCostumeName[arrayIndex]){
				break;
			}
		}
		
		// For a key that is not listed, the button keeps the prefab's default kind and image.
		if (arrayIndex >= arrayButtonCostumeName.Count) {
			return;
		}
		btn.GetComponent<CostumeInfoScript>().CostumeKind = arrayCostumeButtonKind[arrayIndex];
		UISprite costumeImage = btn.transform.FindChild ("Summary").GetComponent<UISprite>();
		costumeImage.spriteName = arrayButtonCostumeAtrasId [arrayIndex];;
		CommonCheerleadingSceneScript.ResizeUiSprite (costumeImage);
	}

	/// <summary>
	/// 整列（内部ソート）
	/// </summary>
	private void MySort(){
		//List.Sortメソッドで整列（内部ソート）を行う
		arrayButtonCostume.Sort(CompareByID);
	}
	/// <summary>
	/// ID昇順の設定
	/// </summary>
	/// <param name="targetA">Target A.</param>
	/// <param name="targetB">Target B.</param>
	private static int CompareByID(GameObject targetA, GameObject targetB){
		// string.Compare here uses the current culture, and a null key sorts before any other
		// string.
		string param1 = targetA.GetComponent<CostumeInfoScript>().CostumeItemKey;
		string param2 = targetB.GetComponent<CostumeInfoScript>().CostumeItemKey;
		return string.Compare(param1, param2);
	}
	/// <summary>
	/// 入手日の新しい物が配列のしたへ
	/// </summary>
	/// <param name="targetA">Target A.</param>
	/// <param name="targetB">Target B.</param>
	private static int CompareByGetDate(GameObject targetA, GameObject targetB){
		// Swapping the arguments gives descending order of CostumeItemKey.
		string param1 = targetA.GetComponent<CostumeInfoScript>().CostumeItemKey;
		string param2 = targetB.GetComponent<CostumeInfoScript>().CostumeItemKey;
		return string.Compare(param2, param1);
	}

}
