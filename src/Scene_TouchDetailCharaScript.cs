/*
 * Keeps at most one character model loaded for the touch-detail screen, and loads, shows,
 * positions and deletes it through the CharacterManager singleton using the costume and position
 * set in the inspector. ePreCharaType and bUseFlag record which model is loaded, so LoadChara can
 * unload the old model before loading a new one.
 */
using UnityEngine;
using GameManager;

public class Scene_TouchDetailCharaScript : MonoBehaviour
{
	private bool				bUseFlag;
	private GameManager.CharacterType		ePreCharaType;

	[SerializeField]
	public string sCostume = "制服";

	[SerializeField]
	public float fPosx = 5.3f;
	[SerializeField]
	public float fPoxy = -1.16f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Must run before LoadChara so that no earlier model is thought to be loaded.
	/// </summary>
	public void Init(){
		bUseFlag = false;
		ePreCharaType = CharacterType.Other;
	}

	public void LoadChara (GameManager.CharacterType chara)
	{
		// evncdtフォルダで使っているL2Dクラスを使用する。
		string ID_ = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(chara);
		// Asking for the type that is already loaded does nothing, so the model is not reloaded.
		if (ePreCharaType == chara)
			return;
		if (bUseFlag) {
			DeleteChara (ePreCharaType);
		}
		SingletonMonoBehaviourScript<CharacterManager>.instance.Load_Chara(ID_,sCostume);
		ePreCharaType = chara;
		bUseFlag = true;
	}

	public void DispChara (GameManager.CharacterType chara)
	{
		string ID_ = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(chara);
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetDisp(ID_, sCostume,true);
	}

	public void DeleteChara (GameManager.CharacterType chara)
	{
		string ID_ = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(chara);
		SingletonMonoBehaviourScript<CharacterManager>.instance.Delete_Chara(ID_);
		// Resetting to Other lets a later LoadChara of the same type load it again.
		ePreCharaType = CharacterType.Other;
		bUseFlag = false;
	}

	public void SetPostion(CharacterType chara){
		string ID_ = SingletonMonoBehaviourScript<CharacterManager>.instance.CharaType2ID(chara);
		SingletonMonoBehaviourScript<CharacterManager>.instance.SetPosition_L2D(ID_,sCostume,fPosx,fPoxy);
	}

	public void SetMotion(){
		
	}
}
