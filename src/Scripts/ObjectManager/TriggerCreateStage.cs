/*
 * When a 2D trigger touches an object named StartArea, hides that object and asks the object
 * manager to build the stage.
 */
using UnityEngine;

public class TriggerCreateStage : MonoBehaviour {

    //ステージスタートの位置に来たか判定
	private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name == "StartArea")
        {
            collider.gameObject.SetActive(false);
            SingletonMonoBehaviourScript<MinigameManager.MinigameObjectManager>.instance.CreateStage();
        }
    }
}
