/*
 * Deactivates its own GameObject; called when a position tween finishes.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {

    /// <summary>
    /// TweenPositionで使用する
    /// 動き終わったらアクティブをfalseにしてプールで使用できる状態にする
    /// </summary>
    public void CompleteEraseObject()
    {
        gameObject.SetActive(false);
    }
}
