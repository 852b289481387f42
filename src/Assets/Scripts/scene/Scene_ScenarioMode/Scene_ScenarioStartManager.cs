/*
 * Builds scenario keys from a story type, a character and a level, using a three-letter code per
 * character and the level zero-padded to three digits. MakeScenarioName prefixes "w_" and handles
 * only StoryType.Main, so for example Haruka at level 7 gives "w_hal007". MakeScenarioNameCp
 * prefixes the campaign key and "_", and treats Main and Other alike, so "cp" with Sakumi at level
 * 12 gives "cp_sak012". In both methods an unknown character yields an empty string. A level of
 * four or more digits is not padded or cut.
 */
using UnityEngine;
using GameManager;

public class Scene_ScenarioStartManager : MonoBehaviour
{
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static string MakeScenarioName(StoryType storyType, CharacterType charType, int lv)
    {
        string rtn = string.Empty;
        switch (storyType)
        {
            case StoryType.Main:
                rtn = System.String.Format("w_");
                switch (charType)
                {
                    case CharacterType.Haruka:
                        rtn += System.String.Format("hal{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Miyu:
                        rtn += System.String.Format("miy{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Sakumi:
                        rtn += System.String.Format("sak{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Hibiki:
                        rtn += System.String.Format("hib{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Kyouko:
                        rtn += System.String.Format("kyo{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    default:
                        rtn = string.Empty;
                        break;
                }
                break;
            // Other adds nothing, so the result stays empty, as it does for any unlisted story
            // type.
            case StoryType.Other:
                break;
        }
        return rtn;
    }

    public static string MakeScenarioNameCp(StoryType storyType, string cpkey, CharacterType charType, int lv)
    {
        // For a story type outside Main and Other, the result is just the key plus "_".
        string rtn = cpkey + System.String.Format("_");
        switch (storyType)
        {
            case StoryType.Main:
            case StoryType.Other:
                switch (charType)
                {
                    case CharacterType.Haruka:
                        rtn += System.String.Format("hal{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Miyu:
                        rtn += System.String.Format("miy{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Sakumi:
                        rtn += System.String.Format("sak{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Hibiki:
                        rtn += System.String.Format("hib{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    case CharacterType.Kyouko:
                        rtn += System.String.Format("kyo{0}", lv.ToString().PadLeft(3, '0'));
                        break;
                    default:
                        rtn = string.Empty;
                        break;
                }
                break;
        }
        return rtn;
    }
}
