/// <summary>
/// TutorialWindowManagerScript.cs
/// チュートリアルのウィンドウ (チュートリアル一覧の JSON から1ページずつ出す)
/// </summary>
using System.Collections;
using UnityEngine;
using GameManager;

public class TutorialWindowManagerScript : SingletonMonoBehaviourScript<TutorialWindowManagerScript>
{
	[SerializeField]
	private GameObject windowTutorial;
	[SerializeField]
	private UILabel labelTitle;
	[SerializeField]
	private UILabel labelMessage;

	//ウィンドウを開いているか
	public bool isOpend;

	private JSONObject jsonPages;
	private int pageNo;

	/// <summary>
	/// まだ見ていないチュートリアルなら開く (見たことは端末に保存する)。開いたら true
	/// </summary>
	public bool OpenWindowFirstForTutorial(TutorialFlgType type) {
		if (GameParameterManegerScript.instance.CheckTutorialFlg(type)) {
			return false;
		}
		// The flag is saved before loading, so the tutorial will not open again even if its key is
		// missing from the JSON.
		GameParameterManegerScript.instance.SetTutorialFlg(type);
		OpenWindow(defineManagerScript.TutorialJsonResourcePath, type.ToString());
		return true;
	}

	/// <summary>
	/// path の JSON の key のチュートリアルを開く
	/// </summary>
	public void OpenWindow(string path, string key) {
		isOpend = true;
		StartCoroutine(CoOpenWindow(path, key));
	}

	private IEnumerator CoOpenWindow(string path, string key) {
		// Needs a ResourceLoadForWWWScript already on this object, since it is looked up, not
		// added.
		ResourceLoadForWWWScript resourceLoadForWWW = GetComponent<ResourceLoadForWWWScript>();
		resourceLoadForWWW.Load(path, ResourceLoadForWWWScript.LoadType.Local);
		while (resourceLoadForWWW.IsAccess) {
			yield return 0;
		}
		// The key is the enum name when opened through OpenWindowFirstForTutorial. A missing or
		// empty entry clears isOpend, and the window never shows.
		jsonPages = new JSONObject(resourceLoadForWWW.GetJsonText()).GetField(key);
		if (jsonPages == null || jsonPages.Count == 0) {
			isOpend = false;
			yield break;
		}
		pageNo = 0;
		SetPage();
		windowTutorial.SetActive(true);
	}

	/// <summary>
	/// 次へ (最後のページなら閉じる)
	/// </summary>
	public void OnClickButtonNext() {
		if (!isOpend) return;	// 閉じているウィンドウのボタンは押せない
		pageNo++;
		// With three pages, indexes 0 to 2 are shown. The third Next makes pageNo 3, which hides
		// the window.
		if (pageNo < jsonPages.Count) {
			SetPage();
			return;
		}
		windowTutorial.SetActive(false);
		isOpend = false;
	}

	private void SetPage() {
		// Each page entry needs string fields named "title" and "message".
		labelTitle.text = jsonPages[pageNo].GetField("title").str;
		labelMessage.text = jsonPages[pageNo].GetField("message").str;
	}
}
