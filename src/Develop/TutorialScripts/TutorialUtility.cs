/*
 * Moves the player's tutorial progress forward on the server, and never back. The coroutine waits
 * until the shared HTTP API manager is idle and fetches the player data. It stops if the stored
 * tutorial value is 0 or has already reached the requested point. Otherwise it sends the new point
 * with the same CheckLogin request type and waits for that request to finish. It yields, so it has
 * to run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using GameManager;

/// <summary>
/// チュートリアル共通処理
/// </summary>
public class TutorialUtility {

	public static IEnumerator TutorialProgressSequence(GameManager.TutorialProgressState nextTutorialPoint) {
		while(!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()){
			yield return null;
		}
		Hashtable param = new Hashtable();
		param.Add("get_player","1");
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.CheckLogin,param,HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}
		JSONObject json = SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.GetDataToJson();
		if (json != null && json.GetField("API_STATE") != null) {
			JSONObject player_data = json.GetField("player_data");
			if (player_data != null) {
				// int.Parse throws if the tutorial field is not an integer string.
				int tutorialPoint = int.Parse(player_data.GetField("tutorial").str);
				// Example: with a stored 3 and a requested 5, the update below is sent; with a
				// stored 5 or 7, or a stored 0, the coroutine ends here.
				if (tutorialPoint == 0 || tutorialPoint >= (int)nextTutorialPoint) {
					yield break;
				}
			}
		}

		while(!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()){
			yield return null;
		}
		// The same Hashtable is reused, so Clear removes get_player before set_tutorial is added.
		param.Clear();
		param.Add("set_tutorial",((int)nextTutorialPoint).ToString());
		SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.HttpAccessStart(HTTPAccessType.CheckLogin,param,HttpAccessApiManagerScript.IndicatorViewType.DEFAULT);
		while (!SingletonMonoBehaviourScript<HttpAccessApiManagerScript>.instance.AccessCheck()) {
			yield return 0;
		}
	}
}
