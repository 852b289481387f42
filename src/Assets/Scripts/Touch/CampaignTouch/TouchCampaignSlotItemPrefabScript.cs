/*
 * Runs the animations of one campaign slot item: zooming in, flying in from a touch point, sliding
 * between slots, a blinking fever effect, collecting into the centre slot, and flying off to a
 * target before destroying itself. A caller starts an animation with SetSlotParameter, MoveItem,
 * StartFeverAnime, StartCollectAnime or StartMoveForRecoverActionPoint, then polls isAnimePlay
 * until it turns false. Each animation sets slotItemStatus to its own value. Moves are handed to
 * iTween, whose oncomplete callback MoveAnimeEnd sets the status back to None, and the coroutines
 * wait for that. StartPosition and EndPosition are shared by all animations, so each move starts
 * where the last one ended.
 */
using System.Collections;
using UnityEngine;

public class TouchCampaignSlotItemPrefabScript : MonoBehaviour
{
	//---------------------------------------------
	//
	// Const
	//
	//---------------------------------------------

	//---------------------------------------------
	//
	// Inner Define
	//
	//---------------------------------------------
	public enum SlotItemMode
	{
		/// <summary>
		/// SetSlotParameter maps each mode to one coroutine: Create zooms in place, TouchCreate
		/// flies in from the touch point, Move slides to EndPosition, MoveAndDestory slides and
		/// then destroys the item, and None only records the current position.
		/// </summary>
		None = 0,
		Create,
		TouchCreate,
		Move,
		MoveAndDestory,
	}

	private enum SlotItemStatus
	{
		/// <summary>
		/// Every value except None makes isAnimePlay true; MoveAnimeEnd is the only place that
		/// clears the move, fever and collect states.
		/// </summary>
		None = 0,
		ZoomUPAnime,
		ZoomDownAnime,
		MoveAnime,
		MoveForCreate,
		FeverAnime,
		CollectAnime,
		MoveForRecoverActionPoint,
	}
	//---------------------------------------------
	//
	// Variable
	//
	//---------------------------------------------
	SlotItemStatus slotItemStatus = SlotItemStatus.None;
	[SerializeField]
	Transform FrameTransformParent;
	[SerializeField]
	Transform ClipTransformParent;
	[SerializeField]
	UITexture texture;
	[SerializeField]
	UITexture FlashingTexture;
	GameManager.stSlotParameters slotParameter;
	[SerializeField]
	GameManager.TextureDownLoadForNGUIScript textureDownLoadForNGUIScript;
	/// <summary>
	/// EndPosition holds the item's resting local position; each new move first copies it into
	/// StartPosition, which is how successive moves chain.
	/// </summary>
	[SerializeField]
	Vector3 StartPosition = Vector3.zero;
	[SerializeField]
	Vector3 EndPosition = Vector3.zero;
	[SerializeField]
	Vector3 defaultScale = Vector3.one;
	[SerializeField]
	float ZoomTimeSeconds = 0.5f;
	/// <summary>
	/// Passed to iTween as "speed", so the move duration grows with the path length; this field is
	/// not serialized.
	/// </summary>
	float MoveSpeed = 2500f;
	[SerializeField]
	float FlashingTextureInterval = 0.1f;
	[SerializeField]
	float FlashingTextureSeconds = 0.5f;
	//---------------------------------------------
	//
	// Property
	//
	//---------------------------------------------
	public bool isAnimePlay{
		get{
			if(slotItemStatus == SlotItemStatus.None)
			{
				return false;
			}
			return true;
		}
	}

	[SerializeField]
	public GameManager.stSlotParameters SlotParameter{
		get{
			return slotParameter;
		}
	}

