using UnityEngine;

public class TouchCollectionRecord : MonoBehaviour
{
	#region SerializeField
    [SerializeField] GameObject go_00;
	#endregion

	// Use this for initialization
	void Start ()
	{
        go_00.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// 達成度に応じて表示する
    /// </summary>
    /// <param name="par"></param>
    public void SetDisp(float par)
    {
        // Hidden first, so any value below 100, including NaN, leaves the marker off.
        go_00.SetActive(false);

        if (par >= 100.0f)
        {
            go_00.SetActive(true);
        }
    }
}
