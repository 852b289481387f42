/*
 * Runs a chain of scroll buttons that slide open or closed one after another. Each button has two
 * TweenPosition components, told apart by tweenGroup: 1 for open, 0 for close. When a tween
 * finishes, ScrollEndOpen or ScrollEndClose forwards a message to the next button and stops both
 * local tweens. The receiving button restarts the matching tween from its beginning.
 */
using UnityEngine;

public class ScrollButtonScript : MonoBehaviour {
	
	[SerializeField]GameObject objNextScrollButtonOpen;
	[SerializeField]GameObject objNextScrollButtonClose;

	/// Scrollボタンの初期位置
	private readonly Vector3 BASE_SCROLL_START_POS = new Vector3(0f, -515f, 0);

	private TweenPosition tweenPosOpen;
	private TweenPosition tweenPosClose;
	
	private const int SCROLL_OPEN = 1;
	private const int SCROLL_CLOSE = 0;
	
	/// <summary>
	/// A tween with any other group is ignored. If two tweens share a group, the last one found is
	/// kept.
	/// </summary>
	private void InitTweenPos(){
		TweenPosition[] tweenPos = gameObject.GetComponents<TweenPosition>();
		foreach(TweenPosition temp in tweenPos){
			if(temp.tweenGroup == SCROLL_OPEN){
				tweenPosOpen = temp;
			}else if(temp.tweenGroup == SCROLL_CLOSE){
				tweenPosClose = temp;
			}
		}
	}
	
	
	
	// Use this for initialization
	void Start () {
		InitTweenPos();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// etcObjMessageの処理内容オープンが終了した時
	public void ScrollEndOpen(){
		if(objNextScrollButtonOpen != null){
			objNextScrollButtonOpen.SendMessage("MessagingScrollOpen");
		}

		// Both tweens are disabled when a run finishes, so neither plays again until a message
		// re-enables it.
		tweenPosClose.enabled = false;
		tweenPosOpen.enabled = false;
	}
	
	/// etcObjMessageの処理内容クローズが終了した時
	public void ScrollEndClose(){
		if(objNextScrollButtonClose != null){
			objNextScrollButtonClose.SendMessage("MessagingScrollClose");
		}

		// After closing, the button snaps back to BASE_SCROLL_START_POS, which is (0, -515).
		transform.localPosition = BASE_SCROLL_START_POS;
		
		tweenPosClose.enabled = false;
		tweenPosOpen.enabled = false;
	}
	
	/// 次のetcObjMessageのオープン処理を受け取った時
	public void MessagingScrollOpen(){
		tweenPosOpen.enabled = true;
		// Rewinding before Play(true) makes every run start from the tween's first position.
		tweenPosOpen.ResetToBeginning();
		tweenPosOpen.Play(true);
	}
	
	/// 次のetcObjMessageのクローズ処理を受け取った時
	public void MessagingScrollClose(){
		tweenPosClose.enabled = true;
		tweenPosClose.ResetToBeginning();
		tweenPosClose.Play(true);
	}
	
	/// etcObjMessageの次メッセージオープンの初期化
	public void MessagingBroadCastResetScrollStart(){
		// Either reset can be called before Start has cached the tweens, so they are looked up on
		// demand.
		if(tweenPosClose == null || tweenPosOpen == null){
			InitTweenPos();
		}
		tweenPosClose.enabled = false;
		tweenPosOpen.enabled = false;
		transform.localPosition = BASE_SCROLL_START_POS;
	}

	public void ResetScrollButtonParam(){
		if(tweenPosClose == null || tweenPosOpen == null){
			InitTweenPos();
		}
		tweenPosClose.enabled = false;
		tweenPosOpen.enabled = false;
		transform.localPosition = BASE_SCROLL_START_POS;
	}
}
