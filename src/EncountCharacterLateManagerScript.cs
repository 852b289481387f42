/// <summary>
/// EncountCharacterLateManagerScript.cs
/// 遭遇率の一覧 (タッチモードでどのヒロインに出会いやすいか)。サーバーから受け取り、場所移動の画面に出す
/// </summary>
using System.Collections;
using UnityEngine;
using GameManager;

public class EncountCharacterLateManagerScript : SingletonMonoBehaviourScript<EncountCharacterLateManagerScript>
{
	private const string API_URL = "adv/start_encount_late.php";
	private const string FORMAT_LATE = "{0}%";

	//一覧の全体
	[SerializeField]
	private GameObject objEncountCharacterLateManager;
	//ヒロインごとの遭遇率 (CharacterType の並び)
	[SerializeField]
	private UILabel[] labelEncountLate;

	public void EnableObjEncountCharacterLateManager() {
		objEncountCharacterLateManager.SetActive(true);
	}

	public void DisableObjEncountCharacterLateManager() {
		objEncountCharacterLateManager.SetActive(false);
	}

	/// <summary>
	/// 遭遇率を問い合わせて一覧に出す
	/// </summary>
	public void GetRequestCharacterEncountLate() {
		StartCoroutine(APIRequestCharacterEncountLate());
	}

	/// <summary>
	/// Waits until any running request has finished, starts its own, then polls until the response
	/// is in. A null response or a missing or non-OK API_STATE ends the coroutine silently, and
	/// every label keeps its text.
	/// </summary>
	private IEnumerator APIRequestCharacterEncountLate() {
		//ほかの通信が終わってから
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
			yield return 0;
		}
		HttpAccessApiManagerScript.instance.HttpAccessStart(API_URL, new Hashtable());
		while (!HttpAccessApiManagerScript.instance.AccessCheck()) {
			yield return 0;
		}
		JSONObject json = HttpAccessApiManagerScript.instance.GetDataToJson();
		if (json == null || json.GetField("API_STATE") == null || json.GetField("API_STATE").str != ErrorCode.OK.ToString()) {
			yield break;
		}
		JSONObject list = json.GetField("encount_late_list");
		for (int i = 0; i < list.Count; i++) {
			// Each entry is matched by its key's position in CharacterKey, so the label array must
			// follow that order. Unknown keys give -1 and are skipped. The late string is shown as
			// sent: "35" becomes "35%".
			int index = System.Array.IndexOf(defineManagerScript.CharacterKey, list[i].GetField("character_key").str);
			if (index >= 0) {
				labelEncountLate[index].text = string.Format(FORMAT_LATE, list[i].GetField("late").str);
			}
		}
	}
}
