/*
 * Component storing the tutorial key string that the tutorial list puts on each button.
 */
using UnityEngine;

public class TutorialInfoScript : MonoBehaviour 
{
	/// <summary>
	/// Tutorialの種類
	/// </summary>
	private string typeTutorial;
	public string TypeTutorial 
	{
		get { return this.typeTutorial; }
		set { this.typeTutorial = value; }
	}
}
