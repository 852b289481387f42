/*
 * Opens the shop window when the scene starts. If no AdvEngine is assigned or found by the object
 * name "AdvEngine", it waits 0.5 seconds once before opening. The getter caches any component it
 * finds.
 */
using UnityEngine;
using System.Collections;

public class Scene_ShopScript : BaseClass.Scene_BaseScript< Scene_ShopScript >
{
	[SerializeField]
	private Utage.AdvEngine advEngine;

	public Utage.AdvEngine AdvEngine {
		get {
			if (advEngine != null) {
				return advEngine;
			} else {
				GameObject AdvEngineObject = GameObject.Find ("AdvEngine");
				if (AdvEngineObject != null) {
					advEngine = AdvEngineObject.GetComponent<Utage.AdvEngine> ();
					return advEngine;
				}
			}
			return null;
		}
	}

	IEnumerator Start()
	{
		if (this.AdvEngine == null) {
			yield return new WaitForSeconds (0.5f);
		}
		SingletonMonoBehaviourScript<GameManager.ShopManagerScript>.instance.OpenWindow(false);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
