/*
 * Trigger volume for objects carrying CheerleadingClubInfoScript: on enter it hides the object's
 * first child and messages the scene root to show the club info window and enable character-select
 * turning; on exit it hides the window and shows the child again.
 */
using UnityEngine;

public class ShowTriggerBoxScript : MonoBehaviour {

    [SerializeField]
    GameObject sceneCheerleadingClubTop;

    // Start is called before the first frame update
    void Start () {
        if (sceneCheerleadingClubTop == null){
            sceneCheerleadingClubTop = GameObject.Find ("Scene_CheerleadingClubTop");
        }
    }

    Vector3 tmpCharacterPos;
    Vector3 tmpCharacterScale;
    GameObject objSelectActor;

    void OnTriggerEnter(Collider other){
        CheerleadingClubInfoScript clubInfoScript = other.gameObject.GetComponent<CheerleadingClubInfoScript>();
        if (clubInfoScript != null) {
            objSelectActor = other.gameObject.transform.GetChild(0).gameObject;
            sceneCheerleadingClubTop.SendMessage ("VisibleWindowClubInfo", other.gameObject);
            sceneCheerleadingClubTop.SendMessage ("EnableCharacterSelectTurn", other.gameObject);
            objSelectActor.SetActive(false);
        }
    }

    void OnTriggerExit(Collider other){
        CheerleadingClubInfoScript clubInfoScript = other.gameObject.GetComponent<CheerleadingClubInfoScript>();
        if (clubInfoScript != null) {
            sceneCheerleadingClubTop.SendMessage ("InVisibleWindowClubInfo");
            // This shows the child stored by the most recent enter, not necessarily the child of
            // the object that is exiting.
            objSelectActor.SetActive(true);
        }
    }
}
