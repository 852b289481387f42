using UnityEngine;

/// <summary>
/// ストアキットのリスナーのスクリプト.
/// </summary>
public class StoreKitEventListenerCustomScript : MonoBehaviour {

}
