/*
 * Caps the application's frame rate at 60 when this scene starts.
 */
using UnityEngine;

public class Scene_Minigame : BaseClass.Scene_BaseScript<Scene_Minigame>
{
    void Start()
    {
        Application.targetFrameRate = 60;
    }
}
