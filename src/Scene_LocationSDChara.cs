using UnityEngine;
using GameManager;

public class Scene_LocationSDChara : MonoBehaviour
{
	[SerializeField]
	private GameObject[] ObjSDChara;
	//ロケーション立ち絵の表示位置の座標を含む親オブジェクトをオフセットとして座標を定義しています
	[SerializeField]
	private Vector3 OffsetPotion;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//ロケーションキャラのSDを引数を元に配置して有効化
	public void Set(CharacterType id, float posx, float posy)
	{
		// The cast id indexes ObjSDChara, so the array must follow CharacterType order.
		int intId = (int)id;
		ObjSDChara[intId].SetActive(true);
		Vector3 pos = new Vector3();
		// Offsets are added to x and y only; z stays at OffsetPotion.z.
		pos=OffsetPotion;
		pos.x=pos.x+posx;
		pos.y=pos.y+posy;
		ObjSDChara[intId].transform.localPosition = pos;
	}
}
