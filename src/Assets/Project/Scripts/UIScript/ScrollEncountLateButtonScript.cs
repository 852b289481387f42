/*
 * Chains pop-up scroll animations. ScrollOpen and ScrollClose replay this object's open or close
 * TweenPosition. The ScrollEnd callbacks then send the same message on to the next button through
 * SendMessage, or hide the touch blocker when the chain ends. The tweens are looked up again if a
 * call arrives before Start has found them.
 */
using UnityEngine;

// 次のスクロールの動き出しを遅延させるボタン
public class ScrollEncountLateButtonScript : MonoBehaviour {

	private const int POP_UP_SCROLL_STATE_OPEN = 1;
	private const int POP_UP_SCROLL_STATE_CLOSE = 0;
	
	[SerializeField] private GameObject objNextScrollButtonOpen = null; //自身の出現後に動かすオープンボタン。
	[SerializeField] private GameObject objNextScrollButtonClose = null; //自身の退去後に動かすクローズボタン。
	[SerializeField] private GameObject objTouchBlockFront = null; //動作完了まで操作を抑制するオブジェクト。手前に配置する集光や、次に挙動をさせるボタンを指定。

	private TweenPosition tweenPosOpen = null;
	private TweenPosition tweenPosClose = null;

	private readonly Vector3 DEFAULT_RESET_POS = Vector3.zero; //スクロール終了後こいつを原点に戻す

	// Use this for initialization
	void Start () {
		InitTweenPos();
	}

	// Update is called once per frame
	void Update () {
	}

	// TweenPositionを取得する処理
	private void InitTweenPos() {

		TweenPosition[] tweenPos = GetComponents<TweenPosition>();

		// Tweens are matched by tweenGroup: group 1 becomes the open tween and group 0 the close
		// tween. If several share a group, the last one found is kept.
		foreach(TweenPosition tween in tweenPos) {
			if(tween.tweenGroup == POP_UP_SCROLL_STATE_OPEN) {
				tweenPosOpen = tween;
			} else if(tween.tweenGroup == POP_UP_SCROLL_STATE_CLOSE) {
				tweenPosClose = tween;
			}
		}

	}

	// このスクロールの移動が終わった時に呼ばれる関数
	public void ScrollEndOpen() {

		// The blocker is hidden only when no further open button exists, so it stays up until the
		// last scroll in the chain finishes opening.
		if(objNextScrollButtonOpen != null) {
			objNextScrollButtonOpen.SendMessage("ScrollOpen");
		} else if(objTouchBlockFront != null) {
			objTouchBlockFront.SetActive(false);
		}

	}
	public void ScrollEndClose() {

		if(objNextScrollButtonClose != null) {
			objNextScrollButtonClose.SendMessage("ScrollClose");
		}

		// On the close path the blocker is hidden only when an open button is set, which is the
		// reverse of ScrollEndOpen.
		if(objTouchBlockFront != null && objNextScrollButtonOpen != null) {
			objTouchBlockFront.SetActive(false);
		}

		this.transform.localPosition = DEFAULT_RESET_POS;

	}

	// オープン時に呼ぶ関数
	public void ScrollOpen() {

		if(tweenPosOpen == null || tweenPosClose == null) {
			InitTweenPos();
		}

		tweenPosOpen.enabled = true;
		tweenPosOpen.ResetToBeginning();
		tweenPosOpen.Play(true);


	}
	// クローズ時に呼ぶ関数
	public void ScrollClose() {

		if(tweenPosOpen == null || tweenPosClose == null) {
			InitTweenPos();
		}

		tweenPosClose.enabled = true;
		tweenPosClose.ResetToBeginning();
		tweenPosClose.Play(true);

	}
}
