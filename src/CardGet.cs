/*
 * Turns a set of heart icons, their empty-slot markers and a completion marker on or off to show a
 * heart count. Mode 0 uses a three-slot layout and mode 1 a two-slot layout. Disp is the only
 * entry point, and each branch sets every object it uses, so the display depends only on the
 * arguments for those objects.
 */
using UnityEngine;

public class TouchDetailIcon : MonoBehaviour
{
	#region PUBLIC_VARIABLE
    /// <summary>
    /// Completion marker, shown only when the count reaches the mode's maximum: 3 in mode 0, 2 in
    /// mode 1.
    /// </summary>
    public GameObject oComp;
    /// <summary>
    /// Filled heart slots, matched by index with oNulls; mode 0 needs three elements in each array
    /// and mode 1 needs two.
    /// </summary>
    public GameObject[] oHarts;
    public GameObject[] oNulls;
	#endregion

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// 表示変更
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="harts"></param>
    public void Disp(int mode,int harts)
    {
        // 全体
        if ( mode == 0 )
        {
            // Slot i shows a heart when i < harts and an empty marker otherwise; for example harts
            // 2 fills slots 0 and 1 and empties slot 2. A value outside 0–3 matches no branch and
            // leaves every object as the last call set it.
            if (harts == 3)
            {
                oComp.SetActive(true);
                oHarts[0].SetActive(true);
                oHarts[1].SetActive(true);
                oHarts[2].SetActive(true);
                oNulls[0].SetActive(false);
                oNulls[1].SetActive(false);
                oNulls[2].SetActive(false);
            }
            else if (harts == 2)
            {
                oComp.SetActive(false);
                oHarts[0].SetActive(true);
                oHarts[1].SetActive(true);
                oHarts[2].SetActive(false);
                oNulls[0].SetActive(false);
                oNulls[1].SetActive(false);
                oNulls[2].SetActive(true);
            }
            else if (harts == 1)
            {
                oComp.SetActive(false);
                oHarts[0].SetActive(true);
                oHarts[1].SetActive(false);
                oHarts[2].SetActive(false);
                oNulls[0].SetActive(false);
                oNulls[1].SetActive(true);
                oNulls[2].SetActive(true);
            }
            else if (harts == 0)
            {
                oComp.SetActive(false);
                oHarts[0].SetActive(false);
                oHarts[1].SetActive(false);
                oHarts[2].SetActive(false);
                oNulls[0].SetActive(true);
                oNulls[1].SetActive(true);
                oNulls[2].SetActive(true);
            }
        }
        // マイ
        else if (mode == 1)
        {
            // Unlike mode 0, a full count here hides both hearts and both empty markers, so only
            // oComp is visible. This mode never touches oHarts[2] or oNulls[2], so they keep
            // whatever state an earlier mode-0 call gave them.
            if (harts == 2)
            {
                oComp.SetActive(true);
                oHarts[0].SetActive(false);
                oHarts[1].SetActive(false);
                oNulls[0].SetActive(false);
                oNulls[1].SetActive(false);
            }
            else if (harts == 1)
            {
                oComp.SetActive(false);
                oHarts[0].SetActive(true);
                oHarts[1].SetActive(false);
                oNulls[0].SetActive(false);
                oNulls[1].SetActive(true);
            }
            else if (harts == 0)
            {
                oComp.SetActive(false);
                oHarts[0].SetActive(false);
                oHarts[1].SetActive(false);
                oNulls[0].SetActive(true);
                oNulls[1].SetActive(true);
            }
       }
    }
}