	//---------------------------------------------
	//
	// Unity
	//
	//---------------------------------------------
	void Awake()
	{
		if (FrameTransformParent != null)
		{
			FrameTransformParent = this.transform.parent;
		}
		if (ClipTransformParent != null)
		{
			ClipTransformParent = this.transform.parent;
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The downloaded texture arrives later, so it is copied once into the flashing overlay as
		// soon as it exists.
		if (texture.mainTexture != null)
		{
			if (FlashingTexture.mainTexture == null)
			{
				FlashingTexture.mainTexture = texture.mainTexture;
			}
		}
	}

	void OnDestroy()
	{
		// Stops any tween still running, so it cannot keep driving this object or call
		// MoveAnimeEnd on it after destruction.
		iTween.Stop(this.gameObject);
	}
	//---------------------------------------------
	//
	// public
	//
	//---------------------------------------------
	public bool SetSlotParameter(GameManager.stSlotParameters param, SlotItemMode slotItemMode, Vector3 TouchPos
		, Transform frameTransformParent = null, Transform clipTransformParent = null)
	{
		// Stores the parameter, points the downloader at its texture path and starts at most one
		// coroutine; the parents are replaced only when non-null, and the result is always true.
		slotParameter = param;
		if (textureDownLoadForNGUIScript != null)
		{
			textureDownLoadForNGUIScript.resourcePath = slotParameter.TextureResourcePath;
		}
		StartPosition = TouchPos;
		if (frameTransformParent != null)
		{
			FrameTransformParent = frameTransformParent;
		}
		if (clipTransformParent != null)
		{
			ClipTransformParent = clipTransformParent;
		}
		switch (slotItemMode)
		{
			case SlotItemMode.Create:	// ズームアップ
				StartCoroutine(ZoomUPAnime());
				break;
			case SlotItemMode.TouchCreate: // 出現演出
				StartCoroutine(MoveAnimeforCreate());
				break;

			case SlotItemMode.Move: // 移動演出
				StartCoroutine(MoveAnime());
				break;

			case SlotItemMode.MoveAndDestory: // 移動演出後削除
				StartCoroutine(MoveAnime(true));
				break;

			case SlotItemMode.None:	// モードなし
			default:
				// With no animation, the current local position becomes the resting point that a
				// later MoveItem starts from.
				EndPosition = this.gameObject.transform.localPosition;
				break;
		}

		return true;
	}

	public bool MoveItem(SlotItemMode slotItemMode, Vector3 EndPos)
	{
		// The previous resting point becomes the start; re-entering SetSlotParameter with the same
		// parameter only picks the animation for the new mode.
		StartPosition = EndPosition;
		EndPosition = EndPos;
		return SetSlotParameter(slotParameter, slotItemMode, StartPosition);
	}

	public bool SetSlotParameter(GameManager.stSlotParameters param)
	{
		return SetSlotParameter(param, SlotItemMode.None, Vector3.zero);
	}

	IEnumerator ZoomUPAnime(bool stateON = true)
	{
		// Callers pass false when running this inside another animation, so the outer status,
		// which decides isAnimePlay, is not overwritten.
		if (stateON)
		{
			slotItemStatus = SlotItemStatus.ZoomUPAnime;
		}

		float time = 0f;

		// Example: with 0.5 s and frames of 0.2 s, the scale goes 0.4, 0.8, 1.2 times
		// defaultScale; the loop then exits and the scale snaps back to defaultScale.
		while (time < ZoomTimeSeconds)
		{
			time += Time.deltaTime;

			this.gameObject.transform.localScale = defaultScale * (time / ZoomTimeSeconds);
			yield return 0;
		}

		this.gameObject.transform.localScale = defaultScale;

		if (stateON)
		{
			slotItemStatus = SlotItemStatus.None;
		}
	}

	IEnumerator ZoomDownAnime(bool stateON = true)
	{
		if (stateON)
		{
			slotItemStatus = SlotItemStatus.ZoomDownAnime;
		}

		float time = 0f;

		while (time < ZoomTimeSeconds)
		{
			time += Time.deltaTime;

			// Mirror of the zoom up: the scale falls linearly and is set exactly to zero at the
			// end.
			this.gameObject.transform.localScale = defaultScale * (1f - (time / ZoomTimeSeconds));
			yield return 0;
		}

		this.gameObject.transform.localScale = Vector3.zero;
		if (stateON)
		{
			slotItemStatus = SlotItemStatus.None;
		}
	}

	// 出現演出
	IEnumerator MoveAnimeforCreate()
	{
		// The creator placed the item on its slot, so that position is kept as the target before
		// the item jumps to the touch point under the frame parent.
		this.transform.parent = FrameTransformParent;
		EndPosition = this.gameObject.transform.localPosition;
		this.gameObject.transform.localPosition = StartPosition;
		// Toggling the widget off and on runs its disable and enable handlers again after the
		// parent change.
		texture.enabled = false;
		texture.enabled = true;

		slotItemStatus = SlotItemStatus.MoveForCreate;
		Hashtable movetable = new Hashtable();
		Vector3[] path = new Vector3[3];
		path[0] = StartPosition;
		// The middle point bends the path. Example: from start (200,0) to end (0,0), the midpoint
		// is (100,0) and the half-vector is (100,0), so path[1] = (100, 50).
		if (StartPosition.x >= 0)
		{
			Vector3 Midpoint = (StartPosition + EndPosition) / 2;
			Vector3 MidALength = StartPosition - Midpoint;
			path[1] = new Vector3(Midpoint.x - MidALength.y / 2, Midpoint.y + MidALength.x / 2, 0f);
		}
		else if (StartPosition.y >= 0)
		{
			// With a negative start x and a non-negative y, the curve peaks 50 units above the
			// start height.
			path[1] = new Vector3((StartPosition.x + EndPosition.x) / 2, StartPosition.y + 50, 0f);
		}
		else
		{
			path[1] = (StartPosition + EndPosition) / 2;
		}
		path[2] = EndPosition;
		movetable.Add("path", path);
		movetable.Add("islocal", true);
		movetable.Add("speed", MoveSpeed);
		movetable.Add("easetype", iTween.EaseType.easeOutQuint);
		movetable.Add("movetopath", false);
		movetable.Add("oncompletetarget", this.gameObject);
		movetable.Add("oncomplete", "MoveAnimeEnd");
		iTween.MoveTo(this.gameObject, movetable);

		// The zoom runs alongside the iTween move; afterwards the loop keeps waiting until
		// MoveAnimeEnd ends the move.
		yield return StartCoroutine(ZoomUPAnime(false));

		while (slotItemStatus == SlotItemStatus.MoveForCreate)
		{
			yield return 0;
		}

		// Once it has landed, the item goes back under the clip parent.
		this.transform.parent = ClipTransformParent;
		texture.enabled = false;
		texture.enabled = true;
	}

	// 移動演出
	IEnumerator MoveAnime(bool isDestroy = false)
	{
		// Straight two-point move from StartPosition to EndPosition, ended by MoveAnimeEnd.
		slotItemStatus = SlotItemStatus.MoveAnime;
		Hashtable movetable = new Hashtable();
		Vector3[] path = new Vector3[2];
		path[0] = StartPosition;
		path[1] = EndPosition;
		movetable.Add("path", path);
		movetable.Add("islocal", true);
		movetable.Add("speed", MoveSpeed);
		movetable.Add("easetype", iTween.EaseType.easeOutQuint);
		movetable.Add("movetopath", false);
		movetable.Add("oncompletetarget", this.gameObject);
		movetable.Add("oncomplete", "MoveAnimeEnd");
		iTween.MoveTo(this.gameObject, movetable);

		while (slotItemStatus == SlotItemStatus.MoveAnime)
		{
			yield return 0;
		}
		//移動終了
		if (isDestroy)
		{
			Destroy(this.gameObject);
		}
	}

	// フィーバー演出
	public void StartFeverAnime()
	{
		StartCoroutine(FeverAnime());

	}

	IEnumerator FeverAnime()
	{
		// A punch scale runs while the overlay blinks; the punch's oncomplete is what clears the
		// FeverAnime status.
		slotItemStatus = SlotItemStatus.FeverAnime;
		Hashtable animetable = new Hashtable();

		FlashingTexture.gameObject.SetActive(true);

		animetable.Add("x", 2f);
		animetable.Add("y", 2f);
		animetable.Add("time", FlashingTextureSeconds);
		animetable.Add("islocal", true);
		animetable.Add("easetype", iTween.EaseType.easeOutBounce);
		animetable.Add("oncompletetarget", this.gameObject);
		animetable.Add("oncomplete", "MoveAnimeEnd");
		iTween.PunchScale(this.gameObject, animetable);

		float time = 0f;
		float timeInterval = 0f;

		// The overlay starts visible and flips each time timeInterval reaches the interval.
		// Example: 0.1 s steps over 0.5 s gives about five flips, and it is hidden at the end.
		while (time < FlashingTextureSeconds)
		{
			if (timeInterval >= FlashingTextureInterval)
			{
				if (FlashingTexture.gameObject.activeSelf)
				{
					FlashingTexture.gameObject.SetActive(false);
				}
				else
				{
					FlashingTexture.gameObject.SetActive(true);
				}
				timeInterval = 0f;
			}
			timeInterval += Time.deltaTime;
			time += Time.deltaTime;
			yield return 0;
		}

		FlashingTexture.gameObject.SetActive(false);

		// Blinking can end before the punch does, so this waits for MoveAnimeEnd.
		while (slotItemStatus == SlotItemStatus.FeverAnime)
		{
			yield return 0;
		}
	}

	public void EndFeverAnime()
	{
		//フィーバー演出終了
		Destroy(this.gameObject);
	}

	/// <summary>
	/// iTween calls this by name through oncomplete, which unblocks every wait loop polling the
	/// status.
	/// </summary>
	private void MoveAnimeEnd()
	{
		slotItemStatus = SlotItemStatus.None;
	}

	// 消去演出
	public void StartCollectAnime(Vector3 collectPositoin, bool isDestroy = false)
	{
		// The collect starts from the resting point and ends at the given position.
		StartPosition = EndPosition;
		EndPosition = collectPositoin;
		StartCoroutine(CollectAnime(isDestroy));
	}

	IEnumerator CollectAnime(bool isDestroy)
	{
		// Blinks first, then moves; the status stays CollectAnime through both phases until the
		// move completes.
		slotItemStatus = SlotItemStatus.CollectAnime;
		FlashingTexture.gameObject.SetActive(true);

		float time = 0f;
		float timeInterval = 0f;

		while (time < FlashingTextureSeconds)
		{
			if (timeInterval >= FlashingTextureInterval)
			{
				if (FlashingTexture.gameObject.activeSelf)
				{
					FlashingTexture.gameObject.SetActive(false);
				}
				else
				{
					FlashingTexture.gameObject.SetActive(true);
				}
				timeInterval = 0f;
			}
			timeInterval += Time.deltaTime;
			time += Time.deltaTime;
			yield return 0;
		}

		FlashingTexture.gameObject.SetActive(false);

		Hashtable movetable = new Hashtable();
		Vector3[] path = new Vector3[2];
		path[0] = StartPosition;
		path[1] = EndPosition;
		movetable.Add("path", path);
		movetable.Add("islocal", true);
		movetable.Add("speed", MoveSpeed);
		movetable.Add("easetype", iTween.EaseType.easeOutQuint);
		movetable.Add("movetopath", false);
		movetable.Add("oncompletetarget", this.gameObject);
		movetable.Add("oncomplete", "MoveAnimeEnd");
		iTween.MoveTo(this.gameObject, movetable);

		while (slotItemStatus == SlotItemStatus.CollectAnime)
		{
			yield return 0;
		}
		//移動終了
		if (isDestroy)
		{
			Destroy(this.gameObject);
		}
	}

	public void StartMoveForRecoverActionPoint(Vector3 movePositoin)
	{
		StartPosition = EndPosition;
		EndPosition = movePositoin;
		StartCoroutine(MoveForRecoverActionPoint());
	}
	// 移動演出
	IEnumerator MoveForRecoverActionPoint()
	{
		// The item is moved under the frame parent for the flight, with the same widget refresh as
		// the fly-in.
		this.transform.parent = FrameTransformParent;
		texture.enabled = false;
		texture.enabled = true;

		slotItemStatus = SlotItemStatus.MoveForRecoverActionPoint;
		Hashtable movetable = new Hashtable();
		Vector3[] path = new Vector3[3];
		path[0] = StartPosition;
		// The bend is worked out as in the fly-in, without the sign checks.
		Vector3 Midpoint = (StartPosition + EndPosition) / 2;
		Vector3 MidALength = StartPosition - Midpoint;
		path[1] = new Vector3(Midpoint.x - MidALength.y / 2, Midpoint.y + MidALength.x / 2, 0f);
		path[2] = EndPosition;
		movetable.Add("path", path);
		movetable.Add("islocal", true);
		movetable.Add("speed", MoveSpeed);
		movetable.Add("easetype", iTween.EaseType.easeOutQuint);
		movetable.Add("movetopath", false);
		movetable.Add("oncompletetarget", this.gameObject);
		movetable.Add("oncomplete", "MoveAnimeEnd");
		iTween.MoveTo(this.gameObject, movetable);

		// The item shrinks to zero while flying, waits for the move to finish, and then always
		// destroys itself.
		yield return StartCoroutine(ZoomDownAnime(false));

		while (slotItemStatus == SlotItemStatus.MoveForRecoverActionPoint)
		{
			yield return 0;
		}
		//移動終了
		Destroy(this.gameObject);
	}
}
