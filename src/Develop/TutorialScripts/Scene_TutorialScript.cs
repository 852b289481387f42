using UnityEngine;
using BaseClass;
using SoundState;
using MapState;
using GameManager;
using Data;

/// <summary>
/// Start and Update are empty; any behaviour here comes from Scene_BaseScript.
/// </summary>
public class Scene_TutorialScript : Scene_BaseScript<Scene_TutorialScript>{



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
