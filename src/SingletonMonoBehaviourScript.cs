/// <summary>
/// SingletonMonoBehaviourScript.cs
/// マネージャーの基底クラス (シーンをまたいで1つだけ生きる)
/// </summary>
using UnityEngine;

public class SingletonMonoBehaviourScript<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	/// <summary>
	/// 生きているTを返す。無ければTの名前のプレハブから作る
	/// </summary>
	public static T instance {
		get {
			// Looks for an existing object first. Only if none exists is a prefab named after the
			// type loaded from Resources; that prefab has to carry a T component.
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
			}
			if (_instance == null) {
				GameObject obj = (GameObject)Instantiate(Resources.Load(typeof(T).Name));
				obj.name = typeof(T).Name;
				_instance = obj.GetComponent<T>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// シーン切り替えで破棄しないか (シーンのスクリプトは破棄する)
	/// </summary>
	protected virtual bool IsDontDestroyOnLoad {
		get { return true; }
	}

	protected virtual void Awake() {
		if (_instance == null) {
			// A later instance leaves the registered one in place but still runs the rest of
			// Awake.
			_instance = this as T;
		}
		if (IsDontDestroyOnLoad) {
			DontDestroyOnLoad(gameObject);
		}
		OnInitialize();
	}

	protected virtual void OnDestroy() {
		// Only the registered instance finalizes and clears the field, so the next access finds or
		// creates a new one.
		if (_instance == this) {
			OnFinalize();
			_instance = null;
		}
	}

	//初期化
	public virtual void OnInitialize() {
	}

	//終了処理
	public virtual void OnFinalize() {
	}
}
