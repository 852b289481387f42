/*
 * Debug scene buttons for the staff roll. Each Scroll handler drops the current staff roll
 * resource, loads the data for one heroine and plays it through the StaffRollManagerScript
 * singleton, while the Load handler only drops and loads. The destroy button goes through the
 * staffRoll object instead, and another button moves to the title scene.
 */
using UnityEngine;
using GameManager;

public class Scene_StaffRollDebugScript : BaseClass.Scene_BaseScript< Scene_StaffRollDebugScript >
{
    /// <summary>
    /// Target of SendMessage in OnClickStaffRollDestroy; a component on it must have a
    /// DestroyStaffRollResource method, or Unity logs an error for the unanswered message.
    /// </summary>
    public GameObject staffRoll;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// スクロールデータロードボタン(遙香の場合)
    /// </summary>
    public void OnClickLoadHaruka()
    {
        // The current resource is dropped before new data is loaded, here and in every Scroll
        // handler.
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.遙香);
    }

    /// <summary>
    /// スクロールデータロードボタン(遙香の場合)
    /// </summary>
    public void OnClickScrollHaruka()
    {
        // Same steps as OnClickLoadHaruka plus PlayStaffRoll; the order destroy, load, then play
        // is kept in each Scroll handler.
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.遙香);
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.PlayStaffRoll();
    }

    /// <summary>
    /// スクロールデータロードボタン(美夢の場合)
    /// </summary>
    public void OnClickScrollMiyu()
    {
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.美夢);
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.PlayStaffRoll();
    }

    /// <summary>
    /// スクロールデータロードボタン(咲美の場合)
    /// </summary>
    public void OnClickScrollSakumi()
    {
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.咲美);
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.PlayStaffRoll();
    }

    /// <summary>
    /// スクロールデータロードボタン(響の場合)
    /// </summary>
    public void OnClickScrollHibiki()
    {
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.響);
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.PlayStaffRoll();
    }

    /// <summary>
    /// スクロールデータロードボタン(恭子の場合)
    /// </summary>
    public void OnClickScrollKyoko()
    {
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.DestroyStaffRollResource();
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.LoadStaffRollData(GameManager.StaffRollManagerScript.ScrollScriptKind.恭子);
        SingletonMonoBehaviourScript<GameManager.StaffRollManagerScript>.instance.PlayStaffRoll();
    }

    /// <summary>
    /// スクロール削除ボタン
    /// </summary>
    public void OnClickStaffRollDestroy()
    {
        // Unlike the other handlers, this reaches the staff roll through SendMessage on the
        // assigned object rather than through the singleton.
        staffRoll.SendMessage("DestroyStaffRollResource");
    }

    /// <summary>
    /// タイトルシーンへ遷移
    /// </summary>
    public void OnClickGotoDebugSceen()
    {
        // Moves to Scene_Title despite the method name.
        SingletonMonoBehaviourScript<GameManager.SceneManagerScript>.instance.ChangeNextScene(SceneManagerScript.SceneName.Scene_Title.ToString());
    }

    /// <summary>
    /// 音楽再生
    /// </summary>
    public void OnClickPlayMusic()
    {
    }

    /// <summary>
    /// 音楽停止
    /// </summary>
    public void OnClickStopMusic()
    {
    }
}
