using UnityEngine;

public class TouchTabSDChara : MonoBehaviour
{
    public GameObject[] go_SDCharas;        // SDキャラ情報
    public GameObject[] go_TabButtons;      // タブボタン情報

    private int iCharaNo;                   // 出力キャラNO

    /// <summary>
    /// データを設定する
    /// タブNOに対応するキャラを表示する
    /// </summary>
    /// <param name="charano"></param>
    public void SetData(int charano)
    {
        // The previously shown character is hidden first, so only one stays active.
        SetDisp(charano,true);

        // パラメータを取得
        GameManager.stCharacterParameters sParticleParam = SingletonMonoBehaviourScript<GameManager.GameParameterManegerScript>.instance.GetCharacterParameter((GameManager.CharacterType)charano);
        // 表示位置
        SetPos(charano, (int)sParticleParam.FavorabilityRatingRank);
    }
    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="charano"></param>
    /// <param name="flag"></param>
    void SetDisp(int charano, bool flag)
    {
        // 前回のキャラを非表示にする
        if (iCharaNo != -1)
        {
            go_SDCharas[iCharaNo].SetActive(false);
        }

        // 指定されたキャラを表示する
        if (charano != -1)
        {
            go_SDCharas[charano].SetActive(flag);

            iCharaNo = charano;
        }
    }
    /// <summary>
    /// 表示位置
    /// </summary>
    /// <param name="charano"></param>
    /// <param name="tabno"></param>
    void SetPos(int charano, int tabno)
    {
        if (charano != -1 && tabno != -1)
        {
            // The favorability rank doubles as the tab index, so it must lie within go_TabButtons.
            // Example: a tab at x=200 gives x=135 for tab 0 and x=150 for later tabs, with y
            // raised by 10.
            Vector3 v = go_TabButtons[tabno].transform.localPosition;
            v.x -= 65.0f;
            if (tabno > 0)
            {
                v.x += 15.0f;
            }
            v.y += 10.0f;
            go_SDCharas[charano].transform.localPosition = v;
            iCharaNo = charano;
        }
    }

	// Use this for initialization
	void Start ()
    {
        // -1 means nothing is shown yet, so the first SetDisp hides nothing.
        iCharaNo = -1;

        for (int i = 0; i < go_SDCharas.Length; ++i)
        {
            go_SDCharas[i].SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
