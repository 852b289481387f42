/*
 * Stores one location entry for a list row: SetItemsParameter keeps the key for later lookup and
 * shows the given name on the label.
 */
using UnityEngine;

public class LocationRollItemPrefabScript : MonoBehaviour
{
	public UILabel LocationNameLabel;
	public string LocationKey;

	public void SetItemsParameter(string key, string name)
	{
		LocationKey = key;
		LocationNameLabel.text = name;
	}
	
	// ----------------------------------------------------------------------------
	// Unityイベント
	// ----------------------------------------------------------------------------
	void Start()
	{

	}

	void Update()
	{

	}
}
