/*
 * Parses the touch-status list returned by the server into five per-character slots and answers
 * lookups from the touch-detail screen. SetUp must run before any lookup, and it sets isSetup,
 * which the scene polls each frame. Each slot keeps the character's overall percentage and, for
 * each touch key, twelve counts in a fixed order plus their total. GetCountTouch and GetTouchComp
 * select a touch entry by a favorability level that is encoded in its key.
 */
using UnityEngine;
using GameManager;

public class Scene_TouchDetailParamScript : MonoBehaviour
{
	private bool	isSetup;
	/// <summary>
	/// Data for one character: touch entry i has its key in sTouchKey[i], its counts in
	/// iGetCountList[i] and their sum in iComps[i].
	/// </summary>
	public struct TouchStatus
	{
		public string	sCharaKye;
		public float	fPercent;
		public int		iCountIndex;
		public int[]	iComps;
		public string[]	sTouchKey;
		public int[][]	iGetCountList;
	};
	public TouchStatus[] mTouchStatus;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public bool	SetUp(JSONObject json)
	{
		// An unrecognised character_key keeps the previous slot index (0 for the first entry), so
		// its data overwrites that slot.
		int ii = 0;
		int max = json.Count;
		mTouchStatus = new TouchStatus[5];
		for (int jj = 0; jj < max; jj++) {
			// Slot order is hal 0, miy 1, sak 2, hib 3, kyo 4.
			if (json [jj].GetField ("character_key").str == Items_TargetCharacterId.cha_hal.ToString ()) {
				ii = 0;
			} else if (json [jj].GetField ("character_key").str == Items_TargetCharacterId.cha_hib.ToString ()) {
				ii = 3;
			} else if (json [jj].GetField ("character_key").str == Items_TargetCharacterId.cha_sak.ToString ()) {
				ii = 2;
			} else if (json [jj].GetField ("character_key").str == Items_TargetCharacterId.cha_miy.ToString ()) {
				ii = 1;
			} else if (json [jj].GetField ("character_key").str == Items_TargetCharacterId.cha_kyo.ToString ()) {
				ii = 4;
			}
			mTouchStatus [ii].sCharaKye = json [jj].GetField ("character_key").str;
			// touch_percent is read as a string and parsed, so a non-numeric value makes
			// float.Parse throw.
			mTouchStatus [ii].fPercent = float.Parse (json [jj].GetField ("touch_percent").str);
			JSONObject jj2 = json [jj].GetField ("touch_list");
			mTouchStatus [ii].iCountIndex = jj2.Count;
			if (mTouchStatus [ii].iCountIndex > 0) {
				mTouchStatus [ii].sTouchKey = new string[mTouchStatus [ii].iCountIndex];
				mTouchStatus [ii].iComps = new int[mTouchStatus [ii].iCountIndex];
				mTouchStatus [ii].iGetCountList = new int[mTouchStatus [ii].iCountIndex][];
				for (int kk = 0; kk < mTouchStatus [ii].iCountIndex; kk++) {
					mTouchStatus [ii].iComps [kk] = 0;
					mTouchStatus [ii].sTouchKey [kk] = jj2 [kk].GetField ("touch_key").str;
					// The inner array is sized by the number of fields in the touch object, which
					// must be at least twelve for the twelve writes below.
					mTouchStatus [ii].iGetCountList [kk] = new int[jj2[kk].Count];
					int llCount = 0;
					// Counts are stored in this order: head, face, body, foot and arm at 0 to 4,
					// then map_1 to map_7 at 5 to 11; SetUIDisp in the scene reads them by these
					// positions.
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("touch_head").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("touch_face").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("touch_body").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("touch_foot").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("touch_arm").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_1").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_2").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_3").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_4").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_5").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_6").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
					mTouchStatus[ii].iGetCountList[kk][llCount] = (int)jj2 [kk].GetField ("map_7").n;
					mTouchStatus[ii].iComps[kk] += mTouchStatus[ii].iGetCountList[kk][llCount];
					llCount = llCount + 1;
				}
			}
		}
		isSetup = true;
		return true;
	} // SetUp

	public bool	IsSetUp()
	{
		return isSetup;
	} // IsSetUp

	public int GetCountTouch(CharacterType charatype, int fav, int pos)
	{
		if (mTouchStatus [(int)charatype].iCountIndex > 0) {
			// Favorability level fav maps to a key fragment, for example fav 0 gives _t01 and fav
			// 4 gives _t05; the first touch key containing that fragment is used.
			string sReadKey = "_t0" + (fav + 1).ToString ();
			for (int ii = 0; ii < mTouchStatus [(int)charatype].iCountIndex; ii++) {
				if (mTouchStatus [(int)charatype].sTouchKey [ii].IndexOf (sReadKey) >= 0) {
					return mTouchStatus [(int)charatype].iGetCountList [ii] [pos];
				}
			}
		}
		// Also returned for a slot with no touch entries or no matching key.
		return 0;
	} // GetCountTouch

	public float GetTouchComp(CharacterType charatype, int fav)
	{
		if (mTouchStatus [(int)charatype].iCountIndex > 0) {
			string sReadKey = "_t0" + (fav + 1).ToString ();
			for (int ii = 0; ii < mTouchStatus [(int)charatype].iCountIndex; ii++) {
				if (mTouchStatus [(int)charatype].sTouchKey [ii].IndexOf (sReadKey) >= 0) {
					// The total is divided by 29 as integers before conversion to float: a total
					// of 28 gives 0, 29 gives 1 and 58 gives 2, so the caller's check for at least
					// 1 means at least 29 touches.
					return mTouchStatus [(int)charatype].iComps [ii] / 29;
				}
			}
		}
		return 0.0f;
	} // GetTouchComp 

	public float GetTouchPercent(int charano)
	{
		// Before SetUp the array is null, and 0 is returned.
		if (mTouchStatus != null) {
			return mTouchStatus [charano].fPercent;
		}
		return 0.0f;
	} // GetTouchPercent
}
