/*
 * Scrolls coins leftward from a start point toward an end point. Update respawns at most one
 * inactive coin at a time through SetCoin, with isSet acting as a lock until its random delay
 * ends. FixedUpdate moves active coins and deactivates any that pass the end, which makes them
 * eligible to respawn. Init hides every coin and releases the lock.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// 更新画面のオブジェクト制御
/// </summary>
public class DownLoadProgressObject : MonoBehaviour {

	[SerializeField]
	private System.Collections.Generic.List<GameObject> coin;
	[SerializeField]
	private Transform objectStart;
	[SerializeField]
	private Transform objectEnd;

	private bool isSet;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		isSet = false;
		for (int i=0;i<coin.Count;i++) {
			if (coin [i].activeSelf) {
				coin[i].SetActive(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isSet) {
			return;
		}
		for (int i=0;i<coin.Count;i++) {
			if (!coin[i].activeSelf) {
				isSet = true;
				StartCoroutine(SetCoin(coin[i]));
				return;
			}
		}
	}
	
	void FixedUpdate(){
		for (int i=0;i<coin.Count;i++) {
			if (coin[i].activeSelf) {
				Vector3 pos = coin[i].transform.localPosition;
				if (pos.x < objectEnd.localPosition.x) {
					coin [i].SetActive (false);
				} else {
					coin [i].rigidbody2D.velocity = Vector2.zero;
					// The velocity is overwritten with (-1, 0) on each physics step, so gravity or
					// collisions can't build up speed.
					coin [i].rigidbody2D.velocity -= Vector2.right;
				}
			}
		}
	}

	/// <summary>
	/// コインのセット
	/// </summary>
	/// <param name="obj">Object.</param>
	private IEnumerator SetCoin(GameObject obj) {
		// Random.value lies between 0 and 1, so each coin appears after a delay of at most one
		// second.
		float waitTime = UnityEngine.Random.value;
		yield return new WaitForSeconds (waitTime);
		obj.transform.localPosition = objectStart.localPosition;
		obj.SetActive (true);
		isSet = false;
	}
}
